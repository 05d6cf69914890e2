/*
 * Stand-in for OpenNETCF's registry key, which wraps the Windows CE registry: it hands every call
 * on to the framework's registry (Microsoft.Win32), which Mono keeps in files.
 */
using System;

namespace OpenNETCF.Win32
{
	public class RegistryKey
	{
		public enum HKEY : uint
		{
			CLASSES_ROOT = 0x80000000,
			CURRENT_USER = 0x80000001,
			LOCAL_MACHINE = 0x80000002,
			USERS = 0x80000003
		}

		private Microsoft.Win32.RegistryKey _key;

		/// <summary>
		/// This stub ignores name, writable and isRoot and maps any other handle to Users, whereas
		/// OpenNETCF's key keeps the name and writable flag it is given.
		/// </summary>
		public RegistryKey(uint handle, string name, bool writable, bool isRoot)
		{
			switch ((HKEY)handle)
			{
				case HKEY.CLASSES_ROOT: _key = Microsoft.Win32.Registry.ClassesRoot; break;
				case HKEY.CURRENT_USER: _key = Microsoft.Win32.Registry.CurrentUser; break;
				case HKEY.LOCAL_MACHINE: _key = Microsoft.Win32.Registry.LocalMachine; break;
				default: _key = Microsoft.Win32.Registry.Users; break;
			}
		}

		private RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			_key = key;
		}

		public RegistryKey CreateSubKey(string subKey)
		{
			return new RegistryKey(_key.CreateSubKey(subKey));
		}

		public RegistryKey OpenSubKey(string subKey, bool writable)
		{
			Microsoft.Win32.RegistryKey key = _key.OpenSubKey(subKey, writable);
			return key == null ? null : new RegistryKey(key);
		}

		public void SetValue(string name, object value)
		{
			_key.SetValue(name, value);
		}

		public object GetValue(string name)
		{
			return _key.GetValue(name);
		}

		public void DeleteValue(string name)
		{
			_key.DeleteValue(name);
		}

		public void DeleteSubKey(string subKey, bool throwOnMissingSubKey)
		{
			_key.DeleteSubKey(subKey, throwOnMissingSubKey);
		}

		public void Close()
		{
			_key.Close();
		}
	}
}
