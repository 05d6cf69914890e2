/*
 * Serializable, append-only list of Rss20Item objects with a typed read-only indexer. Items copies
 * the contents into a new array on each call, so changing that array leaves the collection
 * unchanged.
 */
using System;
using System.Collections;

namespace SmartRss {
	/// <summary>
	/// Holds a collection of Rss20Item items
	/// </summary>
	[Serializable]
	public class Rss20ItemCollection {
		ArrayList list;
		public Rss20ItemCollection() {
			list = new ArrayList();
		}

		public void Add(Rss20Item item) {
			list.Add(item);
		}

		public int Count {
			get {
				return list.Count;
			}
		}

		public Rss20Item this[int index] {
			get {
				return (Rss20Item)list[index];
			}
		}

		public Rss20Item[] Items {
			get {
				Rss20Item[] items = new Rss20Item[this.list.Count];
				for (int i = 0; i < this.list.Count; i++) {
					items[i] = (Rss20Item)this.list[i];
				}
				return items;
			}
		}
	}
}
