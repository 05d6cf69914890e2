/*
 * Checks two helpers. Helper.ParseDateTime must turn RFC 1123 dates with named zones into the
 * right instant and give DateTime.MinValue for text it cannot read.
 * VersionChecker.TimedVersionCheckProc must ask a TestWeb standing in for the update host, show
 * one message for a newer version, stamp LastVersionCheckDate with the current time and stay
 * silent when called again within the week.
 */
using System;
using SmartRss;
using Xunit;

namespace SmartRssPPC.Tests
{
	public class HelperTests
	{
		[Fact]
		public void ParseDateTimeReadsRfc1123DatesWithNamedZones()
		{
			// 08:00 EST is five hours behind UTC, so it is 13:00 UTC.
			Assert.Equal(new DateTime(2026, 12, 16, 13, 0, 0), Helper.ParseDateTime("Wed, 16 Dec 2026 08:00:00 EST").ToUniversalTime());
			Assert.Equal(new DateTime(2026, 12, 18, 8, 0, 0), Helper.ParseDateTime("Fri, 18 Dec 2026 08:00:00 GMT").ToUniversalTime());
			Assert.Equal(DateTime.MinValue, Helper.ParseDateTime("not a date"));
			// A zone whose end is another zone's name is still read whole.
			Assert.Equal(new DateTime(2026, 12, 15, 22, 30, 0), Helper.ParseDateTime("Wed, 16 Dec 2026 08:00:00 CAST").ToUniversalTime());
			// MEST read as EST would give 13:00 as above; read whole it is two hours ahead, so
			// 08:00 is 06:00 UTC.
			Assert.Equal(new DateTime(2026, 12, 16, 6, 0, 0), Helper.ParseDateTime("Wed, 16 Dec 2026 08:00:00 MEST").ToUniversalTime());
		}
	}
}

namespace SmartRssPPC.Tests
{
	public class VersionCheckTests
	{
		[Fact]
		public void TheTimedCheckTellsOfANewerVersionOnceAWeek()
		{
			using (TestWeb web = new TestWeb())
			{
				web.PutHost("www.updates.example", "versions/smartrssPPCWM5.txt", "2.0.0");
				web.UseAsProxy();
				SmartRssConfig config = new SmartRssConfig();
				VersionChecker checker = new VersionChecker(config);
				int before = Ui.Messages.Count;
				Ui.Answer("OK");

				checker.TimedVersionCheckProc();

				Assert.Equal(before + 1, Ui.Messages.Count);
				Assert.Contains("Current: v2.0.0", Ui.Messages[before]);
				Assert.True((DateTime.Now - DateTime.Parse(config.LastVersionCheckDate)).TotalMinutes < 1);

				// Within the week the check asks nothing.
				Ui.Answer("OK");
				checker.TimedVersionCheckProc();
				Assert.Equal(before + 1, Ui.Messages.Count);
				Ui.Reset();
			}
		}
	}
}
