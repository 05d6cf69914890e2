/*
 * Shows podcast shows in a list view and lets the user play, queue for download, start, stop or
 * delete the selected show, or start or stop all of them, through a main menu, an optional context
 * menu and a bottom toolbar. Every action reads the PodcastShow stored in the selected row's Tag
 * and hands it to the shared ShowManager. ShowManager's Can... checks decide which commands are
 * enabled whenever a menu pops up or the selection changes. SetupToolBar reruns those checks after
 * actions that change a show, and a timer repaints the list every three seconds. The constructor
 * runs InitializeComponent before anything else, because localization, the list view and the
 * toolbar images all use the controls it creates.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CF.Localization;

namespace SmartRss.PodCast
{
	/// <summary>
	/// Summary description for DownloadList.
	/// </summary>
	public class DownloadList : LocalizedForm
	{
		/// <summary>
		/// Shared with the rest of the program; every command on this form delegates to it, passing
		/// the selected row's show.
		/// </summary>
		private ShowManager _showManager;
		/// <summary>
		/// Created in the constructor rather than in the designer code; each row's Tag holds the
		/// PodcastShow it displays, and every handler casts it back.
		/// </summary>
		private DownloadListView _downloadListView;
		protected SmartRssConfig _config = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem mnuStart;
		private System.Windows.Forms.MenuItem mnuStartAll;
		private System.Windows.Forms.MenuItem mnuStartSelected;
		private System.Windows.Forms.MenuItem mnuStop;
		private System.Windows.Forms.MenuItem mnuStopAll;
		private System.Windows.Forms.MenuItem mnuStopSelected;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.MenuItem mnuPlay;
		private System.Windows.Forms.MenuItem mnuDownload;
		private System.Windows.Forms.MenuItem mnuDeletePodcastFile;
		private System.Windows.Forms.MenuItem menuItemDone;
		/// <summary>
		/// True only when the form was opened with index -2; in that mode deleting a show also
		/// removes its row from the list.
		/// </summary>
		private bool _downloadListOnly = false;
		private System.Windows.Forms.ContextMenu contextMnu;
		private System.Windows.Forms.MenuItem contextMnuPlayPodcast;
		private System.Windows.Forms.MenuItem contextMnuDownload;
		private System.Windows.Forms.MenuItem contextMnuDeletePodcast;
		private System.Windows.Forms.MenuItem contextMnuStart;
		private System.Windows.Forms.MenuItem contextMnuStop;
		private System.Windows.Forms.ImageList tbImageList;
		private System.Windows.Forms.ToolBar mainToolBar;
		private System.Windows.Forms.ToolBarButton tbBtnDownload;
		private System.Windows.Forms.ToolBarButton tbBtnStart;
		private	System.Windows.Forms.ToolBarButton tbBtnStop;
		private System.Windows.Forms.ToolBarButton tbBtnDelete;
		private System.Windows.Forms.ToolBarButton tbBtnPlay;

		// pFeeds can be null
		public DownloadList(
			SmartRssConfig pConfig, 
			ShowManager showManager, 
			ChannelLinkCollection pFeeds, 
			int pIndex, 
			string pCatName)
		{
			InitializeComponent();

			_showManager = showManager;
			_config = pConfig;

			// Rebuilds the form font at the configured point size; the list view copies this.Font
			// further down, so it picks up the same size.
			this.Font = new Font(this.Font.Name,_config.FontSize,FontStyle.Regular);

			// Menu items are registered with their resource keys before UpdateResources runs, so
			// the localization step that follows can find them.
			AddMenusToDictionary();
			UpdateResources(); // localization

			// add list view first
			_downloadListView = new DownloadListView(pConfig);
			_downloadListView.Parent = this;
			// Fills the client area; the toolbar is docked to the bottom by InitializeComponent.
			_downloadListView.Bounds = this.ClientRectangle;
			_downloadListView.Font = this.Font;
			_downloadListView.SelectedIndexChanged+=new EventHandler(_downloadListView_SelectedIndexChanged);

			if(pConfig.EnableContextMenu)
			{
				_downloadListView.ContextMenu = this.contextMnu;
			}

			// pFeeds, pIndex and pCatName pass straight through to the list view, which fills its
			// rows from them.
			_downloadListView.AddShows(pFeeds,pIndex,showManager,pCatName);

			// An index of -2 marks the download-list-only view, which changes how deletePodcast
			// behaves.
			if(pIndex==-2)
			{
				_downloadListOnly = true;
			}
			// Images are loaded before SetupToolBar so each button's ImageIndex already refers to
			// an icon when the buttons are first enabled or disabled.
			LoadToolBarImages();
			SetupToolBar();

			// Starts the repaint cycle; InitializeComponent sets the interval to 3000 ms.
			timer1.Enabled = true;

			_downloadListView.Focus();
		}

		protected override void Dispose( bool disposing )
		{
			try
			{
				// Stops the timer first so no Tick repaints the list view while controls are torn
				// down; each icon in the image list is disposed before the base class, and any
				// exception here is swallowed.
				this.timer1.Enabled = false;
				mainToolBar.Dispose();
				for(int i=0;i<tbImageList.Images.Count;i++)
				{
					tbImageList.Images[i].Dispose();
				}
				base.Dispose (disposing);

			}
			catch{}
		}

		private void mnuDeletePodcastFile_Click(object sender, System.EventArgs e)
		{
			deletePodcast();
			SetupToolBar();
		}

		private void mnuStopAll_Click(object sender, System.EventArgs e)
		{
			// Walks every row, not just the selection, and stops only the shows ShowManager
			// reports as stoppable; DoEvents then lets pending UI messages run so the list can
			// reflect the change.
			for(int idx=0;idx<_downloadListView.Items.Count;idx++)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[idx].Tag);
				if(_showManager.CanShowBeStopped(show))
				{
					_showManager.StopShow(show);
				}
			}
			SetupToolBar();
			Application.DoEvents();
		}

		private void mnuStopSelected_Click(object sender, System.EventArgs e)
		{
			stopSelectedJob();
			SetupToolBar();
		}

		private void mnuStop_Popup(object sender, System.EventArgs e)
		{
			// Both items are reset to disabled each time the submenu opens. "All jobs" depends on
			// whether ShowManager can stop any show, and "Selected job" depends on the selected
			// row's show. With no selection the index is below 0, so "Selected job" stays off.
			mnuStopSelected.Enabled = false;
			mnuStopAll.Enabled = false;

			// stop all jobs
			if(_showManager.CanAnyShowBeStopped())
			{
				mnuStopAll.Enabled = true;
			}

			// stop selected job
			int i=_downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
				if(_showManager.CanShowBeStopped(show))
				{
					mnuStopSelected.Enabled = true;
				}
			}
		}

		private void mnuStartAll_Click(object sender, System.EventArgs e)
		{
			// Same walk as stop-all, but starts only the shows for which CanDownloadJobBeStarted
			// is true.
			for(int idx=0;idx<_downloadListView.Items.Count;idx++)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[idx].Tag);
				if(_showManager.CanDownloadJobBeStarted(show))
				{
					_showManager.StartDownloadShow(show);
				}
			}
			SetupToolBar();
			Application.DoEvents();
		}

		private void mnuStartSelected_Click(object sender, System.EventArgs e)
		{
			startSelectedJob();
			SetupToolBar();
		}

		private void mnuStart_Popup(object sender, System.EventArgs e)
		{
			// Mirrors the stop submenu: start-any for "All jobs", the selected show for "Selected
			// job".
			mnuStartSelected.Enabled = false;
			mnuStartAll.Enabled = false;

			// start all jobs
			if(_showManager.CanAnyDownloadJobBeStarted())
			{
				mnuStartAll.Enabled = true;
			}

			// start selected job
			int i=_downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
				if(_showManager.CanDownloadJobBeStarted(show))
				{
					mnuStartSelected.Enabled = true;
				}
			}
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Only repaints the rows; the enabled state of the toolbar buttons is not recalculated
			// here.
			_downloadListView.Refresh();
		}

		private void mnuPlay_Click(object sender, System.EventArgs e)
		{
			playPodcast();
		}

		private void mnuMenu_Popup(object sender, System.EventArgs e)
		{
			// Play, Download and Delete follow the selected show's checks. The Start and Stop
			// popup handlers are called at the end so their submenu items are also current when
			// the top menu opens.
			mnuPlay.Enabled = false;
			mnuDownload.Enabled = false;
			mnuDeletePodcastFile.Enabled = false;					
			
			int i = _downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
				mnuPlay.Enabled = _showManager.CanShowBePlayed(show);
				mnuDownload.Enabled = _showManager.CanShowBeDownloaded(show);	
				mnuDeletePodcastFile.Enabled = _showManager.CanShowBeDeleted(show);
			}
			
			mnuStop_Popup(sender,e);
			mnuStart_Popup(sender,e);
		}

		private void mnuDownload_Click(object sender, System.EventArgs e)
		{
			downloadPodcast();
			SetupToolBar();
		}

		private void contextMnuPlayPodcast_Click(object sender, System.EventArgs e)
		{
			playPodcast();
		}

		private void contextMnuDownload_Click(object sender, System.EventArgs e)
		{
			downloadPodcast();
		}

		private void contextMnuDeletePodcast_Click(object sender, System.EventArgs e)
		{
			deletePodcast();
		}

		private void contextMnuStart_Click(object sender, System.EventArgs e)
		{
			startSelectedJob();
		}

		private void contextMnuStop_Click(object sender, System.EventArgs e)
		{
			stopSelectedJob();
		}

		private void contextMnu_Popup(object sender, System.EventArgs e)
		{
			// Runs the same per-show checks as the toolbar, but the context menu's Start and Stop
			// act only on the selected show.
			contextMnuPlayPodcast.Enabled = false;
			contextMnuDownload.Enabled = false;
			contextMnuDeletePodcast.Enabled = false;
			contextMnuStop.Enabled = false;
			contextMnuStart.Enabled = false;

			int i = _downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
				this.contextMnuPlayPodcast.Enabled = _showManager.CanShowBePlayed(show);
				this.contextMnuDownload.Enabled = _showManager.CanShowBeDownloaded(show);
				this.contextMnuDeletePodcast.Enabled = _showManager.CanShowBeDeleted(show);
				this.contextMnuStop.Enabled = _showManager.CanShowBeStopped(show);
				this.contextMnuStart.Enabled = _showManager.CanDownloadJobBeStarted(show);
			} 			
		}
		
		private void playPodcast()
		{
			int i = _downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
				// PlayShow is called on the ShowManager type itself, not on the _showManager
				// instance.
				ShowManager.PlayShow(show);
			}
		}

		private void downloadPodcast()
		{
			int i = _downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);				
				// Only adds the show to ShowManager's download list; whether a download starts is
				// decided there.
				_showManager.AddShowToDownloadList(show);
				Application.DoEvents();
			}
		}
		
		private void deletePodcast()
		{
			int i = this._downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
				_showManager.DeletePodcastAndFile(show,true);
				// Outside download-list-only mode the row is kept; in that mode it is removed from
				// the list, matched by the show's URL.
				if(this._downloadListOnly)
				{
					_downloadListView.RemoveShowByUrl(show.Url);
				}
				Application.DoEvents();
			}
		}

		private void startSelectedJob()
		{
			// Reached from Start commands, which the menu, context-menu and toolbar checks enable
			// only when a show is selected and CanDownloadJobBeStarted allows it.
			int i=_downloadListView.SelectedIndex;
			PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);

			_showManager.StartDownloadShow(show);

			Application.DoEvents();
		}

		private void stopSelectedJob()
		{
			// Reached from Stop commands, which are enabled only when a show is selected and
			// CanShowBeStopped allows it.
			int i=_downloadListView.SelectedIndex;
			PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
			_showManager.StopShow(show);
			Application.DoEvents();
		}

		private void LoadToolBarImages()
		{
			//---------------------------------------------------------
			// load toobar image
			this.mainToolBar.ImageList = this.tbImageList;
			//---------------------------------------------------------

			Assembly _assembly;

			// Icons come from resources embedded in this assembly and are added in the order play,
			// download, start, stop, delete. The ImageIndex values below must match that order, so
			// reordering the Adds means renumbering them.
			_assembly = Assembly.GetExecutingAssembly();
			Icon ico = new Icon(_assembly.GetManifestResourceStream(Helper.GetImageResourcePath("speaker.ico")));
			tbImageList.Images.Add(ico);

			ico = new Icon(_assembly.GetManifestResourceStream(Helper.GetImageResourcePath("podDownload.ico")));
			tbImageList.Images.Add(ico);

			ico = new Icon(_assembly.GetManifestResourceStream(Helper.GetImageResourcePath("podStart.ico")));
			tbImageList.Images.Add(ico);

			ico = new Icon(_assembly.GetManifestResourceStream(Helper.GetImageResourcePath("podStop.ico")));
			tbImageList.Images.Add(ico);

			ico = new Icon(_assembly.GetManifestResourceStream(Helper.GetImageResourcePath("podDelete.ico")));
			tbImageList.Images.Add(ico);

			this.tbBtnPlay.ImageIndex = 0;
			this.tbBtnDownload.ImageIndex = 1;
			this.tbBtnStart.ImageIndex = 2;
			this.tbBtnStop.ImageIndex = 3;
			this.tbBtnDelete.ImageIndex = 4;

		}

		private void _downloadListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetupToolBar();
		}

		private void SetupToolBar()
		{
			// All five buttons are reset to disabled, then each is enabled from the selected
			// show's check, so with no selection every button stays off.
			this.tbBtnPlay.Enabled = false;
			this.tbBtnDownload.Enabled = false;
			this.tbBtnStart.Enabled = false;
			this.tbBtnStop.Enabled = false;
			this.tbBtnDelete.Enabled = false;

			// same as context menu
			int i = _downloadListView.SelectedIndex;
			if(i>=0)
			{
				PodcastShow show = (PodcastShow)(_downloadListView.Items[i].Tag);
				this.tbBtnPlay.Enabled = _showManager.CanShowBePlayed(show);
				this.tbBtnDownload.Enabled = _showManager.CanShowBeDownloaded(show);
				this.tbBtnStart.Enabled = _showManager.CanDownloadJobBeStarted(show);
				this.tbBtnStop.Enabled = _showManager.CanShowBeStopped(show);
				this.tbBtnDelete.Enabled = _showManager.CanShowBeDeleted(show);
			}
		}
		/// <summary>
		/// Determines which toolbar button has been clicked and dispatches 'OnXXX'
		/// events.
		/// </summary>
		/// <param name="sender">Event source.</param>
		/// <param name="e">Event data.</param>
		private void mainToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are matched by reference. Each action that changes a show is followed by
			// SetupToolBar, while Play leaves the button states as they were.
			if (this.tbBtnDownload == e.Button)
			{
				this.downloadPodcast();
				SetupToolBar();
			}
			else if (this.tbBtnStart == e.Button)
			{
				this.startSelectedJob();
				SetupToolBar();
			}
			else if (this.tbBtnStop == e.Button)
			{
				this.stopSelectedJob();
				SetupToolBar();
			}
			else if (this.tbBtnDelete == e.Button)
			{
				this.deletePodcast();
				SetupToolBar();
			}
			else if (this.tbBtnPlay == e.Button)
			{
				this.playPodcast();
			}
		}

		protected override void AddMenusToDictionary()
		{
			// Keys map items to localized text. The start and stop submenu items share
			// "mnuSelected" and "mnuAll", and the context items reuse the main menu keys, so
			// matching items get the same text.
			AddMenuToDictionary(mnuMenu,"mnuMenu");
			AddMenuToDictionary(mnuPlay,"mnuPlay");
			AddMenuToDictionary(mnuDownload,"mnuDownload");
			AddMenuToDictionary(mnuDeletePodcastFile,"mnuDeletePodcastFile");
			AddMenuToDictionary(mnuStart,"mnuStart");
			AddMenuToDictionary(mnuStop,"mnuStop");
			AddMenuToDictionary(mnuStartSelected,"mnuSelected");
			AddMenuToDictionary(mnuStartAll,"mnuAll");
			AddMenuToDictionary(mnuStopSelected,"mnuSelected");
			AddMenuToDictionary(mnuStopAll,"mnuAll");
			AddMenuToDictionary(menuItemDone,"menuItemDone");

			AddMenuToDictionary(contextMnuPlayPodcast,"mnuPlay");
			AddMenuToDictionary(contextMnuDownload,"mnuDownload");
			AddMenuToDictionary(contextMnuDeletePodcast,"mnuDeletePodcastFile");
			AddMenuToDictionary(contextMnuStart,"mnuStart");
			AddMenuToDictionary(contextMnuStop,"mnuStop");
		}

		private void menuItemDone_Click(object sender, EventArgs e)
		{
			// Closing the form leads to Dispose, which stops the refresh timer.
			Close();	
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuPlay = new System.Windows.Forms.MenuItem();
			this.mnuDownload = new System.Windows.Forms.MenuItem();
			this.mnuDeletePodcastFile = new System.Windows.Forms.MenuItem();
			this.mnuStart = new System.Windows.Forms.MenuItem();
			this.mnuStartSelected = new System.Windows.Forms.MenuItem();
			this.mnuStartAll = new System.Windows.Forms.MenuItem();
			this.mnuStop = new System.Windows.Forms.MenuItem();
			this.mnuStopSelected = new System.Windows.Forms.MenuItem();
			this.mnuStopAll = new System.Windows.Forms.MenuItem();
			this.timer1 = new System.Windows.Forms.Timer();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.contextMnu = new System.Windows.Forms.ContextMenu();
			this.contextMnuPlayPodcast = new System.Windows.Forms.MenuItem();
			this.contextMnuDownload = new System.Windows.Forms.MenuItem();
			this.contextMnuDeletePodcast = new System.Windows.Forms.MenuItem();
			this.contextMnuStart = new System.Windows.Forms.MenuItem();
			this.contextMnuStop = new System.Windows.Forms.MenuItem();
			this.tbImageList = new System.Windows.Forms.ImageList();
			this.mainToolBar = new System.Windows.Forms.ToolBar();
			this.tbBtnPlay = new System.Windows.Forms.ToolBarButton();
			this.tbBtnDownload = new System.Windows.Forms.ToolBarButton();
			this.tbBtnStart = new System.Windows.Forms.ToolBarButton();
			this.tbBtnStop = new System.Windows.Forms.ToolBarButton();
			this.tbBtnDelete = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			this.mainMenu1.MenuItems.Add(this.menuItemDone);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mnuPlay);
			this.mnuMenu.MenuItems.Add(this.mnuDownload);
			this.mnuMenu.MenuItems.Add(this.mnuDeletePodcastFile);
			this.mnuMenu.MenuItems.Add(this.mnuStart);
			this.mnuMenu.MenuItems.Add(this.mnuStop);
			this.mnuMenu.Text = "Menu";
			this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
			// 
			// mnuPlay
			// 
			this.mnuPlay.Text = "Play";
			this.mnuPlay.Click += new System.EventHandler(this.mnuPlay_Click);
			// 
			// mnuDownload
			// 
			this.mnuDownload.Text = "Download";
			this.mnuDownload.Click += new System.EventHandler(this.mnuDownload_Click);
			// 
			// mnuDeletePodcastFile
			// 
			this.mnuDeletePodcastFile.Text = "Delete job and file";
			this.mnuDeletePodcastFile.Click += new System.EventHandler(this.mnuDeletePodcastFile_Click);
			// 
			// mnuStart
			// 
			this.mnuStart.MenuItems.Add(this.mnuStartSelected);
			this.mnuStart.MenuItems.Add(this.mnuStartAll);
			this.mnuStart.Text = "Start";
			this.mnuStart.Popup += new System.EventHandler(this.mnuStart_Popup);
			// 
			// mnuStartSelected
			// 
			this.mnuStartSelected.Text = "Selected job";
			this.mnuStartSelected.Click += new System.EventHandler(this.mnuStartSelected_Click);
			// 
			// mnuStartAll
			// 
			this.mnuStartAll.Text = "All jobs";
			this.mnuStartAll.Click += new System.EventHandler(this.mnuStartAll_Click);
			// 
			// mnuStop
			// 
			this.mnuStop.MenuItems.Add(this.mnuStopSelected);
			this.mnuStop.MenuItems.Add(this.mnuStopAll);
			this.mnuStop.Text = "Stop";
			this.mnuStop.Popup += new System.EventHandler(this.mnuStop_Popup);
			// 
			// mnuStopSelected
			// 
			this.mnuStopSelected.Text = "Selected job";
			this.mnuStopSelected.Click += new System.EventHandler(this.mnuStopSelected_Click);
			// 
			// mnuStopAll
			// 
			this.mnuStopAll.Text = "All jobs";
			this.mnuStopAll.Click += new System.EventHandler(this.mnuStopAll_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 3000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// menuItemDone
			// 
			this.menuItemDone.Text = "Done";
			this.menuItemDone.Click += new System.EventHandler(this.menuItemDone_Click);
			// 
			// contextMnu
			// 
			this.contextMnu.MenuItems.Add(this.contextMnuPlayPodcast);
			this.contextMnu.MenuItems.Add(this.contextMnuDownload);
			this.contextMnu.MenuItems.Add(this.contextMnuDeletePodcast);
			this.contextMnu.MenuItems.Add(this.contextMnuStart);
			this.contextMnu.MenuItems.Add(this.contextMnuStop);
			this.contextMnu.Popup += new System.EventHandler(this.contextMnu_Popup);
			// 
			// contextMnuPlayPodcast
			// 
			this.contextMnuPlayPodcast.Text = "Play";
			this.contextMnuPlayPodcast.Click += new System.EventHandler(this.contextMnuPlayPodcast_Click);
			// 
			// contextMnuDownload
			// 
			this.contextMnuDownload.Text = "Download";
			this.contextMnuDownload.Click += new System.EventHandler(this.contextMnuDownload_Click);
			// 
			// contextMnuDeletePodcast
			// 
			this.contextMnuDeletePodcast.Text = "Delete job and file";
			this.contextMnuDeletePodcast.Click += new System.EventHandler(this.contextMnuDeletePodcast_Click);
			// 
			// contextMnuStart
			// 
			this.contextMnuStart.Text = "Start";
			this.contextMnuStart.Click += new System.EventHandler(this.contextMnuStart_Click);
			// 
			// contextMnuStop
			// 
			this.contextMnuStop.Text = "Stop";
			this.contextMnuStop.Click += new System.EventHandler(this.contextMnuStop_Click);
			// 
			// tbImageList
			// 
			this.tbImageList.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// mainToolBar
			// 
			this.mainToolBar.Buttons.Add(this.tbBtnPlay);
			this.mainToolBar.Buttons.Add(this.tbBtnDownload);
			this.mainToolBar.Buttons.Add(this.tbBtnStart);
			this.mainToolBar.Buttons.Add(this.tbBtnStop);
			this.mainToolBar.Buttons.Add(this.tbBtnDelete);
			this.mainToolBar.Name = "mainToolBar";
			this.mainToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mainToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainToolBar_ButtonClick);
			// 
			// DownloadList
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.mainToolBar);
			this.Menu = this.mainMenu1;
			this.Name = "DownloadList";
			this.Text = "Download List";
			this.ResumeLayout(false);

		}
		#endregion

	}
}
