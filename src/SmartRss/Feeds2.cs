/*
 * The subscription list: one ChannelLink per channel, kept in config.DataFilePathAndName as
 * channelLink elements. Categories are worked out from the links each time they are asked for, so
 * a reassignment shows at once. RetrieveChannel downloads one channel, merges its items into the
 * stored ones and saves them, queuing new podcasts when they download automatically; RetrieveFeeds
 * and the schedule timer both go through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using SmartRss.PodCast;

namespace SmartRss
{
	public class Feeds2
	{
		private SmartRssConfig _config;
		private ShowManager _showManager;
		private ChannelLinkCollection _items = new ChannelLinkCollection();
		private string _preFetchedHtml = "";

		public Feeds2(SmartRssConfig config, ShowManager showManager)
		{
			_config = config;
			_showManager = showManager;
		}

		public ChannelLinkCollection Items
		{
			get { return _items; }
		}

		public ChannelLink this[int index]
		{
			get { return _items[index]; }
		}

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// One category per distinct link category, in the order the links name them.
		/// </summary>
		public List<Category> Categories
		{
			get
			{
				List<Category> categories = new List<Category>();
				Hashtable found = new Hashtable();
				for (int i = 0; i < _items.Count; i++)
				{
					ChannelLink link = _items[i];
					Category cat = (Category)found[link.Category];
					if (cat == null)
					{
						cat = new Category(link.Category);
						found.Add(link.Category, cat);
						categories.Add(cat);
					}
					cat.ChannelCount++;
					cat.TotalItemCount += link.TotalItemCount;
					cat.NewItemCount += link.NewItemCount;
				}
				return categories;
			}
		}

		public int NewItemCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < _items.Count; i++)
				{
					count += _items[i].NewItemCount;
				}
				return count;
			}
		}

		/// <summary>
		/// The HTML of the items the last retrieval added, for the pre-fetch browser; empty unless
		/// images are pre-fetched.
		/// </summary>
		public string PreFetchedHtml
		{
			get { return _preFetchedHtml; }
			set { _preFetchedHtml = value; }
		}

		public int FindIndex(ChannelLink link)
		{
			return _items.List.IndexOf(link);
		}

		public void FromFile()
		{
			_items.Clear();
			if (!File.Exists(_config.DataFilePathAndName))
				return;

			XmlTextReader reader = new XmlTextReader(_config.DataFilePathAndName);
			reader.XmlResolver = null;
			try
			{
				ChannelLink link = null;
				while (reader.Read())
				{
					if (reader.NodeType != XmlNodeType.Element)
						continue;
					switch (reader.LocalName)
					{
						case "channelLink":
							link = new ChannelLink();
							_items.Add(link);
							break;
						case "title":
							link.Title = HttpUtility.HtmlDecode(reader.ReadString());
							break;
						case "channelFileName":
							link.ChannelFileName = reader.ReadString();
							break;
						case "channelUrl":
							link.ChannelUrl = HttpUtility.UrlDecode(reader.ReadString());
							break;
						case "category":
							link.Category = reader.ReadString();
							break;
						case "newItemCount":
							link.NewItemCount = int.Parse(reader.ReadString());
							break;
						case "totalItemCount":
							link.TotalItemCount = int.Parse(reader.ReadString());
							break;
						case "podcastShowCount":
							link.PodcastShowCount = int.Parse(reader.ReadString());
							break;
					}
				}
			}
			finally
			{
				reader.Close();
			}
		}

		public void ToFile()
		{
			StreamWriter writer = new StreamWriter(_config.DataFilePathAndName, false, Encoding.UTF8);
			writer.Write("<?xml version=\"1.0\" ?><channelLinks>");
			for (int i = 0; i < _items.Count; i++)
			{
				writer.Write(Helper.ChannelLinkToXmlString(_items[i]));
			}
			writer.Write("</channelLinks>");
			writer.Close();
		}

		public void ToOpmlFile()
		{
			StreamWriter writer = new StreamWriter(_config.DataPath + "\\SmartRss.opml", false, Encoding.UTF8);
			writer.Write("<?xml version=\"1.0\" encoding=\"utf-8\" ?><opml version=\"1.1\"><head><title>" +
				Helper.GetProductName() + "</title></head><body>");
			for (int i = 0; i < _items.Count; i++)
			{
				writer.Write(Helper.ChannelLinkToOpmlString(_items[i]));
			}
			writer.Write("</body></opml>");
			writer.Close();
		}

		/// <summary>
		/// Drops the link with its channel file, its item folder and the podcast files of its items.
		/// </summary>
		public void RemoveChannelLink(ChannelLink link)
		{
			_items.List.Remove(link);
			if (link.ChannelFileName == "")
				return;

			Rss20Channel channel = SmartRssFile.FileToChannel(link.ChannelFileName, _config);
			for (int i = 0; i < channel.Items.Count; i++)
			{
				_showManager.DeleteItemData(channel.Items[i]);
			}
			string path = _config.SubDataPath + "\\" + link.ChannelFileName;
			if (File.Exists(path + ".chn"))
				File.Delete(path + ".chn");
			if (Directory.Exists(path))
				Directory.Delete(path, true);
		}

		/// <summary>
		/// Cuts every stored channel to MaxItemsPerChannel; true when one changed.
		/// </summary>
		public bool TruncateList()
		{
			bool changed = false;
			for (int i = 0; i < _items.Count; i++)
			{
				ChannelLink link = _items[i];
				Rss20Channel channel = SmartRssFile.FileToChannel(link.ChannelFileName, _config);
				if (CutChannel(channel))
				{
					SmartRssFile.ChannelToFile(channel, link.ChannelFileName, _config);
					SetCounts(link, channel);
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// Retrieves one channel quietly; false when it failed or brought nothing new.
		/// </summary>
		public bool SilentRetrieveChannel(int index)
		{
			try
			{
				return RetrieveChannel(this[index]);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Downloads the link's channel, merges its items into the stored channel, keeps at most
		/// MaxItemsPerChannel of them and saves it. True when an item was added or replaced. A
		/// failed download or parse throws before anything is stored.
		/// </summary>
		public bool RetrieveChannel(ChannelLink link)
		{
			Rss20Channel downloaded;
			XmlTextReader reader = new XmlTextReader(new MemoryStream(new WebClient().DownloadData(link.ChannelUrl)));
			reader.XmlResolver = null;
			try
			{
				downloaded = new Rss20ChannelReader(reader).Read();
			}
			finally
			{
				reader.Close();
			}

			Rss20Channel channel = SmartRssFile.FileToChannel(link.ChannelFileName, _config);
			ArrayList added = new ArrayList();
			// Undated items go to the top, so they are merged last first to keep the feed's order.
			for (int i = downloaded.Items.Count - 1; i >= 0; i--)
			{
				if (channel.Items.Insert(downloaded.Items[i], _config) == 1)
					added.Add(downloaded.Items[i]);
			}
			CutChannel(channel);
			// An old item the cut drops again is nothing new.
			for (int i = added.Count - 1; i >= 0; i--)
			{
				if (channel.Items.FindIndexByGuid(((Rss20Item)added[i]).Guid) == -1)
					added.RemoveAt(i);
			}

			channel.ChannelUrl = link.ChannelUrl;
			channel.Title = downloaded.Title;
			string fileName = (link.ChannelFileName == "") ? null : link.ChannelFileName;
			link.ChannelFileName = SmartRssFile.ChannelToFile(channel, fileName, _config);
			link.Title = channel.Title;
			SetCounts(link, channel);
			// With automatic downloads on, the new items' podcasts are queued as the Download
			// podcast menu queues them.
			for (int i = 0; i < added.Count && _config.AutoDownloadPoadcasts; i++)
			{
				if (_showManager.CanShowBeDownloaded(ShowManager.CreateNewShowFromRssItem((Rss20Item)added[i])))
					_showManager.AddShowToDownloadListFromRssItem((Rss20Item)added[i]);
			}

			StringBuilder html = new StringBuilder();
			if (_config.PreFetchImages)
			{
				for (int i = 0; i < added.Count; i++)
				{
					html.Append(Helper.Rss20ItemToHtmlString((Rss20Item)added[i], channel.Title, channel.LastBuildDate, _config));
				}
			}
			_preFetchedHtml = html.ToString();
			return added.Count > 0;
		}

		/// <summary>
		/// Drops the oldest items past MaxItemsPerChannel, with their podcast files.
		/// </summary>
		private bool CutChannel(Rss20Channel channel)
		{
			int max = _config.MaxItemsPerChannel;
			if (channel.Items.Count <= max)
				return false;

			for (int i = max; i < channel.Items.Count; i++)
			{
				_showManager.DeleteItemData(channel.Items[i]);
			}
			channel.Items.RemoveRange(max, channel.Items.Count - max, _config);
			return true;
		}

		private void SetCounts(ChannelLink link, Rss20Channel channel)
		{
			link.NewItemCount = channel.NewItemCount;
			link.TotalItemCount = channel.Items.Count;
			link.PodcastShowCount = channel.PodcastShowCount;
		}
	}
}
