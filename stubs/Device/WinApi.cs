/*
 * Stand-in for the Windows Mobile device API the program calls. The clipboard, the free space of
 * the drive that holds a path and the launching of files do the real thing through the framework:
 * a file is opened with this desktop's opener (xdg-open), a program is started with the file. As
 * on the device, a launch that fails is reported (on standard error here) and does not throw.
 * There is no backlight to ask for its power state and no input panel to switch.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace SmartRss
{
	public class WinApi
	{
		/// <summary>
		/// No such device here: returns an error and leaves the state as it was.
		/// </summary>
		public static int GetDevicePower(string device, int flags, ref int powerState)
		{
			return 1;
		}

		public static void SetInputMode(Control control, InputMode mode)
		{
		}

		public static void Paste(TextBox textBox)
		{
			textBox.Paste();
		}

		public static bool IsClipboardTextAvailable()
		{
			return Clipboard.ContainsText();
		}

		public static bool GetDiskFreeSpaceEx(string path, ref long freeBytesAvailable, ref long totalBytes, ref long totalFreeBytes)
		{
			try
			{
				DriveInfo drive = GetDrive(path);
				freeBytesAvailable = drive.AvailableFreeSpace;
				totalBytes = drive.TotalSize;
				totalFreeBytes = drive.TotalFreeSpace;
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static long GetFreeStorageSpace(string path)
		{
			return GetDrive(path).AvailableFreeSpace;
		}

		public static void ShellExecFile(string file)
		{
			Start("xdg-open", LocalPath(file), "Nothing could open " + LocalPath(file));
		}

		public static void ShellExecFile(string program, string file)
		{
			Start(LocalPath(program), LocalPath(file), LocalPath(program) + " could not be started");
		}

		private static void Start(string program, string file, string failure)
		{
			try
			{
				Process.Start(program, "\"" + file + "\"");
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(failure + ": " + e.Message);
			}
		}

		/// <summary>
		/// The drive whose root is the longest start of the path.
		/// </summary>
		private static DriveInfo GetDrive(string path)
		{
			string fullPath = Path.GetFullPath(LocalPath(path));
			DriveInfo found = null;
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				string root = drive.RootDirectory.FullName;
				if (fullPath.StartsWith(root) && (found == null || root.Length > found.RootDirectory.FullName.Length))
					found = drive;
			}
			return found;
		}

		private static string LocalPath(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}
	}
}
