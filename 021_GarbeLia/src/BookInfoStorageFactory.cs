/*
 * Gives a new BookInfoStorage for every path asked for; nothing is cached.
 */
using GarbeLia.Core.Ebook.Engine.BookInfo;

/// <summary>
/// 本情報ストレージ生成
/// </summary>
sealed class BookInfoStorageFactory : IBookInfoStorageFactory
{
    public IBookInfoStorage Get(string path)
    {
        return new BookInfoStorage(path);
    }
}
