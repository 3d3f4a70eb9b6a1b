using GarbeLia.Core.Ebook.Engine.ReadingInfo;

/// <summary>
/// ブックマークを扱うクラス
/// </summary>
internal sealed class BookmarkStorageFactory : IBookmarkStorageFactory
{
    /// <summary>
    /// インスタンスを生成する
    /// </summary>
    /// <param name="url">書籍のURL</param>
    /// <returns>インスタンス</returns>
    public IBookmarkStorage Get(string url)
    {
        // A new storage object is created on each call, and its book ID is resolved from the URL
        // at construction.
        return new BookmarkStorage(url);
    }
}
