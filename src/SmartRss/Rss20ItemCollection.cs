/*
 * Items copies the contents of the list into a new array on each call, so changing that array
 * leaves the collection unchanged.
 */
using System;
using System.Collections;

namespace SmartRss {
	/// <summary>
	/// Holds a collection of Rss20Item items
	/// </summary>
	[Serializable]
	public partial class Rss20ItemCollection {
		public Rss20Item[] Items {
			get {
				Rss20Item[] items = new Rss20Item[List.Count];
				for (int i = 0; i < List.Count; i++) {
					items[i] = (Rss20Item)List[i];
				}
				return items;
			}
		}
	}
}
