using OpenNETCF.Runtime.InteropServices;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Win32;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace SmartRss {
}
