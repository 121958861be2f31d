// Stand-in for Unity's WWW and WWWForm (UnityEngine): a real HTTP request on a background task.
// StandIn.HostMap points a host name at an address on this machine; any other host is refused,
// so no run reaches the outside.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task m_task;
		public string url { get; private set; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return m_task.IsCompleted; } }
		/// <summary>
		/// Only 0 or 1 here, unlike Unity, whose progress rises as the download proceeds.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			StandIn.Log("WWW " + (form == null ? "GET " : "POST ") + url);
			m_task = Run(url, form);
		}
		async Task Run(string url, WWWForm form)
		{
			try
			{
				var uri = new UriBuilder(url);
				if (!StandIn.HostMap.TryGetValue(uri.Host, out string local) && !IsLoopback(uri.Host))
				{
					error = "Couldn't resolve host " + uri.Host + " (no route from the stand-in)";
					return;
				}
				if (local != null)
				{
					Uri target = new Uri(local);
					uri.Scheme = target.Scheme; uri.Host = target.Host; uri.Port = target.Port;
				}
				HttpResponseMessage r = form == null ? await s_client.GetAsync(uri.Uri)
					: await s_client.PostAsync(uri.Uri, new FormUrlEncodedContent(form.fields));
				bytes = await r.Content.ReadAsByteArrayAsync();
				text = Encoding.UTF8.GetString(bytes);
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
		static bool IsLoopback(string host) { return host == "localhost" || host == "127.0.0.1" || host == "[::1]"; }
		/// Block until the request is answered (tests and the host use it to keep runs deterministic).
		public void Wait() { m_task.Wait(); }
		/// <summary>
		/// Does nothing here; Unity's Dispose aborts a request still running.
		/// </summary>
		public void Dispose() { }
	}
}
