// Stand-in for the Unity engine's WWW: a real HTTP GET in the background, finished when isDone is first asked.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine {
	public class WWW {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task request;
		byte[] bytes;
		string failure;

		public WWW(string url) {
			request = Fetch(url);
		}

		async Task Fetch(string url) {
			try {
				using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false)) {
					bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				failure = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
		}

		/// The request is waited for (at most its timeout), so a download ends in the frame it is
		/// first asked about, however fast game time runs.
		public bool isDone { get { request.Wait(); return true; } }

		/// Null while loading and on success.
		public string error { get { return isDone ? failure : null; } }

		public string text { get { return isDone && bytes != null ? Encoding.UTF8.GetString(bytes) : ""; } }

		/// Form-url-encodes as the engine does (a space becomes '+').
		public static string EscapeURL(string s) {
			return HttpUtility.UrlEncode(s);
		}
	}
}
