/*
 * Exception thrown when an rss root declares a version other than 2.0.
 */
using System;

namespace SmartRss {
	/// <summary>
	/// Summary description for RssInvalidVersionException.
	/// </summary>
	public class RssInvalidVersionException : Exception {
		public RssInvalidVersionException(string msg) : base(msg) {
		}
	}
}
