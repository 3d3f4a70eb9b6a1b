/*
 * Gives every engine the same thumbnail format; each call returns a new PNG encoder.
 */
using System.Windows.Media.Imaging;

namespace GarbeLia.Core.Ebook.Engine
{
    // 各エンジン共通設定
    class CommonEngineSetting
    {
        public static BitmapEncoder CreateThumbnailEncoder()
        {
            return new PngBitmapEncoder();
        }
    }
}
