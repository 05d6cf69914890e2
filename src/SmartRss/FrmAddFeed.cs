/*
 * A form that takes a feed address or an OPML file name, turns it into channel links, and passes
 * them with the existing feeds to a modal RetrieveFeeds dialog. The action string chosen at
 * construction decides the path. "add" and "edit" wrap the typed address in a single ChannelLink,
 * and "edit" first writes the address into the chosen channel. "importfile" and "importweb" read
 * the links with OpmlReader. Go runs from either the button or the menu item; it closes the form
 * when retrieval reports no error, otherwise it shows a message in label2 and stays open.
 * Localized strings fall back to built-in English when the lookup throws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CF.Localization;

namespace SmartRss
{
    public class FrmAddFeed : CF.Localization.LocalizedForm
    {
        private System.Windows.Forms.TextBox txtUrl;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// This field is static, so it is shared by every instance of the form. Go overwrites it on
        /// the add, edit and import paths before the dialog reads it.
        /// </summary>
        private static ChannelLinkCollection newChannelLinks;
        /// <summary>
        /// Only these four values change behavior. The constructor gives any other value the
        /// product name as the title, and Go then skips both input branches.
        /// </summary>
        private string _action = "add";//add, edit, importfile, importweb
        private SmartRssConfig config;
        private Feeds2 _oldFeeds2;
        private int _editChannelIndex;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button mnuGo;
        private System.Windows.Forms.Button mnuCancel;
        /// <summary>
        /// Also static; it holds the last text that Go accepted.
        /// </summary>
        private static string urlStr = string.Empty;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemGo;
        private System.Windows.Forms.MenuItem menuItemCancel;
        private System.Windows.Forms.MenuItem menuItemMenu;
        private System.Windows.Forms.MenuItem menuItemPaste;
        /// <summary>
        /// Copied from the RetrieveFeeds dialog after each Go; callers read it through Dirty once
        /// the form closes.
        /// </summary>
        private bool _dirty;

        #region properties
        public string Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }

		public bool Dirty
		{
			get
			{
				return _dirty;
			}
			set
			{
				_dirty = value;
			}
		}

        public int EditChannelIndex
        {
            get
            {
                return _editChannelIndex;
            }
            set
            {
                _editChannelIndex = value;
            }
        }

        /// <summary>
        /// Reads and writes the text box directly, so it is usable only after InitializeComponent
        /// has created txtUrl.
        /// </summary>
        public string Url
        {
            get
            {
                return txtUrl.Text;
            }
            set
            {
                txtUrl.Text = value;
            }
        }
        #endregion

        /// <summary>
        /// The order here matters. Controls must exist before the font, menus and text are set, and
        /// localized text and the font must be in place before LayoutControls measures label
        /// heights.
        /// </summary>
        public FrmAddFeed(string action, Feeds2 oldFeeds2, int editChannelIndex, SmartRssConfig c) 
        {
            InitializeComponent();

            config = c;
            // Keeps the current font family but replaces the size with the configured FontSize,
            // which the later layout measurements use.
            this.Font = new Font(this.Font.Name, c.FontSize, FontStyle.Regular);

            this.AddMenusToDictionary();
            this.UpdateResources();
            string tmpString = "Rss Url/File Name:";
            // If the lookup throws, the English default assigned above stays in place.
            try { tmpString = ResourceManager.Instance.GetString("FrmAddFeed_labelFileName"); }
            catch {}
			label1.Text = tmpString;
            
            // Runs after label1 receives its localized text, so the label's height is measured for
            // the text actually shown.
            LayoutControls();

			Action = action;
			if (action == "add") 
			{
				tmpString = "Add Channel";
				try { tmpString = ResourceManager.Instance.GetString("FrmAddFeed_AddChannel");}
				catch {}
				this.Text = tmpString;
			}
            else if(action == "edit") 
			{
				tmpString = "Edit Channel";
				try { tmpString = ResourceManager.Instance.GetString("FrmAddFeed_EditChannel");}
				catch {}
				this.Text = tmpString;
				// Setting the text here fires txtUrl_TextChanged, so the Go controls are enabled
				// or disabled to match the stored address.
				txtUrl.Text = oldFeeds2[editChannelIndex].ChannelUrl;
            }
			else 
			{
				this.Text = Helper.GetProductName();
			}
		
            _oldFeeds2 = oldFeeds2;
            EditChannelIndex = editChannelIndex;
        }

        #region Dispose
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }
        #endregion

        private void LayoutControls()
        {
            // The Graphics object is used only for measuring, and it is disposed at the end of
            // this method.
            Graphics g = this.CreateGraphics();

            //
            // label1 
            //
            int labelHeight = Helper.MeasureLabelHeight(g, label1);
            // The label spans the form width minus 5 px on each side; for example, a form width of
            // 240 gives a label 230 wide starting at x 5.
            label1.Bounds = new Rectangle(5, label1.Top, this.Width - 10, labelHeight);

            //
            // txtUrl 
            //
            txtUrl.Bounds = new Rectangle(5, txtUrl.Top, this.Width - 10, txtUrl.Height);

            // The buttons share the width under the text box and are as tall as their text.
            mnuGo.Size = new Size((label1.Width - 45) / 2, Helper.MeasureControlHeight(g, mnuGo) + 8);
            mnuCancel.Size = mnuGo.Size;
            mnuGo.Top = txtUrl.Bottom + 20;
            mnuGo.Left = txtUrl.Left + 15;
            mnuCancel.Top = mnuGo.Top;
            // With label1 at x 5 and 230 wide, each button is (230 - 45) / 2 = 92 wide. Go spans
            // 20 to 112 and Cancel spans 128 to 220, leaving a 16 px gap between them.
            mnuCancel.Left = label1.Right - 15 - mnuCancel.Width;

            //
            // label2(msg) 
            //
            label2.Top = mnuGo.Bottom + 15;
            label2.Width = label1.Width;
            label2.Left = label1.Left;
            // label2 takes all the remaining height down to 10 px above the bottom of the client
            // area.
            label2.Height = ClientRectangle.Bottom -10 - label2.Top;

            g.Dispose();
        }

        private void Go() 
        {
            if(Action == "add" || Action == "edit") 
            {
                if(txtUrl.Text == "" || txtUrl.Text == "http://") 
                {
					string tmpString = "Url cannot be empty.";
					try { tmpString = ResourceManager.Instance.GetString("FrmAddFeed_msgUrlCannotEmpty");}
					catch {}
                    MessageBox.Show(tmpString, Helper.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }
                urlStr = txtUrl.Text;
                // The edited channel takes the address, so retrieval updates it in place.
                if (Action == "edit") _oldFeeds2[EditChannelIndex].ChannelUrl = urlStr;
                ChannelLink channelLink = new ChannelLink();
                channelLink.ChannelUrl = urlStr;
                // The address also serves as the link's title.
                channelLink.Title = urlStr;
                newChannelLinks = new ChannelLinkCollection();
                newChannelLinks.Add(channelLink);
            }
            else if(Action == "importfile" || Action == "importweb") 
            {
                if(txtUrl.Text == "" || txtUrl.Text == "http://") 
                {
					string tmpString = "Url/File Name cannot be empty.";
					try { tmpString = ResourceManager.Instance.GetString("FrmAddFeed_msgUrlFileCannotEmpty");}
					catch {}
					MessageBox.Show(tmpString, Helper.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }
                try 
                {
                    // The cursor is reset on both the success and the failure path, so the wait
                    // cursor does not remain after an exception.
                    Cursor.Current = Cursors.WaitCursor;

                    urlStr = txtUrl.Text;
                    OpmlReader opmlReader = new OpmlReader(urlStr);
                    newChannelLinks = opmlReader.Read();

                    Cursor.Current = Cursors.Default;
                }
                catch(Exception e) 
                {
                    Cursor.Current = Cursors.Default;
					string tmpString = "The Opml file cannot be imported - ";
					try { tmpString = ResourceManager.Instance.GetString("FrmAddFeed_msgCannotImportOpml");}
					catch {}
                    // The exception's message is appended to the localized prefix so that the
                    // reason appears in the dialog.
                    MessageBox.Show( tmpString + e.Message , Helper.GetProductName(), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return;
                }
            }

			// Both input paths arrive here with newChannelLinks filled. Because ShowDialog is
			// modal, the results are read only after the dialog returns.
			RetrieveFeeds retriever = new RetrieveFeeds(config, newChannelLinks, _oldFeeds2, false);
			retriever.ShowDialog();
		    // Dirty and HasError are copied before Dispose, so the results remain available
		    // afterward.
		    _dirty = retriever.Dirty;
			bool hasError = retriever.HasError;
            retriever.Dispose();
            // On error the form stays open with the address still in the text box, so the user can
            // try again.
            if(!hasError)
                Close();   
            else 
            {
				string tmpString = "The process was aborted or completed with error(s).  You might want try it again later.";
				try { tmpString = ResourceManager.Instance.GetString("FrmAddFeed_msgAborted");}
				catch {}
				label2.Text = tmpString;
            }
        }

        private void mnuGo_Click(object sender, System.EventArgs e)
        {
            Go();
        }

        private void mnuCancel_Click(object sender, System.EventArgs e)
        {
          Close();
        }

        private void txtUrl_TextChanged(object sender, System.EventArgs e)
        {
                if(txtUrl.Text.Trim().Length > 0)
                {
                    menuItemGo.Enabled = true;
                    mnuGo.Enabled = true;
                }
                else
                {
                    menuItemGo.Enabled = false;
                    mnuGo.Enabled = false;
                }
        }

        /// <summary>
        /// Registers each menu item under its own name. The constructor calls this before
        /// UpdateResources.
        /// </summary>
        protected override void AddMenusToDictionary()
        {
          AddMenuToDictionary(this.menuItemGo, "menuItemGo");
          AddMenuToDictionary(this.menuItemCancel, "menuItemCancel");
          AddMenuToDictionary(this.menuItemMenu, "menuItemMenu");
          AddMenuToDictionary(this.menuItemPaste, "menuItemPaste");
        }

        private void menuItemGo_Click(object sender, System.EventArgs e)
        {
            Go();
        }

        private void menuItemCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void menuItemPaste_Click(object sender, System.EventArgs e)
        {
          WinApi.Paste(this.txtUrl);
        }

        private void menuItemMenu_Popup(object sender, System.EventArgs e)
        {
          // Checked each time the submenu opens, so Paste is enabled only while the clipboard
          // holds text.
          this.menuItemPaste.Enabled = WinApi.IsClipboardTextAvailable();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.txtUrl.MaxLength = 256;
            this.label2 = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemGo = new System.Windows.Forms.MenuItem();
            this.menuItemCancel = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemPaste = new System.Windows.Forms.MenuItem();
            this.mnuGo = new System.Windows.Forms.Button();
            this.mnuCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Font = new System.Drawing.Font("Nina", 11.25F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(24, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(136, 22);
            this.label1.Text = "Rss Url/File Name:";
            //
            // txtUrl
            //
            this.txtUrl.Location = new System.Drawing.Point(16, 32);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(152, 22);
            this.txtUrl.TabIndex = 1;
            this.txtUrl.Text = "http://";
            this.txtUrl.TextChanged += new System.EventHandler(this.txtUrl_TextChanged);
            //
            // label2
            //
            this.label2.Font = new System.Drawing.Font("Nina", 10F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(16, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(152, 104);
            //
            // mnuGo, mnuCancel
            //
            this.mnuGo.Text = "Go";
            this.mnuGo.Click += new System.EventHandler(this.mnuGo_Click);
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
            //
            // mainMenu1
            //
            this.mainMenu1.MenuItems.Add(this.menuItemGo);
            this.mainMenu1.MenuItems.Add(this.menuItemMenu);
            this.menuItemMenu.MenuItems.Add(this.menuItemPaste);
            this.menuItemMenu.MenuItems.Add(this.menuItemCancel);
            this.menuItemGo.Text = "Go";
            this.menuItemGo.Click += new System.EventHandler(this.menuItemGo_Click);
            this.menuItemCancel.Text = "Cancel";
            this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
            this.menuItemMenu.Popup += new System.EventHandler(this.menuItemMenu_Popup);
            this.menuItemMenu.Text = "Menu";
            this.menuItemPaste.Text = "Paste";
            this.menuItemPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
            //
            // FrmAddFeed
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.mnuCancel);
            this.Controls.Add(this.mnuGo);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "FrmAddFeed";
            this.Text = "Add Channel";
            this.ResumeLayout(false);
        }
    }
}
