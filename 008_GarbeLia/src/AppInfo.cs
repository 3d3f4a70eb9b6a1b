using System.Diagnostics;

namespace GarbeLia
{
    /// <summary>
    /// The app whose graphics preset this tool switches, the apps that hold the preset open while
    /// they run, and the OpenGL version of this machine.
    /// </summary>
    internal sealed class AppInfo
    {
        public static string AppName { get { return @"Garbelia"; } }

        public static string GetOpenGLVersion() { return OpenGlVersionLibrary.OpenGlVersionLibrary.getGlVersion(); }

        public static bool IsApp2Runnning() { return IsRunning(@"GarbeLia_Main"); }

        public static bool IsApp3Runnning() { return IsRunning(@"StudyInGarbeLia_Main"); }

        private static bool IsRunning(string processName)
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
