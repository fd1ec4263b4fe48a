/*
 * Whenever enabled, shows the button only if the downloader reports any progress above zero.
 */
using UnityEngine;

public class EnableDeleteButton : MonoBehaviour
{
	public Downloader _downloader;
	public GameObject _button;

	void OnEnable()
	{
		bool showButton = (_downloader.GetProgress() > 0f);

		Debug.Log("Downloaded factor: " + _downloader.GetProgress());

		_button.SetActive( showButton );
	}
}
