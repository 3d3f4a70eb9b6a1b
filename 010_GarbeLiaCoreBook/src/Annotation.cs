/*
 * Holds one annotation's record: identifiers linking it to a book, a program and a file, comment
 * and body text, start and end positions stored as strings, a color value, a version and sync
 * metadata.
 */
namespace GarbeLia.Core.Book
{
    public class Annotation
    {
        public const int DefaultVersion = 2;
        /// <summary>
        /// A new instance reports DefaultVersion (2) until Version is assigned.
        /// </summary>
        private int _version = DefaultVersion;

        // ReSharper disable InconsistentNaming
        public string AnnotationId { get; set; }
        public string BookId { get; set; }
        public string ProgramId { get; set; }
        public string FilePath { get; set; }
        public string Comment { get; set; }
        public string Body { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public int Color { get; set; }
        // ReSharper restore InconsistentNaming
        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }
        public SyncInfo SyncInfo { get; set; }
    }
}
