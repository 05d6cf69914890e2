/*
 * Checks the channel store and item list. A channel written with SmartRssFile.ChannelToFile and
 * read back with FileToChannel must keep its text, links, item order, read flags, description
 * files and enclosure, and a name that was never written reads as an empty channel.
 * Rss20ChannelReader must decode &amp; in links but leave %26 as it is. Rss20ItemCollection.Insert
 * and RemoveRange must keep items newest first, settle duplicate guids and delete description
 * files they drop. Each test builds its own config with TestData.NewConfig and its items with
 * TestData.Item(guid, description, date).
 */
using System;
using SmartRss;
using Xunit;

namespace SmartRssPPC.Tests
{
	public class ChannelStoreTests
	{
		[Fact]
		public void ChannelFileKeepsItemsReadFlagsDescriptionsAndEnclosure()
		{
			SmartRssConfig config = TestData.NewConfig();
			Rss20Channel channel = new Rss20Channel();
			// The ampersand in the title and the mix of %26 and & in the links check that XML
			// escaping survives the round trip while percent-encoding is left alone.
			channel.Title = "News & more";
			channel.Link = "http://127.0.0.1/?q=a%26b&n=1";
			channel.ChannelUrl = "http://127.0.0.1/feed.xml?a=1&b=2";
			Rss20Item first = TestData.Item("g1", "<p>first</p>", new DateTime(2026, 12, 18, 8, 0, 0, DateTimeKind.Utc));
			first.IsRead = true;
			first.Enclosure = new Enclosure("http://127.0.0.1/show.mp3", "audio/mpeg", 2048);
			channel.Items.Add(first);
			channel.Items.Add(TestData.Item("g2", "second", new DateTime(2026, 12, 17, 8, 0, 0, DateTimeKind.Utc)));

			// The returned name is what FileToChannel takes back with the same config.
			string fileName = SmartRssFile.ChannelToFile(channel, null, config);
			Rss20Channel read = SmartRssFile.FileToChannel(fileName, config);

			Assert.Equal("News & more", read.Title);
			Assert.Equal(channel.Link, read.Link);
			Assert.Equal(channel.ChannelUrl, read.ChannelUrl);
			Assert.Equal(2, read.Items.Count);
			Assert.Equal(new[] { "g1", "g2" }, new[] { read.Items[0].Guid, read.Items[1].Guid });
			Assert.True(read.Items[0].IsRead);
			Assert.False(read.Items[1].IsRead);
			// Of the two items only g1 is marked read, so one stays unread: 1.
			Assert.Equal(1, read.NewItemCount);
			// The description lives in its own file under SubDataPath, named by the item's
			// DesFileName, not in the channel file.
			Assert.Equal("<p>first</p>", SmartRssFile.ReadFile(config.SubDataPath, read.Items[0].DesFileName));
			// The read date is brought to UTC before comparing, so only the instant must match,
			// not the DateTimeKind it comes back with.
			Assert.Equal(first.PubDate, read.Items[0].PubDate.ToUniversalTime());
			// The stored address stays encoded; the podcast download decodes it.
			Assert.Equal("http://127.0.0.1/show.mp3", System.Web.HttpUtility.UrlDecode(read.Items[0].Enclosure.Url));
			Assert.Equal(2048, read.Items[0].Enclosure.Length);
			// Only the first item was given an enclosure; the second must not gain one on reading.
			Assert.Null(read.Items[1].Enclosure);
			// One of the two items has an enclosure, so the channel counts one podcast show.
			Assert.Equal(1, read.PodcastShowCount);
		}

		[Fact]
		public void AFeedsLinksKeepTheirEncodedAmpersand()
		{
			// In the feed text the raw & is escaped as &amp;, as XML requires, while %26 is part
			// of the address itself.
			string feed = "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>t</title><link>http://127.0.0.1/?q=a%26b&amp;n=1</link>" +
				"<item><title>i</title><link>http://127.0.0.1/story?q=a%26b&amp;n=1</link></item></channel></rss>";
			System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(new System.IO.StringReader(feed));
			Rss20Channel channel = new Rss20ChannelReader(reader).Read();
			Assert.Equal("http://127.0.0.1/?q=a%26b&n=1", channel.Link);
			Assert.Equal("http://127.0.0.1/story?q=a%26b&n=1", channel.Items[0].Link);
		}

		[Fact]
		public void MissingChannelFileGivesAnEmptyChannel()
		{
			// "none" was never written, so the read gives an empty list instead of failing.
			Rss20Channel read = SmartRssFile.FileToChannel("none", TestData.NewConfig());
			Assert.Equal(0, read.Items.Count);
		}

		[Fact]
		public void InsertKeepsDateOrderReplacesNewerAndDropsOlderDuplicates()
		{
			SmartRssConfig config = TestData.NewConfig();
			Rss20ItemCollection items = new Rss20ItemCollection();
			DateTime day = new DateTime(2026, 12, 10);
			// Insert returns 1 for an item it adds. The dates a = day+2, b = day and c = day+1
			// must end up newest first: a, c, b.
			Assert.Equal(1, items.Insert(TestData.Item("a", "a", day.AddDays(2)), config));
			Assert.Equal(1, items.Insert(TestData.Item("b", "b", day), config));
			Assert.Equal(1, items.Insert(TestData.Item("c", "c", day.AddDays(1)), config));
			Assert.Equal(new[] { "a", "c", "b" }, Guids(items));

			// A newer duplicate replaces the stored entry in place; an older one is dropped.
			Rss20Item newer = TestData.Item("c", "c2", day.AddDays(1).AddHours(1));
			// c at day+1 plus one hour is newer than the stored c at day+1, so it takes index 1
			// and Insert still counts it as added.
			Assert.Equal(1, items.Insert(newer, config));
			Assert.Same(newer, items[1]);
			// The stored a is dated day+2, so an a dated day is older: Insert returns 0 and the
			// description stays "a".
			Assert.Equal(0, items.Insert(TestData.Item("a", "old", day), config));
			Assert.Equal("a", items[0].Description);
			Assert.Equal(3, items.Count);
		}

		[Fact]
		public void UndatedDuplicateKeepsReadFlagOnlyWhenTextIsUnchanged()
		{
			SmartRssConfig config = TestData.NewConfig();
			Rss20Channel channel = new Rss20Channel();
			// DateTime.MinValue makes the item undated, so no date can decide between it and a
			// duplicate.
			Rss20Item stored = TestData.Item("u", "same text", DateTime.MinValue);
			stored.IsRead = true;
			channel.Items.Add(stored);
			channel.Items.Add(TestData.Item("d", "dated", new DateTime(2026, 12, 1)));
			string fileName = SmartRssFile.ChannelToFile(channel, null, config);
			Rss20ItemCollection items = SmartRssFile.FileToChannel(fileName, config).Items;

			Rss20Item same = TestData.Item("u", "same text", DateTime.MinValue);
			// The file name is taken before Insert, since the entry holding it is replaced.
			string replacedFile = items[items.FindIndexByGuid("u")].DesFileName;
			// Same guid and same text: Insert returns 0 and carries the stored read flag over to
			// the new object, which is not flagged as newly added.
			Assert.Equal(0, items.Insert(same, config));
			Assert.True(same.IsRead);
			Assert.False(same.NewlyAdded);
			// The replaced entry's text file goes; the new entry gets its own when saved.
			Assert.Equal("", SmartRssFile.ReadFile(config.SubDataPath, replacedFile));

			Rss20Item changed = TestData.Item("u", "new text", DateTime.MinValue);
			// Changed text counts as a new item: it is added unread and replaces the stored u at
			// index 0, so the count stays 2.
			Assert.Equal(1, items.Insert(changed, config));
			Assert.False(changed.IsRead);
			Assert.Same(changed, items[0]);
			Assert.Equal(2, items.Count);
		}

		[Fact]
		public void RemoveRangeDeletesTheDroppedDescriptions()
		{
			SmartRssConfig config = TestData.NewConfig();
			Rss20Channel channel = new Rss20Channel();
			channel.Items.Add(TestData.Item("a", "keep", new DateTime(2026, 12, 2)));
			// b is the older item, so it sorts to index 1 and is the one RemoveRange drops.
			channel.Items.Add(TestData.Item("b", "drop", new DateTime(2026, 12, 1)));
			string fileName = SmartRssFile.ChannelToFile(channel, null, config);
			Rss20ItemCollection items = SmartRssFile.FileToChannel(fileName, config).Items;
			string dropped = items[1].DesFileName;

			// One item is removed starting at index 1.
			items.RemoveRange(1, 1, config);

			Assert.Equal(1, items.Count);
			Assert.Equal("", SmartRssFile.ReadFile(config.SubDataPath, dropped));
			Assert.Equal("keep", SmartRssFile.ReadFile(config.SubDataPath, items[0].DesFileName));
		}

		/// <summary>
		/// Copies the guids in list order, so a whole order can be compared in one assert.
		/// </summary>
		private static string[] Guids(Rss20ItemCollection items)
		{
			string[] guids = new string[items.Count];
			for (int i = 0; i < items.Count; i++)
				guids[i] = items[i].Guid;
			return guids;
		}
	}
}
