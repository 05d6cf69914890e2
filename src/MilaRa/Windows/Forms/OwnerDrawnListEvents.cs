/*
 * Delegate types for the list's draw and measure callbacks, and the flag values of an item's
 * drawing state.
 */
namespace MilaRa.Windows.Forms {
	public delegate void DrawItemEventHandler(object sender, DrawItemEventArgs e);

	public delegate void MeasureItemEventHandler(object sender, MeasureItemEventArgs e);

	/// <summary>
	/// State of an item of the OwnerDrawnList
	/// </summary>
	public enum DrawItemState : int {
		None = 0,
		Selected = 1,
		Disabled = 4,
		Focus = 16
	}
}
