using UnityEngine;

public class SelectAction : MonoBehaviour 
{
	public PaneController		_paneController;
	public Downloader			_downloader;

	// Use this for initialization
	void Start()
	{
		VRStandardAssets.Utils.VRInteractiveItem inter = GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
		inter.OnClick += Click;
	}

	void Click()
	{
		// This is a versatile 'click' handler in that it sets the GameObject's own Pane to the proper mode, based on Downloader state.
		// It's used for either the 'select' on the main button, to Download (from ModeNone) or Play (from ModeDownload).
		// Or it's used for the 'cancel' on the Downloading pane, also back to ModeNone.

		if (_downloader.IsAllFilesReady())
		{
			_paneController.SetMode(PaneController.Mode.Play);
		}
		else if (_downloader.IsDownloading() && _paneController.GetMode() == PaneController.Mode.Downloading)
		{
			// the 'cancel' on the Downloading pane stops the download and goes back to the main pane
			_downloader.CancelDownload();
			_paneController.SetMode(PaneController.Mode.None);
		}
		else if (_downloader.IsDownloading())
		{
			// from the main pane, a running download shows its Downloading pane again
			_downloader.DownloadMissingFiles();
			_paneController.SetMode(PaneController.Mode.Downloading);
		}
		else
		{
			_paneController.SetMode(PaneController.Mode.Download);
		}
	}
}
