/*
 * Builds a page image from one or more bitmaps loaded from files or streams. Create sets a layer
 * size, and while that size is positive the first append allocates a render target of that size.
 * Each appended image is then drawn onto the render target at its rectangle; without a layer only
 * the last loaded image is kept. Readers get the composed layer, or the last image when no layer
 * exists, either whole or cropped to its left or right half. Create must come before the first
 * append for composition to happen.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarbeLia.Core.Ebook.Engine.HyC.HBC;


namespace GarbeLia.Core.Ebook.Source.HBC
{
    class HBCImageSourceBuilder : IHBCImage
    {
        public HBCImageSourceBuilder()
            : base()
        {
        }

        protected int _layerWidth;
        protected int _layerHeight;
        protected RenderTargetBitmap _layer;
        protected BitmapImage _image;


        public System.Windows.Media.ImageSource GetImageSource()
        {
            return GetBitmapSource();
        }
        public System.Windows.Media.ImageSource GetLeftHalfImageSource()
        {
            BitmapSource source = GetBitmapSource();
            // Sizes in device-independent units are turned into pixels by DPI; 600 units at 144
            // DPI give 900 pixels, so the left half is 450 pixels wide.
            int width = (int)(source.Width * source.DpiX / 96);
            int height = (int)(source.Height * source.DpiY / 96);
            return new CroppedBitmap(source, new Int32Rect(0, 0, width / 2, height));
        }
        public System.Windows.Media.ImageSource GetRightHalfImageSource()
        {
            BitmapSource source = GetBitmapSource();
            int width = (int)(source.Width * source.DpiX / 96);
            // With an odd width the right half gets the extra column: 901 pixels give a left half
            // of 450 and a right half of 451 starting at x 450.
            int half = width / 2;
            int height = (int)(source.Height * source.DpiY / 96);
            return new CroppedBitmap(source, new Int32Rect(half, 0, width - half, height));
        }

        private BitmapSource GetBitmapSource()
        {
            // Returns null when neither a layer nor an image has been produced yet.
            return (_layer == null) ? _image : _layer;
        }

        public void Create(int width, int height)
        {
            _layerWidth = width;
            _layerHeight = height;
        }
        public void AppendFromFile(string filename)
        {
            LoadFromFile(filename);
            AppendImage();
        }
        public void AppendFromFile(string filename, int x, int y, int width, int height)
        {
            LoadFromFile(filename);
            AppendImage(x, y, width, height);
        }

        public void AppendFromStream(Stream stream)
        {
            // -1 for both sizes means decode at full size, since LoadFromStream applies only
            // positive values.
            LoadFromStream(stream, -1, -1);
            AppendImage();
        }
        public void AppendFromStream(Stream stream, int decodePixelWidth, int decodePixelHeight)
        {
            LoadFromStream(stream, decodePixelWidth, decodePixelHeight);
            AppendImage();
        }
        public void AppendFromStream(Stream stream, int x, int y, int width, int height)
        {
            LoadFromStream(stream, -1, -1);
            AppendImage(x, y, width, height);
        }

        protected virtual void LoadFromFile(string filename)
        {
            _image = new BitmapImage(new Uri(filename));
        }

        protected virtual void LoadFromStream(Stream stream, int decodePixelWidth, int decodePixelHeight)
        {
            _image = new BitmapImage();
            _image.BeginInit();
            // OnLoad decodes the whole stream during EndInit, so the stream can be closed
            // afterwards.
            _image.CacheOption = BitmapCacheOption.OnLoad;
            if (decodePixelWidth > 0) _image.DecodePixelWidth = decodePixelWidth;
            if (decodePixelHeight > 0) _image.DecodePixelHeight = decodePixelHeight;
            _image.StreamSource = stream;
            _image.EndInit();
        }

        protected void AppendImage()
        {
            // Draws the image at the origin at its own size in device-independent units.
            AppendImage(0, 0, _image.Width, _image.Height);
        }
        protected void AppendImage(double x, double y, double width, double height)
        {
            if (_image == null)
                return;

            // The layer takes its DPI from the first image appended, and later images are drawn
            // onto it without changing its DPI.
            if ((_layer == null) && (_layerWidth > 0) && (_layerHeight > 0))
            {
                _layer = new RenderTargetBitmap(_layerWidth, _layerHeight,
                    _image.DpiX, _image.DpiY, System.Windows.Media.PixelFormats.Pbgra32);
            }
            if (_layer != null)
            {
                DrawingVisual dv = new DrawingVisual();
                DrawingContext dc = dv.RenderOpen();

                dc.DrawImage(_image, new System.Windows.Rect(x, y, width, height));
                dc.Close();

                // Rendering adds to the existing layer content, so later images are drawn over
                // earlier ones.
                _layer.Render(dv);
            }
        }
    }
}
