// Stand-in for Unity's WWW and WWWForm (UnityEngine): a local path or file:// URL reads the file at
// once; an http URL is fetched for real (a GET, or a form-urlencoded POST of a WWWForm), with
// Engine.hostAliases pointing a host name at this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		byte[] data = new byte[0];
		Task fetch;

		public string url { get; private set; }
		public string error { get; private set; }
		// A frame that asks waits up to ten seconds for the answer, so frames run without real time
		// passing still see the request finish.
		public bool isDone { get { return fetch == null || fetch.Wait(TimeSpan.FromSeconds(10)); } }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			if (url.StartsWith("http://") || url.StartsWith("https://")) {
				UriBuilder uri = new UriBuilder(url);
				string alias;
				if (Engine.hostAliases.TryGetValue(uri.Host, out alias)) {
					string[] hostPort = alias.Split(':');
					uri.Host = hostPort[0];
					if (hostPort.Length > 1) uri.Port = int.Parse(hostPort[1]);
				}
				fetch = Fetch(uri.Uri, form);
				return;
			}
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (File.Exists(path)) data = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}

		async Task Fetch(Uri uri, WWWForm form)
		{
			try {
				HttpResponseMessage response = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
				data = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public void Dispose() { }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}
