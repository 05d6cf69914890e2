/*
 * Lets the user move one subscribed feed into a named category and saves each change at once. The
 * constructor fills the channel combo from the shared Feeds2 object in its own order and fills the
 * category combo from its categories. It then lays out the controls and preselects the given feed
 * and category. Assign writes the typed name into the feed at the channel combo's index, saves
 * Feeds2 and sets Dirty. Done stores that index in LastChannelIndexLookedAt and closes, and the
 * caller reads both afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SmartRss
{
	public class FrmCatAssignChannel : CF.Localization.LocalizedForm
	{
		private System.Windows.Forms.ComboBox comboChannels;
		private System.Windows.Forms.TextBox txtCatName;
		private System.Windows.Forms.ComboBox comboCategoryList;
        private System.Windows.Forms.Label lblChannel;
        private System.Windows.Forms.Label lblCurrentCat;
        private System.Windows.Forms.Label lblInstruction;

		// Flag indicating that the object has been modified
		private bool _dirty;
		
		// The currently active Objects
		private Feeds2 _feeds2;
		private SmartRssConfig _config;
		private System.Windows.Forms.Button mnuAssign;
		private System.Windows.Forms.Button mnuDone;
        private MainMenu mainMenu1;
        private MenuItem menuItemDone;
        private MenuItem menuItemAssign;
        private int _lastChannelIndexLookedAt = 0;
		/// <summary>
		/// Names the pseudo-category that LoadCategoryList leaves out and that the constructor
		/// treats as no category. It is replaced by the localized text when the lookup in the
		/// constructor succeeds.
		/// </summary>
		private string _unCatString = "Un-Categorized";

		#region Methods

		/// <summary>
		/// Set to true by every successful assignment and never reset here, so it tells the caller
		/// whether anything was saved.
		/// </summary>
		public bool Dirty
		{
			get { return _dirty; }
			set
			{
				_dirty = value;
			}
		}

		public int LastChannelIndexLookedAt
		{
			get { return _lastChannelIndexLookedAt; }
			set { _lastChannelIndexLookedAt = value; }
		}
		public FrmCatAssignChannel(Feeds2 pFeeds2, 
			SmartRssConfig pConfig, 
			string pCurrentChannelUrl, 
			string pCurrentCatName)
		{
			InitializeComponent();

			// Hook up our current arrays
            _feeds2 = pFeeds2;
			_config = pConfig;

			this.Font = new Font(this.Font.Name, (float)_config.FontSize, FontStyle.Regular);
			AddMenusToDictionary();
			UpdateResources();

			try
			{
				// Looked up before LoadCategoryList, so every list filters against the same
				// localized text.
				_unCatString = CF.Localization.ResourceManager.Instance.GetString("FrmCatAssignChannel_uncatStr");
			}
			catch{}

			// Selecting index 0 inside LoadChannels raises comboChannels_SelectedIndexChanged, so
			// lblCurrentCat already shows the first feed's category here.
			LoadChannels();
			LoadCategoryList();

			// Select the first category in the list
			if (this.comboCategoryList.Items.Count > 0)
				this.comboCategoryList.SelectedIndex = 0;

			// Determine the availability of various menu items.
			if (_feeds2.Count == 0)
			{
				this.mnuAssign.Enabled = false;
			}

			LayOutControls();
			FindCurrentChannel(pCurrentChannelUrl);
			FindCurrentCategory(pCurrentCatName);

			// Setting the index to -1 raises the list's handler, which also empties the text box.
			// A feed without a category therefore starts from an empty name rather than the first
			// category.
			if (this.lblCurrentCat.Text == _unCatString)
			{
				this.txtCatName.Text = "";
				this.comboCategoryList.SelectedIndex = -1;
			}
			this.txtCatName.Focus();
		}

		#endregion		
		
		#region Member Event Handlers
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void mnuDone_Click(object sender, EventArgs e)
		{
			Done();
		}

		private void Done()
		{
			if (comboChannels.SelectedIndex >= 0)
				this._lastChannelIndexLookedAt = comboChannels.SelectedIndex;
			else
				this._lastChannelIndexLookedAt = -1;

			Close();
		}

		private void comboCategoryList_SelectedIndexChanged(object sender, EventArgs e)
		{
			int currentCategoryIndex;

			// Get the index of the selected item in the ComboBox.
			currentCategoryIndex = comboCategoryList.SelectedIndex;
			if (currentCategoryIndex >= 0)
			{
				txtCatName.Text = (string)comboCategoryList.SelectedItem;
			}
			else
			{
				txtCatName.Text = "";
			}
		}

		private void comboChannels_SelectedIndexChanged(object sender, EventArgs e)
		{
			int currentChannelIndex;

			// Get the index of the selected item in the ComboBox.
			currentChannelIndex = comboChannels.SelectedIndex;
			if (currentChannelIndex >= 0)
			{
				// The combo index is used directly as the Feeds2 index, which holds because
				// LoadChannels adds the titles in Feeds2 order.
				this.lblCurrentCat.Text = _feeds2[currentChannelIndex].Category;
			}
			else
			{
				this.lblCurrentCat.Text = "";
			}
		}

		private void mnuAssign_Click(object sender, EventArgs e)
		{
			AssignCategory();
		}

		/// <summary>
		/// Example: with a feed selected and " News " typed, "News" becomes that feed's Category,
		/// Feeds2 is written to file and lblCurrentCat shows it. If the name is not yet listed, it
		/// is added to the list and selected. A blank name shows a message and changes nothing.
		/// </summary>
		private void AssignCategory()
		{
			if (this.comboChannels.SelectedIndex < 0)
				return;

			string thisCatName = this.txtCatName.Text.Trim();
			if (thisCatName == "")
			{
				string msg = "Please type in a new category name or select one from the list.";
				try{msg = CF.Localization.ResourceManager.Instance.GetString("FrmCatAssignChannel_msgTypeCatName");}catch{}
				Helper.ErrorMsg(msg, Helper.GetProductName());
				return;
			}

			_feeds2[this.comboChannels.SelectedIndex].Category = thisCatName;
			_feeds2.ToFile();
			this.lblCurrentCat.Text = thisCatName;

			ReLoadCategoryListIfNotFound(thisCatName);
			this._dirty = true;
		}

		#endregion // Member Event Handlers

		#region private methods
		private void LoadChannels()
		{            
			this.comboChannels.Items.Clear();

			for (int i=0; i < _feeds2.Count; i++)
			{
				this.comboChannels.Items.Add(_feeds2.Items[i].Title);
			}
            
			// Select the first channel in the ComboBox.
			if (this.comboChannels.Items.Count > 0)
				this.comboChannels.SelectedIndex = 0;
		}

		private void LoadCategoryList()
		{
			this.comboCategoryList.Items.Clear();
			for (int i=0; i<_feeds2.Categories.Count;i++)
			{
				string categoryName = _feeds2.Categories[i].CategoryName;
				if (categoryName != this._unCatString)
					this.comboCategoryList.Items.Add(categoryName);
			}
		}

		/// <summary>
		/// A name that is already listed leaves the selection alone. Otherwise the list is rebuilt
		/// from Feeds2.Categories and the name, once found, is selected, which copies it back into
		/// txtCatName.
		/// </summary>
		private void ReLoadCategoryListIfNotFound(string pCatName)
		{
			int i;
			for (i=0; i<this.comboCategoryList.Items.Count; i++)
			{
				if (pCatName == (string)this.comboCategoryList.Items[i])
					return;
			}
			LoadCategoryList();
			for (i=0; i<this.comboCategoryList.Items.Count; i++)
			{
				if (pCatName == (string)this.comboCategoryList.Items[i])
				{
					this.comboCategoryList.SelectedIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Stacks the controls top to bottom with 3-pixel gaps and an 8-pixel gap above
		/// lblInstruction. All of them get the client width less the left margin on both sides: a
		/// width of 176 with left 8 gives 160.
		/// </summary>
		private void LayOutControls()
		{
			Graphics g = this.CreateGraphics();
			this.lblChannel.Top = 10;
			this.lblChannel.Width = this.ClientSize.Width - this.lblChannel.Left * 2;
			this.lblChannel.Height = Helper.MeasureLabelHeight(g, this.lblChannel);

			this.comboChannels.Top = this.lblChannel.Bottom + 3;
			this.comboChannels.Width = this.lblChannel.Width;

			this.lblCurrentCat.Top = this.comboChannels.Bottom + 3;
			this.lblCurrentCat.Width = this.lblChannel.Width;
			this.lblCurrentCat.Height = Helper.MeasureLabelHeight(g, this.lblCurrentCat);

			this.lblInstruction.Top = this.lblCurrentCat.Bottom + 8;
			this.lblInstruction.Width = this.lblChannel.Width;
			this.lblInstruction.Height = Helper.MeasureLabelHeight(g, this.lblInstruction);
			
			this.comboCategoryList.Top = this.lblInstruction.Bottom + 3;
			this.comboCategoryList.Width = this.lblChannel.Width;

			// The text box lies exactly over the category combo and is 15 pixels narrower, so with
			// width 160 it covers 145 and leaves the combo's right end uncovered.
			this.txtCatName.Top = this.comboCategoryList.Top;
			this.txtCatName.Left = this.comboCategoryList.Left;
			this.txtCatName.Height = this.comboCategoryList.Height;
			this.txtCatName.Width = this.comboCategoryList.Width - 15;

			this.mnuAssign.Top = this.txtCatName.Bottom + this.txtCatName.Height ;
			this.mnuAssign.Left = ((this.comboChannels.Width - this.mnuAssign.Width)  / 2) + this.comboChannels.Left;
			this.mnuDone.Top = this.mnuAssign.Bottom + 10;
			this.mnuDone.Left = this.mnuAssign.Left;
			g.Dispose();
		}

		private void FindCurrentChannel(string pChannelUrl)
		{
			if (pChannelUrl == null) return;
			for (int i=0; i < _feeds2.Count; i++)
			{
				if (_feeds2[i].ChannelUrl == pChannelUrl)
				{
					this.comboChannels.SelectedIndex = i;
					return;
				}
			}
		}

		private void FindCurrentCategory(string pCatName)
		{
			for (int i=0; i < this.comboCategoryList.Items.Count; i++)
			{
				if (pCatName == (string)this.comboCategoryList.Items[i])
				{
					this.comboCategoryList.SelectedIndex = i;
					return;
				}
			}
		}
		#endregion // Private Methods


        private void menuItemDone_Click(object sender, EventArgs e)
        {
            Done();
        }

        private void menuItemAssign_Click(object sender, EventArgs e)
        {
            AssignCategory();
        }

		protected override void AddMenusToDictionary()
		{
			AddMenuToDictionary(this.menuItemDone, "menuItemDone");
			AddMenuToDictionary(this.menuItemAssign, "menuItemAssign");
		}

		#region InitializeComponent
        /// <summary>
        /// The positions and widths here are only starting values that LayOutControls replaces;
        /// MaxLength caps category names at 128 characters.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboCategoryList = new ComboBox();
            this.lblChannel = new Label();
            this.comboChannels = new ComboBox();
            this.lblCurrentCat = new Label();
            this.lblInstruction = new Label();
            this.txtCatName = new TextBox();
			this.txtCatName.MaxLength = 128;
			this.mnuAssign = new System.Windows.Forms.Button();
            this.mnuDone = new System.Windows.Forms.Button();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemDone = new System.Windows.Forms.MenuItem();
			this.menuItemAssign = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // comboCategoryList
            // 
            this.comboCategoryList.Font = new Font("Nina", 9.75F, FontStyle.Regular);
            this.comboCategoryList.Location = new Point(8, 160);
            this.comboCategoryList.Name = "comboCategoryList";
            this.comboCategoryList.Size = new Size(152, 24);
            this.comboCategoryList.TabIndex = 5;
            this.comboCategoryList.SelectedIndexChanged += new EventHandler(this.comboCategoryList_SelectedIndexChanged);
            // 
            // lblChannel
            // 
            this.lblChannel.Font = new Font("Nina", 9.75F, FontStyle.Regular);
            this.lblChannel.Location = new Point(8, 40);
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.Size = new Size(152, 22);
            this.lblChannel.Text = "Channel:";
            // 
            // comboChannels
            // 
            this.comboChannels.Font = new Font("Nina", 9.75F, FontStyle.Regular);
            this.comboChannels.Location = new Point(8, 24);
            this.comboChannels.Name = "comboChannels";
            this.comboChannels.Size = new Size(152, 24);
            this.comboChannels.TabIndex = 1;
            this.comboChannels.SelectedIndexChanged += new EventHandler(this.comboChannels_SelectedIndexChanged);
            // 
            // lblCurrentCat
            // 
            this.lblCurrentCat.Font = new Font("Nina", 9.75F, FontStyle.Regular);
            this.lblCurrentCat.Location = new Point(8, 104);
            this.lblCurrentCat.Name = "lblCurrentCat";
            this.lblCurrentCat.Size = new Size(152, 22);
            // 
            // lblInstruction
            // 
            this.lblInstruction.Font = new Font("Nina", 9.75F, FontStyle.Regular);
            this.lblInstruction.Location = new Point(8, 56);
            this.lblInstruction.Name = "lblInstruction";
            this.lblInstruction.Size = new Size(152, 40);
            this.lblInstruction.Text = "Type new catgegory name or choose one:";
            // 
            // txtCatName
            // 
            this.txtCatName.Font = new Font("Nina", 9.75F, FontStyle.Regular);
            this.txtCatName.Location = new Point(8, 136);
            this.txtCatName.Name = "txtCatName";
            this.txtCatName.Size = new Size(152, 22);
            this.txtCatName.TabIndex = 4;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemDone);
            this.mainMenu1.MenuItems.Add(this.menuItemAssign);
            // 
            // menuItemDone
            // 
            this.menuItemDone.Text = "Done";
            this.menuItemDone.Click += new EventHandler(menuItemDone_Click);
            // 
            // menuItemAssign
            // 
            this.menuItemAssign.Text = "Assign";
            this.menuItemAssign.Click += new EventHandler(menuItemAssign_Click);

			//
			// FrmCatAssignChannel
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(176, 180);
			
			this.Controls.Add(this.lblChannel);				
			this.Controls.Add(this.comboChannels);	
			this.Controls.Add(this.lblCurrentCat);
			this.Controls.Add(this.lblInstruction);				
			this.Controls.Add(this.txtCatName);		
			this.Controls.Add(this.comboCategoryList);
			this.Font = new Font("Nina", 8.25F, FontStyle.Regular);

			this.Menu = this.mainMenu1;
			this.Name = "FrmCatAssignChannel";
			this.Text = Helper.GetProductName();
			
			this.ResumeLayout(false);

		}
        #endregion


    }
}
