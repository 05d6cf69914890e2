/*
 * Message-only exception type; its constructor just forwards the text to Exception.
 */
using System;

namespace SmartRss {
	/// <summary>
	/// Summary description for RssMissingElementException.
	/// </summary>
	public class RssMissingElementException : Exception {
		public RssMissingElementException(string msg) : base(msg) {
		}
	}
}
