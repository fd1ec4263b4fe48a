using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// The download queue on the scene object "DownloadManager": each url is fetched on a background thread
/// into its path, and OnComplete is raised on the main thread once the file is whole.
/// </summary>
public class DownloadManager : MonoBehaviour
{
	public enum DOWNLOAD_STATUS
	{
		NOT_IN_QUEUE,
		RUNNING,
		FAILED
	}

	public delegate void CompleteDelegate(string url, string path);
	public event CompleteDelegate OnComplete;

	class Transfer
	{
		public string path;
		public long received;
		public long length = -1;
		public bool failed;
		public bool finished;
		public Task task;
		public CancellationTokenSource cancel = new CancellationTokenSource();
	}

	Dictionary<string, Transfer> _queue = new Dictionary<string, Transfer>();
	List<Task> _stopped = new List<Task>();			// cancelled transfers that may still hold their file

	public void StartDownload(string url, string path, string title)
	{
		Debug.Log("StartDownload " + title + ": " + url + " to " + path);

		Transfer transfer = new Transfer();
		transfer.path = path;
		transfer.task = Task.Run(() => Fetch(url, transfer));
		lock (_queue)
		{
			_queue[url] = transfer;
		}
	}

	async Task Fetch(string url, Transfer transfer)
	{
		try
		{
			using (HttpClient client = new HttpClient())
			using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, transfer.cancel.Token))
			{
				response.EnsureSuccessStatusCode();
				transfer.length = response.Content.Headers.ContentLength ?? -1;
				using (Stream input = await response.Content.ReadAsStreamAsync(transfer.cancel.Token))
				using (FileStream output = File.Create(transfer.path))
				{
					byte[] buffer = new byte[81920];
					int read;
					while ((read = await input.ReadAsync(buffer, 0, buffer.Length, transfer.cancel.Token)) > 0)
					{
						output.Write(buffer, 0, read);
						transfer.received += read;
					}
				}
			}
			transfer.finished = true;
		}
		catch (System.Exception e)
		{
			Debug.Log("Download failed: " + url + " " + e.Message);
			transfer.failed = true;
		}
	}

	void Update()
	{
		List<KeyValuePair<string, Transfer>> done = new List<KeyValuePair<string, Transfer>>();
		lock (_queue)
		{
			foreach (KeyValuePair<string, Transfer> entry in _queue)
			{
				if (entry.Value.finished)
				{
					done.Add(entry);
				}
			}
			foreach (KeyValuePair<string, Transfer> entry in done)
			{
				_queue.Remove(entry.Key);
			}
		}

		foreach (KeyValuePair<string, Transfer> entry in done)
		{
			if (OnComplete != null)
			{
				OnComplete(entry.Key, entry.Value.path);
			}
		}
	}

	public float GetProgress(string url)
	{
		Transfer transfer;
		lock (_queue)
		{
			if (!_queue.TryGetValue(url, out transfer) || transfer.length <= 0)
			{
				return 0f;
			}
		}
		return transfer.received / (float)transfer.length;
	}

	public DOWNLOAD_STATUS GetStatus(string url)
	{
		Transfer transfer;
		lock (_queue)
		{
			if (!_queue.TryGetValue(url, out transfer))
			{
				return DOWNLOAD_STATUS.NOT_IN_QUEUE;
			}
		}
		return transfer.failed ? DOWNLOAD_STATUS.FAILED : DOWNLOAD_STATUS.RUNNING;
	}

	// True when the url was queued; its transfer is cancelled and leaves the queue
	public bool StopDownload(string url)
	{
		Transfer transfer;
		lock (_queue)
		{
			if (!_queue.TryGetValue(url, out transfer))
			{
				return false;
			}
			_queue.Remove(url);
		}
		transfer.cancel.Cancel();
		lock (_stopped)
		{
			_stopped.Add(transfer.task);
		}
		return true;
	}

	// True while any transfer still holds its file open
	public bool IsDownloading()
	{
		lock (_queue)
		{
			foreach (Transfer transfer in _queue.Values)
			{
				if (!transfer.task.IsCompleted)
				{
					return true;
				}
			}
		}
		lock (_stopped)
		{
			_stopped.RemoveAll(task => task.IsCompleted);
			return _stopped.Count > 0;
		}
	}

	public long GetAvailableSpace()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace;
	}

	public bool TestSpace(long bytes)
	{
		long free = GetAvailableSpace();
		Debug.Log("Free space: " + free / 1000000 + "MB, " + bytes / 1000000 + "MB wanted");
		return bytes <= free;
	}
}
