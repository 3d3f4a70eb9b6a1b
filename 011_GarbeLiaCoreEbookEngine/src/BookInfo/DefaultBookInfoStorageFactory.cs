namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 外部ストレージ用の Factory
    /// デフォルトのストレージ実装を返す。
    /// </summary>
    public class DefaultBookInfoStorageFactory : IBookInfoStorageFactory
    {
        /// <summary>
        /// default用 storage を返す
        /// </summary>
        /// <param name="id"> 書誌情報キー </param>
        /// <returns> 最小 Storage 実装 </returns>
        public IBookInfoStorage Get(string id)
        {
            // A new storage instance is created on every call. Nothing is cached per id.
            return new DefaultBookInfoStorage(id);
        }
    }
}
