/*
 * Every frame, puts the downloader's error text on this TextMesh or, when that is empty and a
 * download is running, a megabyte progress line.
 */
using UnityEngine;

public class ErrorMessage : MonoBehaviour {

	TextMesh	_textMesh;
	public Downloader	_downloader;

	void Awake()
	{
		_textMesh = GetComponent<TextMesh>();
	}

	// Update is called once per frame
	void Update ()
	{
		string message = _downloader.GetError();

		if ( message == string.Empty && _downloader.IsDownloading() )
		{
			const float toMB = 1000000.0f;

			float totalMB = _downloader.GetTotalBytes()/toMB;
			// Progress is a fraction of the total, so 0.25 of 200MB shows as 50.
			float progressMB = _downloader.GetProgress()*totalMB;

			message = string.Format("Downloading  {0} / {1}MB\n<size=20>\nYou may take off the VR goggles\n"
				+"but please keep phone attached.\n</size>", (int)progressMB, (int)totalMB);
		}

		_textMesh.text = message;
	}
}
