/*
 * Compares the running assembly's version with a version string fetched from a web address. It
 * runs either on demand, reporting the result either way, or from a timed procedure that checks at
 * most once every seven days and speaks only when a newer version exists. The state is static: the
 * constructor stores the config the timed check needs. HasNewerVersion stores both version strings
 * that ShowNewerVersionMsg later prints, so a check must run before the message.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace SmartRss
{
	public class VersionChecker
	{
		#region Private Members
		private static SmartRssConfig _config;
        private static string _versionUrl = "http://www.updates.example/versions/smartrssPPCWM5.txt";
        private static string _clientVersionStr;
		private static string _currentVersionStr;
		#endregion // Private Members

		#region Public Methods
        public VersionChecker(SmartRssConfig pConfig)
        {
            _config = pConfig;
        }

		/// <summary>
		/// Builds "major.minor.build" from the assembly and adds the agent code and tc=True or
		/// tc=False to the query. It then compares the first three dot-separated numbers of the
		/// reply in order. Example: running 1.4.2, a reply of 1.5.0 gives true because major ties
		/// and 5 &gt; 4, while a reply of 1.4.2 or 1.3.9 gives false. A reply that cannot be read
		/// as three numbers, or a failed request, throws, so the caller can say the check failed.
		/// </summary>
		private static bool HasNewerVersion(bool pTimedCheck)
		{
			try{
				Version currentVersion = GetCurrentVersion();
				_clientVersionStr = currentVersion.Major.ToString() + "." + 
					currentVersion.Minor.ToString() + "." +
					currentVersion.Build.ToString();
				
				// Figure out agent code parameter
                string url = _versionUrl + "?" + Helper.GetAgentCode();
                url += "&tc=" + pTimedCheck.ToString();  // add in whether this is a 'timed' check
				_currentVersionStr = Helper.GetHTMLFromUrl(url);

                string[] versionParts = _currentVersionStr.Split(".".ToCharArray());
                if (versionParts.Length < 3)
                {
                    throw new FormatException(_currentVersionStr);
                }
                int major = int.Parse(versionParts[0]);
                int minor = int.Parse(versionParts[1]);
				int build = int.Parse(versionParts[2]);
				
				if (major > currentVersion.Major)
				{
					return true;
				} 
				else
				{
					if (major == currentVersion.Major)
					{
						if (minor > currentVersion.Minor)
						{
							return true;
						} 
						else
						{
							if (minor == currentVersion.Minor)
							{
								if (build > currentVersion.Build)
								{
									return true;
								}
							}
						}
					}
				}
				
				return false;
			}catch{
				throw;
			}
		}

		public static void DoVersionCheck()
		{
			try{
				if (HasNewerVersion(false)==true)
				{
					ShowNewerVersionMsg();
				}
				else
				{
					string msg = "You are running the latest version of " + Helper.GetProductName() + ".";
					try{msg = CF.Localization.ResourceManager.Instance.GetString("versionChecker_msgUpToDate");}catch{}
					Helper.ShowInfoMsg(msg);
				}
			}catch{
				string msg = "Unable to do version checking at this time, try again later.";
				try{msg = CF.Localization.ResourceManager.Instance.GetString("versionChecker_msgUnableDoVersionCheck");}catch{}
				Helper.ShowInfoMsg(msg);
			}
		}

		/// <summary>
		/// Example: a last check 6 days 23 hours ago gives Days 6 and returns without checking.
		/// After a check, newer or not, the current time is stored and the config saved. A date
		/// that fails to parse ends the method in the catch without either.
		/// </summary>
		public void TimedVersionCheckProc()
		{
    
            try{
			    DateTime lastCheckDate = DateTime.Parse(_config.LastVersionCheckDate);
                int daysSinceLastCheck = (DateTime.Now - lastCheckDate).Days;
                if (daysSinceLastCheck < 7)         // only check if it's been at least 7 days
                    return;
				
                if (HasNewerVersion(true)==true)
                {
                    ShowNewerVersionMsg();
                }

                _config.LastVersionCheckDate = DateTime.Now.ToString();
                _config.SaveConfigToFile();
            }catch{}
		}

		#endregion // Public Methods

		#region Private Methods
		public static Version GetCurrentVersion()
		{
			return Assembly.GetExecutingAssembly().GetName().Version;
		}

		/// <summary>
		/// Each localized string replaces its default when found; the two version lines come from
		/// the last HasNewerVersion call.
		/// </summary>
		private static void ShowNewerVersionMsg()
		{
			string msg = "A newer version of " + Helper.GetProductName() + " is available, you should download it from http://www.updates.example.";
			try{msg = CF.Localization.ResourceManager.Instance.GetString("versionChecker_msgNewerVersion");}catch{}

			string yoursMsg = "Yours: v";
			try{yoursMsg = CF.Localization.ResourceManager.Instance.GetString("versionChecker_msgYours");}catch{}

			string currentMsg = "Current: v";
			try{currentMsg = CF.Localization.ResourceManager.Instance.GetString("versionChecker_msgCurrent");}catch{}

			msg += "\r\n" + yoursMsg + _clientVersionStr;
			msg += "\r\n" + currentMsg + _currentVersionStr;
			Helper.ErrorMsg(msg, Helper.GetProductName());
		}
		#endregion // Private Methods

    }
}
