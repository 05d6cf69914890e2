using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Drawing;

namespace MilaRa.Drawing
{
    /// <summary>
    /// The class for the advanced properties of an icon resource. ---> only for Between6 and Mobile-PocketPC
    /// </summary>
    public class IconEx
    {
        private const int DEFAULT_PALETTE = 15;
        private const uint SHGFI_ICON = 0X100;
        private const uint SHGFI_SMALLICON = 0X1;
        
        #region API-Methods

        #region Window
        [DllImport("coredll", SetLastError = true)]
        private extern static IntPtr GetDC(
            IntPtr hWnd            //handle to window whose memory-pixel image to get
            );
        [DllImport("coredll.dll", SetLastError = true)]
        private extern static IntPtr SelectObject(
            IntPtr hdc,        // handle to DC
            IntPtr hgdiobj     // handle to GDI object
            );
        [DllImport("coredll")]
        private extern static IntPtr ExtractIconEx(
            string lpszFile,            //name of executable file
            int nIconIndex,             //index of first icon to retrieve
            out IntPtr phiconLarge,     //PHICON
            out IntPtr phiconSmall,     //PHICON
            uint nIcons                 //number of icons to extract
            );
        [DllImport("coredll")]
        private extern static bool DestroyIcon(
            IntPtr hIcon                //handle to icon to destroy
            );
       
        [DllImport("coredll")]
        private extern static bool DeleteObject(
            IntPtr hGdiObj
            );
        [DllImport("coredll")]
        private extern static bool DeleteDC(
            IntPtr hDC
            );
        [DllImport("coredll")]
        private extern static bool ReleaseDC(
            IntPtr hWnd,
            IntPtr hDC
            );
        [DllImport("coredll")]
        private extern static int GetObject(
            IntPtr hObj,
            int cb,
            BITMAP bi
            );
        [DllImport("coredll")]
        private extern static bool DrawIconEx(
            IntPtr hdc,                       // handle to device context
            int xLeft,                        // x-coordinate of upper left corner
            int yTop,                         // y-coordinate of upper left corner
            IntPtr hIcon,                     // handle to icon to draw
            int cxWidth,                      // width of the icon
            int cyWidth,                      // height of the icon
            uint istepIfAniCur,               // index of frame in animated cursor
            int hbrFlickerFreeDraw,           // handle to background brush
            DI_Flags diFlags                  // icon-drawing flags
            );
        [DllImport("coredll")]
        private extern static IntPtr CreateDIBSection(
            IntPtr hdc,                 // handle to device context
            BITMAPINFOHEADER pbmi,      // pointer to structure containing bitmap size, format, and color data
            uint iUsage,                // color data type indicator: RGB values or palette indices
            out IntPtr ppvBits,         // pointer to variable to receive a pointer to the bitmap's bit values
            IntPtr hSection,            // optional handle to a file-mapping object
            uint dwOffset               // offset to the bitmap bit values within the file-mapping object
            );
        [DllImport("coredll")]
        private extern static IntPtr GetStockObject(
            int fnObject    // stock object type
            );
        [DllImport("coredll")]
        private extern static IntPtr CreateCompatibleBitmap(
            IntPtr hdc, // handle to a device context
            int nWidth, // width of bitmap, in pixels
            int nHeight // height of bitmap, in pixels
            );
        [DllImport("coredll")]
        private extern static IntPtr CreateCompatibleDC(
            IntPtr hdc // handle to an existing device context
            );
        [DllImport("coredll")]
        private extern static uint GetPaletteEntries(
            IntPtr hpal,        // handle to logical palette
            uint iStartIndex,   // first entry to be retrieved
            uint nEntries,      // number of entries to be retrieved
            int[] lppe          // address of array that receives entries
            );
        [DllImport("coredll")]
        private extern static uint GetSystemPaletteEntries(
           IntPtr hdc,          // handle to a device context
           uint iStartIndex,    // first entry to be retrieved
           uint nEntries,       // number of entries to be retrieved
           int[] lppe           // address of array that receives entries
           );
        #endregion

        #region FileInfo
        [DllImport("coredll")]
        private extern static uint SHGetFileInfo(
            string pszPath,         //pathname or filename
            uint dwFileAttributes,  //file attributes
            byte[] psfi,            //file info receives info about the file
            uint cbFileInfo,        //size of old file info structure
            uint uFlags             //flags that specify the file info
            );
        #endregion
        #endregion API-Methods

        public Icon GetAssociatedIcon(string fullPathName)
        {
            IntPtr hIcon = IntPtr.Zero;
            try
            {
                // A fixed-size buffer stands in for the native file info structure; its length is
                // passed as the structure size.
                byte[] fileInfo = new byte[692];
                SHGetFileInfo(fullPathName, 0, fileInfo, (uint)fileInfo.Length, SHGFI_ICON | SHGFI_SMALLICON);
                
                // The first field of the info buffer holds the icon handle, read as 32 bits, which
                // fits the handle size on this platform.
                hIcon = new IntPtr(BitConverter.ToInt32(fileInfo, 0));

                // Any failure while turning the handle into an Icon falls through to the bundled
                // folder icon below.
                Icon icon = new Icon(new MemoryStream(GetIcon(hIcon, false)));
                DestroyIcon(hIcon);
                return icon;
            }
            catch
            {
                // A handle the shell handed out is released on this path too.
                if (hIcon != IntPtr.Zero)
                    DestroyIcon(hIcon);
                string resourcePath = SmartRss.Helper.GetImageResourcePath("folderfile.ico");
                return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourcePath));
            }
            
        }
        
        private class ICONDIR1
        {
            short idReserved;
            short idType;
            short idCount;
            byte bWidth;
            byte bHeight;
            byte bColorCount;
            byte bReserved;
            short wPlanes;
            short wBitCount;
            uint dwBytesInRes;
            uint dwImageOffset;
        }
        private struct ICONINFO
        {
            public uint fIcon;
            public uint xHotspot;
            public uint yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }
        private class BITMAP
        {
            public int bmType;
            public int bmWidth;
            public int bmHeight;
            public int bmWidthBytes;
            public short bmPlanes;
            public short bmBitsPixel;
            private IntPtr bmBits;
        }
        private class BITMAPINFOHEADER
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public uint biPlanesAndBitcount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }
        public enum DI_Flags
        {
            DI_MASK = 0x0001,
            DI_IMAGE = 0x0002,
            DI_NORMAL = 0x0003,
        }

        public byte[] GetIcon(IntPtr hIcon, bool bLarge)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            IntPtr hDC;                                         //handle to device context of the screen
            int nWidth, nHeight;                                
            BITMAPINFOHEADER bmpInfo = new BITMAPINFOHEADER();  //BITMAP Info CHEADER
            IntPtr hBitmap, hMemBitmap, hMaskBitmap;            //handle to bitmap
            IntPtr hOldBitmap;                                  
            IntPtr hMemDC;                                      //handle to memory device-context (DC)

            hDC = GetDC(IntPtr.Zero);
            hMemDC = IntPtr.Zero;
            try
            {

            // Only 16x16 and 32x32 icons are produced; the directory entry stores these sizes as
            // single bytes.
            nWidth = bLarge ? 32 : 16;
            nHeight = bLarge ? 32 : 16;
            
            bmpInfo.biCompression = 0;
            bmpInfo.biHeight = nHeight;
            bmpInfo.biWidth = nWidth;
            bmpInfo.biSize = (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER));
            // Planes sit in the low 16 bits and bit count in the high 16 bits, so one uint covers
            // both WORD fields of the native header: 1 plane, 8 bits per pixel.
            bmpInfo.biPlanesAndBitcount = 1 | ((uint)8 << 16);
            // Each row is padded to a 4-byte boundary: for 8 bits per pixel a 16-wide row is
            // ((128+31)&~31)>>3 = 16 bytes, so 16 rows give 256 bytes; 32x32 gives 32*32 = 1024.
            bmpInfo.biSizeImage = (uint)(((((nWidth * 8) + 31) & ~31) >> 3) * (nHeight));
            bmpInfo.biXPelsPerMeter = 2834;
            bmpInfo.biYPelsPerMeter = 2834;
            // Usage 1 builds the colour bitmap against palette indices; hMemBitmap receives a
            // pointer to its pixels, which is read later with Marshal.Copy.
            hBitmap = CreateDIBSection(hDC, bmpInfo, 1, out hMemBitmap, IntPtr.Zero, 0);

            hMemDC = CreateCompatibleDC(hDC);
            hOldBitmap = SelectObject(hMemDC, hBitmap);

            // Width and height 0 draw at the icon's own size; DI_IMAGE draws only the colour part,
            // so the mask is drawn in its own pass below.
            DrawIconEx(hMemDC, 0, 0, hIcon, 0, 0, 0, 0, DI_Flags.DI_IMAGE);
            // The old bitmap is reselected before the pixels are read and before the section is
            // freed, since a bitmap still selected into a DC cannot be deleted.
            SelectObject(hMemDC, hOldBitmap);
            bw.Write((short)0); //reserved
            bw.Write((short)1); //type
            bw.Write((short)1); //count
            bw.Write((byte)nWidth);
            bw.Write((byte)nHeight);
            bw.Write((byte)0);  //color count
            bw.Write((byte)0);  // REVERVED
            bw.Write((ushort)1);    //planes
            bw.Write((ushort)8);    //bits
            int basePos = (int)ms.Position;
            int resourceLength = Marshal.SizeOf(typeof(BITMAPINFOHEADER));
            // Placeholder for the resource byte count; its stream position is kept in basePos and
            // it is rewritten at the end once resourceLength holds the header, palette, colour and
            // mask sizes.
            bw.Write(0);   //bytes in resource----will be right again later of course...
            // The image data starts right after this offset field and the byte-count field, 8
            // bytes past basePos, which is also the end of the 22-byte icon directory.
            bw.Write(basePos + 8);   //offset
            //construct palette                                                                     --------->PALETTE
            int[] iPalette = new int[256];
            IntPtr hPalette = GetStockObject(DEFAULT_PALETTE);
            uint colors = GetPaletteEntries(hPalette, 0, 256, iPalette);
            // Each palette entry takes 4 bytes (blue, green, red, reserved), so the total size
            // grows by colors * 4.
            resourceLength += (int)colors * 4;

            bw.Write(bmpInfo.biSize);
            bw.Write(bmpInfo.biWidth);
            // The header inside an icon resource gives twice the image height, because the colour
            // bitmap and the AND mask are stored one after the other.
            bw.Write(bmpInfo.biHeight * 2);
            bw.Write(bmpInfo.biPlanesAndBitcount);
            bw.Write(bmpInfo.biCompression);
            bw.Write(bmpInfo.biSizeImage);
            bw.Write(bmpInfo.biXPelsPerMeter);
            bw.Write(bmpInfo.biYPelsPerMeter);
            // biClrUsed is written as the number of entries actually read, so readers take the
            // palette length from here.
            bw.Write(colors);
            bw.Write(0);


            // The palette ints are unpacked with red in bits 16-23 and blue in the low byte, and
            // written as blue, green, red, 0.
            for (int i = 0; i < colors; i++)
            {
                bw.Write((byte)(iPalette[i] >> 16));
                bw.Write((byte)(iPalette[i] >> 8));
                bw.Write((byte)(iPalette[i]));
                bw.Write((byte)0);
            }
            byte[] bits = new byte[(int)bmpInfo.biSizeImage];
            Marshal.Copy(hMemBitmap, bits, 0, (int)bmpInfo.biSizeImage);
            bw.Write(bits, 0, (int)bmpInfo.biSizeImage);
            resourceLength += (int)bmpInfo.biSizeImage;
            // The mask is 1 bit per pixel: a 16-wide row is ((16+31)&~31)>>3 = 4 bytes, so a 16x16
            // mask is 64 bytes.
            bmpInfo.biPlanesAndBitcount = 1 | ((uint)1 << 16);
            bmpInfo.biSizeImage = (uint)(((((nWidth) + 31) & ~31) >> 3) * nHeight);
            // This reuses hMemBitmap, so the colour pixels must already have been copied out
            // before this call.
            hMaskBitmap = CreateDIBSection(hDC, bmpInfo, 0, out hMemBitmap, IntPtr.Zero, 0);
            hOldBitmap = SelectObject(hMemDC, hMaskBitmap);
            DrawIconEx(hMemDC, 0, 0, hIcon, 0, 0, 0, 0, DI_Flags.DI_MASK);
            SelectObject(hMemDC, hOldBitmap);  
            bits = new byte[(int)bmpInfo.biSizeImage];
            Marshal.Copy(hMemBitmap, bits, 0, (int)bmpInfo.biSizeImage);
            bw.Write(bits, 0, (int)bmpInfo.biSizeImage);
            resourceLength += (int)bmpInfo.biSizeImage;

            // Goes back to the placeholder and overwrites it with the real resource length; the
            // stream is not moved forward again, as nothing else is written.
            bw.BaseStream.Position = basePos;
            bw.Write(resourceLength);
            DeleteObject(hBitmap);
            DeleteObject(hMaskBitmap);

            return ms.ToArray();
            }
            finally
            {
                // Both device contexts are released even when a step above throws.
                if (hMemDC != IntPtr.Zero)
                    DeleteDC(hMemDC);
                ReleaseDC(IntPtr.Zero, hDC);
            }
        }
    }
}
