// What the Splash scene gives the backend jobs: placeholder flags named by country code ("XX" the
// unknown one) and the country code posted after sign-in; the chat's mute image is named "mute".
using UnityEngine;

namespace HeadlessPlayer
{
	static class SplashBackend
	{
		public static void Build(GameObject photon)
		{
			var country = photon.GetComponent<CountryDetection>();
			country.flags = new[] { HeadlessPlayer.Build.Tex("US"), HeadlessPlayer.Build.Tex("GB"), HeadlessPlayer.Build.Tex("DE"), HeadlessPlayer.Build.Tex("FR"), HeadlessPlayer.Build.Tex("XX") };
			country.countryCode = "US";
			photon.GetComponent<mgChat>().muteImg.name = "mute";
		}
	}
}
