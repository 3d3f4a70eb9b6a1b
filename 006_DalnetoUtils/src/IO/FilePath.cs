/*
 * Pairs a path with a volume identifier, so the path can be re-rooted onto whatever drive letter
 * that volume has now. If no DeviceId is given, it is looked up from RawPath through
 * PathTranslator on first read. Path is translated once and then cached; setting RawPath or
 * DeviceId drops the cached Path.
 */
namespace Dalneto.Utils.IO
{
    using System.Reflection;

    /// <summary>
    /// デバイスIDと紐づいたファイルパスを表します。
    /// </summary>
    [Obfuscation(Feature = "properties renaming", ApplyToMembers = true)]
    public class FilePath
    {
        private string _rawPath;
        private string _deviceId;
        private string _path;

        public FilePath() { }

        public FilePath(string path)
        {
            this.RawPath = path;
        }

        public FilePath(string path, string deviceId)
        {
            this.RawPath = path;
            this.DeviceId = deviceId;
        }

        /// <summary>
        /// デバイスIDによる変換を行う前の元のファイルパスを取得または設定します。
        /// </summary>
        public string RawPath
        {
            get
            {
                return _rawPath;
            }
            set
            {
                _rawPath = value;
                // Only the cached Path is cleared. A DeviceId that was already set or looked up is
                // kept for the new path.
                _path = null;
            }
        }
        /// <summary>
        /// このFilePathインスタンスのデバイスIDを格納します。
        /// </summary>
        public string DeviceId
        {
            get
            {
                // A null lookup result is not cached, so every read repeats the lookup until it
                // returns an id.
                return _deviceId ?? (_deviceId = PathTranslator.Translator.GetDeviceId(this.RawPath));
            }
            set
            {
                _deviceId = value;
                // The next read of Path translates again using the new id.
                _path = null;
            }
        }
        /// <summary>
        /// デバイスIDと紐づくこのファイルパスが表すファイルやディレクトリの絶対パスを取得します。
        /// </summary>
        public string Path
        {
            get
            {
                //デバイスIDから実際のデバイスのパスを取得する処理は高速化のためにキャッシュする
                return _path ?? (_path = PathTranslator.Translator.Translate(this.RawPath, this.DeviceId));
            }
        }
    }
}
