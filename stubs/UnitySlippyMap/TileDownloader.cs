// Stand-in for UnitySlippyMap's TileDownloader as this game's build of the plug-in has it: real downloads (http from loopback hosts with HttpClient, file:// from disk), each PNG handed to the game's ClandestineMap on the player loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace UnitySlippyMap
{
	public class TileDownloader
	{
		static TileDownloader sInstance;
		static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly ConcurrentQueue<Tuple<Tile, Task<byte[]>>> mDone = new ConcurrentQueue<Tuple<Tile, Task<byte[]>>>();
		readonly List<Task> mFetches = new List<Task>();
		int mPending;
		// The game's texture pool; tiles get textures of their own here.
		public dynamic buffer;
		public Action OnJobStarted, OnTileDownloaded, OnJobComplete;
		public Action<Tile, string> OnDownloadFailed;

		public static TileDownloader Instance { get { return sInstance ?? (sInstance = new TileDownloader()); } }

		static TileDownloader()
		{
			PlayerLoop.OnEarlyUpdate += () => { if (sInstance != null) sInstance.Deliver(); };
			PlayerLoop.OnReset += () => sInstance = null;
		}

		public void Get(string url, Tile tile)
		{
			mPending++;
			if (OnJobStarted != null) OnJobStarted();
			mFetches.Add(Task.Run(() =>
			{
				Uri uri = new Uri(url);
				// This machine reaches no network: only loopback hosts (the local stand-in server) are asked, as WWW does.
				if (!uri.IsFile && !uri.IsLoopback) throw new HttpRequestException("Cannot resolve destination host");
				return uri.IsFile ? File.ReadAllBytesAsync(uri.LocalPath) : sHttp.GetByteArrayAsync(uri);
			}).ContinueWith(t => mDone.Enqueue(Tuple.Create(tile, t))));
		}

		void Deliver()
		{
			// The loop runs faster than real time: a frame sees the fetches asked before it answered, as a device's next frame sees a loopback answer.
			Task.WaitAll(mFetches.ToArray());
			mFetches.Clear();
			Tuple<Tile, Task<byte[]>> done;
			while (mDone.TryDequeue(out done))
			{
				mPending--;
				Tile tile = done.Item1;
				Task<byte[]> task = done.Item2;
				Texture2D texture = new Texture2D(2, 2);
				string error = !task.IsCompletedSuccessfully ? (task.Exception == null ? "timed out" : task.Exception.GetBaseException().Message) : texture.LoadImage(task.Result) ? null : "not a PNG image";
				if (error != null) Debug.LogWarning("TileDownloader: " + (tile != null ? tile.url : "") + " failed: " + error);
				if (tile != null && error != null && OnDownloadFailed != null) OnDownloadFailed(tile, error);
				else if (tile != null && error == null)
				{
					Map.Clandestine.TileDownloaded(tile, tile.address, texture);
					if (OnTileDownloaded != null) OnTileDownloaded();
				}
				if (mPending == 0 && OnJobComplete != null) OnJobComplete();
			}
		}
	}
}
