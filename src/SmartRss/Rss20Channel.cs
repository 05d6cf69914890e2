/*
 * Serializable holder for one parsed feed's channel fields and items, filled by Rss20Reader for
 * RSS 2.0 and by AtomReader for Atom. Strings default to empty and dates to MinValue. The readers
 * use these defaults to spot missing elements before they substitute values and set the No...
 * flags.
 */
using System;

namespace SmartRss {
	/// <summary>
	/// Represents an RSS 2.0 channel
	/// </summary>
	[Serializable]
	public class Rss20Channel {
		/// <summary>
		/// Strings start empty rather than null, so readers can compare against "" and callers can
		/// append without null checks.
		/// </summary>
		private string _title = String.Empty;
		private string _link = String.Empty;
		private string _description = String.Empty;
		private string _language = String.Empty;
		private string _copyright = String.Empty;
		private string _managingEditor = String.Empty;
		private string _webMaster = String.Empty;
		private DateTime _pubDate = System.DateTime.MinValue;
		private bool _noPubDate = false;
		/// <summary>
		/// Stays MinValue until read; both readers replace a remaining MinValue with the current
		/// time and set NoLastBuildDate.
		/// </summary>
		private DateTime _lastBuildDate = System.DateTime.MinValue;
		private bool _noLastBuildDate = false;
		private string _generator = String.Empty;
		private string _docs = String.Empty;
		/// <summary>
		/// Filled from the ttl element through Helper.ParseTimeSpan; zero when absent.
		/// </summary>
		private TimeSpan _timeToLive;
		private string _channelUrl = String.Empty;

		/// <summary>
		/// Created in the constructor and exposed only through a getter, so readers add to it but
		/// never replace it.
		/// </summary>
		private Rss20ItemCollection itemList;

		//############################################
		//Constructor
		//############################################
		public Rss20Channel() {
			itemList = new Rss20ItemCollection();
		}

		//############################################
		//Properties
		//############################################
		/// <summary>
		/// The name of the channel. It's how people refer to your service. If you have an HTML website that contains the same information as your RSS file, the title of your channel should be the same as the title of your website.
		/// Example: GoUpstate.com News Headlines
		/// </summary>
		public string Title {
			// AtomReader keeps the first title it meets and, when there is none, copies Link here.
			get {
				return _title;
			}
			set {
				this._title = value;
			}
		}
		/// <summary>
		/// The URL to the HTML website corresponding to the channel.
		/// </summary>
		public string Link {
			// RSS stores the URL-decoded element text; Atom stores the href of the link whose rel
			// is alternate.
			get {
				return _link; 
			}
			set {
				_link = value;
			}
		}
		/// <summary>
		/// Phrase or sentence describing the channel.
		/// Example: The latest news from GoUpstate.com, a Spartanburg Herald-Journal Web site
		/// </summary>
		public string Description {
			get {
				return _description;
			}
			set {
				_description = value;
			}
		}
		/// <summary>
		/// The language the channel is written in. This allows aggregators to group all Italian language sites, for example, on a single page. A list of allowable values for this element, as provided by Netscape, is here. You may also use values defined by the W3C. 
		/// Example: en-us
		/// </summary>
		public string Language {
			get {
				return _language;
			}
			set {
				_language = value;
			}
		}
		/// <summary>
		/// Copyright notice for content in the channel.
		/// Example: Copyright 2002, Spartanburg Herald-Journal
		/// </summary>
		public string Copyright {
			get {
				return _copyright;
			}
			set {
				_copyright = value;
			}
		}
		/// <summary>
		/// Email address for person responsible for editorial content.
		/// </summary>
		public string ManagingEditor {
			get {
				return _managingEditor;
			}
			set {
				_managingEditor = value;
			}
		}
		/// <summary>
		/// Email address for person responsible for technical issues relating to channel.
		/// </summary>
		public string WebMaster {
			// Atom feeds put the feed author's name here.
			get {
				return _webMaster;
			}
			set {
				_webMaster = value;
			}
		}
		/// <summary>
		/// The publication date for the content in the channel. For example, the New York Times publishes on a daily basis, the publication date flips once every 24 hours. That's when the pubDate of the channel changes. 
		/// Example: Thu, 23 May 2002 09:58:57 EST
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
		/// The last time the content of the channel changed. 
		/// Example: Thu, 23 May 2002 09:58:57 EST
		/// </summary>
		public DateTime LastBuildDate {
			// Rss20Reader substitutes the current UTC time and AtomReader the current local time
			// when the feed has none.
			get {
				return _lastBuildDate;
			}
			set {
				_lastBuildDate = value;
			}
		}
		/// <summary>
		/// Sets value that in case that last build date was not found
		/// </summary>
		public bool NoLastBuildDate {
			// True when LastBuildDate holds a substituted time rather than one read from the feed.
			get {
				return _noLastBuildDate;
			}
			set {
				_noLastBuildDate = value;
			}
		}
		/// <summary>
		/// A string indicating the program used to generate the channel
		/// </summary>
		public string Generator {
			get {
				return _generator;
			}
			set {
				_generator = value;
			}
		}

		/// <summary>
		/// A URL that points to the documentation for the format used in the RSS file. It's for people who might stumble across an RSS file on a Web server 25 years from now and wonder what it is.
		/// </summary>
		public string Docs {
			get {
				return _docs;
			}
			set {
				_docs = value;
			}
		}
		/// <summary>
		/// The time the channel took to load
		/// </summary>
		public TimeSpan TimeToLive {
			// Rss20Reader fills this from the ttl element; Atom feeds leave it zero.
			get {
				return _timeToLive;
			}
			set {
				_timeToLive = value;
			}
		}

		/// <summary>
		/// The collection of items.
		/// </summary>
		public Rss20ItemCollection Items {
			get {
				return itemList;
			}
		}

		/// <summary>
		/// The address the channel is retrieved from.
		/// </summary>
		public string ChannelUrl {
			get {
				return _channelUrl;
			}
			set {
				_channelUrl = value;
			}
		}

		/// <summary>
		/// The number of items not read yet.
		/// </summary>
		public int NewItemCount {
			get {
				int count = 0;
				for (int i = 0; i < itemList.Count; i++) {
					if (!itemList[i].IsRead) count++;
				}
				return count;
			}
		}

		/// <summary>
		/// The number of items with a podcast enclosure.
		/// </summary>
		public int PodcastShowCount {
			get {
				int count = 0;
				for (int i = 0; i < itemList.Count; i++) {
					if (PodCast.ShowManager.HasPodcast(itemList[i])) count++;
				}
				return count;
			}
		}
	}
}
