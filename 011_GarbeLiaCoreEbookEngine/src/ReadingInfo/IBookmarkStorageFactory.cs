namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// ブックマーク保存用Factory
    /// </summary>
    public interface IBookmarkStorageFactory
    {
        /// <summary>
        /// ブックマーク保存処理
        /// </summary>
        /// <param name="id"> ブックマークのストレージ </param>
        /// <returns> ブックマークマネージャのデータ保存 </returns>
        IBookmarkStorage Get(string id);
    }
}
