/*
 * A scheduling dialog that edits the timing fields of a SmartRssConfig it receives and shares with
 * the caller. The constructor builds the controls, applies the configured font size and registers
 * the menus, then LayoutControls stacks the controls vertically, sets the scroll range, loads the
 * saved values and sets which fields are enabled. Each focus handler calls SetScrollPosition,
 * which slides the inner panel so the focused control is visible, and two of them also highlight a
 * label. Done validates the fields, writes them back into the config and saves it to file; Cancel
 * closes without touching the config.
 */
namespace SmartRss
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using CF.Localization;

    public class ScheduleSettings : LocalizedForm 
    {

        private System.Windows.Forms.Label lblInstruction3;
        private System.Windows.Forms.TextBox txtMinutes;
        private System.Windows.Forms.Label lblInstruction4;
        private System.Windows.Forms.CheckBox chkStartSmartRss;
        private System.Windows.Forms.Label lblInstruction2;
        private System.Windows.Forms.ComboBox comboEveryHour;
        private System.Windows.Forms.Label lblInstruction1;
        /// <summary>
        /// Hidden scrollbar whose Value is the scroll offset; panel1.Top is always set to its
        /// negative, so the panel slides up as Value grows.
        /// </summary>
        private System.Windows.Forms.VScrollBar vs;
        /// <summary>
        /// Holds every input control, so scrolling moves the panel and not each control.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuDone;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.CheckBox chkUseSchedule;
        /// <summary>
        /// The caller's config object; SetupSchedule changes it in place and saves it, so the
        /// caller sees the new values.
        /// </summary>
        private SmartRssConfig _config;
        private System.Windows.Forms.TextBox txtStartTimeH;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtStartTimeM;

        public ScheduleSettings(SmartRssConfig pConfig) 
        {
            _config = pConfig;
            InitializeComponent();
            // Replaces the designer's 8.25 point form font with the configured size once the
            // controls exist.
            this.Font = new Font(this.Font.Name, _config.FontSize, FontStyle.Regular);
            AddMenusToDictionary();
            // UpdateResources runs before LayoutControls, which measures label heights from their
            // current text, so any text set here is what gets measured.
            UpdateResources();
            LayoutControls();

        }
    
        protected override void Dispose( bool disposing )
        {
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
		{
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkUseSchedule = new System.Windows.Forms.CheckBox();
            this.lblInstruction1 = new System.Windows.Forms.Label();
            this.comboEveryHour = new System.Windows.Forms.ComboBox();
            this.lblInstruction2 = new System.Windows.Forms.Label();
            this.txtMinutes = new System.Windows.Forms.TextBox();
            this.txtMinutes.MaxLength = 3;
            this.lblInstruction3 = new System.Windows.Forms.Label();
            this.chkStartSmartRss = new System.Windows.Forms.CheckBox();
            this.lblInstruction4 = new System.Windows.Forms.Label();
            this.txtStartTimeH = new System.Windows.Forms.TextBox();
            this.txtStartTimeH.MaxLength = 3;
            this.label1 = new System.Windows.Forms.Label();
            this.txtStartTimeM = new System.Windows.Forms.TextBox();
            this.txtStartTimeM.MaxLength = 3;
            this.vs = new System.Windows.Forms.VScrollBar();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkUseSchedule);
            this.panel1.Controls.Add(this.lblInstruction1);
            this.panel1.Controls.Add(this.comboEveryHour);
            this.panel1.Controls.Add(this.lblInstruction2);
            this.panel1.Controls.Add(this.txtMinutes);
            this.panel1.Controls.Add(this.lblInstruction3);
            this.panel1.Controls.Add(this.chkStartSmartRss);
            this.panel1.Controls.Add(this.lblInstruction4);
            this.panel1.Controls.Add(this.txtStartTimeH);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.txtStartTimeM);

            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(184, 288);
            this.chkUseSchedule.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.chkUseSchedule.Location = new System.Drawing.Point(8, 9);
            this.chkUseSchedule.Name = "chkUseSchedule";
            this.chkUseSchedule.Size = new System.Drawing.Size(28, 28);
            this.chkUseSchedule.TabIndex = 0;
            this.chkUseSchedule.Click += new System.EventHandler(this.chkUseSchedule_Click);
            this.chkUseSchedule.GotFocus += new System.EventHandler(this.chkUseSchedule_GotFocus);
            // 
            // lblInstruction1
            // 
            this.lblInstruction1.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblInstruction1.Location = new System.Drawing.Point(32, 9);
            this.lblInstruction1.Name = "lblInstruction1";
            this.lblInstruction1.Size = new System.Drawing.Size(152, 22);
            this.lblInstruction1.Text = "If SmartRssis running, get news every";
            // 
            // comboEveryHour
            // 
            this.comboEveryHour.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.comboEveryHour.Items.Add("1");
            this.comboEveryHour.Items.Add("2");
            this.comboEveryHour.Items.Add("3");
            this.comboEveryHour.Items.Add("4");
            this.comboEveryHour.Items.Add("5");
            this.comboEveryHour.Items.Add("6");
            this.comboEveryHour.Location = new System.Drawing.Point(8, 43);
            this.comboEveryHour.Name = "comboEveryHour";
            this.comboEveryHour.Size = new System.Drawing.Size(152, 24);
            this.comboEveryHour.TabIndex = 2;
            this.comboEveryHour.GotFocus += new System.EventHandler(this.comboEveryHour_GotFocus);
            // 
            // lblInstruction2
            // 
            this.lblInstruction2.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblInstruction2.Location = new System.Drawing.Point(8, 80);
            this.lblInstruction2.Name = "lblInstruction2";
            this.lblInstruction2.Size = new System.Drawing.Size(152, 22);
            this.lblInstruction2.Text = "hour(s), at";
            // 
            // txtMinutes
            // 
            this.txtMinutes.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.txtMinutes.Location = new System.Drawing.Point(8, 112);
            this.txtMinutes.Name = "txtMinutes";
            this.txtMinutes.Size = new System.Drawing.Size(152, 22);
            this.txtMinutes.TabIndex = 4;
            this.txtMinutes.GotFocus += new System.EventHandler(this.txtMinutes_GotFocus);
            // 
            // lblInstruction3
            // 
            this.lblInstruction3.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblInstruction3.Location = new System.Drawing.Point(8, 144);
            this.lblInstruction3.Name = "lblInstruction3";
            this.lblInstruction3.Size = new System.Drawing.Size(152, 22);
            this.lblInstruction3.Text = "minute(s) past the hour";
            // 
            // chkStartSmartRss
            // 
            this.chkStartSmartRss.Location = new System.Drawing.Point(8, 185);
            this.chkStartSmartRss.Name = "chkStartSmartRss";
            this.chkStartSmartRss.Size = new System.Drawing.Size(28, 28);
            this.chkStartSmartRss.TabIndex = 6;
            this.chkStartSmartRss.Click += new System.EventHandler(this.chkStartSmartRss_Click);
            this.chkStartSmartRss.GotFocus += new System.EventHandler(this.chkStartSmartRss_GotFocus);
            // 
            // lblInstruction4
            // 
            this.lblInstruction4.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.lblInstruction4.Location = new System.Drawing.Point(32, 184);
            this.lblInstruction4.Name = "lblInstruction4";
            this.lblInstruction4.Size = new System.Drawing.Size(152, 22);
            this.lblInstruction4.Text = "and if SmartRss is not running, start it at (HH:mm)";
            // 
            // txtStartTimeH
            // 
            this.txtStartTimeH.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.txtStartTimeH.Location = new System.Drawing.Point(8, 216);
            this.txtStartTimeH.Name = "txtStartTimeH";
            this.txtStartTimeH.Size = new System.Drawing.Size(32, 22);
            this.txtStartTimeH.TabIndex = 8;
            this.txtStartTimeH.GotFocus += new System.EventHandler(this.txtStartTime_GotFocus);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(48, 216);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(16, 24);
            this.label1.Text = ":";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtStartTimeM
            // 
            this.txtStartTimeM.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Regular);
            this.txtStartTimeM.Location = new System.Drawing.Point(72, 216);
            this.txtStartTimeM.Name = "txtStartTimeM";
            this.txtStartTimeM.Size = new System.Drawing.Size(32, 22);
            this.txtStartTimeM.TabIndex = 10;
            this.txtStartTimeM.GotFocus += new System.EventHandler(this.txtStartTimeM_GotFocus);
            // 
            // vs
            // 
            this.vs.Location = new System.Drawing.Point(184, 0);
            this.vs.Maximum = 91;
            this.vs.Name = "vs";
            this.vs.Size = new System.Drawing.Size(6, 100);
            this.vs.TabIndex = 0;
            this.vs.Visible = false;
            this.vs.ValueChanged += new System.EventHandler(this.vs_ValueChanged);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.mnuDone);
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            // 
            // mnuDone
            // 
            this.mnuDone.Text = "Done";
            this.mnuDone.Click += new System.EventHandler(this.mnuDone_Click);
            // 
            // mnuCancel
            // 
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
            // 
            // ScheduleSettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.vs);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
            this.Menu = this.mainMenu1;
            this.Name = "ScheduleSettings";
            this.Text = "SmartRss Schedules";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
		}
        #endregion

        #region private functions

        private void LayoutControls()
        {
            // One Graphics object serves every height measurement below and is disposed once they
            // are done.
            Graphics g = this.CreateGraphics();

            vs.Left = this.ClientRectangle.Right - vs.Width;
            vs.Height = this.ClientSize.Height;

            // The panel fills the client area except for the scrollbar strip; its height is
            // replaced once the controls have been stacked.
            panel1.Bounds = new Rectangle(0, 0, this.ClientSize.Width - vs.Width, 
                this.ClientSize.Height);


            lblInstruction1.Left = chkUseSchedule.Right + 3;
            // Labels subtract the scrollbar width again, leaving a wider right margin than the
            // input boxes, which keep only 5 pixels.
            lblInstruction1.Width = panel1.Right - lblInstruction1.Left - 5 - vs.Width;
            lblInstruction1.Height = Helper.MeasureLabelHeight(g, lblInstruction1);

            // The combo goes 3 pixels below whichever is lower, the checkbox or its wrapped label;
            // with a checkbox bottom of 37 and a label bottom of 53 its top is 56.
            comboEveryHour.Top = chkUseSchedule.Bottom > lblInstruction1.Bottom ? 
                chkUseSchedule.Bottom + 3 : lblInstruction1.Bottom + 3;
            comboEveryHour.Width = panel1.Right - comboEveryHour.Left - 5;

            lblInstruction2.Top = comboEveryHour.Bottom + 3;
            lblInstruction2.Width = panel1.Right - lblInstruction2.Left - 5 - vs.Width;
            lblInstruction2.Height = Helper.MeasureLabelHeight(g, lblInstruction2);

            txtMinutes.Top = lblInstruction2.Bottom + 3;
            txtMinutes.Width = panel1.Right - txtMinutes.Left - 5;
            txtMinutes.Height = Helper.MeasureControlHeight(g, txtMinutes);

            lblInstruction3.Top = txtMinutes.Bottom + 3;
            lblInstruction3.Width = panel1.Right - lblInstruction3.Left - 5 - vs.Width;
            lblInstruction3.Height = Helper.MeasureLabelHeight(g, lblInstruction3);

            chkStartSmartRss.Top = lblInstruction3.Bottom + 3;

            lblInstruction4.Left = chkStartSmartRss.Right + 3;
            lblInstruction4.Top = chkStartSmartRss.Top;
            lblInstruction4.Width = panel1.Right - lblInstruction4.Left - 5 - vs.Width;
            lblInstruction4.Height = Helper.MeasureLabelHeight(g, lblInstruction4);

            // Same rule as the combo: the time boxes go below the taller of the checkbox and its
            // label.
            txtStartTimeH.Top = chkStartSmartRss.Bottom > lblInstruction4.Bottom ? 
                chkStartSmartRss.Bottom + 3 : lblInstruction4.Bottom + 3;
            txtStartTimeH.Height = Helper.MeasureControlHeight(g, txtStartTimeH);

            txtStartTimeM.Top = txtStartTimeH.Top;
            txtStartTimeM.Height = Helper.MeasureControlHeight(g, txtStartTimeM);

            label1.Top = txtStartTimeH.Top;

            // The panel ends 15 pixels below the lowest control, so its height follows the
            // measured text.
            panel1.Height = txtStartTimeH.Bottom + 15;

            vs.Minimum = 0;
            // The scroll range is the part of the panel below the client area plus 5; a 300-pixel
            // panel in a 180-pixel client gives a maximum of 125.
            vs.Maximum = panel1.Height - this.ClientSize.Height + 5;
            g.Dispose();

            chkUseSchedule.Checked = _config.UseSchedule;
            comboEveryHour.SelectedItem = _config.ScheduleHour.ToString();
            txtMinutes.Text = _config.ScheduleMinute.ToString();

            chkStartSmartRss.Checked = _config.StartApp;
            // The saved start time is parsed by Helper and shown as two-digit 24-hour fields.
            DateTime dt = Helper.ParseDateTime(_config.StartAppTime);
            txtStartTimeH.Text = dt.ToString("HH");
            txtStartTimeM.Text = dt.ToString("mm");

            // Enabled states follow the same rule as chkUseSchedule_Click: start-time boxes need
            // both boxes checked.
            comboEveryHour.Enabled = chkUseSchedule.Checked;
            txtMinutes.Enabled = chkUseSchedule.Checked;
            chkStartSmartRss.Enabled = chkUseSchedule.Checked;
            txtStartTimeH.Enabled = chkUseSchedule.Checked && chkStartSmartRss.Checked;
            txtStartTimeM.Enabled = chkUseSchedule.Checked && chkStartSmartRss.Checked;

            // All three text boxes take numeric input only.
            WinApi.SetInputMode(txtMinutes, InputMode.Numbers);
            WinApi.SetInputMode(txtStartTimeH, InputMode.Numbers);
            WinApi.SetInputMode(txtStartTimeM, InputMode.Numbers);

            // Giving focus here fires chkUseSchedule_GotFocus, which scrolls to the top control
            // and highlights its label.
            chkUseSchedule.Focus();
        }


        #region Event handlers

        /// <summary>
        /// DialogResult is set after validation, and the form stays open if validation fails.
        /// </summary>
        private void mnuDone_Click(object sender, System.EventArgs e)
        {
            if (ValidateFields() == true)
            {
                DialogResult = DialogResult.OK;
                // SetupSchedule runs only after validation, so its Int32.Parse calls see
                // range-checked text whenever scheduling is on.
                SetupSchedule();
                Close();
            }
        }

        private void mnuCancel_Click(object sender, System.EventArgs e)
        {
            // The config is left as it was, because only SetupSchedule writes to it.
            DialogResult = DialogResult.Cancel;
            Close();
        }





        private void chkUseSchedule_Click(object sender, System.EventArgs e)
        {
            // Every dependent field follows the master box; the start-time boxes also need
            // chkStartSmartRss.
            comboEveryHour.Enabled = chkUseSchedule.Checked;
            txtMinutes.Enabled = chkUseSchedule.Checked;
            chkStartSmartRss.Enabled = chkUseSchedule.Checked;
            txtStartTimeH.Enabled = chkUseSchedule.Checked && chkStartSmartRss.Checked;
            txtStartTimeM.Enabled = chkUseSchedule.Checked && chkStartSmartRss.Checked;

        }

        /// <summary>
        /// This enables the start-time boxes independently of the master checkbox. Turning
        /// scheduling back on re-enables them only while this box is checked.
        /// </summary>
        private void chkStartSmartRss_Click(object sender, System.EventArgs e)
        {
            txtStartTimeH.Enabled = chkStartSmartRss.Checked;
            txtStartTimeM.Enabled = chkStartSmartRss.Checked;
        }

        private void chkUseSchedule_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
            // The highlight is set after SetScrollPosition because that call clears all highlights
            // first.
            lblInstruction1.BackColor = Color.LightBlue;
        }

        private void comboEveryHour_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        private void chkStartSmartRss_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
            lblInstruction4.BackColor = Color.LightBlue;
        }

        private void txtStartTime_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        private void txtMinutes_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        private void txtStartTimeM_GotFocus(object sender, System.EventArgs e)
        {
            SetScrollPosition(sender, sender);
        }

        /// <summary>
        /// Scrolls the panel so the focused control is visible. Every caller passes the same
        /// control for top and bottom, so controlHeight is that control's own height. If the
        /// control already lies below the current scroll position and ends inside the visible
        /// area, nothing moves.
        /// </summary>
        private void SetScrollPosition(object topSender, object bottomSender)
        {
            // Clears any label highlight left by the control that last had focus.
            unHighlightAll();

            Control topControl = (Control)topSender;
            int top = topControl.Top;

            Control bottomControl = (Control)bottomSender;
            int bottom = bottomControl.Bottom;

            // Every caller passes one control, so this is that control's own height.
            int controlHeight = bottom - top;

            int pos = vs.Value;
            if (pos < top)
            {
                if (bottom < pos + this.ClientSize.Height)
                {
                    return;
                }
            }

            // A control whose bottom is above pos + controlHeight is at least partly scrolled off
            // the top, so the view jumps to its top edge.
            if (bottom < pos + controlHeight)
            {
                // push down

                vs.Value = top;
            }
            // Example with a 180-pixel client and Value 0: a box spanning 216 to 238 is not
            // already visible, so Value becomes 238 - 180 + 5 = 63 and the panel moves to -63.
            if (bottom > pos + this.ClientSize.Height)
            {
                vs.Value = bottom - this.ClientSize.Height + 5;
            }
            // Moves the panel even when Value did not change.
            panel1.Top = -vs.Value;
        }

        private bool ValidateFields()
        {
            // Text that fails to parse leaves minutes at -1, so an empty minute box fails the
            // range check before SetupSchedule parses it again without a catch.
            int minutes = -1;
            try
            {
                minutes = Int32.Parse(txtMinutes.Text.Trim());
            }
            catch {}

            // When scheduling is off, a bad value is not an error; the box is reset to the saved
            // minute instead.
            if (minutes < 0 || minutes > 59)
            {
                if (chkUseSchedule.Checked)
                {
                    string msg = "Minute value must be between 0 and 59.";
                    try
                    {
                        // The localized message replaces the English default; if the lookup
                        // throws, the default is shown.
                        msg = CF.Localization.ResourceManager.Instance.GetString("ScheduleSettings_msgMinuteRange");                    
                    }
                    catch {}
                    Helper.ErrorMsg(msg, Helper.GetProductName());
                    
                    txtMinutes.Focus();
                    return false;
                }
                else
                {
                    txtMinutes.Text = _config.ScheduleMinute.ToString();
                }
            }

            // The saved start time supplies the replacement text when scheduling is off and a time
            // box is out of range.
            DateTime dt = Helper.ParseDateTime(_config.StartAppTime);

            int hour = -1;
            int minute = -1;

            try
            {
                hour = Int32.Parse(txtStartTimeH.Text.Trim());
            }
            catch {}
            // The start hour is checked whenever scheduling is on, whether or not chkStartSmartRss
            // is checked.
            if ( hour < 0 || hour > 23)
            {
                if (chkUseSchedule.Checked)
                {
                    string msg = "Hour value must be between 0 and 23.";
                    try
                    {
                        msg = CF.Localization.ResourceManager.Instance.GetString("ScheduleSettings_msgHourRange");                    
                    }
                    catch {}
                    Helper.ErrorMsg(msg, Helper.GetProductName());
                    
                    txtStartTimeH.Focus();
                    return false;
                }
                else
                {
                    txtStartTimeH.Text = dt.ToString("HH");
                }
            }

            try
            {
                minute = Int32.Parse(txtStartTimeM.Text.Trim());
            }
            catch {}
            if (minute < 0 || minute > 59)
            {
                if (chkUseSchedule.Checked)
                {
                    string msg = "Minute value must be between 0 and 59.";
                    try
                    {
                        msg = CF.Localization.ResourceManager.Instance.GetString("ScheduleSettings_msgMinuteRange");                    
                    }
                    catch {}
                    Helper.ErrorMsg(msg, Helper.GetProductName());
                    
                    txtStartTimeM.Focus();
                    return false;
                }
                else
                {
                    txtStartTimeM.Text = dt.ToString("mm");
                }
            }

            // Reached only when every field is in range or has been reset to its saved value.
            return true;
        }

        private void SetupSchedule()
        {
            // Both flags are saved every time; the timing values change only when scheduling is
            // on.
            _config.UseSchedule = chkUseSchedule.Checked;
            _config.StartApp = chkStartSmartRss.Checked;

            if (chkUseSchedule.Checked == true)
            {
                _config.ScheduleHour = Int32.Parse((string)comboEveryHour.SelectedItem);
                _config.ScheduleMinute = Int32.Parse(txtMinutes.Text.Trim());
                // The time is stored as trimmed text with no padding: a hour of "7" and a minute
                // of "5" give "7:5".
                _config.StartAppTime = txtStartTimeH.Text.Trim() + ":" + txtStartTimeM.Text.Trim();
            }
            // Writes the changed config to file at once.
            _config.SaveConfigToFile();
        }

        private void vs_ValueChanged(object sender, System.EventArgs e)
        {
            // Keeps the panel in step with the scrollbar when its Value changes.
            panel1.Top = -vs.Value;
        }

        private void unHighlightAll()
        {
            // Resets the only two labels that any handler highlights.
            lblInstruction1.BackColor = Color.White;
            lblInstruction4.BackColor = Color.White;
        }

        /// <summary>
        /// Registers both menu items under their names so the localized base form can reach them.
        /// </summary>
        protected override void AddMenusToDictionary()
        {
            AddMenuToDictionary(mnuDone, "mnuDone");
            AddMenuToDictionary(mnuCancel, "mnuCancel");
        }

        #endregion





        #endregion

    }
}
