using System;
using System.Diagnostics;

namespace DSK_CON
{
    public class DskShell
    {
        /// <summary>
        /// Opens the file with the program the desktop associates with it: xdg-open on Unix, the
        /// shell association elsewhere.
        /// </summary>
        public static void ExecuteFile(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start(new ProcessStartInfo("xdg-open", "\"" + path + "\"") { UseShellExecute = false });
            else
                Process.Start(path);
        }
    }
}
