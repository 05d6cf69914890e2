/*
 * Entry point for loading feeds. The URL overload downloads the whole feed into memory with
 * WebClient. The stream overload parses it once to inspect the root element, rewinds, and hands a
 * new XmlTextReader to Rss20Reader for rss version 2.0 or to AtomReader for feed.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;

namespace SmartRss {
	/// <summary>
	/// decide RSS version
	/// </summary>
	public class Rss20Parser {
		/// <summary>
		/// parse RSS version and return object of class
		/// </summary>
		/// <param name="rssUrl"></param>
		/// <param name="pConfig"></param>
		/// <returns></returns>
		public static Rss20Channel Load(string rssUrl, SmartRssConfig pConfig) {
			try {
				WebClient client = new WebClient();
				client.UseDefaultCredentials = true;
				
				// A configured proxy is used without bypass for local addresses; otherwise the
				// system proxy is only logged, when smartrss reports GPRS started and connected.
				if (pConfig.Proxy != "") {
					WebProxy proxy = new WebProxy (pConfig.Proxy, false);
					client.Proxy = proxy;
				} else {
					if (smartrss.GPRSStart) {
						if (smartrss.Connected) {
							smartrss.AddDebugMsg("Get proxy from OS: '" + client.Proxy.GetProxy(new Uri(rssUrl)).ToString() + "'", pConfig);
						}
					}
				}

				byte[] rssByte = client.DownloadData(rssUrl);
				MemoryStream rssStream = new MemoryStream(rssByte);
			
				return Rss20Parser.Load(rssStream);
			} catch (Exception ex) {
				// Any failure is logged and rethrown as a plain Exception whose text holds the
				// message and stack trace, so callers cannot catch the specific RSS exception
				// types.
				smartrss.AddDebugMsg("exception=>MESSAGE:'" + ex.Message + "', SOURCE: '"+ ex.StackTrace + "'", pConfig);
				throw new Exception("error=>MESSAGE:'" + ex.Message + "', SOURCE: '"+ ex.StackTrace + "'");
			}

		}

		public static Rss20Channel Load(Stream rssStream) {
			Rss20Channel channel = new Rss20Channel();

			XmlDocument doc = (XmlDocument)Helper.Parse(rssStream, false);

			XmlElement elementRoot = doc.DocumentElement;

			if (elementRoot.Name == "rss") {
				// The stream must be seekable because it is read twice; the URL overload passes a
				// MemoryStream.
				rssStream.Seek(0, SeekOrigin.Begin);
				if (elementRoot.GetAttribute("version") == "2.0") {
					XmlTextReader reader = new XmlTextReader(rssStream);
					// A null XmlResolver stops the reader from resolving external resources, and
					// dropping whitespace nodes keeps layout text out of the element reads.
					reader.XmlResolver = null;
					reader.WhitespaceHandling = WhitespaceHandling.None;
					Rss20Reader feedReader = new Rss20Reader(reader);
					return feedReader.Read();
				} else {
					throw new RssInvalidVersionException("RSS version " 
						+ elementRoot.GetAttribute("version")+" isn't supported");
				}

			} else if (elementRoot.Name == "feed") {
				
				rssStream.Seek(0, SeekOrigin.Begin);
				XmlTextReader reader = new XmlTextReader(rssStream);
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				AtomReader feedReader = new AtomReader(reader);

				return feedReader.Read();
			} else {
				throw new RssInvalidFeedException("feed isn't valid RSS or Atom");
			}
		}

	}
}
