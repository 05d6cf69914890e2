/*
 * Shows a fixed menu as an OwnerDrawnList. AddMenuItems turns each string into an item with its
 * own bold copy of the control's font, and MeasureItem gives each item a fixed size on its first
 * paint. DrawItem centres each entry's text and puts a button image behind the selected entry.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SmartRss
{
	/// <summary>
	/// Summary description for MenuView.
	/// </summary>
	public class MenuView:MilaRa.Windows.Forms.OwnerDrawnList
	{
		public MenuView()
		{
		}

		/// <summary>
		/// Disposing the control disposes the per-item fonts that AddMenuItems created.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			for(int i=0; i<items.Count; i++)
			{
				items[i].Font.Dispose();
			}
			base.Dispose(disposing);
		}

		public void AddMenuItems(string[] menuText)
		{
			
			MilaRa.Windows.Forms.OwnerDrawnListItemCollection _menuItems = new MilaRa.Windows.Forms.OwnerDrawnListItemCollection();

			Font _font = null;
			
			for(int i=0; i<menuText.Length; i++)
			{
				//create a normal sized font
				_font = new Font(this.Font.Name, this.Font.Size, FontStyle.Bold);
				
				MilaRa.Windows.Forms.OwnerDrawnListItem _drawn = new MilaRa.Windows.Forms.OwnerDrawnListItem(menuText[i]);
				_drawn.Font = _font;

				_menuItems.Add(_drawn);
			}

			this.AddItems(_menuItems);
		}

		protected override void MeasureItem(object sender, MilaRa.Windows.Forms.MeasureItemEventArgs e)
		{
			int _index = e.Index;

			// Only items not yet sized get 134 by 35, so sizes set elsewhere are kept.
			if(this.Items[_index].Width == 0)
			{
				items[_index].Width = 134;
				items[_index].Height = 35;
			}
		}

		protected override void DrawItem(object sender, MilaRa.Windows.Forms.DrawItemEventArgs e)
		{
			
			Color _textColor;
			string _name;

			Rectangle _rect = e.Bounds;
			Font _font = Items[e.Index].Font;

			if(e.State == MilaRa.Windows.Forms.DrawItemState.Selected)
			{
				_textColor = this.CalcTextColor(SystemColors.Highlight);
			}
			else
				_textColor = Color.Gray;

			SolidBrush _textBrush = new SolidBrush(_textColor);
			string _text = (string)Items[e.Index].Tag;

			if(e.State == MilaRa.Windows.Forms.DrawItemState.Selected)
			{
				// The parent must be a Form, or this cast throws. The button image is a bitmap
				// resource drawn with magenta as transparent. It is loaded again on every draw and
				// is skipped when the form's auto-scale height is 192.
				if (((Form)Parent).CurrentAutoScaleDimensions.Height != 192)
				{
					_name = Helper.GetImageResourcePath("button.bmp");
				
					System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
				
					System.IO.Stream _stream = _assembly.GetManifestResourceStream(_name);
					Bitmap _bitmap = new Bitmap(_stream);
					
					System.Drawing.Imaging.ImageAttributes _imageAttributes= new System.Drawing.Imaging.ImageAttributes();
					_imageAttributes.SetColorKey(Color.Magenta,Color.Magenta);

					Rectangle _imageRectangle = new Rectangle((ClientSize.Width - _bitmap.Width )/2,  _rect.Top + 2,  _bitmap.Width,  _bitmap.Height);
					e.Graphics.DrawImage(_bitmap,_imageRectangle,0,0, _bitmap.Width, _bitmap.Height ,GraphicsUnit.Pixel, _imageAttributes);
				
					_bitmap.Dispose();
					_stream.Close();
					_imageAttributes.Dispose();
				}
			}
				
			SizeF _size = e.Graphics.MeasureString(_text, _font);

			// The text is centred across the whole client width and placed 12 pixels below the
			// item top, while the image sits 2 pixels below it.
			RectangleF _rect2 = new Rectangle((ClientSize.Width -(int)_size.Width)/2,  _rect.Top + 12, (int)_size.Width, (int)_size.Height);
			
			e.Graphics.DrawString(_text, _font, _textBrush, _rect2);
			_textBrush.Dispose();
			
					
		}




	}
}
