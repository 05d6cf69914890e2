/*
 * Stand-in for the Windows Mobile notification API. RunApplication hands out a handle for a
 * start-up trigger and remembers it until ClearNotification; no device is there to start the
 * program at that time. NotifyDialog writes its caption and text to standard error.
 */
using System;
using System.Collections;

namespace SmartRss
{
	public class UserNotifications
	{
		private static Hashtable _triggers = new Hashtable();
		private static int _lastHandle = 0;

		public static int RunApplication(string application, string arguments, DateTime startTime)
		{
			lock (_triggers)
			{
				_lastHandle++;
				_triggers[_lastHandle] = application + " " + arguments + " at " + startTime.ToString();
				return _lastHandle;
			}
		}

		public static void ClearNotification(int handle)
		{
			lock (_triggers)
			{
				_triggers.Remove(handle);
			}
		}

		public static void NotifyDialog(string caption, string text, DateTime showTime)
		{
			Console.Error.WriteLine(caption + ": " + text);
		}
	}
}
