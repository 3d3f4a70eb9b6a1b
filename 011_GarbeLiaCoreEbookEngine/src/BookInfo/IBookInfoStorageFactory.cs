namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 書誌情報の外部ストレージ生成用 Factory
    /// </summary>
    public interface IBookInfoStorageFactory
    {
        /// <summary>
        /// 外部ストレージを返す
        /// </summary>
        /// <param name="id"> 書誌情報キー </param>
        /// <returns> 外部ストレージ </returns>
        IBookInfoStorage Get(string id);
    }
}
