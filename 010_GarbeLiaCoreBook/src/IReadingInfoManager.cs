/*
 * Contract for disposable objects that expose a book's last reading position and last reading
 * date.
 */
using System;

namespace GarbeLia.Core.Book
{
    public interface IReadingInfoManager : IDisposable
    {
        long LastReadingPosition { get; set; }
        DateTime? LastReadingDate { get; set; }
    }
}
