using OpenNETCF.Runtime.InteropServices;
using OpenNETCF.Win32;


namespace OpenNETCF.Win32 {
}
