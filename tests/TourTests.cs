/*
 * Tests a video tour scene end to end. Each test writes byte files into a harbour folder under the
 * test data path, loads a scene through Host, and looks at a marker and taps it with GazeAndTap.
 * It then steps frames with RunUntil, RunFor or Frame and checks scene state. That state is the
 * rig's parent view, the player's target sphere and state, the ZoomBlur, the marker tints and the
 * console text. LookAway is called after each scene load and tap so that no marker stays in the
 * gaze.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TourTests : EngineTest
{
	/// <summary>
	/// Written as the content of each view video that the tests expect to play.
	/// </summary>
	static readonly byte[] Mp4 = { 0, 0, 0, 24, (byte)'f', (byte)'t', (byte)'y', (byte)'p' };

	void Video(string name, byte[] bytes)
	{
		Directory.CreateDirectory(Path.Combine(_dataPath, "harbour"));
		// WriteAllBytes replaces any file of the same name, so a test can overwrite a video it
		// wrote earlier.
		File.WriteAllBytes(Path.Combine(_dataPath, "harbour", name), bytes);
	}

	static GameObject Marker(GameObject view, string link)
	{
		// Transform.Find returns null for a missing path, so a wrong link name fails here with a
		// NullReferenceException.
		return view.transform.Find(link + "/Marker").gameObject;
	}

	static Color Tint(GameObject view, string link)
	{
		return Marker(view, "Links/" + link).GetComponent<MeshRenderer>().material.GetColor("_Tint");
	}

	// a marker held in the gaze grows until it is clicked, so the camera looks away between taps
	static void LookAway()
	{
		Camera.main.transform.rotation = Quaternion.Euler(0f, 60f, 0f);
	}

	static void Playing(MediaPlayerCtrl player, GameObject view)
	{
		// Passes only if the given view's PhotoSphere is the player's first target material.
		Assert.Same(view.transform.Find("PhotoSphere").gameObject, player.m_TargetMaterial[0]);
		Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, player.GetCurrentState());
	}

	[Fact]
	public void TheTourMovesThroughLinksGoesBackAndReturnsOnPause()
	{
		Video("view0.mp4", Mp4);
		Video("view1.mp4", Mp4);
		Host.LoadScene("harbour");
		LookAway();
		MediaPlayerCtrl player = GameObject.Find("VideoPlayer").GetComponent<MediaPlayerCtrl>();
		GameObject view0 = GameObject.Find("View0");
		Transform rig = GameObject.Find("CameraRig").transform;
		ZoomBlur blur = Camera.main.GetComponent<ZoomBlur>();
		Settings settings = Settings.Instance;
		Assert.True(Host.RunUntil(() => Logged("VideoReady!"), 1f));
		Playing(player, view0);
		Assert.False(GameObject.Find("Console").GetComponent<MeshRenderer>().enabled);

		GazeAndTap(Marker(view0, "Links/Link1"));
		LookAway();
		// Blur rising above 0.5 and then switching off brackets one move between views.
		Assert.True(Host.RunUntil(() => blur.enabled && blur.intensity > 0.5f, 2f));
		Assert.True(Host.RunUntil(() => !blur.enabled, 4f));
		// The rig is reparented under the view it moves to, so its parent names the current view.
		GameObject view1 = rig.parent.gameObject;
		Assert.Equal("View1", view1.name);
		Assert.Equal(view1.transform.position, rig.position);
		Assert.False(view0.activeSelf);
		Playing(player, view1);
		Assert.Equal(0f, blur.intensity);
		Assert.Equal(settings._markerColorVisited, Tint(view1, "Link0"));
		Assert.Equal(settings._markerColor, Tint(view0, "Link1"));

		// pause goes straight back to View0; resume clears the visited colours
		Host.Pause(true);
		Assert.Same(view0.transform, rig.parent);
		Assert.False(view1.activeSelf);
		Assert.Equal(settings._markerColorVisited, Tint(view0, "Link1"));
		Host.Pause(false);
		Assert.Equal(settings._markerColor, Tint(view0, "Link1"));

		GazeAndTap(Marker(view0, "Links/Link1"));
		LookAway();
		Assert.True(Host.RunUntil(() => rig.parent == view1.transform && !blur.enabled, 5f));
		Host.ReleaseKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => rig.parent == view0.transform && !blur.enabled, 5f));
		Playing(player, view0);

		Host.ReleaseKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => GameObject.Find("Menu") != null, 3f));

		// a link named SceneX loads scene X
		Host.LoadScene("harbour");
		// This marker sits directly under the view, not under Links.
		GazeAndTap(Marker(GameObject.Find("View0"), "SceneMainMenu"));
		Assert.True(Host.RunUntil(() => GameObject.Find("Menu") != null, 3f));
	}

	[Fact]
	public void TheFallbackLoadsItsSceneOnlyWhenTheStartVideoIsMissing()
	{
		Host.RegisterScene("fallback", () =>
		{
			Scenes.Tour("harbour");
			GameObject.Find("Console").AddComponent<LoadSceneIfVideoNotAvailable>().scene = "MainMenu";
		});
		// Only view1 exists here, so the start video is missing and one frame is enough to reach
		// the menu.
		Video("view1.mp4", Mp4);
		Host.LoadScene("fallback");
		Host.Frame();
		Assert.NotNull(GameObject.Find("Menu"));

		// view1.mp4 from earlier in this test is still on disk.
		Video("view0.mp4", Mp4);
		Host.LoadScene("fallback");
		LookAway();
		Host.RunFor(0.2f);
		Assert.Null(GameObject.Find("Menu"));
		Assert.NotNull(GameObject.Find("View0"));
	}

	[Fact]
	public void TheConsoleShowsAMissingFileAndABadFileWithItsCode()
	{
		Host.LoadScene("harbour");
		LookAway();
		Host.Frame();
		GameObject console = GameObject.Find("Console");
		// No videos were written in this test, so the start view reports a missing file.
		Assert.StartsWith("File not found\n", console.GetComponent<TextMesh>().text);
		Assert.True(console.GetComponent<MeshRenderer>().enabled);

		// a link that names no view shows its error, and the tour still takes Back
		GameObject marker = Marker(GameObject.Find("View0"), "Links/Link1");
		// Renaming the link's parent means it names no view.
		marker.transform.parent.name = "Link9";
		GazeAndTap(marker);
		LookAway();
		Assert.True(Host.RunUntil(() => console.GetComponent<TextMesh>().text.EndsWith("view for link: Link9"), 3f));
		Host.ReleaseKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => GameObject.Find("Menu") != null, 3f));

		// odd length past one 4096-byte chunk: the last chunk must not read the stale byte 3
		byte[] bad = new byte[4099];
		int high = 0, low = 0;
		for (int i = 0; i < bad.Length; i++)
		{
			// The cast wraps mod 256, so i = 40 gives 281, stored as 25.
			bad[i] = (byte)(i * 7 + 1);
			// Bytes at even indices fold into high and bytes at odd indices into low; the 3-byte
			// last chunk covers 4096 to 4098, so its final even byte has no partner.
			if (i % 2 == 0) { high ^= bad[i]; } else { low ^= bad[i]; }
		}
		Video("view0.mp4", bad);
		Host.LoadScene("harbour");
		LookAway();
		TextMesh text = GameObject.Find("Console").GetComponent<TextMesh>();
		Assert.True(Host.RunUntil(() => text.text != "", 10f));
		Assert.StartsWith("Video playback error\n", text.text);
		Assert.Contains("MEDIA_ERROR_UNSUPPORTED MEDIA_ERROR_SYSTEM", text.text);
		// The expected code is high in the upper byte and low in the lower byte, printed in hex.
		Assert.EndsWith("\nCode: " + (high << 8 | low).ToString("X"), text.text);
	}
}
