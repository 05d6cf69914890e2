/*
 * Runs the main window of a feed reader: a category and channel tree, a list of the current
 * channel's articles, and a browser pane that shows one article at a time, with a combo box for
 * jumping between articles. Subscriptions, read state and settings flow through feeds2,
 * _showManager and _theConfig, and channel contents are loaded from and saved to per-channel files
 * through SmartRssFile. Menu, toolbar, key and context-menu handlers all lead to a few actions.
 * Each action updates currentCategory, currentChannelIndex and currentItemIndex, then rebuilds the
 * views through ReloadTreeViewAndCView, ShowChannel and ShowItem. A thread timer retrieves news in
 * the background and hands UI work back with Invoke. A forms timer rotates unread headlines onto
 * the Today screen while the window is in the background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using OpenNETCF.Win32;
using CF.Localization;
using SmartRss.PodCast;

namespace SmartRss
{
	/// <summary>
	/// Views are rebuilt from the index fields below rather than kept in step piece by piece, so
	/// handlers update the indices first and then call the show or reload methods.
	/// </summary>
	public class mainFrm : CF.Localization.LocalizedForm
	{
		/// <summary>
		/// Loaded from file when the form is constructed, before the constructor body runs.
		/// DoOtherInit passes this same instance to the show manager, the feed list and the channel
		/// view, and every dialog receives it as well.
		/// </summary>
		private SmartRssConfig _theConfig = SmartRssConfig.LoadConfigFromFile();
		
		#region Managed Vars
		/// <summary>
		/// Fires GetNewsTimerProc on a thread-pool thread every ScheduleHour hours. SetupTimers
		/// creates or reschedules it and StopTimers disposes it.
		/// </summary>
		protected System.Threading.Timer _getNewsTimer;
		/// <summary>
		/// Fires SetTriggerTimerProc once a day, five minutes after the configured start time, to
		/// register the next day's start of the application.
		/// </summary>
		protected System.Threading.Timer _setTriggerTimer;
		#endregion
		
		#region Data Vars
		/// <summary>
		/// Subscription list with channel links, categories and unread totals. Retrieval, saving
		/// and deletion lock on this object, because the background timer works on it too.
		/// </summary>
		private Feeds2 feeds2;
		/// <summary>
		/// Parsed contents of the channel at currentChannelIndex. It is read from its file again
		/// only when reloadChannel is set, or directly by DisplayTodayArticle.
		/// </summary>
		private Rss20Channel currentChannel;
		/// <summary>
		/// True while the window is deactivated. GetNewsTimerProc reads it to decide whether to
		/// start the Today rotation after new items arrive.
		/// </summary>
		private bool _deActivated;
		
		/// <summary>
		/// Position last pushed to the Today screen, as an index into feeds2 and into that
		/// channel's Items. Both start at -1, so the first round-robin step in SetTodayData lands
		/// on channel 0.
		/// </summary>
		private int _currentTodayChannelIndex = -1;
		private int _currentTodayItemIndex = -1;
       
		#endregion
		
		#region Flags and Miscs.
		/// <summary>
		/// Set when currentChannel must be read from disk again before the next ShowChannel, for
		/// example after a channel switch or after ShowItem marks an item read.
		/// </summary>
		private bool reloadChannel;
		/// <summary>
		/// Set by ShowItem after a read-state change, so ShowTreeViewAndCView rebuilds the tree
		/// with the new counts. LoadMainTreeView clears it.
		/// </summary>
		private bool reloadTreeView;
		/// <summary>
		/// Set by the background retrieval when any channel returned news. It is read on the UI
		/// thread to decide whether to rebuild the views, and it is reset at the end of each run.
		/// </summary>
		private bool silentRetrieveResult = false;
		/// <summary>
		/// Filter shared by the tree and the article list. When set, categories and channels with
		/// no new items are skipped and only new articles are passed to the list.
		/// </summary>
		private bool showChannelWithNewItemsOnly;
		/// <summary>
		/// Keeps ReSizeControls from running on Resize events raised before DoOtherInit has
		/// parented and configured the controls.
		/// </summary>
		private bool inited;
		private bool dPadNav;
		/// <summary>
		/// Lets mainFrm_Closing skip its cleanup when Feeds_Exit_Click has already done it.
		/// </summary>
		private bool exitFromMenu = false;
		private bool _loaded = false;
		/// <summary>
		/// True while a manual retrieval or the add-channel wizard is open. The scheduled retrieval
		/// returns at once instead of working on the same list at the same time.
		/// </summary>
		private bool _manualRetrieving = false;
		/// <summary>
		/// Client width at the last layout. ReSizeControls lays the controls out again only when
		/// the width differs; setting it to zero forces a new layout.
		/// </summary>
		private int savedWidth;
		#endregion

		#region UI Controls
		private System.Windows.Forms.MainMenu feedsMenu;
        private System.Windows.Forms.MenuItem feeds_new;
		private System.Windows.Forms.MenuItem feeds_exit;
		private System.Windows.Forms.MenuItem feeds_update;
		private System.Windows.Forms.MenuItem Feeds_Delete;
		private System.Windows.Forms.MenuItem Feeds_AllRead;
		private System.Windows.Forms.MenuItem Feeds_Edit;
        private System.Windows.Forms.MenuItem Feeds_Settings;
        private System.Windows.Forms.MenuItem mnuWrapText;
        private System.Windows.Forms.MenuItem mnuForceVertical;
        private System.Windows.Forms.MenuItem mnuDpad;
        private System.Windows.Forms.MenuItem mnuOtherSettings;
        private System.Windows.Forms.MenuItem mnuMenu;
        private System.Windows.Forms.MenuItem mnuAllChannels;
        private System.Windows.Forms.MenuItem mnuSelectedChannels;
        private System.Windows.Forms.MenuItem mnuPodcasts;
        private System.Windows.Forms.MenuItem mnuPodcastsAll;
        private System.Windows.Forms.MenuItem mnuPodcastsSelected;
        private System.Windows.Forms.MenuItem mnuPodcastDownload;
        private System.Windows.Forms.MenuItem mnuPodcastsSettings;
        private System.Windows.Forms.MenuItem mnuExportOpml;
        private System.Windows.Forms.MenuItem mnuAbout;
        private System.Windows.Forms.MenuItem mnuItemView;
        private System.Windows.Forms.MenuItem mnuItemNewArticles;
        private System.Windows.Forms.MenuItem mnuItemListView;
		/// <summary>
		/// Article list for the current channel, created in DoOtherInit. Each row's Tag is its
		/// Rss20Item, and its Index is that item's position in currentChannel.Items, which ShowItem
		/// uses to map a row to an item.
		/// </summary>
		private RssChannelView cView;
        private System.Windows.Forms.ImageList tbImageList;
		private System.Windows.Forms.ToolBar mainToolBar;
		private System.Windows.Forms.ToolBarButton tbBtnUp;
		private System.Windows.Forms.ToolBarButton tbBtnDown;
		private System.Windows.Forms.ToolBarButton tbBtnBack;

        private System.Windows.Forms.ContextMenu contextMnuChannel;
        private System.Windows.Forms.MenuItem contextMnuPlayPodcast;
        private System.Windows.Forms.MenuItem contextMnuDownloadPodcast;
        private System.Windows.Forms.MenuItem contextMnuDeletePodcast;
        private System.Windows.Forms.ContextMenu contextMenuCategory;
        private System.Windows.Forms.MenuItem contextMenuCatNews;
        private System.Windows.Forms.MenuItem contextMenuCatMarkAll;
        private System.Windows.Forms.MenuItem contextMenuCatPodcasts;
        private System.Windows.Forms.MenuItem mnuCategory;
        private System.Windows.Forms.MenuItem mnuGetNewsCat;
        private System.Windows.Forms.MenuItem mnuPodcastsSelectedCat;
        private System.Windows.Forms.ToolBarButton tbBtnTreeView;
        private System.Windows.Forms.ToolBarButton tbBtnPlay;
        private System.Windows.Forms.MenuItem mnuSubscriptions;
        private System.Windows.Forms.MenuItem mnuItemPlay;
        private System.Windows.Forms.MenuItem mnuItemDownload;
        private System.Windows.Forms.MenuItem mnuItemDelete;
        private System.Windows.Forms.MenuItem menuCategoryAsRead;
        private System.Windows.Forms.MenuItem mnuSchedules;
        private System.Windows.Forms.ToolBarButton tbBtnToggleNew;
        private System.Windows.Forms.ToolBarButton tbBtnDownload;
		private System.Windows.Forms.ContextMenu contextMenuNews;
        private System.Windows.Forms.MenuItem contextNewsGetAll;
        private System.Windows.Forms.MenuItem contextNewsGetChannel;
        private System.Windows.Forms.MenuItem mnuContextMenu;
        /// <summary>
        /// Holds the titles of the cView rows in the same order, so its SelectedIndex and
        /// currentItemIndex address the same article while the browser is shown.
        /// </summary>
        private ComboBox theComboBox;
        private Panel theTopPane;
        private TreeView mainTreeView;
        private Label lblNewItemCnt;
        /// <summary>
        /// Small orange marker in the corner of the new-item count. ShowItem shows it only when the
        /// article just displayed was unread.
        /// </summary>
        private Label lblIndicator;
        private System.Windows.Forms.MenuItem mnuBrowser;
        private System.Windows.Forms.MenuItem mnuDownloadImages;
        /// <summary>
        /// Article pane built in DoOtherInit. Its Visible flag is what the handlers test to tell
        /// article mode from list mode.
        /// </summary>
        private System.Windows.Forms.WebBrowser browser;
        private PictureBox dpadPic;
        private MenuItem mnuPreFetchImages;
        /// <summary>
        /// Hidden browser used only by the scheduled retrieval to load pre-fetched HTML.
        /// SetupTimers creates it when scheduling and pre-fetch are both on, and disposes it when
        /// scheduling is turned off.
        /// </summary>
        private WebBrowser _preFetchBrowser;
        private MenuItem mnuToday;
        /// <summary>
        /// Forms timer whose ticks push the next unread headline to the Today screen. Its interval
        /// is set from TodayInterval, which is given in seconds.
        /// </summary>
        private System.Windows.Forms.Timer todayTimer;
		#endregion
        
		#region internal data vars
        /// <summary>
        /// Index into feeds2 of the current channel, -1 when there is none. Channel nodes in the
        /// tree carry these same indices in their Tag.
        /// </summary>
        private int currentChannelIndex = -1;
        /// <summary>
        /// Row of the current article in cView, not its position in currentChannel.Items.
        /// EnsureItemIndexInRange clamps it to the row count.
        /// </summary>
        private int currentItemIndex = 0;
        /// <summary>
        /// Name of the current category. Category nodes carry their name in their Tag.
        /// </summary>
        private string currentCategory;
		private System.Windows.Forms.TreeNode currentChannelNode;
		private System.Windows.Forms.TreeNode currentCatNode;
        private SmartRss.PodCast.ShowManager _showManager;
        /// <summary>
        /// Tells the timer thread that one pre-fetch has finished so it can move on to the next
        /// channel. Being auto-reset, each Set releases one WaitOne.
        /// </summary>
        protected AutoResetEvent _nextChannelEvent = new AutoResetEvent(false);
		#endregion

		#region Browser Vars

        /// <summary>
        /// URLs left behind while browsing from an article, pushed by browser_Navigated and popped
        /// by NavBack. ShowItem clears it for each article.
        /// </summary>
        private Stack browserHistory = new Stack();
        /// <summary>
        /// Set by NavBack just before it navigates to a popped URL, so that navigation is not
        /// pushed onto the history again.
        /// </summary>
        private bool _navBack = false;
        /// <summary>
        /// URL of the page now shown, pushed onto the history when the next navigation completes.
        /// ShowItem sets it to about:blank, which NavBack treats as the article page itself.
        /// </summary>
        private string _lastUrl;

		#endregion

		/// <summary>
		/// The order matters here. The controls must exist before DoOtherInit parents and
		/// configures them, and inited is set only afterwards, so this ReSizeControls call is the
		/// first one that lays them out.
		/// </summary>
		public mainFrm()
		{
            //
            // This call is required by the Windows Form Designer.
            //
            InitializeComponent();
			
            DoOtherInit();
            inited = true;
            ReSizeControls();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Any exception in this block is discarded, including one thrown by base.Dispose.
			try 
			{
				mainToolBar.Dispose();
				for(int i=0; i<this.tbImageList.Images.Count; i++)
				{
					this.tbImageList.Images[i].Dispose();
				}
				base.Dispose( disposing );
			}
			catch
			{}
		}

        /// <summary>
        /// Registers each menu item with the base form under a string key, and DoOtherInit calls
        /// this before UpdateResources. The keys are used exactly as written, and a menu item left
        /// out here is not passed to the base form.
        /// </summary>
        protected override void AddMenusToDictionary()
        {

            this.AddMenuToDictionary(mnuMenu, "mnuMenu");
            this.AddMenuToDictionary(feeds_update, "feeds_update");
            this.AddMenuToDictionary(mnuAllChannels, "mnuAllChannels");
            this.AddMenuToDictionary(mnuSelectedChannels, "mnuSelectedChannels");
            this.AddMenuToDictionary(mnuGetNewsCat, "mnuGetNewsCat");

            this.AddMenuToDictionary(mnuSubscriptions, "mnuSubscriptions");
            this.AddMenuToDictionary(feeds_new, "feeds_new");
            this.AddMenuToDictionary(Feeds_Edit, "Feeds_Edit");
            this.AddMenuToDictionary(Feeds_Delete, "Feeds_Delete");
            this.AddMenuToDictionary(Feeds_AllRead, "Feeds_AllRead");
            this.AddMenuToDictionary(menuCategoryAsRead, "menuCategoryAsRead");
            this.AddMenuToDictionary(mnuCategory, "mnuCategory");
            this.AddMenuToDictionary(mnuExportOpml, "mnuExportOpml");

            this.AddMenuToDictionary(mnuPodcasts, "mnuPodcasts");
            this.AddMenuToDictionary(mnuItemPlay, "mnuItemPlay");
            this.AddMenuToDictionary(mnuItemDownload, "mnuItemDownload");
            this.AddMenuToDictionary(mnuItemDelete, "mnuItemDelete");
            this.AddMenuToDictionary(mnuPodcastsAll, "mnuPodcastsAll");
            this.AddMenuToDictionary(mnuPodcastsSelected, "mnuPodcastsSelected");
            this.AddMenuToDictionary(mnuPodcastsSelectedCat, "mnuPodcastsSelectedCat");
            this.AddMenuToDictionary(mnuPodcastDownload, "mnuPodcastDownload");

            this.AddMenuToDictionary(Feeds_Settings, "Feeds_Settings");
            this.AddMenuToDictionary(mnuWrapText, "mnuWrapText");
            this.AddMenuToDictionary(mnuForceVertical, "mnuForceVertical");
            this.AddMenuToDictionary(mnuDpad, "mnuDpad");
            this.AddMenuToDictionary(mnuContextMenu, "mnuContextMenu");
            this.AddMenuToDictionary(mnuBrowser, "mnuBrowser");
            this.AddMenuToDictionary(mnuToday, "mnuToday");
            this.AddMenuToDictionary(mnuDownloadImages, "mnuDownloadImages");
            this.AddMenuToDictionary(mnuPreFetchImages, "mnuPreFetchImages");
            this.AddMenuToDictionary(mnuPodcastsSettings, "mnuPodcastsSettings");
            this.AddMenuToDictionary(mnuOtherSettings, "mnuOtherSettings");
            this.AddMenuToDictionary(mnuSchedules, "mnuShcedules");
            this.AddMenuToDictionary(mnuAbout, "mnuAbout");
            this.AddMenuToDictionary(feeds_exit, "feeds_exit");
            this.AddMenuToDictionary(mnuItemView, "mnuItemView");
            this.AddMenuToDictionary(mnuItemNewArticles, "mnuItemNewArticles");
            this.AddMenuToDictionary(mnuItemListView, "mnuItemListView");

            //Context menu
            this.AddMenuToDictionary(contextNewsGetChannel, "contextNewsGetChannel");
            this.AddMenuToDictionary(contextNewsGetAll, "contextNewsGetAll");
            this.AddMenuToDictionary(contextMnuPlayPodcast, "contextMnuPlayPodcast");
            this.AddMenuToDictionary(contextMnuDownloadPodcast, "contextMnuDownloadPodcast");
            this.AddMenuToDictionary(contextMnuDeletePodcast, "contextMnuDeletePodcast");
            this.AddMenuToDictionary(contextMenuCatNews, "contextMenuCatNews");
            this.AddMenuToDictionary(contextMenuCatMarkAll, "contextMenuCatMarkAll");
            this.AddMenuToDictionary(contextMenuCatPodcasts, "contextMenuCatPodcasts");
        }

        #region Events Handling

        /// <summary>
        /// Forbid subscription management keys for browser.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so these keys reach the form before the
            // focused control does. In list mode the arrow keys move through the tree and the
            // list. In article mode, Up, Down and Left act only when DPad mode is checked.
            if (e.KeyCode == Keys.F8)
            {
                e.Handled = true;
            }

            else if (e.KeyCode == Keys.Return)
            {
                // In article mode Return is left to the browser.
                if (!browser.Visible)
                {
                    ShowItem();
                }
            }

            else if (e.KeyCode == Keys.Up)
            {
                if (!browser.Visible)
                {
                    SelectPreviousNode();
                    e.Handled = true;
                }
                else if (mnuDpad.Checked)
                {
                    MoveToPreviousArticle();
                    e.Handled = true;
                }
            }

            else if (e.KeyCode == Keys.Down)
            {
                if (!browser.Visible)
                {
                    SelectNextNode();
                    e.Handled = true;
                }
                else if (mnuDpad.Checked)
                {
                    MoveToNextArticle();
                    e.Handled = true;
                }
            }

            else if (e.KeyCode == Keys.Left)
            {
                if (!browser.Visible)
                {
                    // Left and Right step through the article rows without opening them; Return or
                    // a double click opens the selected one.
                    SelectPreviousItem();
                    e.Handled = true;
                }
                else 
                {
                    if (mnuDpad.Checked)
                    {
                        ShowTreeViewAndCView();
                        e.Handled = true;
                    }
                }
            }

            else if (e.KeyCode == Keys.Right)
            {
                if (!browser.Visible)
                {
                    SelectNextItem();
                    e.Handled = true;
                }
            }

            // The base handler is called for every key, whether handled above or not.
            base.OnKeyDown(e);
        }

        private void browser_CanGoBackChanged(object sender, EventArgs e)
        {
        }

		/// <summary>
		/// Start-up order: load the subscription list and saved position, build and show the tree
		/// and list, offer default channels if the list is empty, start the version check, then arm
		/// the timers. The toolbar images are loaded first, because tree nodes use indices into the
		/// same image list.
		/// </summary>
		private void mainFrm_Load(object sender, System.EventArgs e)
		{            
			//populate the toolbar image list
			loadToolBarImages();
			
			FillFeedsViewFromFile();
			ReloadTreeViewAndCView(true);
			DoInitFeedCheck();

            DoVersionCheck();

			SetupTimers();
            
            this.BringToFront();

            // Lets pending messages run before _loaded is set.
            Application.DoEvents();

            // DisplayTodayArticle does nothing until _loaded is set, so Activated events during
            // start-up are ignored.
            _loaded = true;
            // Called here because Activated events raised during start-up were ignored. It opens
            // the article requested from the Today screen, if there is one.
            DisplayTodayArticle();

            if (this.mnuToday.Checked)
            {
                //Broadcast a setting change so the today screen refreshes
                Win32Window.SendMessage(new IntPtr(0x0000FFFF), 0x001A, 0xf2, 0);
            }
		}

        /// <summary>
        /// Recomputes the enabled state of all three submenus each time the top menu opens.
        /// </summary>
        private void mnuMenu_Popup(object sender, EventArgs e)
        {
            this.SetupMainMenu();
        }

		private void Feeds_New_Click(object sender, System.EventArgs e)
		{
			AddChannel();
		}

		private void mnuAllChannels_Click(object sender, System.EventArgs e)
		{
			GetNewsForAllChannels(false);
		}

		private void mnuSelectedChannels_Click(object sender, System.EventArgs e)
		{
            GetNewsForChannel();
		}

		private void Feeds_Delete_Click(object sender, System.EventArgs e)
		{
			deleteChannel();
		}

		private void Feeds_AllRead_Click(object sender, System.EventArgs e)
		{
            this.MarkSelectedChannelAsRead();
		}

		private void Feeds_Edit_Click(object sender, System.EventArgs e)
		{
			editChannel();
		}

        private void mnuPodcastsSettings_Click(object sender, EventArgs e)
        {
            PodcastSetting theDlg = new PodcastSetting(_theConfig);
            theDlg.ShowDialog();
            theDlg.Dispose();
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            this.Focus();
        }

        private void CView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.HandleCViewKeys(e.KeyCode);
        }

        /// <summary>
        /// Works the same way as Return in HandleCViewKeys: the selected row becomes
        /// currentItemIndex, and then the article is opened.
        /// </summary>
        private void cView_DoubleClick(object sender, System.EventArgs e)
        {
            if (cView.Items.Count == 0)
            {
                return;
            }

            int selIndex = cView.SelectedIndex;
            if (selIndex != -1)
            {
                this.currentItemIndex = selIndex;
                ShowItem();
            }
        }

		/// <summary>
		/// Exit path from the menu. It asks for confirmation when the Today item is on, then asks
		/// the show manager to pause all jobs; if that returns false, nothing else happens and the
		/// application keeps running.
		/// </summary>
		private void Feeds_Exit_Click(object sender, System.EventArgs e)
		{
            if (mnuToday.Checked)
            {
                string resultMsg = "The " + Helper.GetProductName() + " Today Screen item will not get updated if SmartRss terminates, really want to exit?";
                try
                {
                    // The English default text stays in place if the resource lookup throws. Every
                    // message in this form follows the same pattern.
                    resultMsg = ResourceManager.Instance.GetString("mainFrm_msgConfirmExit");
                }catch{}

                DialogResult r = DialogResult.No;
                r = MessageBox.Show(resultMsg, Helper.GetProductName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (r != DialogResult.Yes)
                {
                    return;
                }
            }

			//Do the cleanup stuff
            if (_showManager.PauseAllJobs(false))
            {
                // The Today timer and the scheduled timers are stopped before the position is
                // saved and the toolbar is disposed.
                todayTimer.Enabled = false;
                this.StopTimers();
                
                Application.DoEvents();

                // The last category, channel and article are saved only when the tree has nodes,
                // so an empty tree leaves the previously saved position alone.
                if (mainTreeView.Nodes.Count > 0)
                {
                    _theConfig.LastCategory = currentCategory;
                    _theConfig.LastChannelIndex = currentChannelIndex;
                    _theConfig.LastItemIndex = currentItemIndex;
                    _theConfig.SaveConfigToFile();
                }

                mainToolBar.Dispose();
                for (int i = 0; i < this.tbImageList.Images.Count; i++)
                {
                    this.tbImageList.Images[i].Dispose();
                }

                // Set before Application.Exit, so mainFrm_Closing returns at once instead of
                // repeating this cleanup.
                exitFromMenu = true;
                // Pushes one last headline to the Today screen. SetTodayData returns at once if
                // the Today item is off.
                this.SetTodayData();
                Application.Exit();
            }
		}

		/// <summary>
		/// Cleanup for closes that do not come from the Exit menu item. It passes true to
		/// PauseAllJobs where the menu path passes false. Unlike Feeds_Exit_Click it does not stop
		/// todayTimer or call SetTodayData, and it does not set e.Cancel.
		/// </summary>
		private void mainFrm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            if (exitFromMenu)
            {
                //Immediate return if exit from menu
                return;
            }


			//Do the cleanup stuff
            if (_showManager.PauseAllJobs(true))
            {
				this.StopTimers();

				if ( mainTreeView.Nodes.Count > 0 )
				{
					_theConfig.LastCategory   = currentCategory;
					_theConfig.LastChannelIndex = currentChannelIndex;
					_theConfig.LastItemIndex    = currentItemIndex;
					_theConfig.SaveConfigToFile();
				}

				mainToolBar.Dispose();
				for(int i=0; i<this.tbImageList.Images.Count; i++)
				{
					this.tbImageList.Images[i].Dispose();
				}
			}
		}

        private void browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        private void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }



        /// <summary>
        /// Builds the back history: the URL being left is pushed unless this navigation came from
        /// NavBack, and then the new URL becomes _lastUrl.
        /// </summary>
        private void browser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (!_navBack)
            {
                browserHistory.Push(_lastUrl);
            }
            _navBack = false;
            _lastUrl = e.Url.AbsoluteUri;
        }

        /// <summary>
        /// The arrow keys are the browser's own keys, so they reach OnKeyDown through KeyPreview
        /// instead of moving the focus to the next control.
        /// </summary>
        private void browser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            e.IsInputKey = (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right);
        }

        private void mnuOtherSettings_Click(object sender, EventArgs e)
        {
            this.showSettingDialog();
        }

        private void mnuForceVertical_Click(object sender, EventArgs e)
        {
            // The menu check state is the source of truth; the config copies it and is saved at
            // once.
            mnuForceVertical.Checked = !mnuForceVertical.Checked;
            _theConfig.ForceVertical = mnuForceVertical.Checked;
            _theConfig.SaveConfigToFile();
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            // Forget the laid-out width, so the controls are laid out again at this width.
            savedWidth = 0;
            ReSizeControls();
        }

        private void mnuDpad_Click(object sender, EventArgs e)
        {
            // SetDPadStatus swaps the indicator bitmap. The explanation message appears only in
            // article mode, where DPad mode changes what the arrow keys do.
            mnuDpad.Checked = !mnuDpad.Checked;
            _theConfig.Dpad = mnuDpad.Checked;
            SetDPadStatus(mnuDpad.Checked);
            _theConfig.SaveConfigToFile();
            
            if (browser.Visible)
            {
                string msg = "";
                string msgKey = "";
                if (mnuDpad.Checked)
                {
                    msg = "DPad mode is on, up key - previous article, down key - next article, left key - previous screen.";
                    msgKey = "mainFrm_msgDpadOn";
                }
                else
                {
                    msg = "DPad mode is off.";
                    msgKey = "mainFrm_msgDpadOff";
                }

                try
                {
                    msg = ResourceManager.Instance.GetString(msgKey);
                }
                catch { }


                MessageBox.Show(msg, Helper.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        private void mnuWrapText_Click(object sender, EventArgs e)
        {
            // In list mode the channel is redrawn so the new wrapping shows at once. In article
            // mode it takes effect when the list is next shown.
            mnuWrapText.Checked = !mnuWrapText.Checked;
            _theConfig.WrapText = mnuWrapText.Checked;
            _theConfig.SaveConfigToFile();
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            cView.WrapText = mnuWrapText.Checked;

            if (cView.Visible)
            {
                ShowChannel();
            }

        }

        private void mnuPodcasts_Popup(object sender, EventArgs e)
        {
            this.SetupPodcastMenu();
        }

        private void mnuItemPlay_Click(object sender, EventArgs e)
        {
            this.PlayPodcast();
        }

        private void mnuItemDownload_Click(object sender, EventArgs e)
        {
            this.DownloadPodcast();
        }

        private void mnuItemDelete_Click(object sender, EventArgs e)
        {
            this.DeletePodcastFile();
        }

        private void mnuPodcastsAll_Click(object sender, EventArgs e)
        {
            this.ScanAllChannelForPodcasts();
        }

        private void mnuPodcastsSelected_Click(object sender, EventArgs e)
        {
            this.ScanSelectedChannelForPodcasts();
        }

        private void mnuPodcastDownload_Click(object sender, EventArgs e)
        {
            this.showPodcastDownloadList();
        }

        private void mnuExportOpml_Click(object sender, EventArgs e)
        {
            this.ExportToOpml();
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            FrmAbout theDlg = new FrmAbout(_theConfig);
            theDlg.ShowDialog();
        }

        private void mnuCategory_Click(object sender, EventArgs e)
        {
            this.ShowCategoryDlg();
        }

        private void feeds_update_Popup(object sender, EventArgs e)
        {
            this.SetupGetNewsMenu();
        }

        private void mnuGetNewsCat_Click(object sender, EventArgs e)
        {
            this.GetNewsForSelectedCat();
        }

        private void mnuFeedsBack_Click(object sender, EventArgs e)
        {
            this.NavBack();
        }

        private void mnuPodcastsSelectedCat_Click(object sender, EventArgs e)
        {
            this.ScanSelectedCatForPodcasts();
        }

        private void mnuSubscriptions_Popup(object sender, EventArgs e)
        {
            this.SetupSubscriptionsMenu();
        }

        private void menuCategoryAsRead_Click(object sender, EventArgs e)
        {
            this.MarkSelectedCategoryAsRead();
        }

        private void mnuSchedules_Click(object sender, EventArgs e)
        {
            this.ShowScheduleSettings();
        }

        /// <summary>
        /// Dispatches on the button reference. tbBtnDownload is a drop-down button; clicking its
        /// main part retrieves news for the selected node, while its arrow opens contextMenuNews.
        /// </summary>
        private void mainToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == tbBtnDown)
            {
                this.NavDown();
            }

            else if (e.Button == tbBtnUp)
            {
                this.NavUp();
            }

            else if (e.Button == tbBtnBack)
            {
                this.NavLeft();
            }

            else if (e.Button == tbBtnTreeView)
            {
                this.ShowTreeViewAndCView();
            }

            else if (e.Button == tbBtnPlay)
            {
                this.PlayPodcast();
            }

            else if (e.Button == tbBtnToggleNew)
            {
                this.ToolBarToggleNewOrAll();
            }

            else if (e.Button == tbBtnDownload)
            {
                this.GetNewsForNode();
            }
        }

		private void contextMnuChannel_Popup(object sender, EventArgs e)
		{
            // All three items start disabled, so with no selected row (index -1) the menu opens
            // with nothing enabled.
            this.contextMnuDownloadPodcast.Enabled = false;
            this.contextMnuDeletePodcast.Enabled = false;
            this.contextMnuPlayPodcast.Enabled = false;

            int index = cView.SelectedIndex;
            if (index >= 0)
            {
                Rss20Item theItem = (Rss20Item)cView.Items[index].Tag;
                PodcastShow show = _showManager.FindShowByRssItem(theItem);
                // An item whose podcast the show manager does not know yet is offered for
                // download. Otherwise play and delete depend on the state of its show.
                if (show == null)
                {
                    this.contextMnuDownloadPodcast.Enabled = ShowManager.HasPodcast(theItem);
                }
                else
                {
                    this.contextMnuPlayPodcast.Enabled = _showManager.CanShowBePlayed(show);
                    this.contextMnuDeletePodcast.Enabled = _showManager.CanShowBeDeleted(show);
                }
            }
		}

		private void contextMnuPlayPodcast_Click(object sender, EventArgs e)
		{
            this.PlayPodcast();
		}

		private void contextMnuDownloadPodcast_Click(object sender, EventArgs e)
		{
            this.DownloadPodcast();
		}

		private void contextMnuDeletePodcast_Click(object sender, EventArgs e)
		{
            this.DeletePodcastFile();
		}

        /// <summary>
        /// A string Tag marks a category node. Channel nodes carry an int, so "as string" yields
        /// null for them. The called methods then act on currentCategory or currentChannelIndex,
        /// which ShowChannel(TreeNode) keeps in step with the selected node. The next two handlers
        /// use the same test.
        /// </summary>
        private void contextMenuCatNews_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.mainTreeView.SelectedNode;
            if (selectedNode != null)
            {
                string cat   = selectedNode.Tag as string;
                if (cat != null)
                {
                    this.GetNewsForSelectedCat();
                }
                else
                {
                    this.GetNewsForChannel();
                }
            }
        }

        private void contextMenuCatMarkAll_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.mainTreeView.SelectedNode;
            if (selectedNode != null)
            {
                string cat = selectedNode.Tag as string;
                if (cat != null)
                {
                    this.MarkSelectedCategoryAsRead();
                }
                else
                {
                    this.MarkSelectedChannelAsRead();
                }
            }
        }

        private void contextMenuCatPodcasts_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.mainTreeView.SelectedNode;
            if (selectedNode != null)
            {
                string cat = selectedNode.Tag as string;
                if (cat != null)
                {
                    this.ScanSelectedCatForPodcasts();
                }
                else
                {
                    this.ScanSelectedChannelForPodcasts();
                }
            }
        }

		private void contextMnuNews_Click(object sender, EventArgs e)
		{
            GetNewsForChannel();
		}

		private void contextMnuMark_Click(object sender, EventArgs e)
		{
            this.MarkSelectedChannelAsRead();
        }

		private void contextMnuEdit_Click(object sender, EventArgs e)
		{
            editChannel();
		}

		private void contextMnuDelete_Click(object sender, EventArgs e)
		{
            this.deleteChannel();
		}

		private void contextMnuScan_Click(object sender, EventArgs e)
		{
            this.ScanSelectedChannelForPodcasts();
        }

        private void mainFrm_Resize(object sender, EventArgs e)
        {
            this.ReSizeControls();
        }
        #endregion

        private void theComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Acts only in article mode. MoveToNextArticle and MoveToPreviousArticle rely on this
            // handler to render the article after they set SelectedIndex. When
            // LoadChannelItemsIntoComboBox sets the index while the browser is still hidden,
            // nothing happens here.
            if (theComboBox.SelectedIndex >= 0 && browser.Visible)
            {
                currentItemIndex = theComboBox.SelectedIndex;
                this.ShowItem();
            }
        } 

        private void mnuContextMenu_Click(object sender, EventArgs e)
        {
            this.SwitchContextMenu();
        }

        private void mainTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only selections made by the user are followed. Selections set in code report
            // TreeViewAction.Unknown, and callers that set SelectedNode call ShowChannel
            // themselves or rely on reloadChannel.
            if (e.Action == TreeViewAction.ByMouse || e.Action == TreeViewAction.ByKeyboard)
            {
                this.ShowChannel(e.Node);
            }
        }

        private void cView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Updates the toolbar for the selected row. Down is disabled on the last row and Up on
            // the first; Play is enabled only when the show manager finds a show for the item and
            // says it can be played.
            int index = cView.SelectedIndex;
            if (index >= 0)
            {
                tbBtnDown.Enabled = (index >= cView.Items.Count - 1) ? false : true;
                tbBtnUp.Enabled = (index <= 0) ? false : true;

                Rss20Item theItem = (Rss20Item)cView.Items[index].Tag;
                PodcastShow show = _showManager.FindShowByRssItem(theItem);

                if (show != null)
                {
                    if (_showManager.CanShowBePlayed(show))
                    {
                        tbBtnPlay.Enabled = true;
                    }
                    else
                    {
                        tbBtnPlay.Enabled = false;
                    }
                }
                else
                {
                    tbBtnPlay.Enabled = false;
                }
            }
        }

        /// <summary>
        /// News for all channels is offered whenever channels and tree nodes exist. News for one
        /// channel is offered only when the tree is visible and a channel node, one without a
        /// string Tag, is selected.
        /// </summary>
        private void contextMenuNews_Popup(object sender, EventArgs e)
        {
            contextNewsGetAll.Enabled = false;
            contextNewsGetChannel.Enabled = false;

            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            contextNewsGetAll.Enabled = true;

            if (mainTreeView.Visible)
            {
                TreeNode selectNode = mainTreeView.SelectedNode;
                if (selectNode != null)
                {
                    string cat = selectNode.Tag as string;
                    if (cat == null)
                    {
                        contextNewsGetChannel.Enabled = true;
                    }
                }
            }
        }

        private void contextNewsGetAll_Click(object sender, EventArgs e)
        {
            GetNewsForAllChannels(false);
        }

        private void contextNewsGetChannel_Click(object sender, EventArgs e)
        {
            this.GetNewsForNode();
        }

        private void contextNewsGetCat_Click(object sender, EventArgs e)
        {
            this.GetNewsForSelectedCat();
        }

        private void mnuDownloadImages_Click(object sender, EventArgs e)
        {
            // Here the config flag is the source and the check mark copies it, the reverse of the
            // Force Vertical handler. ShowItem reads the flag when it renders an article.
            _theConfig.ShowImages = !_theConfig.ShowImages;
            mnuDownloadImages.Checked = _theConfig.ShowImages;
            _theConfig.SaveConfigToFile();
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        
        private void mnuPreFetchImages_Click(object sender, EventArgs e)
        {
            _theConfig.PreFetchImages = !_theConfig.PreFetchImages;
            mnuPreFetchImages.Checked = _theConfig.PreFetchImages;
            _theConfig.SaveConfigToFile();
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        
        #region Browser Event Handling

        private void _preFetchBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Releases the timer thread waiting in GetNewsTimerProc once the pre-fetched page has
            // finished loading.
            _nextChannelEvent.Set();
        }

        #endregion

        private void todayTimer_Tick(object sender, EventArgs e)
        {
            this.SetTodayData();
        }

        #region Today screen actions
 
        /// <summary>
        /// Acts only when the Today item is on and not already rotating. With unread items the
        /// timer starts rotating headlines; with none, a single SetTodayData call pushes the zero
        /// state and the timer stays off.
        /// </summary>
        private void mainFrm_Deactivate(object sender, EventArgs e)
        {
            _deActivated = true;
            if (!todayTimer.Enabled && mnuToday.Checked)
            {
                if (feeds2.NewItemCount > 0)
                {
                    todayTimer.Enabled = true;
                }
                else
                {
                    todayTimer.Enabled = false;
                    this.SetTodayData();
                }
 
            }
        }

        /// <summary>
        /// Stops the rotation while the window is in front, then opens the article chosen on the
        /// Today screen if one is pending.
        /// </summary>
        private void mainFrm_Activated(object sender, EventArgs e)
        {
            _deActivated = false;
            if (todayTimer.Enabled)
            {
                todayTimer.Enabled = false;
            }
            DisplayTodayArticle();
        }

        private void mnuToday_Click(object sender, EventArgs e)
        {
            ToggleTodayMenu();
        }

        #endregion

        private void mnuNewArticle_Click(object sender, EventArgs e)
        {
            MenuToggleNewOrAll();
        }

        private void mnuListView_Click(object sender, EventArgs e)
        {
            NavLeft();
        }

        #region Initialization and Layout

        /// <summary>
        /// Runs after InitializeComponent. It builds the shared objects in dependency order,
        /// because the feed list and the channel view take the show manager. It then wires handlers
        /// for the controls created here, restores the menu checks from the config and creates the
        /// data folders. When the subscription data file does not exist, it writes the list and
        /// recovers channel files left in the sub-data folder.
        /// </summary>
        private void DoOtherInit()
        {
            this.Deactivate += new EventHandler(mainFrm_Deactivate);
            this.Activated += new EventHandler(mainFrm_Activated);

            _showManager = new SmartRss.PodCast.ShowManager(_theConfig);
            feeds2 = new Feeds2(_theConfig, _showManager);

            // The font size comes from the config. showSettingDialog tells the user that a change
            // applies after a restart.
            this.Font = new Font(this.Font.Name, (float)_theConfig.FontSize, FontStyle.Regular);

            AddMenusToDictionary();
            UpdateResources();

            theTopPane.Parent = this;
            theComboBox.Parent = theTopPane;
            theComboBox.Font = this.Font;
            lblNewItemCnt.Parent = theTopPane;
            lblNewItemCnt.Font = this.Font;
            dpadPic.Parent = theTopPane;
            lblNewItemCnt.BackColor = theComboBox.BackColor;
            lblIndicator.Parent = theTopPane;
            lblIndicator.BackColor = Color.Orange;
            // Starting bounds only; ReSizeControls sizes the marker from the label's width.
            lblIndicator.Bounds = new Rectangle(0, 0, 5, 5);

            mainTreeView.Parent = this;
            mainTreeView.Font = new Font(this.Font.Name, this.Font.Size, FontStyle.Bold);

            cView = new RssChannelView(_showManager);
            cView.Parent = this;
            cView.Font = this.Font;
            cView.KeyDown += new KeyEventHandler(CView_KeyDown);
            cView.WrapText = _theConfig.WrapText;
            cView.DoubleClick += new EventHandler(cView_DoubleClick);
            cView.SelectedIndexChanged += new EventHandler(cView_SelectedIndexChanged);

            browser = new WebBrowser();
            browser.Parent = this;
            browser.Visible = false;
            browser.ScriptErrorsSuppressed = true;
            browser.Navigated += new WebBrowserNavigatedEventHandler(browser_Navigated);
            browser.PreviewKeyDown += new PreviewKeyDownEventHandler(browser_PreviewKeyDown);

            SetupContextMenu();

            mnuForceVertical.Checked = _theConfig.ForceVertical;
            mnuDpad.Checked = _theConfig.Dpad;
            SetDPadStatus(mnuDpad.Checked);
            mnuWrapText.Checked = _theConfig.WrapText;
            mnuContextMenu.Checked = _theConfig.EnableContextMenu;
            mnuDownloadImages.Checked = _theConfig.ShowImages;
            mnuPreFetchImages.Checked = _theConfig.PreFetchImages;
            // The Today check state comes from the helper, not from the config.
            mnuToday.Checked = Helper.IsTodayScreenEnabled();
            // The config holds seconds and the timer needs milliseconds: 15 becomes 15000.
            todayTimer.Interval = _theConfig.TodayInterval * 1000;

            SmartRssFile.MkDir(_theConfig.SubDataPath);
            SmartRssFile.MkDir(_theConfig.DataPath + "\\Media");

            if (!File.Exists(_theConfig.DataFilePathAndName))
            {
                CreateInitialFeeds();
            }
        }

        private void ReSizeControls()
        {
            // Resize events raised before the constructor sets inited are ignored.
            if (!inited)
            {
                return;
            }

            // Only a width change triggers a new layout, so a resize that changes only the height
            // keeps the old layout.
            if (savedWidth != this.ClientSize.Width)
            {
                browser.Bounds = this.ClientRectangle;

                theTopPane.Top = 2;
                theTopPane.Left = 0;
                theTopPane.Width = this.ClientSize.Width;
                theTopPane.Height = theComboBox.Height + 1;

                dpadPic.Top = 0;
                dpadPic.Left = theTopPane.Width - dpadPic.Width - 2;
                dpadPic.Height = theComboBox.Height;
                dpadPic.BackColor = theComboBox.BackColor;

                lblNewItemCnt.Top = 1;
                lblNewItemCnt.Left = 2;
                // Example at a client width of 240: the label is 36 px wide and the marker 5 px,
                // which is 15% of 36 truncated from 5.4.
                lblNewItemCnt.Width = (int)(this.ClientSize.Width * 0.15);
                lblNewItemCnt.Height = theComboBox.Height - 3;

                int indicatorSize = (int)(lblNewItemCnt.Width * 0.15);
                lblIndicator.Bounds = new Rectangle(lblNewItemCnt.Left, lblNewItemCnt.Top, indicatorSize, indicatorSize);

                theComboBox.Top = 0;
                theComboBox.Left = lblNewItemCnt.Right + 1;
                // The combo box fills the space between the count label and the DPad picture, with
                // a few pixels of margin.
                theComboBox.Width = theTopPane.Width - dpadPic.Width - theComboBox.Left - 3;

                // Only widths of exactly 320 or 640 count as landscape. Any other width, or Force
                // Vertical, gives the stacked layout.
                bool landscape = (this.ClientSize.Width == 320 || this.ClientSize.Width == 640);
                if (landscape && !_theConfig.ForceVertical)
                {
                    //Tree view on the left, channel view on the right
                    mainTreeView.Top = 0;
                    // Example at 320 wide: the tree is 144 px wide, and the list starts at x = 145
                    // with a width of 175.
                    int treeWidth = (int)(this.ClientSize.Width * 0.45);
                    mainTreeView.Bounds = new Rectangle(0, 0, treeWidth, this.ClientSize.Height);
                    cView.Left = mainTreeView.Right + 1;
                    cView.Bounds = new Rectangle(cView.Left, 0, this.ClientSize.Width - cView.Left, this.ClientSize.Height);
                }
                else
                {
                    //Tree view on top, channel view below
                    mainTreeView.Top = 0;
                    // Example at a client height of 268: the tree is 107 px tall and the list
                    // starts at y = 108.
                    int treeHeight = (int)(this.ClientSize.Height * 0.4);
                    mainTreeView.Bounds = new Rectangle(0, 0, this.ClientSize.Width, treeHeight);
                    cView.Top = mainTreeView.Bottom + 1;
                    cView.Bounds = new Rectangle(0, cView.Top, this.ClientSize.Width, this.ClientSize.Height - cView.Top);
                }

                // The browser starts below the top pane and fills the rest. It overlaps the tree
                // and the list, which are hidden while it is visible.
                browser.Top = theTopPane.Bottom;
                browser.Bounds = new Rectangle(0, theTopPane.Bottom, this.ClientSize.Width, this.ClientSize.Height - browser.Top);

                // false rebuilds only the tree, so node texts are shortened to the new width
                // without switching views.
                ReloadTreeViewAndCView(false);
                savedWidth = this.ClientSize.Width;
            }
        }

        /// <summary>
        /// Used only when the subscription data file is missing. The list is written first so the
        /// file exists, then channel files found on disk are added to it.
        /// </summary>
        private void CreateInitialFeeds()
        {
            feeds2.ToFile();
            tryReClaimLost();
        }

        /// <summary>
        /// The icon order fixes indices used elsewhere. 0 to 3 go to the first four buttons, 4
        /// marks category nodes, and 5 and 6 mark channel nodes with and without new items. 7 is
        /// the play button and 8 the download button; index 5 is also the toggle button's image.
        /// The tree shares this image list.
        /// </summary>
        private void loadToolBarImages()
        {
            mainToolBar.ImageList = tbImageList;

            string[] iconNames = new string[] { "left.ico", "down.ico", "up.ico", "catView.ico", "suiteCase.ico", "folderNew.ico", "folderEmpty.ico", "speaker.ico", "download.ico" };
            for (int i = 0; i < iconNames.Length; i++)
            {
                Icon icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath(iconNames[i])));
                tbImageList.Images.Add(icon);
            }

            // The first four buttons are Back, Down, Up and TreeView, in the order
            // InitializeComponent adds them.
            mainToolBar.Buttons[0].ImageIndex = 0;
            mainToolBar.Buttons[1].ImageIndex = 1;
            mainToolBar.Buttons[2].ImageIndex = 2;
            mainToolBar.Buttons[3].ImageIndex = 3;
            tbBtnPlay.ImageIndex = 7;
            tbBtnToggleNew.ImageIndex = 5;
            tbBtnDownload.ImageIndex = 8;
        }

        private void SetDPadStatus(bool status)
        {
            // Loads the indicator bitmap from the embedded resources, using the gray one when DPad
            // mode is off.
            dPadNav = status;
            string imageName = "dpadGray.bmp";
            if (status)
            {
                imageName = "dpad.bmp";
            }

            Bitmap bmp = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath(imageName)));
            dpadPic.Image = bmp;
        }

        private void SwitchContextMenu()
        {
            // Flips the config flag, shows it on the menu check, saves it, and then attaches or
            // removes the context menus.
            _theConfig.EnableContextMenu = !_theConfig.EnableContextMenu;
            mnuContextMenu.Checked = _theConfig.EnableContextMenu;
            _theConfig.SaveConfigToFile();
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            SetupContextMenu();
        }

        private void SetupContextMenu()
        {
            // With context menus on, the tree gets the category menu, whose handlers also cover
            // channel nodes, and the list gets the podcast menu. With them off, both views have
            // none.
            if (_theConfig.EnableContextMenu)
            {
                mainTreeView.ContextMenu = contextMenuCategory;
                cView.ContextMenu = contextMnuChannel;
            }
            else
            {
                mainTreeView.ContextMenu = null;
                cView.ContextMenu = null;
            }
        }

        #endregion

        #region Tree view and channel view

        /// <summary>
        /// Rebuilds the tree from feeds2 in two passes. Category nodes come first, each with its
        /// name as Tag; then each channel goes under its category's node, with its feeds2 index as
        /// Tag. Afterwards a selection is restored and currentChannelIndex, currentCatNode and
        /// reloadChannel are set, but the channel is not shown; callers do that.
        /// </summary>
        private void LoadMainTreeView()
        {
            Cursor.Current = Cursors.WaitCursor;

            // Maps a category name to its node. Hashtable.Add throws if two categories have the
            // same name.
            Hashtable catNodes = new Hashtable(8);
            Graphics g = this.CreateGraphics();
            // Node texts are shortened to 40 px less than the tree width for categories and 70 px
            // less for channels.
            int catTextWidth = mainTreeView.ClientSize.Width - 40;
            int channelTextWidth = mainTreeView.ClientSize.Width - 70;
            TreeNode selectedChannelNode = null;

            mainTreeView.Nodes.Clear();

            for (int i = 0; i < feeds2.Categories.Count; i++)
            {
                Category cat = feeds2.Categories[i];
                if (showChannelWithNewItemsOnly && cat.NewItemCount == 0)
                {
                    continue;
                }

                string catName = cat.CategoryName;
                string nodeText = catName;
                if (cat.NewItemCount > 0)
                {
                    // Example: a category with 3 new items reads "(3) News" before it is
                    // shortened.
                    nodeText = "(" + cat.NewItemCount.ToString() + ") " + nodeText;
                }
                nodeText = Helper.ShortString(nodeText, g, mainTreeView.Font, catTextWidth);

                TreeNode catNode = new TreeNode(nodeText);
                catNode.ImageIndex = 4;
                catNode.SelectedImageIndex = 4;
                catNode.Tag = catName;
                mainTreeView.Nodes.Add(catNode);
                catNodes.Add(catName, catNode);
            }

            for (int i = 0; i < feeds2.Count; i++)
            {
                ChannelLink link = feeds2[i];
                if (showChannelWithNewItemsOnly && link.NewItemCount == 0)
                {
                    continue;
                }

                TreeNode parentNode = (TreeNode)catNodes[link.Category];
                // Channels whose category has no node, because the name is unknown or the category
                // was filtered out, are left out of the tree.
                if (parentNode == null)
                {
                    continue;
                }

                string nodeText = link.Title;
                int imageIndex = 6;
                if (link.NewItemCount > 0)
                {
                    nodeText = "(" + link.NewItemCount.ToString() + ") " + nodeText;
                    imageIndex = 5;
                }
                nodeText = Helper.ShortString(nodeText, g, mainTreeView.Font, channelTextWidth);

                TreeNode channelNode = new TreeNode(nodeText);
                channelNode.ImageIndex = imageIndex;
                channelNode.SelectedImageIndex = imageIndex;
                // Stores the index into feeds2, so the node addresses the wrong channel if feeds2
                // changes order before the next rebuild.
                channelNode.Tag = i;
                parentNode.Nodes.Add(channelNode);

                if (currentChannelIndex == i)
                {
                    selectedChannelNode = channelNode;
                }
            }

            if (mainTreeView.Nodes.Count > 0)
            {
                TreeNode lastCatNode = null;
                if (currentCategory != null)
                {
                    lastCatNode = (TreeNode)catNodes[currentCategory];
                }

                // No remembered category, or it was filtered out: the code falls back to the first
                // channel of the first category and resets the article row to 0.
                if (lastCatNode == null)
                {
                    //Select the first channel of the first category
                    mainTreeView.Nodes[0].Expand();
                    currentChannelIndex = (int)mainTreeView.Nodes[0].Nodes[0].Tag;
                    currentItemIndex = 0;
                    currentChannelNode = mainTreeView.Nodes[0].Nodes[0];
                    currentCatNode = mainTreeView.Nodes[0];
                    currentCategory = mainTreeView.Nodes[0].Tag as string;
                    reloadChannel = true;
                    mainTreeView.SelectedNode = mainTreeView.Nodes[0].Nodes[0];
                }
                else
                {
                    lastCatNode.Expand();
                    // The remembered channel is not in the tree, so the first channel of the
                    // remembered category is taken.
                    if (selectedChannelNode == null)
                    {
                        mainTreeView.SelectedNode = lastCatNode.Nodes[0];
                        currentChannelNode = lastCatNode.Nodes[0];
                        currentChannelIndex = (int)lastCatNode.Nodes[0].Tag;
                        currentItemIndex = 0;
                        currentCatNode = lastCatNode;
                    }
                    else
                    {
                        // The remembered channel exists but under a category other than
                        // currentCategory. The category wins, and its first channel is picked.
                        if (selectedChannelNode.Parent != lastCatNode)
                        {
                            selectedChannelNode = lastCatNode.Nodes[0];
                            currentItemIndex = 0;
                        }
                        mainTreeView.SelectedNode = selectedChannelNode;
                        currentChannelNode = selectedChannelNode;
                        currentChannelIndex = (int)selectedChannelNode.Tag;
                        currentCatNode = lastCatNode;
                    }
                    reloadChannel = true;
                }
            }

            catNodes.Clear();
            reloadTreeView = false;
            g.Dispose();

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Switches the toolbar and the View menu to list mode, then fills cView from
        /// currentChannel. The channel file is read again only when reloadChannel is set. The
        /// selected row is restored from currentItemIndex, clamped to the new row count.
        /// </summary>
        public void ShowChannel()
        {
            mnuItemListView.Enabled = false;
            mnuItemNewArticles.Enabled = true;
            tbBtnUp.Enabled = false;
            tbBtnDown.Enabled = false;
            tbBtnTreeView.Enabled = false;
            tbBtnToggleNew.Enabled = true;
            tbBtnDownload.Enabled = false;
            tbBtnBack.Enabled = false;
            tbBtnPlay.Enabled = false;

            this.Text = Helper.GetProductName();

            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                if (cView.Items != null)
                {
                    for (int i = 0; i < cView.Items.Count; i++)
                    {
                        cView.Items[i] = null;
                    }
                    cView.Items.Clear();
                    cView.Refresh();
                    return;
                }
            }

            tbBtnDownload.Enabled = true;
            Cursor.Current = Cursors.WaitCursor;

            if (reloadChannel)
            {
                // Clamped first, because after a deletion the stored index can point past the end
                // of feeds2.
                EnsureChannelIndexInRange();
                ChannelLink link = feeds2[currentChannelIndex];
                currentChannel = SmartRssFile.FileToChannel(link.ChannelFileName, _theConfig);
                reloadChannel = false;
            }

            cView.Items.Clear();
            // AddChannel receives the new-only filter, so the rows can be a subset of
            // currentChannel.Items.
            cView.AddChannel(currentChannel, showChannelWithNewItemsOnly);

            if (currentChannel.Items.Count > 0)
            {
                EnsureItemIndexInRange();
                cView.SelectedIndex = currentItemIndex;
                cView.EnsureVisible(currentItemIndex);
            }

            cView.Refresh();
            Cursor.Current = Cursors.Default;
        }

        private void ShowChannel(TreeNode node)
        {
            // Channel node (int Tag): the current channel changes, and is shown starting at its
            // first article, only when the index differs. Category node: the category is recorded
            // and the node expanded, while the article list keeps showing the previous channel.
            string cat = node.Tag as string;
            if (cat == null && node.Tag != null)
            {
                currentChannelNode = node;
                currentCatNode = node.Parent;
                if (currentChannelIndex != (int)node.Tag)
                {
                    currentChannelIndex = (int)node.Tag;
                    currentCategory = feeds2[currentChannelIndex].Category;
                    reloadChannel = true;
                    currentItemIndex = 0;
                    Application.DoEvents();
                    ShowChannel();
                }
            }
            else
            {
                currentCatNode = node;
                currentCategory = cat;
                if (!node.IsExpanded)
                {
                    node.Expand();
                }
            }
        }

        /// <summary>
        /// Renders the article at currentItemIndex in the browser, switching to article mode on the
        /// first call. An unread article is marked read, its channel's new count drops by one, and
        /// the channel file and the subscription list are saved. The reload flags make the list and
        /// the tree show the change when they are next shown.
        /// </summary>
        public void ShowItem()
        {
            if (cView.Items.Count == 0)
            {
                return;
            }

            bool dirty = false;

            mnuItemListView.Enabled = true;
            mnuItemNewArticles.Enabled = false;
            tbBtnBack.Enabled = true;
            tbBtnTreeView.Enabled = true;
            tbBtnToggleNew.Enabled = false;
            lblIndicator.Visible = false;

            if (currentChannel.Items.Count == 0)
            {
                return;
            }

            if (feeds2[currentChannelIndex].NewItemCount > 0)
            {
                lblNewItemCnt.Text = feeds2[currentChannelIndex].NewItemCount.ToString();
            }
            else
            {
                lblNewItemCnt.Text = "0";
            }

            // When switching views, the combo box is filled while the browser is still hidden, so
            // its SelectedIndexChanged handler ignores the change and the article is not rendered
            // twice.
            if (!browser.Visible)
            {
                theTopPane.Visible = true;
                Graphics g = this.CreateGraphics();
                // The title is limited to two thirds of the client width, which is 160 px at a
                // width of 240.
                this.Text = Helper.ShortString(currentChannel.Title, g, this.Font, this.ClientSize.Width / 3 * 2);
                g.Dispose();
                mainTreeView.Visible = false;
                cView.Visible = false;
                LoadChannelItemsIntoComboBox();
                browser.Visible = true;
            }

            EnsureItemIndexInRange();
            // Maps the row to the channel item. With the new-only filter, row 0 can be item 5 of
            // the channel.
            int itemIndex = cView.Items[currentItemIndex].Index;
            Rss20Item theItem = currentChannel.Items[itemIndex];

            string author = currentChannel.WebMaster;
            // An empty WebMaster falls back to the channel title as the author passed to the HTML.
            if (author == "")
            {
                author = currentChannel.Title;
            }

            // A new article starts a new history, with about:blank standing for the article
            // itself.
            browserHistory.Clear();
            _lastUrl = "about:blank";

            try
            {
                // Any exception while building or setting the HTML is ignored.
                browser.DocumentText = Helper.Rss20ItemToHtmlString(theItem, author, currentChannel.LastBuildDate, _theConfig);
            }
            catch { }

            // With images turned off, loading is stopped right after the document is set.
            if (!_theConfig.ShowImages)
            {
                browser.Stop();
            }

            if (!theItem.IsRead)
            {
                lblIndicator.Visible = true;
                theItem.IsRead = true;
                feeds2[currentChannelIndex].NewItemCount -= 1;
                reloadTreeView = true;
                reloadChannel = true;
                dirty = true;

                if (feeds2[currentChannelIndex].NewItemCount > 0)
                {
                    lblNewItemCnt.Text = feeds2[currentChannelIndex].NewItemCount.ToString();
                }
                else
                {
                    lblNewItemCnt.Text = "0";
                }
            }

            // Up and Down depend on the position. With 10 rows, at row 0 only Down is enabled, and
            // at row 9 only Up.
            tbBtnUp.Enabled = (currentItemIndex != 0);
            tbBtnDown.Enabled = (currentItemIndex != cView.Items.Count - 1);

            browser.Focus();

            // Both the channel file and the list are saved, so the read state and the counts stay
            // in step on disk.
            if (dirty)
            {
                SmartRssFile.ChannelToFile(currentChannel, feeds2[currentChannelIndex].ChannelFileName, _theConfig);
                feeds2.ToFile();
            }
        }

        private void LoadChannelItemsIntoComboBox()
        {
            // Row i of the combo box is row i of cView, which keeps the two indices equal.
            theComboBox.Items.Clear();
            for (int i = 0; i < cView.Items.Count; i++)
            {
                Rss20Item theItem = (Rss20Item)cView.Items[i].Tag;
                theComboBox.Items.Add(theItem.Title);
            }
            theComboBox.SelectedIndex = currentItemIndex;
        }

        private void ShowTreeViewAndCView()
        {
            // Returns to list mode. The tree is rebuilt only if an article was marked read since
            // it was last built.
            mainTreeView.Visible = true;
            cView.Visible = true;
            theTopPane.Visible = false;
            browser.Visible = false;

            if (reloadTreeView)
            {
                LoadMainTreeView();
            }

            ShowChannel();
            mainTreeView.Focus();
        }

        private void ReloadTreeViewAndCView(bool pUpdateUI)
        {
            // pUpdateUI false rebuilds only the tree; true also returns to list mode and refills
            // the list.
            LoadMainTreeView();
            if (pUpdateUI)
            {
                ShowTreeViewAndCView();
            }
        }

        private void ToolBarToggleNewOrAll()
        {
            // The toggle button's pushed state is the source, and the menu check copies it.
            showChannelWithNewItemsOnly = tbBtnToggleNew.Pushed;
            mnuItemNewArticles.Checked = showChannelWithNewItemsOnly;
            ReloadTreeViewAndCView(true);
        }

        private void MenuToggleNewOrAll()
        {
            // The menu check is the source here, and the toggle button copies it.
            mnuItemNewArticles.Checked = !mnuItemNewArticles.Checked;
            showChannelWithNewItemsOnly = mnuItemNewArticles.Checked;
            tbBtnToggleNew.Pushed = showChannelWithNewItemsOnly;
            ReloadTreeViewAndCView(true);
        }

        #endregion

        #region Settings

        /// <summary>
        /// Saves the values the dialog may change, then acts on any difference unless the dialog
        /// returned Cancel. It moves the data to a new location, shortens the stored items when the
        /// per-channel maximum went down, and updates the Today item and the timer interval.
        /// </summary>
        private void showSettingDialog()
        {
            int oldFontSize = _theConfig.FontSize;
            int oldTodayInterval = _theConfig.TodayInterval;
            int oldMaxItems = _theConfig.MaxItemsPerChannel;
            string oldDataFile = _theConfig.DataFilePathAndName;
            string oldSubDataPath = _theConfig.SubDataPath;
            string oldPodcastPath = _theConfig.PodcastDataPath;
            bool truncated = false;

            FrmSettings theDlg = new FrmSettings(_theConfig);
            DialogResult r = theDlg.ShowDialog();
            if (r == DialogResult.Cancel)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            // Moves the list file, every file and folder in the sub-data folder and every file in
            // the podcast folder, then deletes both old folders. Each new path comes from
            // replacing the old folder path inside the full path. Example: with old sub path
            // \A\Sub and new \B\Sub, \A\Sub\x.chn moves to \B\Sub\x.chn.
            if (oldDataFile != _theConfig.DataFilePathAndName)
            {
                //Move the data files to the new location
                SmartRssFile.MkDir(_theConfig.SubDataPath);
                File.Move(oldDataFile, _theConfig.DataFilePathAndName);

                string[] files = Directory.GetFiles(oldSubDataPath);
                for (int i = 0; i < files.Length; i++)
                {
                    File.Move(files[i], files[i].Replace(oldSubDataPath, _theConfig.SubDataPath));
                }

                string[] dirs = Directory.GetDirectories(oldSubDataPath);
                for (int i = 0; i < dirs.Length; i++)
                {
                    Directory.Move(dirs[i], dirs[i].Replace(oldSubDataPath, _theConfig.SubDataPath));
                }

                SmartRssFile.MkDir(_theConfig.PodcastDataPath);
                files = Directory.GetFiles(oldPodcastPath);
                for (int i = 0; i < files.Length; i++)
                {
                    File.Move(files[i], files[i].Replace(oldPodcastPath, _theConfig.PodcastDataPath));
                }

                // Directory.Delete without the recursive flag throws if the folder is not empty.
                Directory.Delete(oldSubDataPath);
                Directory.Delete(oldPodcastPath);
            }

            // Truncate stored items only when the per-channel maximum was lowered. Raising it
            // leaves the files alone. This runs after the move, where the config finds the files.
            if (oldMaxItems > _theConfig.MaxItemsPerChannel && feeds2.TruncateList())
            {
                feeds2.ToFile();
                truncated = true;
            }

            Cursor.Current = Cursors.Default;

            // A font or interval change makes the code register the Today item again by turning it
            // off and then on, so the new values are handed over.
            if (oldFontSize != _theConfig.FontSize || oldTodayInterval != _theConfig.TodayInterval)
            {
                if (mnuToday.Checked)
                {
                    EnableTodayScreen(false);
                    EnableTodayScreen(true);
                }

                string msg = "Font change will take place next time you restart " + Helper.GetProductName() + ".";
                try
                {
                    msg = ResourceManager.Instance.GetString("mainFrm_msgFontChange");
                }
                catch { }
                Helper.ShowInfoMsg(msg);
            }

            // Always applied after OK, in seconds converted to milliseconds.
            todayTimer.Interval = _theConfig.TodayInterval * 1000;
            MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

            if (truncated)
            {
                ReloadTreeViewAndCView(true);
            }
        }

        /// <summary>
        /// Timers are set up again only when the dialog returns OK. SetupTimers reuses existing
        /// timers through Change.
        /// </summary>
        private void ShowScheduleSettings()
        {
            ScheduleSettings theDlg = new ScheduleSettings(_theConfig);
            DialogResult r = theDlg.ShowDialog();
            if (r == DialogResult.OK)
            {
                SetupTimers();
                MessageBox.Show("SmartRss demo will not save any setting changes, default settings will be restored on next start up.", "SmartRss", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        #endregion

        #region Subscriptions

        /// <summary>
        /// The saved position is restored only when the list has channels and a last category was
        /// stored. Otherwise the indices keep their defaults (-1 and 0) and LoadMainTreeView picks
        /// the first channel.
        /// </summary>
        private void FillFeedsViewFromFile()
        {
            Cursor.Current = Cursors.WaitCursor;
            feeds2.FromFile();

            if (feeds2.Count > 0 && _theConfig.LastCategory != null && _theConfig.LastCategory != "")
            {
                currentCategory = _theConfig.LastCategory;
                currentChannelIndex = _theConfig.LastChannelIndex;
                currentItemIndex = _theConfig.LastItemIndex;
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Builds subscription entries from the .chn files in the sub-data folder, skipping
        /// channels with no items, then sorts and saves the list.
        /// </summary>
        private void tryReClaimLost()
        {
            Cursor.Current = Cursors.WaitCursor;

            string[] files = Directory.GetFiles(_theConfig.SubDataPath + "\\", "*.chn");
            for (int i = 0; i < files.Length; i++)
            {
                // Example: for \Data\Sub\abc.chn, start is at the last backslash and end at
                // ".chn", which leaves "abc".
                int start = files[i].LastIndexOf("\\");
                int end = files[i].IndexOf(".chn");
                string fileName = files[i].Substring(start + 1, end - start - 1);

                Rss20Channel channel = SmartRssFile.FileToChannel(fileName, _theConfig);
                if (channel.Items.Count > 0)
                {
                    ChannelLink link = new ChannelLink();
                    link.ChannelFileName = fileName;
                    link.ChannelUrl = channel.ChannelUrl;
                    link.Title = channel.Title;
                    link.NewItemCount = channel.NewItemCount;
                    link.TotalItemCount = channel.Items.Count;
                    link.PodcastShowCount = channel.PodcastShowCount;
                    feeds2.Items.Add(link);
                }
            }

            feeds2.Items.Sort();
            feeds2.ToFile();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Deletes the current channel after confirmation, with No as the default button. It then
        /// chooses the next selection from the tree before rebuilding: the next sibling, else the
        /// previous sibling, else the first channel of the next category, else the last channel of
        /// the previous category, else none.
        /// </summary>
        private void deleteChannel()
        {
            int index = currentChannelIndex;
            if (index < 0)
            {
                return;
            }

            ChannelLink link = feeds2[index];
            string msg = "Are you sure to delete";
            try
            {
                msg = ResourceManager.Instance.GetString("mainFrm_msgSureToDelete");
            }
            catch { }

            DialogResult r = MessageBox.Show(msg + "\n\r\"" + link.Title + "\"?", Helper.GetProductName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (r == DialogResult.No)
            {
                return;
            }

            Application.DoEvents();
            Cursor.Current = Cursors.WaitCursor;
            // Locked because the background retrieval locks the same object while it works on the
            // list.
            lock (feeds2)
            {
                feeds2.RemoveChannelLink(link);
                feeds2.ToFile();
            }
            Cursor.Current = Cursors.Default;

            //Pick the channel to show after the deletion
            if (currentChannelNode.Parent.Nodes.Count > 1)
            {
                if (currentChannelNode.Index < currentChannelNode.Parent.Nodes.Count - 1)
                {
                    TreeNode nextNode = currentChannelNode.Parent.Nodes[currentChannelNode.Index + 1];
                    if (nextNode != null)
                    {
                        int nextIndex = (int)nextNode.Tag;
                        currentChannelIndex = (currentChannelIndex < nextIndex) ? nextIndex - 1 : nextIndex;
                    }
                    else
                    {
                        currentChannelIndex = -1;
                        currentCategory = null;
                    }
                }
                else
                {
                    TreeNode prevNode = currentChannelNode.Parent.Nodes[currentChannelNode.Index - 1];
                    int prevIndex = (int)prevNode.Tag;
                    currentChannelIndex = (currentChannelIndex < prevIndex) ? prevIndex - 1 : prevIndex;
                }
            }
            else if (mainTreeView.Nodes.Count > 1)
            {
                if (currentChannelNode.Parent.Index < mainTreeView.Nodes.Count - 1)
                {
                    TreeNode nextCatNode = mainTreeView.Nodes[currentChannelNode.Parent.Index + 1];
                    string nextCat = (nextCatNode != null) ? nextCatNode.Tag as string : null;
                    if (nextCat != null)
                    {
                        int nextIndex = (int)nextCatNode.Nodes[0].Tag;
                        currentChannelIndex = (currentChannelIndex < nextIndex) ? nextIndex - 1 : nextIndex;
                        currentCategory = nextCat;
                    }
                    else
                    {
                        currentChannelIndex = -1;
                        currentCategory = null;
                    }
                }
                else
                {
                    TreeNode prevCatNode = mainTreeView.Nodes[currentChannelNode.Parent.Index - 1];
                    if (prevCatNode != null)
                    {
                        int prevIndex = (int)prevCatNode.Nodes[prevCatNode.Nodes.Count - 1].Tag;
                        currentChannelIndex = (currentChannelIndex < prevIndex) ? prevIndex - 1 : prevIndex;
                        currentCategory = prevCatNode.Tag as string;
                    }
                    else
                    {
                        currentChannelIndex = -1;
                        currentCategory = null;
                    }
                }
            }
            else
            {
                currentChannelIndex = -1;
                currentCategory = null;
            }

            ReloadTreeViewAndCView(true);
        }

        /// <summary>
        /// Loads the channel file, marks each item read, writes it back and sets the link's count
        /// to zero. The caller saves the list.
        /// </summary>
        private void MarkChannelAsRead(ChannelLink pLink)
        {
            Rss20Channel channel = SmartRssFile.FileToChannel(pLink.ChannelFileName, _theConfig);
            for (int i = 0; i < channel.Items.Count; i++)
            {
                channel.Items[i].IsRead = true;
            }
            SmartRssFile.ChannelToFile(channel, pLink.ChannelFileName, _theConfig);
            pLink.NewItemCount = 0;
        }

        private void MarkSelectedChannelAsRead()
        {
            int index = currentChannelIndex;
            if (index >= 0)
            {
                Cursor.Current = Cursors.WaitCursor;
                ChannelLink link = feeds2[index];
                MarkChannelAsRead(link);
                feeds2.ToFile();
                Cursor.Current = Cursors.Default;
                ReloadTreeViewAndCView(true);
            }
        }

        private void MarkSelectedCategoryAsRead()
        {
            // Works from currentCategory and matches channels by exact category name.
            string cat = currentCategory;
            Cursor.Current = Cursors.WaitCursor;
            for (int i = 0; i < feeds2.Count; i++)
            {
                if (feeds2[i].Category == cat)
                {
                    MarkChannelAsRead(feeds2[i]);
                }
            }
            feeds2.ToFile();
            Cursor.Current = Cursors.Default;
            ReloadTreeViewAndCView(true);
        }

        private void editChannel()
        {
            // Opens the edit dialog with the link's position found by FindIndex. The tree is
            // rebuilt only when the dialog reports a change.
            int index = currentChannelIndex;
            if (index == -1)
            {
                return;
            }

            ChannelLink link = feeds2[index];
            int feedIndex = feeds2.FindIndex(link);
            FrmAddFeed theDlg = new FrmAddFeed("edit", feeds2, feedIndex, _theConfig);
            theDlg.ShowDialog();
            if (theDlg.Dirty)
            {
                ReloadTreeViewAndCView(true);
            }
            else
            {
                mainTreeView.Focus();
            }
        }

        private void AddChannel()
        {
            // Stays set for the whole wizard, so a scheduled retrieval skips its run while the
            // wizard is open.
            _manualRetrieving = true;
            FormAddWizard theDlg = new FormAddWizard(feeds2, _theConfig);
            theDlg.ShowDialog();
            if (theDlg.Dirty)
            {
                ReloadTreeViewAndCView(true);
            }
            else
            {
                mainTreeView.Focus();
            }
            theDlg.Dispose();
            theDlg = null;
            _manualRetrieving = false;
        }

        private void ShowCategoryDlg()
        {
            // After the dialog, the last channel looked at there becomes the current channel, and
            // its category the current category.
            string cat = currentCategory;
            string url = feeds2[currentChannelIndex].ChannelUrl;
            FrmCatAssignChannel theDlg = new FrmCatAssignChannel(feeds2, _theConfig, url, cat);
            theDlg.ShowDialog();
            if (theDlg.LastChannelIndexLookedAt >= 0)
            {
                currentChannelIndex = theDlg.LastChannelIndexLookedAt;
                currentCategory = feeds2[currentChannelIndex].Category;
            }
            theDlg.Dispose();
            ReloadTreeViewAndCView(true);
        }

        private void ExportToOpml()
        {
            try
            {
                // The success message names DataPath plus SmartRss.opml as the file. Any exception
                // from the export shows the failure message instead.
                feeds2.ToOpmlFile();
                string msg = "File exported at: ";
                try
                {
                    msg = ResourceManager.Instance.GetString("mainFrm_msgFileExported");
                }
                catch { }
                msg = msg + " " + _theConfig.DataPath + "\\SmartRss.opml";
                MessageBox.Show(msg, Helper.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            catch
            {
                string msg = "Opml exporting failed.";
                try
                {
                    msg = ResourceManager.Instance.GetString("mainFrm_msgFileExportFailed");
                }
                catch { }
                MessageBox.Show(msg, Helper.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
        }

        private void DoInitFeedCheck()
        {
            // Runs only when the subscription list is empty. It offers to read a default channel
            // list from a remote OPML file and retrieve it through the RetrieveFeeds dialog. Any
            // failure while reading or retrieving shows the no-connection message.
            if (feeds2.Count != 0)
            {
                return;
            }

            string msg = "There is no channel in your subscription list, do you want to download a set of default channels from MilaRa?";
            try
            {
                msg = ResourceManager.Instance.GetString("mainFrm_msgNoDefaultFeed");
            }
            catch { }

            DialogResult r = MessageBox.Show(msg, Helper.GetProductName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (r == DialogResult.Yes)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    string url = "http://www.milara.com/Feeds/SmartRssInit.xml";
                    // The helper's agent code is appended as the query string.
                    url = url + "?" + Helper.GetAgentCode();
                    OpmlReader reader = new OpmlReader(url);
                    ChannelLinkCollection links = reader.Read();
                    RetrieveFeeds theDlg = new RetrieveFeeds(_theConfig, links, feeds2, true);
                    theDlg.ShowDialog();
                    // -1 matches no node, so LoadMainTreeView picks a first channel.
                    currentChannelIndex = -1;
                    ReloadTreeViewAndCView(true);
                    theDlg = null;
                }
                catch
                {
                    msg = "Failed retrieving channels from MilaRa, might not have internet connection.";
                    try
                    {
                        msg = ResourceManager.Instance.GetString("mainFrm_msgNoConnection");
                    }
                    catch { }
                    MessageBox.Show(msg, Helper.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void DoVersionCheck()
        {
            // The check runs on its own thread at below-normal priority, so Load continues without
            // waiting for it.
            VersionChecker checker = new VersionChecker(_theConfig);
            Thread checkThread = new Thread(new ThreadStart(checker.TimedVersionCheckProc));
            checkThread.Priority = ThreadPriority.BelowNormal;
            checkThread.Start();
        }

        #endregion

        #region Menus

        private void SetupMainMenu()
        {
            // Recomputes all three submenus, the same work their own Popup handlers do.
            SetupGetNewsMenu();
            SetupSubscriptionsMenu();
            SetupPodcastMenu();
        }

        private void SetupGetNewsMenu()
        {
            // All items are off when there are no channels. All channels is on whenever there are
            // some, the current category only in list mode, and the current channel when a channel
            // node is selected in list mode or an article is open.
            mnuAllChannels.Enabled = false;
            mnuGetNewsCat.Enabled = false;
            mnuSelectedChannels.Enabled = false;

            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            mnuAllChannels.Enabled = true;

            if (mainTreeView.Visible && cView.Visible && mainTreeView.Nodes.Count > 0)
            {
                TreeNode selectedNode = mainTreeView.SelectedNode;
                string cat = selectedNode.Tag as string;
                mnuGetNewsCat.Enabled = true;
                if (cat == null)
                {
                    mnuSelectedChannels.Enabled = true;
                }
            }
            else if (browser.Visible && currentChannelIndex >= 0)
            {
                mnuSelectedChannels.Enabled = true;
            }
        }

        private void SetupSubscriptionsMenu()
        {
            // Adding is always enabled. Channel actions need a selected channel node in list mode,
            // and category marking needs a category node. In article mode, marking the channel
            // read is enabled.
            feeds_new.Enabled = true;
            Feeds_Edit.Enabled = false;
            Feeds_Delete.Enabled = false;
            Feeds_AllRead.Enabled = false;
            menuCategoryAsRead.Enabled = false;
            mnuCategory.Enabled = false;
            mnuExportOpml.Enabled = false;

            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            mnuCategory.Enabled = true;
            mnuExportOpml.Enabled = true;

            if (mainTreeView.Visible && cView.Visible && mainTreeView.Nodes.Count > 0)
            {
                TreeNode selectedNode = mainTreeView.SelectedNode;
                string cat = selectedNode.Tag as string;
                if (cat == null)
                {
                    Feeds_Edit.Enabled = true;
                    Feeds_Delete.Enabled = true;
                    Feeds_AllRead.Enabled = true;
                }
                else
                {
                    menuCategoryAsRead.Enabled = true;
                }
            }

            if (browser.Visible)
            {
                Feeds_AllRead.Enabled = true;
            }
        }

        private void SetupPodcastMenu()
        {
            // The item actions use the open article's row in article mode and the selected row in
            // list mode, then follow the same show-manager rules as the list's context menu.
            mnuItemPlay.Enabled = false;
            mnuItemDownload.Enabled = false;
            mnuItemDelete.Enabled = false;
            mnuPodcastsAll.Enabled = false;
            mnuPodcastsSelected.Enabled = false;
            mnuPodcastsSelectedCat.Enabled = false;
            mnuPodcastDownload.Enabled = false;

            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            mnuPodcastsAll.Enabled = true;

            if (mainTreeView.Visible && cView.Visible && mainTreeView.Nodes.Count > 0)
            {
                TreeNode selectedNode = mainTreeView.SelectedNode;
                string cat = selectedNode.Tag as string;
                mnuPodcastsSelectedCat.Enabled = true;
                if (cat == null)
                {
                    mnuPodcastsSelected.Enabled = true;
                }
            }

            // The download list is offered only when the show manager holds at least one show.
            mnuPodcastDownload.Enabled = _showManager.Shows.Count > 0;

            int index = browser.Visible ? currentItemIndex : cView.SelectedIndex;
            if (index >= 0 && index < cView.Items.Count)
            {
                Rss20Item theItem = (Rss20Item)cView.Items[index].Tag;
                PodcastShow show = _showManager.FindShowByRssItem(theItem);
                if (show == null)
                {
                    mnuItemDownload.Enabled = ShowManager.HasPodcast(theItem);
                }
                else
                {
                    mnuItemPlay.Enabled = _showManager.CanShowBePlayed(show);
                    mnuItemDelete.Enabled = _showManager.CanShowBeDeleted(show);
                }
            }
        }

        #endregion

        #region News retrieving

        private void GetNewsForNode()
        {
            // Dispatches on the type of the selected node's Tag; with no selection nothing
            // happens.
            TreeNode selectedNode = mainTreeView.SelectedNode;
            if (selectedNode != null)
            {
                string cat = selectedNode.Tag as string;
                if (cat == null)
                {
                    GetNewsForChannel();
                }
                else
                {
                    GetNewsForSelectedCat();
                }
            }
        }

        private void GetNewsForChannel()
        {
            // Runs the retrieval dialog for a list holding only the current channel. The views are
            // rebuilt only when the dialog reports changes.
            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            _manualRetrieving = true;
            ChannelLink link = feeds2[currentChannelIndex];
            ChannelLinkCollection links = new ChannelLinkCollection();
            links.Add(link);

            RetrieveFeeds theDlg = new RetrieveFeeds(_theConfig, links, feeds2, false);
            theDlg.ShowDialog();
            if (theDlg.Dirty)
            {
                ReloadTreeViewAndCView(true);
            }
            theDlg.Dispose();
            theDlg = null;
            _manualRetrieving = false;
        }

        private void GetNewsForSelectedCat()
        {
            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            _manualRetrieving = true;
            string cat = currentCategory;
            ChannelLinkCollection links = new ChannelLinkCollection();
            // Collects every channel whose Category equals currentCategory.
            for (int i = 0; i < feeds2.Count; i++)
            {
                if (feeds2[i].Category == cat)
                {
                    links.Add(feeds2[i]);
                }
            }

            RetrieveFeeds theDlg = new RetrieveFeeds(_theConfig, links, feeds2, false);
            theDlg.ShowDialog();
            if (theDlg.Dirty)
            {
                ReloadTreeViewAndCView(true);
            }
            theDlg.Dispose();
            theDlg = null;
            _manualRetrieving = false;
        }

        private void GetNewsForAllChannels(bool pAutoClose)
        {
            if (feeds2.Count == 0 || mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            _manualRetrieving = true;
            // Passes the whole list; pAutoClose goes to the dialog as its last argument.
            RetrieveFeeds theDlg = new RetrieveFeeds(_theConfig, feeds2.Items, feeds2, pAutoClose);
            theDlg.ShowDialog();
            if (theDlg.Dirty)
            {
                ReloadTreeViewAndCView(true);
            }
            theDlg.Dispose();
            theDlg = null;
            _manualRetrieving = false;
        }

        private void InvokerShowTreeViewAndCView(object sender, EventArgs e)
        {
            // Runs on the UI thread through Invoke, and rebuilds the views only when the run found
            // news.
            if (silentRetrieveResult)
            {
                ReloadTreeViewAndCView(true);
            }
        }

        private void InvokerChangeTitle(object sender, EventArgs e)
        {
            // Title shown while the scheduled retrieval runs; ShowChannel later sets the product
            // name again.
            this.Text = "Retrieving news...";
            try
            {
                this.Text = ResourceManager.Instance.GetString("mainFrm_msgRetrieving");
            }
            catch { }
        }

        private void InvokeDoPreFetch(object sender, EventArgs e)
        {
            // No HTML was left by the last retrieval, so the waiting thread is released at once.
            if (feeds2.PreFetchedHtml == "")
            {
                _nextChannelEvent.Set();
                return;
            }

            try
            {
                // The timer thread stays blocked until this page fires DocumentCompleted.
                _preFetchBrowser.DocumentText = feeds2.PreFetchedHtml;
            }
            catch
            {
                // No page will complete (the browser is made only when the schedule is set up),
                // so the timer thread is released here.
                _nextChannelEvent.Set();
            }
            // Cleared so the next channel's retrieval starts with an empty value.
            feeds2.PreFetchedHtml = "";
        }

        #endregion

        #region Timers

        /// <summary>
        /// Runs on a thread-pool thread. It skips the run when a manual retrieval is open or there
        /// are no channels. Otherwise it retrieves channels one at a time under the list lock and,
        /// with pre-fetch on, loads each retrieved channel's HTML on the UI thread and blocks until
        /// that finishes. If anything was new, the list is sorted and saved, the Today rotation
        /// starts while the window is in the background, and the views are rebuilt.
        /// </summary>
        private void GetNewsTimerProc(object pObj)
        {
            if (_manualRetrieving)
            {
                return;
            }

            if (feeds2.Count == 0)
            {
                return;
            }

            // Invoke blocks this thread until the UI thread has run the handler.
            this.Invoke(new EventHandler(InvokerChangeTitle));

            for (int i = 0; i < feeds2.Count; i++)
            {
                bool retrieved;
                // Channels are retrieved, saved and deleted under this lock, on whichever thread.
                lock (feeds2)
                {
                    retrieved = feeds2.SilentRetrieveChannel(i);
                }
                if (retrieved)
                {
                    silentRetrieveResult = true;
                }

                if (_theConfig.PreFetchImages && retrieved)
                {
                    this.Invoke(new EventHandler(InvokeDoPreFetch));
                    // Blocks until _preFetchBrowser completes its document or InvokeDoPreFetch
                    // releases the event.
                    _nextChannelEvent.WaitOne();
                }
            }

            if (silentRetrieveResult)
            {
                lock (feeds2)
                {
                    feeds2.Items.Sort();
                    feeds2.ToFile();
                }
                if (_deActivated)
                {
                    this.Invoke(new EventHandler(InvokerStartTodayTimer));
                }
            }

            this.Invoke(new EventHandler(InvokerShowTreeViewAndCView));
            // Reset once the views show this run's news, so a later run with nothing new leaves
            // them alone.
            silentRetrieveResult = false;
        }

        private void InvokerStartTodayTimer(object sender, EventArgs e)
        {
            todayTimer.Enabled = true;
        }

        /// <summary>
        /// Fires five minutes after the configured start time, so today's start has passed and the
        /// next one is registered for tomorrow. Example: with a start time of 07:00 the tick comes
        /// at 07:05 and registers 07:00 the next day. The old handle is cleared first, and the
        /// config is saved whether or not the registration succeeds.
        /// </summary>
        private void SetTriggerTimerProc(object pObj)
        {
            // StartAppTime is appended to today's date as text and parsed together with it.
            string timeString = DateTime.Now.ToString("yyyy/MM/dd ") + _theConfig.StartAppTime;
            DateTime startTime = DateTime.Parse(timeString);
            startTime = startTime.AddDays(1d);

            if (_theConfig.StartAppTriggerHandle > 0)
            {
                UserNotifications.ClearNotification(_theConfig.StartAppTriggerHandle);
                _theConfig.StartAppTriggerHandle = 0;
            }

            try
            {
                string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + "\\SmartRssPPC.exe";
                _theConfig.StartAppTriggerHandle = UserNotifications.RunApplication(appPath, "", startTime);
            }
            catch { }
            finally
            {
                _theConfig.SaveConfigToFile();
            }
        }

        /// <summary>
        /// Arms the scheduled retrieval for the next occurrence of ScheduleMinute past the hour,
        /// repeating every ScheduleHour hours. With start-up scheduling on, it also arms the daily
        /// trigger timer and registers a start of the application. With scheduling off, it stops
        /// the timers, drops the pre-fetch browser and clears any start registration. Existing
        /// timers are rescheduled with Change, so repeated calls are allowed.
        /// </summary>
        private void SetupTimers()
        {
            if (_theConfig.UseSchedule)
            {
                string timeString = DateTime.Now.ToString("yyyy/MM/dd HH:") + _theConfig.ScheduleMinute.ToString() + ":00";
                DateTime dueTime = DateTime.Parse(timeString);
                // Example: at 10:40 with minute 15, 10:15 has passed, so the first run is at
                // 11:15, 35 minutes away.
                if (DateTime.Now >= dueTime)
                {
                    dueTime = dueTime.AddHours(1d);
                }

                TimeSpan delay = dueTime - DateTime.Now;
                // Example: ScheduleHour 2 gives a period of 7,200,000 ms.
                long period = _theConfig.ScheduleHour * 3600 * 1000;

                if (_getNewsTimer == null)
                {
                    TimerCallback getNewsCallback = new TimerCallback(GetNewsTimerProc);
                    _getNewsTimer = new System.Threading.Timer(getNewsCallback, null, (long)delay.TotalMilliseconds, period);
                }
                else
                {
                    _getNewsTimer.Change((long)delay.TotalMilliseconds, period);
                }

                // The hidden browser is created only here, and only when pre-fetch is on at
                // scheduling time.
                if (_theConfig.PreFetchImages && _preFetchBrowser == null)
                {
                    _preFetchBrowser = new WebBrowser();
                    _preFetchBrowser.Parent = this;
                    _preFetchBrowser.Bounds = this.ClientRectangle;
                    _preFetchBrowser.Visible = false;
                    _preFetchBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(_preFetchBrowser_DocumentCompleted);
                }

                if (_theConfig.StartApp)
                {
                    timeString = DateTime.Now.ToString("yyyy/MM/dd ") + _theConfig.StartAppTime;
                    dueTime = DateTime.Parse(timeString);
                    DateTime startTime = dueTime;
                    // A start time already past today is registered for tomorrow.
                    if (DateTime.Now >= startTime)
                    {
                        startTime = startTime.AddDays(1d);
                    }
                    // The trigger timer fires five minutes after the start time, or the next day
                    // if that moment has passed. Its period is one day in milliseconds.
                    dueTime = dueTime.AddMinutes(5d);
                    if (DateTime.Now >= dueTime)
                    {
                        dueTime = dueTime.AddDays(1d);
                    }

                    delay = dueTime - DateTime.Now;
                    period = 86400000L;

                    if (_setTriggerTimer == null)
                    {
                        TimerCallback triggerCallback = new TimerCallback(SetTriggerTimerProc);
                        _setTriggerTimer = new System.Threading.Timer(triggerCallback, null, (long)delay.TotalMilliseconds, period);
                    }
                    else
                    {
                        _setTriggerTimer.Change((long)delay.TotalMilliseconds, period);
                    }

                    // Any earlier registration is cleared before startTime is registered, so only
                    // one handle is kept in the config.
                    if (_theConfig.StartAppTriggerHandle > 0)
                    {
                        UserNotifications.ClearNotification(_theConfig.StartAppTriggerHandle);
                        _theConfig.StartAppTriggerHandle = 0;
                    }

                    try
                    {
                        string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + "\\SmartRssPPC.exe";
                        _theConfig.StartAppTriggerHandle = UserNotifications.RunApplication(appPath, "", startTime);
                    }
                    catch { }
                    finally
                    {
                        _theConfig.SaveConfigToFile();
                    }
                }
                else if (_theConfig.StartAppTriggerHandle > 0)
                {
                    UserNotifications.ClearNotification(_theConfig.StartAppTriggerHandle);
                    _theConfig.StartAppTriggerHandle = 0;
                    _theConfig.SaveConfigToFile();
                }
            }
            else
            {
                StopTimers();
                // Disposing takes the hidden browser off the form, with its handler.
                if (_preFetchBrowser != null)
                {
                    _preFetchBrowser.Dispose();
                }
                _preFetchBrowser = null;
                if (_theConfig.StartAppTriggerHandle > 0)
                {
                    UserNotifications.ClearNotification(_theConfig.StartAppTriggerHandle);
                    _theConfig.StartAppTriggerHandle = 0;
                    _theConfig.SaveConfigToFile();
                }
            }
        }

        /// <summary>
        /// Both timers are set to null afterwards, so the next SetupTimers call creates new ones.
        /// </summary>
        private void StopTimers()
        {
            if (_getNewsTimer != null)
            {
                // Infinite times disable further callbacks before Dispose. A callback already
                // running may still finish.
                _getNewsTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _getNewsTimer.Dispose();
                _getNewsTimer = null;
            }

            if (_setTriggerTimer != null)
            {
                _setTriggerTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _setTriggerTimer.Dispose();
                _setTriggerTimer = null;
            }
        }

        #endregion

        #region Podcasts

        private void showPodcastDownloadList()
        {
            // Opens the podcast dialog with the value -2 and no category. The scanning methods
            // below pass -1, the current channel index, or -3 together with currentCategory.
            DownloadList theDlg = new DownloadList(_theConfig, _showManager, feeds2.Items, -2, null);
            theDlg.ShowDialog();
            theDlg.Dispose();
            this.Focus();
        }

        private void ScanAllChannelForPodcasts()
        {
            DownloadList theDlg = new DownloadList(_theConfig, _showManager, feeds2.Items, -1, null);
            theDlg.ShowDialog();
            theDlg.Dispose();
        }

        private void ScanSelectedChannelForPodcasts()
        {
            int index = currentChannelIndex;
            DownloadList theDlg = new DownloadList(_theConfig, _showManager, feeds2.Items, index, null);
            theDlg.ShowDialog();
            theDlg.Dispose();
        }

        private void ScanSelectedCatForPodcasts()
        {
            DownloadList theDlg = new DownloadList(_theConfig, _showManager, feeds2.Items, -3, currentCategory);
            theDlg.ShowDialog();
            theDlg.Dispose();
        }

        private void PlayPodcast()
        {
            // The row comes from the open article in article mode and from the list selection
            // otherwise.
            int index = browser.Visible ? currentItemIndex : cView.SelectedIndex;
            if (index >= 0)
            {
                Rss20Item theItem = (Rss20Item)cView.Items[index].Tag;
                PodcastShow show = _showManager.FindShowByRssItem(theItem);
                ShowManager.PlayShow(show);
            }
        }

        private void DownloadPodcast()
        {
            int index = browser.Visible ? currentItemIndex : cView.SelectedIndex;
            if (index >= 0)
            {
                Rss20Item theItem = (Rss20Item)cView.Items[index].Tag;
                // Adds the item's podcast to the show manager's download list, then repaints the
                // list so the row can show its new state.
                _showManager.AddShowToDownloadListFromRssItem(theItem);
                cView.Invalidate();
                Application.DoEvents();
            }
        }

        private void DeletePodcastFile()
        {
            int index = browser.Visible ? currentItemIndex : cView.SelectedIndex;
            if (index >= 0)
            {
                Rss20Item theItem = (Rss20Item)cView.Items[index].Tag;
                PodcastShow show = _showManager.FindShowByRssItem(theItem);
                // Deletes the show's file through the show manager, then disables Play for the
                // row.
                _showManager.DeletePodcastAndFile(show, true);
                tbBtnPlay.Enabled = false;
            }
        }

        #endregion

        #region Navigation

        private void HandleCViewKeys(Keys pKeyCode)
        {
            // Only Return acts: it copies the selected row into currentItemIndex and opens the
            // article.
            if (pKeyCode != Keys.Return)
            {
                return;
            }

            if (cView.Items.Count == 0)
            {
                return;
            }

            int selIndex = cView.SelectedIndex;
            if (selIndex != -1)
            {
                currentItemIndex = selIndex;
                ShowItem();
            }
        }

        private void MoveToNextArticle()
        {
            // Only changes the index and the combo box; the combo box handler renders the article.
            // At the last row nothing happens.
            if (currentItemIndex < cView.Items.Count - 1)
            {
                currentItemIndex++;
                theComboBox.SelectedIndex = currentItemIndex;
            }
        }

        private void MoveToPreviousArticle()
        {
            if (currentItemIndex > 0)
            {
                currentItemIndex--;
                theComboBox.SelectedIndex = currentItemIndex;
            }
        }

        private void SelectNextItem()
        {
            // Moves the selection down one row in list mode without opening the article. With no
            // selection (-1), it moves to row 0.
            if (cView.Items.Count == 0)
            {
                return;
            }

            int index = cView.SelectedIndex;
            if (index < cView.Items.Count - 1)
            {
                index++;
                currentItemIndex = index;
                cView.SelectedIndex = index;
                cView.EnsureVisible(index);
                cView.Refresh();
            }
        }

        private void SelectPreviousItem()
        {
            // Moves the selection up one row; at row 0, or with no selection, nothing happens.
            if (cView.Items.Count == 0)
            {
                return;
            }

            int index = cView.SelectedIndex;
            if (index > 0)
            {
                index--;
                currentItemIndex = index;
                cView.SelectedIndex = index;
                cView.EnsureVisible(index);
                cView.Refresh();
            }
        }

        private void SelectNextNode()
        {
            // Walks the tree in display order. From a channel it goes to the next sibling, then to
            // the next category node, and from a category node it goes into that category's first
            // channel. At the last channel of the last category nothing happens.
            if (mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            TreeNode selectedNode = mainTreeView.SelectedNode;
            if (selectedNode == null)
            {
                return;
            }

            string cat = selectedNode.Tag as string;
            if (cat == null)
            {
                if (selectedNode.Index < selectedNode.Parent.Nodes.Count - 1)
                {
                    mainTreeView.SelectedNode = selectedNode.Parent.Nodes[selectedNode.Index + 1];
                    ShowChannel(mainTreeView.SelectedNode);
                }
                else if (selectedNode.Parent.Index < mainTreeView.Nodes.Count - 1)
                {
                    mainTreeView.SelectedNode = mainTreeView.Nodes[selectedNode.Parent.Index + 1];
                    ShowChannel(mainTreeView.SelectedNode);
                }
            }
            else
            {
                mainTreeView.SelectedNode = selectedNode.Nodes[0];
                ShowChannel(mainTreeView.SelectedNode);
            }
        }

        private void SelectPreviousNode()
        {
            // From a channel it goes to the previous sibling, or to its category at the first
            // child. From a category other than the first, it goes to the last channel of the
            // previous category.
            if (mainTreeView.Nodes.Count == 0)
            {
                return;
            }

            TreeNode selectedNode = mainTreeView.SelectedNode;
            if (selectedNode == null)
            {
                return;
            }

            string cat = selectedNode.Tag as string;
            if (cat == null)
            {
                if (selectedNode.Index != 0)
                {
                    mainTreeView.SelectedNode = selectedNode.Parent.Nodes[selectedNode.Index - 1];
                }
                else
                {
                    mainTreeView.SelectedNode = selectedNode.Parent;
                }
                ShowChannel(mainTreeView.SelectedNode);
            }
            else if (selectedNode.Index != 0)
            {
                TreeNode prevCatNode = mainTreeView.Nodes[selectedNode.Index - 1];
                mainTreeView.SelectedNode = prevCatNode.Nodes[prevCatNode.Nodes.Count - 1];
                ShowChannel(mainTreeView.SelectedNode);
            }
        }

        private void EnsureChannelIndexInRange()
        {
            // Clamps the index into the range 0 to Count-1. With an empty list the result is -1.
            if (currentChannelIndex < 0)
            {
                currentChannelIndex = 0;
            }

            if (currentChannelIndex > feeds2.Count - 1)
            {
                currentChannelIndex = feeds2.Count - 1;
            }
        }

        private void EnsureItemIndexInRange()
        {
            // Example: index 12 with 10 rows becomes 9. With no rows it becomes -1.
            if (currentItemIndex < 0)
            {
                currentItemIndex = 0;
            }

            if (currentItemIndex > cView.Items.Count - 1)
            {
                currentItemIndex = cView.Items.Count - 1;
            }
        }

        private void NavBack()
        {
            // Pops the previous URL. about:blank stands for the article page: with nothing older
            // the lists come back, otherwise ShowItem renders the article again and clears the
            // history. Any other URL is loaded with _navBack set, so browser_Navigated does not
            // push it again. Outside article mode, or with an empty history, the lists are shown.
            if (browser.Visible && browserHistory.Count > 0)
            {
                string url = browserHistory.Pop().ToString();
                if (url == "about:blank")
                {
                    if (browserHistory.Count == 0)
                    {
                        ShowTreeViewAndCView();
                    }
                    else
                    {
                        ShowItem();
                    }
                    return;
                }

                _navBack = true;
                browser.Navigate(new Uri(url));
                return;
            }

            ShowTreeViewAndCView();
        }

        private void NavUp()
        {
            // In article mode this changes the article; in list mode it only moves the list
            // selection.
            if (browser.Visible)
            {
                MoveToPreviousArticle();
            }
            else if (cView.Visible)
            {
                SelectPreviousItem();
            }
        }

        private void NavDown()
        {
            if (browser.Visible)
            {
                MoveToNextArticle();
            }
            else if (cView.Visible)
            {
                SelectNextItem();
            }
        }

        private void NavLeft()
        {
            // In either mode this acts like the back button, and NavBack shows the lists when
            // there is no history.
            if (browser.Visible || cView.Visible)
            {
                NavBack();
            }
        }

        #endregion

        #region Today screen

        /// <summary>
        /// Chooses what the Today screen shows. Nothing is pushed while the Today item is off or
        /// while the device named BKL1: reports power state D4. With no unread items it pushes
        /// zeros. Otherwise it steps round-robin to the next channel with new items and picks a
        /// random unread article, a different one from last time when the channel did not change.
        /// </summary>
        private void SetTodayData()
        {
            if (!mnuToday.Checked)
            {
                return;
            }

            int powerState = (int)DevicePowerState.Unspecified;
            WinApi.GetDevicePower("BKL1:", 1, ref powerState);
            if (powerState == (int)DevicePowerState.D4)
            {
                return;
            }

            bool sameChannel = true;
            int lastChannelIndex = _currentTodayChannelIndex;
            int newItemCount = feeds2.NewItemCount;

            if (newItemCount == 0)
            {
                Helper.SetTodayData(0, "", "", -1, -1);
                return;
            }

            //Move on to the next channel with new items
            int tries = 0;
            // Round-robin example: with 4 channels, last index 3 and only channel 1 unread, the
            // loop visits 0 and then 1. tries limits the walk to Count+1 steps, so the loop ends
            // even if every count is zero.
            do
            {
                _currentTodayChannelIndex++;
                tries++;
                if (_currentTodayChannelIndex >= feeds2.Count)
                {
                    _currentTodayChannelIndex = 0;
                }
            } while (feeds2[_currentTodayChannelIndex].NewItemCount == 0 && tries <= feeds2.Count);

            Rss20Channel channel = SmartRssFile.FileToChannel(feeds2[_currentTodayChannelIndex].ChannelFileName, _theConfig);
            // The channel file decides: if it has no unread items despite the link's count,
            // nothing is pushed.
            if (channel.NewItemCount == 0)
            {
                return;
            }

            if (_currentTodayChannelIndex != lastChannelIndex)
            {
                sameChannel = false;
            }

            // The shown item is the channel's only unread one and is still unread, so it stays on
            // the screen.
            if (sameChannel && channel.NewItemCount == 1 && !channel.Items[_currentTodayItemIndex].IsRead)
            {
                return;
            }

            //Pick a random unread item
            int itemIndex = 0;
            bool found = false;
            tries = 0;
            // Random draws are capped at 1500 per item, so 30,000 for 20 items. Draws that hit
            // read items are rejected, so a few unread items among many need more draws.
            int maxTries = channel.Items.Count * 1500;
            Random random = new Random();
            do
            {
                tries++;
                itemIndex = random.Next(0, channel.Items.Count);
                if (!channel.Items[itemIndex].IsRead && (!sameChannel || itemIndex != _currentTodayItemIndex))
                {
                    found = true;
                }
            } while (!found && tries <= maxTries);

            if (!found)
            {
                return;
            }

            _currentTodayItemIndex = itemIndex;
            // Pushes the total unread count across all channels, not this channel's count, with
            // the chosen channel and item.
            Helper.SetTodayData(newItemCount, channel.Title, channel.Items[_currentTodayItemIndex].Title, _currentTodayChannelIndex, _currentTodayItemIndex);
        }

        private void ToggleTodayMenu()
        {
            // The new check state decides whether the Today item is registered or removed.
            mnuToday.Checked = !mnuToday.Checked;
            EnableTodayScreen(mnuToday.Checked);
        }

        private void DisplayTodayArticle()
        {
            // Acts only after Load has finished, with the Today item on, and when the helper
            // reports an article to display.
            if (!_loaded || !mnuToday.Checked || !Helper.ShouldDisplayTodayData())
            {
                return;
            }

            int channelIndex = Helper.GetTodayChannelIndex();
            int itemIndex = Helper.GetTodayItemIndex();

            if (feeds2.Count > 0 && channelIndex >= 0 && itemIndex >= 0)
            {
                // The item index was taken from the channel's full item list in SetTodayData, so
                // the new-only filter is turned off first.
                if (tbBtnToggleNew.Pushed)
                {
                    tbBtnToggleNew.Pushed = false;
                    showChannelWithNewItemsOnly = false;
                    ReloadTreeViewAndCView(true);
                }

                currentItemIndex = itemIndex;

                // Loads the channel directly and clears reloadChannel, so ShowItem works on this
                // channel without another file read.
                if (currentChannelIndex != channelIndex)
                {
                    currentChannelIndex = channelIndex;
                    EnsureChannelIndexInRange();
                    ChannelLink link = feeds2[currentChannelIndex];
                    currentChannel = SmartRssFile.FileToChannel(link.ChannelFileName, _theConfig);
                    reloadChannel = false;
                    cView.Items.Clear();
                    cView.AddChannel(currentChannel, showChannelWithNewItemsOnly);
                }

                if (currentChannel.Items.Count > 0)
                {
                    EnsureItemIndexInRange();
                    cView.SelectedIndex = currentItemIndex;
                    cView.EnsureVisible(currentItemIndex);
                }

                // Hiding the browser makes ShowItem set the title and refill the combo box for
                // this channel.
                if (browser.Visible)
                {
                    browser.Visible = false;
                }

                ShowItem();
            }
        }

        private void EnableTodayScreen(bool enabled)
        {
            // Turning the item on registers the Today DLL and this program's executable path in
            // the application folder, with the font size and interval. Turning it off passes null
            // paths and an interval of 0.
            if (enabled)
            {
                string appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                string todayDll = "\\Windows\\SmartRssTodayPPC.dll";
                string appPath = appDir + "\\SmartRssPPC.exe";
                Helper.EnableTodayScreen(true, todayDll, appPath, _theConfig.FontSize, _theConfig.TodayInterval);
            }
            else
            {
                Helper.EnableTodayScreen(false, null, null, _theConfig.FontSize, 0);
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the menus, toolbar, top pane, tree and Today timer; cView and the browser are
        /// created in DoOtherInit instead. KeyPreview is turned on here, which OnKeyDown relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.feedsMenu = new System.Windows.Forms.MainMenu();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.feeds_update = new System.Windows.Forms.MenuItem();
            this.mnuAllChannels = new System.Windows.Forms.MenuItem();
            this.mnuSelectedChannels = new System.Windows.Forms.MenuItem();
            this.mnuGetNewsCat = new System.Windows.Forms.MenuItem();
            this.mnuSubscriptions = new System.Windows.Forms.MenuItem();
            this.feeds_new = new System.Windows.Forms.MenuItem();
            this.Feeds_Edit = new System.Windows.Forms.MenuItem();
            this.Feeds_Delete = new System.Windows.Forms.MenuItem();
            this.Feeds_AllRead = new System.Windows.Forms.MenuItem();
            this.menuCategoryAsRead = new System.Windows.Forms.MenuItem();
            this.mnuCategory = new System.Windows.Forms.MenuItem();
            this.mnuExportOpml = new System.Windows.Forms.MenuItem();
            this.mnuPodcasts = new System.Windows.Forms.MenuItem();
            this.mnuItemPlay = new System.Windows.Forms.MenuItem();
            this.mnuItemDownload = new System.Windows.Forms.MenuItem();
            this.mnuItemDelete = new System.Windows.Forms.MenuItem();
            this.mnuPodcastsAll = new System.Windows.Forms.MenuItem();
            this.mnuPodcastsSelected = new System.Windows.Forms.MenuItem();
            this.mnuPodcastsSelectedCat = new System.Windows.Forms.MenuItem();
            this.mnuPodcastDownload = new System.Windows.Forms.MenuItem();
            this.Feeds_Settings = new System.Windows.Forms.MenuItem();
            this.mnuWrapText = new System.Windows.Forms.MenuItem();
            this.mnuForceVertical = new System.Windows.Forms.MenuItem();
            this.mnuDpad = new System.Windows.Forms.MenuItem();
            this.mnuContextMenu = new System.Windows.Forms.MenuItem();
            this.mnuToday = new System.Windows.Forms.MenuItem();
            this.mnuBrowser = new System.Windows.Forms.MenuItem();
            this.mnuDownloadImages = new System.Windows.Forms.MenuItem();
            this.mnuPreFetchImages = new System.Windows.Forms.MenuItem();
            this.mnuPodcastsSettings = new System.Windows.Forms.MenuItem();
            this.mnuOtherSettings = new System.Windows.Forms.MenuItem();
            this.mnuSchedules = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.feeds_exit = new System.Windows.Forms.MenuItem();
            this.mnuItemView = new System.Windows.Forms.MenuItem();
            this.mnuItemNewArticles = new System.Windows.Forms.MenuItem();
            this.mnuItemListView = new System.Windows.Forms.MenuItem();
            this.mainToolBar = new System.Windows.Forms.ToolBar();
            this.tbBtnBack = new System.Windows.Forms.ToolBarButton();
            this.tbBtnDown = new System.Windows.Forms.ToolBarButton();
            this.tbBtnUp = new System.Windows.Forms.ToolBarButton();
            this.tbBtnTreeView = new System.Windows.Forms.ToolBarButton();
            this.tbBtnPlay = new System.Windows.Forms.ToolBarButton();
            this.tbBtnToggleNew = new System.Windows.Forms.ToolBarButton();
            this.tbBtnDownload = new System.Windows.Forms.ToolBarButton();
            this.contextMenuNews = new System.Windows.Forms.ContextMenu();
            this.contextNewsGetChannel = new System.Windows.Forms.MenuItem();
            this.contextNewsGetAll = new System.Windows.Forms.MenuItem();
            this.contextMnuPlayPodcast = new System.Windows.Forms.MenuItem();
            this.contextMnuDownloadPodcast = new System.Windows.Forms.MenuItem();
            this.contextMnuDeletePodcast = new System.Windows.Forms.MenuItem();
            this.contextMenuCategory = new System.Windows.Forms.ContextMenu();
            this.contextMenuCatNews = new System.Windows.Forms.MenuItem();
            this.contextMenuCatMarkAll = new System.Windows.Forms.MenuItem();
            this.contextMenuCatPodcasts = new System.Windows.Forms.MenuItem();
            this.contextMnuChannel = new System.Windows.Forms.ContextMenu();
            this.tbImageList = new System.Windows.Forms.ImageList();
            this.theComboBox = new System.Windows.Forms.ComboBox();
            this.theTopPane = new System.Windows.Forms.Panel();
            this.dpadPic = new System.Windows.Forms.PictureBox();
            this.lblIndicator = new System.Windows.Forms.Label();
            this.lblNewItemCnt = new System.Windows.Forms.Label();
            this.mainTreeView = new System.Windows.Forms.TreeView();
            this.todayTimer = new System.Windows.Forms.Timer();
            this.theTopPane.SuspendLayout();
            this.SuspendLayout();
            // 
            // feedsMenu
            // 
            this.feedsMenu.MenuItems.Add(this.mnuMenu);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.feeds_update);
            this.mnuMenu.MenuItems.Add(this.mnuSubscriptions);
            this.mnuMenu.MenuItems.Add(this.mnuPodcasts);
            this.mnuMenu.MenuItems.Add(this.mnuItemView);
            this.mnuMenu.MenuItems.Add(this.Feeds_Settings);
            this.mnuMenu.MenuItems.Add(this.mnuDpad);
            this.mnuMenu.MenuItems.Add(this.feeds_exit);
            this.mnuMenu.Text = "Menu";
            this.mnuMenu.Popup += new System.EventHandler(this.mnuMenu_Popup);
            // 
            // feeds_update
            // 
            this.feeds_update.MenuItems.Add(this.mnuAllChannels);
            this.feeds_update.MenuItems.Add(this.mnuSelectedChannels);
            this.feeds_update.MenuItems.Add(this.mnuGetNewsCat);
            this.feeds_update.Text = "Get news";
            this.feeds_update.Popup += new System.EventHandler(this.feeds_update_Popup);
            // 
            // mnuAllChannels
            // 
            this.mnuAllChannels.Text = "All channels";
            this.mnuAllChannels.Click += new System.EventHandler(this.mnuAllChannels_Click);
            // 
            // mnuSelectedChannels
            // 
            this.mnuSelectedChannels.Text = "Current channel";
            this.mnuSelectedChannels.Click += new System.EventHandler(this.mnuSelectedChannels_Click);
            // 
            // mnuGetNewsCat
            // 
            this.mnuGetNewsCat.Text = "Current category";
            this.mnuGetNewsCat.Click += new System.EventHandler(this.mnuGetNewsCat_Click);
            // 
            // mnuSubscriptions
            // 
            this.mnuSubscriptions.MenuItems.Add(this.feeds_new);
            this.mnuSubscriptions.MenuItems.Add(this.Feeds_Edit);
            this.mnuSubscriptions.MenuItems.Add(this.Feeds_Delete);
            this.mnuSubscriptions.MenuItems.Add(this.Feeds_AllRead);
            this.mnuSubscriptions.MenuItems.Add(this.menuCategoryAsRead);
            this.mnuSubscriptions.MenuItems.Add(this.mnuCategory);
            this.mnuSubscriptions.MenuItems.Add(this.mnuExportOpml);
            this.mnuSubscriptions.Text = "Subscriptions";
            this.mnuSubscriptions.Popup += new System.EventHandler(this.mnuSubscriptions_Popup);
            // 
            // feeds_new
            // 
            this.feeds_new.Text = "Add channel...";
            this.feeds_new.Click += new System.EventHandler(this.Feeds_New_Click);
            // 
            // Feeds_Edit
            // 
            this.Feeds_Edit.Text = "Edit channel...";
            this.Feeds_Edit.Click += new System.EventHandler(this.Feeds_Edit_Click);
            // 
            // Feeds_Delete
            // 
            this.Feeds_Delete.Text = "Delete channel";
            this.Feeds_Delete.Click += new System.EventHandler(this.Feeds_Delete_Click);
            // 
            // Feeds_AllRead
            // 
            this.Feeds_AllRead.Text = "Mark channel as read";
            this.Feeds_AllRead.Click += new System.EventHandler(this.Feeds_AllRead_Click);
            // 
            // menuCategoryAsRead
            // 
            this.menuCategoryAsRead.Text = "Mark category as read";
            this.menuCategoryAsRead.Click += new System.EventHandler(this.menuCategoryAsRead_Click);
            // 
            // mnuCategory
            // 
            this.mnuCategory.Text = "Categories...";
            this.mnuCategory.Click += new System.EventHandler(this.mnuCategory_Click);
            // 
            // mnuExportOpml
            // 
            this.mnuExportOpml.Text = "Export to Opml file...";
            this.mnuExportOpml.Click += new System.EventHandler(this.mnuExportOpml_Click);
            // 
            // mnuPodcasts
            // 
            this.mnuPodcasts.MenuItems.Add(this.mnuItemPlay);
            this.mnuPodcasts.MenuItems.Add(this.mnuItemDownload);
            this.mnuPodcasts.MenuItems.Add(this.mnuItemDelete);
            this.mnuPodcasts.MenuItems.Add(this.mnuPodcastsAll);
            this.mnuPodcasts.MenuItems.Add(this.mnuPodcastsSelected);
            this.mnuPodcasts.MenuItems.Add(this.mnuPodcastsSelectedCat);
            this.mnuPodcasts.MenuItems.Add(this.mnuPodcastDownload);
            this.mnuPodcasts.Text = "Podcasts";
            this.mnuPodcasts.Popup += new System.EventHandler(this.mnuPodcasts_Popup);
            // 
            // mnuItemPlay
            // 
            this.mnuItemPlay.Text = "Play podcast";
            this.mnuItemPlay.Click += new System.EventHandler(this.mnuItemPlay_Click);
            // 
            // mnuItemDownload
            // 
            this.mnuItemDownload.Text = "Download podcast";
            this.mnuItemDownload.Click += new System.EventHandler(this.mnuItemDownload_Click);
            // 
            // mnuItemDelete
            // 
            this.mnuItemDelete.Text = "Delete podcast";
            this.mnuItemDelete.Click += new System.EventHandler(this.mnuItemDelete_Click);
            // 
            // mnuPodcastsAll
            // 
            this.mnuPodcastsAll.Text = "In  all channels...";
            this.mnuPodcastsAll.Click += new System.EventHandler(this.mnuPodcastsAll_Click);
            // 
            // mnuPodcastsSelected
            // 
            this.mnuPodcastsSelected.Text = "In current channel...";
            this.mnuPodcastsSelected.Click += new System.EventHandler(this.mnuPodcastsSelected_Click);
            // 
            // mnuPodcastsSelectedCat
            // 
            this.mnuPodcastsSelectedCat.Text = "In current category...";
            this.mnuPodcastsSelectedCat.Click += new System.EventHandler(this.mnuPodcastsSelectedCat_Click);
            // 
            // mnuPodcastDownload
            // 
            this.mnuPodcastDownload.Text = "Download list...";
            this.mnuPodcastDownload.Click += new System.EventHandler(this.mnuPodcastDownload_Click);
            // 
            // Feeds_Settings
            // 
            this.Feeds_Settings.MenuItems.Add(this.mnuForceVertical);
            this.Feeds_Settings.MenuItems.Add(this.mnuWrapText);
            this.Feeds_Settings.MenuItems.Add(this.mnuContextMenu);
            this.Feeds_Settings.MenuItems.Add(this.mnuToday);
            this.Feeds_Settings.MenuItems.Add(this.mnuBrowser);
            this.Feeds_Settings.MenuItems.Add(this.mnuPodcastsSettings);
            this.Feeds_Settings.MenuItems.Add(this.mnuOtherSettings);
            this.Feeds_Settings.MenuItems.Add(this.mnuSchedules);
            this.Feeds_Settings.MenuItems.Add(this.mnuAbout);
            this.Feeds_Settings.Text = "Settings";
            // 
            // mnuForceVertical
            // 
            this.mnuForceVertical.Checked = false;
            this.mnuForceVertical.Text = "Force Vertical";
            this.mnuForceVertical.Click += new System.EventHandler(this.mnuForceVertical_Click);
            // 
            // mnuDpad
            // 
            this.mnuDpad.Checked = false;
            this.mnuDpad.Text = "DPad mode";
            this.mnuDpad.Click += new System.EventHandler(this.mnuDpad_Click);
            // 
            // mnuWrapText
            // 
            this.mnuWrapText.Checked = true;
            this.mnuWrapText.Text = "Wrap text";
            this.mnuWrapText.Click += new System.EventHandler(this.mnuWrapText_Click);
            // 
            // mnuContextMenu
            // 
            this.mnuContextMenu.Text = "Context menu";
            this.mnuContextMenu.Click += new System.EventHandler(this.mnuContextMenu_Click);
            // 
            // mnuToday
            // 
            this.mnuToday.Text = "Today screen";
            this.mnuToday.Click += new System.EventHandler(this.mnuToday_Click);
            // 
            // mnuBrowser
            // 
            this.mnuBrowser.MenuItems.Add(this.mnuDownloadImages);
            this.mnuBrowser.MenuItems.Add(this.mnuPreFetchImages);
            this.mnuBrowser.Text = "Browser settings";
            // 
            // mnuDownloadImages
            // 
            this.mnuDownloadImages.Checked = true;
            this.mnuDownloadImages.Text = "Show images";
            this.mnuDownloadImages.Click += new System.EventHandler(this.mnuDownloadImages_Click);
            // 
            // mnuPreFetchImages
            // 
            this.mnuPreFetchImages.Text = "Pre-fetch images";
            this.mnuPreFetchImages.Click += new System.EventHandler(this.mnuPreFetchImages_Click);
            // 
            // mnuPodcastsSettings
            // 
            this.mnuPodcastsSettings.Text = "Podcasts settings...";
            this.mnuPodcastsSettings.Click += new System.EventHandler(this.mnuPodcastsSettings_Click);
            // 
            // mnuOtherSettings
            // 
            this.mnuOtherSettings.Text = "Other settings...";
            this.mnuOtherSettings.Click += new System.EventHandler(this.mnuOtherSettings_Click);
            // 
            // mnuSchedules
            // 
            this.mnuSchedules.Text = "Schedules...";
            this.mnuSchedules.Click += new System.EventHandler(this.mnuSchedules_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Text = "About";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // feeds_exit
            // 
            this.feeds_exit.Text = "Exit";
            this.feeds_exit.Click += new System.EventHandler(this.Feeds_Exit_Click);
            // 
            // mnuItemView
            // 
            this.mnuItemNewArticles.Text = "New articles only";
            this.mnuItemListView.Text = "Channels";
            this.mnuItemNewArticles.Click += new System.EventHandler(this.mnuNewArticle_Click);
            this.mnuItemListView.Click += new System.EventHandler(this.mnuListView_Click);
            this.mnuItemView.MenuItems.Add(this.mnuItemNewArticles);
            this.mnuItemView.MenuItems.Add(this.mnuItemListView);
            this.mnuItemListView.Enabled = false;
            this.mnuItemView.Text = "View";
            // 
            // mainToolBar
            // 
            this.mainToolBar.Buttons.Add(this.tbBtnBack);
            this.mainToolBar.Buttons.Add(this.tbBtnDown);
            this.mainToolBar.Buttons.Add(this.tbBtnUp);
            this.mainToolBar.Buttons.Add(this.tbBtnTreeView);
            this.mainToolBar.Buttons.Add(this.tbBtnPlay);
            this.mainToolBar.Buttons.Add(this.tbBtnToggleNew);
            this.mainToolBar.Buttons.Add(this.tbBtnDownload);
            this.mainToolBar.Name = "mainToolBar";
            this.mainToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mainToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.mainToolBar_ButtonClick);
            // 
            // tbBtnToggleNew
            // 
            this.tbBtnToggleNew.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            // 
            // tbBtnDownload
            // 
            this.tbBtnDownload.DropDownMenu = this.contextMenuNews;
            this.tbBtnDownload.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            // 
            // contextMenuNews
            // 
            this.contextMenuNews.MenuItems.Add(this.contextNewsGetChannel);
            this.contextMenuNews.MenuItems.Add(this.contextNewsGetAll);
            this.contextMenuNews.Popup += new System.EventHandler(this.contextMenuNews_Popup);
            // 
            // contextNewsGetChannel
            // 
            this.contextNewsGetChannel.Text = "Current node...";
            this.contextNewsGetChannel.Click += new System.EventHandler(this.contextNewsGetChannel_Click);
            // 
            // contextNewsGetAll
            // 
            this.contextNewsGetAll.Text = "All channels...";
            this.contextNewsGetAll.Click += new System.EventHandler(this.contextNewsGetAll_Click);
            // 
            // contextMnuChannel
            // 
            this.contextMnuChannel.MenuItems.Add(this.contextMnuPlayPodcast);
            this.contextMnuChannel.MenuItems.Add(this.contextMnuDownloadPodcast);
            this.contextMnuChannel.MenuItems.Add(this.contextMnuDeletePodcast);
            this.contextMnuChannel.Popup += new System.EventHandler(this.contextMnuChannel_Popup);
            // 
            // contextMnuPlayPodcast
            // 
            this.contextMnuPlayPodcast.Text = "Play podcast";
            this.contextMnuPlayPodcast.Click += new System.EventHandler(this.contextMnuPlayPodcast_Click);
            // 
            // contextMnuDownloadPodcast
            // 
            this.contextMnuDownloadPodcast.Text = "Download podcast";
            this.contextMnuDownloadPodcast.Click += new System.EventHandler(this.contextMnuDownloadPodcast_Click);
            // 
            // contextMnuDeletePodcast
            // 
            this.contextMnuDeletePodcast.Text = "Delete podcast file";
            this.contextMnuDeletePodcast.Click += new System.EventHandler(this.contextMnuDeletePodcast_Click);
            // 
            // contextMenuCategory
            // 
            this.contextMenuCategory.MenuItems.Add(this.contextMenuCatNews);
            this.contextMenuCategory.MenuItems.Add(this.contextMenuCatMarkAll);
            this.contextMenuCategory.MenuItems.Add(this.contextMenuCatPodcasts);
            // 
            // contextMenuCatNews
            // 
            this.contextMenuCatNews.Text = "Get news...";
            this.contextMenuCatNews.Click += new System.EventHandler(this.contextMenuCatNews_Click);
            // 
            // contextMenuCatMarkAll
            // 
            this.contextMenuCatMarkAll.Text = "Mark all as read...";
            this.contextMenuCatMarkAll.Click += new System.EventHandler(this.contextMenuCatMarkAll_Click);
            // 
            // contextMenuCatPodcasts
            // 
            this.contextMenuCatPodcasts.Text = "Scan for podcasts...";
            this.contextMenuCatPodcasts.Click += new System.EventHandler(this.contextMenuCatPodcasts_Click);
            // 
            // tbImageList
            // 
            this.tbImageList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // theComboBox
            // 
            this.theComboBox.Location = new System.Drawing.Point(64, 8);
            this.theComboBox.Name = "theComboBox";
            this.theComboBox.Size = new System.Drawing.Size(100, 22);
            this.theComboBox.TabIndex = 3;
            this.theComboBox.SelectedIndexChanged += new System.EventHandler(this.theComboBox_SelectedIndexChanged);
            // 
            // theTopPane
            // 
            this.theTopPane.BackColor = System.Drawing.Color.Gray;
            this.theTopPane.Controls.Add(this.dpadPic);
            this.theTopPane.Controls.Add(this.lblIndicator);
            this.theTopPane.Controls.Add(this.lblNewItemCnt);
            this.theTopPane.Controls.Add(this.theComboBox);
            this.theTopPane.Location = new System.Drawing.Point(8, 64);
            this.theTopPane.Name = "theTopPane";
            this.theTopPane.Size = new System.Drawing.Size(192, 72);
            // 
            // dpadPic
            // 
            this.dpadPic.Location = new System.Drawing.Point(168, 24);
            this.dpadPic.Name = "dpadPic";
            this.dpadPic.Size = new System.Drawing.Size(20, 19);
            this.dpadPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // lblIndicator
            // 
            this.lblIndicator.ForeColor = System.Drawing.Color.Black;
            this.lblIndicator.Location = new System.Drawing.Point(32, 48);
            this.lblIndicator.Name = "lblIndicator";
            this.lblIndicator.Size = new System.Drawing.Size(5, 5);
            // 
            // lblNewItemCnt
            // 
            this.lblNewItemCnt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.lblNewItemCnt.Location = new System.Drawing.Point(16, 16);
            this.lblNewItemCnt.Name = "lblNewItemCnt";
            this.lblNewItemCnt.Size = new System.Drawing.Size(40, 20);
            this.lblNewItemCnt.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // mainTreeView
            // 
            this.mainTreeView.ImageIndex = 0;
            this.mainTreeView.ImageList = this.tbImageList;
            this.mainTreeView.Location = new System.Drawing.Point(8, 184);
            this.mainTreeView.Name = "mainTreeView";
            this.mainTreeView.SelectedImageIndex = 0;
            this.mainTreeView.ShowPlusMinus = false;
            this.mainTreeView.ShowRootLines = false;
            this.mainTreeView.Size = new System.Drawing.Size(200, 200);
            this.mainTreeView.TabIndex = 0;
            this.mainTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mainTreeView_AfterSelect);
            // 
            // todayTimer
            // 
            this.todayTimer.Interval = 15000;
            this.todayTimer.Tick += new System.EventHandler(this.todayTimer_Tick);
            // 
            // mainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(210, 1004);
            this.Controls.Add(this.mainTreeView);
            this.Controls.Add(this.theTopPane);
            this.Controls.Add(this.mainToolBar);
            this.MaximizeBox = false;
            this.Menu = this.feedsMenu;
            this.Name = "mainFrm";
            this.Text = Helper.GetProductName();
            this.Resize += new System.EventHandler(this.mainFrm_Resize);
            this.Load += new System.EventHandler(this.mainFrm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.mainFrm_Closing);
            this.KeyPreview = true;
            this.theTopPane.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
       
    }
}
