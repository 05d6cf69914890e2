/*
 * Enums for Windows registry value types and the predefined root key handles, with values matching
 * their Win32 constants.
 */
using OpenNETCF.Runtime.InteropServices;
using OpenNETCF.Win32;
using System;

namespace OpenNETCF.Win32 {
	public enum RegistryValueKind : int {
		Unknown = 0, 
        String = 1, 
        ExpandString = 2, 
        Binary = 3, 
        DWord = 4, 
        MultiString = 7
	}

	internal enum RootKeys : uint {
		ClassesRoot = 0x80000000,
		CurrentUser = 0x80000001,
		LocalMachine = 0x80000002,
		Users = 0x80000003
	}
}
