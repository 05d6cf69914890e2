/*
 * Exposes the four main registry roots as shared static keys, each built once from its root handle
 * value and display name. The class holds no instance state, so its public constructor creates an
 * empty object.
 */
using System.Runtime.InteropServices;	  // Import the services from System.Runtime.InteropServices namespace.
using System.Security.Permissions;		  // Required for hooking to the CurrentDomain.ProcessExit.

namespace OpenNETCF.Win32
{
	public sealed class Registry
	{
		public Registry(){}

		public static readonly RegistryKey LocalMachine = new RegistryKey((uint)RegistryKey.HKEY.LOCAL_MACHINE, "HKEY_LOCAL_MACHINE", true, true);
		public static readonly RegistryKey CurrentUser = new RegistryKey((uint)RegistryKey.HKEY.CURRENT_USER, "HKEY_CURRENT_USER", true, true);
		public static readonly RegistryKey ClassesRoot = new RegistryKey((uint)RegistryKey.HKEY.CLASSES_ROOT, "HKEY_CLASSES_ROOT", true, true);
		public static readonly RegistryKey Users = new RegistryKey((uint)RegistryKey.HKEY.USERS, "HKEY_USERS", true, true);

	}
}
