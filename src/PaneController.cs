/*
 * Switches a postcard between its Download, Downloading and Play panes, with a fade out and a fade
 * in. SetMode records the requested mode, restarts the ChangeMode coroutine and sets the menu
 * item's focus state. GetMode reports the new mode only after the fade-out, when the panes are
 * swapped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PaneController : MonoBehaviour
{
	public enum Mode {None, Download, Downloading, Play, Timed};
	public delegate void ModeChangedDelegate(Mode newMode);

	public GameObject 			_DownloadPane;
	public GameObject 			_DownloadingPane;
	public GameObject 			_PlayPane;
    public CircleButton         _MainButton;

	private Mode				_mode;
	private Mode				_targetMode;			// the mode asked for last; _mode follows it after the fade-out
	private Coroutine			_coroutine;
	public FadeController		_fadeController;
	public ModeChangedDelegate	OnModeChanged;

	public Mode GetMode()
	{
		return _mode;
	}

	public void SetMode(Mode newMode)
	{
		// Repeated requests for the mode already asked for are ignored, even while a fade toward
		// it is still running.
		if (newMode == _targetMode) { return; }
		_targetMode = newMode;

		// A new request cancels the running fade, and the next one starts from the current fade
		// value.
		if (_coroutine != null) { StopCoroutine(_coroutine); }
		_coroutine = StartCoroutine(ChangeMode(newMode));

        GameObject menu = GameObject.Find("Menu");
        // The postcard (this object's parent) is focused for any mode except None.
        menu.GetComponent<MenuItemController>().SetState(transform.parent.gameObject, newMode == Mode.None ? AnimateItem.State.Normal : AnimateItem.State.Focus);
	}

	private void ShowHidePane(Mode newMode)
	{
		// The old mode's pane is hidden, and leaving None clears the main button's _active flag;
		// returning to None sets it again.
		if (_mode == Mode.Download) { _DownloadPane.SetActive(false); }
		if (_mode == Mode.Downloading) { _DownloadingPane.SetActive(false); }
		if (_mode == Mode.Play) { _PlayPane.SetActive(false); }
		if (_mode == Mode.None)
		{
			// signal touch available to all Postcards, since this one is now inactive
			_MainButton._active = false;
		}

		if (newMode == Mode.Download) { _DownloadPane.SetActive(true); }
		if (newMode == Mode.Downloading) { _DownloadingPane.SetActive(true); }
		if (newMode == Mode.Play) { _PlayPane.SetActive(true); }
		if (newMode == Mode.None)
		{
			// signal touch available to all Postcards, since this one is about to become active
			_MainButton._active = true;
		}
	}

	private IEnumerator ChangeMode(Mode newMode)
	{
		// Fades out only when coming from a visible pane, at one unit per second, so a full fade
		// takes about 1 s.
		if (_mode != Mode.None)
		{
			while (_fadeController.value > 0.0f)
			{
				_fadeController.value -= Time.deltaTime;
				yield return null;
			}
		}
		_fadeController.value = 0.0f;
		ShowHidePane(newMode);
		_mode = newMode;
		if (OnModeChanged != null) { OnModeChanged(_mode); }
		// No fade-in for None, so the value stays at 0.
		if (_mode != Mode.None)
		{
			while (_fadeController.value < 1.0f)
			{
				_fadeController.value += Time.deltaTime;
				yield return null;
			}
			_fadeController.value = 1.0f;
		}
		_coroutine = null;
	}
}
