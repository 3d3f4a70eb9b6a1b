namespace GarbeLia.Core.Ebook.Engine.BookInfo
{
    /// <summary>
    /// 書誌情報マネージャ生成用 Factory
    /// </summary>
    public interface IBookInfoManagerFactory
    {
        /// <summary>
        /// 書誌情報マネージャを返す
        /// </summary>
        /// <param name="id"> 書誌情報キー </param>
        /// <returns> 書誌情報マネージャ </returns>
        IBookInfoManager Get(string id);
    }
}
