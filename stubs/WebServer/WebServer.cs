// Stand-in for the map-tile server (and any other web address the game asks, once pointed here): a small HTTP server on the loopback.
// A path ending /{z}/{x}/{y}.png answers a 256x256 PNG drawn from that tile's own z/x/y (no stored images); any other path answers 200 with no body.
// Every request is logged, one line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using BigGustave;

public class WebServer
{
	static readonly Regex sTile = new Regex(@"/(\d+)/(\d+)/(\d+)\.png$");
	public static Action<string> onLog;
	public readonly List<string> requests = new List<string>();
	readonly HttpListener mListener = new HttpListener();

	// Listens on prefix (for instance "http://127.0.0.1:8765/") until Stop.
	public WebServer(string prefix)
	{
		mListener.Prefixes.Add(prefix);
		mListener.Start();
		mListener.BeginGetContext(Answer, null);
	}

	public void Stop()
	{
		mListener.Close();
	}

	void Answer(IAsyncResult result)
	{
		HttpListenerContext context;
		try
		{
			context = mListener.EndGetContext(result);
			mListener.BeginGetContext(Answer, null);
		}
		catch (Exception)
		{
			return; // stopped
		}
		string path = context.Request.Url.AbsolutePath;
		lock (requests) requests.Add(context.Request.Url.PathAndQuery);
		if (onLog != null) onLog("WebServer: " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
		Match tile = sTile.Match(path);
		byte[] body = tile.Success ? Tile(int.Parse(tile.Groups[1].Value), int.Parse(tile.Groups[2].Value), int.Parse(tile.Groups[3].Value)) : new byte[0];
		context.Response.StatusCode = 200;
		context.Response.ContentType = tile.Success ? "image/png" : "text/plain";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// A tile's picture: a tint from x, y and z, with a darker border and a diagonal, so neighbouring tiles differ.
	static byte[] Tile(int z, int x, int y)
	{
		const int size = 256;
		byte[] pixels = new byte[size * size * 4];
		for (int j = 0; j < size; j++)
		{
			for (int i = 0; i < size; i++)
			{
				bool line = i < 2 || j < 2 || i == j;
				int p = (j * size + i) * 4; // blue, green, red, alpha
				pixels[p] = (byte)(z * 12 % 256 / (line ? 2 : 1));
				pixels[p + 1] = (byte)((y * 97 + j / 4) % 256 / (line ? 2 : 1));
				pixels[p + 2] = (byte)((x * 53 + i / 4) % 256 / (line ? 2 : 1));
				pixels[p + 3] = 255;
			}
		}
		return PngBuilder.FromBgra32Pixels(pixels, size, size, false).Save();
	}
}
