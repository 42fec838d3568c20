// Stand-in for UnityEngine textures: Texture2D holds real RGBA pixels (row 0 at the bottom, as Unity), PNG/JPG read through StbImageSharp, PNG written through BigGustave.
using System;
using System.IO;
using BigGustave;
using StbImageSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		int mWidth, mHeight;
		byte[] mPixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); name = ""; }

		public int width { get { return mWidth; } }
		public int height { get { return mHeight; } }

		void Resize(int width, int height)
		{
			mWidth = Math.Max(width, 1);
			mHeight = Math.Max(height, 1);
			mPixels = new byte[mWidth * mHeight * 4];
		}

		static int Wrap(int v, int n) { return ((v % n) + n) % n; }
		static byte B(float f) { return (byte)Math.Round(Mathf.Clamp(f, 0f, 1f) * 255f); }

		// Coordinates outside the texture repeat (the default wrap mode).
		public Color GetPixel(int x, int y)
		{
			int i = (Wrap(y, mHeight) * mWidth + Wrap(x, mWidth)) * 4;
			return new Color(mPixels[i] / 255f, mPixels[i + 1] / 255f, mPixels[i + 2] / 255f, mPixels[i + 3] / 255f);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= mWidth || y >= mHeight) return;
			int i = (y * mWidth + x) * 4;
			mPixels[i] = B(color.r); mPixels[i + 1] = B(color.g); mPixels[i + 2] = B(color.b); mPixels[i + 3] = B(color.a);
		}

		public Color[] GetPixels()
		{
			var c = new Color[mWidth * mHeight];
			for (int i = 0; i < c.Length; i++) c[i] = GetPixel(i % mWidth, i / mWidth);
			return c;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, mWidth, mHeight, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel = 0)
		{
			if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public void Apply() { }

		// Decodes a PNG or JPG into this texture, which takes the image's size.
		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			if (img == null) return false;
			Resize(img.Width, img.Height);
			int row = mWidth * 4;
			for (int y = 0; y < mHeight; y++) Buffer.BlockCopy(img.Data, (mHeight - 1 - y) * row, mPixels, y * row, row);
			return true;
		}

		public byte[] EncodeToPNG()
		{
			int row = mWidth * 4;
			var bgra = new byte[mPixels.Length];
			for (int y = 0; y < mHeight; y++)
				for (int x = 0; x < row; x += 4)
				{
					int from = (mHeight - 1 - y) * row + x, to = y * row + x;
					bgra[to] = mPixels[from + 2];
					bgra[to + 1] = mPixels[from + 1];
					bgra[to + 2] = mPixels[from];
					bgra[to + 3] = mPixels[from + 3];
				}
			return PngBuilder.FromBgra32Pixels(bgra, mWidth, mHeight, true).Save();
		}
	}

	public struct WebCamDevice
	{
		public string name;
	}

	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) { name = deviceName; }
		public void Play() { }
	}
}
