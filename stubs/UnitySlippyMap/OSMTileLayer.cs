// Stand-in for UnitySlippyMap's OSMTileLayer as this game's build of the plug-in has it: it lays out the OSM tiles (real WGS84 slippy-tile maths, 1 world unit = 1 m) that cover a camera region around the map centre, and either reuses the game's cached atlas or asks the game's ClandestineMap to download them.
using System;
using UnityEngine;

namespace UnitySlippyMap
{
	public class OSMTileLayer : Layer
	{
		// Setting: when set, tiles come from this base URL instead of BaseURL (the host points it at a server on this machine).
		public static string TileServer;
		public string BaseURL;
		public float MinZoom, MaxZoom;
		dynamic mAtlas;

		// Loads the game's cached CustomAtlas NAME.atl and makes it the map's current atlas.
		public bool TryLoadAtlas(string name)
		{
			mAtlas = Type.GetType("CustomAtlas, Assembly-CSharp").GetMethod("Load").Invoke(null, new object[] { name + ".atl" });
			if (mAtlas == null) return false;
			Map.Clandestine.currentAtlas = mAtlas;
			return true;
		}

		public void SetAtlas(object atlas) { mAtlas = atlas; }

		public void DisposeAtlas()
		{
			if (mAtlas != null) mAtlas.Dispose();
			mAtlas = null;
		}

		public void CleanupTiles()
		{
			foreach (Transform child in transform) Destroy(child.gameObject);
		}

		// Tiles from the centre tile out to the region's camera bounds, counted as ClandestineMap.SetCenterTile counts them.
		public void PreLoad(dynamic region)
		{
			Map map = Map.Instance;
			int z = (int)Mathf.Clamp(map.CurrentZoom, MinZoom, MaxZoom);
			double n = 1 << z, lat = map.CenterWGS84[1] * Math.PI / 180d;
			double fx = (map.CenterWGS84[0] + 180d) / 360d * n, fy = (1d - Math.Log(Math.Tan(lat) + 1d / Math.Cos(lat)) / Math.PI) / 2d * n;
			int cx = (int)Math.Floor(fx), cy = (int)Math.Floor(fy), size = Math.Max(1, (int)Math.Round(40075016.686 * Math.Cos(lat) / n));
			float offX = (float)((cx + .5d - fx) * size), offZ = (float)((fy - cy - .5d) * size);
			Vector3 tl = region.CamTL, tr = region.CamTR, bl = region.CamBL;
			int left = Count((int)offX, size, (int)tl.x, -1), right = Count((int)offX, size, (int)tr.x, 1);
			int top = Count((int)offZ, size, (int)tl.z, -1), bottom = Count((int)offZ, size, (int)bl.z, 1);
			bool download = mAtlas == null;
			dynamic game = Map.Clandestine;
			if (download) game.SetCenterTile(offX, offZ, size, size);
			for (int j = -top; j <= bottom; j++)
				for (int i = -left; i <= right; i++)
				{
					GameObject go = new GameObject(z + "_" + (cx + i) + "_" + (cy - j), typeof(MeshFilter), typeof(MeshRenderer));
					Tile tile = go.AddComponent<Tile>();
					tile.address = go.name;
					tile.x = cx + i;
					tile.y = cy - j;
					go.transform.parent = transform;
					go.transform.position = new Vector3(offX + i * size, 0f, offZ + j * size);
					go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
					go.transform.localScale = new Vector3(size, size, 1f);
					if (download) game.RequestTile((TileServer ?? BaseURL) + z + "/" + tile.x + "/" + tile.y + ".png", tile);
				}
		}

		static int Count(int offset, int size, int bound, int dir)
		{
			int n = 0;
			for (float t = offset + dir * size; dir * (t - dir * size * .5f) < dir * bound; t += dir * size) n++;
			return n;
		}
	}
}
