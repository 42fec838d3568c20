/*
 * Fetches a 6×6 block of PNG map tiles, starting at the x, y and resolution typed into an
 * immediate-mode GUI, and caches each one under the temporary cache path. Each tile runs in its
 * own coroutine. A cached file is read back from disk; otherwise the tile URL is requested with a
 * 15-second timeout. Any usable result is decoded and written to the cache file, and the
 * force-delete flag makes cached tiles be fetched again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class GermanDownloader : Singleton<GermanDownloader> {

	public const string baseUrl = "http://tile.geofabrik.de/YOUR_API_KEY";
	public TextureBuffer buffer = null;

	public System.Action OnJobStarted;
	public System.Action OnTileDownloaded;
	public System.Action OnJobComplete;
	public System.Action<string> OnDownloadFailed;

	public bool isForceDeleteTilesForDebugTesting = false;

	int startX = 1883;
	int startY = 2781;
	int resolution = 13;
	
	void Start () {
		
	}
	
	void OnGUI() {
		GUILayout.Label("X:");
		// TryParse sets the field to 0 when the text isn't a number, so a bad entry resets it.
		int.TryParse(GUILayout.TextField(startX.ToString()), out startX);
		GUILayout.Label("Y:");
		int.TryParse(GUILayout.TextField(startY.ToString()), out startY);
		GUILayout.Label("Resolution:");
		int.TryParse(GUILayout.TextField(resolution.ToString()), out resolution);
		
		if (GUILayout.Button("Download 40 Tiles")) {
			// Starts 36 coroutines at once; for example, a start of 10, 20 covers x 10–15 and y
			// 20–25.
			for (int i = 0; i < 6; i++) {
				for (int j = 0; j < 6; j++) {
					StartCoroutine(DownloadCoroutine(startX + i, startY + j, resolution));
				}
			}
		}
	}
	
	IEnumerator DownloadCoroutine(int x, int y, int res) {
		string url = string.Format("{0}/{1}/{2}/{3}.png", baseUrl, res, x, y);
		string fileName = string.Format("{0}_{1}_{2}.png", res, x, y);
		
		WWW www = null;
		string cachedFilename = Application.temporaryCachePath + "/" + fileName;

		bool tileExists = File.Exists(cachedFilename);

		if (tileExists) {

			if (isForceDeleteTilesForDebugTesting) {
				File.Delete(cachedFilename);
				tileExists = false;
				www = new WWW(url);
			} else {
				www = new WWW("file:///"+cachedFilename);
				yield return www;
			}

		} else {
			www = new WWW(url);
		}
		
		int maxTimeout = 15;
		float timeoutTime = Time.time + maxTimeout;
		
		// files that already exist are waited for where they are loaded, above; only files that need to be downloaded from url
		// get a timeout
		if (!tileExists) {
			while (!www.isDone && Time.time < timeoutTime) {
				yield return null;
			}
		}
				
		// Cached tiles are always decoded and saved again. Downloads are kept only if they
		// finished before the timeout, had no error and contain no 404 text.
		if (tileExists || (Time.time < timeoutTime) && string.IsNullOrEmpty(www.error) && !www.text.Contains("404 Not Found")) {

			Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			www.LoadImageIntoTexture(texture);	
			SaveTextureToFile(texture, cachedFilename);
		}

	}

	private void SaveTextureToFile(Texture2D texture, string fileName) {
		File.WriteAllBytes(fileName, texture.EncodeToPNG());
	}
}
