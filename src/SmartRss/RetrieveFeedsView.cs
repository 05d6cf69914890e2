/*
 * Lists each subscribed feed's retrieval progress as a two-row owner-drawn item showing the feed
 * title and a status message. AddChannelLinks creates one ChannelRetrieveStatus per link, stores
 * it as the item's Tag and adds the whole batch at once. MeasureItem always wraps both rows and
 * caches their sizes on the item. DrawItem reads the status's State, Title and Message again on
 * every repaint to choose the text color and icon.
 */
using System;
using System.Drawing;
using System.Reflection;
using MilaRa.Windows.Forms;

namespace SmartRss
{
    public class RetrieveFeedsView : OwnerDrawnList
    {
        public RetrieveFeedsView()
        {
            this._enableKeyPress = false;
		}
		
		~RetrieveFeedsView()
		{
			for(int i=0;i<this.items.Count;i++)
			{
				// Each item owns the Font made in AddChannelLinks; the Tag references and the list
				// itself are cleared along with the fonts.
				this.items[i].Font.Dispose(); 
			 	this.items[i].Tag = null;
			}
			this.items.Clear(); 
		}


        /// <summary>
        /// Each new status gets the link's title and the localized queued message, or the literal
        /// fallback text if the lookup throws.
        /// </summary>
        public void AddChannelLinks(ChannelLinkCollection channelLinks,string lang)
        {
			Helper.GetResManager();
            OwnerDrawnListItemCollection newItems = new OwnerDrawnListItemCollection();

            for (int i = 0; i < channelLinks.Count; i++)
            {
                ChannelLink link = channelLinks[i];

                ChannelRetrieveStatus status = new ChannelRetrieveStatus();
                
                string msg = "Queued...";
                // The empty catch keeps the default text when the lookup fails, and the finally
                // block assigns whichever text msg holds.
                try
                {
                    msg = CF.Localization.ResourceManager.Instance.GetString("RetrieveFeeds_msgQueued");
                }
                catch
                {}
                finally
                {
                    status.Message = msg;
                }

                status.Title = link.Title;

                OwnerDrawnListItem item = new OwnerDrawnListItem(status);
                // Every entry gets its own regular-weight copy of the control font.
                item.Font = new Font(this.Font.Name, this.Font.Size, FontStyle.Regular);
                newItems.Add(item);
            }

            this.AddItems(newItems);
        }
        
        protected override void MeasureItem(object sender, MeasureItemEventArgs e)
        {
            int index = e.Index;

            // Measure this item only if it's never been measured.
            if (this.Items[index].Width == 0)
            {
                this.Items[index].Width = this.ClientSize.Width - (12 + 5 + 5 + 2) - this.vs.Width;

                ChannelRetrieveStatus channelStatus = (ChannelRetrieveStatus)this.Items[index].Tag;

                SizeF stringSize;
                
                stringSize = Helper.MeasureStringExtend(e.Graphics, channelStatus.Title, this.Items[index].Font, this.Items[index].Width);
                int subHeight0 = (int)stringSize.Height;
                
                stringSize = Helper.MeasureStringExtend(e.Graphics, channelStatus.Message, this.Items[index].Font, this.Items[index].Width);
                int subHeight1 = (int)stringSize.Height;

                this.Items[index].SubItemHeight = new int[2];
                this.Items[index].SubItemHeight[0] = subHeight0;
                this.Items[index].SubItemHeight[1] = subHeight1;

                this.Items[index].Height = subHeight1 + subHeight0;
            }
        }
        
        protected override void DrawItem(object sender, DrawItemEventArgs e)
        {
            Color color;
            Rectangle rect = e.Bounds;
            Font font = this.Items[e.Index].Font;
            int width = this.Items[e.Index].Width;
            int subHeight0 = this.Items[e.Index].SubItemHeight[0];
            int subHeight1 = this.Items[e.Index].SubItemHeight[1];

            ChannelRetrieveStatus status = (ChannelRetrieveStatus)this.Items[e.Index].Tag;

            if (e.State == DrawItemState.Selected)
            {
                SolidBrush brush2 = new SolidBrush(SystemColors.Highlight);

                e.Graphics.FillRectangle(brush2, new Rectangle(rect.X, rect.Y, this.ClientSize.Width, rect.Height));

                color = CalcTextColor(SystemColors.Highlight);

                brush2.Dispose();
            }
            else if (status.State == RetrieveState.Queued)
            {
                color = Color.DarkGray;
            }
            else
            {
                color = this.ForeColor;
            }

            Brush brush = new SolidBrush(color);

            string imageFilePath = string.Empty;

            if (status.State == RetrieveState.Queued)
            {
                imageFilePath = Helper.GetImageResourcePath("queued.ico");
            }
            else if (status.State == RetrieveState.Retrieving)
            {
                imageFilePath = Helper.GetImageResourcePath("retrieving.ico");
            }
            else if ( status.State == RetrieveState.Succeed)
            {
                imageFilePath = Helper.GetImageResourcePath("downloadOk.ico");
            }
            else 
            {
                imageFilePath = Helper.GetImageResourcePath("x.ico");
            }

            // The icon is loaded from resources on each repaint, and its width sets where the text
            // column starts.
            System.IO.Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(imageFilePath);
            Icon icon = new Icon(iconStream);
            iconStream.Close();
            
            Rectangle rectImage = new Rectangle(rect.Left + 3 - HScrollBar.Value, rect.Top + 3, icon.Width, icon.Height);
            e.Graphics.DrawIcon(icon, rectImage.X, rectImage.Y);

            RectangleF rectF = new Rectangle(rect.X + icon.Width + 8 - HScrollBar.Value, rect.Top, width, subHeight0);
            e.Graphics.DrawString(status.Title, font, brush, rectF);

            rectF = new Rectangle(rect.X + icon.Width + 8 - HScrollBar.Value, rect.Top + subHeight0, width, subHeight1);
            e.Graphics.DrawString(status.Message, font, brush, rectF);

            Pen linePen = new Pen(Color.DarkGray);
            // The bottom separator stops before the vertical scroll bar when the bar is visible,
            // and 2 pixels from the right edge otherwise.
            e.Graphics.DrawLine(linePen, 1, rect.Top + rect.Height, this.ClientSize.Width - (this.VScrollBar.Visible ? this.VScrollBar.Width : 2), rect.Top + rect.Height);
            linePen.Dispose();

            icon.Dispose();
            brush.Dispose();
        }
    }
}
