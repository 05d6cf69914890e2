/*
 * Shows one RSS channel's articles in an owner-drawn list, with two text rows per entry: the
 * author and the title. AddChannel wraps each article as a list item with its own bold or regular
 * font and hands the whole batch to the base list. The base list then calls MeasureItem, which
 * sizes each item once and caches its width and row heights on the item, and DrawItem, which reads
 * those cached values. DrawItem paints a read or unread marker, asks the show manager passed to
 * the constructor for a podcast show to choose a download-state icon, and then draws the two text
 * rows and a separator line.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using MilaRa.Windows.Forms;

using SmartRss.PodCast;

namespace SmartRss
{
    public class RssChannelView : OwnerDrawnList
    {
        private Rss20Channel _theChannel;

        public RssChannelView(SmartRss.PodCast.ShowManager pManager)
        {
            // Magenta is both ends of the color key, so magenta pixels in the marker and state
            // bitmaps come out transparent whenever they are drawn through ia.
            ia.SetColorKey(Color.Magenta, Color.Magenta);
            this._showManager = pManager;
        }
		
	    /// <summary>
	    /// Each item owns the Font that AddChannel created for it, so the fonts are released here
	    /// one item at a time.
	    /// </summary>
	    protected override void Dispose(bool disposing)
	    {
			if(disposing)
			for(int i=0;i<this.items.Count;i++)
			{
				this.items[i].Font.Dispose(); 
			}
		    base.Dispose (disposing);
            // The two marker bitmaps are loaded once per control and released with it; the state
            // bitmaps that DrawItem loads are released inside DrawItem itself.
            this.bmpNew.Dispose();
            this.bmpRead.Dispose();
	    }


        public Rss20Channel TheChannel
        {
            get { return _theChannel; }
            set
            {
                _theChannel = value;
            }
        }

        private bool _wrapText = false;

        public bool WrapText
        {
            get { return _wrapText; }
            set
            {
                _wrapText = value;
            }
        }


        /// <summary>
        /// Replaces the current channel reference and appends one item per article, skipping read
        /// articles when newItemsOnly is set. Items are gathered in a local collection and passed
        /// to AddItems in a single call.
        /// </summary>
        public void AddChannel(Rss20Channel channel,bool newItemsOnly)
        {
            _theChannel = channel;

            OwnerDrawnListItemCollection newItems = new OwnerDrawnListItemCollection();

            for (int i = 0; i < channel.Items.Count; i++)
            {
                Rss20Item rssItem = channel.Items[i];
                
                if (newItemsOnly && rssItem.IsRead)
                {
                    continue;
                }

                // The fallback author is written back onto the article itself, so the filled-in
                // Author stays on the Rss20Item after this list is gone.
                if (rssItem.Author == "")
                {
                    if (channel.WebMaster != "") // Use WebMaster as an Author of this item if Author is not provided
                    {
                        rssItem.Author = channel.WebMaster;
                    }
                    else // USE Title of channel if both Author and WebMaster are not provided
                    {
                        rssItem.Author = channel.Title;
                    }

                }

                Font itemFont;

                // Unread articles get a bold font. The font is built from the control's font at
                // the time of this call, so a later font change does not reach existing items.
                if (!rssItem.IsRead)
                {
                    itemFont = new Font(this.Font.Name, this.Font.Size, FontStyle.Bold);
                }
                else
                {
                    itemFont = new Font(this.Font.Name, this.Font.Size, FontStyle.Regular);
                }


                OwnerDrawnListItem item = new OwnerDrawnListItem(rssItem);
                // Index holds the position in channel.Items, not in this list, so when
                // newItemsOnly skips read articles the two numbers differ.
                item.Index = i;
                item.Font = itemFont;
                newItems.Add(item);
            }

            this.AddItems(newItems);
        }



        /// <summary>
        /// Both markers are loaded from embedded resources when the control is constructed and are
        /// reused on every draw.
        /// </summary>
        Bitmap bmpNew = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath("unread.bmp")));
        Bitmap bmpRead = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath("read.bmp")));
        ImageAttributes ia = new ImageAttributes();

        
        /// <summary>
        /// A Width of 0 marks an unmeasured item, so each item is measured once and keeps its size
        /// even if the control is resized or WrapText changes later.
        /// </summary>
        protected override void MeasureItem(object sender, MeasureItemEventArgs e)
        {
            int index = e.Index;

            // Measure this item only if it's never been measured.
            if (this.Items[index].Width == 0)
            {
                // The text width is the client width less a fixed 24 pixels and vs.Width; for
                // example, a 240-pixel client with a vs.Width of 13 gives 240 - 24 - 13 = 203.
                this.Items[index].Width = this.ClientSize.Width - (12 + 5 + 5 + 2) - this.vs.Width;

                Rss20Item rssItem = (Rss20Item) this.Items[index].Tag;
                SizeF stringSize;
                
                if (this._wrapText)
                {
                    // Measure with respect to multi line and wrap text.
                    stringSize = Helper.MeasureStringExtend(e.Graphics, rssItem.DisplayAuthor, this.Items[index].Font, this.Items[index].Width);
                    int subHeight0 = (int)stringSize.Height;

                    stringSize = Helper.MeasureStringExtend(e.Graphics, rssItem.Title, this.Items[index].Font, this.Items[index].Width);
                    int subHeight1 = (int)stringSize.Height;

                    this.Items[index].SubItemHeight = new int[2];
                    this.Items[index].SubItemHeight[0] = subHeight0;
                    // In wrap mode the title row is at least 20 pixels and the item height is the
                    // plain sum of the rows; an author row of 14 and a title measured at 15 give
                    // rows of 14 and 20 and a height of 34.
                    this.Items[index].SubItemHeight[1] = subHeight1 > 20 ? subHeight1 : 20;

                    this.Items[index].Height = this.Items[index].SubItemHeight[0] + this.Items[index].SubItemHeight[1] ;
                }
                else
                {
                    stringSize = e.Graphics.MeasureString(rssItem.DisplayAuthor, this.Items[index].Font);
                    int subHeight0 = (int) stringSize.Height;

                    stringSize = e.Graphics.MeasureString(rssItem.Title, this.Items[index].Font);
                    int subHeight1 = (int) stringSize.Height;

                    this.Items[index].SubItemHeight = new int[2];
                    this.Items[index].SubItemHeight[0] = subHeight0;
                    this.Items[index].SubItemHeight[1] = subHeight1 > 16 ? subHeight1 : 16;

                    // Without wrapping each row is a single line, so the height is twice the
                    // taller row plus 4. An author of 14 and a title of 13 give 14 * 2 + 4 = 32,
                    // while the title row is still stored as 16.
                    this.Items[index].Height = ((subHeight0 > subHeight1) ? subHeight0 : subHeight1) * 2 + 4;
                }
            }
        }

        private PodCast.ShowManager _showManager;

        /// <summary>
        /// Depends on MeasureItem having run for this index, because SubItemHeight is only created
        /// there.
        /// </summary>
        protected override void DrawItem(object sender, DrawItemEventArgs e)
        {
            Color color;
            Rectangle rect = e.Bounds;
            Font font = this.Items[e.Index].Font;
            int width = this.Items[e.Index].Width;
            int subHeight0 = this.Items[e.Index].SubItemHeight[0];
            int subHeight1 = this.Items[e.Index].SubItemHeight[1];
            

            if (e.State == DrawItemState.Selected)
            {
                SolidBrush brush2 = new SolidBrush(SystemColors.Highlight);

                // The highlight spans the full client width rather than the width of e.Bounds, and
                // CalcTextColor picks a text color to go with it.
                e.Graphics.FillRectangle(brush2, new Rectangle(rect.X, rect.Y, this.ClientSize.Width, rect.Height));

                color = CalcTextColor(SystemColors.Highlight);

	            brush2.Dispose();
            }
            else
            {
                color = this.ForeColor;
            }

            Brush brush = new SolidBrush(color);



            Rss20Item rssItem = (Rss20Item) this.Items[e.Index].Tag;

            Bitmap bitmapCur;

            if (!rssItem.IsRead)
            {
                bitmapCur = bmpNew;
            }
            else
            {
                bitmapCur = bmpRead;
            }


            // Every x position subtracts HScrollBar.Value, so the whole row slides left as the
            // list scrolls horizontally.
            Rectangle rectImage = new Rectangle(rect.Left + 3- HScrollBar.Value, rect.Top + 3, bitmapCur.Width, bitmapCur.Height);
            e.Graphics.DrawImage(bitmapCur, rectImage, 0, 0, bitmapCur.Width, bitmapCur.Height, GraphicsUnit.Pixel, ia);
            

            // When the show manager has no show for the article but the article carries a podcast,
            // the unknown icon is still drawn, so podcast entries are marked either way.
            PodcastShow show = _showManager.FindShowByRssItem(rssItem);

            if (show != null)
            {
                string imagePath;

                // The state icon sits below the marker, level with the title row, at a fixed 16 by
                // 16 size.
                rectImage = new Rectangle(rect.Left + 3 - HScrollBar.Value, rect.Top + 3 + subHeight0 , 16, 16);

                // Downloading, stopping and deleting share one icon, and paused and waiting share
                // another.
                if (show.State == PodcastShowState.Stopped)
                {
                    imagePath = Helper.GetImageResourcePath("Stopped.bmp");

                }
                else if (show.State == PodcastShowState.Downloading
                    || show.State == PodcastShowState.Stopping
                    || show.State == PodcastShowState.Deleting)
                {
                    imagePath = Helper.GetImageResourcePath("downloading.bmp");
                }
                else if (show.State == PodcastShowState.Completed)
                {
                    imagePath = Helper.GetImageResourcePath("audioSpeaker.bmp");
                }
                else if (show.State == PodcastShowState.Paused)
                {
                    imagePath = Helper.GetImageResourcePath("paused.bmp");
                }
                else if (show.State == PodcastShowState.Waiting)
                {
                    imagePath = Helper.GetImageResourcePath("paused.bmp");
                }
                else if (show.State == PodcastShowState.Failed)
                {
                    imagePath = Helper.GetImageResourcePath("failed.bmp");
                }
                else
                {
                    imagePath = Helper.GetImageResourcePath("unknown.bmp");
                }

                // The state image is loaded from resources on every draw and disposed right after,
                // unlike the cached read and unread markers.
                Bitmap bitmapState = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(imagePath));

                e.Graphics.DrawImage(bitmapState, rectImage, 0, 0, 16, 16, GraphicsUnit.Pixel, ia);
                bitmapState.Dispose();

            }
            else if (ShowManager.HasPodcast(rssItem))
            {
                rectImage = new Rectangle(rect.Left + 3 - this.HScrollBar.Value, rect.Top + 3 + subHeight0, 16, 16);

                Bitmap bitmapState = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath("unknown.bmp")));

                e.Graphics.DrawImage(bitmapState, rectImage, 0, 0, 16, 16, GraphicsUnit.Pixel, ia);
                bitmapState.Dispose();

            }


            string authorText = rssItem.DisplayAuthor;
            // Without wrapping, Helper.ShortString trims the text to fit the width. With wrapping,
            // the full text is drawn into a rectangle that MeasureItem already sized for it.
            if (!this._wrapText)
            {
                authorText = Helper.ShortString(authorText, e.Graphics, font, width);
            }

            // Text starts 8 pixels to the right of the marker bitmap's width, whatever the marker
            // column holds.
            RectangleF rectF = new Rectangle(rect.X + bitmapCur.Width + 8 - HScrollBar.Value , rect.Top, width, subHeight0);
            e.Graphics.DrawString(authorText, font, brush, rectF);

            string titleText = rssItem.Title;
            if (!this._wrapText)
            {
                titleText = Helper.ShortString(titleText, e.Graphics, font, width);
            }

            rectF = new Rectangle(rect.X + bitmapCur.Width + 8 - HScrollBar.Value, rect.Top + subHeight0, width, subHeight1);
            e.Graphics.DrawString(titleText, font, brush, rectF);

            Pen linePen = new Pen(Color.DarkGray);
            // The separator runs along the item's bottom edge. It stops short of the vertical
            // scroll bar when the bar is visible, and 2 pixels from the right edge otherwise.
            e.Graphics.DrawLine(linePen, 1, rect.Top + rect.Height, this.ClientSize.Width - (this.VScrollBar.Visible ? this.VScrollBar.Width : 2), rect.Top + rect.Height);
            
            linePen.Dispose();
            brush.Dispose();
        }
       
    }
}
