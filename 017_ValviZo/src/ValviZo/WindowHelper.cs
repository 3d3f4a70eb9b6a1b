using GarbeLia.Two.ViewModel;

namespace ValviZo
{
    /// <summary>
    /// Opens the store's detail page of a title in the browser.
    /// </summary>
    internal static class WindowHelper
    {
        /// <param name="itemId">The title's item id in the store.</param>
        /// <param name="withNextTitle">True when the page is opened for the next title of a series.</param>
        public static void GoToStoreWithNextTitle(string itemId, bool withNextTitle)
        {
            BrowserLauncher.OpenInBrowser(ViewModelLocator.GetViewerRepository().GetStoreItemDetailUrl(itemId));
        }
    }
}
