/*
 * Reads the channel links of an OPML list: every outline with an xmlUrl, titled by its title
 * attribute (else its text) and filed under its category attribute. An http address is
 * downloaded; anything else is read as a file.
 */
using System.IO;
using System.Net;
using System.Xml;

namespace SmartRss
{
	public class OpmlReader
	{
		private string _source;

		public OpmlReader(string addressOrFile)
		{
			_source = addressOrFile;
		}

		public ChannelLinkCollection Read()
		{
			ChannelLinkCollection links = new ChannelLinkCollection();
			XmlTextReader reader;
			if (_source.ToLower().StartsWith("http"))
				reader = new XmlTextReader(new MemoryStream(new WebClient().DownloadData(_source)));
			else
				reader = new XmlTextReader(_source);
			reader.XmlResolver = null;
			try
			{
				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "outline")
						continue;
					string url = reader.GetAttribute("xmlUrl");
					if (url == null || url == "")
						continue;

					ChannelLink link = new ChannelLink();
					link.ChannelUrl = url;
					link.Title = reader.GetAttribute("title");
					if (link.Title == null)
						link.Title = reader.GetAttribute("text");
					if (link.Title == null)
						link.Title = url;
					link.Category = reader.GetAttribute("category");
					links.Add(link);
				}
			}
			finally
			{
				reader.Close();
			}
			return links;
		}
	}
}
