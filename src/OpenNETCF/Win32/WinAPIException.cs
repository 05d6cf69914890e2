/*
 * Exception for failed Windows API calls. It appends the system's text for a Win32 error code to
 * the caller's message and keeps the code in Win32Error. GetErrorMessage asks FormatMessage to
 * allocate the text and frees the buffer once it has been copied into a managed string.
 */
using System;
using OpenNETCF.Win32;
using OpenNETCF.Runtime.InteropServices;
using OpenNETCF.Windows.Forms;


namespace OpenNETCF.Win32 {
public class WinAPIException : Exception
    {
        private int win32Error;

        /// <summary>
        /// Generates an exception based on the current error, with a custom message
        /// </summary>
        /// <param name="Message">Your custom message</param>
        public WinAPIException(string Message)
            : base(String.Concat(Message, " " , GetErrorMessage(OpenNETCF.Runtime.InteropServices.MarshalEx.GetLastWin32Error())))
        {
            // Reads the last Win32 error again; the base constructor call already read it once to
            // build the message text.
            win32Error = OpenNETCF.Runtime.InteropServices.MarshalEx.GetLastWin32Error();
        }

        public WinAPIException(Exception ex)
            : base(ex.Message)
        {
            // Wrapping another exception keeps only its message and records error code 0.
            win32Error = 0;
        }

        /// <summary>
        /// Exception based on a custom message and a custom error code
        /// </summary>
        /// <param name="Message">The error message</param>
        /// <param name="ErrorCode">The Win32 error code</param>
        public WinAPIException(string Message, int ErrorCode)
            : base(Message + " " + GetErrorMessage(ErrorCode))
        {
            this.win32Error = ErrorCode;
        }

        public int Win32Error
        {
            get { return win32Error; }
        }

        static internal string GetErrorMessage(int ErrNo)
        {
            string sRet;
            IntPtr pStr;
            int l;

            l = Core.FormatMessage(
                Core.FormatMessageFlags.AllocateBuffer |
                Core.FormatMessageFlags.FromSystem,
                0, ErrNo, 0, out pStr, 0, null);

            // When FormatMessage returns no characters, the code is shown in decimal and hex
            // instead, e.g. 5 gives "Error 5 (0x5)".
            if (l == 0)
                return String.Format("Error {0} (0x{0:X})", ErrNo);

            sRet = OpenNETCF.Runtime.InteropServices.MarshalEx.PtrToStringUni(pStr, 0, l);
            OpenNETCF.Runtime.InteropServices.MarshalEx.FreeHGlobal(pStr);

            return sRet;
        }
    }
}
