/*
 * Reads an RSS 2.0 document into an Rss20Channel using a forward-only XmlTextReader. Read scans to
 * the channel element, and ReadChannel copies channel fields until the closing channel tag. Each
 * item element goes to Rss20ItemReader, which consumes the same reader up to that item's end tag.
 * Because of that, item titles and links never overwrite the channel's fields.
 */
using System;
using System.Xml;

namespace SmartRss {
	/// <summary>
	/// Reads a RSS 2.0 feed
	/// </summary>
	public class Rss20Reader {
		private XmlTextReader _reader;

		public Rss20Reader(XmlTextReader reader) {
			_reader = reader;
		}

		public Rss20Channel Read() {
			Rss20Channel channel = new Rss20Channel();

			while (!_reader.EOF) {
				_reader.Read();

				// Stops at the closing rss tag; the EOF test ends the loop when the document ends
				// first.
				if (_reader.Name == "rss" && _reader.NodeType == XmlNodeType.EndElement) break;

				if (_reader.NodeType == XmlNodeType.Element) {
					switch(_reader.LocalName) {
					case "channel":
						this.ReadChannel(channel);
						break;
					}
				}
			}
			return channel;
		}

		private void ReadChannel(Rss20Channel pChannel) {
			while(this._reader.Read()){
				if (this._reader.Name == "channel" && this._reader.NodeType == XmlNodeType.EndElement) break;			

				if (_reader.NodeType == XmlNodeType.Element) {
					switch(_reader.LocalName) {
					case "title":
						pChannel.Title = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
						break;
					case "link":
						// The link text is URL-decoded but, unlike most fields, not trimmed.
						pChannel.Link = HttpUtility.UrlDecode(_reader.ReadString());
						break;
					case "description":
						pChannel.Description = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
						break;
					case "language":
						pChannel.Language = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
						break;
					case "copyright":
						pChannel.Copyright = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
						break;
					case "managingEditor":
						pChannel.ManagingEditor = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
						break;
					case "webMaster":
						pChannel.WebMaster = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
						break;
					case "pubDate":
						pChannel.PubDate = Helper.ParseDateTime(_reader.ReadString());
						break;
					case "lastBuildDate":
						pChannel.LastBuildDate = Helper.ParseDateTime(_reader.ReadString());
						break;
					case "generator":
						pChannel.Generator = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
						break;
					case "docs":
						pChannel.Docs = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
						break;
					case "ttl":
						pChannel.TimeToLive = Helper.ParseTimeSpan(_reader.ReadString());
						break;
					case "item":
						Rss20ItemReader itemReader = new Rss20ItemReader(_reader);
						Rss20Item item = itemReader.Read();
						if (item != null) {
							pChannel.Items.Add(item);
						}
						break;
					}
				}
			}// end while

			// MinValue means no lastBuildDate was read, so the current time converted to UTC is
			// stored and NoLastBuildDate marks it as a substitute.
			if (pChannel.LastBuildDate == DateTime.MinValue) {
				pChannel.NoLastBuildDate = true;
				pChannel.LastBuildDate = DateTime.Now.ToUniversalTime();
			}
		}
	}
}
