/*
 * Enums for a file dialog's mode, choosing a folder or opening a file, and the kind of entry it
 * lists.
 */
using System.Windows.Forms;
using System.IO;
using MilaRa.Windows.Forms;
using OpenNETCF.Windows.Forms;
using CF.Localization;

namespace MilaRa.Windows.Forms {
	public enum FileDialogModes : int {
		SelectDirPath = 0,
		OpenFile = 1
	}

	public enum FileTypes : int {
		File = 0,
		Directory = 1,
		ParentDirectory = 2
	}
}
