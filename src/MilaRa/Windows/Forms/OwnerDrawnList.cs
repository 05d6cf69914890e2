/*
 * Draws a scrolling list whose items a subclass measures and paints through MeasureItem and
 * DrawItem. Each paint renders items from the vertical scroll value downward into an off-screen
 * bitmap and counts those that fit. It then sizes the scroll bars from that count before copying
 * the bitmap out. Arrow keys and taps set SelectedIndex and call EnsureVisible, whose change to
 * the vertical value repaints through ScrollValueChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace MilaRa.Windows.Forms
{
	/// <summary>
	/// Summary description for OwnerDrawnList.
	/// </summary>
	public class OwnerDrawnList:Control
	{
        /// <summary>
        /// Raised when two clicks fall within the system double-click time while DoubleClickEnabled
        /// is set. When it is off and a handler is attached, it is raised instead by every tap that
        /// selects an item.
        /// </summary>
        public event EventHandler DoubleClick;

		protected int scrollWidth;

		protected int topIndex;
		protected int maxItemWidth;
		protected int viewableItemCount;
		protected int totalViewableItemHeight;

		protected Bitmap offScreen;

		protected VScrollBar vs;
		protected HScrollBar hs;

		protected int selectedIndex = -1;
		protected OwnerDrawnListItemCollection items;

		protected Rectangle viewableRect;

		protected bool _doubleClickEnabled = false;
		protected bool _enableKeyPress = true;

		public bool DoubleClickEnabled
		{
			get{return _doubleClickEnabled;}
			set{_doubleClickEnabled = value;}
		}

		public OwnerDrawnList()
		{
			vs = new VScrollBar();
			scrollWidth = vs.Width;
			vs.Parent = this;
			vs.Visible = false;
			vs.SmallChange = 1;

			hs = new HScrollBar();
			hs.Parent = this;
			hs.Visible = false;
			hs.SmallChange = 20;
			hs.LargeChange = 20;

			items = new OwnerDrawnListItemCollection();

			vs.ValueChanged += new EventHandler(ScrollValueChanged);
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (this.OffScreen != null)
					this.OffScreen.Dispose();
				this.HScrollBar.Dispose();
				this.VScrollBar.Dispose();
				base.Dispose (disposing);
			}
			catch
			{
			}
		}

		public OwnerDrawnListItemCollection Items
		{
			get{return items;}
			set{ items = value;}
		}

		protected Bitmap OffScreen
		{
			get { return offScreen; }
			set{ offScreen = value; }
		}

		protected VScrollBar VScrollBar
		{
			get{return vs;}
		}

		protected HScrollBar HScrollBar
		{
			get{return hs;}
		}

		/// <summary>
		/// The setter raises SelectedIndexChanged on every assignment, even when the value is
		/// unchanged. It neither checks the range nor repaints.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set 
			{ 
				selectedIndex = value; 
				if(SelectedIndexChanged != null)
					SelectedIndexChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Counts the items from the vertical scroll value to the end, capped at one page. With
		/// Maximum 9 and LargeChange 4, a value of 7 gives 9-7+1 = 3 and a value of 2 gives 4.
		/// </summary>
		protected int DrawCount
		{
			get
			{
				if(items.Count == 0){return 0;}
				
				if(vs.Value+vs.LargeChange > vs.Maximum)
					return (vs.Maximum - vs.Value)+1;
				
				return vs.LargeChange;
			}
		}

		public int TopIndex
		{
			get { return topIndex; }
			set { topIndex = value; }
		}

		public int MaxItemWidth
		{
			get{ return maxItemWidth; }
			set{ maxItemWidth = value; }
		}

		public bool EnableKeyPress
		{
			get{return _enableKeyPress;}
			set{_enableKeyPress = value;}
		}

		/// <summary>
		/// Subclasses must override both this and MeasureItem, because paintItem calls them for
		/// every painted item.
		/// </summary>
		protected virtual void DrawItem(object sender, DrawItemEventArgs e)
		{
			throw new System.MissingMethodException("Need Override.");
		}

		protected virtual void MeasureItem(object sender, MeasureItemEventArgs e)
		{
			throw new System.MissingMethodException("Need Override.");
		}

		public event EventHandler SelectedIndexChanged;

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if(SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{

			if(_enableKeyPress == false)
				return;

			switch(e.KeyCode)
			{
				case Keys.Down:

					// setupScrollBars sets vs.Maximum to the last item index, so moving down stops
					// at the final item. Using ++ on the property reads it and then sets it, which
					// raises SelectedIndexChanged.
					if(SelectedIndex < vs.Maximum)
					{
						EnsureVisible(++SelectedIndex);
						Refresh();
					}
					break;

				case Keys.Up:

					if(SelectedIndex > vs.Minimum)
					{						
						EnsureVisible(--SelectedIndex);
						Refresh();
					}	
					break;
		
				case Keys.Left:

					if((hs.Visible == true) && (hs.Value > 0))
					{
						hs.Value = Math.Max(hs.Minimum, hs.Value - hs.LargeChange);
						this.Refresh();
					}
		
					break;
						
				case Keys.Right:
		
					if((hs.Visible == true) && (hs.Value < hs.Maximum - hs.LargeChange))
					{
						hs.Value += hs.LargeChange;
						this.Refresh();
					}
		
					break;
				default:
					base.OnKeyDown(e);
					break;

			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{

			if(vs.Visible == true)
			{
				topIndex = vs.Value;
			}
			else
			{
				topIndex = 0;
			}


			if(offScreen == null)
				offScreen = new Bitmap(ClientSize.Width, ClientSize.Height); 
			
			Graphics _g = Graphics.FromImage(offScreen);	
			//draw the background
			_g.Clear(this.BackColor);

			maxItemWidth = 0;
			viewableItemCount = 0;
			totalViewableItemHeight = 0;

			int x = 0;

			// The item that crosses the bottom edge is partly painted, but its height is removed
			// and it is not counted. With items 35 high and a client height of 100, items 0 and 1
			// make 70 and item 2 makes 105, so item 2 is dropped and viewableItemCount is 2.
			for(x=topIndex; x<items.Count; x++)
			{
				paintItem(_g, x);

				if(maxItemWidth < Items[x].Width)
					maxItemWidth = Items[x].Width;


				totalViewableItemHeight += Items[x].Height;
				
				if(totalViewableItemHeight > this.ClientSize.Height)
				{
					totalViewableItemHeight -= items[x].Height;
					break;
				}
			}

			viewableItemCount = x-topIndex;

			// This must run before the copy below, because it computes viewableRect, the area left
			// after any visible scroll bars.
			setupScrollBars();

			// Copy to the screen
			e.Graphics.DrawImage(offScreen, 0, 0, viewableRect, GraphicsUnit.Pixel);

			_g.Dispose();
			_g = null;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		
		}

		protected override void OnResize(EventArgs e)
		{
			if (offScreen != null)
				offScreen.Dispose();
			offScreen = new Bitmap(ClientSize.Width, ClientSize.Height); 
			base.OnResize(e);
		}

		protected override void OnMouseDown( MouseEventArgs e)
		{			
			DetermineSelectedItem(e.X, e.Y);
		}

		protected void ScrollValueChanged(object o, EventArgs e)
		{
			this.Refresh();
		}


		int previousClick = SystemInformation.DoubleClickTime + 1;
		protected override void OnClick(EventArgs e)
		{
			Focus();
           

			// Handle the custom double click just like the 
			// normal CF double click so the caller doesn't need
			// to be aware.
			if(_doubleClickEnabled == true)
			{
				int _now = System.Environment.TickCount;
				if (_now - previousClick <= SystemInformation.DoubleClickTime && DoubleClick != null)
					DoubleClick(this, EventArgs.Empty);
				previousClick = _now;
			}

            base.OnClick(e);
		}

		public void EnsureVisible(int index)
		{

			// Scrolls only as far as needed: an index above the view becomes the top row and one
			// below it becomes the bottom row. With a value of 2, a page of 4 and index 8, the
			// value becomes 8-4+1 = 5, which shows items 5 to 8. A list last painted empty has no
			// page yet (DrawCount 0) and is left to its next paint.
			if(index < vs.Value)
				vs.Value = index;
			
			else if(DrawCount > 0 && index >= vs.Value + DrawCount)
				vs.Value = (index - DrawCount)+1;

		}

		/// <summary>
		/// Returns black for backgrounds whose R+G+B sum is above 256 and white otherwise. Pure red
		/// (255,0,0) gives white, while (200,100,0) gives black. An empty colour gives black.
		/// </summary>
		protected Color CalcTextColor(Color backgroundColor)
		{
			if(backgroundColor.Equals(Color.Empty))
				return Color.Black;

			int _grey = backgroundColor.R + backgroundColor.G + backgroundColor.B;

			if(_grey > 256)
				return Color.Black;
			
			return Color.White;
		}

		public virtual void AddItems(OwnerDrawnListItemCollection items)
		{
			this.items.Clear();

			for(int i=0; i<items.Count; i++)
				this.items.Add(items[i]);
		}

		protected void setupScrollBars()
		{

			vs.Bounds = new Rectangle(ClientSize.Width-vs.Width, 0, vs.Width, ClientSize.Height);
			if(items.Count > viewableItemCount)
			{
				vs.Visible = true;
				vs.LargeChange = viewableItemCount;
			}
			else
			{
				vs.Visible = false;
				vs.LargeChange = items.Count;
			}

			vs.Maximum =  items.Count-1; 

			int _scrollbarWidth = 0;
			if(this.VScrollBar.Visible == true)
				_scrollbarWidth = VScrollBar.Width;

			if(this.MaxItemWidth > ClientSize.Width - _scrollbarWidth)
			{
				this.HScrollBar.Visible = true;
				this.HScrollBar.Bounds = new Rectangle(0, ClientSize.Height - this.HScrollBar.Height, ClientSize.Width - _scrollbarWidth, this.HScrollBar.Height);
				this.HScrollBar.LargeChange = 16;
				// Maximum is the overflow plus one page, the vertical bar width and one. An item
				// 300 wide in a client 240 wide beside a 13-pixel bar gives 60+16+13+1 = 90.
				this.HScrollBar.Maximum = this.MaxItemWidth - ClientSize.Width + this.HScrollBar.LargeChange + _scrollbarWidth + 1;

			}

			else
			{
				this.HScrollBar.Visible = false;
				this.HScrollBar.Value = 0;
				this.HScrollBar.LargeChange = 0;
			}

			if(HScrollBar.Visible == true)
			{
				// When the horizontal bar covers the bottom of the last counted item, one fewer
				// item counts as visible, and the vertical page shrinks with it.
				if(totalViewableItemHeight > ClientSize.Height - HScrollBar.Height)
				{
					viewableItemCount--;
					vs.LargeChange = viewableItemCount;
				}
			}
		
			int _height = 0;

			if(HScrollBar.Visible == true)
				_height = HScrollBar.Height;				

			viewableRect = new Rectangle(0, 0, ClientSize.Width - _scrollbarWidth, ClientSize.Height-_height);

		}

		protected virtual void paintItem(Graphics graphics, int Index)
		{		
			MeasureItemEventArgs _mie = new MeasureItemEventArgs(graphics, Index);			
			this.MeasureItem(this, _mie);

			int _offsetTop = 0;

			for(int i=this.TopIndex; i<Index; i++)
			{
				_offsetTop += this.Items[i].Height; 
			}

			Rectangle _toolRect = new Rectangle(0, _offsetTop, this.Items[Index].Width, this.Items[Index].Height);
	
			DrawItemState _state;

			if(Index == this.selectedIndex)
			{
				_state = DrawItemState.Selected;
			}
			else
				_state = DrawItemState.None;

			DrawItemEventArgs _die = new DrawItemEventArgs(graphics, Font, _toolRect, Index, _state);
			this.DrawItem(this, _die);
		}
		/// <summary>
		/// Selects the first item, counting from the top of the view, whose bottom edge is at or
		/// below pY. With items 35 high, a tap at y 50 selects the second visible item. A tap below
		/// the last item selects nothing.
		/// </summary>
		public void DetermineSelectedItem(int pX, int pY)
		{
			if(vs.Visible == true)
			{
				topIndex = vs.Value;
			}
			else
			{
				topIndex = 0;
			}
			
			this.totalViewableItemHeight = 0;
	

			int x = 0;

			for(x=topIndex; x<items.Count; x++)
			{

				totalViewableItemHeight += Items[x].Height;
				
				if(totalViewableItemHeight >= pY)
				{
					this.SelectedIndex = x;
					this.EnsureVisible(this.SelectedIndex);
					this.Invalidate();

					// When timed double-clicks are off and a handler is attached, the tap itself
					// opens the item. DoEvents first processes pending messages, so the
					// invalidated selection can be painted before the handler runs.
					if(_doubleClickEnabled || DoubleClick == null)
						break;

					Application.DoEvents();
					DoubleClick(this, EventArgs.Empty);
					return;
				}
			}
		}

	}
}
