/*
 * Other settings: font size, items kept per channel, the Today screen interval and the data
 * folder, which Enter in its box lets the user pick with FileDialog. Done checks the values and
 * stores them in the config; mainFrm then applies the changes. This demo keeps at most 5 items
 * per channel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CF.Localization;

namespace SmartRss
{
	public class FrmSettings : LocalizedForm
	{
		/// <summary>
		/// The upper limit that Done enforces on items kept per channel.
		/// </summary>
		private const int DemoMaxItemsPerChannel = 5;

		private MainMenu mainMenu1;
		private MenuItem mnuDone;
		private MenuItem mnuCancel;
		private Label lblFontSize;
		private ComboBox comboFontSize;
		private Label lblMaxItems;
		private TextBox txtMaxItems;
		private Label lblTodayInterval;
		private TextBox txtTodayInterval;
		private Label lblDataPath;
		private TextBox txtDataPath;
		private SmartRssConfig _config;

		public FrmSettings(SmartRssConfig config)
		{
			InitializeComponent();
			_config = config;

			this.Font = new Font(this.Font.Name, _config.FontSize, FontStyle.Regular);
			AddMenusToDictionary();
			UpdateResources();

			// The combo only holds "8" to "14". The configured size is matched by its string form.
			comboFontSize.SelectedItem = _config.FontSize.ToString();
			txtMaxItems.Text = _config.MaxItemsPerChannel.ToString();
			txtTodayInterval.Text = _config.TodayInterval.ToString();
			txtDataPath.Text = _config.DataPath;

			// Each label sits above its box, the whole width of the form less a 5-pixel margin.
			Graphics g = this.CreateGraphics();
			int top = 5;
			Control[] controls = new Control[] { lblFontSize, comboFontSize, lblMaxItems, txtMaxItems,
				lblTodayInterval, txtTodayInterval, lblDataPath, txtDataPath };
			for (int i = 0; i < controls.Length; i++)
			{
				controls[i].Font = this.Font;
				// Bounds are set with the control's current height first. Labels are then
				// re-measured so that wrapped text fits.
				controls[i].Bounds = new Rectangle(5, top, this.ClientSize.Width - 10, controls[i].Height);
				if (controls[i] is Label)
					controls[i].Height = Helper.MeasureLabelHeight(g, (Label)controls[i]);
				// A label is followed by a 1-pixel gap and a box by an 8-pixel gap, which keeps
				// each label next to its own box. For example, a label at top 5 measured 14 high
				// puts its box at 20.
				top = controls[i].Bottom + ((controls[i] is Label) ? 1 : 8);
				// Controls join the form only here, after their layout is set.
				this.Controls.Add(controls[i]);
			}
			g.Dispose();
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new MainMenu();
			this.mnuDone = new MenuItem();
			this.mnuCancel = new MenuItem();
			this.lblFontSize = new Label();
			this.comboFontSize = new ComboBox();
			this.lblMaxItems = new Label();
			this.txtMaxItems = new TextBox();
			this.lblTodayInterval = new Label();
			this.txtTodayInterval = new TextBox();
			this.lblDataPath = new Label();
			this.txtDataPath = new TextBox();

			this.mainMenu1.MenuItems.Add(this.mnuDone);
			this.mainMenu1.MenuItems.Add(this.mnuCancel);
			this.mnuDone.Text = "Done";
			this.mnuDone.Click += new EventHandler(this.mnuDone_Click);
			this.mnuCancel.Text = "Cancel";
			this.mnuCancel.Click += new EventHandler(this.mnuCancel_Click);

			this.lblFontSize.Text = "Font size:";
			this.comboFontSize.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboFontSize.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "13", "14" });
			this.lblMaxItems.Text = "Items per channel:";
			this.txtMaxItems.MaxLength = 4;
			this.lblTodayInterval.Text = "Today screen interval (seconds):";
			this.txtTodayInterval.MaxLength = 4;
			this.lblDataPath.Text = "Data folder (Enter to browse):";
			this.txtDataPath.MaxLength = 256;
			this.txtDataPath.KeyPress += new KeyPressEventHandler(this.txtDataPath_KeyPress);

			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.ClientSize = new Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "FrmSettings";
			this.Text = "Other settings";
		}

		protected override void AddMenusToDictionary()
		{
			AddMenuToDictionary(mnuDone, "mnuDone");
			AddMenuToDictionary(mnuCancel, "mnuCancel");
		}

		private void mnuCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// The form stays open when a value is refused.
		/// </summary>
		private void mnuDone_Click(object sender, EventArgs e)
		{
			// The values are checked in order. The first refusal shows a message, focuses that box
			// and returns, so the config changes only when every value passes.
			int maxItems = ReadNumber(txtMaxItems, 1, DemoMaxItemsPerChannel,
				"FrmSettings_msgMaxItems", "This demo keeps 1 to 5 items per channel.");
			if (maxItems < 0)
				return;
			int interval = ReadNumber(txtTodayInterval, 1, 3600,
				"FrmSettings_msgTodayInterval", "The Today screen interval must be between 1 and 3600 seconds.");
			if (interval < 0)
				return;
			string dataPath = txtDataPath.Text.Trim();
			// The trimmed folder must already exist; it is never created here.
			if (!System.IO.Directory.Exists(dataPath))
			{
				Refuse(txtDataPath, "FrmSettings_msgDataPath", "The data folder does not exist.");
				return;
			}

			_config.FontSize = int.Parse((string)comboFontSize.SelectedItem);
			_config.MaxItemsPerChannel = maxItems;
			_config.TodayInterval = interval;
			_config.DataPath = dataPath;
			// The values are written to the config file before the form closes with OK.
			_config.SaveConfigToFile();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// The number in the box, or -1 after telling the user it is not between min and max.
		/// </summary>
		private int ReadNumber(TextBox box, int min, int max, string msgKey, string msg)
		{
			// Text that cannot be parsed leaves -1. It fails both ranges because each starts at 1,
			// so -1 can also mean refusal.
			int value = -1;
			try { value = int.Parse(box.Text.Trim()); }
			catch { }
			// Both ends are inclusive. For example, " 3 " gives 3, while "7" for items per channel
			// exceeds 5 and is refused.
			if (value >= min && value <= max)
				return value;
			Refuse(box, msgKey, msg);
			return -1;
		}

		private void Refuse(TextBox box, string msgKey, string msg)
		{
			Helper.ErrorMsg(Helper.GetText(msgKey, msg), Helper.GetProductName());
			box.Focus();
		}

		private void txtDataPath_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only Enter (character 13) opens the folder picker; all other keys type normally.
			if (e.KeyChar != (char)13)
				return;
			// Marking Enter as handled stops it from reaching the box itself.
			e.Handled = true;
			MilaRa.Windows.Forms.FileDialog fd = new MilaRa.Windows.Forms.FileDialog(MilaRa.Windows.Forms.FileDialogModes.SelectDirPath, _config);
			// If the picker is cancelled, the typed path stays as it was.
			if (fd.ShowDialog() == DialogResult.OK)
				txtDataPath.Text = fd.SelectedPath;
			fd.Dispose();
			txtDataPath.Focus();
		}
	}
}
