/*
 * Declares coredll entry points and thin managed wrappers for memory status, the high-resolution
 * counter, system information and the device identifier. It also covers library loading, handle
 * checks, keyboard input and system parameters. Wrappers whose native call reports failure through
 * a zero or out-of-range return turn it into a WinAPIException. The structures are laid out
 * sequentially, so their field order and types must match the native layout.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace OpenNETCF.Win32
{
/// <summary>
/// CE Core operating system functions
/// </summary>
public sealed class Core
{
	#region --- Core Constants ---
	//don't use the Win32 constant!
	internal const Int32 INFINITE = -1;
	/// <summary>
	/// CheckHandle treats this value, as well as zero, as an invalid handle.
	/// </summary>
	public const Int32 INVALID_HANDLE_VALUE = -1;

	internal const Int32 METHOD_BUFFERED = 0;
	internal const Int32 FILE_ANY_ACCESS = 0;
	internal const Int32 FILE_DEVICE_HAL = 0x00000101; 
	#endregion
	#region --- Core flags and enums ---
    [DllImport("coredll.dll", SetLastError=true)]
    internal static extern void keybd_event(byte bVk, byte bScan, Int32 dwFlags, Int32 dwExtraInfo);

    /// <summary>
    /// These bits are ORed into keybd_event's dwFlags; SendKeyboardKey always sends a press and
    /// then a release carrying KeyUp.
    /// </summary>
    private enum KeyEvents
    {
        KeyUp = 0x0002,
        ExtendedKey = 0x0001,
        Silent = 0x0004
    }

    /// <summary>
    /// SendKeyboardString passes matching shift-state and character arrays, with cCharacters giving
    /// how many entries to read.
    /// </summary>
    [DllImport("coredll.dll", SetLastError=true)]
    internal static extern bool PostKeybdMessage(IntPtr hwnd, uint vKey, KeyStateFlags flags, uint cCharacters, KeyStateFlags[] pShiftStateBuffer, uint[] pCharacterBuffer);

    /// <summary>
    /// Each member is a single bit, so members combine with | into one shift state.
    /// </summary>
    [Flags]
    public enum KeyStateFlags : int
    {
        Toggled = 1,
        AsyncDown = 2,
        PrevDown = 64,
        Down = 128,
        AnyCtrl = 1073741824,
        AnyShift = 536870912,
        AnyAlt = 268435456,
        Capital = 134217728,
        LeftCtrl = 67108864,
        LeftShift = 33554432,
        LeftAlt = 16777216,
        LeftWin = 8388608,
        RightCtrl = 4194304,
        RightShift = 2097152,
        RightAlt = 1048576,
        RightWin = 524288,
        Dead = 131072,
        NoCharacter = 65536,
        Language1 = 32768,
        NumLock = 4096
    }

    /// <summary>
    /// Filled by GlobalMemoryStatus in field order; dwLength stays internal and the rest are read
    /// as signed 32-bit values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
	public struct MemoryStatus 
	{
		internal uint dwLength; 
		/// <summary>Percentage of memory currently in use (volatile)</summary>
		public int MemoryLoad; 
		/// <summary>Total system memory</summary>
		public int TotalPhysical; 
		/// <summary>Available memory</summary>
		public int AvailablePhysical; 
		/// <summary>Total size of the page file (volatile)</summary>
		public int TotalPageFile; 
		/// <summary>Current size of available pages (volatile)</summary>
		public int AvailablePageFile; 
		/// <summary>User address space size</summary>
		public int TotalVirtual; 
		/// <summary>Unreserved and uncommitted memory. (volatile)</summary>
		public int AvailableVirtual; 
	} 

	[DllImport("coredll", EntryPoint="GlobalMemoryStatus")] 
	internal static extern void GlobalMemoryStatusCE(out MemoryStatus msce); 

	/// <summary>
	/// The struct is returned by value after the native call fills it.
	/// </summary>
	public static MemoryStatus GlobalMemoryStatus() 
	{ 
		MemoryStatus ms = new MemoryStatus(); 
		GlobalMemoryStatusCE(out ms); 

		return ms; 
	} 

    [DllImport("coredll.dll", EntryPoint="QueryPerformanceFrequency", SetLastError=true)] 
    internal static extern int QueryPerformanceFrequencyCE(ref Int64 lpFrequency);

    /// <summary>
    /// Returns counts per second, and QueryPerformanceCounter returns a count. Elapsed seconds are
    /// the difference of two counts divided by this value: 3,000,000 counts at 1,000,000 per second
    /// is 3 seconds. A zero native return throws instead of giving 0.
    /// </summary>
    public static Int64 QueryPerformanceFrequency()
    {
        Int64 retval = 0;
        int rc = QueryPerformanceFrequencyCE(ref retval);
        if (rc == 0)
            throw new WinAPIException("The hardware does not support a high frequency counter.");

        return retval;
    }
    
        [DllImport("coredll.dll", EntryPoint="QueryPerformanceCounter", SetLastError=true)] 
        internal static extern int QueryPerformanceCounterCE(ref Int64 lpPerformanceCount); 

        public static Int64 QueryPerformanceCounter()
        {
            Int64 retval = 0;
            int rc = QueryPerformanceCounterCE(ref retval);
            if (rc == 0)
                throw new WinAPIException("The hardware does not support a high frequency counter.");

            return retval;
        }
    /// <summary>
    /// SYSTEM_INFO structure
    /// </summary>
    /// <remarks>See MSDN for structure definition</remarks>
    [StructLayout(LayoutKind.Sequential)]
	public struct SystemInfo 
	{ 
		/// <summary>
		/// Processor architecture
		/// </summary>
		/// <remarks>One of the <see cref="ProcessorArchitecture"/> enumeration</remarks>
		public ProcessorArchitecture ProcessorArchitecture; 
		/// <summary>
		/// Fills the gap after the 16-bit architecture field so PageSize lands at its native
		/// offset; removing it shifts every later field.
		/// </summary>
		internal ushort wReserved; 
		/// <summary>
		/// Page size and granularity of page protection.
		/// </summary>
		public int PageSize; 
		/// <summary>
		/// Pointer to lowest memory address.
		/// </summary>
		public int MinimumApplicationAddress; 
		/// <summary>
		/// Pointer to highest memory address.
		/// </summary>
		public int MaximumApplicationAddress;
		/// <summary>
		/// Bitmask representing the set of processors.
		/// </summary>
		public int ActiveProcessorMask; 
		/// <summary>
		/// Number of processors in the system. 
		/// </summary>
		public int NumberOfProcessors; 
		/// <summary>
		/// Processor type.
		/// </summary>
		/// <remarks>One of the <see cref="ProcessorType"/> enumeration</remarks>
		public ProcessorType ProcessorType; 
		/// <summary>
		/// Granularity with which virtual memory is allocated. 
		/// </summary>
		public int AllocationGranularity; 
		/// <summary>
		/// Processor level.
		/// </summary>
		public short ProcessorLevel; 
		/// <summary>
		/// Processor revision.
		/// </summary>
		public short ProcessorRevision;
	}

    /// <summary>
    /// Processor types
    /// </summary>
	public enum ProcessorType
	{ 
		/// <summary>
		/// These values are passed through as the native processor type numbers, so they must not
		/// be renumbered.
		/// </summary>
		Intel_386 = 386, 
		Intel_486 = 486, 
		Intel_Pentium = 586, 
		Intel_PentiumII = 686, 
		Intel_IA64 = 2200, 

		MIPS_R4000 = 4000, 

		Alpha_21064 = 21064, 

		PPC_403 = 403,
		PPC_601 = 601, 
		PPC_603 = 603, 
		PPC_604 = 604, 
		PPC_620 = 620, 

		Hitachi_SH3 = 10003, 
		Hitachi_SH3E = 10004,
		Hitachi_SH4 = 10005, 

		Motorola_821 = 821, 

		SHx_SH3 = 103, 
		SHx_SH4 = 104, 

		StrongARM = 2577, 
		ARM720 = 1824, 
		ARM820 = 2080, 
		ARM920 = 2336, 
        ARM_7TDMI = 70001, 

	} 

    /// <summary>
    /// Processor architecture
    /// </summary>
	public enum ProcessorArchitecture : short
	{ 
		/// <summary>
		/// Stored as a 16-bit field in SystemInfo, hence the short base type.
		/// </summary>
		Intel = 0, 
		MIPS  = 1, 
		Alpha = 2, 
		PPC   = 3,
		SHX   = 4, 
		ARM   = 5,
		IA64  = 6,
        Alpha64 = 7,
        Unknown =-1,
	}

	[DllImport("coredll", EntryPoint="GetSystemInfo", SetLastError=true)] 
	internal static extern void GetSystemInfoCE(out SystemInfo pSI);

	/// <summary>Retreives information about the current system.</summary>
	/// <returns><see cref="SystemInfo"/> structure</returns>
	public static SystemInfo GetSystemInfo() 
	{ 
		// Any exception from the native call is replaced by a WinAPIException with a fixed
		// message, so the original exception is lost.
		SystemInfo si = new SystemInfo();
		try
		{
			GetSystemInfoCE(out si); 
		}
		catch (Exception)
		{
			throw new WinAPIException("Error retrieving system info.");
		}

		return si; 
	}

	//FormatMessage Win32 constants
	[Flags]
	public enum FormatMessageFlags : int
	{
		AllocateBuffer = 0x0100,
		IgnoreInserts = 0x0200,
		FromString = 0x0400,
		FromHModule = 0x0800,
		FromSystem = 0x1000,
		ArgumentArray = 0x2000,
		MaxWidthMask = 0x000000ff
	}

	/// <summary>
	/// With AllocateBuffer the native side allocates the text and returns its address through
	/// lpBuffer, which is why lpBuffer is an IntPtr rather than a string.
	/// </summary>
	[DllImport("coredll", EntryPoint="FormatMessageW")] 
	internal static extern int FormatMessage(FormatMessageFlags dwFlags, 
		Int32 lpSource, 
		Int32 dwMessageId, 
		Int32 dwLanguageId, 
		out System.IntPtr lpBuffer, //spec'ed as *string
		Int32 nSize, 
		Int32[] Arguments);
	#endregion

	#region --- Core) KernelIoControl, and related functions ---

    //get the device unique identifier
	internal static Int32 IOCTL_HAL_GET_DEVICEID = 0x01010054; //found this in winioctl.h

	/// <summary>
	/// Writes up to nOutBufSize bytes into lpOutBuf and their count into lpBytesReturned.
	/// </summary>
	[DllImport("coredll.dll", SetLastError=true)]
	internal static extern bool KernelIoControl(
		Int32 dwIoControlCode, 
		IntPtr lpInBuf, Int32 nInBufSize, 
		byte[] lpOutBuf, Int32 nOutBufSize, 
		ref Int32 lpBytesReturned);

	/// <summary>
	/// After the call the code reads three Int32 values at bytes 4, 12 and 16 as the preset-ID
	/// offset, the platform-ID offset and the platform-ID size. It formats 10 bytes at the preset
	/// offset as 8-4-4-4 hex groups and appends every platform-ID byte as two hex digits. A size of
	/// 6 therefore adds 12 characters.
	/// </summary>
	public static string GetDeviceID()
	{
		// Every offset read from the reply must fall inside these 256 bytes; one past the end
		// makes BitConverter or the indexer throw.
		Int32 nBuffSize = 256;
		Int32 dwBytesReturned = 0;
		byte[] outbuff;
		outbuff = new byte[nBuffSize];
		//must be at least 20 bytes
		StringBuilder sb = new StringBuilder();
		outbuff[0] = 0x00; // Request the real DeviceID, not preset
		outbuff[1] = 0x01; // Nothing to do with SDK, something to do with requesting DeviceID
		if (!Core.KernelIoControl(IOCTL_HAL_GET_DEVICEID , IntPtr.Zero, 0, outbuff, nBuffSize, ref dwBytesReturned))
			throw new WinAPIException("Failed to get the device ID.", Marshal.GetLastWin32Error());
		
		//we have a GUID to decode here - missing out any checksum chars
		Int32 dwPresetIDOffset = BitConverter.ToInt32(outbuff,4); 
		Int32 dwPlatformIDOffset = BitConverter.ToInt32(outbuff,12);
		Int32 dwPlatformIDSize   = BitConverter.ToInt32(outbuff,16); 

		// Int16 values format with X4 as four hex digits even when negative, so each group keeps
		// its fixed width.
		sb.Append(String.Format("{0:X8}-{1:X4}-{2:X4}-{3:X4}-",
			BitConverter.ToInt32(outbuff, dwPresetIDOffset),
			BitConverter.ToInt16(outbuff, dwPresetIDOffset + 4),
			BitConverter.ToInt16(outbuff, dwPresetIDOffset + 6),
			BitConverter.ToInt16(outbuff, dwPresetIDOffset + 8)));

		for (Int32 x=dwPlatformIDOffset; x<dwPlatformIDOffset+dwPlatformIDSize; x++)
		{
			sb.Append(String.Format("{0:X2}", outbuff[x]));
		}

		return sb.ToString();
	}
	#endregion

	#region --- Core) Library and Procedure APIs ---

	[DllImport("coredll.dll", EntryPoint="LoadLibraryW", SetLastError=true)]
	internal static extern IntPtr LoadLibraryCE(string lpszLib);

	[DllImport("coredll.dll", EntryPoint="GetProcAddressW", SetLastError=true)]
	public static extern IntPtr GetProcAddress (IntPtr hModule, string procName);

	[DllImport("coredll.dll", EntryPoint="GetModuleHandleW", SetLastError=true)]
	public static extern IntPtr GetModuleHandle (string moduleName);

	[DllImport("coredll.dll", SetLastError=true)]
	public static extern bool IsBadCodePtr (IntPtr fn);

	/// <summary>
	/// Values below 0 or above 31 are returned as handles; 0 through 31 throw with the last Win32
	/// error.
	/// </summary>
	public static IntPtr LoadLibrary(string library)
	{
		IntPtr p = LoadLibraryCE(library);
        
        // LoadLibrary returns 0-31 in case of failure. Even in most DLL names 
        // don't have value 0-31, we preserve this rule.
		if (p.ToInt32() <= 31 && p.ToInt32() >= 0)
			throw new WinAPIException("Failed to load library " + library, Marshal.GetLastWin32Error());
		return p;
	}
	#endregion

	#region --- Core) Handle APIs ---
	[DllImport("coredll.dll", SetLastError=true)]
	public static extern bool CloseHandle(IntPtr hObject);

	/// <summary>
	/// Throws with error code 0 for zero or -1 and returns normally otherwise.
	/// </summary>
	public static void CheckHandle(IntPtr hPtr)
	{
		if ((hPtr == IntPtr.Zero)|| (hPtr == new IntPtr(-1)))
			throw new WinAPIException("Invalid Handle Value", 0);
	}
	#endregion

	#region --- Keyboard Send APIs ---

	public static void SendKeyboardString(string Keys)
	{
		SendKeyboardString(Keys, Core.KeyStateFlags.Down, IntPtr.Zero);
	}

	public static void SendKeyboardString(string Keys, Core.KeyStateFlags Flags)
	{
		SendKeyboardString(Keys, Flags, IntPtr.Zero);
	}

	/// <summary>Sends a set of characters to a windows</summary>
	/// <remarks>This method operates asynchonously</remarks>
	public static void SendKeyboardString(string Keys, Core.KeyStateFlags Flags, IntPtr hWnd)
    {
		// Each character gets one entry, all with the same Flags; a null Keys throws here.
		uint[] aChars = new uint[Keys.Length];
		KeyStateFlags[] aShifts = new KeyStateFlags[Keys.Length];
		//final message - tells windows to do some hack to get the keys to send correctly?
		KeyStateFlags [] aEnd = new KeyStateFlags[]{KeyStateFlags.Dead};

		int x;
		for (x=0; x<Keys.Length; x++)
		{
			aShifts[x] = Flags;
			aChars[x] = System.Convert.ToUInt32(Keys[x]);
		}

        // All characters go in one posted message with virtual key 0. The second call posts a
        // single entry flagged Dead, paired with the first element of aChars.
        PostKeybdMessage(hWnd, 0x0, Flags, (uint) aChars.Length, aShifts, aChars);
		PostKeybdMessage(hWnd, 0x0, aEnd[0], 0x01, aEnd, aChars);
	}

		/// <summary>
		/// Defaults to a silent press and release.
		/// </summary>
		public static void SendKeyboardKey(byte VirtualKey)
		{
			SendKeyboardKey(VirtualKey, true);
		}

		public static void SendKeyboardKey(byte VirtualKey, bool Silent)
		{
			// With Silent, both events carry 0x0004 and the release adds KeyUp, giving 0x0006;
			// without it the flags are 0 and 0x0002.
			int nFlags = Silent ? (int) KeyEvents.Silent : 0;

			keybd_event(VirtualKey, 0, nFlags, 0);
			keybd_event(VirtualKey, 0, nFlags | (int)KeyEvents.KeyUp, 0);
		}
		#endregion

	#region --- SystemParametersInfo related methods and structures ---
	// Constants (there are more, but I only listed the relevant ones)
	public enum SystemParametersInfoAction : int
	{
		/// <summary>
		/// Get and Set actions come in pairs; the value is passed unchanged as the action argument
		/// of SystemParametersInfo.
		/// </summary>
		GetMouse = 3,
		SetMouse = 4,

		SetDeskWallpaper = 20,
		SetDeskPattern = 21,

		SetWorkArea = 47,
		GetWorkArea = 48,

		GetShowSounds = 56,
		SetShowSounds = 57,

		GetWheelScrollLines = 104,
		SetWheelScrollLines = 105,

		GetFontSmoothingContrast = 8204,
		SetFontSmoothingContrast = 8205,

		GetScreenSaveTimeout = 14,
		SetScreenSaveTimeout = 15,

		SetBatteryIdleTimeout = 251,
		GetBatteryIdleTimeout = 252,

		SetExternalIdleTimeout = 253,
		GetExternalIdleTimeout = 254,

		SetWakeupIdleTimeout = 255,
		GetWakeupIdleTimeout = 256,

		GetPlatformType = 257,
		GetOemInfo = 258
	}

	[Flags]
	public enum SystemParametersInfoFlags : int
	{
		None = 0,
		UpdateIniFile = 0x1,
		SendChange = 0x2
	}
   
	/// <summary>
	/// The caller sizes buffer for the chosen action and passes that length as size; the returned
	/// bool reports success.
	/// </summary>
	[DllImport("coredll.dll", EntryPoint = "SystemParametersInfo", SetLastError = true)]
	internal static extern bool SystemParametersInfo(SystemParametersInfoAction action,
		int size,
		byte[] buffer,
		SystemParametersInfoFlags winini);

	#endregion
}
}
