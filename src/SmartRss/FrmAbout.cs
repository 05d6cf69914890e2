/*
 * Builds the About screen. The heading shows the product name with major, minor and build numbers.
 * The info label shows free and total storage for the configured data folder, and a read-only text
 * box shows the licence text from the form's resources. The constructor does all the work once and
 * then stacks the controls vertically using measured label heights. The menu offers closing the
 * form or starting a version check.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SmartRss
{
	public class FrmAbout : CF.Localization.LocalizedForm
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.MenuItem mnuMenu;
		private System.Windows.Forms.MenuItem mnuCheckUpdates;
		private System.Windows.Forms.MenuItem mnuDone;
        private System.Windows.Forms.Label label2;

		#region Declarations
		protected SmartRssConfig _config;
		#endregion
        private System.Windows.Forms.TextBox txtEUA;

		#region Constructors
		public FrmAbout(SmartRssConfig pConfig)
		{
			InitializeComponent();

			#region Store appconfig file
			_config = pConfig;
            this.Font = new Font(Font.Name, _config.FontSize, FontStyle.Regular);

			#endregion Store appconfig file
			AddMenusToDictionary();
			UpdateResources();

			#region Initialize controls
		    Version ver = VersionChecker.GetCurrentVersion();
			label1.Text = Helper.GetProductName() + " V" + ver.Major + "." + ver.Minor + "." + ver.Build;

			DiskFreeSpace fs = new DiskFreeSpace();
			// If the call fails, the info label shows a localized "unknown" message; the English
			// text stays if the resource lookup throws.
			if (!WinApi.GetDiskFreeSpaceEx(_config.DataPath, ref fs.FreeBytesAvailable, ref fs.TotalBytes,
				ref fs.TotalFreeBytes))
			{
				//Could not get free disk space
				string unknownSpace = "Free storage space unknown.";
				try
				{
					unknownSpace = CF.Localization.ResourceManager.Instance.GetString("FrmAbout_unknownFreeSpace");
				}
				catch
				{
				}

				lblInfo.Text = (unknownSpace);
			}
			else
			{
				float numberBytes = fs.TotalFreeBytes;
				float totalBytes = fs.TotalBytes;
				string freeSpace = "storage space free.";
				try
				{
					freeSpace = CF.Localization.ResourceManager.Instance.GetString("FrmAbout_freeSpace");
				}
				catch
				{
				}

				string returnString = "";
				// Only the free figure changes unit; the total is always shown in megabytes. For
				// example, 5242880 free of 67108864 gives "5.0MB/64.0MB" and 2048 free gives
				// "2.0KB/64.0MB", while exactly 1048576 free falls to the kilobyte branch and
				// shows 1024.0KB.
				if (numberBytes > 1048576)
				{
					numberBytes /= 1048576;
					totalBytes /= 1048576;
					returnString = numberBytes.ToString("F1") + "MB" + "/" + totalBytes.ToString("F1") + "MB";
				}
				else if (numberBytes > 1024)
				{
					numberBytes /= 1024;
					totalBytes /= 1048576;
					returnString = numberBytes.ToString("F1") + "KB" + "/" + totalBytes.ToString("F1") + "MB";
				}
				else
				{
					totalBytes /= 1048576;
					// Below 1024 free bytes the count uses the plain "F" format, with the
					// culture's default number of decimals, instead of one decimal.
					returnString = numberBytes.ToString("F") + "bytes" + "/" + totalBytes.ToString("F1") + "MB";
				}
				lblInfo.Text = returnString + " " + freeSpace;
			}
			#endregion Initialize controls

			#region measure labels
			Graphics g = CreateGraphics();
			// Each element spans the client width less 32 pixels and sits 5 pixels below the one
			// above, so heights must be measured top to bottom. The licence box takes whatever
			// form height is left above a 10-pixel margin.
			label1.Width = this.ClientSize.Width - 32;
			label1.Height = Helper.MeasureLabelHeight(g, label1);
            label2.Top = label1.Bottom + 5;
            label2.Width = label1.Width;
            label2.Height = Helper.MeasureLabelHeight(g, label2);
            lblInfo.Top = label2.Bottom + 5;
			lblInfo.Width = label1.Width;
			lblInfo.Height = Helper.MeasureLabelHeight(g, lblInfo);
            txtEUA.Top = lblInfo.Bottom + 5;
            txtEUA.Width = label1.Width;
            txtEUA.Height = Height - txtEUA.Top - 10;
            txtEUA.Font = new Font(Font.Name, _config.FontSize - 2, FontStyle.Regular);
			g.Dispose();
			#endregion measure labels
		}
		#endregion

		#region Destructors
		protected override void Dispose(bool disposing)
		{
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAbout));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuCheckUpdates = new System.Windows.Forms.MenuItem();
            this.lblInfo = new System.Windows.Forms.Label();
            this.txtEUA = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Nina", 11F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(16, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(208, 22);
            this.label1.Text = "V1.0";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Nina", 11F, System.Drawing.FontStyle.Regular);
            this.label2.ForeColor = System.Drawing.Color.Blue;
            this.label2.Location = new System.Drawing.Point(16, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(168, 22);
            this.label2.Text = "www.MilaRa.com";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuDone);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            // 
            // mnuDone
            // 
            this.mnuDone.Text = "Done";
            this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
            // 
            // mnuMenu
            // 
            this.mnuMenu.MenuItems.Add(this.mnuCheckUpdates);
            this.mnuMenu.Text = "Menu";
            // 
            // mnuCheckUpdates
            // 
            this.mnuCheckUpdates.Text = "Check for updates";
            this.mnuCheckUpdates.Click += new System.EventHandler(this.mnuCheckUpdates_Click);
            // 
            // lblInfo
            // 
            this.lblInfo.Font = new System.Drawing.Font("Nina", 11F, System.Drawing.FontStyle.Regular);
            this.lblInfo.Location = new System.Drawing.Point(16, 64);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(160, 104);
            this.lblInfo.Text = "label3";
            // 
            // txtEUA
            // 
            this.txtEUA.Location = new System.Drawing.Point(16, 106);
            this.txtEUA.MaxLength = 2048;
            this.txtEUA.Multiline = true;
            this.txtEUA.Name = "txtEUA";
            this.txtEUA.ReadOnly = true;
            this.txtEUA.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtEUA.Size = new System.Drawing.Size(227, 99);
            this.txtEUA.TabIndex = 3;
            this.txtEUA.Text = resources.GetString("txtEUA.Text");
            // 
            // FrmAbout
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(634, 487);
            this.Controls.Add(this.txtEUA);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "FrmAbout";
            this.Text = "About " + Helper.GetProductName();
            this.ResumeLayout(false);
        }
		#endregion

		#region events
		private void mnuDone_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		#endregion events

		private void mnuCheckUpdates_Click(object sender, EventArgs e)
		{
            VersionChecker.DoVersionCheck();
		}

		protected override void AddMenusToDictionary()
		{
			AddMenuToDictionary(mnuMenu, "mainMenu");
			AddMenuToDictionary(mnuCheckUpdates, "MenuCheckUpDates");
            AddMenuToDictionary(mnuDone, "mnuDone");
		}

	}
}
