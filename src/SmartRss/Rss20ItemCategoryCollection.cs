/*
 * Serializable, append-only list of category names from an item's category elements. Items returns
 * a new array copy each time, which is empty when no names were added.
 */
using System;
using System.Collections;

namespace SmartRss {
	/// <summary>
	/// Holds a collection of category names
	/// </summary>
	[Serializable]
	public class Rss20ItemCategoryCollection {
		ArrayList list;

		public Rss20ItemCategoryCollection() {
			list = new ArrayList();
		}

		public void Add(string item) {
			list.Add(item);
		}

		public string[] Items {
			get {
				string[] items = new string[this.list.Count];
				for (int i = 0; i < this.list.Count; i++) {
					items[i] = (string)this.list[i];
				}
				return items;
			}
		}
	}
}
