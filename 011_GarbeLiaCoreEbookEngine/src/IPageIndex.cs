using System;

namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// ページ位置
    /// </summary>
    public interface IPageIndex : IComparable<IPageIndex>
    {
        /// <summary>
        /// ページの先頭からのページ位置 [0,TatalPage-1) (見開きの場合は2ページで1つの扱い)
        /// </summary>
        int PageIndex { get; }

        /// <summary>
        /// IPageIndexのシリアライズ
        /// </summary>
        /// <returns>シリアライズしたデータ</returns>
        string Serialize();

        /// <summary>
        /// IPageIndexのデシリアライズ
        /// </summary>
        /// <param name="serializedData">シリアライズされた情報</param>
        void Deserialize(string serializedData);
    }
}
