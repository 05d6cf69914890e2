/*
 * Retrieves a list of channel links one after another on a background thread and shows each
 * one's state in a RetrieveFeedsView. A link whose address the subscription list already holds
 * updates that channel; any other link is added to the list when it succeeds. Afterwards the list
 * is sorted and saved. Cancel stops after the current link.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CF.Localization;

namespace SmartRss
{
	public enum RetrieveState
	{
		Queued, Retrieving, Succeed, Failed
	}

	/// <summary>
	/// What RetrieveFeedsView shows for one link.
	/// </summary>
	public class ChannelRetrieveStatus
	{
		private string _title = string.Empty;
		private string _message = string.Empty;
		private RetrieveState _state = RetrieveState.Queued;

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public string Message
		{
			get { return _message; }
			set { _message = value; }
		}

		public RetrieveState State
		{
			get { return _state; }
			set { _state = value; }
		}
	}

	public class RetrieveFeeds : LocalizedForm
	{
		private MainMenu mainMenu1;
		private MenuItem mnuDone;
		private RetrieveFeedsView _view;
		private SmartRssConfig _config;
		private ChannelLinkCollection _links;
		private Feeds2 _feeds2;
		private bool _autoClose;
		private bool _dirty = false;
		private bool _hasError = false;
		private bool _retrieving = false;
		private bool _cancelled = false;

		public RetrieveFeeds(SmartRssConfig config, ChannelLinkCollection links, Feeds2 feeds2, bool autoClose)
		{
			InitializeComponent();
			_config = config;
			_links = links;
			_feeds2 = feeds2;
			_autoClose = autoClose;

			this.Font = new Font(this.Font.Name, _config.FontSize, FontStyle.Regular);
			AddMenusToDictionary();
			UpdateResources();

			_view = new RetrieveFeedsView();
			_view.Parent = this;
			_view.Font = this.Font;
			_view.Bounds = this.ClientRectangle;
			_view.AddChannelLinks(links, _config.Lang);
		}

		/// <summary>
		/// True when a channel got new items or a new channel was added.
		/// </summary>
		public bool Dirty
		{
			get { return _dirty; }
		}

		/// <summary>
		/// True when a link failed or the retrieval was cancelled.
		/// </summary>
		public bool HasError
		{
			get { return _hasError; }
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new MainMenu();
			this.mnuDone = new MenuItem();
			this.mainMenu1.MenuItems.Add(this.mnuDone);
			this.mnuDone.Text = "Cancel";
			this.mnuDone.Click += new EventHandler(this.mnuDone_Click);
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.ClientSize = new Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "RetrieveFeeds";
			this.Text = Helper.GetText("mainFrm_msgRetrieving", "Retrieving news...");
			this.Load += new EventHandler(this.RetrieveFeeds_Load);
		}

		protected override void AddMenusToDictionary()
		{
			AddMenuToDictionary(mnuDone, "RetrieveFeeds_mnuCancel");
		}

		private void RetrieveFeeds_Load(object sender, EventArgs e)
		{
			_retrieving = true;
			Thread thread = new Thread(new ThreadStart(RetrieveProc));
			thread.IsBackground = true;
			thread.Start();
		}

		private void mnuDone_Click(object sender, EventArgs e)
		{
			if (_retrieving)
				_cancelled = true;
			else
				Close();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The list still has to be saved: stop after the current link and close when done.
			if (_retrieving)
			{
				_cancelled = true;
				_autoClose = true;
				e.Cancel = true;
			}
			base.OnClosing(e);
		}

		private void RetrieveProc()
		{
			for (int i = 0; i < _links.Count && !_cancelled; i++)
			{
				ChannelRetrieveStatus status = (ChannelRetrieveStatus)_view.Items[i].Tag;
				status.State = RetrieveState.Retrieving;
				status.Message = Helper.GetText("RetrieveFeeds_msgRetrieving", "Retrieving...");
				this.Invoke(new EventHandler(InvokeRefresh));

				ChannelLink link = _links[i];
				int index = _feeds2.Items.FindByUrl(link.ChannelUrl);
				if (index >= 0)
					link = _feeds2[index];
				try
				{
					// The schedule timer retrieves under the same lock.
					lock (_feeds2)
					{
					if (_feeds2.RetrieveChannel(link))
						_dirty = true;
					if (index < 0)
					{
						_feeds2.Items.Add(link);
						_dirty = true;
					}
					}
					status.Title = link.Title;
					status.State = RetrieveState.Succeed;
					status.Message = Helper.GetText("RetrieveFeeds_msgSucceed", "Done.");
				}
				catch (Exception exc)
				{
					_hasError = true;
					status.State = RetrieveState.Failed;
					status.Message = exc.Message;
				}
			}
			if (_cancelled)
				_hasError = true;

			lock (_feeds2)
			{
				_feeds2.Items.Sort();
				_feeds2.ToFile();
			}
			_retrieving = false;
			this.Invoke(new EventHandler(InvokeFinish));
		}

		private void InvokeRefresh(object sender, EventArgs e)
		{
			_view.Refresh();
		}

		private void InvokeFinish(object sender, EventArgs e)
		{
			if (_autoClose)
			{
				Close();
				return;
			}
			mnuDone.Text = Helper.GetText("RetrieveFeeds_mnuDone", "Done");
			_view.Refresh();
		}
	}
}
