/*
 * Stores a book's bookmarks and annotations in an XML file next to it, using
 * CompatibleAnnotationListXml as the serialized shape. XmlBookmarkAnnotationStorage keeps an
 * in-memory list of CompatibleAnnotation objects. LoadCompatibleAnnotation fills that list from
 * the file, Add, Update and Remove change only memory, and Save rewrites the whole file from the
 * list. Boolean flags are written as 0 or 1 Int16 elements and read back by testing for nonzero.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using GarbeLia.Viewer.Util.Engine.ReadingInfo;

namespace ValviZo
{
    [XmlRoot("annotations")]
    public class CompatibleAnnotationListXml
    {
        CompatibleAnnotationXml[] _annotation;

        public CompatibleAnnotationListXml()
        {
        }

        /// <summary>
        /// Because it is marked with XmlElement, each item is written as a direct annotation child
        /// of annotations, with no wrapping array element.
        /// </summary>
        [XmlElement("annotation")]
        public CompatibleAnnotationXml[] annotation
        {
            get { return _annotation; }
            set { _annotation = value; }
        }

        [XmlType("CompatibleAnnotationXml")]
        public class CompatibleAnnotationXml
        {
            string _annotationId;
            Int16 _bookmarkFlag;
            Int16 _lastPageFlag;
            Int64 _startIndex;
            Int64 _endIndex;
            string _body;
            string _comment;

            int _markColor;

            public CompatibleAnnotationXml()
            {
            }

            [XmlElement("annotationId")]
            public string annotationId
            {
                get { return _annotationId; }
                set { _annotationId = value; }
            }
            [XmlElement("bookmarkFlag")]
            public Int16 bookmarkFlag
            {
                get { return _bookmarkFlag; }
                set { _bookmarkFlag = value; }
            }
            [XmlElement("lastPageFlag")]
            public Int16 lastPageFlag
            {
                get { return _lastPageFlag; }
                set { _lastPageFlag = value; }
            }
            [XmlElement("startIndex")]
            public Int64 startIndex
            {
                get { return _startIndex; }
                set { _startIndex = value; }
            }
            [XmlElement("endIndex")]
            public Int64 endIndex
            {
                get { return _endIndex; }
                set { _endIndex = value; }
            }
            [XmlElement("body")]
            public string body
            {
                get { return _body; }
                set { _body = value; }
            }
            [XmlElement("comment")]
            public string comment
            {
                get { return _comment; }
                set { _comment = value; }
            }
            [XmlElement("markColor")]
            public int markColor
            {
                get { return _markColor; }
                set { _markColor = value; }
            }
        }     
    }

    sealed class XmlBookmarkAnnotationStorage : BookmarkAnnotationStorage
    {
        private string _filePath;

        List<CompatibleAnnotation> _cAnnotations = new List<CompatibleAnnotation>();

        /// <summary>
        /// Set while the file exists but could not be read, so that Save does not write over it.
        /// </summary>
        bool _readFailed;

        public XmlBookmarkAnnotationStorage(string filePath)
        {
            // The file name is the given path plus ".xml", so for "book.epub" the file is
            // "book.epub.xml" in the same folder.
            this._filePath = filePath + ".xml";
        }

        /// <summary>
        /// Both capabilities are fixed to true for this storage.
        /// </summary>
        public override bool CanSaveAnnotation
        {
            get { return true; }
        }

        public override bool CanSaveBookmark
        {
            get { return true; }
        }

        /// <summary>
        /// A missing, empty or malformed file yields an empty list, and that list replaces the
        /// in-memory set, so the next Save will overwrite the bad file. A file that exists but
        /// cannot be read yields an empty list too, but keeps the in-memory set and the file.
        /// </summary>
        public override List<CompatibleAnnotation> LoadCompatibleAnnotation()
        {
            List<CompatibleAnnotation> annotations = new List<CompatibleAnnotation>();

            try
            {
                // A missing file raises FileNotFoundException, which is handled like an empty file;
                // other read failures keep the file from being overwritten by Save.
                using (var fileStream = new FileStream(this._filePath, FileMode.Open))
                {
                    // An empty file is skipped rather than deserialized, which would throw. It
                    // yields an empty list and counts as a successful read.
                    if (fileStream.Length > 0)
                    {
                        var serializer = new XmlSerializer(typeof(CompatibleAnnotationListXml));
                        var list = (CompatibleAnnotationListXml)serializer.Deserialize(fileStream);
                        if (list.annotation != null)
                        {
                            annotations = list.annotation.Select(a => new CompatibleAnnotation
                             {
                                 AnnotationId = a.annotationId,
                                 BookmarkFlag = (a.bookmarkFlag != 0),
                                 LastPageFlag = (a.lastPageFlag != 0),
                                 StartIndex = a.startIndex,
                                 EndIndex = a.endIndex,
                                 Body = a.body,
                                 Comment = a.comment,
                                 MarkColor = a.markColor
                             }).ToList();
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {

            }
            catch (DirectoryNotFoundException)
            {

            }
            catch (IOException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // they are caught first and treated as empty reads. Only the remaining I/O errors
                // reach this handler.
                this._readFailed = true;
                return annotations;
            }
            catch (InvalidOperationException)
            {

            }

            this._readFailed = false;
            // The list returned is the same instance that Save writes, so any change a caller
            // makes to it is saved too.
            this._cAnnotations = annotations;

            return annotations;
        }

        /// <summary>
        /// Writes only what is in memory; call LoadCompatibleAnnotation first, or Save will write
        /// an empty list over an existing file. After a failed read nothing is written.
        /// </summary>
        public override void Save()
        {
            if (this._readFailed)
            {
                return;
            }

            try
            {
                // The list is serialized in memory first, so a failed serialization leaves the file
                // as it was.
                using (var buffer = new MemoryStream())
                {
                    // Each CompatibleAnnotation is copied into a new CompatibleAnnotationXml, so
                    // the XML reflects the list as it stands at this moment.
                    var list = new CompatibleAnnotationListXml { annotation = this._cAnnotations.Select(a => new CompatibleAnnotationListXml.CompatibleAnnotationXml
                         {
                             annotationId = a.AnnotationId,
                             bookmarkFlag = (Int16)(a.BookmarkFlag ? 1 : 0),
                             lastPageFlag = (Int16)(a.LastPageFlag ? 1 : 0),
                             startIndex = a.StartIndex,
                             endIndex = a.EndIndex,
                             body = a.Body,
                             comment = a.Comment,
                             markColor = a.MarkColor
                         }).ToArray()
                     };

                    var serializer = new XmlSerializer(typeof(CompatibleAnnotationListXml));
                    serializer.Serialize(buffer, list);
                    // WriteAllBytes creates the file or truncates an existing one. I/O and
                    // serialization errors are swallowed below, so a failed Save gives no sign to
                    // its caller.
                    File.WriteAllBytes(this._filePath, buffer.ToArray());
                }
            }
            catch (IOException)
            {

            }
            catch (InvalidOperationException)
            {

            }
        }

        public override void Add(CompatibleAnnotation cAnnotation)
        {
            // Any id the caller set is replaced with a fresh GUID. The GUID is written into the
            // caller's own object, and that object is then stored by reference.
            cAnnotation.AnnotationId = System.Guid.NewGuid().ToString();
            this._cAnnotations.Add(cAnnotation);
        }

        public override void Update(CompatibleAnnotation cAnnotation)
        {
            // An annotation without an id is treated as new and added, which gives it a fresh id.
            if (string.IsNullOrWhiteSpace(cAnnotation.AnnotationId))
            {
                this.Add(cAnnotation);
                return;
            }

            // Every item with a matching id is overwritten field by field, but its AnnotationId is
            // kept. An id that matches nothing changes nothing.
            foreach (var item in this._cAnnotations.Where(a => a.AnnotationId == cAnnotation.AnnotationId))
            {
                item.BookmarkFlag = cAnnotation.BookmarkFlag;
                item.LastPageFlag = cAnnotation.LastPageFlag;
                item.StartIndex = cAnnotation.StartIndex;
                item.EndIndex = cAnnotation.EndIndex;
                item.Body = cAnnotation.Body;
                item.Comment = cAnnotation.Comment;
                item.MarkColor = cAnnotation.MarkColor;
            }
        }

        public override void Remove(CompatibleAnnotation cAnnotation)
        {
            // ToList collects the matches first, because removing from _cAnnotations while the
            // Where query is still enumerating it would throw.
            foreach (var item in this._cAnnotations.Where(a => a.AnnotationId == cAnnotation.AnnotationId).ToList())
            {
                this._cAnnotations.Remove(item);
            }
        }

        /// <summary>
        /// Returns false for every id in this storage.
        /// </summary>
        public override bool CheckJsonFile(int shelfEntryId)
        {
            return false;
        }
    }
}
