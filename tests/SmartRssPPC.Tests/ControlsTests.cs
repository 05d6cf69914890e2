using System;
using System.Drawing;
using System.Windows.Forms;
using SmartRss;
using Xunit;

namespace SmartRssPPC.Tests
{
	public class ControlsTests
	{
		[Fact]
		public void AListScrollsBackToItsStartAndReleasesWhatItDrewWith()
		{
			// Disposed before it was ever sized, a list still disposes its scroll bars.
			MenuView unsized = new MenuView();
			Assert.Null(Ui.Get<Bitmap>(unsized, "offScreen"));
			unsized.Dispose();
			Assert.True(Ui.Get<HScrollBar>(unsized, "hs").IsDisposed);

			using (Form form = new Form())
			{
				MenuView list = new MenuView();
				form.Controls.Add(list);
				list.Size = new Size(100, 50);
				Bitmap first = Ui.Get<Bitmap>(list, "offScreen");
				list.Size = new Size(120, 60);
				Assert.Throws<ArgumentException>(delegate { return first.Width; });
				form.Show();

				// Left from less than a page in goes back to the start.
				HScrollBar bar = Ui.Get<HScrollBar>(list, "hs");
				bar.Visible = true;
				bar.Maximum = 100;
				bar.Value = 10;
				Ui.Call(list, "OnKeyDown", new KeyEventArgs(Keys.Left));
				Assert.Equal(0, bar.Value);
			}
		}
	}
}
