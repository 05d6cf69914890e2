/*
 * Draws a one-shot progress bar onto a Graphics supplied by the caller, such as
 * DownloadListView.DrawItem. The constructor captures the target area, colours and maximum.
 * PaintProgressBar fills the background, outlines it and paints a vertical gradient up to the
 * position.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using OpenNETCF.Drawing;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Drawing.Drawing2D;

namespace SmartRss.PodCast {
	/// <summary>
	/// Summary description for ProgressBar.
	/// </summary>
	public class ProgressBar {
		private Graphics _graphics;
		private Rectangle _bounds;
		private Color _foreColor;
		private long _maximum;
		private Color _backColor;
		
		/// <summary>
		/// Initializes a new instance of ProgressBar class.
		/// </summary>
		/// <param name="p_Graphics">The graphics used to paint the bar.</param>
		/// <param name="p_Bounds">The area where the bar will be paintend.</param>
		/// <param name="p_BackColor">The color used to paintend the back area.</param>
		/// <param name="p_ForeColor">The color used to paint the filled area.</param>
		/// <param name="p_Maximum">The value that equals to 100 percent of progress.</param>
		public ProgressBar(Graphics p_Graphics, Rectangle p_Bounds, Color p_BackColor, Color p_ForeColor, long p_Maximum)
		{
			this._graphics = p_Graphics;
			this._bounds = p_Bounds;
			this._foreColor = p_ForeColor;
			this._backColor = p_BackColor;
			this._maximum = p_Maximum;
		}
		#region Methods
		/// <summary>
		/// Paint the bar at the specified position.
		/// </summary>
		/// <param name="p_Position">A value greater than 0 and lower than the one stablished in the maximum property.</param>
		public void PaintProgressBar(long p_Position)
		{
			int vPixelPosition;
			
			// vPixelPosition is the fill width: none at 0, the whole bar at the maximum. Between
			// the two clamps it scales linearly, e.g. position 250 of maximum 1000 on a 200-pixel
			// bar gives 250 * 200 / 1000 = 50. It is rounded up, so the first bytes fill one
			// pixel. The product is computed as a long, and the division runs only when
			// 0 < position < maximum, so the maximum is positive there.
			if(p_Position <= 0)
				vPixelPosition = 0;
			else if(p_Position >= _maximum)
				vPixelPosition = _bounds.Width;
			else
				vPixelPosition =(int) ((p_Position * _bounds.Width + _maximum - 1) / _maximum);
			
			SolidBrush backBrush = new SolidBrush(_backColor);
			Pen forePen = new Pen(_foreColor);
			_graphics.FillRectangle(backBrush, new Rectangle(_bounds.Left , _bounds.Top, _bounds.Width , _bounds.Height));
			_graphics.DrawRectangle(forePen, new Rectangle(_bounds.Left , _bounds.Top, _bounds.Width , _bounds.Height));
			backBrush.Dispose();
			forePen.Dispose();
			// The gradient runs from the back colour to the fore colour over the filled rectangle
			// only; with nothing filled there is no gradient, as it cannot be zero wide.
			if(vPixelPosition == 0)
				return;
			LinearGradientBrush vBrush = new LinearGradientBrush(new Rectangle(_bounds.Left, _bounds.Top, vPixelPosition, _bounds.Height), _backColor, _foreColor, 90.0f);

			_graphics.FillRectangle(vBrush, new Rectangle(_bounds.Left, _bounds.Top, vPixelPosition, _bounds.Height));
			vBrush.Dispose();

		}
		#endregion
	}
}
