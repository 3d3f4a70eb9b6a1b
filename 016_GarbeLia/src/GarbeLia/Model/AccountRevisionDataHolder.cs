/*
 * Holds one member's six revision counters and serializes them under short element names for
 * DataContractSerializer or XmlSerializer. The member ID is kept twice, plain and as base64 of its
 * UTF-8 bytes, and each setter recomputes the other, so only the base64 form "md" is written and
 * reading it restores the plain ID. Through IExtensibleDataObject, elements this class does not
 * declare are kept in ExtensionData and written back out.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace GarbeLia.Model
{
    /// <summary>
    /// The empty namespace leaves the serialized elements without a namespace, and each holder is
    /// written as an "ARDH" element.
    /// </summary>
    [DataContract(Name = "ARDH", Namespace = "")]
    public class AccountRevisionDataHolder : IExtensibleDataObject
    {
        private string _memberID = String.Empty;
        private string _memberIDBase64 = String.Empty;
        private long _bookShelfRevision = 0;
        private long _shelfRevision = 0;
        private long _bookRevision = 0;
        private long _readingRevision = 0;
        private long _annotationRevision = 0;
        private long _smartShelfRevision = 0;
        private ExtensionDataObject _extensionData = null;

        public AccountRevisionDataHolder()
        {
        }

        [IgnoreDataMember]
        [XmlIgnore]
        public string MemberID
        {
            get { return _memberID; }
            set
            {
                _memberID = value;
                // Example: "ab" gives bytes 0x61 0x62, stored as "YWI=". A null value makes
                // GetBytes throw ArgumentNullException.
                _memberIDBase64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value));
            }
        }

        [DataMember(Name = "md")]
        [XmlElement("md")]
        public string MemberIDBase64
        {
            get { return _memberIDBase64; }
            set
            {
                _memberIDBase64 = value;
                // A value that is not valid base64 makes FromBase64String throw FormatException,
                // which fails deserialization of the whole holder.
                _memberID = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(value));
            }
        }

        [DataMember(Name = "bsr")]
        [XmlElement("bsr")]
        public long BookShelfRevision
        {
            get { return _bookShelfRevision; }
            set { _bookShelfRevision = value; }
        }

        [DataMember(Name = "sr")]
        [XmlElement("sr")]
        public long ShelfRevision
        {
            get { return _shelfRevision; }
            set { _shelfRevision = value; }
        }

        [DataMember(Name = "br")]
        [XmlElement("br")]
        public long BookRevision
        {
            get { return _bookRevision; }
            set { _bookRevision = value; }
        }

        [DataMember(Name = "rr")]
        [XmlElement("rr")]
        public long ReadingRevision
        {
            get { return _readingRevision; }
            set { _readingRevision = value; }
        }

        [DataMember(Name = "ar")]
        [XmlElement("ar")]
        public long AnnotationRevision
        {
            get { return _annotationRevision; }
            set { _annotationRevision = value; }
        }

        [DataMember(Name = "ssr")]
        [XmlElement("ssr")]
        public long SmartShelfRevision
        {
            get { return _smartShelfRevision; }
            set { _smartShelfRevision = value; }
        }

        /// <summary>
        /// Filled by the serializer with unknown elements from the input and emitted again when the
        /// object is written.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get { return _extensionData; }
            set { _extensionData = value; }
        }
    }
}
