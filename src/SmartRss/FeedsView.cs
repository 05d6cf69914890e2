/*
 * Shows feeds as an owner-drawn list with one row per feed, each reading "(new/total) title"
 * beside a status icon. AddFeeds filters the feeds by category and builds one item per feed, bold
 * when it has new items. MeasureItem sizes each item once, either with wrapped text or on a single
 * line. DrawItem paints the selection background, the status icon, a podcast icon over it when
 * needed, the text (shortened when not wrapping) and a separator line. WrapText selects between
 * wrapped and single-line behaviour in both of those methods.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using MilaRa.Windows.Forms;

namespace SmartRss
{
	public class FeedsView : MilaRa.Windows.Forms.OwnerDrawnList
	{
		#region Private variables
		/// <summary>
		/// When true, rows grow to fit wrapped text; when false, text is cut to fit one line.
		/// </summary>
		private bool _wrapText;
		#endregion

		~FeedsView()
		{
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Font.Dispose();
            }
		}

		#region Public properties
		public bool WrapText
		{
			get
			{
				return _wrapText;
			}
			set
			{
				_wrapText = value;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// A null pCategory keeps every feed; otherwise only feeds whose Category equals it exactly
		/// are added, and the whole batch goes to the base list in one call.
		/// </summary>
		public void AddFeeds(ChannelLinkCollection feeds,string pCategory)
		{
			OwnerDrawnListItemCollection items = new OwnerDrawnListItemCollection();
			OwnerDrawnListItem item;
			Font itemFont;
			for(int i=0;i<feeds.List.Count;i++)
			{
                ChannelLink feed = (ChannelLink)feeds.List[i];
                if (pCategory == null || pCategory == feed.Category)
                {
                    if (feed.NewItemCount > 0)
                    {
                        // Each item owns a new Font built from the control's font, bold only when
                        // the feed has new items.
                        itemFont = new Font(Font.Name, Font.Size, FontStyle.Bold);
                    }
                    else
                    {
                        itemFont = new Font(Font.Name, Font.Size, FontStyle.Regular);
                    }
                    item = new OwnerDrawnListItem(feed);
                    item.Font = itemFont;
                    items.Add(item);
                }

			}
			base.AddItems(items);
		}
		#endregion

		#region Protected methods
		protected override void MeasureItem(object sender,MeasureItemEventArgs e)
		{
			int index = e.Index;
			// A Width of 0 marks an unmeasured item, so each item is sized only once and keeps
			// that size afterwards.
			if(base.Items[index].Width==0)
			{
				// Row width is the client width less 24 pixels and less vs.Width.
				base.Items[index].Width=base.ClientSize.Width-24-vs.Width;
				ChannelLink feed=(ChannelLink)base.Items[index].Tag;
				string feedText="("+feed.NewItemCount+"/"+feed.TotalItemCount+") "+feed.Title;
				if(this._wrapText==true)
				{
					SizeF measureResult=Helper.MeasureStringExtend(e.Graphics,feedText
						,base.Items[index].Font,base.Items[index].Width);
					// Heights of 16 or less become 19: for example, a measured 15.8 truncates to
					// 15 and gives 19, while 20.4 gives 20.
					base.Items[index].Height=((int)measureResult.Height>16?
						(int)measureResult.Height:19);
				}
				else
				{
					SizeF measureResult=e.Graphics.MeasureString(feedText,base.Items[index].Font);
					base.Items[index].Height=(int)measureResult.Height>16?
						(int)measureResult.Height:19;
				}
			}
		}

		protected override void DrawItem(object sender,DrawItemEventArgs e)
		{
			Color myColor;
			// Only a state exactly equal to Selected gets the highlight; a state combined with
			// other flags takes the normal branch.
			if(e.State == DrawItemState.Selected) 
			{
				//drawing the focused item
				SolidBrush myBrush = new SolidBrush(SystemColors.Highlight);
				// The highlight spans the full client width from the row's left edge.
				e.Graphics.FillRectangle(myBrush,new Rectangle(e.Bounds.X,e.Bounds.Y,
					base.ClientSize.Width,e.Bounds.Height));
				myColor = this.CalcTextColor(SystemColors.Highlight);
				myBrush.Dispose();
			}
			else
			{
				myColor = this.ForeColor;
			}
			Brush brush = new SolidBrush(myColor);

			//drawing the picture
			ChannelLink feed = (ChannelLink)base.Items[e.Index].Tag;
			string pictureResourcePath;
			if(feed.NewItemCount>0)
			{
				pictureResourcePath=Helper.GetImageResourcePath("NewItem.bmp");
			}
			else
			{
				pictureResourcePath=Helper.GetImageResourcePath("NoNewItem.bmp");
			}
			Bitmap icon=new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(pictureResourcePath));
			int iconWidth=icon.Width;
			ImageAttributes imgAttr=new ImageAttributes();
			// Magenta pixels in the icon bitmaps are drawn as transparent.
			imgAttr.SetColorKey(Color.Magenta,Color.Magenta);
			// The icon sits 3 pixels in from the row's top-left corner and shifts left with the
			// horizontal scroll.
			Rectangle dest=new Rectangle(e.Bounds.Left+3-HScrollBar.Value,e.Bounds.Top+3,icon.Width,icon.Height);
			e.Graphics.DrawImage(icon,dest,0,0
				,icon.Width,icon.Height,GraphicsUnit.Pixel,imgAttr);
			icon.Dispose();
			//show podcast flag
			if(feed.PodcastShowCount>0)
			{
				icon=new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream(Helper.GetImageResourcePath("audioSpeaker.bmp")));
				iconWidth=icon.Width;
				// The podcast icon reuses the same rectangle, so it is drawn on top of the status
				// icon, and its width sets the text offset.
				e.Graphics.DrawImage(icon,dest,0,0
					,icon.Width,icon.Height,GraphicsUnit.Pixel,imgAttr);
				icon.Dispose();
			}

			//drawing the item text
			string itemText="("+feed.NewItemCount+"/"+feed.TotalItemCount+") "+feed.Title;
			if(_wrapText==false)
			{
				itemText=Helper.ShortString(itemText,e.Graphics,base.Items[e.Index].Font,base.Items[e.Index].Width);
			}
			// Text starts 8 pixels past the icon: a 16-pixel icon with bounds X 0 and no scroll
			// places it at x 24.
			RectangleF textRect=new Rectangle(e.Bounds.X+iconWidth+8-HScrollBar.Value,e.Bounds.Top
				,base.Items[e.Index].Width,base.Items[e.Index].Height);
			e.Graphics.DrawString(itemText,base.Items[e.Index].Font,brush,textRect);
			Pen p=new Pen(Color.DarkGray);
			// The separator runs along the row's bottom edge and stops before the vertical
			// scrollbar when it is visible, otherwise 2 pixels from the right edge.
			e.Graphics.DrawLine(p,1,e.Bounds.Top+e.Bounds.Height
				,ClientSize.Width-(VScrollBar.Visible==true?VScrollBar.Width:2)
				,e.Bounds.Top+e.Bounds.Height);
			p.Dispose();
			//释放资源
			brush.Dispose();
		}
		#endregion
	}
}
