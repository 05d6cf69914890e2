/*
 * Holds the layout of a block of bitmap pixel memory: its pixel width and height, its pixel
 * format, a pointer to the first scan line and the stride between rows. The class only stores the
 * values it is given. Nothing here allocates, locks or checks the memory that Scan0 points to.
 */
using System;

namespace OpenNETCF.Drawing.Imaging
{
	/// <summary>
	/// Specifies attributes of a bitmap image.
	/// </summary>
	public class BitmapData
    {
		// VARIABLES //////////////////////////////////

		private int width;
		private int height;
		/// <summary>
		/// Byte step from the start of one row to the next. It is assigned without being checked
		/// against Width or the pixel format.
		/// </summary>
		private int stride;
		/// <summary>
		/// This object does not own the pointed-to memory, and nothing here frees it.
		/// </summary>
		private IntPtr scan0;
		private PixelFormat pixelFormat;

		
		// CONSTRUCTORS //////////////////////////////////

		/// <summary>
		/// Initializes a new instance of the <see cref="BitmapData"/> class.
		/// </summary>
		public BitmapData()
		{
		}


		// PROPERTIES //////////////////////////////////

		/// <summary>
		/// Gets or sets the pixel format for the data.
		/// </summary>
		/// <value>Format definition.</value>
		public PixelFormat PixelFormat
		{
			get { return this.pixelFormat; }
			set { this.pixelFormat = value; }
		}

		/// <summary>
		/// Gets or sets a pointer to the first pixel data.
		/// </summary>
		/// <value>The scan0.</value>
		public IntPtr Scan0
		{
			get { return this.scan0; }
			set { this.scan0 = value; }
		}

		/// <summary>
		/// Gets or sets the stride width (also called scan width) of the bitmap data.
		/// </summary>
		/// <value>The width of the stride.</value>
		public int Stride
		{
			get { return this.stride; }
			set { this.stride = value; }
		}

		/// <summary>
		/// Gets or sets the pixel width of the data.
		/// </summary>
		/// <value>The width.</value>
		public int Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		/// <summary>
		/// Gets or sets the pixel height of the data.
		/// </summary>
		/// <value>The height.</value>
		public int Height
		{
			get { return this.height; }
			set { this.height = value; }
		}

	}
}
