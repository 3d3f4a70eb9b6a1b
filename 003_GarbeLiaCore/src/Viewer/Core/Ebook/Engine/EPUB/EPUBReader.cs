/*
 * Connects a book archive reader to the native EPUB engine. The constructor stores the IReader,
 * and Load wraps it in seven delegates that EPUBLoad receives as file-access callbacks. Open first
 * closes any current entry, so this class holds at most one entry stream at a time; GetSize,
 * SetPos, GetPos and Read then work on that stream. Pos is kept apart from the stream, so GetPos
 * can answer even when the stream cannot seek.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using GarbeLia.Core.Ebook.Reader;

namespace GarbeLia.Core.Viewer.Core.Ebook.Engine.EPUB
{
    class EPUBReader
    {
        //---------------------------------------------------------------------
        // Delegate for EPUBLibrary
        //---------------------------------------------------------------------
        #region delegate
        private delegate int ZipEntryOpen(string path);
        private delegate int ZipEntryOpenW([MarshalAs(UnmanagedType.LPWStr)] string path);

        private delegate void ZipEntryClose();

        private delegate int ZipEntryGetSize();

        private delegate int ZipEntryGetPos();

        private delegate void ZipEntrySetPos(int pos);

        private delegate int ZipEntryRead(IntPtr buffer, int size);

        private delegate bool ZipEntryProgressive();
        #endregion

        //---------------------------------------------------------------------
        // Property
        //---------------------------------------------------------------------
        #region Property

        private IReader Reader { get; set; }

        private Stream EntryStream { get; set; }

        private int Pos { get; set; }

        #endregion

        //---------------------------------------------------------------------
        // Export / Import
        //---------------------------------------------------------------------
        #region Extern method

        [DllImport("GarbeLia.Core.Ebook.Engine.EPUB", CallingConvention = CallingConvention.Cdecl)]
        private static extern void EPUBLoad(
            IntPtr handle,
            Delegate open,
            Delegate close,
            Delegate getSize,
            Delegate getPos,
            Delegate setPos,
            Delegate read,
            Delegate progressive);

        #endregion

        //---------------------------------------------------------------------
        // Class method
        //---------------------------------------------------------------------
        #region Constructor

        public EPUBReader(IntPtr epubLib, IReader reader)
        {
            this.Reader = reader;

            Load(epubLib);
        }

        #endregion

        /// <summary>
        /// These fields keep the delegates reachable after Load returns. A delegate handed to
        /// native code with no managed reference can be garbage collected while the engine still
        /// holds its pointer.
        /// </summary>
        private ZipEntryOpenW Open;
        private ZipEntryClose Close;
        private ZipEntryGetSize GetSize;
        private ZipEntryGetPos GetPos;
        private ZipEntrySetPos SetPos;
        private ZipEntryRead Read;
        private ZipEntryProgressive Progressive;

        private void Load(IntPtr epubLib)
        {
            Open = (string path) =>
            {
                Close();

                // A missing entry and a failed open both report size 0.
                if (Reader.ContainsEntry(path) == false)
                    return 0;

                GarbeLia.Core.Ebook.Reader.IReaderEntry entry = Reader[path];
                try
                {
                    EntryStream = entry.OpenStream();
                    Pos = 0;
                }
                catch (Exception)
                {
                    return 0;
                }

                // Returns the entry's byte length, which GetSize casts to int. For example, a
                // 1,200-byte entry gives 1200.
                return GetSize();
            };

            Close = () =>
            {
                if (EntryStream != null)
                {
                    EntryStream.Close();
                    EntryStream = null;
                }
            };

            GetSize = () =>
                {
                    // This needs a stream opened by a successful Open, because EntryStream is null
                    // after Close.
                    return (int)EntryStream.Length;
                };

            GetPos = () =>
                {
                    // Reports the position set through SetPos and advanced by Read.
                    return Pos;
                };

            SetPos = (int pos) =>
                {
                    Pos = pos;
                    // A stream that cannot seek keeps its current position, and only Pos records
                    // the requested offset.
                    if (EntryStream != null && EntryStream.CanSeek)
                        EntryStream.Position = pos;
                };

            Read = (IntPtr dst, int size) =>
            {
                if (size == 0 || EntryStream == null)
                    return 0;

                // Stream.Read needs a managed array, so the data goes through this buffer before
                // being copied to native memory. Only the bytes actually read are copied and added
                // to Pos. For example, a request for 4096 bytes with 1000 left copies 1000 and
                // advances Pos by 1000.
                byte[] dat = new byte[size];
                int resize = EntryStream.Read(dat, 0, size);
                Marshal.Copy(dat, 0, dst, resize);
                Pos += resize;
                return resize;
            };

            Progressive = () =>
            {
                // Passes the reader's answer through unchanged.
                return Reader.Progressive();
            };

            // Registers the callbacks on the engine handle that EPUBLibrary created with EPUBInit.
            EPUBLoad(epubLib, Open, Close, GetSize, GetPos, SetPos, Read, Progressive);
        }
    }
}
