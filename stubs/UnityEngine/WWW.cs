// Stand-in for UnityEngine.WWW: real requests (file:// read from disk at once, http(s) through HttpClient); a coroutine that yields it waits until it is done, answered by the next look at it.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IYieldWait
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool mDone;
		readonly Task mFetch;
		byte[] mBytes = new byte[0];
		string mError;
		readonly string mUrl;
		// Setting: the base URL (a loopback server stand-in) that requests for outside hosts go to, keeping their path and query; unset, they fail.
		public static string outsideHosts;

		public WWW(string url)
		{
			mUrl = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring(7));
				while (path.StartsWith("//")) path = path.Substring(1);
				try { mBytes = File.ReadAllBytes(path); }
				catch (Exception e) { mError = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + path : e.Message; }
				mDone = true;
			}
			else mFetch = Task.Run(Fetch);
		}

		// This machine reaches no network: only loopback hosts (the local stand-in servers) are asked; any other host goes to outsideHosts, or fails as unreachable.
		async Task Fetch()
		{
			try
			{
				var uri = new Uri(mUrl);
				if (!uri.IsLoopback && outsideHosts != null) uri = new Uri(new Uri(outsideHosts), uri.PathAndQuery);
				if (!uri.IsLoopback) throw new HttpRequestException("Cannot resolve destination host");
				using (HttpResponseMessage r = await sClient.GetAsync(uri))
				{
					mBytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) mError = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { mError = e.Message; }
			mDone = true;
		}

		// The loop runs faster than real time: a look at the request waits for its answer, as a device's next frames see a loopback answer.
		public bool isDone { get { if (mFetch != null) mFetch.Wait(); return mDone; } }
		public bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? mError : null; } }
		public string text { get { return mDone ? new UTF8Encoding(false).GetString(mBytes).TrimStart('\uFEFF') : ""; } }

		public void LoadImageIntoTexture(Texture2D texture) { if (mDone) texture.LoadImage(mBytes); }
	}
}
