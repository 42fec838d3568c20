using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Services and developer tools: the analytics ping, the error report and box, the map drag, the test tile downloader and atlas.
public class ServicesTests : GameTest
{
	[Fact]
	public void TheComscorePingGoesToTheServerStandIn()
	{
		server = new WebServer(WWW.outsideHosts = FreeAddress());
		Launch();
		Play("spawn ComscoreAnalytics2", "wait 1");
		Assert.Contains(server.requests, r => r.StartsWith("/p?c1=2&") && r.EndsWith("&name=clandestine.anomaly"));
	}

	[Fact]
	public void ASaveThatCannotBeWrittenShowsTheErrorBoxAndReportsTheError()
	{
		foreach (string file in new[] { "clandestine_save.cas", "clandestine_save_bak.cas" }) {
			File.CreateSymbolicLink(System.IO.Path.Combine(Application.persistentDataPath, file), "/dev/full"); // every write: no space left
		}
		Assert.Contains("ErrorMessageBox(Clone)/Box/Label: Not enough free space on this device.", Launch());
		Assert.Contains(GA_Error.events, e => e.Contains("Error message box: Not enough free space") && e.Contains("Session Log:"));
	}

	[Fact]
	public void ADragMovesTheOperationsCameraAndStopsAtTheRegionsEdge()
	{
		ReachOperations();
		Play("drag 640 360 1240 360");
		float left = Singleton<ClandestineMap>.Instance.cameraRegion.left;
		Assert.InRange(Camera.main.transform.position.x, left + 1f, -100f);
		Play("drag 640 360 1240 360", "drag 640 360 1240 360");
		Assert.Equal(left, Camera.main.transform.position.x);
	}

	[Fact]
	public void TheTestTileDownloaderCachesItsTilesAndTheTestAtlasIsBuiltFromThem()
	{
		server = new WebServer(WWW.outsideHosts = FreeAddress());
		Launch();
		Play("spawn GermanDownloader", "wait 0.1", "tap Download 40 Tiles", "wait 1", "spawn TestAtlasRuntime", "wait 1");
		Assert.Contains("/YOUR_API_KEY/13/1888/2786.png", server.requests);
		Assert.Equal(36, Directory.GetFiles(Application.temporaryCachePath, "13_*.png").Length);
		Assert.True(File.Exists(System.IO.Path.Combine(Application.temporaryCachePath, "testAtlas.atl")));
		Assert.Equal(16, Object.FindObjectsOfType<MeshRenderer>().Count(r => r.name.StartsWith("13_"))); // a quad a tile, maxTexturesInAtlas of them
	}

	[Fact]
	public void TheMatchEditorSavesALayoutWithANewPathThatLoadsBack()
	{
		string file = System.IO.Path.Combine(Application.projectFolder, MatchManager.matchesPath, "match_edited_by_test.xml");
		string moved = file.Replace("edited", "moved"); // Point Zero moved off the whole metres, as the editor writes it
		CultureInfo culture = CultureInfo.CurrentCulture;
		try {
			CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // saved where a comma marks decimals, loaded back here
			GameHost.EditMatch("match01", new Vector3(-200.5f, 0f, 150f), file);
			CultureInfo.CurrentCulture = culture;
			File.WriteAllText(moved, File.ReadAllText(file).Replace("PositionX=\"0\"", "PositionX=\"10.5\""));
			GameHost.Prepare(dataFolder);
			MatchLayers.Initialize();
			Singleton<DefDataManager>.Instance.Load(false, true);
			MatchManager layout = MatchManager.LoadFromXml("match_edited_by_test.xml");
			Assert.Equal(2, layout.Portals.Count);
			Assert.Equal(new Vector3(-200.5f, 0f, 150f), layout.Portals[1].path.Root.Position);
			Assert.Equal(new[] { "A", "B" }, new[] { layout.Portals[0].path.Root.name, layout.Portals[0].path.Root.Next.name }); // renamed
			Assert.Empty(layout.Portals[1].waveManager.waves);

			Object.DestroyImmediate(layout.gameObject);
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.Equal(10.5f, MatchManager.LoadFromXml("match_moved_by_test.xml").PointZeroPulsar.transform.position.x);
			CultureInfo.CurrentCulture = culture;

			// The path tools' own file: saved and loaded back, each path once.
			string paths = System.IO.Path.Combine(dataFolder, "paths.xml");
			Singleton<PathManager>.Instance.Save(paths);
			Singleton<PathManager>.Instance.Load(paths);
			Assert.Equal(2, Singleton<PathManager>.Instance.Paths.Count);
		} finally {
			CultureInfo.CurrentCulture = culture;
			File.Delete(file);
			File.Delete(moved);
		}
	}

	[Fact]
	public void TheTestAtlasExtrudesATexturesEdgesIntoItsPadding()
	{
		var texture = new Texture2D(2, 2);
		texture.SetPixels(0, 0, 2, 2, new[] { Color.red, Color.green, Color.blue, Color.white });
		Texture2D extruded = CustomAtlas.Extrude(texture, 1, 1);
		Assert.Equal((Color.green, Color.white), (extruded.GetPixel(3, 1), extruded.GetPixel(2, 3))); // right of the right column, above the top row
	}
}
