// Stand-in for UnityEngine.WWW: real requests (file:// read from disk at once, http(s) through HttpClient); a coroutine that yields it waits until it is done.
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
		byte[] mBytes = new byte[0];
		string mError;
		readonly string mUrl;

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
			else Task.Run(Fetch);
		}

		// This machine reaches no network: only loopback hosts (the local stand-in servers) are asked; any other host fails as unreachable.
		async Task Fetch()
		{
			try
			{
				var uri = new Uri(mUrl);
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

		public bool isDone { get { return mDone; } }
		public bool keepWaiting { get { return !mDone; } }
		public string error { get { return mDone ? mError : null; } }
		public string text { get { return mDone ? new UTF8Encoding(false).GetString(mBytes).TrimStart('\uFEFF') : ""; } }

		public void LoadImageIntoTexture(Texture2D texture) { if (mDone) texture.LoadImage(mBytes); }
	}
}
