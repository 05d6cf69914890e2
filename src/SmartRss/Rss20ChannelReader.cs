using System;
using System.Xml;
using System.Web;
namespace SmartRss
{
	/// <summary>
	/// read Rss20Channel from XmlTextReader
	/// </summary>
	public class Rss20ChannelReader
	{
		private XmlTextReader _reader;
		public Rss20ChannelReader(XmlTextReader reader)
		{			
			_reader = reader;     
		}

		/// <summary>
		/// pointer in Item indicates where the reader point
		/// after this function called.
		/// </summary>
		/// <returns>rss20channel</returns>
		public Rss20Channel Read()
		{			
			// Items are kept newest first only loosely: a dated item goes to the front only if it
			// is newer than the current first item, otherwise it is appended; undated items are
			// always appended.
			Rss20Channel channel = new Rss20Channel();
			// Reads until the closing channel tag, so the reader is left on that end tag, or at
			// end of file if the tag is missing.
			while(!_reader.EOF)
			{
				_reader.Read();
				if(_reader.Name == "channel" && _reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				if(_reader.NodeType == XmlNodeType.Element)
				{
					switch (_reader.LocalName)
					{
						case "title":
							// Only the first title is kept, since item titles are read by the item
							// reader and a later nested title must not overwrite the channel's.
							if(channel.Title == "")
							{
								channel.Title = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
							}							
							break;
						case "link":
							// A feed's own link is kept as it is, so an encoded "&" (%26) in a
							// parameter stays encoded; only a stored link, encoded as a whole, is
							// decoded.
							channel.Link = Helper.DecodeStoredUrl(_reader.ReadString().Trim());
							break;
						case "webMaster":
						case "creator":
							channel.WebMaster = HttpUtility.HtmlDecode(_reader.ReadString().Trim());
							break;
						case "lastBuildDate":
						case "date":
							channel.LastBuildDate = Helper.ParseDateTime(_reader.ReadString());
							break;
						case "item":
							Rss20ItemReader itemReader = new Rss20ItemReader (_reader);
							Rss20Item item = itemReader.Read();
							if(channel.Items.Count==0 || item.NoPubDate)
							{
								channel.Items.Add(item);
							}
							else if(item.PubDate > channel.Items[0].PubDate)
							{
								channel.Items.InsertAt(0,item);
							}
							else
							{
								channel.Items.Add(item);
							}
							break;
						case "channelUrl":
							channel.ChannelUrl = HttpUtility.UrlDecode(_reader.ReadString());
							break;					
						default :
							break;
					}
				}
			}
			// An untitled channel shows its link instead, so the title is never empty unless the
			// link is empty too.
			if(channel.Title == "")
			{
				channel.Title = channel.Link;
			}
			// A missing or unparsable date is stored as now and flagged, so callers can tell it
			// apart from a real build date.
			if(channel.LastBuildDate == DateTime.MinValue)
			{
				channel.NoLastBuildDate = true;
				channel.LastBuildDate = DateTime.Now;
			}
			return channel;
		}
	}
}
