// Stand-in for the app's content server: serves a folder over HTTP on 127.0.0.1. It answers proxy-form
// requests (GET http://content.example/v1/world/file) and plain ones by the URL's path under the folder,
// and 404 for a missing file, so that http_proxy=http://127.0.0.1:PORT points the scripts' content host here.
// A rate in bytes a second, where given, paces each answer as a slow network would.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class ContentServer
{
	readonly string _folder;
	readonly TcpListener _listener;
	readonly int _bytesPerSecond;

	public ContentServer(string folder, int port, int bytesPerSecond = 0)
	{
		_folder = Path.GetFullPath(folder);
		_bytesPerSecond = bytesPerSecond;
		_listener = new TcpListener(IPAddress.Loopback, port);
	}

	public int Port
	{
		get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
	}

	public void Start()
	{
		_listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				TcpClient client = await _listener.AcceptTcpClientAsync();
				// a thread of its own, as pacing sleeps and must not hold the pool the downloads' reads wait on
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		});
	}

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? "").Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine()))
			{
			}
			string target = request.Length > 1 ? request[1] : "/";
			string path = Uri.UnescapeDataString(Uri.TryCreate(target, UriKind.Absolute, out Uri url) ? url.AbsolutePath : target.Split('?')[0]);
			string file = Path.GetFullPath(Path.Combine(_folder, path.TrimStart('/')));
			bool found = request[0] == "GET" && file.StartsWith(_folder + Path.DirectorySeparatorChar) && File.Exists(file);
			byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("Not found");
			string head = (found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length
				+ "\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n";
			Console.WriteLine(request[0] + " " + target + " " + (found ? 200 : 404));
			try
			{
				stream.Write(Encoding.ASCII.GetBytes(head));
				int chunk = _bytesPerSecond > 0 ? Math.Max(1, _bytesPerSecond / 20) : body.Length;
				for (int sent = 0; sent < body.Length; sent += chunk)
				{
					stream.Write(body, sent, Math.Min(chunk, body.Length - sent));
					if (_bytesPerSecond > 0)
					{
						Thread.Sleep(50);
					}
				}
			}
			catch (IOException)
			{
				// the client stopped reading, as a cancelled download does
			}
		}
	}

	public static void Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.WriteLine("usage: ContentServer <folder> <port> [bytes per second]");
			return;
		}
		ContentServer server = new ContentServer(args[0], int.Parse(args[1]), args.Length > 2 ? int.Parse(args[2]) : 0);
		server.Start();
		Console.WriteLine("Serving " + args[0] + " on http://127.0.0.1:" + server.Port + "/");
		Task.Delay(-1).Wait();
	}
}
