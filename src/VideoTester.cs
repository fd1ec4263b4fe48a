/*
 * Plays three test videos in turn through MediaPlayerCtrl, waiting for each to show its first
 * frame or report an error, and collects error lines in _outputString. The player callbacks set
 * _videoPlaying and _errorSet, which PlayVideo polls each frame. After the videos it loads
 * MainMenu. If any error was recorded, it shows the text on the Console TextMesh and sends it
 * through ExceptionSender. It then destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

using System.Collections.Generic;

public class VideoTester : MonoBehaviour
{
    public GameObject _displayObject;

    MediaPlayerCtrl _player;
    bool _videoPlaying = false;
    bool _errorSet = false;
    string _errorString;
    string _outputString;

    IEnumerator Start ()
    {
        Debug.Log ("VideoTester Start");
        _outputString = string.Empty;
        // Survives the scene load, so this coroutine keeps running inside MainMenu.
        DontDestroyOnLoad (transform.gameObject);
        yield return PlayVideo ("uhd-h264.mp4");
        yield return PlayVideo ("2k-h265.mp4");
        yield return PlayVideo ("4k-h265.mp4");

        SceneManager.LoadScene ("MainMenu");
        // Waits one frame so the loaded scene's objects exist before Find looks for them.
        yield return null;

        GameObject consoleGO = GameObject.Find ("Console");
        Debug.Log ("consoleGO is null: " + (consoleGO == null));
        Debug.Log ("camera.main.transform.find is null: " + (Camera.main.transform.Find("Console") == null));
        // The console is filled only when at least one video failed and the Console object was
        // found.
        if (consoleGO != null && _outputString != string.Empty) {
            consoleGO.GetComponent<TextMesh> ().text = _outputString;
            consoleGO.GetComponent<MeshRenderer>().enabled = true;
            ExceptionSender esender = gameObject.GetComponent<ExceptionSender>();
            if (esender == null) {
                esender = gameObject.AddComponent<ExceptionSender>();
            }
            // The message holds the error lines plus the device model and OS, so reports can be
            // told apart by hardware.
            esender.Send(new UnityException("VideoTester: " + _outputString + " dev: " +
                                            SystemInfo.deviceModel + " os: " +
                                            SystemInfo.operatingSystem));
        }

        yield return null;
        yield return null;
        // Destroys the tester after two more frames.
        Destroy (transform.gameObject);
        yield break;
    }

    /// <summary>
    /// Stores the error text and raises the flag that ends PlayVideo's wait. MEDIA_ERROR_SYSTEM is
    /// written out by name, and other values use their ToString.
    /// </summary>
    void VideoError (MediaPlayerCtrl.MEDIAPLAYER_ERROR err, MediaPlayerCtrl.MEDIAPLAYER_ERROR extra)
    {
        var extraString = extra == MediaPlayerCtrl.MEDIAPLAYER_ERROR.MEDIA_ERROR_SYSTEM ? "MEDIA_ERROR_SYSTEM" : extra.ToString ();
        _errorString = err + " " + extraString;
        _errorSet = true;
    }

    void Ready ()
    {
    }

    void FirstFrameReady ()
    {
        _videoPlaying = true;
    }

    IEnumerator PlayVideo (string name)
    {
        // Cleared for each video, so an earlier failure cannot end this wait at once.
        _errorSet = false;

        // Removes the previous player and waits a frame so its removal takes effect before a new
        // one is added.
        if (_player != null) {
            Destroy (_player);
            _player = null;
            yield return null;
        }
        _player = gameObject.AddComponent<MediaPlayerCtrl> ();

        _player.OnVideoError = VideoError;
        _player.OnReady = Ready;
        _player.OnVideoFirstFrameReady = FirstFrameReady;
        // Points the player's output at _displayObject.
        _player.m_TargetMaterial = new GameObject[]{ _displayObject };
        yield return null;

        _player.Load (name);
        _player.Play ();
        _player.SetVolume (0.0f);
        _videoPlaying = false;
        // Loops until the first frame arrives or an error is reported. Volume is forced to zero on
        // every frame of the wait.
        while (!_videoPlaying && !_errorSet) {
            _player.SetVolume (0.0f);
            yield return null;
        }

        _player.Stop ();
        _player.UnLoad ();
        Destroy (_player);
        _player = null;
        if (_errorSet) {
            // Adds a line such as "ERR: 2k-h265.mp4 <error> <extra>".
            _outputString += ("ERR: " + name + " " + _errorString + "\n");
        }
        if (_errorSet) {
            Debug.Log ("VideoTester Error: " + _outputString);
        } else {
            Debug.Log ("VideoTester success with " + name);
        }
        yield return null;
    }
}
