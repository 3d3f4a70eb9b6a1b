/*
 * Holds one image state shared by the whole process and reached through GetInstance, since the
 * constructor is private. It hands out that state's image either whole or split into left and
 * right halves, and it prefers the layer over the single image when a layer is present. ImageSize
 * records a layer size on the shared instance.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace ViewerSDK.Core.Ebook.Engine.XMDF
{
    class XMDFImageSourceBuilder
    {
        private XMDFImageSourceBuilder()
        {
        }

        protected int _layerWidth;
        protected int _layerHeight;
        protected RenderTargetBitmap _layer;
        protected BitmapImage _image;

        // インスタンスの取得
        static XMDFImageSourceBuilder singleton
            = new XMDFImageSourceBuilder();

        /// <summary>
        /// Every caller receives the same instance, so its fields are shared across all users.
        /// </summary>
        public static XMDFImageSourceBuilder GetInstance()
        {
            return singleton;
        }

        public System.Windows.Media.ImageSource GetImageSource()
        {
            return GetBitmapSource();
        }
        public System.Windows.Media.ImageSource GetLeftHalfImageSource()
        {
            BitmapSource source = GetBitmapSource();
            int width = (int)(source.Width * source.DpiX / 96);
            int height = (int)(source.Height * source.DpiY / 96);
            return new CroppedBitmap(source, new Int32Rect(0, 0, width / 2, height));
        }
        public System.Windows.Media.ImageSource GetRightHalfImageSource()
        {
            BitmapSource source = GetBitmapSource();
            // Uses the same pixel arithmetic as the left half: an image 901 pixels wide gives a
            // right half of 451 pixels starting at 450.
            int width = (int)(source.Width * source.DpiX / 96);
            int half = width / 2;
            int height = (int)(source.Height * source.DpiY / 96);
            return new CroppedBitmap(source, new Int32Rect(half, 0, width - half, height));
        }

        private BitmapSource GetBitmapSource()
        {
            return (_layer == null) ? _image : _layer;
        }

        public void ImageSize(int width, int height)
        {
            _layerWidth = width;
            _layerHeight = height;
        }
    }
}
