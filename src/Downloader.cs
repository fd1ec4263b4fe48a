using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

/// <summary>
/// Downloads every file listed in the world's manifest into persistentDataPath/_worldDirectory and
/// tracks byte progress for the UI. Each file is fetched as "name.part" and renamed when it
/// completes.
/// </summary>
public class Downloader : MonoBehaviour {

	static string sBaseURL = "http://content.example/v1";
	static string sManifestFile = "manifest.st";

	// Level designer sets up for content
	public string _worldDirectory;			// Sub-directory into which each file will be stored, on the device

	// Level designer sets this for wifi progress icon
	public PaneController _paneController;

	// Store for manifest and info required for downloader
	Dictionary<string, Item> _files;

	// Actual downloader, run on scene load
	DownloadManager _manager;


	// data for UI

	// Progress
	long _inprogressBytes;								// Partial progress on file currently being transferred
	long _completedBytes;								// Sum of file sizes that are complete
	long _totalBytes;									// Sum of all file sizes
	float _oldProgress;									// Test value

	// User wants to abort
	string _errorMessage;								// UI text to be displayed, can contain multiple lines
	bool _downloading;
	bool _canceling;

	void Start()
	{
		_files = new Dictionary<string, Item>();

		// This needs a scene object named DownloadManager with a DownloadManager component, or it
		// throws here.
		_manager = GameObject.Find("DownloadManager").GetComponent<DownloadManager>();

		// we've loaded a card mode, until there is a reason to stop, its safe to keep it downloading
		_paneController.OnModeChanged += OnCardModeChanged;

		_downloading = false;

		_manager.TestSpace(0);

		// this is a re-entrant system, so it wont get upset if we keep calling
		InitState();

		// when a file is completely transfered, this method is called
		_manager.OnComplete += FileCompleteCallback;
	}

	void OnDestroy()
	{
		_manager.OnComplete -= FileCompleteCallback;
	}

	// Called when we are signaled that the pane has changed
	void OnCardModeChanged( PaneController.Mode newMode )
	{
		Debug.Log("OnCardModeChanged to " + newMode);

		if ( newMode == PaneController.Mode.Timed || newMode == PaneController.Mode.Download )
		{
			InitState();
		}
	}


	void OnApplicationPause(bool gettingPaused)
	{
		Debug.Log("OnApplicationPause: "+gettingPaused);
	}

	// File found complete on disk
	void FileCompleteExplicit( string url, string path, string tag)
	{
		// This is for a file found already finished on disk. Its size moves into _completedBytes
		// without any rename.
		if ( url != null && _files.ContainsKey( url))
		{
			Debug.Log("FileCompleteExplicit: " + _files[url].filename + " Incoming state: " + _files[url].state + " from " + tag);

			_files[url].state = Item.State.complete;
			_completedBytes += _files[url].filesize;
			_inprogressBytes = 0;

			if ( _completedBytes >= _totalBytes )
			{
				_downloading = false;
			}
		}
	}

	// The downloader reports that the file was complete
	// Do some checks, rename file
	void FileCompleteCallback( string url, string incomingPath)
	{
		if ( url != null && _files.ContainsKey( url))
		{
			Debug.Log("FileCompleteCallback: " + _files[url].filename + " Incoming state: " + _files[url].state);

			// Only ".part" paths are renamed, by cutting at the last dot, so "a/b.dat.part"
			// becomes "a/b.dat".
			if ( incomingPath.EndsWith(".part"))	// should be ".part"
			{
				// The manager may report a file URI. LocalPath turns it into a filesystem path
				// that File.Move accepts.
				incomingPath = new System.Uri(incomingPath).LocalPath;
				string renamedPath = incomingPath.Substring(0, incomingPath.LastIndexOf('.') );

				Debug.Log("Renaming " + incomingPath + " to " + renamedPath );
				try
				{
					File.Move( incomingPath, renamedPath );

					_files[url].state = Item.State.complete;

					_completedBytes += _files[ url].filesize;
				
				}
				catch (IOException e)
				{
					Debug.LogError(e);

					// we will have to wait for the user to delete something before
					// redoing this download
					File.Delete( incomingPath );

					_files[ url].state = Item.State.notStarted;
				}


			} else {
				Debug.LogError("FileComplete called for file withouth .part: " + incomingPath );
			}

			// The finished file's bytes now sit in _completedBytes, so the partial figure is
			// cleared to avoid counting them twice.
			_inprogressBytes = 0;

			if ( _completedBytes >= _totalBytes )
			{
				_downloading = false;
			}
		}
	}

	// Work out file destination
	string GetLocalPath( string file)
	{
		// Local directory - must be valid
		string localFilepath = Application.persistentDataPath + "/" + _worldDirectory + "/" + file;

		return new System.Uri(localFilepath).LocalPath;
	}

	// Make up new url
	string GetURL( string file)
	{
		// Spaces and similar characters are escaped but '/' is kept, so "my file" becomes
		// "my%20file".
		return Uri.EscapeUriString( sBaseURL + "/" + _worldDirectory + "/" + file);
	}

	// Yay or nay for an existing manifest
	bool ManifestAvailable()
	{
		if ( File.Exists( GetLocalPath( sManifestFile )))
		{
			StreamReader sr = new StreamReader( GetLocalPath( sManifestFile ));

			string line;
			bool ok = true;
			while ((line = sr.ReadLine()) != null && ok == true)
			{
				string[] data = line.Split('\t');
				if ( data.Length < 2 )
				{
					ok = false;
					break;
				}

				// Limited filename validity check
				if ( (string.IsNullOrEmpty(data[0])) || data[0].IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ) {
					ok = false;
					break;
				}

				// Filesize
				long filesize;
				if ( long.TryParse( data[1], out filesize) == false )
				{
					ok = false;
					break;
				}
			}

			sr.Dispose();

			return ok;
		}

		return false;
	}

	bool InitStateCoroutineRunning = false;
	/// <summary>
	/// Safe to call repeatedly: a call made while InitStateCoroutine is running exits at once.
	/// </summary>
	public void InitState()
	{
		StartCoroutine( InitStateCoroutine());
	}

	// If we're already downloading things, best not to download the manifest
	IEnumerator InitStateCoroutine()
	{
		if ( InitStateCoroutineRunning )
		{
			// coroutine running already, this could cause lots of download starters to bash
			// each other
			Debug.Log("InitState already running, bailing");
			yield break;
		}

		InitStateCoroutineRunning = true;

		Debug.Log("InitStateCoroutine, waiting for DownloadAndWait");

		// This waits on scaled game time. Each coroutine waits up to 10 seconds for the other, so
		// neither can block forever.
		for ( float timeout = Time.time; DownloadAndWaitCoroutineRunning == true; )
		{
			if ( Time.time > timeout + 10 )
			{
				InitStateCoroutineRunning = false;
				Debug.LogError("InitStateCoroutine timed out whilst waiting for DownloadAndWaitCoroutine");
				yield break;
			}

			yield return null;
		}

		Debug.Log("InitStateCoroutine running");

		if ( string.IsNullOrEmpty(_errorMessage) == false)
		{
			Debug.LogError( _errorMessage);
		}

		// The previous error is logged above and then cleared, so every retry starts with no
		// message.
		SetError( string.Empty);
		_canceling = false;

		// The manifest is fetched only when the local copy is missing or invalid. It is checked
		// again afterwards because the download may have failed.
		if ( ManifestAvailable() == false )
		{
			yield return DownloadManifest();
		}

		if ( ManifestAvailable() == true )
		{
			ParseManifest();
			yield return PrepareStateCoroutine();
		}

		InitStateCoroutineRunning = false;
	}

	bool DownloadManifestRunning = false;
	IEnumerator DownloadManifest()
	{
		DownloadManifestRunning = true;

		// First we need the manifest
		if ( Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork )
		{
			if ( ManifestAvailable() == false )
			{
				SetError("No WiFi available");
				Debug.Log("No wifi, no manifest");
			} else {
				Debug.Log("No wifi, but have manifest");
			}

			DownloadManifestRunning = false;

			yield break;
		}

		WWW wwwGetManifest = new WWW( GetURL(sManifestFile));

		yield return wwwGetManifest;

		if ( string.IsNullOrEmpty (wwwGetManifest.error) )
		{
					// Download to local storage
			string localPath = GetLocalPath( sManifestFile );
			FileInfo file = new FileInfo( localPath );
			// The world directory may not exist yet, and WriteAllBytes does not create it.
			file.Directory.Create();

			File.WriteAllBytes( localPath, wwwGetManifest.bytes );
					
		}

		if ( ManifestAvailable() == false )
		{
			string serverName = sBaseURL.ToLower().Replace("http://", string.Empty);
			int firstSalshPos = serverName.IndexOf('/');
			if ( firstSalshPos >= 0 )
			{
				serverName = serverName.Remove( firstSalshPos );
			}

			string errorText = serverName + "\nCould not be reached\n<size=20>\n"
									+ "To trouble shoot, please navigate to\n"
									+ "http://"+serverName + "\n"
									+ "with your device's web browser.\n</size>";
			SetError( errorText);

			// maybe we have connected but a router block is preventing us,
			// do a proper test with a get IP address request
			WWW wwwIPtest = new WWW("http://api.ipify.org");
			float timeIPtest = Time.realtimeSinceStartup;
			while ( wwwIPtest.isDone == false && timeIPtest + 5 > Time.realtimeSinceStartup)
			{
				yield return null;
			}
			string dbg = "IP: ";
			if ( wwwIPtest.isDone)
			{
				if ( string.IsNullOrEmpty( wwwIPtest.error ) )
				{
					dbg += wwwIPtest.text;
				}
			} else {
				dbg += "timeout";
				wwwIPtest.Dispose();
			}

			// ExceptionSender is added on demand and removes itself once its queue is sent.
			ExceptionSender es = gameObject.GetComponent<ExceptionSender>();
			if ( es == null )
			{
				es = gameObject.AddComponent<ExceptionSender>();
			}

			es.Send( new UnityException("Failed manifest dl: " + dbg + 
										" dev: " + SystemInfo.deviceModel +
										" os: " + SystemInfo.operatingSystem));
		}

		DownloadManifestRunning = false;
	}

	void ParseManifest()
	{
		Debug.Log("Parse manifest");

		// Local
		if ( ManifestAvailable() == false )
		{
			Debug.Log("No manifest, bailing");
			return;
		}

		// recalulate total downloads
		_totalBytes = 0;

		// got a good manifest, add any new
		StreamReader sr = new StreamReader( GetLocalPath( sManifestFile ));

		string line;
		while ((line = sr.ReadLine()) != null)
		{
			try
			{
				string[] data = line.Split('\t');
				long filesize = System.Convert.ToInt64( data[1] );							// either parsed out, or manifest available returned false
				string url = GetURL( data[0]);

				// Grab or create
				Item oldItem = null;
				// Entries are keyed by full URL, not by file name.
				_files.TryGetValue( url, out oldItem);
				if ( oldItem == null )
				{
					// new file to add
					_files.Add ( url, new Item( data[0], filesize, Item.State.notStarted) );
				}
				else if ( oldItem.state == Item.State.error )
				{
					oldItem.state = Item.State.notStarted;
					Debug.Log("ParseManifest found old item with error");
				}

				// If we dont retry the file is left at 'downloading', 
				// this is handled in the loop

				_totalBytes += filesize;

			} catch ( IndexOutOfRangeException ioore )
			{
					System.Exception e = new System.IndexOutOfRangeException("Downloader.cs IndexOutOfRange: linedata = " + line, ioore);

					ExceptionSender es = gameObject.GetComponent<ExceptionSender>();
					if ( es == null )
					{
						es = gameObject.AddComponent<ExceptionSender>();
					}
					es.Send(e);
			}
		}

		sr.Dispose();
	}


	bool PrepareStateCoroutineRunning = false;

	// The use case is when re-entering the downloads screen, we need to recheck stats between what's
	// on disk and what the downloader has downloaded already or is downloading
	// In case we crashed during a download, we have to delete up any redundant part files
	IEnumerator PrepareStateCoroutine()
	{
		PrepareStateCoroutineRunning = true;

		Debug.Log("Prepare state");

		// if manifest is wrong, this will be reinforced when we make comparisons
		_completedBytes = 0;

		float lastOperation = Time.realtimeSinceStartup;

		// a copy, as a delete can clear _files while this loop yields
		foreach (KeyValuePair<string, Item> entry in new List<KeyValuePair<string, Item>>(_files))
		{
			if ( _files.ContainsKey( entry.Key ) == false )
			{
				continue;
			}

			string destfile = GetLocalPath( entry.Value.filename);

			switch ( entry.Value.state )
			{
			case Item.State.complete:
				_completedBytes += entry.Value.filesize;
				break;

			case Item.State.downloading:
				// highly unlikely we get back into this state
				// as downloading is only set in DownloadAndWaitCoroutine
				Debug.LogError("************** " + entry.Value.filename + " is marked as downloading");
				break;

			case Item.State.notStarted:
				DownloadManager.DOWNLOAD_STATUS dlstatus = _manager.GetStatus( entry.Key );

				// If it doesnt exist, but it's qing, we're running already

				if ( File.Exists( destfile ) == true )
				{
					// Finalise, no need to touch _downloading
					if ( dlstatus == DownloadManager.DOWNLOAD_STATUS.NOT_IN_QUEUE )
					{
						FileCompleteExplicit( entry.Key, destfile, "notStarted-NotInQueue");
					}

				} else if ( dlstatus == DownloadManager.DOWNLOAD_STATUS.RUNNING )
				{
					Debug.Log("Found already running download: " + destfile);
					entry.Value.state = Item.State.downloading;
					_downloading = true;

				} else if ( dlstatus == DownloadManager.DOWNLOAD_STATUS.FAILED )
				{
					// This was already running in the download manager, so stop it and remove its data
					Debug.Log("******************** Found failed download: " + destfile);

					// StopDownload reports whether the entry was on the queue. Only then is the
					// .part deleted, because nothing writes to it any more.
					bool foundOnQueue = _manager.StopDownload( entry.Key);

					// Any restart has to look for this file still existing
					// Im considering this the atomic way to know if have control of the
					// file
					if ( foundOnQueue == true )
					{
						if ( File.Exists( destfile + ".part") == true )
						{
							File.Delete( destfile + ".part");
						}
					}
					// The second time, it wont be in the list, but the file can still be there

				} else if ( dlstatus == DownloadManager.DOWNLOAD_STATUS.NOT_IN_QUEUE )
				{
					// delete any .part on disk, to make future starts more streamlined
					if ( File.Exists( destfile+".part") == true )
					{
						File.Delete( destfile + ".part");
					}
				}

				break;
			}

			// in case we have lots of files to verify, dont lock up
			// on a slow device
			if ( (Time.realtimeSinceStartup - lastOperation) > 0.01f )
			{
				yield return null;
				lastOperation = Time.realtimeSinceStartup;
			}
		}

		yield return null;

		Debug.Log("Prepare state done, _completedBytes: " + _completedBytes);

		PrepareStateCoroutineRunning = false;
	}

	bool DownloadAndWaitCoroutineRunning = false;
	// Go through any unfinished downloads, including the wifi check for each file
	IEnumerator DownloadAndWaitCoroutine()
	{
		if ( DownloadAndWaitCoroutineRunning )
		{
			Debug.Log("DownloadAndWaitCoroutine already running, bailing");
			yield break;
		}

		DownloadAndWaitCoroutineRunning = true;

		Debug.Log("DownloadAndWaitCoroutine, waiting for InitStateCoroutine");

		for ( float timeout = Time.time; InitStateCoroutineRunning == true; )
		{
			if ( Time.time > timeout + 10 )
			{
				DownloadAndWaitCoroutineRunning = false;
				Debug.LogError("DownloadAndWaitCoroutineRunning timed out whilst waiting for InitStateCoroutine");
				yield break;
			}

			yield return null;
		}

		Debug.Log("DownloadAndWaitCoroutineRunning running");


		// The space check runs only when nothing is downloading yet. "Preparing download" acts as
		// a marker: any other message after the check, whether an earlier error or lack of space,
		// aborts.
		if ( _downloading == false )
		{
			if ( GetError() == string.Empty )
			{
				// dont stomp on an early buy message
				SetError( "Preparing download" );
			}

			// give the user a chance to read
			yield return new WaitForSeconds(1.5f);

			long freeSpace = _manager.GetAvailableSpace();
			// Example: total 150,000,000 and completed 50,000,000 need 100MB, where MB means 10^6
			// bytes.
			long needed = _totalBytes - _completedBytes;

			if ( freeSpace < needed )
			{
				SetError( string.Format("Not enough free space\n<size=20>{0:0}MB needed, {1:0}MB available</size>", needed/1000000.0, freeSpace/1000000.0));
			}

			if ( GetError() != "Preparing download" )
			{
				// couldnt find valid filesystem or space requirements not met
				DownloadAndWaitCoroutineRunning = false;
				yield break;
			}
		}

		bool wifiAvailable = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		bool downloadDone = false;
		bool downloadFailed = false;
		string dlKey = string.Empty;
		float lastFailCheck = 0;

		while ( downloadDone == false && _canceling == false && wifiAvailable == true && downloadFailed == false )
		{
			// safe guard if file list is empty
			downloadDone = true;

			float maxProgress = 0;
			long minFilesize = long.MaxValue;

			// a copy, as a delete can clear _files while this loop yields
			foreach (KeyValuePair<string, Item> entry in new List<KeyValuePair<string, Item>>(_files))
			{
				if ( _files.ContainsKey( entry.Key ) == false )
				{
					continue;
				}

				switch ( entry.Value.state )
				{
				case Item.State.complete:

					break;

				case Item.State.error:
					Debug.LogError("DownloadAndWait Item with error found!");
					break;

				case Item.State.notStarted:

					string partfile = GetLocalPath( entry.Value.filename + ".part");

					// safety to make sure the file isnt existing still, crashes are over
					bool foundfile = File.Exists(partfile);

					// A leftover .part must go before the manager writes there. If the delete
					// fails, the item stays notStarted and is tried again next pass.
					if ( foundfile == true )
					{
						// cannot cohabit with the dl manager
						try
						{
							File.Delete( partfile);
							foundfile = false;

						} catch (System.Exception e)
						{
							Debug.LogError(e);
						}
					}

					if ( foundfile == false )
					{
						_manager.StartDownload( entry.Key, partfile, "QualeDor download");
						entry.Value.state = Item.State.downloading;
					}

					downloadDone = false;
					break;

				case Item.State.downloading:
					// accumulate partial progress
					maxProgress = Mathf.Max( maxProgress, _manager.GetProgress( entry.Key));
					minFilesize = (minFilesize < entry.Value.filesize) ? minFilesize : entry.Value.filesize;

					// Only the last downloading item seen is checked for failure, once every 5
					// seconds.
					dlKey = entry.Key;

					downloadDone = false;
					_downloading = true;

					break;
				}

				// The loop yields once per item, so a pass takes at least as many frames as there
				// are entries.
				yield return null;
			}

			if ( Time.time > lastFailCheck + 5 )
			{
				if ( _files.ContainsKey( dlKey ) )
				{
					DownloadManager.DOWNLOAD_STATUS status = _manager.GetStatus( dlKey );

					Debug.Log(_files[dlKey].filename + " has status " + status);

					if ( status == DownloadManager.DOWNLOAD_STATUS.FAILED )
					{
						Debug.Log(_files[dlKey].filename + " Failed downloading, stop download loop");
						downloadFailed = true;
					}
				}

				lastFailCheck = Time.time;
			}

			// The message is cleared so ErrorMessage shows the progress text, which it does only
			// while the error is empty.
			SetError( string.Empty);

			// progress meter update
			long inprogressBytes = (long)(maxProgress * minFilesize);

			// minimize gauge backtracking
			_inprogressBytes = (inprogressBytes < _inprogressBytes) ? _inprogressBytes : inprogressBytes;

			wifiAvailable = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		// somehow one download finished overtly and when we finished, this wasnt reset
		// so the progress bar went from say 80MB to 150MB down to 0
		_inprogressBytes = 0;

		if ( wifiAvailable == false)
		{
			SetError( "No WiFi available");
		} else if ( downloadFailed == true )
		{
			// prematurely exited on fail
			SetError("Download failed, please retry");
		}

		// regardless of execution, shut down any downloads, probably waiting for wifi
		foreach (KeyValuePair<string, Item> entry in new List<KeyValuePair<string, Item>>(_files))
		{
			if ( entry.Value.state != Item.State.complete )
			{
				// Can if DL is cleanly removed from the queue, we can delete the part file because the file can
				// no longer be written too
				bool asyncDelete = _manager.StopDownload( entry.Key);

				// Ready to go, another skipped frame, for assured asynchronous script running
				yield return null;

				if ( asyncDelete == true)
				{
					string partfile = GetLocalPath( entry.Value.filename + ".part");
					if ( File.Exists( partfile ) )
					{
						File.Delete( partfile);
					}
				}

				// this is the state the state machine uses to spot if there is any downloading to do
				entry.Value.state = Item.State.notStarted;
			}
		}

		// if clean exit, stop download blocks until file handles released
		while (_manager.IsDownloading() == true)
		{
			yield return new WaitForSeconds(1);
		}

		// governs set busy so that another call cant start while this is busy
		_downloading = false;
		_canceling = false;

		Debug.Log("DownloadAndWait done");

		DownloadAndWaitCoroutineRunning = false;
	}

	/// <summary>
	/// Only downloading items are stopped and reset; items in other states are just logged.
	/// </summary>
	void StopAllDownloads()
	{
		Debug.Log("Stopping all downloads");
		foreach (KeyValuePair<string, Item> entry in _files)
		{
			if ( entry.Value.state == Item.State.downloading )
			{
				DownloadManager.DOWNLOAD_STATUS status = _manager.GetStatus( entry.Key );

				_manager.StopDownload( entry.Key );

				if ( status != DownloadManager.DOWNLOAD_STATUS.RUNNING )
				{
					Debug.Log("StopDownload was " + status + " " + entry.Key);
				}

				entry.Value.state = Item.State.notStarted;
			} else {
				// the behaviour of items in different states
				Debug.Log("While stopping also ignoring: " + entry.Value.state + " " + entry.Key);
			}
		}
	}

	/// <summary>
	/// Logs five entries per message and flushes any remainder. An empty _files logs nothing.
	/// </summary>
	public void DebugDump()
	{
		string output = string.Empty;
		int count = 0;
		foreach (KeyValuePair<string, Item> entry in _files)
		{
			count ++;
			output += "[" + count + "] " + entry.Key + " " + entry.Value.filename + " " + entry.Value.filesize + " " + entry.Value.state + "\n";
			if ( count%5 == 0)
			{
				Debug.Log( output );
				output = string.Empty;
			}
		}
		if ( count%5 != 0)
		{
			Debug.Log( output );
		}
	}

	// data encapsulation for a downloadable file,

	// url is key into dict
	// filename is relative, and utilised in path formation
	// filesize is for reporting sum of files and a prearranged available space summary
	// state is a way to throw a state machine at this task
	class Item {
		public string filename;
		public long filesize;
		public State state;

		public Item( string f, long size, State s)
		{
			filename = f;
			filesize = size;
			state = s;
		}

		/// <summary>
		/// notStarted becomes downloading in DownloadAndWaitCoroutine, then complete from the
		/// callback or a file found on disk. ParseManifest turns error back into notStarted.
		/// </summary>
		public enum State {
			notStarted,
			downloading,
			complete,
			error,
		}
	}


	// API interface for UI
	public void CancelDownload()
	{
		Analytics.CustomEvent("WorldCancelDownload", new Dictionary<string, object>
		{
			{ "World", _worldDirectory }
		});

		Debug.Log("Canceling of download requested (_canceling=true)");

		// Causes the download loop to stop
		_canceling = true;
	}


	// UI for returning to map objects display behaviour
	public bool IsDownloading()
	{
		return _downloading;
	}

	public bool IsAllFilesReady()
	{
		// False until a manifest with a non-zero total has been parsed.
		return _totalBytes > 0 && _completedBytes == _totalBytes;
	}

	// UI for what to say when we cannot proceed
	public string GetError()
	{
		return _errorMessage;
	}

	public long GetTotalBytes()
	{
		return _totalBytes;
	}

	// Setter for UI
	void SetError( string message )
	{
		_errorMessage = message;
	}


//
// For UI
//

	public void DownloadMissingFiles()
	{
		Analytics.CustomEvent("WorldDownload", new Dictionary<string, object>
		{
			{ "World", _worldDirectory }
		});

		StartCoroutine( DownloadAndWaitCoroutine() );
	}

	public void DeleteAllWorldFiles()
	{
		Analytics.CustomEvent("WorldDelete", new Dictionary<string, object>
		{
			{ "World", _worldDirectory }
		});

		StopAllDownloads();

		// Main thread operation
		_files.Clear();

		string path = Application.persistentDataPath + "/" + _worldDirectory;

		if (Directory.Exists(path))
		{
			// The manifest is deleted too, so the next InitState downloads it again.
			Directory.Delete(path, true);
			Debug.Log("Deleted " + path);
		}

		// Force dl progress bar zero
		_completedBytes = 0;
	}

	public float GetProgress()
	{
		if ( _totalBytes == 0)
		{
			return 0f;
		}

		// Example: 60MB completed plus 15MB in progress out of 150MB gives 0.5.
		return (_completedBytes + _inprogressBytes) / (float)_totalBytes;
	}
}
