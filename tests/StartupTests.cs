/*
 * Tests the startup components that change settings for the whole engine: quality, VR render
 * scale, the Settings singleton, the VR device manager, logging, the FPS readout, the video tester
 * and the exception sender. Each case builds a one-off scene named Test through Scene, which
 * registers the builder and loads it. Dispose puts back each global setting these tests change:
 * quality, render scale, VR, screen size, logging, frame rate and the streaming assets path.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.VR;
using VRStandardAssets.Utils;
using Xunit;

public class StartupTests : EngineTest
{
	/// <summary>
	/// Read before any test changes the streaming assets path, so Dispose and the video tests can
	/// reach the shipped clips' folder.
	/// </summary>
	readonly string _assets = Application.streamingAssetsPath;

	public override void Dispose()
	{
		base.Dispose();
		QualitySettings.SetQualityLevel((int)QualityLevel.Simple, true);
		VRSettings.renderScale = 1f;
		VRSettings.enabled = false;
		Host.SetScreenSize(1920, 1080);
		Debug.logger.logEnabled = true;
		Application.targetFrameRate = -1;
		Application.streamingAssetsPath = _assets;
	}

	static void Scene(Action builder)
	{
		Host.RegisterScene("Test", builder);
		Host.LoadScene("Test");
	}

	[Fact]
	public void StartupSetsQualityRenderScaleOnTallScreensAndOneSettings()
	{
		Settings settings = null;
		Scene(() =>
		{
			new GameObject("Quality").AddComponent<SetQuality>()._quality = QualityLevel.Fantastic;
			new GameObject("Resolution").AddComponent<SetResolution>();
			(settings = new GameObject("Settings").AddComponent<Settings>())._siteName = "palace";
		});
		Assert.Equal((int)QualityLevel.Fantastic, QualitySettings.GetQualityLevel());
		// At 1920×1080 the render scale stays 1.
		Assert.Equal(1f, VRSettings.renderScale);
		Assert.Same(settings, Settings.Instance);
		// Video files are read, as a file URL, from the data folder's subfolder named after the
		// site.
		Assert.Equal("file://" + _dataPath + "/palace/", settings.VideoDirectory);
		Assert.False(Logged("Multiple"));
		// A second Settings logs an error.
		new GameObject().AddComponent<Settings>();
		Assert.True(Logged("Error: Multiple settings scripts found"));

		Host.SetScreenSize(2560, 1440);
		Scene(() => new GameObject("Resolution").AddComponent<SetResolution>());
		// At 2560×1440 the scale rises to 1.4, and a Settings alone in a scene applies the same
		// scale.
		Assert.Equal(1.4f, VRSettings.renderScale);
		VRSettings.renderScale = 1f;
		Scene(() => new GameObject("Settings").AddComponent<Settings>());
		Assert.Equal(1.4f, VRSettings.renderScale);
	}

	[Fact]
	public void TheFirstVRDeviceManagerTurnsVROnAndStays()
	{
		VRDeviceManager first = null;
		Scene(() => first = new GameObject("VR").AddComponent<VRDeviceManager>());
		Assert.True(VRSettings.enabled);
		// After a frame the second manager's object is gone; the first survives the scene change
		// and stays Instance.
		Scene(() => new GameObject("VR2").AddComponent<VRDeviceManager>());
		Host.Frame();
		Assert.Null(GameObject.Find("VR2"));
		Assert.NotNull(GameObject.Find("VR"));
		Assert.Same(first, VRDeviceManager.Instance);
	}

	[Fact]
	public void LogDisableSilencesTheLog()
	{
		Scene(() => new GameObject("Log").AddComponent<LogDisable>()._disabled = true);
		Debug.Log("silenced");
		// With _disabled set nothing reaches the log; a LogDisable left at its default turns
		// logging back on.
		Assert.Empty(Host.Log);
		Scene(() => new GameObject("Log").AddComponent<LogDisable>());
		Assert.True(Logged("Logging enabled"));
	}

	[Fact]
	public void FPSShowsRateQualityScaleAndTapsChangeThem()
	{
		Application.targetFrameRate = 60;
		TextMesh text = null;
		Scene(() => (text = new GameObject("FPS").AddComponent<TextMesh>()).gameObject.AddComponent<FPS>());
		Host.Frame();
		// The rate shown is the target of 60 moved 5% toward this frame's rate, followed by the
		// quality name and the render scale.
		Assert.Equal(Mathf.Lerp(60f, 1f / Time.unscaledDeltaTime, 0.05f).ToString("F0") + " Simple 1", text.text);

		// right, above, below, left-below of the centre (960, 540)
		foreach ((float x, float y, int quality, float scale) in new[] { (1060f, 540f, 2, 1.1f), (960f, 640f, 3, 1.1f), (960f, 440f, 2, 1.1f), (860f, 530f, 2, 1f) })
		{
			// From Simple (2) at scale 1: a tap to the right raises the scale by 0.1, above raises
			// quality, below lowers it, and 100 px left with 10 down lowers the scale back to 1.
			Input.mousePosition = new Vector3(x, y, 0f);
			Host.ReleaseMouseButton(0);
			Host.Frame();
			Assert.Equal(quality, QualitySettings.GetQualityLevel());
			Assert.Equal(scale, VRSettings.renderScale);
		}
	}

	// the Console of the MainMenu that the tester loads
	GameObject TestVideos(string bad)
	{
		// With null the shipped clips are used as they are.
		if (bad != null)
		{
			// the shipped clips, one of them replaced by a file that is no video
			foreach (string clip in Directory.GetFiles(_assets))
			{
				File.Copy(clip, Path.Combine(_dataPath, Path.GetFileName(clip)));
			}
			File.WriteAllText(Path.Combine(_dataPath, bad), "not a video");
			Application.streamingAssetsPath = _dataPath;
		}
		Scene(() => new GameObject("Tester").AddComponent<VideoTester>()._displayObject = new GameObject("Display"));
		// The tester removes its own object when it is done.
		Assert.True(Host.RunUntil(() => GameObject.Find("Tester") == null));
		return GameObject.Find("Console");
	}

	[Fact]
	public void VideoTesterShowsAndReportsOnlyFailures()
	{
		// When every clip plays, the console stays hidden and only successes are logged.
		Assert.False(TestVideos(null).GetComponent<MeshRenderer>().enabled);
		Assert.True(Logged("VideoTester success with 4k-h265.mp4"));
		Assert.False(Logged("Exception"));

		GameObject console = TestVideos("2k-h265.mp4");
		string error = "ERR: 2k-h265.mp4 MEDIA_ERROR_UNSUPPORTED MEDIA_ERROR_SYSTEM\n";
		Assert.Equal(error, console.GetComponent<TextMesh>().text);
		Assert.True(console.GetComponent<MeshRenderer>().enabled);
		// A failure shows on the console and is also sent as an exception that carries the device
		// model.
		Assert.True(Logged("Exception: UnityEngine.UnityException: VideoTester: " + error + " dev: " + SystemInfo.deviceModel));
	}

	[Fact]
	public void ExceptionSenderThrowsEachOnceThenLeaves()
	{
		ExceptionSender sender = null;
		Scene(() => sender = new GameObject("Sender").AddComponent<ExceptionSender>());
		sender.Send(new UnityException("sent once"));
		// Send only queues the report; it is logged on the next frame.
		Assert.False(Logged("sent once"));
		Host.Frame();
		Assert.True(Logged("Exception: UnityEngine.UnityException: sent once"));
		sender.Send(new UnityException("sent once"));
		Host.Frame();
		// The same message is not sent twice, and the sender removes itself once done.
		Assert.Single(Host.Log, line => line.Contains("sent once"));
		Assert.Null(GameObject.Find("Sender").GetComponent<ExceptionSender>());
	}
}
