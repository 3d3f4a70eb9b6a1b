/*
 * Adds a lazily evaluated sequence to the nested view model that yields the bookmarks on the page
 * now shown, re-reading the list on each enumeration.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using Bookmark = GarbeLia.Core.Ebook.Engine.ReadingInfo.Bookmark;

namespace ValviZo
{
    /// <summary>
    /// GarbeLia ビューワSDK
    /// ViewerWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ViewerWindow : ChromeWindow
    {
        public partial class ViewerWindowViewModel : ViewModelBase
        {
            #region Bookmark company
            /// <summary>
            /// 現在のページの登録済しおり
            /// </summary>
            public IEnumerable<Bookmark> currentPageBookmarks
            {
                get
                {
                    // A null or empty list gives an empty sequence rather than an exception.
                    if (bookmarkList == null || bookmarkList.Count == 0)
                    {
                        yield break;
                    }

                    foreach (var v in bookmarkList)
                    {
                        // Only entries of Type 0 count, and PageIndex is compared with
                        // CurrentPageIndex plus one, so current index 4 matches PageIndex 5.
                        if (v.Type == 0
                            && CurrentPageIndex + 1 == v.PageIndex)
                        {
                            yield return v;
                        }
                    }
                }
            }
            #endregion
        }
    }
}
