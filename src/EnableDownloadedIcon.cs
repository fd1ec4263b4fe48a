/*
 * Every frame, shows the icon once download progress reaches one.
 */
using UnityEngine;

public class EnableDownloadedIcon : MonoBehaviour
{
	public Downloader _downloader;
	public GameObject _icon;

	void Update()
	{
		_icon.SetActive( (_downloader.GetProgress() >= 1f) );
	}
}
