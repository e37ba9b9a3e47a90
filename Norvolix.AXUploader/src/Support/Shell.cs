using System;
using System.Collections.Generic;
using System.IO;

namespace Norvolix.Support
{
    /// <summary>
    /// The root item of the file browser.
    /// </summary>
    public interface IShellItem
    {
        string DisplayName { get; }
        /// <summary>
        /// The folder the item stands for, or null for a virtual item such as the desktop.
        /// </summary>
        string Path { get; }
        int MiniIconIndex { get; }
        /// <summary>
        /// The children of a virtual item; a folder item lists its folder instead.
        /// </summary>
        IList<IShellItem> Children { get; }
    }

    /// <summary>
    /// Shell items built on System.IO only.
    /// </summary>
    public class ShellItem : IShellItem
    {
        public ShellItem(string path, string displayName, int miniIconIndex)
        {
            Path = path;
            DisplayName = displayName;
            MiniIconIndex = miniIconIndex;
            Children = new List<IShellItem>();
        }

        public string DisplayName { get; private set; }
        public string Path { get; private set; }
        public int MiniIconIndex { get; private set; }
        public IList<IShellItem> Children { get; private set; }

        /// <summary>
        /// "Desktop", holding the user's home folder and the file-system roots.
        /// </summary>
        public static IShellItem DesktopItem()
        {
            ShellItem desktop = new ShellItem(null, "Desktop", 0);
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            if (!string.IsNullOrEmpty(home))
                desktop.Children.Add(new ShellItem(home, System.IO.Path.GetFileName(home.TrimEnd(System.IO.Path.DirectorySeparatorChar)), 0));

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.IsReady)
                        desktop.Children.Add(new ShellItem(drive.RootDirectory.FullName, drive.Name, 2));
                }
            }
            else
            {
                desktop.Children.Add(new ShellItem("/", "/", 2));
            }
            return desktop;
        }
    }

    /// <summary>
    /// Windows version tests, without P/Invoke.
    /// </summary>
    public static class XShellAPI
    {
        public static bool IsWinVista
        {
            get { return IsWindowsAtLeast(new Version(6, 0)); }
        }

        public static bool IsWinXP
        {
            get { return IsWindowsAtLeast(new Version(5, 1)); }
        }

        static bool IsWindowsAtLeast(Version version)
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version >= version;
        }
    }
}
