/*
 * Fills resource texts about the running apps and the cleaning step and hands each to the static
 * StressNotify delegate; with no delegate set, the message is dropped. The StudyIn notice is
 * filled with that app's exe name, while the other uses AppName.
 */
using System;
using GarbeLia.Common.PC;

namespace GarbeLia.Models
{
    /// <summary>
    /// Tells whoever is set in StressNotify what happens to the running apps during a clean.
    /// </summary>
    internal sealed class App_AfterInitialization_App_Processor
    {
        public delegate void StressNotifyAction(String message);

        public static StressNotifyAction StressNotify;

        public void AlertGarbeLia2Runinng()
        {
            Notify(String.Format(GarbeLia.Properties.Resources.InitAppNoteAboutCloseRunnningApp, AppInfo.AppName));
        }

        public void AlertStudyInGarbeLia2Running()
        {
            Notify(String.Format(GarbeLia.Properties.Resources.InitAppNoteAboutCloseRunnningApp, AppInfo.GetStudyInAppExeName()));
        }

        public void AddAppAfterClean()
        {
            Notify(GarbeLia.Properties.Resources.NowCleaning);
        }

        private static void Notify(String message)
        {
            // The delegate is copied first so that another thread clearing StressNotify between
            // the check and the call cannot cause a null call.
            StressNotifyAction notify = StressNotify;
            if (notify != null)
                notify(message);
        }
    }
}
