using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
    /// <summary>
    /// 注釈情報.
    /// </summary>
    public class AnnotationInfo
    {
        /// <summary>
        /// 注釈ごとのID.
        /// </summary>
        public int AnnotationId { get; set; }

        /// <summary>
        /// 注釈開始.
        /// </summary>
        public string StartIndex { get; set; }

        /// <summary>
        /// 注釈終了.
        /// </summary>
        public string EndIndex { get; set; }

        /// <summary>
        /// 文字列.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// メモ情報.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// ハイライト色.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// 注釈種別.
        /// </summary>
        public ANNOTATION_TYPE MarkType { get; set; }
    }
}
