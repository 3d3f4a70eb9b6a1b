using System;

namespace GarbeLia.Core.Ebook
{
    /// <summary>
    /// An error code that the viewer engine reported while it opened a book.
    /// </summary>
    public class EbookLoadException : Exception
    {
        public EbookLoadException(int errorCode)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
