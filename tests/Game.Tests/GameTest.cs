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

	public void Dispose()
	{
		PlayerLoop.Reset();
		Directory.Delete(dataFolder, true);
	}
}
