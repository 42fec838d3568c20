using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The start as the host runs it: the splash scene, Startup (tk2d platform, analytics, "GameStartup"), then the game states.
public class StartupTests : GameTest
{
	[Fact]
	public void TheSplashSceneLoadsGameStartupAndTheStatesGoOnToLocationStartupAfterThreeSeconds()
	{
		var logs = new List<string>();
		System.Action<string, LogType> record = (message, type) => logs.Add(type + ": " + message);
		UnityEngine.Debug.onLog += record;
		try {
			GameHost.Boot(dataFolder);
			Screen.width = 1080; // a portrait phone: the smaller side picks the platform
			Screen.height = 1920;
			PlayerLoop.Step();
			Assert.Equal("3x", tk2dSystem.CurrentPlatform);
			Assert.Contains("Log: Analytics: Funnel AppStarted -1", logs);
			Assert.Null(GameObject.Find("Startup"));
			Assert.NotNull(Object.FindObjectOfType<SplashQuad>());

			PlayerLoop.Step();
			GameStateMachine machine = GameStateMachine.Instance;
			Assert.Equal("GameStateMachine", machine.name);
			Assert.Same(Camera.main, machine.mainCamera);
			Assert.False(machine.mapCamera.enabled);
			Assert.NotNull(machine.uiCamera);
			Assert.IsType<SplashScreenState>(machine.currentState);

			PlayerLoop.Run(2.8f);
			Assert.Equal(GameStateType.SplashScreen, machine.currentStateType);
			Assert.DoesNotContain(logs, l => l.StartsWith("Error") || l.StartsWith("Exception"));
			PlayerLoop.Run(0.4f);
			Assert.Equal(GameStateType.LocationStartup, machine.currentStateType);
			Assert.Equal(1 << LayerMask.NameToLayer("PulsarCore"), MatchMasks.pulsarCore);
			Assert.NotNull(Object.FindObjectOfType<SplashQuad>());
		} finally {
			UnityEngine.Debug.onLog -= record;
		}
	}

	[Fact]
	public void ALocationServiceTheUserRefusedEndsTheStartupInTheDeadState()
	{
		GameHost.Boot(dataFolder);
		Input.location.isEnabledByUser = false;
		PlayerLoop.Run(5f);
		Assert.Equal(GameStateType.Dead, GameStateMachine.Instance.currentStateType);
	}
}
