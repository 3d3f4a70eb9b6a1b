/*
 * Drives the hub that the engine calls to read book entries. A test Factory registered with
 * ReaderFactoryProvider hands out a Reader over in-memory entries. The reader tests create
 * CShapeAndCppBridge before Cocos2dBridge, then call the hub's underscore methods as the engine
 * would, passing unmanaged buffers for strings, sizes and data. An id from _RequestFileReader keys
 * every later call until _FileReaderNotifyDestruct. The last test covers the shared error handler
 * and ErrorNotifier.
 */
extern alias viewersdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CppBridge;
using viewersdk::GarbeLia.Core.Ebook;
using viewersdk::GarbeLia.Core.Ebook.Reader;
using viewersdk::GarbeLia.Core.Viewer.Models;
using viewersdk::ViewerSDK.CppBridge;
using Xunit;

namespace GarbeLia.Tests.SDK018
{
    /// <summary>
    /// The engine reaches ViewerSDK through CppBridge's static hub, which the bridge fills when it
    /// is created. The tests share that static state, so they run one at a time.
    /// </summary>
    [Collection("SDK018")]
    public class SDK018BridgeTests
    {
        private sealed class Entry : IReaderEntry
        {
            public string FileName { get; set; }
            public byte[] Data { get; set; }
            /// <summary>
            /// A fresh MemoryStream on each open, so every read starts at byte 0.
            /// </summary>
            public Stream OpenStream() { return new MemoryStream(Data); }
        }

        /// <summary>Gives at most two bytes a read, as a zip entry's stream may.</summary>
        private sealed class ChunkedStream : MemoryStream
        {
            public ChunkedStream(byte[] data) : base(data) { }
            public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 2)); }
        }

        private sealed class ChunkedEntry : IReaderEntry
        {
            public string FileName { get; set; }
            public byte[] Data { get; set; }
            public Stream OpenStream() { return new ChunkedStream(Data); }
        }

        private sealed class Reader : IReader
        {
            public List<IReaderEntry> List = new List<IReaderEntry>();
            public string FilePath { get; set; }
            public EngineType EngineType { get; set; }
            public int Count { get { return List.Count; } }
            public IEnumerable<IReaderEntry> Entries { get { return List; } }
            public IReaderEntry this[int index] { get { return List[index]; } }
            /// <summary>
            /// Name lookup here takes the first match, yet the hub is expected to refuse a name
            /// held by two entries.
            /// </summary>
            public IReaderEntry this[string fileName] { get { return List.First(e => e.FileName == fileName); } }
            public bool ContainsEntry(string fileName) { return List.Any(e => e.FileName == fileName); }
            /// <summary>
            /// Progressive is fixed to true and ReadyForRead to false, so the hub's pass-through of
            /// both is visible. ReadMore only counts its calls.
            /// </summary>
            public bool Progressive { get { return true; } }
            public bool ReadyForRead { get { return false; } }
            public int ReadMoreCalls;
            public void ReadMore() { ReadMoreCalls++; }
            public void Dispose() { }
        }

        private sealed class Factory : IReaderFactory
        {
            public Reader Made;
            public IReader Create(string path)
            {
                // The path "broken" throws, for the request-failure test.
                if (path == "broken") throw new IOException();
                // Every reader gets two entries both named a.txt: five bytes, then one byte. Index
                // reads work, while name reads hit a duplicate. Made keeps the last reader so
                // tests can inspect or change its entries.
                return Made = new Reader { FilePath = path, List = { new Entry { FileName = "a.txt", Data = new byte[] { 1, 2, 3, 4, 5 } }, new Entry { FileName = "a.txt", Data = new byte[1] } } };
            }
        }

        private static int Request(Cocos2dBridge hub, string path)
        {
            // The path goes in as an unmanaged string. The id comes back through a 4-byte buffer
            // read as Int32, and both buffers are freed even if the call throws.
            IntPtr p = Marshal.StringToHGlobalAuto(path), ret = Marshal.AllocHGlobal(4);
            try { hub._RequestFileReader(p, ret); return Marshal.ReadInt32(ret); }
            finally { Marshal.FreeHGlobal(p); Marshal.FreeHGlobal(ret); }
        }

        [Fact]
        public void EngineReadsBookEntriesThroughAppReader()
        {
            var factory = new Factory();
            ReaderFactoryProvider.SetFactory(factory);
            new CShapeAndCppBridge();
            var hub = new Cocos2dBridge();

            int id = Request(hub, "/books/one.book");
            // A valid id is zero or more; a failed request gives -1.
            Assert.True(id >= 0);
            Assert.Equal("/books/one.book", factory.Made.FilePath);
            Assert.Equal(2, hub._FileReaderGetEntryCount(id));
            Assert.True(hub._FileReaderIsProgressive(id));
            Assert.False(hub._FileReaderReadyForRead(id));
            hub._FileReaderReadMore(id);
            Assert.Equal(1, factory.Made.ReadMoreCalls);

            // Engine codes are not the enum's values: 1 is HyC, 3 is Xmdf, unknown codes are Unknown.
            hub._FileReaderNotifySetEngineType(id, 1);
            Assert.Equal(EngineType.HyC, factory.Made.EngineType);
            hub._FileReaderNotifySetEngineType(id, 9);
            Assert.Equal(EngineType.Unknown, factory.Made.EngineType);

            // name receives one pointer written by the hub. size and buf are 8 bytes each, and
            // size is read as Int64.
            IntPtr name = Marshal.AllocHGlobal(IntPtr.Size), size = Marshal.AllocHGlobal(8), buf = Marshal.AllocHGlobal(8);
            try
            {
                hub._FileReaderGetEntryName(id, 0, name);
                IntPtr text = Marshal.ReadIntPtr(name);
                Assert.Equal("a.txt", Marshal.PtrToStringUni(text));
                // The returned UTF-16 string belongs to the caller, who frees it with
                // FreeCoTaskMem.
                Marshal.FreeCoTaskMem(text);

                // A null buffer asks only for the size; a buffer gets the bytes from the offset on.
                hub._FileReaderGetEntryStreamDataFromIdx(id, 0, IntPtr.Zero, 0, size, IntPtr.Zero);
                Assert.Equal(5L, Marshal.ReadInt64(size));
                // With offset 3 on the entry {1,2,3,4,5}, 5 - 3 = 2 bytes, 4 and 5, are copied,
                // and size reports 2.
                hub._FileReaderGetEntryStreamDataFromIdx(id, 0, buf, 3, size, IntPtr.Zero);
                Assert.Equal(2L, Marshal.ReadInt64(size));
                Assert.Equal(4, Marshal.ReadByte(buf));
                Assert.Equal(5, Marshal.ReadByte(buf, 1));
                // Index 2 is past the two entries, so size comes back as -1.
                hub._FileReaderGetEntryStreamDataFromIdx(id, 2, buf, 0, size, IntPtr.Zero);
                Assert.Equal(-1L, Marshal.ReadInt64(size));
            }
            finally { Marshal.FreeHGlobal(name); Marshal.FreeHGlobal(size); Marshal.FreeHGlobal(buf); }

            // Once the engine lets the reader go, its id is unknown and is never given again.
            hub._FileReaderNotifyDestruct(id);
            // For a destructed id, the count comes back -1 and ReadyForRead comes back true.
            Assert.Equal(-1, hub._FileReaderGetEntryCount(id));
            Assert.True(hub._FileReaderReadyForRead(id));
            Assert.True(Request(hub, "/books/two.book") > id);
        }

        [Fact]
        public void EntryByName_MustMatchExactlyOne()
        {
            var factory = new Factory();
            ReaderFactoryProvider.SetFactory(factory);
            new CShapeAndCppBridge();
            var hub = new Cocos2dBridge();
            int id = Request(hub, "/books/one.book");
            IntPtr size = Marshal.AllocHGlobal(8);
            try
            {
                // none.txt matches no entry and a.txt matches two, so both report -1.
                foreach (var missingOrTwice in new[] { "none.txt", "a.txt" })
                {
                    IntPtr n = Marshal.StringToHGlobalAuto(missingOrTwice);
                    // size is zeroed before each call, so a -1 read afterwards must have been
                    // written by the hub.
                    Marshal.WriteInt64(size, 0);
                    hub._FileReaderGetEntryStreamDataFromName(id, n, IntPtr.Zero, size);
                    Marshal.FreeHGlobal(n);
                    Assert.Equal(-1L, Marshal.ReadInt64(size));
                }
                // Dropping the one-byte duplicate leaves a single a.txt, whose five bytes are then
                // reported.
                factory.Made.List.RemoveAt(1);
                IntPtr one = Marshal.StringToHGlobalAuto("a.txt");
                hub._FileReaderGetEntryStreamDataFromName(id, one, IntPtr.Zero, size);
                Marshal.FreeHGlobal(one);
                Assert.Equal(5L, Marshal.ReadInt64(size));
            }
            finally { Marshal.FreeHGlobal(size); }
        }

        [Fact]
        public void EntryByName_AStreamThatGivesPartsIsCopiedWhole()
        {
            var factory = new Factory();
            ReaderFactoryProvider.SetFactory(factory);
            new CShapeAndCppBridge();
            var hub = new Cocos2dBridge();
            int id = Request(hub, "/books/one.book");
            factory.Made.List.Clear();
            // The chunked stream gives at most two bytes a read, so the five bytes arrive as 2, 2
            // and 1. The hub has to keep reading until the whole entry is in buf.
            factory.Made.List.Add(new ChunkedEntry { FileName = "c.txt", Data = new byte[] { 1, 2, 3, 4, 5 } });
            // buf is exactly five bytes, the entry's full length.
            IntPtr name = Marshal.StringToHGlobalAuto("c.txt"), size = Marshal.AllocHGlobal(8), buf = Marshal.AllocHGlobal(5);
            try
            {
                hub._FileReaderGetEntryStreamDataFromName(id, name, buf, size);
                Assert.Equal(5L, Marshal.ReadInt64(size));
                var copied = new byte[5];
                Marshal.Copy(buf, copied, 0, 5);
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, copied);
            }
            finally { Marshal.FreeHGlobal(name); Marshal.FreeHGlobal(size); Marshal.FreeHGlobal(buf); }
        }

        [Fact]
        public void ReaderRequest_FailsWithoutFactoryOrWhenCreateThrows()
        {
            new CShapeAndCppBridge();
            var hub = new Cocos2dBridge();
            // The factory is cleared after the bridge is made, so the request fails for want of a
            // factory. A Create that throws also yields -1 rather than an exception.
            ReaderFactoryProvider.SetFactory(null);
            Assert.Equal(-1, Request(hub, "/books/one.book"));
            ReaderFactoryProvider.SetFactory(new Factory());
            Assert.Equal(-1, Request(hub, "broken"));
        }

        [Fact]
        public void EngineErrorCode_IsKeptAndShownThroughNotifier()
        {
            IErrorHandler shown = null;
            // The callback records which handler is shown, so the test can see when showing
            // happens.
            ErrorNotifier.Notify(h => shown = h);
            var handler = ErrorHandlerProvider.Factory.Get();
            // Get returns the same handler on each call, so the code set here is the one shown
            // later.
            Assert.Same(handler, ErrorHandlerProvider.Factory.Get());

            handler.SetLastErrorCode(500);
            string message;
            // GetLastError returns an EbookLoadException carrying the stored code 500. Storing the
            // code does not show it; only ShowErrorImmediately passes the handler to the notifier
            // callback.
            Assert.Equal(500, Assert.IsType<EbookLoadException>(handler.GetLastError(out message)).ErrorCode);
            Assert.Null(shown);
            handler.ShowErrorImmediately();
            Assert.Same(handler, shown);

            handler.ClearLastError();
            // After ClearLastError there is no error left to return.
            Assert.Null(handler.GetLastError(out message));
        }
    }
}
