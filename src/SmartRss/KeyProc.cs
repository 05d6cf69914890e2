namespace SmartRss
{
	/// <summary>
	/// Handles a key code forwarded by the key filter.
	/// </summary>
	public delegate void KeyProc(int key);
}
