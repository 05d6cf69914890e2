using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SmartRssPPC.Tests
{
	/// <summary>
	/// A web server on 127.0.0.1 for one test: the web stand-in over a temporary sites folder.
	/// Files put for host 127.0.0.1 are served directly; files for other hosts are reached by
	/// using it as the proxy.
	/// </summary>
	sealed class TestWeb : IDisposable
	{
		public readonly string Root = Path.Combine(Path.GetTempPath(), "smartrss-web-" + Guid.NewGuid().ToString("N"));
		public readonly int Port;
		private WebStandIn _server;
		private IWebProxy _oldProxy;
		private bool _isProxy;

		public TestWeb()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			_server = new WebStandIn(Port, Root, "reader", "secret");
		}

		public string Url(string path)
		{
			return "http://127.0.0.1:" + Port + "/" + path;
		}

		public string Put(string path, string content)
		{
			PutHost("127.0.0.1", path, content);
			return Url(path);
		}

		public void PutHost(string host, string path, string content)
		{
			string file = Path.Combine(Path.Combine(Root, host), path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, content);
		}

		public void Remove(string path)
		{
			File.Delete(Path.Combine(Path.Combine(Root, "127.0.0.1"), path));
		}

		/// <summary>
		/// Sends every request of this process through the server, as http_proxy does.
		/// </summary>
		public void UseAsProxy()
		{
			_oldProxy = WebRequest.DefaultWebProxy;
			_isProxy = true;
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port);
		}

		public void Dispose()
		{
			if (_isProxy)
				WebRequest.DefaultWebProxy = _oldProxy;
			_server.Stop();
		}

		public static string Rss(string title, params string[] items)
		{
			return "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>" + title + "</title><link>http://127.0.0.1/</link>" +
				string.Join("", items) + "</channel></rss>";
		}

		public static string Item(string guid, DateTime pubDate, string enclosureUrl = null)
		{
			StringBuilder item = new StringBuilder("<item><title>" + guid + " title</title><guid>" + guid + "</guid>");
			item.Append("<pubDate>" + pubDate.ToString("R") + "</pubDate><description>text of " + guid + "</description>");
			if (enclosureUrl != null)
				item.Append("<enclosure url=\"" + enclosureUrl + "\" length=\"0\" type=\"audio/mpeg\" />");
			return item.Append("</item>").ToString();
		}

		public static string Opml(params string[] outlines)
		{
			return "<?xml version=\"1.0\"?><opml version=\"1.1\"><body>" + string.Join("", outlines) + "</body></opml>";
		}
	}
}
