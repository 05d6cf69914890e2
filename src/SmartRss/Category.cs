/*
 * Holds a named feed category with three counts that callers set; nothing here computes them or
 * checks them against each other.
 */
namespace SmartRss
{
	/// <summary>
	/// class representing a category of feeds.
	/// </summary>
    public class Category 
    {
        #region Class Members
        /// <summary>
        /// Taken as given from the constructor, so it can be null or empty.
        /// </summary>
        protected string _categoryName;
        protected int _channelCount;
        protected int _totalItemCount;
        protected int _newItemCount;
        #endregion

        #region Class Properties
        /// <summary>
        /// the category's name.
        /// </summary>
        public string CategoryName
        {
            get { return _categoryName;}
            set { _categoryName = value;}
        }

        /// <summary>
        /// number of channels.
        /// </summary>
        public int ChannelCount
        {
            get {return _channelCount;}
            // The setters accept any value, negatives included.
            set {_channelCount = value;}
        }


        /// <summary>
        /// total number of items
        /// </summary>
        public int TotalItemCount
        {
            get {return _totalItemCount;}
            set {_totalItemCount = value;}
        }

        /// <summary>
        /// number of new items
        /// </summary>
        public int NewItemCount
        {
            // Nothing keeps this at or below TotalItemCount.
            get {return _newItemCount;}
            set {_newItemCount = value;}
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Only the name is set; all three counts start at zero until a caller assigns them.
        /// </summary>
        public Category(string pCatName)
        {
            _categoryName = pCatName;
        }
        #endregion
    }
}
