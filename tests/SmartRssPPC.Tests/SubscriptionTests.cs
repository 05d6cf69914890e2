/*
 * Tests the subscription side through Feeds2 and its dialogs: retrieval and trimming of items,
 * failed links, categories and counts, OPML export and import, pasting an address, and importing a
 * remote subscription list through the add wizard. Each test gets a fresh config, test web server
 * and feed list built without a show manager. Retrieve runs a RetrieveFeeds dialog modally for the
 * given links and returns it for inspection; AddFeed does the same with FrmAddFeed, filling it
 * from an OnShown delegate. Dispose resets Ui and shuts the server.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SmartRss;
using Xunit;

namespace SmartRssPPC.Tests
{
	public class SubscriptionTests : IDisposable
	{
		private static readonly DateTime Day = new DateTime(2026, 12, 10, 8, 0, 0, DateTimeKind.Utc);
		private readonly TestWeb _web = new TestWeb();
		private readonly SmartRssConfig _config = TestData.NewConfig();
		private readonly Feeds2 _feeds;

		public SubscriptionTests()
		{
			_feeds = new Feeds2(_config, null);
		}

		public void Dispose()
		{
			Ui.Reset();
			_web.Dispose();
		}

		private ChannelLink Link(string url, string category)
		{
			ChannelLink link = new ChannelLink();
			link.ChannelUrl = url;
			link.Category = category;
			return link;
		}

		/// <summary>
		/// Shows RetrieveFeeds modally for the links, which adds results to _feeds, and returns it
		/// so HasError, Dirty and its rows can be read after it closes.
		/// </summary>
		private RetrieveFeeds Retrieve(params ChannelLink[] links)
		{
			ChannelLinkCollection collection = new ChannelLinkCollection();
			foreach (ChannelLink link in links)
				collection.Add(link);
			RetrieveFeeds dlg = new RetrieveFeeds(_config, collection, _feeds, true);
			dlg.ShowDialog();
			return dlg;
		}

		[Fact]
		public void RetrievalKeepsTheNewestFiveItemsAndAddsNothingTwice()
		{
			// Seven items dated Day back to Day-6, newest first; five are kept, i0 through i4, and
			// the last two are dropped.
			string[] items = new string[7];
			for (int i = 0; i < items.Length; i++)
				items[i] = TestWeb.Item("i" + i, Day.AddDays(-i));
			ChannelLink link = Link(_web.Put("seven.xml", TestWeb.Rss("Seven", items)), null);
			SmartRss.PodCast.ShowManager shows = new SmartRss.PodCast.ShowManager(_config);
			Feeds2 feeds = new Feeds2(_config, shows);

			Assert.True(feeds.RetrieveChannel(link));
			Rss20Channel stored = SmartRssFile.FileToChannel(link.ChannelFileName, _config);
			Assert.Equal(5, stored.Items.Count);
			Assert.Equal("i0", stored.Items[0].Guid);
			Assert.Equal("i4", stored.Items[4].Guid);
			Assert.Equal(5, link.TotalItemCount);
			Assert.Equal("Seven", link.Title);
			// Only the kept items' descriptions stay on disk.
			Assert.Equal(5, Directory.GetFiles(_config.SubDataPath + "/" + link.ChannelFileName).Length);

			// With i0 marked read, a second retrieval finds nothing new and returns false;
			// NewItemCount is 5-1=4 and the read flag survives.
			stored.Items[0].IsRead = true;
			SmartRssFile.ChannelToFile(stored, link.ChannelFileName, _config);
			Assert.False(feeds.RetrieveChannel(link));
			Assert.Equal(4, link.NewItemCount);
			Assert.True(SmartRssFile.FileToChannel(link.ChannelFileName, _config).Items[0].IsRead);
			// Ends the run of the manager made for this test.
			TestData.EndShowManagerRun(shows);
		}

		[Fact]
		public void AFailedLinkLeavesTheStoredChannelAloneAndSetsHasError()
		{
			// Alpha is retrieved once with category One, then its file is removed so the same
			// address fails later.
			ChannelLink kept = Link(_web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))), "One");
			Assert.False(Retrieve(kept).HasError);
			Assert.Equal(1, _feeds.Count);
			_web.Remove("a.xml");

			// Alpha is gone, missing.xml was never served, and Beta is new; rows 1 and 2 hold the
			// last two.
			RetrieveFeeds dlg = Retrieve(Link(kept.ChannelUrl, null), Link(_web.Url("missing.xml"), null),
				Link(_web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day))), null));

			Assert.True(dlg.HasError);
			Assert.True(dlg.Dirty);
			RetrieveFeedsView view = Ui.Get<RetrieveFeedsView>(dlg, "_view");
			Assert.Equal(RetrieveState.Failed, ((ChannelRetrieveStatus)view.Items[1].Tag).State);
			Assert.Contains("404", ((ChannelRetrieveStatus)view.Items[1].Tag).Message);
			Assert.Equal(RetrieveState.Succeed, ((ChannelRetrieveStatus)view.Items[2].Tag).State);
			Assert.Equal(new[] { "Alpha", "Beta" }, new[] { _feeds[0].Title, _feeds[1].Title });
			// Alpha keeps its one stored item and category One, although the failing link had no
			// category.
			Assert.Equal(1, SmartRssFile.FileToChannel(_feeds[0].ChannelFileName, _config).Items.Count);
			Assert.Equal("One", _feeds[0].Category);
			// Reading back from disk gives two links, so the list was saved.
			_feeds.FromFile();
			Assert.Equal(2, _feeds.Count);
		}

		[Fact]
		public void CategoriesAndCountsFollowTheLinks()
		{
			// Alpha brings two items in One and Beta one with no category: category One has 2 new,
			// Un-Categorized follows, 3 new in all.
			ChannelLink a = Link(_web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day), TestWeb.Item("a2", Day))), "One");
			ChannelLink b = Link(_web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day))), null);
			Retrieve(a, b);

			Assert.Equal(2, _feeds.Categories.Count);
			Assert.Equal("One", _feeds.Categories[0].CategoryName);
			Assert.Equal(2, _feeds.Categories[0].NewItemCount);
			Assert.Equal("Un-Categorized", _feeds.Categories[1].CategoryName);
			Assert.Equal(3, _feeds.NewItemCount);

			// Moving Beta into One leaves one category with 2 channels and 2+1=3 items, without
			// another retrieval.
			_feeds[1].Category = "One";
			Assert.Equal(1, _feeds.Categories.Count);
			Assert.Equal(2, _feeds.Categories[0].ChannelCount);
			Assert.Equal(3, _feeds.Categories[0].TotalItemCount);
		}

		[Fact]
		public void ExportedOpmlAndTheStoredListReadBackAsTheSameLinks()
		{
			// The title has an entity, the URL query ampersands and the category an ampersand,
			// each of which must be escaped in XML to read back unchanged.
			Retrieve(Link(_web.Put("a.xml", TestWeb.Rss("Alpha &amp; Co", TestWeb.Item("a1", Day))) + "?x=1&y=2", "R&D"),
				Link(_web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day))), null));

			_feeds.ToOpmlFile();
			// The export is read back from SmartRss.opml in the data path, and the stored list
			// from a fresh Feeds2.
			ChannelLinkCollection links = new OpmlReader(_config.DataPath + "\\SmartRss.opml").Read();
			Feeds2 stored = new Feeds2(_config, null);
			stored.FromFile();

			Assert.Equal(2, links.Count);
			Assert.Equal(2, stored.Count);
			for (int i = 0; i < 2; i++)
			{
				Assert.Equal(_feeds[i].Title, links[i].Title);
				Assert.Equal(_feeds[i].ChannelUrl, links[i].ChannelUrl);
				Assert.Equal(_feeds[i].Category, links[i].Category);
				Assert.Equal(_feeds[i].ChannelUrl, stored[i].ChannelUrl);
				Assert.Equal(_feeds[i].Category, stored[i].Category);
			}
			Assert.Equal("R&D", stored[0].Category);
		}

		[Fact]
		public void ImportOpmlFromAFileAndFromTheWeb()
		{
			// Alpha's outline carries category One; Beta sits in a folder outline without one and
			// ends Un-Categorized.
			string opml = TestWeb.Opml(
				"<outline text=\"Alpha\" xmlUrl=\"" + _web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day))) + "\" category=\"One\" />",
				"<outline title=\"Folder\"><outline title=\"Beta\" xmlUrl=\"" + _web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day))) + "\" /></outline>");
			string file = Path.Combine(_config.DataPath, "import.opml");
			File.WriteAllText(file, opml);

			Assert.True(AddFeed("importfile", file));
			Assert.Equal(2, _feeds.Count);
			Assert.Equal("One", _feeds[0].Category);
			Assert.Equal("Un-Categorized", _feeds[1].Category);

			_web.Put("list.opml", TestWeb.Opml(
				"<outline title=\"Gamma\" xmlUrl=\"" + _web.Put("c.xml", TestWeb.Rss("Gamma", TestWeb.Item("c1", Day))) + "\" />"));
			// The same dialog in web mode loads the OPML from a URL and adds Gamma third.
			Assert.True(AddFeed("importweb", _web.Url("list.opml")));
			Assert.Equal(3, _feeds.Count);
			Assert.Equal("Gamma", _feeds[2].Title);
		}

		[Fact]
		public void PasteFillsTheAddressBox()
		{
			FrmAddFeed dlg = new FrmAddFeed("add", _feeds, -1, _config);
			// The box is cleared first, so its text can only come from the paste.
			Clipboard.SetText("http://127.0.0.1/pasted.xml");
			Assert.True(WinApi.IsClipboardTextAvailable());
			TextBox box = Ui.Get<TextBox>(dlg, "txtUrl");
			box.Text = "";
			Ui.Click(dlg, "menuItemPaste");
			Assert.Equal("http://127.0.0.1/pasted.xml", box.Text);
		}

		[Fact]
		public void BloglinesSubscriptionsNeedTheRightPassword()
		{
			string a = _web.Put("a.xml", TestWeb.Rss("Alpha", TestWeb.Item("a1", Day)));
			string b = _web.Put("b.xml", TestWeb.Rss("Beta", TestWeb.Item("b1", Day)));
			// A feed written with an end tag, and nested lists: three feeds, two feeds, none.
			_web.PutHost("rpc.bloglines.com", "listsubs", TestWeb.Opml("<outline title=\"Subscriptions\"><outline title=\"Folder\"><outline title=\"Alpha\" xmlUrl=\"" + a + "\"></outline><outline title=\"Beta\" xmlUrl=\"" + b + "\" /></outline>" +
				"<outline title=\"More\" xmlUrl=\"" + _web.Put("more.opml", TestWeb.Opml(Feed("c"), Feed("d"), Feed("e"))) + "\" />" +
				"<outline title=\"Also\" xmlUrl=\"" + _web.Put("also.opml", TestWeb.Opml(Feed("f"), Feed("g"))) + "\" />" +
				"<outline title=\"Missing\" xmlUrl=\"" + _web.Url("missing.opml") + "\" /></outline>"));
			// The test server acts as proxy, so requests to the subscription host reach the list
			// served above.
			_web.UseAsProxy();
			FormAddWizard wizard = new FormAddWizard(_feeds, _config);
			// Index 3 picks the wizard entry whose Select opens the OpmlBrowser handled below.
			Ui.Get<MenuView>(wizard, "_menuView").SelectedIndex = 3;
			Ui.OnShown<OpmlBrowser>(delegate(OpmlBrowser browser)
			{
				Ui.Get<TextBox>(browser, "txtUsername").Text = "reader";
				Ui.Get<TextBox>(browser, "txtPwd").Text = "wrong";
				Ui.Answer("OK");
				Ui.Click(browser, "mnuImport");
				// A wrong password keeps the login panel shown after its message box is answered.
				Assert.True(Ui.Get<Panel>(browser, "loginPanel").Visible);

				Ui.Get<TextBox>(browser, "txtPwd").Text = "secret";
				Ui.Click(browser, "mnuImport");
				TreeView tree = Ui.Get<TreeView>(browser, "bloglinesTree");
				Assert.True(tree.Visible);
				TreeNodeCollection nodes = tree.Nodes[0].Nodes;
				Assert.Equal(new[] { "Folder", "More", "Also", "Missing" }, Texts(nodes));
				Assert.Equal(new[] { "Alpha", "Beta" }, Texts(nodes[0].Nodes));

				// A nested list brings all its feeds, chosen by mouse or by Enter; one that
				// cannot be loaded says why.
				Ui.Call(browser, "bloglinesTree_AfterSelect", tree, new TreeViewEventArgs(nodes[1], TreeViewAction.ByMouse));
				// The More list expands to its three feeds c, d and e; Also, chosen by Enter, to f
				// and g.
				Assert.Equal(3, nodes[1].Nodes.Count);
				tree.SelectedNode = nodes[2];
				Ui.Call(browser, "OpmlBrowser_KeyPress", null, new KeyPressEventArgs((char)13));
				Assert.Equal(2, nodes[2].Nodes.Count);
				tree.SelectedNode = nodes[3];
				Ui.Answer("OK");
				Ui.Call(browser, "OpmlBrowser_KeyPress", null, new KeyPressEventArgs((char)13));
				// The Missing list can't be loaded, and its message names the 404.
				Assert.Contains("404", Ui.Messages[Ui.Messages.Count - 1]);
				// With the root selected, Select All imports Alpha and Beta plus the 3+2 nested
				// feeds, 7 in all.
				tree.SelectedNode = tree.Nodes[0];
				Ui.Click(browser, "mnuSelectAll");
				Ui.Click(browser, "mnuImport");
			});
			Ui.CloseRetrieveWhenDone();

			Ui.Click(wizard, "mnuSelect");

			Assert.True(wizard.Dirty);
			Assert.Equal(7, _feeds.Count);
			Assert.Equal("Alpha", _feeds[0].Title);
			// The folder that held Alpha becomes its category.
			Assert.Equal("Folder", _feeds[0].Category);
		}

		private string Feed(string name)
		{
			// Serves name.xml with one item and returns an outline that points to it.
			return "<outline title=\"" + name + "\" xmlUrl=\"" + _web.Put(name + ".xml", TestWeb.Rss(name, TestWeb.Item(name + "1", Day))) + "\" />";
		}

		private static string[] Texts(TreeNodeCollection nodes)
		{
			string[] texts = new string[nodes.Count];
			for (int i = 0; i < nodes.Count; i++)
				texts[i] = nodes[i].Text;
			return texts;
		}

		/// <summary>
		/// Runs FrmAddFeed in the given mode on the address; true when it closed without error.
		/// </summary>
		private bool AddFeed(string action, string address)
		{
			FrmAddFeed dlg = new FrmAddFeed(action, _feeds, -1, _config);
			// Once the dialog shows, the address is filled in and Go pressed; the retrieval it
			// starts then closes itself.
			Ui.OnShown<FrmAddFeed>(delegate(FrmAddFeed shown)
			{
				shown.Url = address;
				Ui.Click(shown, "menuItemGo");
			});
			Ui.CloseRetrieveWhenDone();
			dlg.ShowDialog();
			// Dirty and no longer visible means the dialog finished and closed.
			return dlg.Dirty && !dlg.Visible;
		}
	}
}
