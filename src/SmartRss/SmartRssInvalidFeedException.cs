/*
 * Message-only exception type whose constructor passes the text straight to Exception.
 */
using System;

namespace SmartRss {
	/// <summary>
	/// Summary description for SmartRssInvalidFeedException.
	/// </summary>
	public class SmartRssInvalidFeedException : Exception {
		public SmartRssInvalidFeedException(string msg) : base(msg) {
		}
	}
}
