// Stand-in for the Unity engine (not Unity's code): WWW (a real HTTP request, done at once), WWWForm, Ping and AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string name, string value) { fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			try
			{
				// The request completes inside the constructor, so isDone is already true on
				// return and yielding on it waits for nothing. Unity's WWW downloads in the
				// background.
				HttpResponseMessage resp = client.Send(req);
				bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception ex) { error = ex.Message; }
			isDone = true;
		}

		/// <summary>
		/// There is no cache here: version is ignored and every call downloads again.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		/// <summary>The downloaded file as a bundle whose main asset is an empty object named after the file.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (error != null) return null;
				GameObject main = new GameObject(Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath));
				main.MakeAsset();
				return new AssetBundle { mainAsset = main };
			}
		}

		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset;
		public void Unload(bool unloadAllLoadedObjects) { mainAsset = null; }
	}

	public class Ping
	{
		public string ip { get; private set; }
		public bool isDone { get; private set; }
		public int time { get; private set; } = -1;

		public Ping(string address)
		{
			ip = address;
			try
			{
				using (System.Net.NetworkInformation.Ping p = new System.Net.NetworkInformation.Ping())
				{
					System.Net.NetworkInformation.PingReply r = p.Send(address, 1000);
					isDone = r.Status == System.Net.NetworkInformation.IPStatus.Success;
					if (isDone) time = (int)r.RoundtripTime;
				}
			}
			catch (Exception) { isDone = false; }
		}
	}
}
