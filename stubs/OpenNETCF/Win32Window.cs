/*
 * Stand-in for OpenNETCF's Win32Window. The program only broadcasts a setting change so that the
 * Windows Mobile Today screen reloads its item; no such shell listens here, so nothing is sent.
 */
using System;

namespace OpenNETCF.Win32
{
	public class Win32Window
	{
		public static int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			return 0;
		}
	}
}
