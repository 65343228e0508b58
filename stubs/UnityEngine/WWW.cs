// Stand-in for UnityEngine.WWW: real HTTP, but only to loopback; any other host fails with an error (and a printed
// line), so no traffic leaves the machine. The request completes in the constructor, so the simulated clock never
// races a real one.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine {
	public class WWWForm {
		List<string> fields = new List<string>();
		public Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string name, string value) { fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}

	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// Any downloaded bytes give an undecoded 1 by 1 texture here; Unity decodes a PNG or JPG
		/// body into a texture of the image's size.
		/// </summary>
		public Texture2D texture { get { return bytes == null ? null : new Texture2D(1, 1); } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback) {
				error = "Cannot resolve destination host (no network here): " + url;
				Host.Print("WWW: no network for " + url);
				return;
			}
			try {
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null) {
					foreach (KeyValuePair<string, string> h in headers) {
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				HttpResponseMessage res = client.SendAsync(req).GetAwaiter().GetResult();
				bytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public void Dispose() { }
	}
}
