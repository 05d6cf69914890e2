/*
 * Models one podcast episode: its enclosure URL, title, sizes, date, download state and retry
 * bookkeeping. An ArrayList-backed collection holds the episodes, sorted newest first and searched
 * by URL. FileName turns the URL into a local file name, and Msg builds the status line that
 * DownloadListView draws under each title. The PodcastShowState enum at the end lists the states
 * that the list view and Msg switch on.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;

namespace SmartRss.PodCast {
	/// <summary>
	/// Summary description for PodcastShow.
	/// </summary>
	public class PodcastShow {
		protected string _url;
		protected string _title;
		protected long _length;
		protected long _downloadedLength;
		protected DateTime _showDate;
		protected PodcastShowState _state;
		protected string _msg;
		protected string _errMsg;
		protected bool _reTry;
		protected int _reTryCount;
		protected DateTime _failedTime = DateTime.MinValue;

		public PodcastShow() {
			// New shows start as UnKnown, which Msg renders as the show date instead of a state
			// word.
			_state = PodcastShowState.UnKnown;
		}

		public string Url {
			get { return _url; }
			set { _url = value; }
		}

		/// <summary>
		/// Builds a name from the decoded URL. A query string is stripped of all but ASCII letters
		/// and hyphens and put before the last path segment, so segment ep1.mp3 with query ?id=7
		/// gives idep1.mp3. Names over 32 characters become Helper.GetMD5 of the name plus its last
		/// four characters, which keeps an extension such as ".mp3". A URL with no slash after its
		/// first character, or one ending in a slash, gets Helper.GetMD5 of the raw URL plus
		/// ".mp3".
		/// </summary>
		public string FileName {
			get {
				System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("[^a-z\\-A-Z]+");

				string url = HttpUtility.UrlDecode(_url);
				int pos = url.LastIndexOf("?");
				string param = "";
				if (pos > 0) {
					param = url.Substring(pos);
					url = url.Substring(0, pos);
					param = re.Replace(param, "");
				}
				pos = url.LastIndexOf("/");
				if (pos > 0) {
					url = url.Substring(pos + 1);
					if (url != "") {
						string fName = param + url;
						if (fName.Length > 32) {
							fName = Helper.GetMD5(fName) + fName.Substring(fName.Length - 4);
						}
						return fName;
					} else {
						return Helper.GetMD5(_url) + ".mp3";
					}

				} else {
					return Helper.GetMD5(_url) + ".mp3";
				}
			}
		}

		public string Title {
			get { return _title; }
			set { _title = value; }
		}

		public long Length {
			get { return _length; }
			set { _length = value; }
		}

		public long DownloadedLength {
			get { return _downloadedLength; }
			set { _downloadedLength = value; }
		}

		public DateTime ShowDate {
			get { return _showDate; }
			set { _showDate = value; }
		}

		public PodcastShowState State {
			get { return _state; }
			// The setter locks on the show instance itself while it assigns.
			set { lock(this){ _state = value; } }
		}

		/// <summary>
		/// Joins a state word, any ErrMsg and the size text from Helper.FormatProgressStr. A
		/// localized resource string replaces the English default, and the default stays if the
		/// lookup throws. Completed omits ErrMsg, and UnKnown shows the show date instead of a
		/// state word. Downloading, Stopping and Deleting give an empty string, and for Downloading
		/// DrawItem draws a progress bar instead.
		/// </summary>
		public string Msg {
			get {
				string progressStr = Helper.FormatProgressStr(_length , _downloadedLength);
				string str = "";
				if (_state == PodcastShowState.Stopped) {
					str = "Stopped";
					try {
						str = CF.Localization.ResourceManager.Instance.GetString("podcast_stopped");
					} catch {}
					return  str + _errMsg + " " + progressStr;
				}else if (_state == PodcastShowState.Waiting) {
					str = "Waiting";
					try {
						str = CF.Localization.ResourceManager.Instance.GetString("podcast_waiting");
					} catch {}
					return  str + _errMsg + " " + progressStr;
				}else if (_state == PodcastShowState.Paused) {
					str = "Paused";
					try {
						str = CF.Localization.ResourceManager.Instance.GetString("podcast_paused");
					} catch {}
					return  str + _errMsg + " " + progressStr;
				}else if (_state == PodcastShowState.Completed) {
					str = "Completed";
					try {
						str = CF.Localization.ResourceManager.Instance.GetString("podcast_completed");
					} catch {}
					return  str + " " + progressStr;
				}else if (_state == PodcastShowState.Failed) {
					str = "Failed";
					try {
						str = CF.Localization.ResourceManager.Instance.GetString("podcast_failed");
					} catch {}
					return  str + _errMsg + " " + progressStr;
				} else if (_state == PodcastShowState.UnKnown) {
					return _showDate.ToString("MMM dd, yyyy HH:mm") + " - " + progressStr;
				} else {
					return "";
				}

			}
		}
		public string ErrMsg {
			get { return _errMsg; }
			set { _errMsg = value; }
		}


		public bool ReTry {
			get { return _reTry; }
			set { _reTry = value; }
		}

		public int ReTryCount {
			get { return _reTryCount; }
			set { _reTryCount = value; }
		}

		public DateTime FailedTime {
			get { return _failedTime; }
			set { _failedTime = value; }
		}
	}


	public class PodcastShowCollection {
		private ArrayList _list;

		public ArrayList List {
			get { return _list; }
			set { _list = value; }
		}


		public PodcastShowCollection() {
			_list = new ArrayList();
		}

		public PodcastShow this[int index] {
			get {return (PodcastShow) _list[index];}
			set {_list[index] = value;}
		}

		public int Add(PodcastShow value) {
			return _list.Add(value);
		}

		public void RemoveAt(int index) {
			_list.RemoveAt(index);
		}

		public int Count {
			get {
				return _list.Count;
			}
		}

		public void Sort() {
			PodcastShowComparer co = new PodcastShowComparer();
			List.Sort(co);
		}

		/// <summary>
		/// Returns the first index with an exactly equal Url, or -1.
		/// </summary>
		public int FindByUrl(string url) {
			for (int j = 0; j < _list.Count; j ++) {
				if (this[j].Url == url) { return j; }
			}
			return -1;
		}


	}

	/// <summary>
	/// Same ordering as the list view's comparer: later ShowDate first, Title ascending on ties.
	/// </summary>
	public class PodcastShowComparer: IComparer{
		int IComparer.Compare( Object x, Object y ) {
			if (((PodcastShow)x).ShowDate == ((PodcastShow)y).ShowDate) {
				return ((PodcastShow)x).Title.CompareTo(((PodcastShow)y).Title);
			} else {
				if (((PodcastShow)x).ShowDate > ((PodcastShow)y).ShowDate) {
					return -1;
				} else {
					return 1;
				}
			}
		}
	}
}

namespace SmartRss {
	/// <summary>
	/// States a show moves through; DownloadListView picks icons from them and Msg picks the status
	/// text.
	/// </summary>
	public enum PodcastShowState {
		Stopped, Downloading, Completed, Waiting, Paused, Failed, UnKnown, Stopping, Deleting
	}
}
