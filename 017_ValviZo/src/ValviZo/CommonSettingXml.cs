/*
 * Defines the layout of the shared viewer settings that XmlSerializer writes and reads. The root
 * element is commonSetting, and each public property maps to a child element with the same name.
 * Every value starts at 0, so an element missing from the file is read as 0. All properties are
 * Int16 except graffitiColorType and graffitiLineWidth, which are int.
 */
using System;
using System.Xml.Serialization;

namespace ValviZo {
    /// <summary>
    /// XmlSerializer creates the object through the implicit public parameterless constructor
    /// before it fills in the properties.
    /// </summary>
    [XmlRoot("commonSetting")]
    public class CommonSettingXml {
        //以下共通設定項目
        //ページレイアウト
        private Int16 _pageLayout = 0;
        /// <summary>
        /// Element names are written out explicitly, so renaming a property does not change the
        /// file format; changing a name string, though, would make existing files load that setting
        /// as 0.
        /// </summary>
        [XmlElement("pageLayout")]
        public Int16 pageLayout {
            get {
                return _pageLayout;
            }
            set {
                _pageLayout = value;
            }
        }
        //ページめくり
        private Int16 _pageTransition = 0;
        [XmlElement("pageTransition")]
        public Int16 pageTransition {
            get {
                return _pageTransition;
            }
            set {
                _pageTransition = value;
            }
        }

        //ページめくり　エフェクト
        private Int16 _pageEffect = 0;
        [XmlElement("pageEffect")]
        public Int16 pageEffect {
            get {
                return _pageEffect;
            }
            set {
                _pageEffect = value;
            }
        }
        //ページめくり　明るさ
        private Int16 _pageBright = 0;
        /// <summary>
        /// Int16 limits these values to the range −32768 to 32767, and a larger number in the file
        /// makes deserialization fail.
        /// </summary>
        [XmlElement("pageBright")]
        public Int16 pageBright {
            get {
                return _pageBright;
            }
            set {
                _pageBright = value;
            }
        }
        //ノンブル表示
        private Int16 _enableNombre = 0;
        [XmlElement("enableNombre")]
        public Int16 enableNombre {
            get {
                return _enableNombre;
            }
            set {
                _enableNombre = value;
            }
        }
        //ダブルタップ時動作設定
        private Int16 _pageDoubleClick = 0;
        [XmlElement("pageDoubleClick")]
        public Int16 pageDoubleClick {
            get {
                return _pageDoubleClick;
            }
            set {
                _pageDoubleClick = value;
            }
        }
        //ビューワー暗転透明度
        private Int16 _maskTransmission = 0;
        [XmlElement("maskTransmission")]
        public Int16 maskTransmission {
            get {
                return _maskTransmission;
            }
            set {
                _maskTransmission = value;
            }
        }
        //ビューワー ハードによるレンダリング
        private Int16 _useHWRendering = 0;
        /// <summary>
        /// Like the other on/off items here, this is a number rather than a bool, so the file
        /// stores an integer and not true or false.
        /// </summary>
        [XmlElement("useHWRendering")]
        public Int16 useHWRendering {
            get {
                return _useHWRendering;
            }
            set {
                _useHWRendering = value;
            }
        }
        //ビューワー落書きON/OFF
        private Int16 _isDrawGraffiti = 0;
        [XmlElement("isDrawGraffiti")]
        public Int16 isDrawGraffiti {
            get {
                return _isDrawGraffiti;
            }
            set {
                _isDrawGraffiti = value;
            }
        }
        //ビューワー落書きカラー
        private int _graffitiColorType = 0;
        /// <summary>
        /// Unlike the settings around it, this is an int, so the file can hold a full 32-bit value.
        /// </summary>
        [XmlElement("graffitiColorType")]
        public int graffitiColorType {
            get {
                return _graffitiColorType;
            }
            set {
                _graffitiColorType = value;
            }
        }
        //ビューワー落書き線幅
        private int _graffitiLineWidth = 0;
        [XmlElement("graffitiLineWidth")]
        public int graffitiLineWidth {
            get {
                return _graffitiLineWidth;
            }
            set {
                _graffitiLineWidth = value;
            }
        }
        //ビューワー開き方
        private Int16 _readLastOpenTop = 0;
        [XmlElement("readLastOpenTop")]
        public Int16 readLastOpenTop {
            get {
                return _readLastOpenTop;
            }
            set {
                _readLastOpenTop = value;
            }
        }
        //ビューワーピンチ動作
        private Int16 _pinchOperation = 0;
        [XmlElement("pinchOperation")]
        public Int16 pinchOperation {
            get {
                return _pinchOperation;
            }
            set {
                _pinchOperation = value;
            }
        }
        //ビューワー省エネモード
        private Int16 _isEnergySave = 0;
        [XmlElement("isEnergySave")]
        public Int16 isEnergySave {
            get {
                return _isEnergySave;
            }
            set {
                _isEnergySave = value;
            }
        }
    }
}
