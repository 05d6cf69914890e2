/*
 * Reads one RSS 2.0 item into an Rss20Item, continuing on the channel's shared XmlTextReader until
 * the item's closing tag. Afterwards it fills in defaults: NoPubDate when no date was read, a Guid
 * from Helper.GetMD5 of the link when none was given, and a Helper.GetEnclosure lookup when no
 * enclosure element appeared.
 */
using System;
using System.Xml;

namespace SmartRss {
	public class Rss20ItemReader {
		private XmlTextReader _reader;

		public Rss20ItemReader(XmlTextReader reader) {
			_reader = reader;
		}

		public Rss20Item Read() {
			Rss20Item item = new Rss20Item();

			// Set by any enclosure element, even when an earlier one already filled Enclosure; it
			// suppresses the fallback lookup below.
			bool enco = false;
			// MIME types accepted from an img element's type attribute; images of any other type
			// are ignored.
			string[] imgAry = new string[8]{"image/bmp", "image/jpeg", "image/pjpeg", "image/tiff", "image/gif", "image/png", "image/ico", "image/icon"};

			while (_reader.Read()) {
				if (_reader.Name == "item" && _reader.NodeType == XmlNodeType.EndElement) break;

				if (_reader.NodeType == XmlNodeType.Element) {
					switch(_reader.LocalName) {
						case "title":
							item.Title = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
							break;
						case "link":
							item.Link = HttpUtility.UrlDecode(_reader.ReadString());
							break;
						case "description":
							item.Description = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
							break;
						case "author":
							item.Author = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
							break;
						case "category":
							item.CategoryCollection.Add(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
							break;
						case "comments":
							item.Comments = _reader.ReadString();
							break;
						case "guid":
							item.Guid = _reader.ReadString();
							break;
						case "pubDate":
							item.PubDate = Helper.ParseDateTime(_reader.ReadString());
							break;
						case "source":
							item.Source = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
							break;
						case "enclosure":
							// Only the first enclosure is kept. A missing type becomes "" and a
							// missing length becomes 0, while a non-numeric length makes
							// Convert.ToInt64 throw out of Read.
							if (item.Enclosure == null) {
								item.Enclosure = new Enclosure(
									_reader.GetAttribute("url"), 
									(_reader.GetAttribute("type") == null) ? "" : _reader.GetAttribute("type"), 
									(_reader.GetAttribute("length") == null) ? 0 : Convert.ToInt64(_reader.GetAttribute("length")));
							}
							enco = true;
							break;
						case "content:encoded":
							item.EncodedContent = _reader.ReadString();
							break;
						case "img":
							for (int i = 0; i < imgAry.Length; i++) {
								if (_reader.GetAttribute("type") != imgAry[i]) continue;
								// An image fills Enclosure only when nothing has yet, and it
								// leaves enco unset.
								if (item.Enclosure == null) {
									item.Enclosure = new Enclosure(
										_reader.GetAttribute("src"), 
										(_reader.GetAttribute("type") == null) ? "" : _reader.GetAttribute("type"), 
										(_reader.GetAttribute("length") == null) ? 0 : Convert.ToInt64(_reader.GetAttribute("length")));
								}

								break;
							}
							break;
					}
				}
			}

			if (item.PubDate == DateTime.MinValue) {
				item.NoPubDate = true;
			}

			if (item.Guid == "") {
				item.Guid = Helper.GetMD5(item.Link);
			}

			// EncodedContent falls back to Description, so both branches run the same lookup
			// whenever either text is non-empty.
			if (!enco) {
				if (item.EncodedContent != "") {
					Helper.GetEnclosure(item);
				} else if (item.Description != "") {
					Helper.GetEnclosure(item);
				}
			}


			return item;
		}
	}
}
