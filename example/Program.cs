using System;
using UnityEngine;
using VRStandardAssets.Utils;

/// <summary>
/// The host's part of the app: it creates what the app's scenes hold, as the engine would load them,
/// and starts as the app does, behind the entitlement check.
/// </summary>
public static class Scenes
{
	/// <summary>The worlds on the main menu, each with its tour scene of the same name.</summary>
	public static readonly string[] Worlds = { "harbour", "palace" };

	public static void Register()
	{
		Host.RegisterScene("MainMenu", MainMenu);
		foreach (string world in Worlds)
		{
			Host.RegisterScene(world, () => Tour(world));
		}
	}

	public static void MainMenu()
	{
		GameObject menu = new GameObject("Menu");
		menu.AddComponent<MenuItemController>();
		menu.AddComponent<OculusMenu>();
		new GameObject("DownloadManager").AddComponent<DownloadManager>();
		Camera(null, new Vector3(0f, 1f, 0f));
		Console();
		for (int i = 0; i < Worlds.Length; i++)
		{
			Postcard(Worlds[i], new Vector3(i * 3f - 1.5f, 1f, 6f));
		}
	}

	static GameObject Camera(Transform parent, Vector3 position)
	{
		GameObject camera = Child(parent, "Main Camera", position);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<ZoomBlur>().enabled = false;
		camera.AddComponent<VREyeRaycaster>();
		return camera;
	}

	static void Console()
	{
		GameObject console = new GameObject("Console");
		console.AddComponent<TextMesh>();
		console.AddComponent<MeshRenderer>().enabled = false;
	}

	public static GameObject Child(Transform parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go;
	}

	public static VRInteractiveItem Button(Transform parent, string name, Vector3 localPosition, float radius)
	{
		GameObject button = Child(parent, name, localPosition);
		button.AddComponent<SphereCollider>().radius = radius;
		return button.AddComponent<VRInteractiveItem>();
	}

	static GameObject Pane(Transform parent, string name, FadeController fade)
	{
		GameObject pane = Child(parent, name, Vector3.zero);
		pane.AddComponent<MeshRenderer>();
		FadeShaderColorParameter fader = pane.AddComponent<FadeShaderColorParameter>();
		fader._fadeController = fade;
		fader._parameterName = "_Color";
		pane.SetActive(false);
		return pane;
	}

	static void Postcard(string world, Vector3 position)
	{
		GameObject postcard = Child(null, "Postcard_" + world, position);
		postcard.tag = "Postcard";
		Downloader downloader = postcard.AddComponent<Downloader>();
		downloader._worldDirectory = world;

		GameObject panes = Child(postcard.transform, "Panes", Vector3.zero);
		PaneController paneController = panes.AddComponent<PaneController>();
		paneController._fadeController = panes.AddComponent<FadeController>();
		downloader._paneController = paneController;

		VRInteractiveItem mainButton = Button(postcard.transform, "MainButton", Vector3.zero, 0.5f);
		paneController._MainButton = Child(mainButton.transform, "Circle", Vector3.zero).AddComponent<CircleButton>();
		SelectAction select = mainButton.gameObject.AddComponent<SelectAction>();
		select._paneController = paneController;
		select._downloader = downloader;

		GameObject download = Pane(panes.transform, "Download", paneController._fadeController);
		paneController._DownloadPane = download;
		Button(download.transform, "DownloadButton", new Vector3(-0.6f, -1f, 0f), 0.3f).OnClick += () =>
		{
			downloader.DownloadMissingFiles();
			paneController.SetMode(PaneController.Mode.Downloading);
		};
		Back(download, paneController);

		GameObject downloading = Pane(panes.transform, "Downloading", paneController._fadeController);
		paneController._DownloadingPane = downloading;
		GameObject slider = Child(downloading.transform, "Slider", new Vector3(0f, -0.5f, 0f));
		slider.AddComponent<MeshRenderer>();
		slider.AddComponent<AnimateSlider>()._downloader = downloader;
		GameObject message = Child(downloading.transform, "Message", new Vector3(0f, 0.5f, 0f));
		message.AddComponent<TextMesh>();
		message.AddComponent<ErrorMessage>()._downloader = downloader;
		Button(downloading.transform, "CancelButton", new Vector3(0f, -1f, 0f), 0.3f).OnClick += () =>
		{
			downloader.CancelDownload();
			paneController.SetMode(PaneController.Mode.Download);
		};
		Back(downloading, paneController);

		GameObject play = Pane(panes.transform, "Play", paneController._fadeController);
		paneController._PlayPane = play;
		Button(play.transform, "PlayButton", new Vector3(-0.6f, -1f, 0f), 0.3f).gameObject.AddComponent<PlayAction>()._loadScene = world;
		EnableDownloadedIcon icon = play.AddComponent<EnableDownloadedIcon>();
		icon._downloader = downloader;
		icon._icon = Child(play.transform, "DownloadedIcon", new Vector3(0f, 0.8f, 0f));
		VRInteractiveItem delete = Button(play.transform, "DeleteButton", new Vector3(0.6f, -1f, 0f), 0.3f);
		delete.OnClick += downloader.DeleteAllWorldFiles;
		EnableDeleteButton deleteShown = play.AddComponent<EnableDeleteButton>();
		deleteShown._downloader = downloader;
		deleteShown._button = delete.gameObject;
		Back(play, paneController);
	}

	/// <summary>A pane's back button: a gaze click or releasing Escape closes the pane.</summary>
	static void Back(GameObject pane, PaneController paneController)
	{
		BackAction back = Button(pane.transform, "BackButton", new Vector3(0f, -1.7f, 0f), 0.3f).gameObject.AddComponent<BackAction>();
		back._paneController = paneController;
		back._pane = PaneController.Mode.None;
	}

	/// <summary>A world's tour: two views a few units apart, each with its video sphere and a link to the other.</summary>
	public static void Tour(string world)
	{
		new GameObject("Settings").AddComponent<Settings>()._siteName = world;
		new GameObject("VideoPlayer").AddComponent<MediaPlayerCtrl>().m_TargetMaterial = new GameObject[1];
		Console();
		GameObject view0 = View("View0", Vector3.zero, "Link1", new Vector3(0f, 0f, 3f));
		View("View1", new Vector3(0f, 0f, 10f), "Link0", new Vector3(0f, 0f, -3f));
		Marker(Child(view0.transform, "SceneMainMenu", Vector3.zero).transform, new Vector3(0f, 0f, -3f));
		GameObject rig = Child(view0.transform, "CameraRig", Vector3.zero);
		Camera(rig.transform, Vector3.zero).AddComponent<Navigation>();
	}

	static GameObject View(string name, Vector3 position, string link, Vector3 linkPosition)
	{
		GameObject view = Child(null, name, position);
		view.tag = "View";
		GameObject sphere = Child(view.transform, "PhotoSphere", Vector3.zero);
		sphere.AddComponent<VideoSettings>().url = name.ToLower() + ".mp4";
		sphere.AddComponent<MeshRenderer>();
		Marker(Child(Child(view.transform, "Links", Vector3.zero).transform, link, Vector3.zero).transform, linkPosition);
		return view;
	}

	static void Marker(Transform link, Vector3 position)
	{
		GameObject marker = Child(link, "Marker", position);
		marker.AddComponent<SphereCollider>();
		marker.AddComponent<MeshRenderer>();
		GameObject ring = Child(marker.transform, "Ring", Vector3.zero);
		// the ring grows while gazed at; grown to 0.8 it selects the link
		ring.transform.localScale = Vector3.one * 0.1f;
		ring.AddComponent<MeshRenderer>();
		marker.AddComponent<LinkLogic>();
	}
}

public static class Program
{
	/// <summary>The app's start: the OVRManager object with the entitlement check, kept across scenes, then MainMenu.</summary>
	public static void Start()
	{
		GameObject ovr = new GameObject("OVRManager");
		ovr.AddComponent<OVRManager>();
		ovr.AddComponent<OculusEntitlementCheckAndroid>();
		UnityEngine.Object.DontDestroyOnLoad(ovr);
		Host.LoadScene("MainMenu");
	}

	public static void Main(string[] args)
	{
		Scenes.Register();
		Start();
		Host.Run();
		Console.WriteLine("The app has quit.");
	}
}
