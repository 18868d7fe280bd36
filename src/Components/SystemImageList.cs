/*
 * Wraps the Windows shell's per-file icons for use in Windows Forms. GetFileIcon asks shell32's
 * SHGetFileInfo for an icon handle, copies it into a managed Icon and destroys the handle. The
 * static small and large getters call it with the file-type option on. CacheIcon uses them to fill
 * two public ImageLists keyed by file extension, so one entry serves every later file with that
 * extension. Both constructors create the image lists through InitImageLists, and Dispose releases
 * them together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;

namespace SYTAREX.UI.Components
{
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\Components\SystemImageList.toolbox.png")]
    public class SystemImageList : Component
    {
        /// <summary>
        /// Holds 32x32 icons. Each image is stored under the file extension, the same key CacheIcon
        /// uses for imlSmall, so a control can look up either list by extension.
        /// </summary>
        public ImageList imlLarge;
        /// <summary>
        /// Keeps the ImageList default image size. CacheIcon checks only this list for an existing
        /// key before adding to both lists.
        /// </summary>
        public ImageList imlSmall;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Win32 file attribute and SHGFI flag values for SHGetFileInfo. GetFileIcon combines only
        /// the directory, normal, icon, small-icon and use-file-attributes ones.
        /// </summary>
        private const int FILE_ATTRIBUTE_DIRECTORY = 16;
        private const int FILE_ATTRIBUTE_NORMAL = 128;
        private const int MAX_PATH = 260;
        private const int SHGFI_ADDOVERLAYS = 32;
        private const int SHGFI_ATTR_SPECIFIED = 131072;
        private const int SHGFI_ATTRIBUTES = 2048;
        private const int SHGFI_DISPLAYNAME = 512;
        private const int SHGFI_EXETYPE = 8192;
        private const int SHGFI_ICON = 256;
        private const int SHGFI_ICONLOCATION = 4096;
        private const int SHGFI_LARGEICON = 0;
        private const int SHGFI_LINKOVERLAY = 32768;
        private const int SHGFI_OPENICON = 2;
        private const int SHGFI_OVERLAYINDEX = 64;
        private const int SHGFI_PIDL = 8;
        private const int SHGFI_SELECTED = 65536;
        private const int SHGFI_SHELLICONSIZE = 4;
        private const int SHGFI_SMALLICON = 1;
        private const int SHGFI_SYSICONINDEX = 16384;
        private const int SHGFI_TYPENAME = 1024;
        private const int SHGFI_USEFILEATTRIBUTES = 16;
        private const int SW_SHOWNORMAL = 1;

        [DllImport("shell32.dll", EntryPoint = "ShellExecute", CharSet = CharSet.Auto)]
        private static extern IntPtr ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
        private static extern IntPtr SHGetFileInfo(string pszPath, int dwFileAttributes, out SHFILEINFO psfi, int cbFileInfo, int uFlags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Sequential layout and the fixed string sizes (260 and 80 characters) make Marshal.SizeOf
        /// give the structure size that SHGetFileInfo receives as cbFileInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public int dwAttributes;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        public SystemImageList()
        {
            InitializeComponent();
            InitImageLists();
        }

        /// <summary>
        /// Adding the component to a designer container makes the container dispose it along with
        /// its other components.
        /// </summary>
        public SystemImageList(IContainer container)
        {
            ///<summary>
            /// Required for Windows.Forms Class Composition Designer support
            ///</summary>

            container.Add(this);
            InitializeComponent();
            InitImageLists();
        }

        private void InitializeComponent()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            imlSmall.Dispose();
            imlLarge.Dispose();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitImageLists()
        {
            imlSmall = new ImageList();
            imlLarge = new ImageList();
            // Only the large list's size is set, so the small list keeps the 16x16 default. Both
            // lists use 32-bit color so the icons keep their alpha edges.
            imlLarge.ImageSize = new Size(32, 32);
            imlSmall.ColorDepth = ColorDepth.Depth32Bit;
            imlLarge.ColorDepth = ColorDepth.Depth32Bit;
        }

        public void CacheIcon(string FileName)
        {
            // FileInfo is used only for its Extension, e.g. "C:\docs\report.txt" gives ".txt".
            FileInfo fInfo = new FileInfo(FileName);

            // The first file seen with an extension decides the icon for every later file with
            // that extension, and those later calls make no shell call.
            if (imlSmall.Images.ContainsKey(fInfo.Extension)) return;

            imlSmall.Images.Add(fInfo.Extension, GetSmallIcon(FileName));
            imlLarge.Images.Add(fInfo.Extension, GetLargeIcon(FileName));
        }

        /// <summary>
        /// Always passes useFileType, so the icon comes from the name and an assumed attribute
        /// rather than from the item on disk.
        /// </summary>
        public static Icon GetSmallIcon(string fileName)
        {
            return GetFileIcon(fileName, true, true);
        }

        public static Icon GetLargeIcon(string fileName)
        {
            return GetFileIcon(fileName, false, true);
        }

        /// <summary>
        /// With useFileType, SHGFI_USEFILEATTRIBUTES makes the shell answer from the name and the
        /// given attributes alone, so the path need not exist; an existing directory gets the
        /// folder icon. Returns a copy of the shell's icon, whose handle is destroyed, or null when
        /// the call reports failure or throws.
        /// </summary>
        public static Icon GetFileIcon(string path, bool isSmallImage, bool useFileType)
        {
            // SHGFI_ICON asks for a handle in hIcon. Adding SHGFI_SMALLICON gives the small size,
            // and leaving it off gives the large size, since SHGFI_LARGEICON is 0.
            int infoFlags = SHGFI_ICON;
            if (isSmallImage)
            {
                infoFlags |= SHGFI_SMALLICON;
            }
            // Stays 0 without useFileType, and the shell then looks at the real item at path.
            int attributes = 0;
            if (useFileType)
            {
                infoFlags |= SHGFI_USEFILEATTRIBUTES;
                // The disk is checked only to choose which attribute to claim. An existing
                // directory gets the directory attribute; anything else, including a missing path,
                // is treated as a normal file.
                if (System.IO.Directory.Exists(path))
                {
                    attributes = FILE_ATTRIBUTE_DIRECTORY;
                }
                else
                {
                    attributes = FILE_ATTRIBUTE_NORMAL;
                }
            }

            try
            {
                SHFILEINFO fileInfo = new SHFILEINFO();
                // A zero return means the shell found nothing, and the method returns null without
                // touching hIcon.
                if (SHGetFileInfo(path, attributes, out fileInfo, Marshal.SizeOf(fileInfo), infoFlags).ToInt32() == 0) return null;

                // Icon.FromHandle does not own the shell's icon: the copy does not need it.
                Icon icon = (Icon)Icon.FromHandle(fileInfo.hIcon).Clone();
                // The clone no longer needs the handle, so the shell's icon is released here.
                // Without this call, every lookup would keep one icon handle alive.
                DestroyIcon(fileInfo.hIcon);
                return icon;
            }
            catch
            {
                // Any exception also turns into null, so callers of every getter must allow for a
                // null icon.
                return null;
            }
        }
    }
}
