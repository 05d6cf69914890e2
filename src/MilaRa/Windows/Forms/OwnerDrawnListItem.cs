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
	public partial class OwnerDrawnListItem
	{
		private Graphics _graphics;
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
		/// Initializes a new instance of the OwnerDrawnListItem class with a default size
		/// </summary>
		public OwnerDrawnListItem()
		{
		}
	}
}
