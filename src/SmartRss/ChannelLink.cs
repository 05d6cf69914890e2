/*
 * Holds what the application keeps about one subscribed feed: title, feed file name, URL, item
 * counts and category. An ArrayList-backed collection holds these entries and can sort them by
 * title and search them by URL. The collection also exposes its ArrayList through List, so callers
 * can add or cast entries directly and bypass the typed indexer.
 */
using System;
using System.Collections;

namespace SmartRss {
	/// <summary>
	/// Summary description for ChannelLink.
	/// </summary>
	public class ChannelLink {
		private string _title = String.Empty;
		private string _channelFileName = String.Empty;
		private string _channelUrl = String.Empty;
		private int _newItemCount;
		private int _totalItemCount;
		protected int _podcastShowCount;

		/// <summary>
		/// Public and null by default; the Category property reports null as "Un-Categorized", but
		/// code that reads this field directly sees null.
		/// </summary>
		public string _category = null;

		//############################################
		//Constructor
		//############################################
		/// <summary>
		/// Summary description for ChannelLink.
		/// </summary>
		public ChannelLink() {
		}//ChannelLink [Constructor]

		//############################################
		//Properties
		//############################################
		public string Title {
			get {
				return _title;
			}
			set {
				this._title = value;
			}
		}//Title [Property]
		public string ChannelFileName {
			get {
				return _channelFileName;
			}
			set {
				_channelFileName = value;
			}
		}//ChannelFileName [Property]
		public string ChannelUrl {
			get {
				return _channelUrl;
			}
			set {
				_channelUrl = value;
			}
		}//ChannelUrl [Property]

		/// <summary>
		/// Negative counts are clamped to zero on both set and get, so a decrement below zero reads
		/// back as 0.
		/// </summary>
		public int NewItemCount {
			get {
				if (_newItemCount < 0) {
					_newItemCount = 0;
				}
				return _newItemCount;
			}
			set {
				if (value < 0) {
					_newItemCount = 0;
				} else {
					_newItemCount = value;
				}
			}
		}
		public int TotalItemCount {
			get {
				return _totalItemCount;
			}
			set {
				_totalItemCount = value;
			}
		}

		public int PodcastShowCount {
			get {
				return _podcastShowCount;
			}
			set {
				_podcastShowCount = value;
			}
		}


		public string Category {
			get {
				if (_category == null) return "Un-Categorized";
				else return _category;
			}
			set {
				_category = value;
			}
		}

	}

	public class ChannelLinkCollection {
		private ArrayList _list;

		//############################################
		//Constructor
		//############################################
		public ChannelLinkCollection() {
			List = new ArrayList();
		}

		//############################################
		//Properties
		//############################################
		public ArrayList List {
			get {
				return _list;
			}
			set {
				_list = value;
			}
		}

		public ChannelLink this[int index] {
			get {return (ChannelLink) List[index];}
			set {List[index] = value;}
		}

		public int Add(ChannelLink value) {
			return List.Add(value);
		}

		public int Count {
			get {
				return List.Count;
			}
		}

		public void Sort() {
			ChannelLinkComparer co = new ChannelLinkComparer();
			List.Sort(co);
		}

		public void Clear() {
			List.Clear();
		}

		/// <summary>
		/// Linear scan with exact, case-sensitive string equality; returns the first matching
		/// index, or -1 when no entry matches.
		/// </summary>
		public int FindByUrl(string url) {
			for (int j = 0; j < List.Count; j ++) {
				if (this[j].ChannelUrl == url) { return j; }
			}
			return -1;
		}


	}

	public class ChannelLinkComparer: IComparer{
		int IComparer.Compare( Object x, Object y ) {
			// Sorts ascending by Title using String.CompareTo, which compares by culture.
			return ((ChannelLink)x).Title.CompareTo(((ChannelLink)y).Title);
		}
	}
}
