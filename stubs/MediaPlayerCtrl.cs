// Stand-in for the video player plug-in. Nothing is decoded: after Load and Play, on a later frame, a file
// that exists and starts as an MP4 ("ftyp" at byte 4) is ready and shows its first frame; any other file
// raises OnVideoError with a code that says whether it is missing or not a video.
using System.IO;
using System.Text;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_ERROR
	{
		MEDIA_ERROR_SYSTEM = int.MinValue,
		MEDIA_ERROR_NOT_FOUND = 1,
		MEDIA_ERROR_UNSUPPORTED = 2
	}

	public enum MEDIAPLAYER_STATE
	{
		NOT_READY,
		PLAYING,
		STOPPED,
		ERROR
	}

	public delegate void VideoReady();
	public delegate void VideoFirstFrameReady();
	public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

	public VideoReady OnReady;
	public VideoFirstFrameReady OnVideoFirstFrameReady;
	public VideoError OnVideoError;
	public GameObject[] m_TargetMaterial = new GameObject[1];

	string _file;
	bool _playRequested;
	int _playFrame;
	MEDIAPLAYER_STATE _state = MEDIAPLAYER_STATE.NOT_READY;

	public void Load(string path)
	{
		_file = path.StartsWith("file://") ? path.Substring("file://".Length) : Path.Combine(Application.streamingAssetsPath, path);
		_state = MEDIAPLAYER_STATE.NOT_READY;
	}

	public void Play()
	{
		_playRequested = true;
		_playFrame = Host.frameCount;
	}

	public void Stop()
	{
		_playRequested = false;
		_state = MEDIAPLAYER_STATE.STOPPED;
	}

	public void UnLoad()
	{
		_file = null;
		_playRequested = false;
		_state = MEDIAPLAYER_STATE.NOT_READY;
	}

	public void SetVolume(float volume)
	{
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return _state;
	}

	void Update()
	{
		if (!_playRequested || _file == null || _playFrame == Host.frameCount)
		{
			return;
		}
		_playRequested = false;
		if (!File.Exists(_file) || !IsMp4(_file))
		{
			_state = MEDIAPLAYER_STATE.ERROR;
			if (OnVideoError != null)
			{
				OnVideoError(File.Exists(_file) ? MEDIAPLAYER_ERROR.MEDIA_ERROR_UNSUPPORTED : MEDIAPLAYER_ERROR.MEDIA_ERROR_NOT_FOUND, MEDIAPLAYER_ERROR.MEDIA_ERROR_SYSTEM);
			}
			return;
		}
		_state = MEDIAPLAYER_STATE.PLAYING;
		if (OnReady != null)
		{
			OnReady();
		}
		if (OnVideoFirstFrameReady != null)
		{
			OnVideoFirstFrameReady();
		}
	}

	static bool IsMp4(string path)
	{
		byte[] head = new byte[8];
		using (FileStream stream = File.OpenRead(path))
		{
			return stream.Read(head, 0, 8) == 8 && Encoding.ASCII.GetString(head, 4, 4) == "ftyp";
		}
	}
}
