using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset stand-in, with its saves and caches in a folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "clandestine-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		GameHost.Prepare(dataFolder);
	}

	// Runs the acts and returns what the host printed (the show lines).
	protected string Play(params string[] acts)
	{
		var printed = new StringWriter();
		TextWriter console = GameHost.Out;
		GameHost.Out = printed;
		try {
			foreach (string act in acts) {
				GameHost.Execute(act);
			}
		} finally {
			GameHost.Out = console;
		}
		return printed.ToString();
	}

	// A launch as the host does it: the first scene, the device's first fix, then ten seconds.
	protected string Launch()
	{
		GameHost.Boot(dataFolder);
		return Play("gps 45.5017 -73.5673", "wait 10", "show");
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		Directory.Delete(dataFolder, true);
	}
}
