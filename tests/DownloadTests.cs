/*
 * Runs the main menu's postcards through download, cancel, delete and error cases against worlds
 * put on the content server. Each test loads MainMenu and waits until both cards log "Prepare
 * state done". It then taps a card's panes or calls its Downloader directly, and checks progress,
 * readiness, files on disk and error texts. File checks look under the data folder's harbour
 * subfolder.
 */
using System.IO;
using UnityEngine;
using VRStandardAssets.Utils;
using Xunit;

public class DownloadTests : EngineTest
{
	/// <summary>
	/// The Downloader sits on the card object itself, found by the Postcard_ prefix plus the world
	/// name.
	/// </summary>
	static Downloader Card(string world)
	{
		return GameObject.Find("Postcard_" + world).GetComponent<Downloader>();
	}

	// Taps a postcard's button through its own wiring, as the pane's button does.
	static void Tap(string world, string button)
	{
		GameObject.Find("Postcard_" + world).transform.Find("Panes/" + button).GetComponent<VRInteractiveItem>().Click();
	}

	string Local(string file)
	{
		// Local copies of a world live in a subfolder named after it; Local("") gives that folder
		// itself.
		return Path.Combine(_dataPath, "harbour", file);
	}

	[Fact]
	public void TheDownloadFetchesEveryFileOfTheManifestThenDeleteClearsIt()
	{
		ServeWorld("harbour", ("a.mp4", 300000), ("b.mp4", 200000));
		// palace has an empty world, so that its card sends no unreachable report (reports go once a process)
		ServeWorld("palace");
		Host.LoadScene("MainMenu");
		Downloader d = Card("harbour");
		Assert.True(Host.RunUntil(() => Count("Prepare state done") == 2, 3f));
		// The local manifest keeps the server's format: one name, a tab and the byte size per
		// line.
		Assert.Equal("a.mp4\t300000\nb.mp4\t200000\n", File.ReadAllText(Local("manifest.st")));
		Assert.Equal(0f, d.GetProgress());
		Tap("harbour", "Download/DownloadButton");
		Assert.True(Host.RunUntil(() => d.GetProgress() > 0f, 3f));
		Assert.True(d.IsDownloading());
		Assert.False(d.IsAllFilesReady());
		Assert.True(Host.RunUntil(() => Logged("DownloadAndWait done"), 5f));
		Assert.False(d.IsDownloading());
		Assert.True(d.IsAllFilesReady());
		Assert.Equal(1f, d.GetProgress());
		Assert.Equal(300000, new FileInfo(Local("a.mp4")).Length);
		Assert.Equal(200000, new FileInfo(Local("b.mp4")).Length);
		// A finished download leaves no .part file behind.
		Assert.Empty(Directory.GetFiles(Local(""), "*.part"));

		Tap("harbour", "Play/DeleteButton");
		// Delete removes the whole world folder, not only its files, and sets progress back to
		// zero.
		Assert.False(Directory.Exists(Local("")));
		Assert.Equal(0f, d.GetProgress());
		Assert.False(d.IsAllFilesReady());
	}

	[Fact]
	public void InitStateKeepsWholeFilesAndACancelStopsTheDownloadCleanly()
	{
		ServeWorld("harbour", ("a.mp4", 300000), ("b.mp4", 1200000));
		ServeWorld("palace");
		Directory.CreateDirectory(Local(""));
		File.WriteAllBytes(Local("a.mp4"), new byte[300000]);
		File.WriteAllText(Local("b.mp4.part"), "stale");
		Host.LoadScene("MainMenu");
		Downloader d = Card("harbour");
		Assert.True(Host.RunUntil(() => Count("Prepare state done") == 2, 3f));
		// InitState drops the stale partial file but keeps a.mp4, whose length matches the
		// manifest.
		Assert.False(File.Exists(Local("b.mp4.part")));
		// Progress counts bytes already on disk: 300000 of 300000 + 1200000 gives 0.2.
		Assert.Equal(0.2f, d.GetProgress(), 3);
		Assert.False(d.IsAllFilesReady());

		Tap("harbour", "Download/DownloadButton");
		Assert.True(Host.RunUntil(() => d.GetProgress() > 0.25f, 3f));
		Tap("harbour", "Downloading/CancelButton");
		// the cancel button's pane change runs InitState again once the loop has stopped
		Assert.True(Host.RunUntil(() => Count("Prepare state done") == 3, 5f));
		Assert.True(Logged("DownloadAndWait done"));
		// The cancelled run never logs the world as marked downloading, and its half-written b.mp4
		// is removed, so progress falls back to the 0.2 held by a.mp4.
		Assert.False(Logged("marked as downloading"));
		Assert.False(d.IsDownloading());
		Assert.False(File.Exists(Local("b.mp4.part")));
		Assert.False(File.Exists(Local("b.mp4")));
		Assert.Equal(0.2f, d.GetProgress(), 3);

		Tap("harbour", "Download/DownloadButton");
		Assert.True(Host.RunUntil(() => Count("DownloadAndWait done") == 2, 5f));
		Assert.True(d.IsAllFilesReady());
		Assert.Equal(1200000, new FileInfo(Local("b.mp4")).Length);
	}

	[Fact]
	public void ErrorTextsTellWhyTheDownloadCannotGoOn()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Host.LoadScene("MainMenu");
		Downloader h = Card("harbour"), p = Card("palace");
		// With no network both cards show the same error within a second, before anything is
		// fetched.
		Assert.True(Host.RunUntil(() => h.GetError() == "No WiFi available" && p.GetError() == "No WiFi available", 1f));
		Host.RunFor(0.1f);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// harbour's manifest is not on the server; palace's claims more than the disk holds
		ServeWorld("palace");
		string manifest = Path.Combine(ServerFolder, "v1", "palace", "manifest.st");
		File.WriteAllText(manifest, "big.mp4\t999999999999999\n");
		h.InitState();
		p.InitState();
		p.DownloadMissingFiles();
		Assert.True(Host.RunUntil(() => p.GetError().StartsWith("Not enough free space"), 3f));
		// harbour's error carries the unreachable text as a line of its own among others.
		Assert.Contains("\nCould not be reached\n", h.GetError());

		// the server lacks a file that palace's manifest lists
		File.WriteAllText(manifest, "gone.mp4\t1000\n");
		// The world folder is cleared so the retry starts over from the new one-file manifest.
		p.DeleteAllWorldFiles();
		p.InitState();
		p.DownloadMissingFiles();
		Assert.True(Host.RunUntil(() => Logged("DownloadAndWait done") && Logged("Failed manifest dl"), 8f));
		Assert.Equal("Download failed, please retry", p.GetError());
		Assert.False(p.IsDownloading());
		Host.RunFor(0.3f);
		// After 0.3 s more, the failure's exception report still appears only once.
		Assert.Equal(1, Count("Exception: UnityEngine.UnityException: Failed manifest dl"));
	}
}
