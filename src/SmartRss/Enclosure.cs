/*
 * Holds a media attachment's URL, MIME type and byte length; the item reader stores "" and 0 when
 * the feed omits type or length.
 */
using System;

namespace SmartRss {
	public class Enclosure {
		protected string _url;
		protected string _type;
		protected long _length;

		public Enclosure(string url, string type, long length) {
			_url = url;
			_type = type;
			_length = length;
		}


		public string Url {
			get { return _url; }
			set { _url = value; }
		}

		public string Type {
			get { return _type; }
			set { _type = value; }
		}

		public long Length {
			get { return _length; }
			set { _length = value; }
		}
	}
}
