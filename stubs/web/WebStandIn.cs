/*
 * Stand-in for the web hosts the program names and cannot reach here (www.milara.com,
 * www.updates.example, rpc.bloglines.com). It is an HTTP proxy on 127.0.0.1 that answers every
 * request from the files under its sites folder, by host and path: set http_proxy to it. The
 * Bloglines host asks for Basic credentials, the user name and password given at start.
 * Usage: mono WebStandIn.exe [port] [sites folder] [user] [password]
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class WebStandIn
{
	private TcpListener _listener;
	private string _root;
	private string _credentials;

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		string root = args.Length > 1 ? args[1] : Path.Combine("stubs", Path.Combine("web", "sites"));
		string user = args.Length > 2 ? args[2] : "demo";
		string password = args.Length > 3 ? args[3] : "demo";
		new WebStandIn(port, root, user, password);
		Console.WriteLine("Web stand-in on http://127.0.0.1:" + port + "/ serving " + Path.GetFullPath(root));
		Thread.Sleep(Timeout.Infinite);
	}

	public WebStandIn(int port, string root, string user, string password)
	{
		_root = root;
		_credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
		_listener = new TcpListener(IPAddress.Loopback, port);
		_listener.Start();
		Thread thread = new Thread(new ThreadStart(AcceptLoop));
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		_listener.Stop();
	}

	private void AcceptLoop()
	{
		try
		{
			while (true)
			{
				TcpClient client = _listener.AcceptTcpClient();
				Thread thread = new Thread(new ParameterizedThreadStart(Serve));
				thread.IsBackground = true;
				thread.Start(client);
			}
		}
		catch (SocketException)
		{
			// Stop() ends the loop.
		}
	}

	private void Serve(object state)
	{
		TcpClient client = (TcpClient)state;
		try
		{
			NetworkStream stream = client.GetStream();
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			// Any request method, HEAD included, is answered with the file's bytes as body, where
			// an HTTP server sends no body in reply to HEAD.
			string[] request = reader.ReadLine().Split(' ');
			string host = null, authorization = null;
			long from = 0;
			string line;
			while ((line = reader.ReadLine()) != null && line != "")
			{
				int colon = line.IndexOf(':');
				string name = line.Substring(0, colon).Trim().ToLower();
				string value = line.Substring(colon + 1).Trim();
				if (name == "host") host = value;
				else if (name == "authorization") authorization = value;
				else if (name == "range" && value.StartsWith("bytes=")) from = long.Parse(value.Substring(6).TrimEnd('-'));
			}

			Uri uri = request[1].StartsWith("http") ? new Uri(request[1]) : new Uri("http://" + host + request[1]);
			if (uri.Host == "rpc.bloglines.com" && authorization != "Basic " + _credentials)
			{
				Respond(stream, "401 Unauthorized", "WWW-Authenticate: Basic realm=\"Bloglines\"\r\n", new byte[0]);
				return;
			}

			string file = Path.Combine(Path.Combine(_root, uri.Host), Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
			if (!File.Exists(file))
			{
				Respond(stream, "404 Not Found", "", new byte[0]);
				return;
			}
			byte[] data = File.ReadAllBytes(file);
			if (from > 0 && from < data.Length)
			{
				byte[] rest = new byte[data.Length - from];
				Array.Copy(data, from, rest, 0, rest.Length);
				Respond(stream, "206 Partial Content", "Content-Range: bytes " + from + "-" + (data.Length - 1) + "/" + data.Length + "\r\n", rest);
				return;
			}
			Respond(stream, "200 OK", "", data);
		}
		catch (Exception exc)
		{
			Console.Error.WriteLine("Web stand-in: " + exc.Message);
		}
		finally
		{
			client.Close();
		}
	}

	private static void Respond(NetworkStream stream, string status, string headers, byte[] body)
	{
		byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + headers +
			"Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(head, 0, head.Length);
		stream.Write(body, 0, body.Length);
		stream.Flush();
	}
}
