using System;
using System.Windows.Forms;
using System.Reflection;
using CF.Localization;

namespace SmartRss
{
	/// <summary>
	/// Summary description for Program.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main()
		{
			// The localization resource manager must know this assembly before any localized form
			// is created.
			ResourceManager.Instance.CallingAssembly = Assembly.GetExecutingAssembly();
			
			Application.Run(new mainFrm());
		}
	}
}
