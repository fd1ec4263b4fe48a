using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh engine run with the example's scenes and its own data folder.</summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string _dataPath = Path.Combine(Path.GetTempPath(), "vrtour-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Host.Reset();
		Scenes.Register();
		Directory.CreateDirectory(_dataPath);
		Application.persistentDataPath = _dataPath;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		Directory.Delete(_dataPath, true);
	}

	protected static bool Logged(string text)
	{
		return Host.Log.Exists(line => line.Contains(text));
	}

	/// <summary>Turns the camera to the object and taps, as the user does.</summary>
	protected static void GazeAndTap(GameObject target)
	{
		Camera.main.transform.LookAt(target.transform);
		Host.ReleaseMouseButton(0);
		Host.Frame();
	}
}
