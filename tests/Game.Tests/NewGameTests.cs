using System.IO;
using UnityEngine;
using Xunit;

// The new game, driven as the player drives it: the video, the map tiles from the server stand-in and their atlas cache,
// the area select, the AR Nuncio intro, operations.
public class NewGameTests : GameTest
{
	const string NextMessage = "tap TextMessageNotification(Clone)";

	string Cached(string file)
	{
		return System.IO.Path.Combine(Application.temporaryCachePath, file);
	}

	[Fact]
	public void ANewGameDownloadsAndCachesTheAtlasesPicksTheAreaAndRunsTheARIntroIntoOperations()
	{
		server = new WebServer(FreeAddress());
		Launch();
		Play("tap StartGame", "wait 10");
		Assert.True(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.INTRO_CLANDESTINE_VIDEO));
		Assert.Contains(server.requests, r => r.StartsWith("/13/")); // the area-select tiles
		Assert.Equal(GameStateType.AreaSelect, GameStateMachine.Instance.currentStateType);

		Play(NextMessage, "wait 2", NextMessage, "wait 2", NextMessage, "wait 2", "tap ButtonOne", "tap Confirm", "tap ButtonTwo", "wait 5",
			NextMessage, "wait 7", NextMessage, "wait 1", NextMessage, "wait 1", NextMessage, "wait 1",
			"click 640 360", "tap Confirm", "tap ButtonTwo", "wait 5", NextMessage, "wait 3", NextMessage, "wait 12", NextMessage, "wait 40");
		PlayerDataManager pdm = Singleton<PlayerDataManager>.Instance;
		Assert.True(pdm.GetLocationData().isOriginSet && pdm.CampaginGenerated);
		Assert.NotEqual(Vector3.zero, new Vector3(pdm.GetMissionData(2).x, 0f, pdm.GetMissionData(2).z));
		Assert.True(File.Exists(Cached("operations_0.atl")) && File.Exists(Cached("mission1_0.atl.png")));
		Assert.False(File.Exists(Cached("area_select_0.atl")));
		Assert.Contains(server.requests, r => r.StartsWith("/17/")); // a mission's tactical tiles

		string intro = Play(NextMessage, "wait 1", NextMessage, "wait 1", "heading 60", "wait 4", NextMessage, "wait 1",
			"heading 300", NextMessage, "wait 1", NextMessage, "wait 6", "show");
		Assert.Contains("Text: The Navitas are coming through portals.", intro);
		Play(NextMessage, "wait 1", NextMessage, "wait 1", NextMessage, "wait 1", NextMessage, "wait 4");
		Assert.True(pdm.FlagIsSet(FlagType.TUTORIAL_NUNCIO_AR_INTRO_COMPLETE));
		Assert.Equal(GameStateType.Operations, GameStateMachine.Instance.currentStateType);

		int asked = server.requests.Count;
		Launch();
		Play("tap StartGame", "wait 1", "tap SaveSlot1", "wait 8");
		Assert.Equal(GameStateType.Operations, GameStateMachine.Instance.currentStateType);
		Assert.Equal(asked, server.requests.Count); // the atlases came from the cache
	}

	[Fact]
	public void ATileThatKeepsFailingIsRetriedThenTheDialogOffersQuitOrRetry()
	{
		FreeAddress(); // nothing listens there
		Launch();
		string shown = Play("tap StartGame", "wait 10", "show");
		Assert.Contains("Dialog/ButtonTwo/Label: Retry", shown);
		var download = (MapDownloadState)GameStateMachine.Instance.currentState;
		int retries = download.totalNumberOfRetries;
		Assert.True(retries >= 10);

		shown = Play("tap ButtonTwo", "wait 3", "show");
		Assert.True(download.totalNumberOfRetries >= retries + 10);
		Assert.Contains("Dialog/ButtonOne/Label: Quit", shown);
		Play("tap ButtonOne");
		Assert.True(Application.quitRequested);
	}
}
