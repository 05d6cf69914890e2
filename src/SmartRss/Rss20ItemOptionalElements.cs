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
	public partial class Rss20Item {
		private Rss20ItemCategoryCollection _categories;
		private string _source = String.Empty;
		private string _source2 = String.Empty;
		private string _comments = String.Empty;
		private string _encodedContent = String.Empty;

		public Rss20Item() {
			_categories = new Rss20ItemCategoryCollection();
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
	}
}
