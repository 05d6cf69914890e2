/*
 * A dialog that shows the podcast download settings from a SmartRssConfig, lets the user edit
 * them, and writes them back. The constructor copies config values into the controls and then
 * stacks the controls in a panel that is taller than the form. The panel scrolls by setting its
 * Top to minus the scroll bar value. Each GotFocus handler scrolls its control into view and
 * highlights the matching label. Ok parses the retry fields, copies every control back into the
 * config and saves it, while Cancel only closes.
 */
namespace SmartRss.PodCast
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
    using CF.Localization;
	
    public class PodcastSetting : LocalizedForm
	{
        private MainMenu mainMenu1;
        private MenuItem mnuDone;
        private MenuItem mnuCancel;
        private CheckBox chkAutoDownload;
        private Label lblAutoDownload;
        private CheckBox chkResume;
        private Label lblResume;
        private ComboBox comboMaxDownloads;
        private Label lblMaxDownloads;
        private ComboBox comboWarning;
        private VScrollBar vs;
        private Label lblWarning;
        private Panel panel1;
        private TextBox txtPlayerName;
        private CheckBox chkUsePlayer;
        private Label lblUsePlayer;
        /// <summary>
        /// The object passed to the constructor. initControls reads it, mnuDone_Click writes it and
        /// saves it to file, and the player file picker also receives it.
        /// </summary>
        private SmartRssConfig _config = null;
        private CheckBox chkSendAlert;
        private Label lblSendAlert;
        private TextBox txtRetry;
        private Label lblRetryWait;
        private TextBox txtRetryWait;
        private Label lblRetry;

		/// <summary>
		/// The order matters. The form font is set after the controls exist, so controls without
		/// their own font inherit it. Layout runs last, so the label heights it measures use the
		/// font and texts in force by then.
		/// </summary>
		public PodcastSetting(SmartRssConfig pConfig)
		{
			_config = pConfig;
			InitializeComponent();
            this.Font = new System.Drawing.Font(
                this.Font.Name, (float)_config.FontSize,
                System.Drawing.FontStyle.Regular);
            AddMenusToDictionary();
            UpdateResources();
			initControls();
			layoutControls();			
		}

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Windows Forms designer generated code
        /// <summary>
	/// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkAutoDownload = new System.Windows.Forms.CheckBox();
            this.lblAutoDownload = new System.Windows.Forms.Label();
            this.chkResume = new System.Windows.Forms.CheckBox();
            this.lblResume = new System.Windows.Forms.Label();
            this.lblWarning = new System.Windows.Forms.Label();
            this.comboWarning = new System.Windows.Forms.ComboBox();
            this.lblMaxDownloads = new System.Windows.Forms.Label();
            this.comboMaxDownloads = new System.Windows.Forms.ComboBox();
            this.chkUsePlayer = new System.Windows.Forms.CheckBox();
            this.lblUsePlayer = new System.Windows.Forms.Label();
            this.txtPlayerName = new System.Windows.Forms.TextBox();
            this.txtPlayerName.MaxLength = 256;
            this.chkSendAlert = new System.Windows.Forms.CheckBox();
            this.lblSendAlert = new System.Windows.Forms.Label();
            this.lblRetry = new System.Windows.Forms.Label();
            this.txtRetry = new System.Windows.Forms.TextBox();
            this.txtRetry.MaxLength = 7;
            this.lblRetryWait = new System.Windows.Forms.Label();
            this.txtRetryWait = new System.Windows.Forms.TextBox();
            this.txtRetryWait.MaxLength = 7;
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.vs = new System.Windows.Forms.VScrollBar();
            this.panel1.SuspendLayout();
            this.SuspendLayout();           
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkAutoDownload);
            this.panel1.Controls.Add(this.lblAutoDownload);
            this.panel1.Controls.Add(this.chkResume);
            this.panel1.Controls.Add(this.lblResume);
            this.panel1.Controls.Add(this.lblWarning);
            this.panel1.Controls.Add(this.comboWarning);	
            this.panel1.Controls.Add(this.lblMaxDownloads);
            this.panel1.Controls.Add(this.comboMaxDownloads);
            this.panel1.Controls.Add(this.chkUsePlayer);
            this.panel1.Controls.Add(this.lblUsePlayer);
            this.panel1.Controls.Add(this.txtPlayerName);
            this.panel1.Controls.Add(this.chkSendAlert);
            this.panel1.Controls.Add(this.lblSendAlert);
            this.panel1.Controls.Add(this.lblRetry);
            this.panel1.Controls.Add(this.txtRetry);
            this.panel1.Controls.Add(this.lblRetryWait);
            this.panel1.Controls.Add(this.txtRetryWait);
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 496);

            // 
            // chkAutoDownload
            // 
            this.chkAutoDownload.Checked = true;
            this.chkAutoDownload.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoDownload.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.chkAutoDownload.Location = new System.Drawing.Point(8, 8);
            this.chkAutoDownload.Name = "chkAutoDownload";
            this.chkAutoDownload.Size = new System.Drawing.Size(28, 28);
            this.chkAutoDownload.TabIndex = 0;
            this.chkAutoDownload.GotFocus += new System.EventHandler(this.chkAutoDownload_GotFocus);
            // 
            // lblAutoDownload
            // 
            this.lblAutoDownload.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblAutoDownload.Location = new System.Drawing.Point(32, 8);
            this.lblAutoDownload.Name = "lblAutoDownload";
            this.lblAutoDownload.Size = new System.Drawing.Size(112, 48);
            this.lblAutoDownload.Text = "Download new podcasts automatically";
            // 
            // chkResume
            // 
            this.chkResume.Checked = true;
            this.chkResume.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkResume.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.chkResume.Location = new System.Drawing.Point(8, 64);
            this.chkResume.Name = "chkResume";
            this.chkResume.Size = new System.Drawing.Size(28, 28);
            this.chkResume.TabIndex = 2;
            this.chkResume.GotFocus += new System.EventHandler(this.chkResume_GotFocus);

            // 
            // lblResume
            // 
            this.lblResume.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblResume.Location = new System.Drawing.Point(32, 64);
            this.lblResume.Name = "lblResume";
            this.lblResume.Size = new System.Drawing.Size(152, 40);
            this.lblResume.Text = "Resume unfinished downloads on startup";
            // 
            // lblWarning
            // 
            this.lblWarning.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblWarning.Location = new System.Drawing.Point(8, 112);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(136, 32);
            this.lblWarning.Text = "Low storage space warning limit (MB):";	
            // 
            // comboWarning
            // 
            this.comboWarning.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.comboWarning.Items.Add("0");
            this.comboWarning.Items.Add("2");
            this.comboWarning.Items.Add("3");
            this.comboWarning.Items.Add("4");
            this.comboWarning.Items.Add("5");
            this.comboWarning.Location = new System.Drawing.Point(8, 160);
            this.comboWarning.Name = "comboWarning";
            this.comboWarning.Size = new System.Drawing.Size(152, 23);
            this.comboWarning.TabIndex = 5;
            this.comboWarning.GotFocus += new System.EventHandler(this.comboWarning_GotFocus);    
            // 
            // lblMaxDownloads
            // 
            this.lblMaxDownloads.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblMaxDownloads.Location = new System.Drawing.Point(8, 200);
            this.lblMaxDownloads.Name = "lblMaxDownloads";
            this.lblMaxDownloads.Size = new System.Drawing.Size(144, 32);
            this.lblMaxDownloads.Text = "Max. simultaneous downloads:";	
            // 
            // comboMaxDownloads
            // 
            this.comboMaxDownloads.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.comboMaxDownloads.Items.Add("1");
            this.comboMaxDownloads.Items.Add("2");
            this.comboMaxDownloads.Items.Add("3");
            this.comboMaxDownloads.Items.Add("4");
            this.comboMaxDownloads.Items.Add("5");
            this.comboMaxDownloads.Location = new System.Drawing.Point(16, 248);
            this.comboMaxDownloads.Name = "comboMaxDownloads";
            this.comboMaxDownloads.Size = new System.Drawing.Size(112, 23);
            this.comboMaxDownloads.TabIndex = 7;
            this.comboMaxDownloads.GotFocus += new System.EventHandler(this.comboMaxDownloads_GotFocus);
            // 
            // chkUsePlayer
            // 
            this.chkUsePlayer.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.chkUsePlayer.Location = new System.Drawing.Point(16, 288);
            this.chkUsePlayer.Name = "chkUsePlayer";
            this.chkUsePlayer.Size = new System.Drawing.Size(28, 28);
            this.chkUsePlayer.TabIndex = 8;
            this.chkUsePlayer.GotFocus += new System.EventHandler(this.chkUsePlayer_GotFocus);
            this.chkUsePlayer.CheckStateChanged += new System.EventHandler(this.chkUsePlayer_CheckStateChanged);
            // 
            // lblUsePlayer
            // 
            this.lblUsePlayer.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblUsePlayer.Location = new System.Drawing.Point(24, 320);
            this.lblUsePlayer.Name = "lblUsePlayer";
            this.lblUsePlayer.Size = new System.Drawing.Size(152, 22);
            this.lblUsePlayer.Text = "Use user selected player (Press center key to select):";
            // 
            // txtPlayerName
            // 
            this.txtPlayerName.Location = new System.Drawing.Point(16, 360);
            this.txtPlayerName.Name = "txtPlayerName";
            this.txtPlayerName.Size = new System.Drawing.Size(120, 22);
            this.txtPlayerName.TabIndex = 10;
            this.txtPlayerName.GotFocus += new System.EventHandler(this.txtPlayerName_GotFocus);
            this.txtPlayerName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPlayerName_KeyPress);
            // 
            // chkSendAlert
            // 
            this.chkSendAlert.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.chkSendAlert.Location = new System.Drawing.Point(16, 408);
            this.chkSendAlert.Name = "chkSendAlert";
            this.chkSendAlert.Size = new System.Drawing.Size(28, 28);
            this.chkSendAlert.TabIndex = 11;
            this.chkSendAlert.GotFocus += new System.EventHandler(this.chkSendAlert_GotFocus);
            // 
            // lblSendAlert
            // 
            this.lblSendAlert.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblSendAlert.Location = new System.Drawing.Point(24, 448);
            this.lblSendAlert.Name = "lblSendAlert";
            this.lblSendAlert.Size = new System.Drawing.Size(152, 32);
            this.lblSendAlert.Text = "Send download completion notification";
            // 
            // lblRetry
            // 
            this.lblRetry.Location = new System.Drawing.Point(160, 392);
            this.lblRetry.Name = "lblRetry";
            this.lblRetry.Size = new System.Drawing.Size(100, 20);
            this.lblRetry.Text = "# of retries before fail a downloading job:";
            // 
            // txtRetry
            // 
            this.txtRetry.Location = new System.Drawing.Point(184, 432);
            this.txtRetry.Name = "txtRetry";
            this.txtRetry.Size = new System.Drawing.Size(100, 22);
            this.txtRetry.Text = "10";
            this.txtRetry.TabIndex = 14;
            this.txtRetry.GotFocus += new System.EventHandler(this.txtRetry_GotFocus);
            // 
            // lblRetryWait
            // 
            this.lblRetryWait.Location = new System.Drawing.Point(184, 248);
            this.lblRetryWait.Name = "lblRetryWait";
            this.lblRetryWait.Size = new System.Drawing.Size(100, 20);
            this.lblRetryWait.Text = "Time to wait until next retry in seconds:";
            // 
            // txtRetryWait
            // 
            this.txtRetryWait.Location = new System.Drawing.Point(184, 100);
            this.txtRetryWait.Name = "txtRetryWait";
            this.txtRetryWait.Size = new System.Drawing.Size(100, 22);
            this.txtRetryWait.TabIndex = 16;
            this.txtRetryWait.GotFocus += new System.EventHandler(this.txtRetryWait_GotFocus);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuDone);
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            this.mnuDone.Text = "Ok";
            this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
            // 
            // mnuCancel
            // 
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);

            // 
            // vs
            // 
            this.vs.Location = new System.Drawing.Point(256, 0);
            this.vs.Maximum = 91;
            this.vs.Name = "vs";
            this.vs.Size = new System.Drawing.Size(13, 100);
            this.vs.TabIndex = 0;
            this.vs.Visible = false;
            this.vs.ValueChanged += new System.EventHandler(this.vs_ValueChanged);
            // 
            // PodcastSetting
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.vs);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Name = "PodcastSetting";
            this.Text = "Podcast Settings";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
              

        #region Event Handlers
        /// <summary>
        /// The retry values are parsed before anything is assigned, so a bad entry leaves the
        /// config unchanged. Empty text or a number too big for int throws and is caught.
        /// </summary>
        private void mnuDone_Click(object sender, System.EventArgs e)
        {
            // Both retry values are read first: if either fails to parse, the user is told, the
            // dialog stays open and nothing is taken over.
            int reTryCount, reTryWait;
            try
            {
                reTryCount = int.Parse(txtRetry.Text);
                reTryWait = int.Parse(txtRetryWait.Text);
            }
            catch (Exception)
            {
                Helper.ErrorMsg(Helper.GetText("PodcastSetting_msgRetryNumbers", "The retry count and wait must be whole numbers."), Helper.GetProductName());
                return;
            }
            // read from controls
            _config.AutoDownloadPoadcasts = chkAutoDownload.Checked;
            _config.ResumeDownloadOnStartup = chkResume.Checked;
            // Both combos hold only digit strings, and initControls always selects an item, so the
            // selected text parses back to the number shown.
            _config.MaxDownloadJob = int.Parse(comboMaxDownloads.SelectedItem.ToString());
            _config.LowSpaceWarningLevel = int.Parse(comboWarning.SelectedItem.ToString());
            _config.UsePlayer = chkUsePlayer.Checked;
            _config.PlayerName = txtPlayerName.Text;	
            _config.SendAlert = chkSendAlert.Checked;
            _config.ReTryCount = reTryCount;
            _config.ReTryWait = reTryWait;
            // Saving happens after every field is assigned, so the file gets the whole set of
            // edits.
            _config.SaveConfigToFile();
            Application.DoEvents();
            Close();
        }

        private void mnuCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Places each row 5 px below the lower of the previous row's check box and label, and
        /// sizes widths to fill the panel minus a 5 px margin. Label and text box heights come from
        /// Helper measurements on one Graphics, which is disposed at the end.
        /// </summary>
        private void layoutControls()
        {
            // set control boundaries

            Graphics g = this.CreateGraphics();

            vs.Left = this.ClientRectangle.Right - vs.Width;
            vs.Height = this.ClientSize.Height;

            // The panel width leaves room for the scroll bar on the right. Its height is replaced
            // at the end, once the contents are known.
            panel1.Bounds = new Rectangle(0, 0, this.ClientSize.Width - vs.Width, this.ClientSize.Height);

            chkAutoDownload.Left = panel1.Left + 5;
            lblAutoDownload.Left = chkAutoDownload.Right + 5;
            lblAutoDownload.Width = panel1.Right - lblAutoDownload.Left - 5;
            lblAutoDownload.Height = Helper.MeasureLabelHeight(g, lblAutoDownload);

            // For example, the check box at Top 8 with height 28 ends at 36. If the label measures
            // 48 high, it ends at 56, so chkResume.Top becomes 61.
            chkResume.Top = (chkAutoDownload.Bottom > lblAutoDownload.Bottom) ? chkAutoDownload.Bottom + 5 : lblAutoDownload.Bottom + 5;
            chkResume.Left = panel1.Left + 5;
            lblResume.Top = chkResume.Top;
            lblResume.Left = chkResume.Right + 5;
            lblResume.Width = panel1.Right - lblResume.Left - 5;
            lblResume.Height = Helper.MeasureLabelHeight(g, lblResume);

            lblWarning.Top = (chkResume.Bottom > lblResume.Bottom) ? chkResume.Bottom + 5 : lblResume.Bottom + 5;
            lblWarning.Left = panel1.Left + 5;
            lblWarning.Width = panel1.Right - lblWarning.Left - 5;
            lblWarning.Height = Helper.MeasureLabelHeight(g, lblWarning);
            comboWarning.Top = lblWarning.Bottom + 5;
            comboWarning.Left = panel1.Left + 5;
            comboWarning.Width = panel1.Right - comboWarning.Left - 5;

            lblMaxDownloads.Top = comboWarning.Bottom + 5;
            lblMaxDownloads.Left = panel1.Left + 5;
            lblMaxDownloads.Width = panel1.Right - lblMaxDownloads.Left - 5;
            lblMaxDownloads.Height = Helper.MeasureLabelHeight(g, lblMaxDownloads);
            comboMaxDownloads.Top = lblMaxDownloads.Bottom + 5;
            comboMaxDownloads.Left = panel1.Left + 5;
            comboMaxDownloads.Width = panel1.Right - comboMaxDownloads.Left - 5;

            chkUsePlayer.Top = comboMaxDownloads.Bottom + 5;
            chkUsePlayer.Left = panel1.Left + 5;
            lblUsePlayer.Top = chkUsePlayer.Top;
            lblUsePlayer.Left = chkUsePlayer.Right + 5;
            lblUsePlayer.Width = panel1.Right - lblUsePlayer.Left - 5;
            lblUsePlayer.Height = Helper.MeasureLabelHeight(g, lblUsePlayer);
            txtPlayerName.Top = (chkUsePlayer.Bottom > lblUsePlayer.Bottom) ? chkUsePlayer.Bottom + 5 : lblUsePlayer.Bottom + 5;
            txtPlayerName.Left = panel1.Left + 5;
            txtPlayerName.Width = panel1.Right - txtPlayerName.Left - 5;
            txtPlayerName.Height = Helper.MeasureControlHeight(g, txtPlayerName);

            chkSendAlert.Top = txtPlayerName.Bottom + 5;
            chkSendAlert.Left = panel1.Left + 5;
            lblSendAlert.Top = chkSendAlert.Top;
            lblSendAlert.Left = chkSendAlert.Right + 5;
            lblSendAlert.Width = panel1.Right - lblSendAlert.Left - 10;
            lblSendAlert.Height = Helper.MeasureLabelHeight(g, lblSendAlert);

            lblRetry.Top = (chkSendAlert.Bottom > lblSendAlert.Bottom) ? chkSendAlert.Bottom + 5 : lblSendAlert.Bottom + 5;
            lblRetry.Left = panel1.Left + 5;
            lblRetry.Width = panel1.Right - lblRetry.Left - 5;
            lblRetry.Height = Helper.MeasureLabelHeight(g, lblRetry);
            txtRetry.Top = lblRetry.Bottom + 5;
            txtRetry.Left = panel1.Left + 5;
            txtRetry.Width = panel1.Right - txtRetry.Left - 5;
            txtRetry.Height = Helper.MeasureControlHeight(g, txtRetry);

            lblRetryWait.Top = txtRetry.Bottom + 5;
            lblRetryWait.Left = panel1.Left + 5;
            lblRetryWait.Width = panel1.Right - lblRetryWait.Left - 5;
            lblRetryWait.Height = Helper.MeasureLabelHeight(g, lblRetryWait);
            txtRetryWait.Top = lblRetryWait.Bottom + 5;
            txtRetryWait.Left = panel1.Left + 5;
            txtRetryWait.Width = panel1.Right - txtRetryWait.Left-5;
            txtRetryWait.Height = Helper.MeasureControlHeight(g, txtRetryWait);

            // The panel ends 15 px below the last text box.
            panel1.Height = txtRetryWait.Bottom + 15;

            vs.Minimum = 0;
            // Maximum is how far the panel overflows the client area, plus 5. A 500 px panel in a
            // 180 px tall client gives 325.
            vs.Maximum = panel1.Height - this.ClientSize.Height + 5;

            g.Dispose();
        }


        /// <summary>
        /// Copies config values into the controls. It runs before layoutControls, and its Focus
        /// call at the end scrolls to and highlights the first row.
        /// </summary>
        private void initControls()
        {
            this.chkAutoDownload.Checked = _config.AutoDownloadPoadcasts;
            this.chkResume.Checked = _config.ResumeDownloadOnStartup;
            // The combos are matched by string. A value not in the list falls back to index 1
            // ("2") for max downloads and index 0 ("0") for the warning level. For example, a
            // stored max of 7 shows as 2 and is saved as 2 on Ok.
            int i = comboMaxDownloads.Items.IndexOf(_config.MaxDownloadJob.ToString());
            if (i >= 0)
                comboMaxDownloads.SelectedIndex = i;
            else
                comboMaxDownloads.SelectedIndex = 1;
            i = comboWarning.Items.IndexOf(_config.LowSpaceWarningLevel.ToString());
            if (i >= 0)
                comboWarning.SelectedIndex = i;
            else
                comboWarning.SelectedIndex = 0;
            this.chkUsePlayer.Checked = _config.UsePlayer;
            // An empty or whitespace-only player name is replaced by a default executable path.
            if (_config.PlayerName.Trim() == "")
                txtPlayerName.Text = "\\windows\\wmplayer.exe";
            else
                txtPlayerName.Text = _config.PlayerName;
            // The player path can only be edited while the use-player box is checked.
            // chkUsePlayer_CheckStateChanged keeps this in step afterwards.
            txtPlayerName.Enabled = this.chkUsePlayer.Checked;
            txtRetry.Text = _config.ReTryCount.ToString();
            txtRetryWait.Text = _config.ReTryWait.ToString();
            chkSendAlert.Checked = _config.SendAlert;
            chkAutoDownload.Focus();
        }

        /// <summary>
        /// Scrolls so that the span from topSender's top to bottomSender's bottom is visible.
        /// Positions are in panel coordinates, and vs.Value is the panel coordinate at the top of
        /// the client area. Every caller passes the same control twice, so the span is one control.
        /// </summary>
        private void SetScrollPosition(object topSender, object bottomSender)
        {
            unHighlightAll();

            int topControlTop = ((Control)topSender).Top;
            int bottomControlBottom = ((Control)bottomSender).Bottom;
            int controlHeight = bottomControlBottom - topControlTop;

            int scrollTop = vs.Value;

            // The early return covers a span that lies wholly inside the visible window, so the
            // scroll stays where it is.
            if (scrollTop < topControlTop)
            {
                if (bottomControlBottom < scrollTop + this.ClientSize.Height)
                    // but bottom control is still on screen, do nothing
                    return;
            }

            // The span's bottom minus its height is its top, so this means the top is above the
            // visible area. The control is then aligned with the top edge.
            if (bottomControlBottom < scrollTop + controlHeight)
                // set scroll position to top control if both controls can fit into the screen
                vs.Value = topControlTop;

            // Aligns the bottom 5 px above the client's bottom edge. For example, with a client
            // 180 high, value 0 and a control from 200 to 223, the value becomes 223 - 180 + 5 =
            // 48, and the panel moves to Top -48.
            if (bottomControlBottom > scrollTop + this.ClientSize.Height)
                // set the scroll position to bottom control if controls won't fit into screen
                vs.Value = bottomControlBottom - this.ClientSize.Height + 5;

            // position controls
            panel1.Top = (-vs.Value);
        }

        #region highlight label on got focus
        /// <summary>
        /// Every focus handler goes through SetScrollPosition, which first resets all four labels
        /// to white. Only the label of the row just focused stays blue. Combos and text boxes leave
        /// every label white.
        /// </summary>
        private void chkAutoDownload_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
            lblAutoDownload.BackColor = Color.LightBlue;
        }

        private void chkResume_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
            lblResume.BackColor = Color.LightBlue;
        }

        private void comboMaxDownloads_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        private void comboWarning_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        private void chkUsePlayer_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
            lblUsePlayer.BackColor = Color.LightBlue;
        }

        private void txtPlayerName_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        #endregion

        private void chkUsePlayer_CheckStateChanged(object sender, System.EventArgs e)
        {
            txtPlayerName.Enabled = this.chkUsePlayer.Checked;
        }

        /// <summary>
        /// Only the Enter key (character 13) opens the file picker. Marking it handled keeps the
        /// text box from acting on that key.
        /// </summary>
        private void txtPlayerName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            if (c != (char)13)
                return;
            e.Handled = true;
            MilaRa.Windows.Forms.FileDialog fd = new MilaRa.Windows.Forms.FileDialog(MilaRa.Windows.Forms.FileDialogModes.OpenFile, _config);
            // This default filter stays if the localized filter lookup throws. The empty catch
            // swallows that failure.
            fd.Filter = "Exe Files|*.exe";
            try
            {
                fd.Filter = CF.Localization.ResourceManager.Instance.GetString("PodcastSetting_filter");
            }
            catch (Exception)
            {
            }
            fd.InitialDir = _config.DataPath;
            DialogResult r = fd.ShowDialog();
            // Cancelling the picker keeps the current path. Focus returns to the text box either
            // way.
            if (r == DialogResult.OK)
                txtPlayerName.Text = fd.SelectedFileName;
            txtPlayerName.Focus();		
        }


        private void chkSendAlert_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
            lblSendAlert.BackColor = Color.LightBlue;
        }

        /// <summary>
        /// Fires when SetScrollPosition assigns vs.Value, and also when the bar itself moves.
        /// Either way the panel follows the value.
        /// </summary>
        private void vs_ValueChanged(object sender, System.EventArgs e)
        {
            panel1.Top = (-vs.Value);
        }



        #endregion

        private void txtRetryWait_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        private void txtRetry_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        /// <summary>
        /// Resets only the labels that sit beside the four check boxes. These are the only labels
        /// any focus handler colours.
        /// </summary>
        private void unHighlightAll()
        {
            lblAutoDownload.BackColor = Color.White;
            lblResume.BackColor = Color.White;
            lblUsePlayer.BackColor = Color.White;
            lblSendAlert.BackColor = Color.White;
        } 
        /// <summary>
        /// Registers both menu items under their names. The constructor calls this before
        /// UpdateResources.
        /// </summary>
        protected override void AddMenusToDictionary()
        {
            AddMenuToDictionary(mnuDone, "mnuDone");
            AddMenuToDictionary(mnuCancel, "mnuCancel");
        }
    }
}
