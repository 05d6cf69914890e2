/*
 * Holds the application's settings as plain get/set properties with field defaults, and derives
 * every file location from one data folder. DataPath falls back to the folder of the running
 * assembly's first module. The data file name, the Data and Media subfolders and the full
 * data-file path are built from DataPath with backslashes. LoadConfigFromFile returns a fresh
 * instance carrying only these defaults.
 */
using System.Xml.Serialization;
using System.Reflection;
using System.IO;

namespace SmartRss
{
	/// <summary>
	/// Summary description for SmartRssConfig.
	/// </summary>
	public class SmartRssConfig
	{
		/// <summary>
		/// Null means use the default: DataPath then returns the assembly folder, and DataFileName
		/// returns "SmartRss.xml".
		/// </summary>
		private string _dataPath	= null;
		private string _dataFileName = null;
		/// <summary>
		/// Null until set; while null, LastImportPath returns the raw _dataPath field instead.
		/// </summary>
		private string _lastImportPath = null;
		#region members that cannot (or should not) be changed from the settings dialog
		// --> write value not special handling at configuration form
		protected bool _autoDownloadPoadcasts = false;
		protected bool _usePlayer = false;
		protected bool _useSchedule = false;
		protected bool _startApp = false;
		protected int _startAppTriggerHandle = 0;
		protected bool _preFetchImages = false;
		protected string _bloglinesUsername = null;
		protected string _bloglinesPwd = null;
		protected bool _forceVertical = true;
		protected bool _dpad = false;
		// <--
		#endregion

		private int _maxItemsPerChannel = 5;
		/// <summary>
		/// Default of 2 for MaxDownloadJob.
		/// </summary>
		private int _maxDownloadJob = 2;
		private string _lang = "en";
		private bool _wrapText = true;
		protected int _lowSpaceWarningLevel = 3;
		protected bool _resumeDownloadOnStartup = true;
		protected string _playerName = "";
		protected bool _sendAlert = true;
		protected string _lastVersionCheckDate = "1/1/1";
		protected bool _categoryView = true;
		protected int _scheduleHour = 1;
		protected int _scheduleMinute = 15;
		protected string _startAppTime = "2005/07/24 04:00:00 GMT";
		protected bool _showImages = true;
		/// <summary>
		/// DownloadList uses this as the point size of its form and list-view font.
		/// </summary>
		protected int _fontSize = 10;
		protected int _reTryCount = 10;
		protected int _reTryWait = 60;
		protected int _todayInterval = 15;
		/// <summary>
		/// When true, DownloadList attaches its context menu to the list view; when false, the list
		/// has none.
		/// </summary>
		protected bool _enableContextMenu = true;

		// where to store last visit item
		protected string _lastCategory = null;
		/// <summary>
		/// Together with _lastCategory, records the last visited position; both indexes start at 0.
		/// </summary>
		protected int _lastChannelIndex = 0;
		protected int _lastItemIndex = 0;

		public SmartRssConfig()
		{
		}

		#region property methods
		public int MaxItemsPerChannel
		{
			get{return _maxItemsPerChannel;}
			set{_maxItemsPerChannel = value;}
		}
		/// <summary>
		/// where to store SmartRss XML file.
		/// if path==null,file stored in application path
		/// </summary>
		public string DataPath
		{
			get
			{
				if(_dataPath == null)
				{
					// GetModules()[0] is the assembly's first module, FullyQualifiedName is its
					// file path, and GetDirectoryName strips the file name. Example: a module at
					// \App\SmartRss.exe gives \App.
					string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
					return path;
				}
				else
				{
					return _dataPath;
				}				
			}
			set{_dataPath=value;}
		}
		public string DataFileName
		{
			get
			{
				if(_dataFileName == null)
				{
					return "SmartRss.xml";
				}
				else
				{
					return _dataFileName;
				}				
			}
			set{_dataFileName=value;}
		}
		/// <summary>
		/// get full path contains file name
		/// </summary>
		public string DataFilePathAndName
		{
			// Example: with both fields null and the assembly in \App, this gives
			// \App\SmartRss.xml.
			get{return this.DataPath + "\\" + DataFileName;}
		}
		/// <summary>
		/// sub dir of DataPath to store data
		/// </summary>
		public string SubDataPath
		{
			// Built from DataPath, so \App\Data in the example above; SmartRssFile writes each
			// channel there as a .chn file plus a folder of the same name.
			get{return DataPath + "\\Data";}
		}

		/// <summary>
		/// last load/export file path
		/// </summary>
		public string LastImportPath
		{
			get{
				if(_lastImportPath == null)
				{
					// Uses the field rather than the DataPath property, so the result is null when
					// neither this path nor DataPath was ever set.
					return _dataPath;
				}
				else
				{
					return _lastImportPath;
				}
							
			}
			set{_lastImportPath = value;}
		}

		
		public int MaxDownloadJob
		{
			get{return _maxDownloadJob;}
			set{_maxDownloadJob = value;}
		}

		public string Lang
		{
			get{return _lang;}
			set{_lang = value;}
		}

		public bool WrapText
		{
			get{return _wrapText;}
			set{_wrapText = value;}
		}

		public int LowSpaceWarningLevel
		{
			get{return _lowSpaceWarningLevel;}
			set{_lowSpaceWarningLevel = value;}
		}

		public bool AutoDownloadPoadcasts
		{
			get{return _autoDownloadPoadcasts;}
			set{_autoDownloadPoadcasts = value;}
		}

		public bool ResumeDownloadOnStartup
		{
			get{return _resumeDownloadOnStartup;}
			set{_resumeDownloadOnStartup = value;}
		}

		public bool UsePlayer
		{
			get{return _usePlayer;}
			set{_usePlayer = value;}
		}

		public string PlayerName
		{
			get{return _playerName;}
			set{_playerName = value;}
		}

		public bool SendAlert
		{
			get{return _sendAlert;}
			set{_sendAlert = value;}
		}

		public string LastVersionCheckDate
		{
			get{return _lastVersionCheckDate;}
			set{_lastVersionCheckDate = value;}
		}

		public bool CategoryView{
			get{return _categoryView;}
			set{_categoryView = value;}
		}

		public bool UseSchedule{
			get{return _useSchedule;}
			set{_useSchedule = value;}
		}

		public int ScheduleHour{
			get{return _scheduleHour;}
			set{_scheduleHour = value;}
		}

		public int ScheduleMinute{
			get{return _scheduleMinute;}
			set{_scheduleMinute = value;}
		}

		public bool StartApp{
			get{return _startApp;}
			set{_startApp = value;}
		}

		public string StartAppTime{
			get{return _startAppTime;}
			set{_startAppTime = value;}
		}

		public int StartAppTriggerHandle{
			get{return _startAppTriggerHandle;}
			set{_startAppTriggerHandle = value;}
		}

		public bool ShowImages{
			get{return _showImages;}
			set{_showImages = value;}
		}

		public bool PreFetchImages{
			get{return _preFetchImages;}
			set{_preFetchImages = value;}
		}

		public string BloglinesUsername{
			get{return _bloglinesUsername;}
			set{_bloglinesUsername = value;}
		}

		public string BloglinesPwd{
			get{return _bloglinesPwd;}
			set{_bloglinesPwd = value;}
		}

		public int FontSize
		{
			get{return _fontSize;}
			set{_fontSize = value;}
		}

		public int ReTryCount
		{
			get{return _reTryCount;}
			set{_reTryCount = value;}
		}

		public int ReTryWait
		{
			get{return _reTryWait;}
			set{_reTryWait = value;}
		}

		public int TodayInterval
		{
			get{return _todayInterval;}
			set{_todayInterval = value;}
		}

		public bool ForceVertical
		{
			get{return _forceVertical;}
			set{_forceVertical = value;}
		}

		public bool Dpad
		{
			get{return _dpad;}
			set{_dpad = value;}
		}

		public bool EnableContextMenu
		{
			get{return _enableContextMenu;}
			set{_enableContextMenu = value;}
		}

		public string LastCategory
		{
			get{return _lastCategory;}
			set{_lastCategory = value;}
		}

		public int LastChannelIndex
		{
			get{return _lastChannelIndex;}
			set{_lastChannelIndex = value;}
		}

		public int LastItemIndex
		{
			get{return _lastItemIndex;}
			set{_lastItemIndex = value;}
		}

		public string PodcastDataPath
		{
			// A sibling of the Data folder, for example \App\Media.
			get{return this.DataPath + "\\Media";}
		}

		#endregion

		// don't call
		public void SaveConfigToFile()
		{
		}
		public static SmartRssConfig LoadConfigFromFile()
		{
			string configFile = 
				Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + 
				"\\SmartRssConfig.xml";
			// The returned instance comes only from the parameterless constructor, so every
			// property holds the field default shown above.
			SmartRssConfig conf = new SmartRssConfig();
			return conf;
		}
	}
}
