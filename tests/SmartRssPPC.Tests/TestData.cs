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

		/// <summary>
		/// Lets the next podcast download take the current show manager, as in a new run of the
		/// program: a download keeps the first manager it meets for all later ones.
		/// </summary>
		public static void NewShowManagerRun()
		{
			typeof(SmartRss.PodCast.ShowManager.ShowFetcher)
				.GetField("_showManager", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
				.SetValue(null, null);
		}

		/// <summary>
		/// Stops the manager's watcher and waits until it has ended, no download runs any more
		/// and the show list is saved, as when the program exits.
		/// </summary>
		public static void EndShowManagerRun(SmartRss.PodCast.ShowManager shows)
		{
			shows.PauseAllJobs(true);
			System.Reflection.FieldInfo timer = typeof(SmartRss.PodCast.ShowManager)
				.GetField("_timer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while ((shows.DownloadJobCnt > 0 || timer.GetValue(shows) != null) && watch.ElapsedMilliseconds < 20000)
				System.Threading.Thread.Sleep(20);
			// A fetch thread saves the show list after it has lowered the job count, so wait
			// until the file has been left alone for a second.
			string list = shows.Config.DataPath + "/PodcastShows.xml";
			while (DateTime.UtcNow - File.GetLastWriteTimeUtc(list) < TimeSpan.FromSeconds(1) && watch.ElapsedMilliseconds < 20000)
				System.Threading.Thread.Sleep(50);
			lock (shows) { }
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
