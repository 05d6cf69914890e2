/*
 * Serializable holder for one feed item, filled by Rss20ItemReader for RSS and AtomEntryReader for
 * Atom. String fields start empty, PubDate starts at MinValue, and Enclosure stays null until set.
 * DownloadListView uses that null to skip items without media.
 */
using System;

namespace SmartRss {
	/// <summary>
	/// Represents an RSS 2.0 Item
	/// </summary>
	[Serializable]
	public class Rss20Item {
		private string _title = String.Empty;
		private string _link = String.Empty;
		private string _description = String.Empty;
		private string _author = String.Empty;
		private Rss20ItemCategoryCollection _categories;
		private string _source = String.Empty;
		private string _source2 = String.Empty;
		private string _comments = String.Empty;
		/// <summary>
		/// Rss20ItemReader fills an empty guid with Helper.GetMD5 of the link.
		/// </summary>
		private string _guid = String.Empty;
		/// <summary>
		/// MinValue means no date was read; both item readers then set NoPubDate.
		/// </summary>
		private DateTime _pubDate = System.DateTime.MinValue;
		private bool _noPubDate = false;
		private string _encodedContent = String.Empty;

		public Rss20Item() {
			_categories = new Rss20ItemCategoryCollection();
		}
		/// <summary>
		/// The title of the item.
		/// Example: Venice Film Festival Tries to Quit Sinking
		/// </summary>
		public string Title {
			get {
				return _title;
			}
			set {
				_title = value;
			}
		}
		/// <summary>
		/// The URL of the item.
		/// Example: http://www.nytimes.com/2002/07/19/movies/19FEST.html
		/// </summary>
		public string Link {
			get {
				return _link;
			}
			set {
				_link = value;
			}
		}
		/// <summary>
		/// The item synopsis.
		/// Example: Some of the most heated chatter at the Venice Film Festival this week was about the way that the arrival of the stars at the Palazzo del Cinema was being staged. 
		/// </summary>
		public string Description {
			// Atom fills this from content or summary without decoding; RSS fills it from
			// description, HTML-decoded and trimmed.
			get {
				return _description;
			}
			set {
				_description = value;
			}
		}
		/// <summary>
		/// Email address of the author of the item.
		/// </summary>
		public string Author {
			get {
				return _author;
			}
			set {
				_author = value;
			}
		}
		/// <summary>
		/// Includes the item in one or more categories. 
		/// Example: business, 2004-forecasts
		/// </summary>
		public Rss20ItemCategoryCollection CategoryCollection {
			get {
				return _categories;
			}
		}
		/// <summary>
		/// The RSS channel that the item came from.
		/// </summary>
		public string Source {
			get {
				return _source;
			}
			set {
				_source = value;
			}
		}
		/// <summary>
		/// RSS@Harvard Source Element check
		/// </summary>
		public string Source2 {
			get {
				return _source2;
			}
			set {
				_source2 = value;
			}
		}
		/// <summary>
		/// URL of a page for comments relating to the item. 
		/// </summary>
		public string Comments {
			get {
				return _comments;
			}
			set {
				_comments = value;
			}
		}
		/// <summary>
		/// A string that uniquely identifies the item. 
		/// </summary>
		public string Guid {
			get {
				return _guid;
			}
			set {
				_guid = value;
			}
		}
		/// <summary>
		/// Indicates when the item was published. 
		/// Example: Sun, 19 May 2002 15:21:36 GMT
		/// </summary>
		public DateTime PubDate {
			get {
				return _pubDate;
			}
			set {
				_pubDate = value;
			}
		}
		/// <summary>
		/// Sets value that in case that publish date was not found
		/// </summary>
		public bool NoPubDate {
			get {
				return _noPubDate;
			}
			set {
				_noPubDate = value;
			}
		}
		/// <summary>
		/// encoded content
		/// </summary>
		public string EncodedContent {
			// Returns Description while no encoded content is set, and setting an empty string
			// also falls back to it. Rss20ItemReader relies on this when it checks whether there
			// is any text to search for an enclosure.
			get {
				if (_encodedContent == String.Empty) {
					return _description;
				}
				return _encodedContent;
			}
			set {
				_encodedContent = value;
			}
		}
		/// <summary>
		/// Null for items without media; DownloadListView.findShows skips such items.
		/// </summary>
		private Enclosure _enclosure;
		/// <summary>
		/// describes a media object attached to an item
		/// </summary>
		public Enclosure Enclosure {
			get {
				return _enclosure;
			}
			set {
				_enclosure = value;
			}
		}
	}
}
