/*
 * Shows a checkable tree of feed subscriptions read from an OPML service and imports the checked
 * feeds. The constructor builds the controls and lays them out, either as a login panel or as the
 * tree. The Login/Import menu item first loads the subscription tree through OpmlBrowsingServices,
 * then gathers the checked ChannelLink nodes and hands them to RetrieveFeeds. A node's check state
 * is stored only in its ImageIndex (0 unchecked, 1 checked), so selection, import and the key and
 * mouse handlers all read and write that same value. Leaf nodes whose string tag ends in "opml"
 * are fetched on demand and grafted under the clicked node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Reflection;

using CF.Localization;

namespace SmartRss
{
	/// <summary>
	/// Dialog form; its Dirty flag reports whether the import changed the feed set, taken from
	/// RetrieveFeeds after an import.
	/// </summary>
	public class OpmlBrowser : LocalizedForm
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuImport;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem mnuCancel;
		private System.Windows.Forms.MenuItem mnuSelectAll;
		private System.Windows.Forms.MenuItem mnuUnSelectAll;
		private TreeView bloglinesTree;

		private Feeds2 _feeds2;
		private SmartRssConfig _config;
		private System.Windows.Forms.Panel loginPanel;
		private System.Windows.Forms.Label lblUsername;
		private System.Windows.Forms.TextBox txtUsername;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.Label lblBloglinesMsg1;
		private System.Windows.Forms.Label lblBloglinesMsg2;
		private System.Windows.Forms.TextBox txtPwd;
		private System.Windows.Forms.MenuItem mnuRefresh;

		/// <summary>
		/// Stays false unless DoImport runs RetrieveFeeds; then it copies that dialog's Dirty
		/// value.
		/// </summary>
		private bool _dirty = false;
		/// <summary>
		/// Decides the whole flow: true shows the login panel and waits for the Login menu, false
		/// hides the panel and loads the subscriptions as soon as the form loads.
		/// </summary>
		private bool _loginRequired;
		/// <summary>
		/// Address of the root OPML list; used by both the first load and Refresh, while nested
		/// lists use their own node URLs.
		/// </summary>
		private string _serviceUrl;

		/// <summary>
		/// Fields are assigned after InitializeComponent, and the font is set before LayoutControls
		/// so that label heights are measured with the configured size.
		/// </summary>
		public OpmlBrowser(Feeds2 feeds2, SmartRssConfig config, string url, bool loginRequired)
		{
			InitializeComponent();
			_feeds2 = feeds2;
			_config = config;
			_serviceUrl = url;
			_loginRequired = loginRequired;

			// Keeps the current font family and applies the configured point size; LayoutControls
			// later copies this font to the tree.
			this.Font = new Font(this.Font.Name, _config.FontSize, System.Drawing.FontStyle.Regular);
				
			AddMenusToDictionary();
			UpdateResources();
			LoadImages();

			// Runs last because it reads _loginRequired and _config, which must already be
			// assigned.
			LayoutControls();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );		   
		}

		private void InitializeComponent()
		{
			this.bloglinesTree = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuImport = new System.Windows.Forms.MenuItem();
			this.mnuMenu = new System.Windows.Forms.MenuItem();
			this.mnuSelectAll = new System.Windows.Forms.MenuItem();
			this.mnuUnSelectAll = new System.Windows.Forms.MenuItem();
			this.mnuRefresh = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.loginPanel = new Panel();
			this.lblBloglinesMsg1 = new Label();
			this.lblUsername = new Label();
			this.txtUsername = new TextBox();
			this.txtUsername.MaxLength = 128;
			this.lblPassword = new Label();
			this.txtPwd = new TextBox();
			this.txtPwd.MaxLength = 128;
			this.lblBloglinesMsg2 = new Label();
			this.loginPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// bloglinesTree
			// 
			this.bloglinesTree.ImageIndex = 0;
			this.bloglinesTree.ImageList = this.imageList1;
			this.bloglinesTree.Location = new System.Drawing.Point(16, 104);
			this.bloglinesTree.Name = "bloglinesTree";
			this.bloglinesTree.SelectedImageIndex = 0;
			this.bloglinesTree.Size = new System.Drawing.Size(80, 64);
			this.bloglinesTree.TabIndex = 1;
			this.bloglinesTree.AfterSelect +=new TreeViewEventHandler(bloglinesTree_AfterSelect);
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuImport);
			this.mainMenu1.MenuItems.Add(this.mnuMenu);
			// 
			// mnuImport
			// 
			this.mnuImport.Text = "Import";
			this.mnuImport.Click +=new EventHandler(mnuImport_Click);
			// 
			// mnuMenu
			// 
			this.mnuMenu.MenuItems.Add(this.mnuSelectAll);
			this.mnuMenu.MenuItems.Add(this.mnuUnSelectAll);
			this.mnuMenu.MenuItems.Add(this.mnuRefresh);
			this.mnuMenu.MenuItems.Add(this.mnuCancel);
			this.mnuMenu.Text = "Menu";
			this.mnuMenu.Click +=new EventHandler(mnuCancel_Click);
			this.mnuMenu.Popup +=new EventHandler(mnuMenu_Popup);
			// 
			// mnuSelectAll
			// 
			this.mnuSelectAll.Text = "Select all sub-nodes";
			this.mnuSelectAll.Click +=new EventHandler(mnuSelectAll_Click);
			// 
			// mnuUnSelectAll
			// 
			this.mnuUnSelectAll.Text = "Unselect all sub-nodes";
			this.mnuUnSelectAll.Click +=new EventHandler(mnuUnSelectAll_Click);
			// 
			// mnuRefresh
			// 
			this.mnuRefresh.Text = "Refresh";
			this.mnuRefresh.Click +=new EventHandler(mnuRefresh_Click);
			// 
			// mnuCancel
			// 
			this.mnuCancel.Text = "Cancel";
			this.mnuCancel.Click +=new EventHandler(mnuCancel_Click);
			// 
			// loginPanel
			// 
			this.loginPanel.Controls.Add(this.lblBloglinesMsg1);
			this.loginPanel.Controls.Add(this.lblUsername);
			this.loginPanel.Controls.Add(this.txtUsername);
			this.loginPanel.Controls.Add(this.lblPassword);
			this.loginPanel.Controls.Add(this.txtPwd);
			this.loginPanel.Controls.Add(this.lblBloglinesMsg2);
			this.loginPanel.Location = new System.Drawing.Point(48, 24);
			this.loginPanel.Name = "loginPanel";
			this.loginPanel.Size = new System.Drawing.Size(120, 144);
			// 
			// lblBloglinesMsg1
			// 
			this.lblBloglinesMsg1.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblBloglinesMsg1.Location = new System.Drawing.Point(24, 80);
			this.lblBloglinesMsg1.Name = "lblBloglinesMsg1";
			this.lblBloglinesMsg1.Size = new System.Drawing.Size(160, 32);
			// 
			// lblUsername
			// 
			this.lblUsername.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblUsername.Location = new System.Drawing.Point(8, 8);
			this.lblUsername.Name = "lblUsername";
			this.lblUsername.Size = new System.Drawing.Size(120, 22);
			// 
			// txtUsername
			// 
			this.txtUsername.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
			this.txtUsername.Location = new System.Drawing.Point(40, 16);
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.Size = new System.Drawing.Size(152, 22);
			this.txtUsername.TabIndex = 2;			
			// 
			// lblPassword
			// 
			this.lblPassword.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblPassword.Location = new System.Drawing.Point(0, 48);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(152, 22);
			// 
			// txtPwd
			// 
			this.txtPwd.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
			this.txtPwd.Location = new System.Drawing.Point(32, 48);
			this.txtPwd.Name = "txtPwd";
			this.txtPwd.PasswordChar = '*';
			this.txtPwd.Size = new System.Drawing.Size(152, 22);
			this.txtPwd.TabIndex = 4;			
			// 
			// lblBloglinesMsg2
			// 
			this.lblBloglinesMsg2.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
			this.lblBloglinesMsg2.Location = new System.Drawing.Point(40, 96);
			this.lblBloglinesMsg2.Name = "lblBloglinesMsg2";
			this.lblBloglinesMsg2.Size = new System.Drawing.Size(152, 32);
			// 
			// OpmlBrowser
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.loginPanel);
			this.Controls.Add(this.bloglinesTree);
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "OpmlBrowser";
			this.Text = Helper.GetProductName();
			this.Load +=new EventHandler(OpmlBrowser_Load);
			this.KeyPress +=new KeyPressEventHandler(OpmlBrowser_KeyPress);
			this.loginPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Read by the caller after the dialog closes.
		/// </summary>
		public bool Dirty{
			set{
				this._dirty = value;
			}
			get{
				return this._dirty;
			}
		}

		/// <summary>
		/// Setting the text re-runs LayoutControls so the first message label is re-measured and
		/// the fields below it move down to fit.
		/// </summary>
		public string IntroText{
			set{
				this.lblBloglinesMsg1.Text = value;
				this.LayoutControls();
			}
			get{
				return this.lblBloglinesMsg1.Text;
			}
		}

		/// <summary>
		/// One menu item does two jobs, chosen by which control is visible: while the login panel
		/// shows it logs in and loads, once the tree shows it imports.
		/// </summary>
		private void mnuImport_Click(object sender, EventArgs e)
		{
			if(this.loginPanel.Visible){
				this.DoLoadSubs();
				return;
			}

			if(this.bloglinesTree.Visible){
				this.DoImport();
				return;
			}
		}

		private void mnuCancel_Click(object sender, EventArgs e){
			this.Close();
		}

		/// <summary>
		/// Checks or unchecks the selected node and every node below it, recursively.
		/// </summary>
		private void mnuSelectAll_Click(object sender, EventArgs e)
		{
			SelectNodeAndChildrenNodes(this.bloglinesTree.SelectedNode, true);
		}

		private void mnuUnSelectAll_Click(object sender, EventArgs e)
		{
			SelectNodeAndChildrenNodes(this.bloglinesTree.SelectedNode, false);
		}

		/// <summary>
		/// Everything is disabled first, so the three items stay off while the login panel shows or
		/// the tree is still empty.
		/// </summary>
		private void mnuMenu_Popup(object sender, EventArgs e)
		{
			this.mnuSelectAll.Enabled = false;
			this.mnuUnSelectAll.Enabled = false;
			this.mnuRefresh.Enabled = false;

			if(!bloglinesTree.Visible){
				return;
			}

			if (bloglinesTree.Nodes.Count == 0){
				return;
			}

			this.mnuSelectAll.Enabled = true;
			this.mnuUnSelectAll.Enabled = true;
			this.mnuRefresh.Enabled = true;
		}

		private void mnuRefresh_Click(object sender, EventArgs e)
		{
			this.RefreshTreeView();
		}

		/// <summary>
		/// With a login, loading waits until the user confirms credentials through the Login menu
		/// item.
		/// </summary>
		private void OpmlBrowser_Load(object sender, EventArgs e)
		{
			if(!this._loginRequired){
				this.DoLoadSubs();
			}
		}

		/// <summary>
		/// Only mouse selections act; selection set from code (such as after a load) leaves check
		/// marks unchanged.
		/// </summary>
		private void bloglinesTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if(e.Action == TreeViewAction.ByMouse){	
				ChannelLink link = e.Node.Tag as ChannelLink;
				if(link != null)
				{
					// A click toggles a feed: any index other than 1 becomes checked, 1 becomes
					// unchecked.
					if(e.Node.ImageIndex != 1){
						SelectNode(e.Node, true);
					}
					else if(e.Node.ImageIndex == 1){
						SelectNode(e.Node, false);
					}
				}
				else if (e.Node.Nodes.Count == 0){
					// A childless node without a ChannelLink is treated as a link to a nested OPML
					// list only if its string tag ends in "opml", compared case-insensitively;
					// such a node is loaded once, since after grafting it has children.
					string url = e.Node.Tag as string;
					if(url != null && url.ToLower().EndsWith("opml")){
						// The loaded tree's root is discarded; only its children are attached, so
						// the clicked node stands in for that root.
						TreeNode node = DoLoadOpml(url);
						if(node != null){
							// Each child is taken out of the loaded tree before it moves, so the
							// first child left is always the next one.
							while(node.Nodes.Count > 0){
								TreeNode child = node.Nodes[0];
								child.Remove();
								e.Node.Nodes.Add(child);
							}
							e.Node.Expand();
						}
					}
				}
				else if(!e.Node.IsExpanded){
					e.Node.Expand();
				}
			}
		}

		/// <summary>
		/// Order matters: images are added at indexes 0, 1 and 2, and the check logic relies on 0
		/// being empty and 1 the check mark.
		/// </summary>
		private void LoadImages()
		{
			Icon icon;

			icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath("Empty.ico")));
			this.imageList1.Images.Add(icon);

			icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath("check.ico")));
			this.imageList1.Images.Add(icon);

			icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath("folderfile.ico")));
			this.imageList1.Images.Add(icon);
		}

		/// <summary>
		/// Only nodes tagged with a ChannelLink get a check mark; folders and other nodes are left
		/// as they are, and a null node is ignored.
		/// </summary>
		private void SelectNode(TreeNode node, bool selected)
		{
			if(node == null){
				return;
			}

			// Both the normal and the selected image are set, so the mark looks the same whether
			// or not the node has focus.
			ChannelLink link = node.Tag as ChannelLink;
			if(link != null)
			{
				if(selected){
					node.SelectedImageIndex = 1;
					node.ImageIndex = 1;
				}
				else{
					node.SelectedImageIndex = 0;
					node.ImageIndex = 0;
				}
			}
		}

		/// <summary>
		/// Depth-first: the node itself first, then each child with all its descendants.
		/// </summary>
		private void SelectNodeAndChildrenNodes(TreeNode node, bool selected)
		{
			SelectNode(node, selected);

			for (int i=0; i < node.Nodes.Count; i++)
			{
				SelectNodeAndChildrenNodes(node.Nodes[i], selected);
			}
		}

		/// <summary>
		/// Collects, depth-first, every ChannelLink whose node shows image 1; unchecked feeds and
		/// non-feed nodes add nothing but are still descended into.
		/// </summary>
		private void GetChannelLinkFromNodeAndChildrenNodes(TreeNode startNode, ChannelLinkCollection linkCollection)
		{
			ChannelLink link = startNode.Tag as ChannelLink;
			if (link != null){
				if(startNode.ImageIndex == 1){
					linkCollection.Add(link);
				}
			}

			for (int i=0; i < startNode.Nodes.Count; i++)
			{
				GetChannelLinkFromNodeAndChildrenNodes(startNode.Nodes[i], linkCollection);
			}
		}

		/// <summary>
		/// Walks every top-level node, so checked feeds in all loaded trees, including grafted
		/// nested lists, are imported together.
		/// </summary>
		private void DoImport()
		{
			ChannelLinkCollection linkCollection = new ChannelLinkCollection();

			for (int i=0; i < this.bloglinesTree.Nodes.Count; i++)
			{
				GetChannelLinkFromNodeAndChildrenNodes(bloglinesTree.Nodes[i], linkCollection);				
			}

			if(linkCollection.Count == 0)
			{
                // If the resource lookup throws, the English text assigned here is kept; the same
                // pattern is used for every message in this form.
                string msg = "There is no channel selected to import.";

                // multilanguage support
                try
                {
                    msg = ResourceManager.Instance.GetString("OpmlBrowser_msgNoChannel");
                }
                catch {}

				Helper.ShowInfoMsg(msg);
				return;
			}

			// Runs the import modally; its results are read before it is disposed.
			RetrieveFeeds retrieveFeeds = new RetrieveFeeds(_config, linkCollection, _feeds2, false);
			retrieveFeeds.ShowDialog();
			this._dirty = retrieveFeeds.Dirty;
			bool error = retrieveFeeds.HasError;
			retrieveFeeds.Dispose();
			retrieveFeeds = null;			
			
			// On success the browser closes; on error it stays open with the same check marks so
			// the user can retry or cancel.
			if(!error){
				this.Close();
			}
			else{
                string msg = "The importing process was aborted or complected with error(s), you might want try it again or cancel it from the menu.";

                // multilanguage support
                try
                {
                    msg = ResourceManager.Instance.GetString("OpmlBrowser_msgRetry");
                }
                catch {}

				Helper.ShowInfoMsg(msg);
			}			
		}

		/// <summary>
		/// Credentials are read from the text boxes only when a login is required; otherwise null
		/// user and password go to the service.
		/// </summary>
		private void DoLoadSubs()
		{
			string user = null;
			string pwd = null;
			// Blank or whitespace-only input stops here with a message and no request is sent.
			if(this._loginRequired){
				if(this.txtUsername.Text.Trim() == "" || this.txtPwd.Text.Trim() == ""){
                    string msg = "Please provide an username and password.";

                    // multilanguage support
                    try
                    {
                        msg = ResourceManager.Instance.GetString("OpmlBrowser_msgMissingUname");
                    }
                    catch {}


					Helper.ShowInfoMsg(msg);
					return;
				}
				user = this.txtUsername.Text.Trim();
				pwd = this.txtPwd.Text.Trim();
			}

			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			
				// The text boxes are trimmed, so the trimmed values are both sent and saved.
				OpmlBrowsingServices opmlServices = new OpmlBrowsingServices(this._serviceUrl, user, pwd);
				
				// A null result leaves the login panel visible and sends and saves nothing
				// further.
				System.Windows.Forms.TreeNode root = opmlServices.GetSubs();
				if (root != null)
				{
					// The root is added without clearing, so a second successful login would add
					// another root beside the first.
					this.bloglinesTree.Nodes.Add(root);
					root.ExpandAll();
					if (this.bloglinesTree.Nodes.Count > 0){
						this.bloglinesTree.SelectedNode = this.bloglinesTree.Nodes[0];
					}

                    // multilanguage support
                    mnuImport.Text = "Import";
                    try
                    {
                        mnuImport.Text = ResourceManager.Instance.GetString("OpmlBrowser_mnuImport");
                    }
                    catch {}


					this.loginPanel.Visible = false;
					this.bloglinesTree.Visible = true;
					this.bloglinesTree.Focus();

					// Credentials are written to the configuration file only after the service
					// accepted them and returned a tree.
					if(this._loginRequired){
						this._config.BloglinesUsername = user;
						this._config.BloglinesPwd = pwd;
						this._config.SaveConfigToFile();
					}
				}
			}
			catch(WebException we)
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				// A WebException with an HTTP response is shown as a message box; one without a
				// response, such as a connection failure, is shown as an error with the exception
				// text.
				HttpWebResponse response = we.Response as HttpWebResponse;
				if(response != null){
					// 401 is reported as a wrong user name and password combination rather than as
					// a raw status.
					if(response.StatusCode == HttpStatusCode.Unauthorized){
                        string msg = "Cannot login, incorrect Username and Password combination.";

                        // multilanguage support
                        try
                        {
                            msg = ResourceManager.Instance.GetString("OpmlBrowser_msgCannotLogin");
                        }
                        catch {}


						Helper.ShowInfoMsg(msg);
						return;
					}

					// Any other status is shown as its enum name and description, for example
					// "NotFound - Not Found.".
					string msg1 = response.StatusCode.ToString() + " - " + response.StatusDescription + ".";
					Helper.ShowInfoMsg(msg1);
					return;
				}

				Helper.ErrorMsg(we.Message, Helper.GetProductName());
			}
			catch(Exception e)
			{ 
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				Helper.ErrorMsg(e.Message, Helper.GetProductName());
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Nested lists are fetched without credentials; any failure shows the exception message
		/// and returns null so the caller leaves the node unchanged.
		/// </summary>
		private TreeNode DoLoadOpml(string opmlUrl)
		{
			string user = null;
			string pwd = null;

			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			
				OpmlBrowsingServices opmlServices = new OpmlBrowsingServices(opmlUrl, user, pwd);
				
				return opmlServices.GetSubs();
			}
			catch(Exception e)
			{
				// The user is told why the nested list did not load.
				Helper.ErrorMsg(e.Message, Helper.GetProductName());
				return null;
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
				
		/// <summary>
		/// The tree always fills the client area; the login panel lies over it, and visibility
		/// decides which one is used.
		/// </summary>
		private void LayoutControls()
		{
			this.bloglinesTree.Indent = 15;
			this.bloglinesTree.Bounds = this.ClientRectangle;
			this.bloglinesTree.Font = this.Font;

			// Builds the login panel, filling the text boxes from stored credentials when they are
			// not empty.
			if(_loginRequired){
				Graphics g = this.CreateGraphics();

				this.loginPanel.Visible = true;
				this.bloglinesTree.Visible = false;

                // multilanguage support
                this.mnuImport.Text = "Login";
                try
                {
                    this.mnuImport.Text = ResourceManager.Instance.GetString("OpmlBrowser_txtLogin");
                }
                catch {}


				if(_config.BloglinesUsername != null && _config.BloglinesUsername != ""){
					this.txtUsername.Text = _config.BloglinesUsername;
				}
					
				if(_config.BloglinesPwd != null && _config.BloglinesPwd != ""){
					this.txtPwd.Text = _config.BloglinesPwd;
				}

				// Insets the panel 5 pixels on each side: a 176 by 180 client area gives a 166 by
				// 170 panel at (5, 5).
				this.loginPanel.Bounds = new Rectangle(5, 5, this.ClientSize.Width - 10, this.ClientSize.Height - 10);
				
				this.lblBloglinesMsg1.Top = 0;
				this.lblBloglinesMsg1.Left = 0;
				this.lblBloglinesMsg1.Width = this.loginPanel.Width; 
				// Height is measured from the text so long intro messages wrap without overlapping
				// the next field.
				this.lblBloglinesMsg1.Height = Helper.MeasureLabelHeight(g, this.lblBloglinesMsg1);

				// Each control starts at the bottom of the previous one, with a 1 pixel gap after
				// each label group, so the panel stacks top to bottom.
				this.lblUsername.Top = this.lblBloglinesMsg1.Bottom + 1;
				this.lblUsername.Left = 0;
				this.lblUsername.Width = this.loginPanel.Width;
                this.lblUsername.Text = "User name:";
                try
                {
                    this.lblUsername.Text = ResourceManager.Instance.GetString("OpmlBrowser_txtUName");
                }
                catch {}


				
				this.txtUsername.Top = this.lblUsername.Bottom;
				this.txtUsername.Left = 0;
				this.txtUsername.Width = this.loginPanel.Width - 5;
	
				this.lblPassword.Top = this.txtUsername.Bottom + 1;
				this.lblPassword.Left = 0;
				this.lblPassword.Width = this.loginPanel.Width;
                this.lblPassword.Text = "Password:";
                try
                {
                    this.lblPassword.Text = ResourceManager.Instance.GetString("OpmlBrowser_txtPwd");
                }
                catch {}

				
				this.txtPwd.Top = this.lblPassword.Bottom;
				this.txtPwd.Left = 0;
				this.txtPwd.Width = this.loginPanel.Width - 5;

				this.lblBloglinesMsg2.Top = this.txtPwd.Bottom + 1;
				this.lblBloglinesMsg2.Left = 0;
				this.lblBloglinesMsg2.Width = this.loginPanel.Width;
                this.lblBloglinesMsg2.Text = "Demo version will not save your Username and Password";

				this.lblBloglinesMsg2.Height = Helper.MeasureLabelHeight(g, this.lblBloglinesMsg2);


				g.Dispose();
			}
			else{
				this.loginPanel.Visible = false;
				this.bloglinesTree.Visible = true;
			}
		}

		/// <summary>
		/// Re-fetches the root list with the stored credentials rather than the text boxes, since
		/// the panel is hidden by then.
		/// </summary>
		private void RefreshTreeView(){
			string user = null;
			string pwd = null;
			
			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                if (this._loginRequired)
                {
                    user = this._config.BloglinesUsername;
                    pwd = this._config.BloglinesPwd;
                }
				OpmlBrowsingServices opmlServices = new OpmlBrowsingServices(this._serviceUrl, user, pwd);
				
				System.Windows.Forms.TreeNode root = opmlServices.GetSubs();
				if (root != null)
				{
					// The old tree is cleared only after a new root arrives, so a failed refresh
					// keeps the current tree and its check marks.
					this.bloglinesTree.Nodes.Clear();
					this.bloglinesTree.Nodes.Add(root);
					root.ExpandAll();
					if (this.bloglinesTree.Nodes.Count > 0){
						this.bloglinesTree.SelectedNode = this.bloglinesTree.Nodes[0];
					}
					this.bloglinesTree.Focus();
				}
			}
			catch(WebException we)
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				HttpWebResponse response = we.Response as HttpWebResponse;
				if(response != null){
					if(response.StatusCode == HttpStatusCode.Unauthorized){
                        string msg = "Cannot login, incorrect Username and Password combination.";

                        // multilanguage support
                        try
                        {
                            msg = ResourceManager.Instance.GetString("OpmlBrowser_msgCannotLogin");
                        }
                        catch {}


						Helper.ShowInfoMsg(msg);
						return;
					}

					string msg1 = response.StatusCode.ToString() + " - " + response.StatusDescription + ".";
					Helper.ShowInfoMsg(msg1);
					return;

				}

                // Unlike the initial load, a WebException without a response is shown as a generic
                // unknown error.
                string msg2 = "UnKnown Error.";

                // multilanguage support
                try
                {
                    msg2 = ResourceManager.Instance.GetString("OpmlBrowser_msgunKnownError");
                }
                catch {}


				Helper.ShowInfoMsg(msg2);
				return;
			}
			catch(Exception e)
			{ 
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
				Helper.ErrorMsg(e.Message, Helper.GetProductName());
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
		/// <summary>
		/// Registers each menu item under its own name for the LocalizedForm base class.
		/// </summary>
		protected override void AddMenusToDictionary()
		{
			AddMenuToDictionary(this.mnuImport, "mnuImport");
			AddMenuToDictionary(this.mnuMenu, "mnuMenu");
			AddMenuToDictionary(this.mnuCancel, "mnuCancel");
			AddMenuToDictionary(this.mnuSelectAll, "mnuSelectAll");
			AddMenuToDictionary(this.mnuUnSelectAll, "mnuUnSelectAll");
			AddMenuToDictionary(this.mnuRefresh, "mnuRefresh");
		}

		private void OpmlBrowser_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Carriage return (13) or character code 53 acts like a mouse click on the selected
			// node: toggle a feed, load a nested list, or expand a folder.
			if(((char)13 == e.KeyChar) || ((char)53 == e.KeyChar)){
				TreeNode node = bloglinesTree.SelectedNode;

				if(node == null){
					return;
				}

				ChannelLink link = node.Tag as ChannelLink;
				if(link != null)
				{
					if(node.ImageIndex != 1){
						SelectNode(node, true);
					}
					else if(node.ImageIndex == 1){
						SelectNode(node, false);
					}
				}
				else if (node.Nodes.Count == 0){
					// Same rule as the mouse handler: only a childless node whose string tag ends
					// in "opml" triggers a fetch.
					string url = node.Tag as string;
					if(url != null && url.ToLower().EndsWith("opml")){
						TreeNode newnode = DoLoadOpml(url);
						if(newnode != null){
							// As in the mouse handler, every child moves in order.
							while(newnode.Nodes.Count > 0){
								TreeNode child = newnode.Nodes[0];
								child.Remove();
								node.Nodes.Add(child);
							}
							node.Expand();
						}
					}
				}
				else if(!node.IsExpanded){
					node.Expand();
				}
			}
		}
	}
}
