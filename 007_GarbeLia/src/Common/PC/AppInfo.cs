using System;
using System.Diagnostics;

namespace GarbeLia.Common.PC
{
    /// <summary>
    /// Names of the main app that this tool cleans: its exe beside this one, its data folders
    /// under the roaming application data folder, and its running processes.
    /// </summary>
    internal sealed class AppInfo
    {
        public static String AppName { get { return @"Garbelia"; } }

        public static String AppExeName() { return @"GarbeLia_Main"; }

        public static String GetStudyInAppExeName() { return @"StudyInGarbeLia_Main"; }

        public static String GetPCAppVersionDefaultPath() { return @"GarbeLia"; }

        public static String GetMobileAppVersionDefaultPath() { return @"GarbeLia Mobile"; }

        public static Boolean isGarbeLia2Running() { return isRunning(AppExeName()); }

        public static Boolean isStudyInGarbeLia2Running() { return isRunning(GetStudyInAppExeName()); }

        private static Boolean isRunning(String processName)
        {
            Process[] processes = Process.GetProcessesByName(processName);
            foreach (Process process in processes)
            {
                process.Dispose();
            }
            return processes.Length > 0;
        }
    }
}
