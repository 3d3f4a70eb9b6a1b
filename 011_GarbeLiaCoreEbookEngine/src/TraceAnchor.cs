using System.Windows;
using System.Windows.Media.Imaging;

namespace GarbeLia.Core.Ebook.Engine
{
    /// <summary>
    /// トレース座標情報.
    /// </summary>
    public class TraceAnchor
    {
        /// <summary>
        /// 画像.
        /// </summary>
        public BitmapSource Image { get; set; }

        /// <summary>
        /// トレース座標情報.
        /// </summary>
        public Point[] Points { get; set; }

        /// <summary>
        /// トレース方向.
        /// </summary>
        public FlowDirection Flow { get; set; }
    }
}
