using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine is one per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine run with the example's scenes and its own data folder. Every request goes
/// to the content server stand-in on loopback (a megabyte a second), which serves ServerFolder, emptied per test.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected static readonly string ServerFolder = Path.Combine(Path.GetTempPath(), "vrtour-server-" + Guid.NewGuid().ToString("N"));
	static readonly ContentServer sServer = StartServer();

	static ContentServer StartServer()
	{
		ContentServer server = new ContentServer(ServerFolder, 0, 1000000);
		server.Start();
		// each test runs the engine's frame loop on a pool thread and holds it; enough threads from the start
		// that the downloads' reads are not left waiting for the pool to grow (a file then arrives in one burst)
		ThreadPool.SetMinThreads(16, 16);
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
		return server;
	}

	protected readonly string _dataPath = Path.Combine(Path.GetTempPath(), "vrtour-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Host.Reset();
		// each test is a new start of the app: a report that an earlier test sent is not sent once already
		typeof(ExceptionSender).GetField("sSentMessagesHashes", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Scenes.Register();
		if (Directory.Exists(ServerFolder))
		{
			Directory.Delete(ServerFolder, true);
		}
		Directory.CreateDirectory(ServerFolder);
		Directory.CreateDirectory(_dataPath);
		Application.persistentDataPath = _dataPath;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		Directory.Delete(_dataPath, true);
	}

	/// <summary>Puts a world's manifest and files on the content server: each file is that many zero bytes.</summary>
	protected static void ServeWorld(string world, params (string name, int size)[] files)
	{
		string folder = Path.Combine(ServerFolder, "v1", world);
		Directory.CreateDirectory(folder);
		string manifest = "";
		foreach ((string name, int size) in files)
		{
			File.WriteAllBytes(Path.Combine(folder, name), new byte[size]);
			manifest += name + "\t" + size + "\n";
		}
		File.WriteAllText(Path.Combine(folder, "manifest.st"), manifest);
	}

	protected static bool Logged(string text)
	{
		lock (Host.Log)
		{
			return Host.Log.Exists(line => line.Contains(text));
		}
	}

	protected static int Count(string text)
	{
		lock (Host.Log)
		{
			return Host.Log.FindAll(line => line.Contains(text)).Count;
		}
	}

	/// <summary>Turns the camera to the object and taps, as the user does.</summary>
	protected static void GazeAndTap(GameObject target)
	{
		Camera.main.transform.LookAt(target.transform);
		Host.ReleaseMouseButton(0);
		Host.Frame();
	}
}
