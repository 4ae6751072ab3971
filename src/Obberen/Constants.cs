/*
 * Holds the fixed names, registry key paths and file locations that the rest of the application
 * reads. Every file path sits in a folder named after the application inside the user's documents
 * folder.
 */
using System;
using System.IO;

namespace Obberen {
    internal static class Constants {

        public const int SSM_NORMALIZE = 0x1150;

        public const string Name = "Obberen Research Software";
        public const string Extension = ".sshk";
        public const string ExtensionFilter = "Obberen Hotkey (.sshk)|*.sshk";

        public const string RegistrySubKey = @"Software\Obberen";
        /// <summary>
        /// Windows runs the entries under this per-user key at sign-in; StartupManager adds and
        /// removes the application's entry here.
        /// </summary>
        public const string RegistryStartupSubKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public static readonly string ConfigLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Constants.Name);
        public static readonly string ProfileLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Constants.Name, "Profiles");
        /// <summary>
        /// Static initializers run in the order written, so the paths that build on ProfileLocation
        /// or ConfigLocation find them already set; moving these lines above them would pass null
        /// to Path.Combine.
        /// </summary>
        public static readonly string DefaultProfileLocation = Path.Combine(ProfileLocation, "Default" + Extension);
        public static readonly string LogLocation = Path.Combine(ConfigLocation, "error.log");
        public static readonly string FileHistoryLocation = Path.Combine(ConfigLocation, "history");
        public static readonly string CustomSearchFile = Path.Combine(ConfigLocation, "custom.search");

        internal static class SocialMedia {
            public const string Twitter = "https://twitter.com/exampleaccount";
            public const string YouTube = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
            public const string Facebook = "https://www.facebook.com/exampleaccount";
        }
    }
}
