using System.IO;

namespace GarbeLia.Core.Ebook.Engine.PDF.Clr
{
    /// <summary>
    /// Holds the stream of the open PDF for the native engine (WinIpv2.dll), which reads the
    /// document through it. One document is open at a time.
    /// </summary>
    public class PDFClr
    {
        private static PDFClr sInstance;

        private Stream mStream;

        private PDFClr(Stream stream)
        {
            mStream = stream;
        }

        /// <summary>
        /// The first call after clearInstance keeps the stream; later calls return that instance.
        /// </summary>
        public static PDFClr getInstance(Stream stream)
        {
            return sInstance ?? (sInstance = new PDFClr(stream));
        }

        /// <summary>
        /// Forgets the instance; the stream is not closed here.
        /// </summary>
        public static void clearInstance()
        {
            sInstance = null;
        }

        public static Stream getStream()
        {
            return sInstance == null ? null : sInstance.mStream;
        }
    }
}
