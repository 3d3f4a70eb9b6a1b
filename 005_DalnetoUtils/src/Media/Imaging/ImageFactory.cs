/*
 * Builds frozen WPF bitmaps from a file path, a stream or a URI, decoding the whole image during
 * EndInit so that no file or stream stays in use afterwards. The path overloads and the
 * single-argument stream overload all lead into the stream overload, using -1 for full size. Each
 * loader returns null, instead of throwing, for null or missing inputs and for the exceptions it
 * lists. GetImageSize reads only the dimensions, through System.Drawing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Media.Imaging;

using WMImageSource = System.Windows.Media.ImageSource;
using File = System.IO.File;

namespace Dalneto.Utils.Media.Imaging
{
    public class ImageFactory
    {
        /// <summary>
        /// 指定したローカル画像ファイルを変更不能な BitmapSource オブジェクトに変換して返します。
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <returns>変更不能な BitmapSource</returns>
        public static WMImageSource CreateUnlockedLocalImageSource(String filePath)
        {
            return CreateUnlockedLocalThumbnail(filePath, -1);
        }

        /// <summary>
        /// サムネイルを取得するバージョンです。
        /// </summary>
        /// <param name="filePath">ファイル名</param>
        /// <param name="decodePixelWidth">デコードされたイメージの幅 指定しない場合は -1</param>
        public static WMImageSource CreateUnlockedLocalThumbnail(String filePath, Int32 decodePixelWidth)
        {
            if(String.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                return null;
            }

            // The stream is closed as soon as the call returns, which is why the stream overload
            // must load everything immediately.
            using(var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return CreateUnlockedLocalThumbnail(fileStream, decodePixelWidth);
            }
        }

        public static WMImageSource CreateUnlockedLocalThumbnail(Stream stream)
        {
            return CreateUnlockedLocalThumbnail(stream, -1);
        }

        /// <param name="stream">ストリーム</param>
        /// <param name="decodePixelWidth">デコードされたイメージの幅 指定しない場合は -1</param>
        public static WMImageSource CreateUnlockedLocalThumbnail(Stream stream, Int32 decodePixelWidth)
        {
            if(stream == null) return null;

            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // Zero or negative widths keep the full size. A width of 200 decodes the image 200
                // pixels wide, with the height scaled to keep the aspect ratio, which saves memory
                // for thumbnails.
                if(0 < decodePixelWidth)
                {
                    bitmap.DecodePixelWidth = decodePixelWidth;
                }
                bitmap.StreamSource = stream;
                // OnLoad makes EndInit read and decode all the data now, rather than at first
                // render, after the caller may have closed the stream.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;    // これが効いていそうな感じがしないでもない。^^).  bitmap に StreamSource を来る前に呼ぶとストリームから データが来ないことがある。
                bitmap.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                bitmap.Freeze();
                return bitmap;
            }
            catch(ArgumentException) { }                          // ファイルが存在しない。パスが長すぎる等の場合（外した場合の フォームの初期化時に）
            catch(NotSupportedException) { }                      // ファイルが存在しない UriSource が設定されていない（外した場合の フォームの初期化時に）
            catch(IOException) { }
            catch(UnauthorizedAccessException) { }                // アクセスできない？
            catch(SecurityException) { }                          // ストリーム？SecurityError
            catch(InvalidOperationException) { }                  // Uri がストリームじゃないの？

            return null;

        }

        /// <param name="decodePixelWidth">デコードされたイメージの幅 指定しない場合は -1</param>
        public static WMImageSource CreateUnlockedLocalThumbnail(Uri uriSrc, Int32 decodePixelWidth)
        {
            if(uriSrc == null) return null;

            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                if(0 < decodePixelWidth)
                {
                    bitmap.DecodePixelWidth = decodePixelWidth;
                }
                // Same steps as the stream overload, except that the data is located by URI
                // instead of supplied.
                bitmap.UriSource = uriSrc;
                bitmap.CacheOption = BitmapCacheOption.OnLoad;    // これが効いていそうな感じがしないでもない。^^). bitmap に StreamSource を来る前に呼ぶとストリームから データが来ないことがある。
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
            catch(ArgumentException) { }                          // ファイルが存在しない。パスが長すぎる等の場合（外した場合の フォームの初期化時に）
            catch(NotSupportedException) { }                      // ファイルが存在しない UriSource が設定されていない（外した場合の フォームの初期化時に）
            catch(IOException) { }
            catch(UnauthorizedAccessException) { }                // アクセスできない？
            catch(SecurityException) { }                          // ストリーム？SecurityError
            catch(InvalidOperationException) { }                  // Uri がストリームじゃないの？

            return null;
        }

        /// <summary>
        /// 画像ファイルの幅と高さを取得します。
        /// </summary>
        public static void GetImageSize(string filePath, out int width, out int height)
        {
            width = 0;
            height = 0;
            // Both outputs are 0 for a blank or missing path. Errors that Image.FromStream raises
            // for non-image files are not caught here and reach the caller.
            if(string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath)) return;

            // ファイルを開く
            using(FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // Imageオブジェクトを生成
                using(Image image = Image.FromStream(fs))
                {
                    width = image.Width;
                    height = image.Height;
                }
            }
        }

    }
}
