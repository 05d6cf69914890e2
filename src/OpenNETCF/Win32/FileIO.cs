using OpenNETCF.Runtime.InteropServices;


namespace OpenNETCF.Win32 {
}
