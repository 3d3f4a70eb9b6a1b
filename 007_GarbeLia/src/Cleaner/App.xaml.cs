using System;
using System.Security.Principal;
using System.Windows;

namespace GarbeLia.Cleaner
{
    internal enum AppMode
    {
        Normal,

        DesignedSingle,
    }

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class App : Application
    {
        private static AppMode appMode;

        /// <summary>
        /// A first argument that names an AppMode, case ignored, chooses the mode; otherwise it
        /// stays Normal.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Length > 0)
                Enum.TryParse(e.Args[0], true, out appMode);
        }

        internal static AppMode getAppMode()
        {
            return appMode;
        }

        internal static Boolean isStartedWithAdmin()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
