using System.Windows.Forms;
using OpenNETCF.Win32;
using CF.Localization;

namespace SmartRss.PodCast {
}
