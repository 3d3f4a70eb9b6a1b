/*
 * Maps the viewer's saved settings to and from XML through XmlSerializer: the root element is
 * setting, and each public property reads or writes one child element named in its XmlElement
 * attribute. The class only stores values and does not validate or convert them.
 */
using System.Xml.Serialization;

namespace ValviZo
{
    /// <summary>
    /// バインド用Xmlモデルクラス
    /// </summary>
    [XmlRoot("setting")]
    public class SettingXml
    {
        /// <summary>
        /// 設定ID
        /// </summary>
        private string _settingId;

        /// <summary>
        /// 書籍ID
        /// </summary>
        private string _bookId;

        /// <summary>
        /// ファイルパス
        /// </summary>
        private string _filePath;

        /// <summary>
        /// フォント
        /// </summary>
        private string _font;

        /// <summary>
        /// 文字サイズ
        /// </summary>
        private double _fontScale;

        /// <summary>
        /// ページ倍率
        /// </summary>
        private float _pageScale;

        /// <summary>
        /// TextDirection
        /// </summary>
        private short _textDirection;

        /// <summary>
        /// マージン倍率
        /// </summary>
        private string _margin;

        /// <summary>
        /// 行間倍率
        /// </summary>
        private int _lineSpacing;

        /// <summary>
        /// ウィンドウサイズ(横)
        /// </summary>
        private double _winWidth;

        /// <summary>
        /// ウィンドウサイズ(縦)
        /// </summary>
        private double _winHeight;

        /// <summary>
        /// 最大化フラグ
        /// </summary>
        private short _winMax;

        /// <summary>
        /// フルスクリーンフラグ
        /// </summary>
        private short _winFullScreen;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; it creates the object with it
        /// and then assigns each element it finds. Elements missing from the document leave fields
        /// at their defaults: null for strings, 0 for numbers.
        /// </summary>
        public SettingXml() { }

        /// <summary>
        /// 設定ID
        /// </summary>
        [XmlElement("settingId")]
        public string settingId
        {
            // Element names follow the property names, not the private field names; for example,
            // the maxWindow element is stored in _winMax.
            get { return _settingId; }
            set { this._settingId = value; }
        }

        /// <summary>
        /// 書籍ID
        /// </summary>
        [XmlElement("bookId")]
        public string bookId
        {
            get { return _bookId; }
            set { this._bookId = value; }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        [XmlElement("filePath")]
        public string filePath
        {
            get { return _filePath; }
            set { this._filePath = value; }
        }

        /// <summary>
        /// フォント
        /// </summary>
        [XmlElement("font")]
        public string font
        {
            get { return _font; }
            set { this._font = value; }
        }

        /// <summary>
        /// 文字サイズ
        /// </summary>
        [XmlElement("fontScale")]
        public double fontScale
        {
            get { return _fontScale; }
            set { this._fontScale = value; }
        }

        /// <summary>
        /// ページ倍率
        /// </summary>
        [XmlElement("pageScale")]
        public float pageScale
        {
            // A float, unlike the double fontScale, so this value round-trips with single
            // precision.
            get { return _pageScale; }
            set { this._pageScale = value; }
        }

        /// <summary>
        /// TextDirection
        /// </summary>
        [XmlElement("textDirection")]
        public short textDirection
        {
            // Stored as a raw short; this class does not define which number stands for which
            // direction.
            get { return _textDirection; }
            set { this._textDirection = value; }
        }

        /// <summary>
        /// マージン倍率
        /// </summary>
        [XmlElement("margin")]
        public string margin
        {
            // Held as text rather than a number, so whatever string is assigned is saved and
            // restored unchanged.
            get { return _margin; }
            set { this._margin = value; }
        }

        /// <summary>
        /// 行間倍率
        /// </summary>
        [XmlElement("lineSpacing")]
        public int lineSpacing
        {
            get { return _lineSpacing; }
            set { this._lineSpacing = value; }
        }

        /// <summary>
        /// ウィンドウサイズ(横)
        /// </summary>
        [XmlElement("windowWidth")]
        public double windowWidth
        {
            // Window width and height are plain doubles, written and read back exactly as the
            // caller supplies them.
            get { return _winWidth; }
            set { this._winWidth = value; }
        }

        /// <summary>
        /// ウィンドウサイズ(縦)
        /// </summary>
        [XmlElement("windowHeight")]
        public double windowHeight
        {
            get { return _winHeight; }
            set { this._winHeight = value; }
        }

        /// <summary>
        /// 最大化フラグ
        /// </summary>
        [XmlElement("maxWindow")]
        public short maxWindow
        {
            // These flags are shorts rather than bools, so the XML holds a number instead of true
            // or false.
            get { return _winMax; }
            set { this._winMax = value; }
        }

        /// <summary>
        /// フルスクリーンフラグ
        /// </summary>
        [XmlElement("fullScreenWindow")]
        public short fullScreenWindow
        {
            get { return _winFullScreen; }
            set { this._winFullScreen = value; }
        }
    }
}
