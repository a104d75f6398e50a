// Stand-in for the id.net SDK's Idnet.User (the id.net service is not here): the player's id.net identity, kept in PlayerPrefs by SaveLocally.
using UnityEngine;

public partial class Idnet {

	public class User {
		private const string PREF_EMAIL = "idnet.email";
		private const string PREF_NICKNAME = "idnet.nickname";
		private const string PREF_SIGNED_IN = "idnet.signedIn";

		private static User current;
		private static bool loggedIn;

		private string email = string.Empty;
		private string nickname = string.Empty;

		public string Email {
			get { return email; }
			set { email = value ?? string.Empty; }
		}

		public string Nickname {
			get { return nickname; }
			set { nickname = value ?? string.Empty; }
		}

		/// <summary>
		/// The user the forms edit and a sign-in fills; starts with the email and nickname saved
		/// locally, if any.
		/// </summary>
		public static User Current {
			get {
				if (current == null) {
					current = new User();
					current.Email = PlayerPrefs.GetString(PREF_EMAIL, string.Empty);
					current.Nickname = PlayerPrefs.GetString(PREF_NICKNAME, string.Empty);
				}
				return current;
			}
		}

		public static bool LoggedIn() {
			return loggedIn;
		}

		/// <summary>
		/// Saves email, nickname and whether this user is signed in to PlayerPrefs, for the next
		/// AutoLogin.
		/// </summary>
		public void SaveLocally() {
			PlayerPrefs.SetString(PREF_EMAIL, email);
			PlayerPrefs.SetString(PREF_NICKNAME, nickname);
			PlayerPrefs.SetInt(PREF_SIGNED_IN, loggedIn && this == current ? 1 : 0);
		}

		/// <summary>
		/// Signs in the user saved locally when it was saved signed in; returns whether it did.
		/// </summary>
		internal static bool RestoreSavedSignIn() {
			if (PlayerPrefs.GetInt(PREF_SIGNED_IN, 0) != 1) return false;
			string savedEmail = PlayerPrefs.GetString(PREF_EMAIL, string.Empty);
			if (savedEmail.Length == 0) return false;
			SignIn(savedEmail, PlayerPrefs.GetString(PREF_NICKNAME, string.Empty));
			return true;
		}

		internal static void SignIn(string signedEmail, string signedNickname) {
			Current.Email = signedEmail;
			Current.Nickname = signedNickname;
			loggedIn = true;
		}

		internal static void SignOut() {
			loggedIn = false;
			if (PlayerPrefs.HasKey(PREF_SIGNED_IN)) PlayerPrefs.SetInt(PREF_SIGNED_IN, 0);
		}

		internal static void Reset() {
			current = null;
			loggedIn = false;
		}
	}
}
