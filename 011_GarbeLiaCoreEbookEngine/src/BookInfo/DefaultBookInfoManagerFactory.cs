namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// デフォルトの書誌情報マネージャ用 Factory
    /// </summary>
    public class DefaultBookInfoManagerFactory : IBookInfoManagerFactory
    {
        /// <summary>
        /// デフォルトのマネージャ
        /// </summary>
        /// <param name="id"> 書誌情報キー </param>
        /// <returns> デフォルトのマネージャ </returns>
        public IBookInfoManager Get(string id)
        {
            // A new manager is created on every call.
            return new DefaultBookInfoManager(id);
        }
    }
}
