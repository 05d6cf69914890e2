/*
 * Interface for any object that can hand out a native window handle through Handle.
 */
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OpenNETCF.Runtime.InteropServices;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Win32;

namespace OpenNETCF.Windows.Forms {
	public interface IWin32Window {
		IntPtr Handle {
			get;
		}
	}
}
