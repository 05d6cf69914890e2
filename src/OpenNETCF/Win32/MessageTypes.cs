/*
 * Mouse-key flag values found in Windows mouse message parameters, and the NMHDR header that
 * begins Win32 notification messages.
 */
using System;
using OpenNETCF.Runtime.InteropServices;
using OpenNETCF.Win32;

namespace OpenNETCF.Win32 {
[Flags]
	public enum MK
	{
		LBUTTON              = 0x0001,
		RBUTTON              = 0x0002,
		SHIFT                = 0x0004,
		CONTROL              = 0x0008,
		MBUTTON              = 0x0010
	}
	public struct NMHDR
	{
		public IntPtr hwndFrom;
		public int idFrom;
		public Win32Window.NotificationMessage code;
	}
}
