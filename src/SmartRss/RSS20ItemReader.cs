/*
 * Reads one RSS item from a shared XmlTextReader that is positioned inside an item element. It
 * advances node by node until the item's end tag or the end of the stream. Each recognized child
 * element's text is decoded and stored in an Rss20Item, and other elements are skipped. Afterward,
 * an empty title is built from the description, and an empty guid is copied from the title. The
 * reader is left on the item's end tag, so the caller continues from there.
 */
using System;
using System.Xml;
using System.Web;

namespace SmartRss
{
	/// <summary>
	/// Reads a single RSS 2.0 item.
	/// </summary>
	public class Rss20ItemReader
	{
		XmlTextReader _reader;
	
		public Rss20ItemReader(XmlTextReader reader)
		{
			_reader = reader;
		}

		/// <summary>
		/// Returns an Rss20Item object
		/// </summary>
		/// <returns></returns>
		public Rss20Item Read()
		{
			Rss20Item item = new Rss20Item();
			try 
			{
				while(!(_reader.EOF))
				{
					// The reader advances before any check, so the first node examined is the one
					// after its starting position.
					_reader.Read();
					if(_reader.LocalName == "item"
                    && _reader.NodeType == XmlNodeType.EndElement)
						break;
					if(_reader.NodeType != XmlNodeType.Element)
						continue;
					switch(_reader.LocalName)
					{
						case "title":
							// ReadString returns the element's text and moves the reader to its
							// end tag; the title is then trimmed, HTML-decoded and cleaned.
							item.Title = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
							break;
						case "link":
							item.Link = Helper.DecodeStoredUrl(_reader.ReadString().Trim());
							break;
						case "description": //may contain HTML, so don't remove spaces
							item.Description = HttpUtility.HtmlDecode(_reader.ReadString());
							break;
						case "isRead":
							// bool.Parse accepts only "true" or "false" in any case, with
							// surrounding whitespace allowed. Any other text throws
							// FormatException out of Read.
							item.IsRead = bool.Parse(_reader.ReadString());
							break;
						case "author":
						case "creator":
							item.Author = Helper.CleanupString(HttpUtility.HtmlDecode(_reader.ReadString().Trim()));
							break;
						case "guid":
							item.Guid = HttpUtility.UrlDecode(_reader.ReadString().Trim());
							break;
						case "pubDate":
						case "date":		//dc:date
							// Either element sets the date and clears NoPubDate; if both appear,
							// the later one wins.
							item.PubDate = Helper.ParseDateTime(_reader.ReadString());
							item.NoPubDate = false;
							break;
						case "encoded":	//content:encoded
							// Only the content-prefixed form is used, and it replaces any
							// description read earlier.
							if (_reader.Prefix != "content")
								break;
							item.Description = HttpUtility.HtmlDecode(_reader.ReadString());
							break;
						case "desFileName":
							item.DesFileName = _reader.ReadString();
							break;
						case "enclosure":
							if(_reader.AttributeCount < 1)
								break;
                        
							string url = _reader.GetAttribute("url");
							if(url == null) break;
                        
							// A match past position 0, in either case, means the address was
							// percent-encoded as a whole, so it is decoded once.
							if(url.IndexOf("%3A%2F%2F", StringComparison.OrdinalIgnoreCase) > 0) //for Blogger
								url = HttpUtility.UrlDecode( url );

							string type =  _reader.GetAttribute("type") != null? _reader.GetAttribute("type") : "unKnown";
						
							// Because of this default, lengthText is never null here, and an empty
							// attribute is treated as zero.
							string lengthText = _reader.GetAttribute("length") != null ? _reader.GetAttribute("length") : "0";
							if (lengthText == null) break;
							if (lengthText == "") lengthText = "0";
							long length = 0;
							// Length text that cannot be parsed becomes 0 instead of failing the
							// item.
							try { length = long.Parse(lengthText); }
							catch
							{ 
								length = 0; // pour ne pas etre bloque !
							}
							if (length < 0)	length = 0; 
							// Negative values and 1 both become 0; for example, "-5" becomes 0,
							// "1" becomes 0, and "2048" is kept.
							if (length == 1) length = 0;
						
							item.Enclosure = new Enclosure(url, type, length); 
							break;
					}                
				}
				// A missing title is taken from the description. For example, a 30-character
				// description gives its first 22 characters plus "...", 25 characters in all; a
				// description of 22 characters or fewer is used whole.
				if(item.Title == "")
				{
					if(item.Description.Length > 22)
						item.Title = item.Description.Substring(0, 22) + "...";
					else
						item.Title = item.Description;
				}
				// The guid falls back to the title, which may itself have come from the
				// description.
				if (item.Guid == "")
					item.Guid = item.Title;
				return item;
			}
			catch
			{
				// The exception is rethrown unchanged, so its original stack trace reaches the
				// caller.
				throw;
			}
		}
	}
}
