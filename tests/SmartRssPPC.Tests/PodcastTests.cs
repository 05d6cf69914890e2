/*
 * Drives the podcast features through the main window. It covers scanning channels for enclosures,
 * downloading, playing and deleting a show, automatic download during news retrieval, the download
 * list's stop, start and delete, its progress bar, and the settings dialog with its file picker.
 * Each test serves feeds from the test web server, subscribes them, calls Start, then clicks menus
 * or calls handlers through Ui. A dialog is handled by a delegate passed to Ui.OnShown before the
 * click that opens it. Background downloads are awaited with WaitFor, which pumps window messages
 * while polling.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SmartRss;
using SmartRss.PodCast;
using Xunit;

namespace SmartRssPPC.Tests
{
	public class PodcastTests : MainWindowFixture
	{
		/// <summary>
		/// Fixed UTC timestamp that item dates are built from, so the feeds come out the same on
		/// each run.
		/// </summary>
		private static readonly DateTime Day = new DateTime(2026, 12, 10, 8, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// The main window's show manager, read through Ui.Get by its field name, so assertions see
		/// the same show list the menus act on.
		/// </summary>
		private ShowManager Shows
		{
			get { return Ui.Get<ShowManager>(Main, "_showManager"); }
		}

		/// <summary>
		/// The main window's live config: tests change the player settings on it and read the saved
		/// settings back from it.
		/// </summary>
		private SmartRssConfig MainConfig
		{
			get { return Ui.Get<SmartRssConfig>(Main, "_theConfig"); }
		}

		/// <summary>
		/// Polls for up to 20 seconds and calls Application.DoEvents between 50 ms sleeps so queued
		/// UI-thread work can run; the final assert makes a timeout fail the test instead of
		/// returning quietly.
		/// </summary>
		private static void WaitFor(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < 20000)
			{
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Assert.True(condition());
		}

		/// <summary>
		/// The handler is registered first, then the menu click opens DownloadList; the handler
		/// records the list view's row count and closes the dialog with Done. Returns -1 if the
		/// dialog never showed.
		/// </summary>
		private int ScanCount(string menuItem)
		{
			int count = -1;
			Ui.OnShown<DownloadList>(delegate(DownloadList dlg)
			{
				count = Ui.Get<DownloadListView>(dlg, "_downloadListView").Items.Count;
				Ui.Click(dlg, "menuItemDone");
			});
			Ui.Click(Main, menuItem);
			return count;
		}

		/// <summary>
		/// Alpha has an enclosure on a1 only and Beta on both items, so all channels give 1+2=3;
		/// the selected channel and its category One hold only Alpha and give 1.
		/// </summary>
		[Fact]
		public void ScanFindsTheShowsOfAllChannelsTheChannelAndTheCategory()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day, Web.Url("a1.mp3")), TestWeb.Item("a2", Day))), "One",
				Web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day, Web.Url("b1.mp3")), TestWeb.Item("b2", Day, Web.Url("b2.mp3")))), "Two");
			Start();

			Assert.Equal(3, ScanCount("mnuPodcastsAll"));
			Assert.Equal(1, ScanCount("mnuPodcastsSelected"));
			Assert.Equal(1, ScanCount("mnuPodcastsSelectedCat"));
		}

		[Fact]
		public void DownloadPlayAndDeleteTheSelectedItemsPodcast()
		{
			// A 30000-byte body, the length the wait below expects on disk.
			Web.Put("show.mp3", new string('x', 30000));
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day, Web.Url("show.mp3")))), "One");
			// The player is a shell script that writes its first argument to played.txt, so the
			// test can see which file was passed; chmod makes it runnable.
			string played = Path.Combine(Web.Root, "played.txt");
			string player = Path.Combine(Web.Root, "player.sh");
			File.WriteAllText(player, "#!/bin/sh\necho \"$1\" > " + played + "\n");
			Process.Start("chmod", "+x " + player).WaitForExit();
			Start();
			ContextMenu context = Ui.Get<ContextMenu>(Main, "contextMnuChannel");
			// The popup handler is called directly because it sets the Enabled states; before any
			// download, Download is on and Play is off.
			Ui.Call(Main, "contextMnuChannel_Popup", context, EventArgs.Empty);
			Assert.True(Ui.Get<MenuItem>(Main, "contextMnuDownloadPodcast").Enabled);
			Assert.False(Ui.Get<MenuItem>(Main, "contextMnuPlayPodcast").Enabled);

			Ui.Click(Main, "contextMnuDownloadPodcast");
			PodcastShow show = Shows.FindShowByRssItem((Rss20Item)ItemList.Items[0].Tag);
			// Expected local copy: the Media folder under the data path, with the enclosure's file
			// name.
			string file = Path.Combine(MainConfig.DataPath, "Media/show.mp3");
			// The fetch thread closes the file after it has marked the show complete.
			WaitFor(delegate { return show.State == PodcastShowState.Completed && Shows.DownloadJobCnt == 0 && new FileInfo(file).Length == 30000; });

			// Reading the item saves its channel again; the item still finds its show.
			Ui.Call(Main, "OnKeyDown", new KeyEventArgs(Keys.Return));
			Ui.Call(Main, "NavBack");
			Assert.Equal(Web.Url("show.mp3"), StoredChannel(0).Items[0].Enclosure.Url);
			// Once the show is complete, Download is off while Play and Delete are on.
			Ui.Call(Main, "contextMnuChannel_Popup", context, EventArgs.Empty);
			Assert.False(Ui.Get<MenuItem>(Main, "contextMnuDownloadPodcast").Enabled);
			Assert.True(Ui.Get<MenuItem>(Main, "contextMnuPlayPodcast").Enabled);
			Assert.True(Ui.Get<MenuItem>(Main, "contextMnuDeletePodcast").Enabled);

			// With no player set, or one that is missing, nothing plays and the program goes on.
			Ui.Click(Main, "contextMnuPlayPodcast");
			MainConfig.UsePlayer = true;
			MainConfig.PlayerName = player + ".missing";
			Ui.Click(Main, "contextMnuPlayPodcast");
			// The script runs as its own process, so its output file is polled for rather than
			// checked right after the click.
			MainConfig.PlayerName = player;
			Ui.Click(Main, "contextMnuPlayPodcast");
			WaitFor(delegate { return File.Exists(played); });
			// The script received the full local path; Trim drops the newline that echo adds.
			Assert.Equal(file, File.ReadAllText(played).Trim());

			Ui.Click(Main, "contextMnuDeletePodcast");
			Assert.False(File.Exists(file));
			// SetupPodcastMenu is called directly to refresh the main menu: with the file gone,
			// Play is off and Download is on again.
			Ui.Call(Main, "SetupPodcastMenu");
			Assert.False(Ui.Get<MenuItem>(Main, "mnuItemPlay").Enabled);
			Assert.True(Ui.Get<MenuItem>(Main, "mnuItemDownload").Enabled);
		}

		/// <summary>
		/// The first retrieval brings a2 with an enclosure while automatic download is off, so no
		/// show is created. After it is turned on, the feed holds a2 again plus a new a3, and only
		/// a3 is queued even though s2.mp3 is never served.
		/// </summary>
		[Fact]
		public void GetNewsQueuesNewPodcastsWhenTheyDownloadAutomatically()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One");
			Start();
			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(1), Web.Url("s2.mp3"))));
			// Lets the retrieval dialog close itself when finished, so the click below returns.
			Ui.CloseRetrieveWhenDone();
			Ui.Click(Main, "mnuSelectedChannels");
			Assert.Equal(0, Shows.Shows.Count);

			Ui.OnShown<PodcastSetting>(delegate(PodcastSetting dlg)
			{
				Ui.Get<CheckBox>(dlg, "chkAutoDownload").Checked = true;
				Ui.Click(dlg, "mnuDone");
			});
			// Queues an OK answer for a message box raised during this settings step.
			Ui.Answer("OK");
			Ui.Click(Main, "mnuPodcastsSettings");
			Web.Put("s3.mp3", "show");
			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a2", Day.AddDays(1), Web.Url("s2.mp3")), TestWeb.Item("a3", Day.AddDays(2), Web.Url("s3.mp3"))));
			Ui.CloseRetrieveWhenDone();
			Ui.Click(Main, "mnuSelectedChannels");

			Assert.Equal(1, Shows.Shows.Count);
			PodcastShow show = Shows.Shows[0];
			Assert.Equal(Web.Url("s3.mp3"), show.Url);
			WaitFor(delegate { return show.State == PodcastShowState.Completed && Shows.DownloadJobCnt == 0; });
		}

		[Fact]
		public void TheDownloadListStopsStartsAndDeletesJobs()
		{
			// Three million bytes, so the download is still running when the list stops it.
			Web.Put("big.mp3", new string('x', 3000000));
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day, Web.Url("big.mp3")))), "One");
			Start();
			Ui.Click(Main, "mnuItemDownload");
			PodcastShow show = Shows.Shows[0];
			WaitFor(delegate { return show.DownloadedLength > 0; });

			Ui.OnShown<DownloadList>(delegate(DownloadList dlg)
			{
				DownloadListView view = Ui.Get<DownloadListView>(dlg, "_downloadListView");
				Assert.Equal(1, view.Items.Count);
				// The row's Tag is the manager's own show object.
				Assert.Same(show, view.Items[0].Tag);
				Ui.Click(dlg, "mnuStopSelected");
				WaitFor(delegate { return show.State == PodcastShowState.Stopped; });
				// Stopped short of the end, which leaves a partial file for Start to resume.
				long stoppedAt = show.DownloadedLength;
				Assert.True(stoppedAt < 3000000);
				// SetupToolBar is called directly so the buttons reflect the stopped state.
				Ui.Call(dlg, "SetupToolBar");
				Assert.True(Ui.Get<ToolBarButton>(dlg, "tbBtnStart").Enabled);
				Assert.True(Ui.Get<ToolBarButton>(dlg, "tbBtnDelete").Enabled);

				// Start resumes where the file stopped.
				Ui.Click(dlg, "mnuStartSelected");
				WaitFor(delegate { return show.State == PodcastShowState.Completed && Shows.DownloadJobCnt == 0 && new FileInfo(MainConfig.PodcastDataPath + "/big.mp3").Length == 3000000; });

				// Delete removes the job from the list; after the dialog closes, the manager holds
				// no shows and the file is gone.
				Ui.Click(dlg, "mnuDeletePodcastFile");
				Assert.Equal(0, view.Items.Count);
				Ui.Click(dlg, "menuItemDone");
			});
			Ui.Click(Main, "mnuPodcastDownload");

			Assert.Equal(0, Shows.Shows.Count);
			Assert.False(File.Exists(MainConfig.PodcastDataPath + "/big.mp3"));
		}

		[Fact]
		public void TheDownloadListDrawsADownloadFromItsFirstBytes()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One");
			Start();
			// A show added by hand as Downloading at 1024 of 30000000 bytes, with no thread behind
			// it, so the list paints a bar at a tiny fraction.
			PodcastShow show = new PodcastShow();
			show.Title = "Just started";
			show.Url = Web.Url("long.mp3");
			show.Length = 30000000;
			show.DownloadedLength = 1024;
			show.State = PodcastShowState.Downloading;
			Shows.Shows.Add(show);
			Exception painting = null;
			// An exception raised while painting goes to Application.ThreadException, so this
			// handler records it for the assertion below.
			System.Threading.ThreadExceptionEventHandler failed = delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { painting = e.Exception; };
			Application.ThreadException += failed;
			Ui.OnShown<DownloadList>(delegate(DownloadList dlg)
			{
				Ui.Get<DownloadListView>(dlg, "_downloadListView").Refresh();
				Ui.Click(dlg, "menuItemDone");
			});

			Ui.Click(Main, "mnuPodcastDownload");

			Application.ThreadException -= failed;
			// The hand-made show is taken out so it doesn't stay in the manager.
			Shows.Shows.RemoveAt(0);
			Assert.Null(painting);

			// The bar fills from its own left edge: nothing at 0, up to its right end when full.
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(200, 10))
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				// The bar spans x 100 to 179 (width 80), so x 150 is inside it and x 190 is
				// outside.
				System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(100, 0, 80, 9);
				// At 0 of 1000 the point at x 150 keeps the first colour, green; at 1000 it is
				// painted over, while x 190 keeps the new bitmap's transparent pixel.
				new SmartRss.PodCast.ProgressBar(graphics, bounds, System.Drawing.Color.Green, System.Drawing.Color.Yellow, 1000).PaintProgressBar(0);
				Assert.Equal(System.Drawing.Color.Green.ToArgb(), bitmap.GetPixel(150, 6).ToArgb());
				new SmartRss.PodCast.ProgressBar(graphics, bounds, System.Drawing.Color.Green, System.Drawing.Color.Yellow, 1000).PaintProgressBar(1000);
				Assert.NotEqual(System.Drawing.Color.Green.ToArgb(), bitmap.GetPixel(150, 6).ToArgb());
				Assert.Equal(0, bitmap.GetPixel(190, 6).A);
			}
		}

		[Fact]
		public void PodcastSettingsEditTheOptionsAndPickThePlayer()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One");
			Start();
			Ui.OnShown<PodcastSetting>(delegate(PodcastSetting dlg)
			{
				Ui.Get<CheckBox>(dlg, "chkUsePlayer").Checked = true;
				Ui.Get<ComboBox>(dlg, "comboMaxDownloads").SelectedItem = "3";
				Ui.Get<TextBox>(dlg, "txtRetry").Text = "4";
				// Up to the root, which has no way further up.
				Ui.OnShown<MilaRa.Windows.Forms.FileDialog>(delegate(MilaRa.Windows.Forms.FileDialog files)
				{
					MilaRa.Windows.Forms.FileList list = Ui.Get<MilaRa.Windows.Forms.FileList>(files, "_fileList");
					// Double-clicks the parent-directory row, which the list puts first, until the
					// first row is an ordinary entry.
					while (((MilaRa.Windows.Forms.FileListItem)list.Items[0].Tag).FileType == MilaRa.Windows.Forms.FileTypes.ParentDirectory)
					{
						list.SelectedIndex = 0;
						Ui.Call(files, "_fileList_DoubleClick", null, EventArgs.Empty);
					}
					Assert.Equal("/", Ui.Get<string>(files, "_currentDir"));
					// A new filter with fewer pairs than the chosen index lists by its first pair.
					files.Filter = "Programs|*.exe|All files|*.*";
					files.FilterIndex = 2;
					files.Filter = "All files|*.*";
					Assert.Equal(1, files.FilterIndex);
					Ui.Click(files, "mnuCancel");
				});
				// Enter (char 13) in the player name box opens the file dialog; each press is
				// handled by the OnShown delegate registered just before it.
				Ui.Call(dlg, "txtPlayerName_KeyPress", null, new KeyPressEventArgs((char)13));
				Ui.OnShown<MilaRa.Windows.Forms.FileDialog>(delegate(MilaRa.Windows.Forms.FileDialog files)
				{
					// Picks the program's own executable, a file that exists, as the player.
					OwnerDrawnListSelect(files, "SmartRssPPC.exe");
					Ui.Click(files, "mnuSelect");
				});
				Ui.Call(dlg, "txtPlayerName_KeyPress", null, new KeyPressEventArgs((char)13));
				// A retry count that is no number is refused and the dialog stays open.
				Ui.Get<TextBox>(dlg, "txtRetry").Text = "four";
				Ui.Answer("OK");
				Ui.Click(dlg, "mnuDone");
				// The dialog is still open and UsePlayer is still off, so the refused Done saved
				// nothing.
				Assert.True(dlg.Visible);
				Assert.Equal("The retry count and wait must be whole numbers.", Ui.Messages[Ui.Messages.Count - 1]);
				Assert.False(MainConfig.UsePlayer);
				Ui.Get<TextBox>(dlg, "txtRetry").Text = "4";
				Ui.Click(dlg, "mnuDone");
			});
			Ui.Answer("OK");

			Ui.Click(Main, "mnuPodcastsSettings");

			// The combo text "3" becomes MaxDownloadJob 3 and the retry text "4" becomes
			// ReTryCount 4.
			Assert.True(MainConfig.UsePlayer);
			Assert.EndsWith("SmartRssPPC.exe", MainConfig.PlayerName);
			Assert.Equal(3, MainConfig.MaxDownloadJob);
			Assert.Equal(4, MainConfig.ReTryCount);
		}

		/// <summary>
		/// Selects the file dialog's row of that name.
		/// </summary>
		private static void OwnerDrawnListSelect(MilaRa.Windows.Forms.FileDialog dialog, string name)
		{
			MilaRa.Windows.Forms.FileList list = Ui.Get<MilaRa.Windows.Forms.FileList>(dialog, "_fileList");
			// Compares the file name part of every row's full path; the last match is selected,
			// and no match leaves the selection unchanged.
			for (int i = 0; i < list.Items.Count; i++)
				if (Path.GetFileName(((MilaRa.Windows.Forms.FileListItem)list.Items[i].Tag).FullPathName) == name)
					list.SelectedIndex = i;
		}
	}
}
