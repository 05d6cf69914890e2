/*
 * Plain data holders for owner-drawn list rendering. Two event-argument classes carry what a
 * handler needs: one for drawing an item (graphics, font, bounds, index, state and a color pair)
 * and one for measuring it (graphics and index). An item class stores each entry's bounds, font,
 * tag, index and per-subitem sizes. A collection wraps an ArrayList and casts its elements back to
 * that item type. None of these classes draws anything; callers fill them and pass them on.
 */
namespace MilaRa.Windows.Forms
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Windows.Forms;

	public class DrawItemEventArgs : System.EventArgs
	{
		private Color backColor;
		private Color foreColor;
		private Font font;
		private int index;
		private Graphics graphics;
		private Rectangle rect;
		private DrawItemState state;
	    

		public DrawItemEventArgs( 
			Graphics graphics, Font font, Rectangle rect, int index, DrawItemState state, Color foreColor, Color backColor) 
		{
			this.graphics = graphics;
			this.font = font;
			this.rect =  rect;
			this.index = index;
			this.state = state;
			this.foreColor = foreColor;
			this.backColor = backColor;
		}

		/// <summary>
		/// When no colors are passed, the foreground defaults to SystemColors.ControlText and the
		/// background to SystemColors.Window, so a handler always receives a usable color pair.
		/// </summary>
		public DrawItemEventArgs( 
			Graphics graphics, Font font, Rectangle rect, int index, DrawItemState state) 
		{
			this.graphics = graphics;
			this.font = font;
			this.rect =  rect;
			this.index = index;
			this.state = state;
			this.foreColor = SystemColors.ControlText;
			this.backColor = SystemColors.Window;
		}
	    
		public Rectangle Bounds 
		{
			get 
			{
				return rect;
			}
		}
	    
		public DrawItemState State 
		{
			get 
			{
				return state;
			}
		}
	    
		public Graphics Graphics 
		{
			get 
			{
				return graphics;
			}
		}
	    
		public int Index 
		{
			get 
			{
				return index;
			}
		}
	    
		public Font Font 
		{
			get 
			{
				return font;
			}
		}
	    
		public Color BackColor 
		{
			get 
			{
				return backColor;
			}
		}
	    
		public Color ForeColor 
		{
			get 
			{
				return foreColor;
			}
		}
	    
	}
    
    public class MeasureItemEventArgs : System.EventArgs 
	{
		private int index;
		private Graphics graphics;

		/// <summary>
		/// Unlike the drawing arguments, both properties here have setters, so a handler can
		/// replace the Graphics or the index after construction.
		/// </summary>
		public MeasureItemEventArgs(Graphics g, int index) 
		{
			this.index = index;
			this.graphics = g;
		}

		public Graphics Graphics 
		{
			get 
			{
				return graphics;
			}
			set 
			{
				graphics = value;
			}
		}

		public int Index 
		{
			get 
			{
				return index;
			}
			set 
			{
				index = value;
			}
		}
	}

	public partial class OwnerDrawnListItem 
	{
		/// <summary>
		/// The rectangle starts empty at the origin. Width and Height below read and write this
		/// same rectangle, so assigning Bounds replaces them as well.
		/// </summary>
		private System.Drawing.Rectangle _rect = new Rectangle(0, 0, 0,0);
		private Font _font;
		private object _tag;
		/// <summary>
		/// Both size arrays stay null until they are assigned. The properties hand back the stored
		/// reference itself, so changing an element through SubItemHeight or SubItemWidth changes
		/// the item.
		/// </summary>
		private int[] _subItemHeight;
		private int[] _subItemWidth;
		private int _index;

		public OwnerDrawnListItem(object tag) 
		{
			_tag = tag;
		}

		/// <summary>
		/// Only the tag reference is dropped; the other fields are left as they are.
		/// </summary>
		protected void Dispose() 
		{
			_tag = null;
		}

		public Rectangle Bounds 
		{
			get 
			{
				return _rect;
			}
			set 
			{
				_rect = value;
			}
		}

		public object Tag 
		{
			get 
			{
				return _tag;
			}
			set 
			{
				_tag = value;
			}
		}

		public int Width 
		{
			get 
			{
				return _rect.Width;
			}
			set 
			{
				// This works because _rect is a field: the struct's Width is changed in place
				// instead of on a returned copy.
				_rect.Width = value;
			}
		}

		public int Height 
		{
			get 
			{
				return _rect.Height;
			}
			set 
			{
				_rect.Height = value;
			}
		}
		public Font Font 
		{
			get 
			{
				return _font;
			}
			set 
			{
				_font = value;
			}
		}

		public int[] SubItemHeight 
		{
			get 
			{
				return _subItemHeight;
			}
			set 
			{
				_subItemHeight = value;
			}
		}

		public int[] SubItemWidth 
		{
			get 
			{
				return _subItemWidth;
			}
			set 
			{
				_subItemWidth = value;
			}
		}

		public int Index 
		{
			get 
			{
				return _index;
			}
			set 
			{
				_index = value;
			}
		}
	}

	public class OwnerDrawnListItemCollection 
	{
		private ArrayList _list;

		/// <summary>
		/// This exposes the backing list itself. Replacing it changes the storage that every other
		/// member uses, and any element stored through it that is not an OwnerDrawnListItem makes
		/// the indexer's cast throw InvalidCastException.
		/// </summary>
		public ArrayList Items 
		{
			get 
			{
				return _list;
			}
			set 
			{
				_list = value;
			}
		}

		public OwnerDrawnListItemCollection() 
		{
			_list = new ArrayList();
		}

		public OwnerDrawnListItem this[int index] 
		{
			get 
			{
				// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from
				// ArrayList.
				return (OwnerDrawnListItem) _list[index];
			}
			set 
			{
				_list[index] = value;
			}
		}
		/// <summary>
		/// Returns the position ArrayList gives the new item, which equals the previous Count; for
		/// example, the first item returns 0.
		/// </summary>
		public int Add(OwnerDrawnListItem item) 
		{
			return _list.Add(item);
		}

		public void Clear() 
		{
			_list.Clear();
		}

		public void Insert(int index, OwnerDrawnListItem item) 
		{
			_list.Insert(index, item);
		}

		public void RemoveRange(int index, int count) 
		{
			_list.RemoveRange(index, count);
		}

		public void RemoveAt(int index) 
		{
			_list.RemoveAt(index);
		}

		public int Count 
		{
			get 
			{
				return _list.Count;
			}
		}

		public void Sort(IComparer comparer) 
		{
			// Sorting reorders the list in place, but it does not update each item's own Index
			// property.
			_list.Sort(comparer);
		}
	}
}
