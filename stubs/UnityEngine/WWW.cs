// Stand-in for the engine's WWW: a real HTTP GET (System.Net.Http), and the asset bundles the scene
// registers for a URL. WWW.proxy (or the standard http_proxy variable) routes the requests.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
		static HttpClient client;
		static string clientProxy;
		/// <summary>A setting: the proxy every request goes through; null leaves the standard http_proxy variable in charge.</summary>
		public static string proxy;

		readonly Task<HttpResponseMessage> request;
		byte[] data;
		string failure;
		public AssetBundle assetBundle { get; private set; }

		static HttpClient Client()
		{
			if (client == null || clientProxy != proxy)
			{
				clientProxy = proxy;
				var handler = new HttpClientHandler();
				if (proxy != null) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
				client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
			}
			return client;
		}

		public WWW(string url)
		{
			this.url = url;
			request = Client().GetAsync(url);
		}
		WWW(AssetBundle bundle, string url) { this.url = url; assetBundle = bundle; if (bundle == null) failure = "Bundle not found: " + url; data = new byte[0]; }

		readonly string url;

		bool isDone
		{
			get
			{
				if (data != null || failure != null) return true;
				if (!request.IsCompleted) return false;
				if (request.IsFaulted || request.IsCanceled) { failure = request.Exception?.GetBaseException().Message ?? "canceled"; return true; }
				var r = request.Result;
				data = r.Content.ReadAsByteArrayAsync().Result;
				if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				return true;
			}
		}

		void Wait() { while (!isDone) System.Threading.Thread.Sleep(1); }
		/// <summary>The player loop waits for the answer, so a coroutine gets it in the next frame.</summary>
		internal bool Finish() { Wait(); return true; }
		public string error { get { Wait(); return failure; } }
		byte[] bytes { get { Wait(); return data ?? new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D(url) { bytes = bytes }; } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		/// <summary>Stand-in helper: the scene registers the bundle served at a URL.</summary>
		public static void RegisterBundle(string url, AssetBundle bundle) { bundles[url] = bundle; }
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			bundles.TryGetValue(url, out var b);
			return new WWW(b, url);
		}
	}
}
