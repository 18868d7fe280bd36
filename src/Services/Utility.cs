using System.IO;

namespace SYTAREX.Services
{
    public static class Utility
    {
        /// <summary>
        /// The path of FileName in the temp folder, or in its subfolder Folder, which is created when
        /// missing.
        /// </summary>
        public static string FormatTempFileName(string FileName, string Folder = "")
        {
            string path = Path.Combine(Path.GetTempPath(), Folder);
            Directory.CreateDirectory(path);
            return Path.Combine(path, FileName);
        }
    }
}
