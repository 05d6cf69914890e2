/*
 * Reads one Atom entry into an Rss20Item, continuing on the feed's shared XmlTextReader until the
 * entry's end tag, so AtomReader resumes after the entry.
 */
using System;
using System.Xml;
using System.Web;

namespace SmartRss {
	public class AtomEntryReader {
		private XmlTextReader _reader;

		public AtomEntryReader(XmlTextReader reader) {
			_reader = reader;
		}

		public Rss20Item Read() {
			Rss20Item item = new Rss20Item();
			bool isAuthorEleExist = false;


			while (_reader.Read()) {
				if (_reader.Name == "entry" && _reader.NodeType == XmlNodeType.EndElement) break;

				if (_reader.NodeType == XmlNodeType.Element) {
					switch(_reader.LocalName) {
					case "title":
						item.Title = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
						break;
					case "link":
						string rel = _reader.GetAttribute("rel");
						if (rel == "alternate") {
							item.Link = HttpUtility.UrlDecode(_reader.GetAttribute("href"));
						}
						break;
					// content and summary both fill Description without decoding, so whichever
					// comes later in the entry wins.
					case "content":
						item.Description = _reader.ReadString();
						break;
					case "summary":
						item.Description = _reader.ReadString();
						break;
					case "author":
						isAuthorEleExist = true;
						break;
					// A name is taken as the author only after an author element, and the flag is
					// cleared after use.
					case "name":
						if (!isAuthorEleExist) break;
						item.Author = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
						isAuthorEleExist = false;
						break;
					// issued and modified both set PubDate, so the later one in document order
					// wins.
					case "issued":
						item.PubDate = Helper.ParseDateTime(_reader.ReadString());
						break;
					case "modified":
						item.PubDate = Helper.ParseDateTime(_reader.ReadString());
						break;
					}
				}
			}

			if (item.PubDate == DateTime.MinValue) {
				item.NoPubDate = true;
			}

			return item;
		}
	}
}
