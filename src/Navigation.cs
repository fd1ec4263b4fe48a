/*
 * Moves a camera rig between "View"-tagged objects, playing each view's 360 video on its
 * "PhotoSphere" child and swapping render settings as the rig enters or leaves View0. Awake
 * indexes and hides all views except the rig's current parent, and saves the skybox and reflection
 * cubemap so they can be restored later. Each frame, Update raycasts along this transform's
 * forward axis; a LinkLogic that reports Touch() starts Transition, or TransitionLoadScene for a
 * link named "Scene…", and Escape goes back through Link0 or to the main menu. _coroutineRunning
 * keeps a second navigation from starting while one runs. Video loads are retried using flags set
 * by the player callbacks VideoReady and VideoError, and failures are shown through SetConsole.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Navigation : MonoBehaviour
{
	/// <summary>
	/// The rig is this object's parent, and the rig's own parent is always the view being shown;
	/// transitions move the view by reparenting the rig.
	/// </summary>
	private Transform		_cameraRig;
	/// <summary>
	/// True while Transition or TransitionLoadScene runs; Update and OnApplicationPause start
	/// nothing while it is set.
	/// </summary>
	private bool			_coroutineRunning;
	private GameObject		_videoPlayerGO;
	private GameObject		_compassGO;
	private MediaPlayerCtrl		_videoPlayer;
	/// <summary>
	/// Saved in Awake before anything can clear RenderSettings, and put back whenever the rig
	/// enters View0.
	/// </summary>
	private Material		_skyboxMat;
	private Cubemap			_refProbeCM;
	/// <summary>
	/// Keyed by GameObject name, so a link "Link3" finds "View3" by replacing "Link" with "View";
	/// if two views share a name, the later one wins.
	/// </summary>
	Dictionary<string,GameObject>	_views;
	/// <summary>
	/// Set only by the VideoReady callback and cleared before each load attempt.
	/// </summary>
	bool				_videoReady;
	TextMesh 			_console;
	bool				_fileExists;
	/// <summary>
	/// An empty string means no error; VideoError fills it, and the wait loops stop as soon as it
	/// is non-empty.
	/// </summary>
	string				_videoError;
	/// <summary>
	/// The view the rig sat under at Awake; Escape compares the current view's name with it to
	/// choose between going back and leaving the scene.
	/// </summary>
	GameObject			_startViewGO;

	void Awake()
	{
		_cameraRig = this.transform.parent;

		_videoPlayerGO = GameObject.Find("VideoPlayer");
		// Awake needs a "VideoPlayer" object carrying MediaPlayerCtrl in the scene.
		_videoPlayer = _videoPlayerGO.GetComponent<MediaPlayerCtrl>();
		// Player errors arrive asynchronously through this handler and end the wait loops early.
		_videoPlayer.OnVideoError += VideoError;

		// get Console to display messages
		GameObject consoleGO = GameObject.Find("Console");
		if (consoleGO != null)
		{
			_console = consoleGO.GetComponent<TextMesh>();
		}

		_views = new Dictionary<string,GameObject>();
		GameObject[] views = GameObject.FindGameObjectsWithTag("View");
		foreach (GameObject view in views)
		{
			_views[view.name] = view;
			// Every view is hidden here, including the start view, which is switched back on just
			// below.
			view.SetActive(false);
		}

		// enable the 'start' view, disable all the others
		_startViewGO = _cameraRig.parent.gameObject;
		// The rig's parent is taken as the start view; it must be reactivated after the loop
		// because the loop hid it too.
		_startViewGO.SetActive(true);

		// reparent back to main view node
		_cameraRig.localPosition = Vector3.zero;

		// stash a copy of skybox and reflection probe for switching later, before a photo-sphere start view clears them
		_skyboxMat = RenderSettings.skybox;
		// Copied before a photo-sphere start view sets these to null, so the View0 branch of
		// Transition can restore them.
		_refProbeCM = RenderSettings.customReflection;

		// if is360PhotoSphere
		GameObject photoSphereGO = _startViewGO.transform.Find("PhotoSphere").gameObject;
		// activeInHierarchy is valid here only because the start view was just reactivated.
		if (photoSphereGO.activeInHierarchy)
		{
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.customReflection = null;
			RenderSettings.skybox = null;
			RenderSettings.ambientLight = Color.white;
			_cameraRig.transform.localScale = Vector3.one * Settings.Instance._cameraSphereScale;
		}

		// Run once on startup and again on every resume from pause.
		ClearMemory();
	}
	
	void Start()
	{
		// start video play for the start view
		StartCoroutine(PlayStartingVideo());
	}

	void VideoError(MediaPlayerCtrl.MEDIAPLAYER_ERROR err, MediaPlayerCtrl.MEDIAPLAYER_ERROR extra)
	{
		// MEDIA_ERROR_SYSTEM is written out by name; any other value uses its ToString.
		string extraString = extra == MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_SYSTEM ? "MEDIA_ERROR_SYSTEM" : extra.ToString();
		Debug.LogError("-=- OnVideoError: " + err + " " + extraString);
		_videoError = err + " " + extraString;
	}
	void VideoReady()
	{
		_videoReady = true;
		// The handler removes itself, so it fires once per load; each load path assigns it again
		// before calling Load.
		_videoPlayer.OnVideoFirstFrameReady = null;
		Debug.Log("VideoReady! ----------");
	}

	/// <summary>
	/// Loads and plays the start view's video with the same retry scheme as Transition, then shows
	/// or clears an error on the console.
	/// </summary>
	IEnumerator PlayStartingVideo()
	{
		if (_videoPlayer == null)
		{
			SetConsole("Error: _videoPlayer==null");
			yield break;
		}
		
		// Unloading first leaves no earlier clip bound to the player.
		_videoPlayer.UnLoad();
		_videoError = "";

		GameObject photoSphere = _startViewGO.transform.Find("PhotoSphere").gameObject;
		if (photoSphere == null)
		{
			SetConsole("Error: photoSphere==null");
			yield break;
		}
		VideoSettings videoSettings = photoSphere.GetComponent<VideoSettings>();
		// A start view with no active photo sphere or no VideoSettings plays nothing and leaves
		// the console untouched.
		if (!photoSphere.activeInHierarchy || videoSettings == null)
		{
			yield break;
		}

		// The player renders onto the photo sphere's material.
		_videoPlayer.m_TargetMaterial[0] = photoSphere;
		_videoPlayer.OnVideoFirstFrameReady = VideoReady;
		
		string filepath = Settings.Instance.VideoDirectory + videoSettings.url;
		int idx = filepath.IndexOf("file://");
		if (idx >= 0) { filepath = filepath.Substring(idx+7); }
		_fileExists = File.Exists(filepath);

		_videoReady = false;
		if (_fileExists)
		{
			int attempts = 0;
			// Up to 10 attempts. Each one waits at most 2 seconds of game time for the first frame
			// or an error, plus 0.5 s after an error, so a clip that never plays gives up after
			// about 25 seconds.
			while (attempts < 10)
			{
				_videoReady = false;
				_videoError = "";
				_videoPlayer.Load (Settings.Instance.VideoDirectory + videoSettings.url);
				_videoPlayer.Play();
				
				// wait for this to finish or some timeout value
				float starttime = Time.time;
				// Leaves the wait as soon as VideoReady or VideoError fires, or once 2 seconds
				// have passed since the load.
				while (!_videoReady && _videoError == "" && starttime + 2 > Time.time)
				{
					yield return null;
				}

				// second thought, maybe wait for a while before trying again
				if (_videoError != "")
				{
					yield return new WaitForSeconds(0.5f);
				}
				
				if (_videoReady)
				{
					break;
				}
				attempts++;
			}

			// After the attempts, five more frames pass before the outcome is reported.
			yield return null;
			yield return null;
			yield return null;
			yield return null;
			yield return null;
		}

		// report error if file doesn't exist or we didn't get the video ready message
		if (!_fileExists)
		{
			// Shown when the stripped path did not exist, so nothing was loaded.
			SetConsole("File not found\n" + Settings.Instance.VideoDirectory + "\n" + videoSettings.url + "\nPlease check file is present.");
		}
		else if (!_videoReady)
		{
			// The checksum is read from a path under persistentDataPath and the site name, not
			// from VideoDirectory, and is shown in hex so the copy on the device can be compared.
			ushort crc = CalcFileCRC(Application.persistentDataPath + "/" + Settings.Instance._siteName + "/" + videoSettings.url);
			SetConsole("Video playback error\n" + Settings.Instance.VideoDirectory + "\n" + videoSettings.url + "\n" + _videoError + "\nCode: " + crc.ToString("X"));
		}
		else
		{
			// clear error
			SetConsole("");
		}
	}

	// CRC calculate
	ushort CalcFileCRC(string path)
	{
		Debug.Log("CalcFileCRC: " + path);

		// Reads the file in 4096-byte chunks and folds bytes by XOR: even offsets within a chunk
		// go into the high byte, odd offsets into the low byte. For bytes 01 02 03 04, the high
		// byte is 01^03=02 and the low byte is 02^04=06, giving 0x0206, which prints as "206". An
		// empty file gives 0.
		const int BufSize = 4096;
		byte[] buffer = new byte[BufSize];
		FileStream fs = File.OpenRead(path);
		byte crcH = 0;
		byte crcL = 0;
		int bytesRead;
		while ((bytesRead = fs.Read(buffer, 0, BufSize)) > 0)
		{
			for (int i = 0; i < bytesRead; i+=2)
			{
				crcH ^= buffer[i+0];
				// When a chunk has an odd length, its last byte pairs with 0 in the low byte.
				crcL ^= (byte)(i+1 < bytesRead ? buffer[i+1] : 0);
			}
		}
		fs.Close();
		fs.Dispose();

		ushort crc = crcH;
		crc <<= 8;
		// High byte shifted into the upper eight bits and OR'd with the low byte.
		crc |= crcL;

		return crc;
	}


	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// Link0 under the current view's "Links" is the way back; the search is relative to
			// whichever view the rig is in now.
			Transform link0 = _cameraRig.parent.Find("Links/Link0");

			if (!_coroutineRunning)
			{
				// Away from the start view, Escape follows Link0 if it exists. On the start view,
				// it zooms toward its "SceneMainMenu" child and loads the "MainMenu" scene.
				if (_cameraRig.parent.name != _startViewGO.name)
				{
					if (link0 != null)
					{ StartCoroutine(Transition(link0.gameObject, 2.0f)); }
				}
				else 
				{ StartCoroutine(TransitionLoadScene(_cameraRig.parent.Find("SceneMainMenu").gameObject, "MainMenu", 2.0f)); }

			}
		}

		RaycastHit hit;
		// The gaze ray runs from this transform (the camera) along its forward axis.
		bool hitSomething = Physics.Raycast(transform.position, transform.forward, out hit);
		if (hitSomething)
		{
			LinkLogic ll = hit.collider.gameObject.GetComponent<LinkLogic>();
			// A hit counts as a click only if the collider has LinkLogic and Touch() returns true.
			bool clicked = ll == null ? false : ll.Touch();

			if (clicked && !_coroutineRunning)
			{
				// The link is the collider's parent. A name starting with "Scene" names the scene
				// after the five-letter prefix, so "SceneMainMenu" loads "MainMenu".
				GameObject link = hit.collider.transform.parent.gameObject;
				if (link.name.StartsWith ("Scene"))
				{
					StartCoroutine(TransitionLoadScene (link, link.name.Substring(5), 2.0f));
				}
				else
				{
					StartCoroutine(Transition(link, 2.0f));
				}
			}
		}
	}

	IEnumerator TransitionLoadScene(GameObject link, string scene, float time)
	{
		// Blocks other navigation until the scene load call.
		_coroutineRunning = true;
		_videoError = "";

		// setup zoom for travelling to the linked-to scene
		Vector3 zoomPoint = (link.transform.GetChild(0).position - Camera.main.transform.position).normalized;
		Camera.main.transform.GetComponent<ZoomBlur>().zoomWorldPoint = Camera.main.transform.position + zoomPoint;
		Camera.main.transform.GetComponent<ZoomBlur>().enabled = true;

		// navigate visually
		for (float t = 0; t < 0.5; t += Time.deltaTime / time)
		{
			Camera.main.GetComponent<ZoomBlur>().intensity = (t * 2);
			_videoPlayer.SetVolume(1.0f - (t*2));
			yield return null;
		}

		Camera.main.GetComponent<ZoomBlur>().intensity = 1;
		
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		
		_coroutineRunning = false;
	}

	/// <summary>
	/// Zooms out toward the link, swaps the rig to the linked view, reloads video and render
	/// settings, then zooms back in. Every failed check shows an error and ends early.
	/// </summary>
	IEnumerator Transition(GameObject link, float time)
	{
		// Every early exit below clears _coroutineRunning again, so navigation goes on.
		_coroutineRunning = true;
		_videoError = "";

		Debug.Log("x start, status: " + _videoPlayer.GetCurrentState());

		// link
		if (link == null)
		{
			SetConsole("Error: link==null");
			_coroutineRunning = false;
			yield break;
		}
		// link.transform
		if (link.transform.GetChild(0) == null)
		{
			SetConsole("Error: GetChild(0)==null");
			_coroutineRunning = false;
			yield break;
		}

		Vector3 zoomPoint = (link.transform.GetChild(0).position - Camera.main.transform.position).normalized;
		if (Camera.main.transform.GetComponent<ZoomBlur>() == null)
		{
			SetConsole("Error: GetComponent<ZoomBlur>()" );
			_coroutineRunning = false;
			yield break;
		}
		Camera.main.transform.GetComponent<ZoomBlur>().zoomWorldPoint = Camera.main.transform.position + zoomPoint;
		Camera.main.transform.GetComponent<ZoomBlur>().enabled = true;

		// link.transform.parent
		GameObject startView = link.transform.parent.parent.gameObject;
		if (startView == null)
		{
			SetConsole("Error: startView==null");
			_coroutineRunning = false;
			yield break;
		}

		// The view being left is passed to SetVisited.
		LinkLogic.SetVisited(startView.name);

		// transition
		if (_videoPlayer == null)
		{
			SetConsole("Error: _videoPlayer==null");
			_coroutineRunning = false;
			yield break;
		}

		// First half of the effect: with time 2, 1 s of blur rising from 0 to 1 while the volume
		// falls to 0.
		for (float t = 0; t < 0.5; t += Time.deltaTime / time)
		{
			Camera.main.GetComponent<ZoomBlur>().intensity = (t * 2);
			_videoPlayer.SetVolume(1.0f - (t*2));
			yield return null;
		}

		Camera.main.GetComponent<ZoomBlur>().intensity = 1;

		// switch stuff we're moving away from
		if (!_views.ContainsKey(link.name.Replace("Link", "View")))
		{
			SetConsole("Error: _links doesnt contain view for link: " + link.name);
			_coroutineRunning = false;
			yield break;
		}
		GameObject endView = _views[link.name.Replace("Link", "View")];
		// The new view is switched on before the rig moves into it, so there is always an active
		// view under the rig.
		endView.SetActive(true);

		if (_cameraRig.parent == null)
		{
			SetConsole("Error: _cameraRig.parent==null");
			_coroutineRunning = false;
			yield break;
		}
		// Reparenting and zeroing localPosition puts the camera at the new view's origin.
		_cameraRig.parent = endView.transform;
		
		// reparent back to main view node
		_cameraRig.localPosition = Vector3.zero;		

        if (link.transform.parent == null)
		{
			SetConsole("Error: link.transform.parent==null");
			_coroutineRunning = false;
			yield break;
		}
		if (link.transform.parent.parent == null)
		{
			SetConsole("Error: link.transform.parent.parent==null");
			_coroutineRunning = false;
			yield break;
		}
		// The old view is hidden only after the rig has left it.
		startView.SetActive(false);

		// unload whatever part of video player is active
		_videoPlayer.UnLoad();
		_videoError = "";

		Debug.Log("x unloaded, status: " + _videoPlayer.GetCurrentState());

		// do stuff specifically for video player, e.g. set material
		GameObject endPhotoSphere = endView.transform.Find("PhotoSphere").gameObject;
		if (endPhotoSphere == null)
		{
			SetConsole("Error: endPhotoSphere==null");
			_coroutineRunning = false;
			yield break;
		}
		
		VideoSettings videoSettings = endPhotoSphere.GetComponent<VideoSettings>();
		// Same load-and-retry scheme as PlayStartingVideo; a view without an active photo sphere
		// or VideoSettings plays no video.
		if (endPhotoSphere.activeInHierarchy && videoSettings != null)
		{
			_videoPlayer.m_TargetMaterial[0] = endPhotoSphere;
			_videoPlayer.OnVideoFirstFrameReady = VideoReady;

			// check for file existence first
			string filepath = Settings.Instance.VideoDirectory + videoSettings.url;
			int idx = filepath.IndexOf("file://");
			if (idx >= 0) { filepath = filepath.Substring(idx+7); }
			_fileExists = File.Exists(filepath);

			_videoReady = false;
			if (_fileExists)
			{
				int attempts = 0;
				while (attempts < 10)
				{
					_videoReady = false;
					_videoError = "";
					_videoPlayer.Load(Settings.Instance.VideoDirectory + videoSettings.url);
					_videoPlayer.Play();
					
					// wait for this to finish or some timeout value
					float starttime = Time.time;
					while (!_videoReady && _videoError == "" && starttime + 2 > Time.time)
					{
						yield return null;
					}

					// second thought, maybe wait for a while before trying again
					if (_videoError != "")
					{
						yield return new WaitForSeconds(0.5f);
					}
					
					if (_videoReady)
					{
						break;
					}
					attempts++;
				}

				// Five more frames pass before the render settings change and the zoom-in starts.
				yield return null;
				yield return null;
				yield return null;
				yield return null;
				yield return null;
			}
		}

		// Entering View0 restores the skybox, reflection and skybox ambient saved in Awake.
		if (endView.name == "View0")
		{
			RenderSettings.customReflection = _refProbeCM;
			RenderSettings.skybox = _skyboxMat;
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
			_cameraRig.transform.localScale = Vector3.one * Settings.Instance._cameraSphereScale;
		}

		// Leaving View0 switches to flat white ambient with no skybox or reflection, as Awake does
		// for a photo-sphere start.
		if (startView.name == "View0")
		{
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.customReflection = null;
			RenderSettings.skybox = null;
			RenderSettings.ambientLight = Color.white;
			_cameraRig.transform.localScale = Vector3.one * Settings.Instance._cameraSphereScale;
		}

		// zoom-in to 'link location'
		Camera.main.transform.GetComponent<ZoomBlur>().zoomWorldPoint = Camera.main.transform.position - zoomPoint;
		// Second half: t runs 0.5 to 1, so blur falls from 1 to 0 and volume rises from 0 to 1
		// over another time/2 seconds.
		for (float t = 0.5f; t <= 1; t += Time.deltaTime / time)
		{
			float intensity = 1 - ((t-0.5f) * 2);
			Camera.main.GetComponent<ZoomBlur>().intensity = intensity;
			_videoPlayer.SetVolume(1.0f - intensity);
			yield return null;
		}

		Camera.main.GetComponent<ZoomBlur>().intensity = 0;
		Camera.main.GetComponent<ZoomBlur>().enabled = false;

		// report error if file doesn't exist or we didn't get the video ready message
		if (endPhotoSphere.GetComponent<VideoSettings>() != null
			&& endPhotoSphere.activeInHierarchy 
			&& videoSettings != null)
		{
			if (!_fileExists)
			{
				SetConsole("File not found\n" + Settings.Instance.VideoDirectory + "\n" + videoSettings.url + "\nPlease check file is present.");
			}
			else if (!_videoReady)
			{
				ushort crc = CalcFileCRC(Application.persistentDataPath + "/" + Settings.Instance._siteName + "/" + videoSettings.url);
				SetConsole("Video playback error\n" + Settings.Instance.VideoDirectory + "\n" + videoSettings.url + "\n" + _videoError + "\nCode: " + crc.ToString("X"));
			}
			else
			{
				// clear error
				SetConsole("");
			}
		}

		// Reached only on the full path; each early exit clears the flag itself.
		_coroutineRunning = false;
	}


	/// <summary>
	/// Same view switch as Transition, but done in one call: no zoom, no volume fade, a single load
	/// attempt with no waiting, no error report for the video, and no change to _coroutineRunning.
	/// </summary>
	void ImmediateTransition(GameObject link)
	{
		_videoError = "";

		// link
		if (link == null)
		{
			SetConsole("Error: link==null");
			return;
		}
		// link.transform
		if (link.transform.GetChild(0) == null)
		{
			SetConsole("Error: GetChild(0)==null");
			return;
		}

		// link.transform.parent
		GameObject startView = link.transform.parent.parent.gameObject;
		if (startView == null)
		{
			SetConsole("Error: startView==null");
			return;
		}

		LinkLogic.SetVisited(startView.name);

		// switch stuff we're moving away from
		if (!_views.ContainsKey(link.name.Replace("Link", "View")))
		{
			SetConsole("Error: _links doesnt contain view for link: " + link.name);
			return;
		}
		GameObject endView = _views[link.name.Replace("Link", "View")];
		endView.SetActive(true);

		if (_cameraRig.parent == null)
		{
			SetConsole("Error: _cameraRig.parent==null");
			return;
		}
		_cameraRig.parent = endView.transform;
		
		// reparent back to main view node
		_cameraRig.localPosition = Vector3.zero;		

		if (link.transform.parent == null)
		{
			SetConsole("Error: link.transform.parent==null");
			return;
		}
		if (link.transform.parent.parent == null)
		{
			SetConsole("Error: link.transform.parent.parent==null");
			return;
		}
		startView.SetActive(false);

		// unload whatever part of video player is active
		_videoPlayer.UnLoad();
		_videoError = "";

		// do stuff specifically for video player, e.g. set material
		GameObject endPhotoSphere = endView.transform.Find("PhotoSphere").gameObject;
		if (endPhotoSphere == null)
		{
			SetConsole("Error: endPhotoSphere==null");
			return;
		}
		
		VideoSettings videoSettings = endPhotoSphere.GetComponent<VideoSettings>();
		if (endPhotoSphere.activeInHierarchy && videoSettings != null)
		{
			_videoPlayer.m_TargetMaterial[0] = endPhotoSphere;
			_videoPlayer.OnVideoFirstFrameReady = VideoReady;

			// check for file existence first
			string filepath = Settings.Instance.VideoDirectory + videoSettings.url;
			int idx = filepath.IndexOf("file://");
			if (idx >= 0) { filepath = filepath.Substring(idx+7); }
			_fileExists = File.Exists(filepath);

			_videoReady = false;
			// Load and Play are started, and the first frame arrives later through VideoReady.
			if (_fileExists)
			{
				_videoReady = false;
				_videoError = "";
				_videoPlayer.Load(Settings.Instance.VideoDirectory + videoSettings.url);
				_videoPlayer.Play();
			}
		}

		if (endView.name == "View0")
		{
			RenderSettings.customReflection = _refProbeCM;
			RenderSettings.skybox = _skyboxMat;
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
			_cameraRig.transform.localScale = Vector3.one * Settings.Instance._cameraSphereScale;
		}

		if (startView.name == "View0")
		{
			RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
			RenderSettings.customReflection = null;
			RenderSettings.skybox = null;
			RenderSettings.ambientLight = Color.white;
			_cameraRig.transform.localScale = Vector3.one * Settings.Instance._cameraSphereScale;
		}
	}

	
	/// <summary>
	/// Shows, hides or ignores a console message; nothing happens when no "Console" object was
	/// found in Awake.
	/// </summary>
	void SetConsole(string msg)
	{
		if (_console != null)
		{
			// Only the blur intensity is reset here; the component is not disabled.
			if (Camera.main.GetComponent<ZoomBlur>())
			{
				// clear any ongoing zoom etc.
				Camera.main.GetComponent<ZoomBlur>().intensity = 0;
			}
			
			// An empty string hides the console and clears its text, which is how a successful
			// video load clears an earlier error.
			if (msg == "")
			{
				// hide
				_console.gameObject.GetComponent<MeshRenderer>().enabled = false;
				_console.text = msg;
			}
			else if (msg.Trim() == "")
			{
				// this is a no-op really, because console will be show with whitespace entry
				Debug.Log ("==== Console message consists only of whitespace");
			}
			else
			{
				// show
				_console.gameObject.GetComponent<MeshRenderer>().enabled = true;
				_console.text = msg;

				// report error occurred
				ExceptionSender es = this.gameObject.GetComponent<ExceptionSender>();
				if (es == null) { es = this.gameObject.AddComponent<ExceptionSender>(); }
				es.Send(new UnityEngine.UnityException("Console: " + msg + " dev: " + SystemInfo.deviceModel + " os: " + SystemInfo.operatingSystem));
			}
		}
	}

	/// <summary>
	/// On pause, an idle rig away from View0 jumps straight back through Link0 without a coroutine;
	/// on resume, ClearMemory runs again.
	/// </summary>
	void OnApplicationPause(bool gettingPaused)
	{
		if (gettingPaused)
		{
			// script is transferring control back to OculusMenu, so return to beginning
			Transform link0 = _cameraRig.parent.Find("Links/Link0");

			// The check uses the name "View0", not the start view captured in Awake.
			if (!_coroutineRunning && _cameraRig.parent.name != "View0" && link0 != null)
			{
				ImmediateTransition(link0.gameObject);
			}
		}
		if (!gettingPaused)
		{
			// script has resumed control back from OculusMenu, recalculate memory allocations
			ClearMemory();
		}
	}

	/// <summary>
	/// Clears the static memory of LinkLogic and BackgroundAudio, and recolours only the links
	/// under the rig's current view.
	/// </summary>
	void ClearMemory()
	{
		LinkLogic.ClearMemory();		
		foreach (LinkLogic ll in _cameraRig.parent.GetComponentsInChildren<LinkLogic>())
		{
			ll.UpdateColor();
		}
		BackgroundAudio.ClearMemory();				
	}
}
