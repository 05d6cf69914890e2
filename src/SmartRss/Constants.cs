/*
 * Gathers constants and small types shared across the application. Border styles map onto a
 * Windows Forms border and the frame types. The numeric fields carry Win32 message,
 * system-parameter, window-style and window-positioning values for native calls, and the
 * input-mode constants alias the InputMode enum. After the class come the InputMode enum, a native
 * POINT, a delegate that passes argument arrays, a weekday enum and device power states.
 */
using System;
using System.Runtime.InteropServices;

namespace SmartRss {
	/// <summary>
	/// Summary description for constants.
	/// </summary>
	public sealed class constants {
		#region Border
		/// <summary>
		/// A 3px border with standard edge and grey color.
		/// </summary>
		public const System.Windows.Forms.BorderStyle BorderStyleDefault = System.Windows.Forms.BorderStyle.FixedSingle;
		/// <summary>
		/// A 3px border with a raised edge and grey color.
		/// </summary>
		public const OpenNETCF.Drawing.FrameType BorderStyleRaised = OpenNETCF.Drawing.FrameType.Button;
		/// <summary>
		/// A 3px border with a sunken edge and grey color.
		/// </summary>
		public const OpenNETCF.Drawing.FrameType BorderStyleSunken = OpenNETCF.Drawing.FrameType.Scroll;
		#endregion
		#region App
		/// <summary>
		/// Win32 message and SystemParametersInfo action codes, kept as plain ints so they can be
		/// passed straight to native calls.
		/// </summary>
		public const int WM_SETTINGCHANGE = 0x001A;
		public const int SPI_SETSIPINFO = 224;
		/// <summary>
		/// SPI_GETWORKAREA asks for the desktop area that is not covered by system bars.
		/// </summary>
		public const int SPI_GETWORKAREA = 48;
		public const int SPI_GETSIPINFO = 225;
		#endregion


		#region Color
		/// <summary>
		/// Specifies colors used in section menu colors
		/// </summary>
		private const int COLOR_MIDSHELLASSOCIATION = 21;
		#endregion
		#region Icon
		/// <summary>
		/// Specifies the size of a small icon in pixels
		/// </summary>
		public const int ICON_SMALL = 16;
		#endregion
		#region InputMode
		/// <summary>
		/// Specifies the input mode - Spelling
		/// </summary>
		public const InputMode INPUTMODE_SPELL = InputMode.Spell;
		/// <summary>
		/// Specifies the input mode - Tap keypad
		/// </summary>
		public const InputMode INPUTMODE_T9 = InputMode.T9;
		/// <summary>
		/// Specifies the input mode - Number
		/// </summary>
		public const InputMode INPUTMODE_NUMBERS = InputMode.Numbers;
		/// <summary>
		/// Specifies the input mode - Text
		/// </summary>
		public const InputMode INPUTMODE_TEXT = InputMode.Text;
		#endregion
		#region MousePosition
		/// <summary>
		/// Same value as MK.LBUTTON, repeated as an int for checks on message parameters.
		/// </summary>
		public const int MK_LBUTTON = 0x0001;
		#endregion
		#region SigPanelLocation
		/// <summary>
		/// specifies SigPanel is at left hand
		/// </summary>
		public const int MIP_LEFT = -1;
		/// <summary>
		/// specifies SigPanel is at middle but hidden
		/// </summary>
		public const int MIP_HIDDEN = 0;
		/// <summary>
		/// specifies SigPanel is at right hand
		/// </summary>
		public const int MIP_RIGHT = 1;
		#endregion
		#region Window
		/// <summary>
		/// Child Window identifier
		/// </summary>
		public const int WS_CHILD = 0x40000000;
		/// <summary>
		/// Hide Window ID: no style bit, as a window without WS_VISIBLE stays hidden
		/// </summary>
		public const int WS_HIDE = 0x00000000;
		/// <summary>
		/// Visible Window ID
		/// </summary>
		public const int WS_VISIBLE = 0x10000000;
		/// <summary>
		/// Scrolllable Container ID
		/// </summary>
		public const int WS_HSCROLL = 0x00100000;
		/// <summary>
		/// Scrolllable Container ID
		/// </summary>
		public const int WS_VSCROLL = 0x00200000;
		/// <summary>
		/// Extended window style bits; they go in the extended-style argument, not together with
		/// the WS_ values above.
		/// </summary>
		public const int WS_EX_WINDOWEDGE = 0x00000100;
		public const int WS_EX_CLIENTEDGE = 0x00000200;
		public const int WS_EX_TOOLWINDOW = 0x00000080;
		public const int WS_EX_DLGMODALFRAME = 0x00000001;


		/// <summary>
		/// Dialog Window Type Identifier
		/// </summary>
		public const int DLG_WIND_TYPE_DIALOG = 0x00800004;
		/// <summary>
		/// Application Main Window Type Identifier
		/// </summary>
		public const int DLG_WIND_TYPE_MAINWIND = 0x00800000;
		#endregion
		#region WindowStyles
		/// <summary>
		/// SetWindowPos flags are single bits combined with bitwise OR, e.g. SWP_NOMOVE |
		/// SWP_NOSIZE = 0x0003 leaves both position and size unchanged.
		/// </summary>
		public const int SWP_NOZORDER = 0x0004;
		public const int SWP_NOMOVE = 0x0002;
		public const int SWP_NOSIZE = 0x0001;
		#endregion
	}

	#region InputMode Enum
		/// <summary>
		/// Specify InputMode of a CEEdit control
		/// </summary>
		public enum InputMode {
			/// <summary>
			/// Spelling
			/// </summary>
			Spell = 0,
			/// <summary>
			/// Tap keypad
			/// </summary>
			T9 = 1,
			/// <summary>
			/// Number
			/// </summary>
			Numbers = 2,
			/// <summary>
			/// Text
			/// </summary>
			Text = 3
		} //InputMode Enum
		#endregion
		#region POINT
		/// <summary>
		/// Sequential layout keeps x before y, so the struct matches the native POINT when
		/// marshalled.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct POINT {
			public int x;
			public int y;
		}//POINT Struct
		#endregion

	/// <summary>
	/// Takes an object array, so one signature can carry any argument list to the invoked method.
	/// </summary>
	public delegate void MethodCallInvoker(object[] o);

	/// <summary>
	/// None is 0 and Monday is 1, so these values differ from System.DayOfWeek, where Sunday is 0.
	/// </summary>
	public enum Days {
		None = 0, 
		Monday, 
		Tuesday, 
		Wednesday, 
		Thursday, 
		Friday, 
		Saturday, 
		Sunday
	}
	/// <summary>
	/// Power states available for a device.
	/// </summary>
	public enum DevicePowerState : int {
		/// <summary>
		/// The device is on at full power.
		/// </summary>
		Unspecified = -1,
		/// <summary>
		/// The device is on at full power.
		/// </summary>
		D0 = 0,
		/// <summary>
		/// The device is on at a slightly reduced level, and may lose some functionality/E4
		/// </summary>
		D1 = 1,
		/// <summary>
		/// The device is on at a reduced level/E4
		/// </summary>
		D2 = 2,
		/// <summary>
		/// Full off; the device retains no state, and receives no wakeup calls.
		/// </summary>
		D3 = 3,
		/// <summary>
		/// Device is off, but can respond to external events to return to the D0 state.
		/// </summary>
		D4 = 4
	}


}
