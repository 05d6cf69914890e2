/*
 * Lets the user browse the device file system in a full-screen list and pick either a file or a
 * folder. The constructor fills the list from the folder holding the running module. Entering a
 * folder by Return or double-tap changes the current folder and reloads the list. Filter holds
 * alternating description and pattern entries, and FilterIndex picks the pair whose pattern limits
 * the files shown. Select stores the result in SelectedFileName and SelectedPath and sets
 * DialogResult to OK; Cancel sets DialogResult.Cancel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace MilaRa.Windows.Forms
{
	public class FileDialog : CF.Localization.LocalizedForm
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		FileList _fileList;
		string _initialDir;
		string _currentDir;
		string _selectedFileName;
		string _selectedPath;

		private System.Windows.Forms.MenuItem mnuSelect;
		private System.Windows.Forms.MenuItem mnuCancel;

		private string _filter = "All Files|*.*";
		/// <summary>
		/// Parsed form of the filter: even positions hold descriptions and odd positions hold the
		/// matching patterns.
		/// </summary>
		private string[] _filters = new string[]{"All Files","*.*"};
		private int _filterIndex = 1;
		FileDialogModes _fileDialogMode = FileDialogModes.OpenFile;

		public FileDialog(FileDialogModes fileDialogMode, SmartRss.SmartRssConfig config)
		{
			InitializeComponent();
            this.Font = new Font(Font.Name, config.FontSize, FontStyle.Regular);

			AddMenusToDictionary();
			UpdateResources();

			// Each localized lookup is wrapped so that a throwing lookup leaves the default in
			// place. Only the description at position 0 of the parsed array is replaced; the
			// pattern stays as it was.
			try
			{
				_filter = CF.Localization.ResourceManager.Instance.GetString("FileDialog_filter");
			}
			catch
			{
			}

			try
			{
				_filters[0] =
					CF.Localization.ResourceManager.Instance.GetString("FileDialog_filter0");
			}
			catch
			{
			}

			_fileList = new FileList();
			_fileList.Font = this.Font;
			this.Controls.Add(_fileList);
            // Setting InitialDir also sets the current folder, which load needs before it can list
            // anything.
            InitialDir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

			FileDialogMode = fileDialogMode;

			_fileList.KeyDown += new KeyEventHandler(_fileList_KeyDown);
			_fileList.DoubleClick += new EventHandler(_fileList_DoubleClick);
			_fileList.SelectedIndexChanged += new EventHandler(_fileList_SelectedIndexChanged);

			_fileList.Bounds = this.ClientRectangle;
			_fileList.Focus();
			load();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuSelect = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuSelect);
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            // 
            // mnuSelect
            // 
            this.mnuSelect.Text = "Select";
            this.mnuSelect.Click += new System.EventHandler(this.mnuSelect_Click);
            // 
            // mnuCancel
            // 
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
            // 
            // FileDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(634, 464);
            this.ControlBox = false;
            this.Menu = this.mainMenu1;
            this.Name = "FileDialog";
            this.Text = "File";
            this.ResumeLayout(false);
        }
		#endregion

		#region events
		private void _fileList_KeyDown(object sender, KeyEventArgs e)
		{
			switch ( e.KeyCode )
			{
				case Keys.Return:
					int index = _fileList.SelectedIndex;
					if ( index < 0 )
						return;
					FileListItem fli = (FileListItem)_fileList.Items[index].Tag;
					// Return on a file does nothing; only folder and parent entries are entered.
					if ( fli.FileType == FileTypes.File )
						return;
					CurrentDir = fli.FullPathName;
					load();
					break;
			}
		}

		private void _fileList_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool selectable = true;

			int index = _fileList.SelectedIndex;
			if ( index < 0 )
				return;
			FileListItem fli = (FileListItem)_fileList.Items[index].Tag;
			// In open mode, folders and the parent entry cannot be chosen, so Select is disabled
			// for them. An entry whose path is exactly ".." is never selectable in either mode.
			if ( FileDialogMode == FileDialogModes.OpenFile )
				if ( fli.FileType == FileTypes.Directory || fli.FileType ==
					FileTypes.ParentDirectory )
					selectable = false;

			if ( fli.FullPathName == ".." )
				selectable = false;

			mnuSelect.Enabled = selectable;

		}
		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void mnuSelect_Click(object sender, System.EventArgs e)
		{
			int index = _fileList.SelectedIndex;
			if ( index < 0 )
				return;
			FileListItem fli = (FileListItem)_fileList.Items[index].Tag;

			DialogResult = DialogResult.OK;
			// In folder mode the roles swap: SelectedPath gets the highlighted folder and
			// SelectedFileName gets the folder being shown.
			if ( FileDialogMode == FileDialogModes.OpenFile )
			{
				SelectedFileName = fli.FullPathName;

				SelectedPath = CurrentDir;

			}
			else
			{
				SelectedPath = fli.FullPathName;
				SelectedFileName = CurrentDir;
			}

			Close();
		}

		private void _fileList_DoubleClick(object sender, EventArgs e)
		{
			int index = _fileList.SelectedIndex;
			if ( index < 0 )
				return;
			FileListItem fli = (FileListItem)_fileList.Items[index].Tag;
			if ( fli.FileType == FileTypes.File )
			{
				mnuSelect_Click(null,null);
				return;
			}
			CurrentDir = fli.FullPathName;
			load();
		}
		#endregion

		#region properties
		public string InitialDir
		{
			get { return _initialDir; }
			set
			{
				_initialDir = value;
				CurrentDir = value;
			}
		}

		string CurrentDir
		{
			get { return _currentDir; }
			set { _currentDir  = value; }
		}

		public string SelectedFileName
		{
			get { return _selectedFileName; }
			set { _selectedFileName = value; }
		}

		public string SelectedPath
		{
			get { return _selectedPath; }
			set { _selectedPath = value; }
		}


		public FileDialogModes FileDialogMode
		{
			get { return _fileDialogMode; }
			set { _fileDialogMode = value; }
		}

		public string Filter
		{
			set
			{
				_filter = value;
				ArrayList al = new ArrayList();
				// now parse the filters and insert as needed
				foreach ( string s in _filter.Split('|') )
				{
					al.Add(s);
				}

				// Setting Filter splits the text on "|" into the array and reloads at once; for
				// example, "Text|*.txt|All|*.*" gives four entries.
				_filters = (string[])al.ToArray(typeof(string));
				// An index past the new pairs goes back to the first pair.
				if (_filterIndex > _filters.Length / 2)
					_filterIndex = 1;
				load();
			}
			get { return _filter; }
		}

		public int FilterIndex
		{
			set
			{
				// Valid values run from 1 to half the entry count, so the example above allows 1
				// or 2. Any other value throws and leaves the current index unchanged.
				if (_filters.Length / 2 >= value && value > 0)
				{
					_filterIndex = value;
					load();

				}
				else
					throw new ArgumentOutOfRangeException("FilterIndex greater than length of Filter collection");

			}
			get { return _filterIndex; }
		}

		#endregion


		#region private methods
		void load()
		{
			string[] dirs = Directory.GetDirectories(CurrentDir);
			OwnerDrawnListItemCollection lst = new OwnerDrawnListItemCollection();

			//do not load if it is the root directory
			if ( CurrentDir != Path.GetPathRoot(CurrentDir) )
			{
				DirectoryInfo di = new DirectoryInfo(CurrentDir);
				lst.Add(new OwnerDrawnListItem(new FileListItem(di.Parent.FullName, FileTypes.ParentDirectory)));
			}

			for ( int i = 0; i < dirs.Length; i++ )
				lst.Add(new OwnerDrawnListItem(new FileListItem(dirs[i], FileTypes.Directory)));
			if ( FileDialogMode == FileDialogModes.OpenFile )
			{
				// The pattern sits at position index*2-1, so index 1 reads entry 1 ("*.*" by
				// default). A pattern such as "*.txt;*.log" is split on semicolons and each part
				// is listed in turn. Files are listed only in open mode.
				string fileFilter = _filters[(_filterIndex * 2) - 1];
				foreach ( string ff in fileFilter.Split(';') )
				{
					string[] s = Directory.GetFiles(CurrentDir, ff);
					for ( int i = 0; i < s.Length; i++ )
						lst.Add(new OwnerDrawnListItem(new FileListItem(s[i], FileTypes.File)));
				}
			}

			_fileList.AddItems(lst);
			_fileList.SelectedIndex = 0;
			_fileList.EnsureVisible(_fileList.SelectedIndex);
			_fileList.Refresh();
		}
		#endregion
	}
}
