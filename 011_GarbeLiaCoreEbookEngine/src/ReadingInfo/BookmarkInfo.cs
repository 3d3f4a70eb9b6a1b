using System;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// ブックマーク情報.
    /// </summary>
    public class BookmarkInfo
    {
        /// <summary>
        /// ブックマークID.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// ラベル.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// ページIndex.
        /// </summary>
        public string PageIndex { get; set; }

        /// <summary>
        /// キャラクターIndex.
        /// </summary>
        public string CharacterIndex { get; set; }

        /// <summary>
        /// 読み上げ位置.
        /// </summary>
        public string BroadcastIndex { get; set; }

        /// <summary>
        /// 作成日時.
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 削除.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// しおり色.
        /// </summary>
        public Color Color { get; set; }
    }
}
