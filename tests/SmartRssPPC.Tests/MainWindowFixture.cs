using System;
using System.IO;
using System.Windows.Forms;
using SmartRss;

namespace SmartRssPPC.Tests
{
	/// <summary>
	/// Starts the main window on the program's own data folder, emptied first, with channels
	/// served by a TestWeb.
	/// </summary>
	public abstract class MainWindowFixture : IDisposable
	{
		internal readonly TestWeb Web = new TestWeb();
		internal readonly SmartRssConfig Config = new SmartRssConfig();
		internal mainFrm Main;
		private System.Threading.Timer _watchdog;

		protected MainWindowFixture()
		{
			// A dialog no test answers would hold the run forever: end it instead.
			_watchdog = new System.Threading.Timer(delegate
			{
				Console.Error.WriteLine("A main window test did not finish in 120 seconds.");
				Environment.Exit(1);
			}, null, 120000, System.Threading.Timeout.Infinite);
			foreach (string file in new string[] { "SmartRss.xml", "PodcastShows.xml", "SmartRss.opml" })
				File.Delete(Path.Combine(Config.DataPath, file));
			foreach (string dir in new string[] { "Data", "Media" })
				if (Directory.Exists(Path.Combine(Config.DataPath, dir)))
					Directory.Delete(Path.Combine(Config.DataPath, dir), true);
			SmartRssFile.MkDir(Config.SubDataPath);
			TestData.NewShowManagerRun();
		}

		/// <summary>
		/// Subscribes to the feeds, given as address and category pairs, the way the program stores
		/// them.
		/// </summary>
		internal void Subscribe(params string[] urlsAndCategories)
		{
			Feeds2 feeds = new Feeds2(Config, null);
			for (int i = 0; i < urlsAndCategories.Length; i += 2)
			{
				ChannelLink link = new ChannelLink();
				link.ChannelUrl = urlsAndCategories[i];
				link.Category = urlsAndCategories[i + 1];
				feeds.RetrieveChannel(link);
				feeds.Items.Add(link);
			}
			feeds.Items.Sort();
			feeds.ToFile();
		}

		internal mainFrm Start()
		{
			Main = new mainFrm();
			Main.Show();
			Application.DoEvents();
			return Main;
		}

		internal Feeds2 Feeds
		{
			get { return Ui.Get<Feeds2>(Main, "feeds2"); }
		}

		internal TreeView Tree
		{
			get { return Ui.Get<TreeView>(Main, "mainTreeView"); }
		}

		internal RssChannelView ItemList
		{
			get { return Ui.Get<RssChannelView>(Main, "cView"); }
		}

		internal Rss20Channel StoredChannel(int index)
		{
			return SmartRssFile.FileToChannel(Feeds[index].ChannelFileName, Config);
		}

		public void Dispose()
		{
			_watchdog.Dispose();
			Ui.Reset();
			if (Main != null && !Main.IsDisposed)
			{
				SmartRss.PodCast.ShowManager shows = Ui.Get<SmartRss.PodCast.ShowManager>(Main, "_showManager");
				Main.Close();
				Main.Dispose();
				TestData.EndShowManagerRun(shows);
			}
			Web.Dispose();
		}
	}
}
