/*
 * Exception thrown when a feed's root element is neither rss nor feed.
 */
using System;

namespace SmartRss {
	/// <summary>
	/// Summary description for RssInvalidFeedException.
	/// </summary>
	public class RssInvalidFeedException : Exception {
		public RssInvalidFeedException(string msg) : base(msg) {
		}
	}
}
