using System;
using System.IO;

namespace GarbeLia
{
    /// <summary>
    /// The profile log (AppInfo.GetProfileInfoLog) under the app's local data folder.
    /// </summary>
    internal sealed class ProfileInfo
    {
        private static ProfileInfo _profileInfo;

        public static ProfileInfo GetProfileInfo() { return _profileInfo ?? (_profileInfo = new ProfileInfo()); }

        public string GetListFileName()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                AppInfo.GetDataDir(), AppInfo.GetProfileInfoLog());
        }

        /// <summary>
        /// The last write time of the profile log, or an empty string while it does not exist.
        /// </summary>
        public string GetModTime()
        {
            string path = GetListFileName();
            return File.Exists(path) ? File.GetLastWriteTime(path).ToString("yyyy/MM/dd HH:mm:ss") : string.Empty;
        }
    }
}
