/*
 * The list of FileDialog: one row per FileListItem, drawn as the entry's icon and name. The
 * parent folder entry shows as "..".
 */
using System.Drawing;
using System.IO;
using MilaRa.Drawing;

namespace MilaRa.Windows.Forms
{
	/// <summary>
	/// Pairs one entry's full path with its FileTypes. Both are set only by the constructor and can
	/// only be read afterwards; FileList reads the pair from each row's Tag.
	/// </summary>
	public class FileListItem
	{
		private string _fullPathName;
		private FileTypes _fileType;

		public FileListItem(string fullPathName, FileTypes fileType)
		{
			_fullPathName = fullPathName;
			_fileType = fileType;
		}

		public string FullPathName
		{
			get { return _fullPathName; }
		}

		public FileTypes FileType
		{
			get { return _fileType; }
		}
	}

	public class FileList : OwnerDrawnList
	{
		protected override void MeasureItem(object sender, MeasureItemEventArgs e)
		{
			// A width of 0 marks a row that has not been measured yet. A row is measured once, and
			// later calls keep that first size.
			if (Items[e.Index].Width == 0)
			{
				Items[e.Index].Width = ClientSize.Width - vs.Width;
				// The height is the height of "H" in the list font plus 6. This leaves the 3-pixel
				// top inset that DrawItem uses for the icon and text, and 3 pixels below. For
				// example, text 13 pixels high gives a 19-pixel row.
				Items[e.Index].Height = (int)e.Graphics.MeasureString("H", Font).Height + 6;
			}
		}

		protected override void DrawItem(object sender, DrawItemEventArgs e)
		{
			Color color = ForeColor;
			if (e.State == DrawItemState.Selected)
			{
				SolidBrush back = new SolidBrush(SystemColors.Highlight);
				// The highlight starts at the row's X and runs the full client width, not just the
				// item's width.
				e.Graphics.FillRectangle(back, new Rectangle(e.Bounds.X, e.Bounds.Y, ClientSize.Width, e.Bounds.Height));
				back.Dispose();
				color = CalcTextColor(SystemColors.Highlight);
			}

			// Every row's Tag must hold a FileListItem, or this cast throws.
			FileListItem fli = (FileListItem)Items[e.Index].Tag;
			string name = (fli.FileType == FileTypes.ParentDirectory) ? ".." : Path.GetFileName(fli.FullPathName);
			Icon icon = new IconEx().GetAssociatedIcon(fli.FullPathName);
			// The icon and the text both move left by HScrollBar.Value. The text starts 8 pixels
			// after the icon's width, so a 16-pixel icon at 3 puts the text at 24.
			e.Graphics.DrawIcon(icon, e.Bounds.Left + 3 - HScrollBar.Value, e.Bounds.Top + 3);

			Brush brush = new SolidBrush(color);
			e.Graphics.DrawString(name, Font, brush, e.Bounds.Left + icon.Width + 8 - HScrollBar.Value, e.Bounds.Top + 3);
			brush.Dispose();
			// A new icon is fetched on each draw and disposed of here.
			icon.Dispose();
		}
	}
}
