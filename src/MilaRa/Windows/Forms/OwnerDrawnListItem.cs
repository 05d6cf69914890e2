/*
 * One row of the owner-drawn list. It carries the Font and the measured Width, Height and
 * SubItemHeight, which the list's MeasureItem fills and DrawItem reads, plus a Tag that holds the
 * row's data object.
 */
using System.Drawing;

namespace MilaRa.Windows.Forms
{
	/// <summary>
	/// Represents a item of the OwnerDrawnList
	/// </summary>
	public class OwnerDrawnListItem
	{
		/// <summary>
		/// Assigned by whoever creates the item; DownloadListView disposes these fonts in its
		/// finalizer.
		/// </summary>
		private Font _font;
		private int _width;
		private int _height;
		/// <summary>
		/// Null until a measuring pass assigns it; DownloadListView stores a two-element array
		/// holding the title height and the status height.
		/// </summary>
		private int[] _subItemHeight;
		private Graphics _graphics;
		private object tag;
		/// <summary>
		/// Returns or sets the graphics where the item is painted.
		/// </summary>
		public Graphics Graphics 
		{
			get
			{
				return this._graphics;
			}
			set
			{
				this._graphics=value;
			}
		}
		/// <summary>
		/// Returns or sets the height of the subitems of the OwnerDrawnListItem.
		/// </summary>
		public int[] SubItemHeight 
		{
			get
			{
				return this._subItemHeight;
			}
			set
			{
				this._subItemHeight=value;
			}
		}
		/// <summary>
		/// Returns or sets the font used to paint the text of the item.
		/// </summary>
		public Font Font 
		{
			get
			{
				return this._font;
			}
			set
			{
				this._font=value;
			}
		}
		/// <summary>
		/// Holds data associated with the OwnerDrawnListItem.
		/// </summary>
		public object Tag 
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag=value;
			}
		}
		/// <summary>
		/// Gets or sets the width of the OwnerDrawnListItem.
		/// </summary>
		public int Width 
		{
			get
			{
				return this._width;
			}
			set
			{
				this._width=value;
			}
		}
		/// <summary>
		/// Gets or sets the height of the OwnerDrawnListItem
		/// </summary>
		public int Height 
		{
			get
			{
				return this._height;
			}
			set
			{
				this._height=value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the OwnerDrawnListItem class with a default size
		/// </summary>
		public OwnerDrawnListItem()
		{
		}

		/// <summary>
		/// Stores the object in Tag; Font, sizes and SubItemHeight stay unset until assigned.
		/// </summary>
		public OwnerDrawnListItem(object pObj) {
			
			Tag = pObj;
		}
	}
}
