/*
 * Holds the viewer-wide display settings that XmlSerializer reads from and writes to a
 * commonSetting XML document, each stored as a 16-bit integer in its own element.
 */
using System;
using System.Xml.Serialization;

namespace ValviZo
{
    [XmlRoot("commonSetting")]
    public class CommonSettingXml
    {
        Int16 pageStyleValue;
        Int16 _pageLayout;
        Int16 _pageTransition;
        Int16 _pageEffect;
        Int16 _enableNombre;
        Int16 _useHWRendering;

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor. An element missing from the
        /// file leaves its property at 0.
        /// </summary>
        public CommonSettingXml()
        {
        }

        /// <summary>
        /// The element name comes from this attribute string, not from the property name. A
        /// property can be renamed without changing the file format, but changing the string breaks
        /// existing files.
        /// </summary>
        [XmlElement("pageStyle")]
        public Int16 pageStyle
        {
            get { return pageStyleValue; }
            set { pageStyleValue = value; }
        }
        [XmlElement("pageLayout")]
        public Int16 pageLayout
        {
            get { return _pageLayout; }
            set { _pageLayout = value; }
        }
        [XmlElement("pageTransition")]
        public Int16 pageTransition
        {
            get { return _pageTransition; }
            set { _pageTransition = value; }
        }
        [XmlElement("pageEffect")]
        public Int16 pageEffect
        {
            get { return _pageEffect; }
            set { _pageEffect = value; }
        }
        [XmlElement("enableNombre")]
        public Int16 enableNombre
        {
            get { return _enableNombre; }
            set { _enableNombre = value; }
        }
        [XmlElement("useHWRendering")]
        public Int16 useHWRendering
        {
            get { return _useHWRendering; }
            set { _useHWRendering = value; }
        }
    }
}
