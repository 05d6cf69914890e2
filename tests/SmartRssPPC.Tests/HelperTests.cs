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
			Assert.Equal(new DateTime(2026, 12, 16, 13, 0, 0), Helper.ParseDateTime("Wed, 16 Dec 2026 08:00:00 EST").ToUniversalTime());
			Assert.Equal(new DateTime(2026, 12, 18, 8, 0, 0), Helper.ParseDateTime("Fri, 18 Dec 2026 08:00:00 GMT").ToUniversalTime());
			Assert.Equal(DateTime.MinValue, Helper.ParseDateTime("not a date"));
		}
	}
}
