/*
 * Reads an Atom feed into an Rss20Channel by advancing a forward-only XmlTextReader until the
 * closing feed tag. Each entry element goes to AtomEntryReader, which reads on from the same
 * position to that entry's end tag, so elements inside entries never reach this loop.
 */
using System;
using System.Xml;
using System.Web;

namespace SmartRss {
	public class AtomReader {
		private XmlTextReader _reader;

		public AtomReader(XmlTextReader reader) {
			_reader = reader;
		}

		public Rss20Channel Read() {
			Rss20Channel channel = new Rss20Channel();
			bool isAuthorEleExist = false;

			while (!_reader.EOF) {
				_reader.Read();

				if (_reader.Name == "feed" && _reader.NodeType == XmlNodeType.EndElement) break;

				if (_reader.NodeType == XmlNodeType.Element) {

					switch(_reader.LocalName) {
						case "title":
							if (channel.Title == "") {
								channel.Title = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
							}
							break;
						case "link":
							string rel = _reader.GetAttribute("rel");
							if (rel == "alternate") {
								channel.Link = HttpUtility.UrlDecode(_reader.GetAttribute("href"));
							}
							break;
						case "author":
							isAuthorEleExist = true;
							break;
						// A name is taken as the feed's author only right after an author element,
						// and the flag is then cleared so a later name is not taken.
						case "name":
							if (!isAuthorEleExist) break;
							channel.WebMaster = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
							isAuthorEleExist = false;
							break;
						case "modified":
							channel.LastBuildDate = Helper.ParseDateTime(_reader.ReadString());
							break;
						case "entry":
							AtomEntryReader entryReader = new AtomEntryReader(_reader);
							Rss20Item item = entryReader.Read();
							channel.Items.Add(item);
							break;
					}
				}
			}

			if (channel.Title == "") {
				channel.Title = channel.Link;
			}

			// MinValue means no modified date was read, so the current local time is stored and
			// NoLastBuildDate marks it as a substitute.
			if (channel.LastBuildDate == DateTime.MinValue) {
				channel.NoLastBuildDate = true;
				channel.LastBuildDate = DateTime.Now;
			}


			return channel;
		}
	}
}
