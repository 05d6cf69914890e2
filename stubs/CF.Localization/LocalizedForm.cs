/*
 * Stand-in for the CF.Localization library, which is not to be had here: a Form that keeps each
 * menu item registered with AddMenuToDictionary under its resource key and, in UpdateResources,
 * gives it the text ResourceManager finds for that key. A key the manager lacks leaves the
 * menu's English text as it is.
 */
using System.Collections;
using System.Windows.Forms;

namespace CF.Localization
{
	public class LocalizedForm : Form
	{
		private Hashtable _menus = new Hashtable();

		protected virtual void AddMenusToDictionary()
		{
		}

		protected void AddMenuToDictionary(MenuItem menuItem, string key)
		{
			_menus[menuItem] = key;
		}

		protected void UpdateResources()
		{
			foreach (DictionaryEntry entry in _menus)
			{
				try
				{
					((MenuItem)entry.Key).Text = ResourceManager.Instance.GetString((string)entry.Value);
				}
				catch
				{
				}
			}
		}
	}
}
