// Stand-in for the game engine (Unity 5): WWW fetches http(s) through HttpClient (which honours http_proxy)
// and file:// from the disk, on a background task; a coroutine that yields it waits until it is done.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error = "";

		public WWW(string url)
		{
			_task = Task.Run(() => Fetch(url));
		}

		async Task Fetch(string url)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					_bytes = File.ReadAllBytes(url.Substring("file://".Length));
					return;
				}
				using (HttpClient client = new HttpClient())
				using (HttpResponseMessage response = await client.GetAsync(url, _cancel.Token))
				{
					if (!response.IsSuccessStatusCode)
					{
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					_bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
				}
			}
			catch (Exception e)
			{
				_error = e.Message;
			}
		}

		public bool isDone
		{
			get { return _task.IsCompleted; }
		}

		/// <summary>Empty on success, else the HTTP status or the failure.</summary>
		public string error
		{
			get { return isDone ? _error : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? _bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			texture.LoadImage(bytes);
		}

		public void Dispose()
		{
			_cancel.Cancel();
		}
	}
}
