/*
 * The "Add channel..." screen: a MenuView of the ways a channel can be added. Each one opens the
 * dialog that does it, and Dirty is that dialog's.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CF.Localization;

namespace SmartRss
{
	/// <summary>
	/// Offers four ways to add a channel, chosen by position in the MenuView. Each choice opens one
	/// dialog, and the wizard closes after it.
	/// </summary>
	public class FormAddWizard : LocalizedForm
	{
		private MainMenu mainMenu1;
		private MenuItem mnuSelect;
		private MenuItem mnuCancel;
		private MenuView _menuView;
		private Feeds2 _feeds2;
		private SmartRssConfig _config;
		private bool _dirty = false;

		public FormAddWizard(Feeds2 feeds2, SmartRssConfig config)
		{
			InitializeComponent();
			_feeds2 = feeds2;
			_config = config;

			// The font is set before the MenuView is built, because the view copies it.
			this.Font = new Font(this.Font.Name, _config.FontSize, FontStyle.Regular);
			AddMenusToDictionary();
			UpdateResources();

			_menuView = new MenuView();
			_menuView.Parent = this;
			_menuView.Font = this.Font;
			_menuView.Bounds = this.ClientRectangle;
			_menuView.AddMenuItems(new string[] {
				Helper.GetText("FormAddWizard_add", "Add by address"),
				Helper.GetText("FormAddWizard_importFile", "Import Opml file"),
				Helper.GetText("FormAddWizard_importWeb", "Import Opml from the web"),
				Helper.GetText("FormAddWizard_bloglines", "Bloglines subscriptions") });
			// Starting on the first entry means Select always has an index unless the view clears
			// it.
			_menuView.SelectedIndex = 0;
			// Double-click, Return and the Select menu all lead to the same handler.
			_menuView.DoubleClick += new EventHandler(this.mnuSelect_Click);
			_menuView.KeyDown += new KeyEventHandler(this._menuView_KeyDown);
			_menuView.Focus();
		}

		public bool Dirty
		{
			get { return _dirty; }
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new MainMenu();
			this.mnuSelect = new MenuItem();
			this.mnuCancel = new MenuItem();
			this.mainMenu1.MenuItems.Add(this.mnuSelect);
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			this.mnuSelect.Text = "Select";
			this.mnuSelect.Click += new EventHandler(this.mnuSelect_Click);
			this.mnuCancel.Text = "Cancel";
			this.mnuCancel.Click += new EventHandler(this.mnuCancel_Click);
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.ClientSize = new Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "FormAddWizard";
			this.Text = "Add channel";
		}

		protected override void AddMenusToDictionary()
		{
			AddMenuToDictionary(mnuSelect, "FormAddWizard_mnuSelect");
			AddMenuToDictionary(mnuCancel, "mnuCancel");
		}

		private void _menuView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
				mnuSelect_Click(sender, e);
		}

		private void mnuCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void mnuSelect_Click(object sender, EventArgs e)
		{
			int index = _menuView.SelectedIndex;
			// A negative index means nothing is chosen, so the wizard stays open.
			if (index < 0)
				return;

			// Indexes 0 to 2 match the first three menu entries in order. They pick the action
			// string passed to FrmAddFeed, for example index 1 gives "importfile". Index 3, the
			// Bloglines entry, goes to OpmlBrowser.
			if (index < 3)
			{
				string[] actions = new string[] { "add", "importfile", "importweb" };
				FrmAddFeed theDlg = new FrmAddFeed(actions[index], _feeds2, -1, _config);
				theDlg.ShowDialog();
				// Dirty copies the flag of the one dialog opened. Since the wizard closes right
				// after, no earlier choice can be overwritten.
				_dirty = theDlg.Dirty;
				theDlg.Dispose();
			}
			else
			{
				// The address BloglinesServices reads the subscription list from.
				OpmlBrowser theDlg = new OpmlBrowser(_feeds2, _config, "http://rpc.bloglines.com/listsubs", true);
				theDlg.IntroText = Helper.GetText("FormAddWizard_bloglinesIntro", "Log in with your Bloglines account to import its subscriptions.");
				theDlg.ShowDialog();
				_dirty = theDlg.Dirty;
				theDlg.Dispose();
			}
			Close();
		}
	}
}
