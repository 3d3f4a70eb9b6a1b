using GarbeLia.Core.Ebook.Engine.Font;
using GarbeLia.Two.ViewModel;

namespace ValviZo
{
    /// <summary>
    /// The viewer's shared resources: the services and repositories of the view-model locator
    /// are set up at start; the font utilities of the system font manager and the IPC client
    /// channel are released at exit.
    /// </summary>
    internal static class ResourceManager2
    {
        public static void Initialize()
        {
            ViewModelLocator.EnsureInitialized();
        }

        public static void Release()
        {
            SystemFontManager fontManager = FontManagerProvider.Factory == null ? null : FontManagerProvider.Factory.Get() as SystemFontManager;
            if (fontManager != null)
            {
                fontManager.ReleaseCaches();
            }
            IpcClientConnection.ReleaseChannel();
        }
    }
}
