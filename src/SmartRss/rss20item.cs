/*
 * Holds one feed's entries in a list ordered newest first and merges downloaded entries into it.
 * Insert looks up an incoming entry by Guid and then either adds it, replaces the stored one or
 * keeps the stored one. The choice rests on whether the entry has a date and on how its date or
 * text compares with the stored entry's. FindInsertPos keeps date order on insertion, and Sort
 * with Rss20ItemComparer restores it. Replacement and RemoveRange delete the stored text files of
 * dropped entries under config.SubDataPath.
 */
using System;
using System.Collections;

namespace SmartRss
{
	public partial class Rss20Item
	{
		#region Fields/Properties
		private string _title		   = string.Empty;
		private string _link		   = string.Empty;
		private string _description	   = string.Empty;
		private string _author		   = string.Empty;
		private string _guid           = string.Empty;
		DateTime _pubDate;
		private string _desFileName    = string.Empty;
		Enclosure _enclosure;
        /// <summary>
        /// Starts true, so a parser must clear it whenever it sets PubDate, or Insert treats the
        /// entry as undated.
        /// </summary>
        private bool _noPubDate = true;
        private bool _isRead = false;
        /// <summary>
        /// Starts true, so every new entry counts as new until a caller clears it.
        /// </summary>
        private bool _newlyAdded = true;

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public string Author
        {
            get { return _author; }
            set { _author = value; }
        }
        /// <summary>
        /// Gives the EmailAddress DisplayName when the author parses as valid, and the raw author
        /// string otherwise.
        /// </summary>
        public string DisplayAuthor
        {
            get
            {
                EmailAddress ea = new EmailAddress(_author);
                if (ea.IsValid)
                    return ea.DisplayName;
                else
                    return _author;
            }
        }
        /// <summary>
        /// Entries without a guid fall back to their title, so two untitled, guid-less entries
        /// share the key "" and match each other in FindIndexByGuid.
        /// </summary>
        public string Guid
        {
            get
            {
                if (_guid == "")
                    return Title;
                else
                    return _guid;
            }
            set { _guid = value; }
        }
        public DateTime PubDate
        {
            get { return _pubDate; }
            set { _pubDate = value; }
        }
        public string DesFileName
        {
            get { return _desFileName; }
            set { _desFileName = value; }
        }
        public Enclosure Enclosure
        {
            get { return _enclosure; }
            set { _enclosure = value; }
        }
        public bool NoPubDate
        {
            get { return _noPubDate; }
            set { _noPubDate = value; }
        }
        public bool IsRead
        {
            get { return _isRead; }
            set { _isRead = value; }
        }
        public bool NewlyAdded
        {
            get { return _newlyAdded; }
            set { _newlyAdded = value; }
        }
		#endregion
	}

    public partial class Rss20ItemCollection
    {
        #region Fields/Properties
        private ArrayList _list;
        public ArrayList List
        {
            get { return _list; }
            set { _list = value; }
        }

        public void Clear()
        {
            List.Clear();
        }

        public Rss20ItemCollection()
        {
            List = new ArrayList();
        }

        public Rss20Item this[int index]
        {
            get { return (Rss20Item)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Always returns 1; Insert passes this on as its "changed" result.
        /// </summary>
        public int Add(Rss20Item value)
        {
            List.Add(value);
            return 1;
        }

        public int InsertAt(int pPos, Rss20Item pNewItem)
        {
            List.Insert(pPos,pNewItem);
            return 1;
        }
        #endregion

        #region Common Functions
        /// <summary>
        /// Returns 1 when the entry was added or replaced with new content, and 0 when the stored
        /// entry already held the same content.
        /// </summary>
        public int Insert(Rss20Item newItem, SmartRssConfig config)
        {
            // 1. Duplicated guid
            Rss20Item itemDuplicated = null;
            int gIndex = FindIndexByGuid(newItem.Guid);
            if (gIndex != -1)
                itemDuplicated = this[gIndex];

            if (newItem.NoPubDate) // Doesn't have a pubDate
            {
                if (gIndex == -1) // 1.1 No Duplicated guid
                {
                    InsertAt(0,newItem);
                    newItem.NewlyAdded = true;
                    return 1;
                }
                else // 1.2 Have Duplicated guid
                {
                    // An undated entry has no date to compare, so it always replaces the match and
                    // moves to the front.
                    List.RemoveAt(gIndex);
                    InsertAt(0, newItem);    // Reserve pubDate

                    // Compares against the stored text file of the old entry rather than its
                    // in-memory Description. That file then goes, as the new entry gets its own
                    // when the channel is saved.
                    string storedDescription = SmartRssFile.ReadFile(config.SubDataPath,itemDuplicated.DesFileName);
                    Helper.DeleteItemDescriptionFile(config.SubDataPath, itemDuplicated.DesFileName);
                    // 1.2.1 New content is not the same with current
                    if (newItem.Description != storedDescription)
                    {
                        newItem.NewlyAdded = true;
                        return 1;
                    }
                    else // 1.2.2 New content is the same with current
                    {
                        // The content is unchanged, so the read state carries over and the result
                        // reports no change.
                        newItem.IsRead = itemDuplicated.IsRead;
                        newItem.NewlyAdded = false;
                        return 0;
                    }
                }
            }
            else // newItem have pubDate
            {
                if (gIndex == -1) // 2.1 No Duplicated guid
                {
                    // Dated entries go where the date order is kept, so no re-sort is needed
                    // afterwards.
                    int index = FindInsertPos(newItem.PubDate);
                    newItem.NewlyAdded = true;
                    return InsertAt(index, newItem);
                }
                else // 2.2 Have Duplicated guid
                {
                    // 2.2.1 pubDate of new item is new than current
                    if (newItem.PubDate > itemDuplicated.PubDate)
                    {
                        // Deletes the old entry's text file before the entry itself is overwritten
                        // at the same index.
                        Helper.DeleteItemDescriptionFile(config.SubDataPath, this[gIndex].DesFileName);
                        newItem.NewlyAdded = true;
                        this[gIndex] = newItem;
                        return 1;
                    }
                    else
                        return 0;
                }
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Deletes each entry's text file before removing the range; the indexer throws if the
        /// range runs past Count.
        /// </summary>
        public void RemoveRange(int index, int count,SmartRssConfig config)
        {
            for (int i = index; i < index + count; i++)
            {
                Helper.DeleteItemDescriptionFile(config.SubDataPath, this[i].DesFileName);
                this[i] = null;
            }
            List.RemoveRange(index, count);
        }

        public int Count
        {
            get { return List.Count; }
        }

        /// <summary>
        /// Orders the list newest first, using titles to break ties between equal dates.
        /// </summary>
        public void Sort()
        {
            Rss20ItemComparer comp = new Rss20ItemComparer();
            List.Sort(comp);
        }

        /// <summary>
        /// A linear scan that returns the first match, or -1.
        /// </summary>
        public int FindIndexByGuid(string guid)
        {
            for (int i=0;i<List.Count;i++)
            {
                if (this[i].Guid == guid)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Scans from the oldest end and returns the slot after the last entry dated at or after
        /// pDate. With dates 10, 8, 5 and pDate 7, the scan stops at 8 (index 1) and returns 2.
        /// With pDate 8 the result is also 2, after the existing 8, and with pDate 11 it is 0.
        /// </summary>
        public int FindInsertPos(DateTime pDate)
        {
            for (int i=List.Count-1;i>=0;i--)
            {
                if (this[i].PubDate >= pDate)
                    return i+1;
            }
            return 0;
        }
        #endregion
    }

    public class Rss20ItemComparer : IComparer
    {
        #region IComparer Members

        /// <summary>
        /// A later PubDate sorts first. Equal dates fall back to string CompareTo on Title, and an
        /// object that is not an Rss20Item makes the cast throw.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            if (((Rss20Item)x).PubDate == ((Rss20Item)y).PubDate)
                return ((Rss20Item)x).Title.CompareTo(((Rss20Item)y).Title);
            else if (((Rss20Item)x).PubDate > ((Rss20Item)y).PubDate)
                return -1;
            else
                return 1;
        }

        #endregion
    }
}
