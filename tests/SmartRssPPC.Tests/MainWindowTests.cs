/*
 * Drives the main window from end to end through MainWindowFixture. Each test subscribes channels
 * served by the fixture's TestWeb, or lets the first start fetch the default channels, then starts
 * mainFrm. It then pushes keys, menu clicks and private handlers through Ui and checks the tree,
 * the item list, the stored channel files and the Feeds2 counts. Ui.Answer, Ui.OnShown and
 * Ui.CloseRetrieveWhenDone are always set up before the click that brings up the message, form or
 * retrieval they deal with. Feeds.FromFile re-reads the stored list, to show that a count was
 * saved and not only held in memory.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SmartRss;
using Xunit;

namespace SmartRssPPC.Tests
{
	public class MainWindowTests : MainWindowFixture
	{
		/// <summary>
		/// A fixed UTC date. Items are dated relative to it, so their order newest first is known.
		/// </summary>
		private static readonly DateTime Day = new DateTime(2026, 12, 10, 8, 0, 0, DateTimeKind.Utc);

		[Fact]
		public void StartOnAnEmptyDataFolderFetchesTheDefaultChannels()
		{
			// The start-up list holds a single outline, Daily in category News, pointing at
			// daily.xml on the same host.
			Web.PutHost("www.milara.com", "Feeds/SmartRssInit.xml", TestWeb.Opml(
				"<outline title=\"Daily\" category=\"News\" xmlUrl=\"http://www.milara.com/Feeds/daily.xml\" />"));
			Web.PutHost("www.milara.com", "Feeds/daily.xml", TestWeb.Rss("Daily",
				TestWeb.Item("d1", Day), TestWeb.Item("d2", Day.AddDays(-1))));
			Web.UseAsProxy();
			// Accepts the offer to fetch the default channels that an empty data folder brings.
			Ui.Answer("Yes");

			Start();

			Assert.Equal(1, Feeds.Count);
			Assert.Equal("Daily", Feeds[0].Title);
			Assert.Equal("News", Feeds[0].Category);
			// The number in brackets counts unread items: d1 and d2 are both unread, so the
			// category and the channel show 2.
			Assert.Equal("(2) News", Tree.Nodes[0].Text);
			Assert.Equal("(2) Daily", Tree.Nodes[0].Nodes[0].Text);
			Assert.Equal(2, ItemList.Items.Count);
			Assert.True(File.Exists(Config.DataFilePathAndName));
		}

		[Fact]
		public void BrowseMovesThroughCategoriesChannelsAndNewArticles()
		{
			// Each Web.Put returns the address of the file it serves, paired here with its
			// category.
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One",
				Web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day), TestWeb.Item("b2", Day.AddDays(-1)))), "Two");
			Start();
			Assert.Equal(2, Tree.Nodes.Count);
			// At start the item list shows the first channel, Alpha.
			Assert.Equal("a1", ((Rss20Item)ItemList.Items[0].Tag).Guid);

			// Down from the last channel of a category goes to the next category, then into it.
			Ui.Call(Main, "OnKeyDown", new KeyEventArgs(Keys.Down));
			Assert.Equal("Two", Tree.SelectedNode.Tag);
			Ui.Call(Main, "OnKeyDown", new KeyEventArgs(Keys.Down));
			// The second Down enters Beta, whose two items are listed newest first, b1 before b2.
			Assert.Equal(2, ItemList.Items.Count);
			Assert.Equal("b1", ((Rss20Item)ItemList.Items[0].Tag).Guid);
			// Right moves to the next item in the list.
			Ui.Call(Main, "OnKeyDown", new KeyEventArgs(Keys.Right));
			Assert.Equal(1, ItemList.SelectedIndex);
			ToolBar toolBar = Ui.Get<ToolBar>(Main, "mainToolBar");
			// The toolbar's Up and Down buttons move the item selection one step each, like the
			// keys.
			Ui.Call(Main, "mainToolBar_ButtonClick", toolBar, new ToolBarButtonClickEventArgs(Ui.Get<ToolBarButton>(Main, "tbBtnUp")));
			Assert.Equal(0, ItemList.SelectedIndex);
			Ui.Call(Main, "mainToolBar_ButtonClick", toolBar, new ToolBarButtonClickEventArgs(Ui.Get<ToolBarButton>(Main, "tbBtnDown")));
			Assert.Equal(1, ItemList.SelectedIndex);

			// With "New articles only", a channel with nothing new leaves the tree.
			Ui.Call(Main, "MarkSelectedChannelAsRead");
			Ui.Click(Main, "mnuItemNewArticles");
			Assert.Equal(1, Tree.Nodes.Count);
			// Category One is left, with Alpha's one unread item.
			Assert.Equal("(1) One", Tree.Nodes[0].Text);
			// A second click turns the filter off, and Two is back.
			Ui.Click(Main, "mnuItemNewArticles");
			Assert.Equal(2, Tree.Nodes.Count);
		}

		[Fact]
		public void ReadingAnItemMarksItReadAndMovesOn()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(-1)))), "One");
			Start();

			// Return opens the selected item, a1, in the browser in place of the list.
			Ui.Call(Main, "OnKeyDown", new KeyEventArgs(Keys.Return));

			WebBrowser browser = Ui.Get<WebBrowser>(Main, "browser");
			Assert.True(browser.Visible);
			Assert.False(ItemList.Visible);
			// Reading a1 leaves one of the two items new.
			Assert.Equal(1, Feeds[0].NewItemCount);
			Assert.True(StoredChannel(0).Items[0].IsRead);
			// Reloaded from the stored list, the count is still 1, so it was saved.
			Feeds.FromFile();
			Assert.Equal(1, Feeds[0].NewItemCount);

			Ui.Answer("OK");
			Ui.Answer("OK");
			Ui.Click(Main, "mnuDpad");
			// The DPad keys reach the window from the browser, which has the focus.
			Ui.Key(browser, Keys.Down);
			// Down goes to the next item, a2, which is read too, leaving nothing new.
			Assert.Equal(1, Ui.Get<ComboBox>(Main, "theComboBox").SelectedIndex);
			Assert.Equal(0, Feeds[0].NewItemCount);
			Assert.True(StoredChannel(0).Items[1].IsRead);
			Ui.Key(browser, Keys.Up);
			Assert.Equal(0, Ui.Get<ComboBox>(Main, "theComboBox").SelectedIndex);

			Ui.Key(browser, Keys.Left);
			Assert.True(ItemList.Visible);
			Assert.False(browser.Visible);
			// With nothing unread the category loses its bracketed count: "One" instead of "(1)
			// One".
			Assert.Equal("One", Tree.Nodes[0].Text);
		}

		[Fact]
		public void GetNewsForTheChannelTheCategoryAndAllChannels()
		{
			string a = Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day)));
			string b = Web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day)));
			Subscribe(a, "One", b, "Two");
			Start();
			// Both hosts now also serve an item dated a day later than the first one.
			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(1))));
			Web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day), TestWeb.Item("b2", Day.AddDays(1))));

			Ui.CloseRetrieveWhenDone();
			// Only the selected channel, Alpha, is retrieved: it rises to 2 new while Beta keeps
			// its 1.
			Ui.Click(Main, "mnuSelectedChannels");
			Assert.Equal(2, Feeds[0].NewItemCount);
			Assert.Equal(1, Feeds[1].NewItemCount);
			Assert.Equal("(2) Alpha", Tree.Nodes[0].Nodes[0].Text);
			// a2, dated Day+1, is the newest and heads the list.
			Assert.Equal("a2", ((Rss20Item)ItemList.Items[0].Tag).Guid);

			// The feed now holds only a3, yet the stored a1 and a2 remain, so Alpha counts 3 after
			// the category retrieve. Category One holds only Alpha, so Beta keeps its 1.
			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a3", Day.AddDays(2))));
			Ui.CloseRetrieveWhenDone();
			Ui.Click(Main, "mnuGetNewsCat");
			Assert.Equal(3, Feeds[0].NewItemCount);
			Assert.Equal(1, Feeds[1].NewItemCount);

			// The toolbar's drop-down gets news for the selected node, here the channel.
			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a4", Day.AddDays(3))));
			Ui.CloseRetrieveWhenDone();
			Ui.Click(Main, "contextNewsGetChannel");
			Assert.Equal(4, Feeds[0].NewItemCount);
			Assert.Equal(1, Feeds[1].NewItemCount);

			Ui.CloseRetrieveWhenDone();
			// Retrieving all channels finally brings Beta its b2: 2 new, and the stored list says
			// the same.
			Ui.Click(Main, "mnuAllChannels");
			Assert.Equal(2, Feeds[1].NewItemCount);
			Feeds.FromFile();
			Assert.Equal(2, Feeds[1].NewItemCount);
		}

		[Fact]
		public void AddTheFirstAndASecondChannelByAddressThroughTheWizard()
		{
			// Declines the default channels, so the start has none.
			Ui.Answer("No");
			Start();
			Assert.Equal(0, Feeds.Count);
			AddChannel(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))));
			string b = Web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day), TestWeb.Item("b2", Day)));
			AddChannel(b);

			Assert.Equal(2, Feeds.Count);
			Assert.Equal("Beta", Feeds[1].Title);
			Assert.Equal(b, Feeds[1].ChannelUrl);
			Assert.Equal(1, Tree.Nodes.Count);
			// Neither channel was given a category, so both fall under one node. It counts Alpha's
			// one unread item and Beta's two: 3.
			Assert.Equal("(3) Un-Categorized", Tree.Nodes[0].Text);
			// The wizard is closed once the channel is added.
			Assert.Null(Ui.Find<FormAddWizard>());
		}

		/// <summary>
		/// Adds a channel at the given address through the wizard. The handlers are set up first
		/// because the feeds_new click only returns once the dialogs are done: the wizard picks its
		/// mnuSelect entry, which brings up FrmAddFeed, where the address is typed and Go is
		/// pressed.
		/// </summary>
		private void AddChannel(string url)
		{
			Ui.OnShown<FormAddWizard>(delegate(FormAddWizard wizard) { Ui.Click(wizard, "mnuSelect"); });
			Ui.OnShown<FrmAddFeed>(delegate(FrmAddFeed dlg)
			{
				dlg.Url = url;
				// The Go button under the address does what the Go menu does.
				Button go = Ui.Get<Button>(dlg, "mnuGo");
				Assert.True(dlg.Controls.Contains(go));
				go.PerformClick();
			});
			Ui.CloseRetrieveWhenDone();
			Ui.Click(Main, "feeds_new");
		}

		[Fact]
		public void EditDeleteAndMarkChannelsAndCategoriesRead()
		{
			string a = Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day)));
			Subscribe(a, "One", Web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day))), "One",
				Web.Put("c.xml", TestWeb.Rss("Gamma", TestWeb.Item("c1", Day))), "Two");
			Start();

			// Edit keeps the address and retrieves the channel again.
			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day)));
			Ui.OnShown<FrmAddFeed>(delegate(FrmAddFeed dlg)
			{
				// The edit dialog opens with the channel's current address.
				Assert.Equal(a, dlg.Url);
				Ui.Click(dlg, "menuItemGo");
			});
			Ui.CloseRetrieveWhenDone();
			Ui.Click(Main, "Feeds_Edit");
			Assert.Equal(3, Feeds.Count);
			// Alpha now holds a1 and a2, both unread.
			Assert.Equal(2, Feeds[0].NewItemCount);

			// Edit with a new address moves the channel there, in its category and place.
			string moved = Web.Put("a2.xml", TestWeb.Rss("Alpha", TestWeb.Item("a3", Day.AddDays(1))));
			Ui.OnShown<FrmAddFeed>(delegate(FrmAddFeed dlg)
			{
				dlg.Url = moved;
				Ui.Click(dlg, "menuItemGo");
			});
			Ui.CloseRetrieveWhenDone();
			Ui.Click(Main, "Feeds_Edit");
			Assert.Equal(3, Feeds.Count);
			Assert.Equal(moved, Feeds[0].ChannelUrl);
			Assert.Equal("One", Feeds[0].Category);
			// The two items held before stay and a3 is added: 2 + 1 = 3 new. The channel keeps
			// index 0 and its category.
			Assert.Equal(3, Feeds[0].NewItemCount);

			// Marks the selected channel, Alpha, read. Category One still counts Beta's one unread
			// item.
			Ui.Click(Main, "Feeds_AllRead");
			Assert.Equal(0, Feeds[0].NewItemCount);
			Assert.True(StoredChannel(0).Items[1].IsRead);
			Assert.Equal("(1) One", Tree.Nodes[0].Text);

			// Marks the whole of category One read: Beta drops to 0 while Gamma, in Two, keeps its
			// 1.
			Ui.Call(Main, "MarkSelectedCategoryAsRead");
			Assert.Equal(0, Feeds[1].NewItemCount);
			Assert.Equal(1, Feeds[2].NewItemCount);
			Assert.Equal("One", Tree.Nodes[0].Text);

			// The channel file name is taken before the delete, which removes the link holding it.
			string fileName = Feeds[0].ChannelFileName;
			// Confirms the delete.
			Ui.Answer("Yes");
			Ui.Click(Main, "Feeds_Delete");
			Assert.Equal(2, Feeds.Count);
			// Beta moves up to index 0 in place of the deleted Alpha.
			Assert.Equal("Beta", Feeds[0].Title);
			Assert.False(File.Exists(Config.SubDataPath + "\\" + fileName + ".chn"));
			Feeds.FromFile();
			Assert.Equal(2, Feeds.Count);
			// Category One now has only Beta under it.
			Assert.Equal(1, Tree.Nodes[0].Nodes.Count);
		}

		[Fact]
		public void CategoriesDialogMovesAChannelAndExportWritesOpml()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One",
				Web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day))), "One");
			Start();
			FrmCatAssignChannel shown = null;
			Ui.OnShown<FrmCatAssignChannel>(delegate(FrmCatAssignChannel dlg)
			{
				shown = dlg;
				// The spaces around the name are trimmed, so the category becomes "Tech".
				Ui.Get<TextBox>(dlg, "txtCatName").Text = " Tech ";
				Ui.Click(dlg, "menuItemAssign");
				Ui.Click(dlg, "menuItemDone");
			});
			Ui.Click(Main, "mnuCategory");

			// Done closes the dialog and disposes it.
			Assert.True(shown.IsDisposed);
			Assert.Equal("Tech", Feeds[0].Category);
			// Alpha has moved to Tech and Beta stays in One, each with one unread item.
			Assert.Equal(new[] { "(1) Tech", "(1) One" }, new[] { Tree.Nodes[0].Text, Tree.Nodes[1].Text });
			Feeds.FromFile();
			Assert.Equal("Tech", Feeds[0].Category);

			Ui.Answer("OK");
			Ui.Click(Main, "mnuExportOpml");
			// The export writes SmartRss.opml into the data folder; reading it back gives both
			// channels, with Alpha's new category.
			ChannelLinkCollection links = new OpmlReader(Config.DataPath + "\\SmartRss.opml").Read();
			Assert.Equal(2, links.Count);
			Assert.Equal("Tech", links[0].Category);
			Assert.Equal(Feeds[1].ChannelUrl, links[1].ChannelUrl);
		}

		[Fact]
		public void TogglesChangeTheViewForThisRunOnly()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One");
			Start();
			Main.ClientSize = new System.Drawing.Size(320, 400);
			// With the window 320 wide, the tree takes the full width.
			Assert.Equal(320, Tree.Width);
			// Each toggle is clicked once from its default, so each flips. Wrap text, context
			// menus, forced vertical layout and image download start on and end off; D-pad and
			// pre-fetch start off and end on.
			string[] toggles = { "mnuWrapText", "mnuForceVertical", "mnuContextMenu", "mnuDpad", "mnuDownloadImages", "mnuPreFetchImages" };
			foreach (string toggle in toggles)
			{
				// One answer per click, for the message a toggle may bring up.
				Ui.Answer("OK");
				Ui.Click(Main, toggle);
				Assert.Equal(toggle != "mnuWrapText" && toggle != "mnuContextMenu" && toggle != "mnuForceVertical" && toggle != "mnuDownloadImages",
					Ui.Get<MenuItem>(Main, toggle).Checked);
			}

			SmartRssConfig config = Ui.Get<SmartRssConfig>(Main, "_theConfig");
			Assert.False(ItemList.WrapText);
			Assert.False(config.ForceVertical);
			// Landscape at once: the tree on the left, the list beside it.
			Assert.Equal(144, Tree.Width);
			Assert.Equal(145, ItemList.Left);
			Assert.Null(ItemList.ContextMenu);
			Assert.Null(Tree.ContextMenu);
			Assert.True(Ui.Get<bool>(Main, "dPadNav"));
			Assert.False(config.ShowImages);
			Assert.True(config.PreFetchImages);
			// The last message says the change will not be saved.
			Assert.Contains("demo will not save", Ui.Messages[Ui.Messages.Count - 1]);
			// The demo saves nothing: the next start has the defaults again.
			SmartRssConfig next = SmartRssConfig.LoadConfigFromFile();
			Assert.True(next.WrapText && next.ShowImages && !next.PreFetchImages && !next.Dpad);
		}

		[Fact]
		public void OtherSettingsRefuseMoreThanFiveItemsAndCutTheStoredLists()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(-1)),
				TestWeb.Item("a3", Day.AddDays(-2)))), "One");
			Start();
			Ui.OnShown<FrmSettings>(delegate(FrmSettings dlg)
			{
				// 6 is over the limit: the dialog stays open and its message names 5 items.
				Ui.Get<TextBox>(dlg, "txtMaxItems").Text = "6";
				Ui.Answer("OK");
				Ui.Click(dlg, "mnuDone");
				Assert.True(dlg.Visible);
				Assert.Contains("5 items", Ui.Messages[Ui.Messages.Count - 1]);

				// 2 is accepted and closes the dialog.
				Ui.Get<TextBox>(dlg, "txtMaxItems").Text = "2";
				Ui.Click(dlg, "mnuDone");
			});
			// Answers the message shown once the settings are applied.
			Ui.Answer("OK");

			Ui.Click(Main, "mnuOtherSettings");

			Assert.Equal(2, Ui.Get<SmartRssConfig>(Main, "_theConfig").MaxItemsPerChannel);
			Assert.Equal(2, StoredChannel(0).Items.Count);
			// Cutting the list to 2 drops the oldest item, a3, and keeps the newest, a1, at the
			// top.
			Assert.Equal("a1", StoredChannel(0).Items[0].Guid);
			Assert.Equal(2, Feeds[0].TotalItemCount);
			// Both kept items are unread: (2).
			Assert.Equal("(2) Alpha", Tree.Nodes[0].Nodes[0].Text);
			Feeds.FromFile();
			Assert.Equal(2, Feeds[0].NewItemCount);
		}

		[Fact]
		public void ANewDataFolderTakesTheDataFiles()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(-1)),
				TestWeb.Item("a3", Day.AddDays(-2)))), "One");
			Start();
			// A file in the podcast folder shows whether the Media folder moves with the data.
			File.WriteAllText(Config.PodcastDataPath + "/show.mp3", "show");
			string folder = TestData.NewConfig().DataPath + "/moved";
			Directory.CreateDirectory(folder);
			Ui.OnShown<FrmSettings>(delegate(FrmSettings dlg)
			{
				Ui.Get<TextBox>(dlg, "txtDataPath").Text = folder;
				Ui.Get<TextBox>(dlg, "txtMaxItems").Text = "2";
				Ui.Click(dlg, "mnuDone");
			});
			Ui.Answer("OK");

			Ui.Click(Main, "mnuOtherSettings");

			SmartRssConfig config = Ui.Get<SmartRssConfig>(Main, "_theConfig");
			Assert.Equal(folder, config.DataPath);
			Assert.True(File.Exists(folder + "/SmartRss.xml"));
			Assert.True(File.Exists(folder + "/Media/show.mp3"));
			// The old data file and channel folder are gone once everything has moved.
			Assert.False(File.Exists(Config.DataFilePathAndName));
			Assert.False(Directory.Exists(Config.SubDataPath));
			// The lists in the new folder are cut to the new number too.
			Assert.Equal(2, SmartRssFile.FileToChannel(Feeds[0].ChannelFileName, config).Items.Count);
			Feeds.FromFile();
			Assert.Equal(2, Feeds[0].TotalItemCount);
			Ui.Call(Main, "OnKeyDown", new KeyEventArgs(Keys.Return));
			// Opening the first item reads and writes the channel in the new folder: 2 items, 1
			// still new.
			Assert.Equal(1, Feeds[0].NewItemCount);
			Assert.True(SmartRssFile.FileToChannel(Feeds[0].ChannelFileName, config).Items[0].IsRead);
		}

		[Fact]
		public void SchedulesRetrieveInTheBackgroundUntilTheWindowCloses()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One");
			Start();
			SmartRssConfig config = Ui.Get<SmartRssConfig>(Main, "_theConfig");
			// The schedule is switched on before the dialog opens, so the dialog shows its minute
			// field as usable.
			config.UseSchedule = true;
			Ui.OnShown<ScheduleSettings>(delegate(ScheduleSettings dlg)
			{
				// The start time is open only with the start-up option on.
				Assert.True(Ui.Get<TextBox>(dlg, "txtMinutes").Enabled);
				Assert.False(Ui.Get<TextBox>(dlg, "txtStartTimeH").Enabled);
				Ui.Get<CheckBox>(dlg, "chkStartSmartRss").Checked = true;
				// A start time already past today is set for tomorrow.
				Ui.Get<TextBox>(dlg, "txtStartTimeH").Text = "00";
				Ui.Get<TextBox>(dlg, "txtStartTimeM").Text = "00";
				// An empty or out of range minute is refused and the dialog stays open.
				foreach (string refused in new[] { "", "75" })
				{
					Ui.Get<TextBox>(dlg, "txtMinutes").Text = refused;
					Ui.Answer("OK");
					Ui.Click(dlg, "mnuDone");
					// DialogResult None means the dialog stayed open.
					Assert.Equal(DialogResult.None, dlg.DialogResult);
					Assert.Equal("Minute value must be between 0 and 59.", Ui.Messages[Ui.Messages.Count - 1]);
				}
				Ui.Get<TextBox>(dlg, "txtMinutes").Text = "30";
				Ui.Click(dlg, "mnuDone");
			});
			Ui.Answer("OK");
			Ui.Click(Main, "mnuSchedules");

			Assert.True(config.UseSchedule);
			Assert.Equal(30, config.ScheduleMinute);
			Assert.NotNull(Ui.Get<System.Threading.Timer>(Main, "_getNewsTimer"));
			Assert.NotNull(Ui.Get<System.Threading.Timer>(Main, "_setTriggerTimer"));
			// Switching on the start-up option registered a start trigger, which has a positive
			// handle.
			Assert.True(config.StartAppTriggerHandle > 0);
			// The private static _triggers table of UserNotifications maps each trigger handle to
			// its text.
			System.Collections.Hashtable triggers = (System.Collections.Hashtable)typeof(UserNotifications)
				.GetField("_triggers", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
			// 00:00 has already passed today, so the trigger is set for midnight tomorrow.
			Assert.EndsWith(" at " + DateTime.Today.AddDays(1).ToString(), (string)triggers[config.StartAppTriggerHandle]);

			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(1))));
			// Calls the timer's handler directly, with the null state a timer passes, instead of
			// waiting for it to fire.
			Ui.Call(Main, "GetNewsTimerProc", new object[] { null });
			// a2 is added to the stored a1, both unread: 2.
			Assert.Equal(2, Feeds[0].NewItemCount);
			Assert.Equal("(2) Alpha", Tree.Nodes[0].Nodes[0].Text);
			// Once shown, the news is no reason for the next run to reload the views.
			Assert.False(Ui.Get<bool>(Main, "silentRetrieveResult"));

			// Pre-fetch switched on after the schedule was set up has no browser yet: the run
			// still ends.
			Ui.Answer("OK");
			// Pre-fetch was off until now, so this click turns it on.
			Ui.Click(Main, "mnuPreFetchImages");
			Assert.Null(Ui.Get<WebBrowser>(Main, "_preFetchBrowser"));
			Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(1)), TestWeb.Item("a3", Day.AddDays(2))));
			Ui.Call(Main, "GetNewsTimerProc", new object[] { null });
			// a3 joins a1 and a2: 3 new.
			Assert.Equal(3, Feeds[0].NewItemCount);

			// Turning the schedule off disposes the pre-fetch browser.
			Ui.Call(Main, "SetupTimers");
			// With pre-fetch on and a schedule set, SetupTimers creates the pre-fetch browser.
			WebBrowser preFetch = Ui.Get<WebBrowser>(Main, "_preFetchBrowser");
			Assert.NotNull(preFetch);
			config.UseSchedule = false;
			Ui.Call(Main, "SetupTimers");
			Assert.True(preFetch.IsDisposed);
			// The browser is also taken out of the window's controls.
			Assert.False(Main.Controls.Contains(preFetch));

			// Closing the window pauses the podcast jobs and stops the timers.
			SmartRss.PodCast.ShowManager shows = Ui.Get<SmartRss.PodCast.ShowManager>(Main, "_showManager");
			Main.Close();
			Assert.False(shows.Watching);
			Assert.Null(Ui.Get<System.Threading.Timer>(Main, "_getNewsTimer"));
			Assert.Null(Ui.Get<System.Threading.Timer>(Main, "_setTriggerTimer"));
		}

		[Fact]
		public void AboutShowsFreeSpaceAndFindsANewerVersion()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One");
			Start();
			// The host reports 1.0.1, newer than the 1.0.0 the dialog shows.
			Web.PutHost("www.updates.example", "versions/smartrssPPCWM5.txt", "1.0.1");
			Web.UseAsProxy();
			Ui.OnShown<FrmAbout>(delegate(FrmAbout dlg)
			{
				Assert.EndsWith("storage space free.", Ui.Get<Label>(dlg, "lblInfo").Text);
				Assert.Equal("SmartRss V1.0.0", Ui.Get<Label>(dlg, "label1").Text);
				Ui.Answer("OK");
				Ui.Click(dlg, "mnuCheckUpdates");
				Assert.Contains("A newer version", Ui.Messages[Ui.Messages.Count - 1]);
				Assert.Contains("Current: v1.0.1", Ui.Messages[Ui.Messages.Count - 1]);

				// The same version as the running one counts as the latest.
				Web.PutHost("www.updates.example", "versions/smartrssPPCWM5.txt", "1.0.0");
				Ui.Answer("OK");
				Ui.Click(dlg, "mnuCheckUpdates");
				Assert.Contains("latest version", Ui.Messages[Ui.Messages.Count - 1]);

				// A reply that is no version is no reason to call this one the latest.
				Web.PutHost("www.updates.example", "versions/smartrssPPCWM5.txt", "not found");
				Ui.Answer("OK");
				Ui.Click(dlg, "mnuCheckUpdates");
				Assert.StartsWith("Unable to do version checking", Ui.Messages[Ui.Messages.Count - 1]);
				// Done closes the dialog, so the click that opened it can return.
				Ui.Click(dlg, "mnuDone");
			});

			Ui.Click(Main, "mnuAbout");
		}

		[Fact]
		public void TodayScreenRotatesHeadlinesAndOpensTheTappedItem()
		{
			Subscribe(Web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day.AddDays(-1)))), "One");
			Start();
			const string key = "Software\\Microsoft\\Today\\Items\\SmartRssPPC";
			try
			{
				Ui.Click(Main, "mnuToday");
				// The Today menu item registers the program as a Today screen item, enabled and
				// pointing at its executable.
				Assert.Equal(1, TodayValue(key, "Enabled"));
				Assert.EndsWith("SmartRssPPC.exe", (string)TodayValue(key, "EXE"));

				// In the background the timer puts an unread headline on the Today screen.
				Ui.Call(Main, "mainFrm_Deactivate", null, EventArgs.Empty);
				Assert.True(Ui.Get<Timer>(Main, "todayTimer").Enabled);
				Ui.Call(Main, "SetTodayData");
				// Both of Alpha's items are unread: 2. The channel shown is the one at index 0.
				Assert.Equal(2, TodayValue(key, "NewItem"));
				Assert.Equal("Alpha", TodayValue(key, "Title"));
				Assert.Equal(0, TodayValue(key, "ChannelIndex"));

				// A tap on the Today item opens that item when the window comes back.
				Microsoft.Win32.RegistryKey today = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, true);
				today.SetValue("ItemIndex", 1);
				today.SetValue("Display", 1);
				today.Close();
				// Coming back stops the timer, opens item 1, marks it read and clears Display.
				Ui.Call(Main, "mainFrm_Activated", null, EventArgs.Empty);
				Assert.False(Ui.Get<Timer>(Main, "todayTimer").Enabled);
				Assert.True(Ui.Get<WebBrowser>(Main, "browser").Visible);
				Assert.Equal(1, Ui.Get<ComboBox>(Main, "theComboBox").SelectedIndex);
				Assert.True(StoredChannel(0).Items[1].IsRead);
				Assert.Null(TodayValue(key, "Display"));

				// A tapped item of a channel deleted since is not opened.
				Feeds.RemoveChannelLink(Feeds[0]);
				today = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, true);
				today.SetValue("ChannelIndex", 1);
				today.SetValue("Display", 1);
				today.Close();
				Ui.Call(Main, "mainFrm_Activated", null, EventArgs.Empty);

				// Clicking the Today menu item again removes the program's key.
				Ui.Click(Main, "mnuToday");
				Assert.Null(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key));
			}
			finally
			{
				// Removes the key even after a failed assert, so later tests start without it. The
				// false argument keeps this from throwing when the key is already gone.
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key, false);
			}
		}

		/// <summary>
		/// Opens the key read-only for one value. A value that is not set gives null.
		/// </summary>
		private static object TodayValue(string key, string name)
		{
			Microsoft.Win32.RegistryKey today = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
			object value = today.GetValue(name);
			today.Close();
			return value;
		}
	}
}
