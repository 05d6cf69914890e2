/*
 * Holds a disk's free bytes available, total bytes and total free bytes.
 */
using OpenNETCF.Win32;

namespace SmartRss {
	public struct DiskFreeSpace {
		public long FreeBytesAvailable;
		public long TotalBytes;
		public long TotalFreeBytes;
	}//DiskFreeSpace Struct

}
