// Part of the engine's stand-in (UnityEngine): WWW, a real HTTP GET on a background task, and the URL escaping.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		volatile bool m_isDone;
		string m_error;
		string m_text = "";

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await s_client.GetAsync(url))
					{
						string body = await response.Content.ReadAsStringAsync();
						if (response.IsSuccessStatusCode) m_text = body;
						else m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
				m_isDone = true;
			});
		}

		public bool isDone { get { return m_isDone; } }
		public string error { get { return m_isDone ? m_error : null; } }
		public string text { get { return m_isDone ? m_text : ""; } }

		/// <summary>
		/// Dispose is empty, so the request keeps running, whereas the engine's Dispose aborts a
		/// WWW that is still in progress.
		/// </summary>
		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
