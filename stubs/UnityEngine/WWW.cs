// Stand-in for Unity's WWW and WWWForm (Unity is not here): real HTTP GET/POST, form fields
// urlencoded; the request completes before the constructor returns.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(new FormUrlEncodedContent(fields).ReadAsStringAsync().Result); } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; private set; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// The texture is a new 2x2 Texture2D on every call, whatever was downloaded, unlike Unity,
		/// which builds it from the downloaded image bytes.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				var response = form == null
					? client.GetAsync(url).GetAwaiter().GetResult()
					: client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
				bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e is HttpRequestException ? "Couldn't connect to server" : e.GetType().Name + ": " + e.Message;
			}
			isDone = true;
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
		public void Dispose() { }
	}
}
