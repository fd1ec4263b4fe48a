/*
 * Drives the main menu through gaze taps and Escape presses, checking the card's pane modes,
 * positions, feedback meshes and files on disk. Each test serves its own harbour world, then
 * LoadMenu serves palace, loads the scene and waits until both cards have prepared their state.
 * Tap gazes at a child of the harbour card and waits until the pane controller reaches the
 * expected mode with its fade complete. It then waits a little longer so the cards' move can
 * finish.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
	GameObject _card;
	GameObject _other;
	Downloader _downloader;
	PaneController _panes;

	void LoadMenu()
	{
		// palace gets one small file so its card prepares alongside harbour.
		ServeWorld("palace", ("c.mp4", 10));
		Host.LoadScene("MainMenu");
		_card = GameObject.Find("Postcard_harbour");
		_other = GameObject.Find("Postcard_palace");
		_downloader = _card.GetComponent<Downloader>();
		_panes = _card.GetComponentInChildren<PaneController>();
		// One "Prepare state done" per card; one more frame runs before any tap.
		Assert.True(Host.RunUntil(() => Count("Prepare state done") == 2));
		Host.Frame();
	}

	GameObject Find(string path)
	{
		return _card.transform.Find(path).gameObject;
	}

	void Tap(string path, PaneController.Mode expected)
	{
		GazeAndTap(Find(path));
		Assert.True(Host.RunUntil(() => _panes.GetMode() == expected && _panes._fadeController.value >= 1f));
		// the cards' move lasts a little longer than the fade
		Host.RunFor(0.2f);
	}

	[Fact]
	public void TappingACardFocusesItAndBackReturnsEveryCard()
	{
		ServeWorld("harbour", ("a.mp4", 10));
		LoadMenu();
		Vector3 home = _card.transform.position;

		Tap("MainButton", PaneController.Mode.Download);
		// A focused card moves to (0, 1, 4) and the other card is hidden.
		Assert.Equal(new Vector3(0f, 1f, 4f), _card.transform.position);
		Assert.False(_other.activeSelf);
		Assert.True(Find("Panes/Download").activeSelf);
		Assert.Equal(1f, Find("Panes/Download").GetComponent<MeshRenderer>().material.GetColor("_Color").a);
		// The main button is inactive while a pane is open.
		Assert.False(_panes._MainButton._active);

		// Escape on an open pane goes back through its BackAction, not to the quit confirmation
		Host.ReleaseKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => _panes.GetMode() == PaneController.Mode.None && _other.activeSelf));
		Host.RunFor(1f);
		// After the wait the card is back at its start position and its main button is active
		// again.
		Assert.Equal(home, _card.transform.position);
		Assert.False(Find("Panes/Download").activeSelf);
		Assert.True(_panes._MainButton._active);
		Assert.False(Logged("quit confirmation"));

		Host.ReleaseKey(KeyCode.Escape);
		Host.Frame();
		// With no pane open, Escape reaches the quit confirmation.
		Assert.True(Logged("quit confirmation"));
	}

	[Fact]
	public void DownloadFeedbackFollowsTheDownloadAndDelete()
	{
		// 2.4 MB in all, so the download lasts long enough to catch its progress midway.
		ServeWorld("harbour", ("a.mp4", 1200000), ("b.mp4", 1200000));
		LoadMenu();
		Tap("MainButton", PaneController.Mode.Download);
		Tap("Panes/Download/DownloadButton", PaneController.Mode.Downloading);
		Material slider = Find("Panes/Downloading/Slider").GetComponent<MeshRenderer>().material;
		TextMesh message = Find("Panes/Downloading/Message").GetComponent<TextMesh>();
		Assert.True(Host.RunUntil(() => _downloader.GetProgress() > 0.2f));
		Host.Frame();
		// The text shows whole megabytes done, 0 or 1, of a total shown as 2.
		Assert.Matches("^Downloading  [01] / 2MB", message.text);
		Assert.Equal(1f, slider.GetFloat("_WorkingFade"));
		Assert.True(slider.GetFloat("_SliderValue") > 0f);

		Assert.True(Host.RunUntil(() => !_downloader.IsDownloading()));
		Host.Frame();
		// When the download ends, the working fade drops to 0, the slider mesh is hidden and the
		// message is cleared.
		Assert.Equal(0f, slider.GetFloat("_WorkingFade"));
		Assert.False(Find("Panes/Downloading/Slider").GetComponent<MeshRenderer>().enabled);
		Assert.Equal("", message.text);

		Tap("MainButton", PaneController.Mode.Play);
		Assert.True(Find("Panes/Play/DeleteButton").activeSelf);
		// A complete world opens on the Play pane with the delete button and downloaded icon;
		// deleting removes the world folder and hides the icon.
		Assert.True(Find("Panes/Play/DownloadedIcon").activeSelf);
		GazeAndTap(Find("Panes/Play/DeleteButton"));
		Host.Frame();
		Assert.False(Directory.Exists(Path.Combine(_dataPath, "harbour")));
		Assert.False(Find("Panes/Play/DownloadedIcon").activeSelf);
	}

	[Fact]
	public void PlayLogsTheWorldBlursAndLoadsItsTour()
	{
		ServeWorld("harbour", ("a.mp4", 10));
		// The single file is put on disk beforehand at the manifest's size, so the card is ready
		// to play without a download.
		Directory.CreateDirectory(Path.Combine(_dataPath, "harbour"));
		File.WriteAllBytes(Path.Combine(_dataPath, "harbour", "a.mp4"), new byte[10]);
		LoadMenu();
		Assert.True(_downloader.IsAllFilesReady());
		Tap("MainButton", PaneController.Mode.Play);
		ZoomBlur blur = Camera.main.GetComponent<ZoomBlur>();
		GazeAndTap(Find("Panes/Play/PlayButton"));
		Assert.True(Logged("Analytics WorldPlay World=harbour"));
		// Play raises the camera blur to full, then loads the tour, whose View0 replaces the menu.
		Assert.True(Host.RunUntil(() => blur.intensity == 1f));
		Assert.True(blur.enabled);
		Assert.True(Host.RunUntil(() => GameObject.Find("View0") != null, 1f));
		Assert.Null(GameObject.Find("Menu"));
	}

	[Fact]
	public void SelectPicksThePaneFromTheDownloaderState()
	{
		ServeWorld("harbour", ("a.mp4", 6000000), ("b.mp4", 6000000));
		Directory.CreateDirectory(Path.Combine(_dataPath, "harbour"));
		// a.mp4 is already on disk at full size: 6 MB of 12.
		File.WriteAllBytes(Path.Combine(_dataPath, "harbour", "a.mp4"), new byte[6000000]);
		LoadMenu();
		// one file of two on disk: not ready, not downloading
		Assert.Equal(0.5f, _downloader.GetProgress());
		Tap("MainButton", PaneController.Mode.Download);
		// Back on the Download pane returns to no pane, with the other card shown again.
		GazeAndTap(Find("Panes/Download/BackButton"));
		Assert.True(Host.RunUntil(() => _panes.GetMode() == PaneController.Mode.None && _other.activeSelf));
		Host.RunFor(1f);

		// a running download: from the main pane the card shows it again, on its Downloading pane the tap cancels it
		Tap("MainButton", PaneController.Mode.Download);
		Tap("Panes/Download/DownloadButton", PaneController.Mode.Downloading);
		Host.ReleaseKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => _panes.GetMode() == PaneController.Mode.None && _other.activeSelf));
		Host.RunFor(1f);
		Assert.True(_downloader.IsDownloading());
		Tap("MainButton", PaneController.Mode.Downloading);
		// During a download the main button reopens the Downloading pane, and the logged line
		// shows that no second download was started.
		Assert.True(Logged("DownloadAndWaitCoroutine already running, bailing"));
		// A further tap on the main button, now on the Downloading pane, cancels: no pane, the
		// loop done, and b.mp4 not kept.
		GazeAndTap(Find("MainButton"));
		Assert.True(Host.RunUntil(() => _panes.GetMode() == PaneController.Mode.None && Logged("DownloadAndWait done")));
		Assert.False(File.Exists(Path.Combine(_dataPath, "harbour", "b.mp4")));

		// A short b.mp4 written outside the download still lets InitState report all files ready.
		File.WriteAllBytes(Path.Combine(_dataPath, "harbour", "b.mp4"), new byte[10]);
		_downloader.InitState();
		Assert.True(Host.RunUntil(() => _downloader.IsAllFilesReady()));
		Tap("MainButton", PaneController.Mode.Play);
		Host.ReleaseKey(KeyCode.Escape);
		Assert.True(Host.RunUntil(() => _panes.GetMode() == PaneController.Mode.None && _other.activeSelf));
		// Escape on the Play pane also goes back instead of to the quit confirmation.
		Assert.False(Logged("quit confirmation"));
	}
}
