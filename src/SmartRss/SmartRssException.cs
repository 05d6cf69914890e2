/*
 * General message-only exception type; the text goes straight to Exception.
 */
using System;

namespace SmartRss {
	/// <summary>
	/// Summary description for SmartRssException.
	/// </summary>
	public class SmartRssException : Exception{
		public SmartRssException(string msg) : base(msg) {

		}
	}
}
