/*
 * Shows podcast episodes in an owner-drawn list whose rows are OwnerDrawnListItems tagged with a
 * PodcastShow. AddShows builds the rows from a ShowManager or from saved feed files, sorts them
 * newest first and writes the count into the parent's caption. RemoveShowByUrl drops a row and
 * updates the selection and caption in the same way. MeasureItem stores each row's width and two
 * sub-heights on the item and DrawItem reads them back, so measuring must run before drawing.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Collections;
using OpenNETCF.Windows.Forms;
using CF.Localization;


using MilaRa.Windows.Forms;

namespace SmartRss.PodCast {
	/// <summary>
	/// Summary description for DownloadListView.
	/// </summary>
	public class DownloadListView: MilaRa.Windows.Forms.OwnerDrawnList {

		/// <summary>
		/// Passed to SmartRssFile.FileToChannel when findShows loads a feed file.
		/// </summary>
		private SmartRssConfig _config;

		public DownloadListView(SmartRssConfig pConfig) {
			_config = pConfig;

		}

		~DownloadListView() {
			for (int i = 0; i < items.Count; i++) {
				items[i].Font.Dispose();
			}
		}

		/// <summary>
		/// Removes only the first row whose show Url matches exactly, then clamps SelectedIndex to
		/// the new last row, which is -1 once the list is empty.
		/// </summary>
		public void RemoveShowByUrl(string url) {
			Cursor.Current = Cursors.WaitCursor;
			for (int i = 0; i < items.Count; i++) {
				PodcastShow show = (PodcastShow)items[i].Tag;
				if (show.Url == url) {
					Items.RemoveAt(i);
					if (SelectedIndex > items.Count - 1) {
						SelectedIndex = items.Count - 1;
					}
					string foundText = " podcast(s) found";
					string noneFoundText = "No podcast found";
					if (items.Count > 0) {
						// The parent's caption doubles as the result count, e.g. 3 remaining rows
						// give "3 podcast(s) found".
						this.Parent.Text = items.Count.ToString() + foundText;
					} else {
						this.Parent.Text = noneFoundText;
					}
					Refresh();
					break;
				}
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// pIndex picks the source: -2 lists every show in pManager, 0 or more lists that one feed,
		/// -1 every feed, and -3 the feeds whose Category equals pCatName; any other negative value
		/// gives an empty list.
		/// </summary>
		public void AddShows(ChannelLinkCollection pFeeds, int pIndex, ShowManager pManager, string pCatName) {
			Cursor.Current = Cursors.WaitCursor;

			OwnerDrawnListItemCollection ownerDrawnList = new OwnerDrawnListItemCollection();

			if (pIndex == -2) {
				for (int j = 0; j < pManager.Shows.Count; j++) {
					// Each row gets its own regular-style copy of the control font; MeasureItem
					// and DrawItem derive the smaller status font from it.
					OwnerDrawnListItem item = new OwnerDrawnListItem(pManager.Shows[j]);
					item.Font = new Font(this.Font.Name,this.Font.Size, FontStyle.Regular);
					ownerDrawnList.Add(item);
				}
			} else if (pIndex >= 0) {
				ChannelLink link = (ChannelLink)pFeeds.List[pIndex];
				findShows(ref ownerDrawnList, link, pManager);
			} else if (pIndex == -1) {
				for (int i = 0; i < pFeeds.List.Count; i++) {
					ChannelLink link = (ChannelLink) pFeeds.List[i];
					findShows(ref ownerDrawnList, link, pManager);
				}
			} else if (pIndex == -3) {
				for (int i = 0; i < pFeeds.List.Count; i++) {
					ChannelLink link = (ChannelLink) pFeeds.List[i];
					if (link.Category == pCatName) {
						findShows(ref ownerDrawnList, link, pManager);
					}
				}
			}

            this.AddItems(ownerDrawnList);

			PodcastListViewComparer co = new PodcastListViewComparer ();
			Items.Sort(co);

			string foundText = " podcast(s) found";
			string noneFoundText = "No podcast found";

			if (this.Items.Count > 0) {
				// The first row is selected after each reload, or none (-1) when nothing matched.
				selectedIndex = 0;
				this.Parent.Text = this.Items.Count.ToString() + foundText;
			} else {
				selectedIndex = -1;
				this.Parent.Text = noneFoundText;
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// A row is a title line plus a smaller status line; both heights go into SubItemHeight for
		/// DrawItem, and the text width is the client width minus 24 pixels and vs.Width.
		/// </summary>
		protected override void MeasureItem(object sender, MilaRa.Windows.Forms.MeasureItemEventArgs e) {
			int index = e.Index;

			Font font = Items[index].Font;
			Items[index].SubItemHeight = new int[2];

			int lWidth = ClientSize.Width - 24 - vs.Width;
			int textHeight = 0;
			Items[index].Width = lWidth;
			PodcastShow show = (PodcastShow)Items[index].Tag;
			// Only the selected row measures its title through Helper.MeasureStringExtend with
			// lWidth as the limit, which matches DrawItem shortening only unselected titles.
			if (index == this.SelectedIndex) {
				SizeF titleSizeF = Helper.MeasureStringExtend(e.Graphics, show.Title, font, lWidth);
				Items[index].Height = (int)titleSizeF.Height + 1;
				Items[index].SubItemHeight[0] = (int)titleSizeF.Height;
			} else {
				SizeF titleSizeF = e.Graphics.MeasureString(show.Title, font);
				Items[index].Height = (int)titleSizeF.Height + 1;
				Items[index].SubItemHeight[0] = (int)titleSizeF.Height;
			}

			font = new Font(font.Name, font.Size - 1, FontStyle.Regular);
			// The sample string sets a minimum line height, so an empty Msg still reserves a
			// status line; the taller of the two heights wins.
			SizeF statusSizeF = e.Graphics.MeasureString("AHWl98%", font);
			textHeight = (int)statusSizeF.Height;
			statusSizeF = Helper.MeasureStringExtend(e.Graphics, show.Msg, font, lWidth);
			textHeight = (textHeight > statusSizeF.Height) ? textHeight : (int)statusSizeF.Height;
			// Adds 3 pixels of padding, e.g. a 14-pixel title and a 12-pixel status line give
			// Height 14 + 1 + 12 + 3 = 30.
			items[index].Height += textHeight + 3;

			Items[index].SubItemHeight[1] = textHeight + 3;
			font.Dispose();

		}

		/// <summary>
		/// Paints one row from the sizes MeasureItem stored: the background, the state icon and the
		/// title, then either the status text or a progress bar, and finally a bottom separator.
		/// </summary>
		protected override void DrawItem(object sender, MilaRa.Windows.Forms.DrawItemEventArgs e) {
			Color foreColor;
			string stateIconStr = "";
			Rectangle bounds = e.Bounds;
			Font font = Items[e.Index].Font;
			int width = Items[e.Index].Width;
			int height = Items[e.Index].Height;
			int subItemHeight1 = Items[e.Index].SubItemHeight[0];
			int subItemHeight2 = Items[e.Index].SubItemHeight[1];			
		
			if (e.State == MilaRa.Windows.Forms.DrawItemState.Selected) {
				SolidBrush backColorBrush = new SolidBrush(SystemColors.Highlight);
				e.Graphics.FillRectangle(backColorBrush, new Rectangle(bounds.X, bounds.Y, ClientSize.Width, bounds.Height));
				foreColor = this.CalcTextColor(SystemColors.Highlight);
				backColorBrush.Dispose();
			} else {
				foreColor = this.ForeColor;
			}
			Brush foreColorBrush = new SolidBrush(foreColor);
			PodcastShow show = (PodcastShow) Items[e.Index].Tag;
			// Downloading, Stopping and Deleting share one icon, as do Paused and Waiting; UnKnown
			// falls through to the unknown icon.
			if (show.State == PodcastShowState.Stopped) {
				stateIconStr = Helper.GetImageResourcePath("Stopped.bmp");
			} else if (show.State == PodcastShowState.Downloading || show.State == PodcastShowState.Stopping || show.State == PodcastShowState.Deleting) {
				stateIconStr = Helper.GetImageResourcePath("downloading.bmp");
			} else if (show.State == PodcastShowState.Completed) {
				stateIconStr = Helper.GetImageResourcePath("audioSpeaker.bmp");
			} else if (show.State == PodcastShowState.Paused) {
				stateIconStr = Helper.GetImageResourcePath("paused.bmp");
			} else if (show.State == PodcastShowState.Waiting) {
				stateIconStr = Helper.GetImageResourcePath("paused.bmp");
			} else if (show.State == PodcastShowState.Failed) {
				stateIconStr = Helper.GetImageResourcePath("failed.bmp");
			} else {
				stateIconStr = Helper.GetImageResourcePath("unknown.bmp");
			}

			// Icons are embedded resources loaded on every paint; the colour key makes magenta
			// pixels transparent.
			System.IO.Stream imgStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(stateIconStr);
			Bitmap img = new Bitmap(imgStream);
			ImageAttributes ia = new ImageAttributes();
			ia.SetColorKey(Color.Magenta, Color.Magenta);

			Rectangle rect = new Rectangle(bounds.Left + 3 - this.HScrollBar.Value, bounds.Top + 3, img.Width, img.Height);

			e.Graphics.DrawImage(img, rect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, ia);

			string content = show.Title;
			if (e.State != MilaRa.Windows.Forms.DrawItemState.Selected) {
				content = Helper.ShortString(show.Title, e.Graphics, font, width);
			}

			RectangleF textRect = new Rectangle(bounds.X + img.Width + 8 - this.HScrollBar.Value, bounds.Top, width, subItemHeight1);
			e.Graphics.DrawString(content, font, foreColorBrush, textRect);

			textRect = new Rectangle(bounds.X + img.Width + 8 - this.HScrollBar.Value, bounds.Top + subItemHeight1, width, subItemHeight2);
			font = new Font(font.Name, font.Size - 1, FontStyle.Regular);

			if (show.State != PodcastShowState.Downloading) {
				e.Graphics.DrawString(show.Msg, font, foreColorBrush, textRect);
			} else {
				Rectangle placeRect = new Rectangle(bounds.X + img.Width + 8 - this.HScrollBar.Value, bounds.Y + subItemHeight1 + 2, width - 3, subItemHeight2 - 2);
				float progressPer = 0;
				// A Length of 0 means the total is unknown: the percentage stays 0 and the bar's
				// maximum becomes the bytes downloaded so far. With 512000 of 1024000 bytes,
				// progressPer is 0.5 and the "P" format shows it as fifty percent.
				if (show.Length != 0) {
					progressPer = (float)show.DownloadedLength/(float)show.Length;
				}
				string progressStr = Helper.FormatProgressStr(show.Length, show.DownloadedLength);
				long maxPosition = (show.Length == 0) ? show.DownloadedLength : show.Length;
				ProgressBar pBar = new ProgressBar(e.Graphics,
					placeRect ,
					Color.Green,
					Color.Yellow, 
					maxPosition);
				pBar.PaintProgressBar(show.DownloadedLength);
				string text = (progressPer > 0) ? progressPer.ToString("P") + " - " + progressStr : progressStr;
				SizeF sizef = e.Graphics.MeasureString(text, font);
				int top = (int)((subItemHeight2 - sizef.Height)/2);
				int pleft = (int)((width - sizef.Width)/2);
				textRect = new Rectangle(bounds.X + img.Width + 8 + pleft - this.HScrollBar.Value, bounds.Top + subItemHeight1 + top + 1, (int)sizef.Width, (int)sizef.Height);
				e.Graphics.DrawString(text, font,foreColorBrush, textRect);
			}

			Pen p = new Pen(Color.DarkGray);
			e.Graphics.DrawLine(p, 1, bounds.Top + bounds.Height, ClientSize.Width - ((VScrollBar.Visible) ? VScrollBar.Width : 2), bounds.Top + bounds.Height);
			p.Dispose();
			foreColorBrush.Dispose();
			font.Dispose();
			img.Dispose();
			imgStream.Close();
			ia.Dispose();

		}

		/// <summary>
		/// Loads a feed's saved file and adds a row for each item with an enclosure. If the manager
		/// already knows the enclosure URL, its show is used, so live state and progress appear.
		/// Otherwise a new UnKnown show is built from the item, if ShowManager.HasPodcast accepts
		/// it.
		/// </summary>
		private void findShows(ref OwnerDrawnListItemCollection pOwnerDrawnList, ChannelLink pLink, ShowManager pManager) {
			Rss20Channel feed = SmartRssFile.FileToChannel(pLink.ChannelFileName, _config);
			for  (int i = 0; i < feed.Items.Count; i++) {
				Rss20Item item = feed.Items[i];
				if (item.Enclosure != null) {
					PodcastShow show = pManager.FindShowByUrl(item.Enclosure.Url);
					if (show != null) {
						OwnerDrawnListItem it = new OwnerDrawnListItem(show);
						it.Font = new Font(this.Font.Name,this.Font.Size, FontStyle.Regular);
						pOwnerDrawnList.Add(it);
					} else if (ShowManager.HasPodcast(item)) {
						show = new PodcastShow();
						show.Title = item.Title;
						show.ShowDate = item.PubDate;
						show.Length = item.Enclosure.Length;
						show.Url = item.Enclosure.Url;
						OwnerDrawnListItem it = new OwnerDrawnListItem(show);
						it.Font = new Font(this.Font.Name,this.Font.Size, FontStyle.Regular);
						pOwnerDrawnList.Add(it);
					}
				}

			}
		}


		/// <summary>
		/// Newest ShowDate first; equal dates fall back to ascending Title order.
		/// </summary>
		public class PodcastListViewComparer: IComparer {
			int IComparer.Compare( Object x, Object y) {
				PodcastShow showX = (PodcastShow)((OwnerDrawnListItem)x).Tag;
				PodcastShow showY = (PodcastShow)((OwnerDrawnListItem)y).Tag;
				if (showX.ShowDate == showY.ShowDate) {
					return showX.Title.CompareTo(showY.Title);
				} else {
					if (showX.ShowDate > showY.ShowDate) {
						return -1;
					} else {
						return 1;
					}
				}
			}
		}
	}
}
