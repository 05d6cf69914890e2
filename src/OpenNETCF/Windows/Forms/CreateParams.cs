/*
 * Holds the values that describe a native window before it is created: caption, window class name,
 * class and extended style bits, size, position and parent handle. Every property reads and writes
 * its backing field with no checks, so an unset instance reports null strings, zero numbers and
 * IntPtr.Zero for the parent.
 */
using System;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    public class CreateParams
    {
        private string caption;
        private string className;
        private int classStyle;
        private int exStyle;
        private int height;
        /// <summary>
        /// Handle of the owning window; the default IntPtr.Zero means no parent has been given.
        /// </summary>
        private IntPtr parent;
        private int width;
        private int x;
        private int y;

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public string ClassName
        {
            get { return className; }
            set { className = value; }
        }

        public int ClassStyle
        {
            get { return classStyle; }
            set { classStyle = value; }
        }

        public int ExStyle
        {
            get { return exStyle; }
            set { exStyle = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public IntPtr Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int X
        {
            get { return x; }
            set { x = value; }
        }

        public int Y
        {
            get { return y; }
            set { y = value; }
        }
    }
}
