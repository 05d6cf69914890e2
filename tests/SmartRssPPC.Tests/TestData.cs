using System;
using System.IO;
using SmartRss;

namespace SmartRssPPC.Tests
{
	/// <summary>
	/// A config whose data folder is a new empty temporary folder.
	/// </summary>
	static class TestData
	{
		public static SmartRssConfig NewConfig()
		{
			string path = Path.Combine(Path.GetTempPath(), "smartrss-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			SmartRssConfig config = new SmartRssConfig();
			config.DataPath = path;
			SmartRssFile.MkDir(config.SubDataPath);
			SmartRssFile.MkDir(config.PodcastDataPath);
			return config;
		}

		public static Rss20Item Item(string guid, string description, DateTime pubDate)
		{
			Rss20Item item = new Rss20Item();
			item.Title = guid;
			item.Guid = guid;
			item.Description = description;
			item.PubDate = pubDate;
			item.NoPubDate = pubDate == DateTime.MinValue;
			return item;
		}
	}
}
