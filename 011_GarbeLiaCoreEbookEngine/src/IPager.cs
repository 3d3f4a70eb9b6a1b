namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// ページ送り.
    /// </summary>
    public interface IPager
    {
        /// <summary>
        /// 先頭ページを返す.
        /// </summary>
        /// <returns>先頭ページ位置.</returns>
        IPageIndex FirstPage();

        /// <summary>
        /// 次ページがあるかどうか.
        /// </summary>
        /// <param name="currentIndex">現在ページ位置.</param>
        /// <returns>true:ある false:ない.</returns>
        bool HasNext(IPageIndex currentIndex);

        /// <summary>
        /// 次ページを返す.
        /// </summary>
        /// <param name="currentIndex">現在ページ位置.</param>
        /// <returns>次ページ位置.</returns>
        IPageIndex Next(IPageIndex currentIndex);

        /// <summary>
        /// 前ページがあるかどうか.
        /// </summary>
        /// <param name="currentIndex">現在ページ位置.</param>
        /// <returns>true:ある false:ない.</returns>
        bool HasPrev(IPageIndex currentIndex);

        /// <summary>
        /// 前ページを返す.
        /// </summary>
        /// <param name="currentIndex">現在ページ位置.</param>
        /// <returns>前ページ位置.</returns>
        IPageIndex Prev(IPageIndex currentIndex);

        /// <summary>
        /// ページ番号からページ位置を生成する.
        /// </summary>
        /// <param name="index">ページ番号.</param>
        /// <returns>ページ位置.</returns>
        IPageIndex CreatePageIndex(int index);

        /// <summary>
        /// ページ位置を文字位置に変換する.
        /// </summary>
        /// <param name="src">ページ位置.</param>
        /// <returns>文字位置.</returns>
        ICharacterIndex PageIndexToCharacterIndex(IPageIndex src);

        /// <summary>
        /// 文字位置をページ位置に変換する.
        /// </summary>
        /// <param name="src">文字位置.</param>
        /// <returns>ページ位置.</returns>
        IPageIndex CharacterIndexToPageIndex(ICharacterIndex src);
    }
}
