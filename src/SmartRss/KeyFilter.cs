/*
 * Intercepts key messages before dispatch and hands a few of them to two delegate events,
 * returning true to swallow what it handles and false to let the rest through. Enter goes to the
 * dpad handler whenever one is subscribed, while arrow keys go there only when DPadNav is set or
 * the wrapped browser is hidden. One particular hotkey, and the characters 2 and 5 while the
 * browser is visible, go to the browser handler.
 */
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Windows.Forms;

namespace SmartRss
{
	/// <summary>
	/// Message filter that forwards selected key messages to the browser and dpad key procs.
	/// </summary>
	internal class KeyFilter : OpenNETCF.Windows.Forms.IMessageFilter
	{
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_CHAR = 0x0102;
		private const int WM_HOTKEY = 0x0312;

		public event KeyProc BrowserKeyProc;
		public event KeyProc DPadKeyProc;

		private bool _dPadNav;
		private OpenNETCF.Windows.Forms.WebBrowser _browser;

		public bool DPadNav
		{
			get { return _dPadNav; }
			set { _dPadNav = value; }
		}

		public KeyFilter(OpenNETCF.Windows.Forms.WebBrowser pBrowser)
		{
			_browser = pBrowser;
		}

		#region IMessageFilter Members

		public bool PreFilterMessage(ref Microsoft.WindowsCE.Forms.Message m)
		{
			int iKeyDownCode;
			switch (m.Msg)
			{
				case WM_KEYDOWN: 
					// WParam carries the virtual-key code, which the Keys enum values match
					// directly.
					iKeyDownCode = m.WParam.ToInt32();
					//We just pressed enter.
					if (iKeyDownCode == (int)Keys.Enter &&
						DPadKeyProc != null)
					{
						DPadKeyProc(iKeyDownCode);
						return true;
					}

					//If we are in dpad mode, or the browser isn't exposed,
					//  and we press a dpad button, we pass it to the dpad key proc
					if ((_dPadNav || _browser.Visible == false) &&
						(iKeyDownCode == (int)Keys.Left || iKeyDownCode == (int)Keys.Up ||
						iKeyDownCode == (int)Keys.Right || iKeyDownCode == (int)Keys.Down) &&
						DPadKeyProc != null)
					{
						DPadKeyProc(iKeyDownCode);
						return true;
					}
					return false; 


				case WM_HOTKEY:
					iKeyDownCode = (int)(m.LParam);
					if (iKeyDownCode == 0x1B0000 && m.WParam.ToInt32() == 0x0002)
					{
						if (BrowserKeyProc != null)
						{
							BrowserKeyProc(iKeyDownCode);
						}
						// This branch swallows the hotkey even when no browser handler is
						// subscribed, whereas the other branches let an unhandled key through.
						return true;
					}

					return false;

				case WM_CHAR:
					//If the browser's visible
					if (_browser.Visible == true)
					{
						iKeyDownCode = m.WParam.ToInt32();
						//If the user pressed 2 (50) or 5 (53), pass it to the browser key proc
						if ((iKeyDownCode == (int)Keys.D2 || iKeyDownCode == (int)Keys.D5) && 
							BrowserKeyProc != null)
						{
							BrowserKeyProc(iKeyDownCode);
							return true;
						}
					}
					return false;

				default:
					return false;
			}

		}

		#endregion
	}
}
