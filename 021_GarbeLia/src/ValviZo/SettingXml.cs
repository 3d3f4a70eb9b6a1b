/*
 * Holds the per-book viewer settings that XmlSerializer stores in a setting XML document, one
 * element each: identifiers, file path, font and scales, text direction, margin, line spacing and
 * window size.
 */
using System;
using System.Xml.Serialization;

namespace ValviZo
{
    [XmlRoot("setting")]
    public class SettingXml
    {
        string _settingId;
        string _bookId;
        string _filePath;
        string _font;
        double _fontScale;
        double _pageScale;
        Int16 _textDirection;         
        string _margin;         
        int _lineSpacing;         
        double _windowWidth;         
        double _windowHeight;

        /// <summary>
        /// XmlSerializer builds the object with this constructor and then sets each property whose
        /// element is present. Absent elements leave strings null and numbers 0.
        /// </summary>
        public SettingXml()
        {
        }

        /// <summary>
        /// Element names come from the attribute strings, so it is those strings, not the property
        /// names, that must match existing files.
        /// </summary>
        [XmlElement("settingId")]
        public string settingId
        {
            get { return _settingId; }
            set { _settingId = value; }
        }
        [XmlElement("bookId")]
        public string bookId
        {
            get { return _bookId; }
            set { _bookId = value; }
        }
        [XmlElement("filePath")]
        public string filePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        [XmlElement("font")]
        public string font
        {
            get { return _font; }
            set { _font = value; }
        }
        [XmlElement("fontScale")]
        public double fontScale
        {
            get { return _fontScale; }
            set { _fontScale = value; }
        }
        [XmlElement("pageScale")]
        public double pageScale
        {
            get { return _pageScale; }
            set { _pageScale = value; }
        }
        [XmlElement("textDirection")]
        public Int16 textDirection
        {
            get { return _textDirection; }
            set { _textDirection = value; }
        }
        /// <summary>
        /// Stored as plain text; XmlSerializer writes whatever string it holds without checking its
        /// form.
        /// </summary>
        [XmlElement("margin")]
        public string margin
        {
            get { return _margin; }
            set { _margin = value; }
        }
        [XmlElement("lineSpacing")]
        public int lineSpacing
        {
            get { return _lineSpacing; }
            set { _lineSpacing = value; }
        }
        /// <summary>
        /// XmlSerializer writes doubles in the invariant XML number format, so a file reads back
        /// the same under any culture.
        /// </summary>
        [XmlElement("windowWidth")]
        public double windowWidth
        {
            get { return _windowWidth; }
            set { _windowWidth = value; }
        }
        [XmlElement("windowHeight")]
        public double windowHeight
        {
            get { return _windowHeight; }
            set { _windowHeight = value; }
        }
    }
}
