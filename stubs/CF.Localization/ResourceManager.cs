/*
 * Stand-in for the CF.Localization library's string table: GetString reads the key from the
 * "<assembly name>.Core.strings" resources of CallingAssembly and throws for a key it lacks, so
 * each caller keeps its English text. The program ships no such table.
 */
using System.Reflection;

namespace CF.Localization
{
	public class ResourceManager
	{
		private static ResourceManager _instance = new ResourceManager();
		private Assembly _callingAssembly;

		public static ResourceManager Instance
		{
			get { return _instance; }
		}

		public Assembly CallingAssembly
		{
			get { return _callingAssembly; }
			set { _callingAssembly = value; }
		}

		public string GetString(string key)
		{
			System.Resources.ResourceManager strings = new System.Resources.ResourceManager(
				_callingAssembly.GetName().Name + ".Core.strings", _callingAssembly);
			string text = strings.GetString(key);
			if (text == null)
				throw new System.Resources.MissingManifestResourceException(key);
			return text;
		}
	}
}
