namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 注釈保存用Factory
    /// </summary>
    public interface IAnnotationStorageFactory
    {
        /// <summary>
        /// IAnnotationStorage実体の生成
        /// </summary>
        /// <param name="id"> ストレージID </param>
        /// <returns> 注釈保存用 </returns>
        IAnnotationStorage Get(string id);
    }
}
