using System;

namespace OpenNETCF.Windows.Forms
{
	/// <summary>
	/// The MSG structure defines a Windows message.
	/// </summary>
	internal struct MSG
	{
		/// <summary>
		/// A variable of type HWND that specifies the window that receives the message.
		/// </summary>
		public System.IntPtr hwnd;
		
		/// <summary>
		/// A variable of type UINT that specifies the message identifier.
		/// </summary>
		public Int32 message;
		
		/// <summary>
		/// A variable of type WPARAM that specifies the message parameter.
		/// </summary>
		public System.IntPtr wParam;
		
		/// <summary>
		/// A variable of type LPARAM that specifies the message parameter.
		/// </summary>
		public System.IntPtr lParam;
		
		/// <summary>
		/// A variable of type DWORD that specifies the time at which the message was posted.
		/// </summary>
		public Int32 time;
		
		/// <summary>
		/// A variable of type POINT, which contains the x- and y-coordinates of the cursor, 
		/// in screen coordinates, at the time the message was posted.
		/// </summary>
		public System.Int32 pt_x, pt_y;
	}
}
