/*
 * Application startup for the viewer. When LicenseChecker reports a Japanese culture, the current
 * thread's culture and UI culture are set to ja-JP before base startup. It then starts the IPC
 * book host and resolves the IPC repository. Unless base startup has marked the app as closing, it
 * registers the remoting server channel and opens BorderWindow.
 */
using System.Globalization;
using System.Threading;
using System.Windows;
using GarbeLia;
using GarbeLia.Two.Business;
using GarbeLia.Two.ViewModel;

namespace ValviZo
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class App : ViewerApp
    {
        //他の場所と違って、ボタン名などは外部ソースからのローカールイズが出来ないので、直接言語によるソースの使い分けをする

        #region App.OnStartup/OnExit

        protected override void OnStartup(StartupEventArgs e)
        {
            if (LicenseChecker.IsJapaneseCulture())
            {
                CultureInfo jc = new CultureInfo("ja-JP");
                CultureInfo join = new CultureInfo("ja-JP");
                // Only the current thread's cultures change; other threads keep their own.
                Thread.CurrentThread.CurrentCulture = jc;
                Thread.CurrentThread.CurrentUICulture = join;
            }
            base.OnStartup(e);

            IpcBookRepository.StartHost();
            // The result is discarded. The call makes SimpleIoc build and keep the IPC repository
            // now, and on first use it also runs ViewModelLocator's static registration.
            ViewModelLocator.GetIpcRepository();

            // IsClosing comes from ViewerApp. When it is set, the channel registration and the
            // window are both skipped.
            if (IsClosing)
            {
                return;
            }

            // The book guide of this viewer is served to other viewers over IPC.
            RemotingChannelSetup.RegisterServerChannel();
            BorderWindow.Open();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }
        #endregion
    }
}
