/*
 * Tests the bookmark manager over an in-memory storage, character hit-testing and rectangle
 * building on a page of laid-out characters, and book info and layout predicates. Engine011Index
 * supplies a plain numeric position, and Engine011Storage acts as both factory and storage. Each
 * bookmark test installs it in the static BookmarkStorageProvider.Factory before constructing a
 * manager, so every manager it creates shares one record list. The page tests build one fixed
 * six-character page and trace selections and rectangles through it by coordinate, text and index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarbeLia.Core.Ebook.Book;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.BookInfo;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Viewer.Util.Engine.ReadingInfo;
using Xunit;

namespace GarbeLia.Tests.Libraries
{
    /// <summary>A character position kept as a plain number, the form BookmarkAnnotationStorage stores.</summary>
    public class Engine011Index : ICharacterIndex
    {
        /// <summary>
        /// The position; Serialize writes it as decimal text, Deserialize parses it back, and the
        /// version argument is ignored.
        /// </summary>
        public long Value;
        public Engine011Index() { }
        public Engine011Index(long value) { Value = value; }
        public int Version { get; set; }
        public string Serialize() => Value.ToString();
        public void Deserialize(string serializedData) => Value = long.Parse(serializedData);
        public void Deserialize(string serializedData, int version) => Deserialize(serializedData);
        public bool Upgrade() => false;
        /// <summary>
        /// The cast means both sides must be Engine011Index; another ICharacterIndex type throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(ICharacterIndex other) => Value.CompareTo(((Engine011Index)other).Value);
    }

    /// <summary>The test's storage: 004's BookmarkAnnotationStorage over an in-memory record list.</summary>
    public class Engine011Storage : BookmarkAnnotationStorage, IBookmarkStorageFactory
    {
        public List<CompatibleAnnotation> Records = new List<CompatibleAnnotation>();
        public IBookmarkStorage Get(string id) => this;
        /// <summary>
        /// ToList hands the manager a new list, so its later reads do not see changes to Records
        /// until it loads again.
        /// </summary>
        public override List<CompatibleAnnotation> LoadCompatibleAnnotation() => Records.ToList();
        public override void Save() { }
        public override void Add(CompatibleAnnotation annotation) => Records.Add(annotation);
        public override void Update(CompatibleAnnotation annotation) { }
        /// <summary>
        /// Matching is by AnnotationId, so every record sharing the removed bookmark's id goes.
        /// </summary>
        public override void Remove(CompatibleAnnotation annotation) => Records.RemoveAll(r => r.AnnotationId == annotation.AnnotationId);
        public override bool CanSaveBookmark => true;
        public override bool CanSaveAnnotation => true;
        public override bool CheckJsonFile(int bookId) => false;
        /// <summary>
        /// Fires the base storage-updated event, so a test can simulate the stored data changing
        /// from outside the manager.
        /// </summary>
        public void RaiseUpdated() => FireStorageDataUpdated(this, EventArgs.Empty);
    }

    /// <summary>
    /// Groups the tests that overwrite the static storage factory.
    /// </summary>
    [Collection("BookmarkStorageProvider")]
    public class Engine011BookmarkManagerTests
    {
        static Bookmark Mark(string id, long pos, short type = 0) =>
            new Bookmark { BookmarkId = id, Title = "t" + id, Type = type, Index = new Engine011Index(pos) };

        [Fact]
        public void AddFindRemove_KeepsPositionOrderAndMirrorsTheStorage()
        {
            var storage = new Engine011Storage();
            BookmarkStorageProvider.Factory = storage;
            // The factory is set first; the HasStorage check below confirms the manager picked up
            // this storage.
            var manager = new BookmarkManager<Engine011Index>("book");
            var late = Mark("a", 30);
            var early = Mark("b", 10, (short)Bookmark.BookmarkType.LastPage);
            Assert.Empty(manager.GetBookmarkList()); // the viewer lists the bookmarks on opening

            manager.AddBookmark(late);
            manager.AddBookmark(early);
            // Adding "a" twice still leaves one entry, and "b" at 10 is listed before "a" at 30
            // even though it was added later.
            manager.AddBookmark(late);

            Assert.True(manager.HasStorage);
            Assert.Equal(new[] { "b", "a" }, manager.GetBookmarkList().Select(b => b.BookmarkId));
            var stored = storage.Records.Single(r => r.AnnotationId == "b");
            // A LastPage bookmark is stored as a record with both flags set, and its single
            // position fills both StartIndex and EndIndex.
            Assert.True(stored.BookmarkFlag);
            Assert.True(stored.LastPageFlag);
            Assert.Equal(10, stored.StartIndex);
            Assert.Equal(10, stored.EndIndex);

            manager.RemoveBookmark(late);
            Assert.Equal(new[] { "b" }, manager.GetBookmarkList().Select(b => b.BookmarkId));
            Assert.DoesNotContain(storage.Records, r => r.AnnotationId == "a");
        }

        [Fact]
        public void Load_TakesOnlyBookmarkRecords_AndReloadsWhenTheStorageChanges()
        {
            var storage = new Engine011Storage();
            // "m" has BookmarkFlag false, so loading skips it; "k" maps Body to Title,
            // LastPageFlag to the LastPage type and StartIndex 42 to the index.
            storage.Records.Add(new CompatibleAnnotation { AnnotationId = "m", StartIndex = 5, EndIndex = 9, BookmarkFlag = false });
            storage.Records.Add(new CompatibleAnnotation { AnnotationId = "k", StartIndex = 42, EndIndex = 42, Body = "last", BookmarkFlag = true, LastPageFlag = true });
            BookmarkStorageProvider.Factory = storage;
            var manager = new BookmarkManager<Engine011Index>("book");
            int updates = 0, listed = 0;
            // The handler reads the list inside the event, which shows the manager has already
            // reloaded when it notifies listeners.
            manager.BookmarkUpdated += (s, e) => { updates++; listed = manager.GetBookmarkList().Count(); };

            var loaded = manager.GetBookmarkList().Single();
            Assert.Equal("k", loaded.BookmarkId);
            Assert.Equal("last", loaded.Title);
            Assert.Equal((short)Bookmark.BookmarkType.LastPage, loaded.Type);
            Assert.Equal(42, ((Engine011Index)loaded.Index).Value);

            // "n" at 7 sorts ahead of "k" at 42 once the list is ordered.
            storage.Records.Add(new CompatibleAnnotation { AnnotationId = "n", StartIndex = 7, BookmarkFlag = true });
            storage.RaiseUpdated();
            Assert.Equal(1, updates);
            Assert.Equal(2, listed); // a listener that reads the list when told gets the new one
            Assert.Equal(new[] { "n", "k" }, manager.GetBookmarkList().OrderBy(b => b).Select(b => b.BookmarkId));
        }

        [Fact]
        public void WithoutStorage_BookmarksStayInMemory()
        {
            // A null factory leaves the manager with no storage; Save then does not throw, and the
            // bookmark stays in memory.
            BookmarkStorageProvider.Factory = null;
            var manager = new BookmarkManager<Engine011Index>("book");
            manager.AddBookmark(Mark("a", 1));
            manager.Save();
            Assert.False(manager.HasStorage);
            Assert.Single(manager.GetBookmarkList());
        }

        [Fact]
        public void TextBookmarkManager_StoresTheConvertedBookmark()
        {
            var storage = new Engine011Storage();
            BookmarkStorageProvider.Factory = storage;
            // The converter moves every added bookmark to position 100, so both the stored record
            // and the listed bookmark carry 100 rather than 3.
            var manager = new TextBookmarkManager<Engine011Index>("book", b => Mark(b.BookmarkId, 100));
            manager.AddBookmark(Mark("a", 3));
            Assert.Equal(100, storage.Records.Single().StartIndex);
            Assert.Equal(100, ((Engine011Index)manager.GetBookmarkList().Single().Index).Value);
        }
    }

    public class Engine011PageElementsTests
    {
        /// <summary>"abab" on one line, 10x10 cells; index 3 has zero area before a gap line.</summary>
        static PageElementsWithCharacter Page()
        {
            // Indices 0 to 3 sit in a row of 10-wide cells at y 0; index 4 has zero size at
            // (0,100), exactly where index 5 starts.
            var page = new PageElementsWithCharacter();
            page.Add('a', 0, new Rect(0, 0, 10, 10), false);
            page.Add('b', 1, new Rect(10, 0, 10, 10), false);
            page.Add('a', 2, new Rect(20, 0, 10, 10), false);
            page.Add('b', 3, new Rect(30, 0, 10, 10), false);
            page.Add('\xfffd', 4, new Rect(0, 100, 0, 0), false);
            page.Add('c', 5, new Rect(0, 100, 10, 10), false);
            // An index of -1 is refused, and Add reports it by returning false.
            Assert.False(page.Add('x', -1, new Rect(0, 0, 1, 1), false));
            return page;
        }

        [Fact]
        public void GetIndex_ReversedDragSelectsForward_AndTakesZeroAreaCharsBefore()
        {
            var page = Page();
            // The drag runs from index 3 back to index 1, yet the result reads forward as 1 to 3,
            // giving "bab".
            Assert.True(page.GetIndex(new Point(35, 5), new Point(15, 5), out var i1, out var i2, out var text));
            Assert.Equal(("1", "3", "bab"), (i1, i2, text));

            // The point lies only in 'c', but zero-area index 4 at the same spot is taken as the
            // start, while its character stays out of the text.
            Assert.True(page.GetIndex(new Point(5, 105), new Point(5, 105), out i1, out i2, out text));
            Assert.Equal(("4", "5", "c"), (i1, i2, text));
            Assert.False(page.GetIndex(new Point(500, 500), new Point(5, 5), out i1, out i2, out text));
        }

        [Fact]
        public void GetRect_MergesNeighboursAndSplitsLines()
        {
            var page = Page();
            // The four touching cells on y 0 merge into one 40-wide rect, and 'c' on the lower
            // line gets its own.
            Assert.Equal(new[] { new Rect(0, 0, 40, 10), new Rect(0, 100, 10, 10) },
                page.GetRect(new Point(5, 5), new Point(5, 105)));
            // Each occurrence of "ab" (indices 0-1 and 2-3) gives its own 20-wide rect; they are
            // not merged into one.
            Assert.Equal(new[] { new Rect(0, 0, 20, 10), new Rect(20, 0, 20, 10) }, page.GetRect("ab"));
            Assert.Equal(2, page.GetRect("ba").Count() + page.GetRect("c").Count());
        }

        [Fact]
        public void GetRect_ByIndexes_UnknownEndsCoverThePageUnlessEmptyIsAsked()
        {
            var page = Page();
            // Reversed indices 2 and 1 cover cells 1 and 2: x 10, width 20.
            Assert.Equal(new[] { new Rect(10, 0, 20, 10) }, page.GetRect(new Engine011Index(2), new Engine011Index(1)));
            // With both indices past the page, the whole page comes back as one rect per line.
            Assert.Equal(2, page.GetRect(new Engine011Index(90), new Engine011Index(99)).Count());
            Assert.Empty(page.GetRect(new Engine011Index(90), new Engine011Index(99), true));
            // Start 2 with length 2 covers cells 2 and 3: x 20, width 20.
            Assert.Equal(new[] { new Rect(20, 0, 20, 10) }, page.GetRect(new Engine011Index(2), 2));
        }

        [Fact]
        public void SetTranslate_ScalesThenOffsetsAddedRects()
        {
            var page = new PageElementsWithCharacter();
            // The rect (1,1,2,2) comes out as (7,2,4,4): each value is doubled, then 5 is added to
            // x and 0 to y.
            page.SetTranslate(2, 5, 0);
            page.Add('a', 0, new Rect(1, 1, 2, 2), false);
            Assert.Equal(new[] { new Rect(7, 2, 4, 4) }, page.GetRect("a"));
        }
    }

    public class Engine011BookInfoTests
    {
        [Fact]
        public void BookInfoManager_FallsBackToTheCallbackWhenStorageHasNoDetail()
        {
            var detail = new BookDetail();
            BookInfoStorageProvider.Factory = new DefaultBookInfoStorageFactory();
            // The default storage has no detail for "id1", so the title is the id itself and the
            // info is the object the callback returns.
            var manager = new BookInfoManager("id1", () => detail);
            Assert.Equal("id1", manager.GetTitle());
            Assert.Same(detail, manager.GetBookInfo());
            Assert.False(manager.CanSetBookmark());
        }

        /// <summary>
        /// Comic and FixedText count as both fixed and arranged, Arranged only as arranged, and
        /// Default as neither.
        /// </summary>
        [Theory]
        [InlineData(LayoutMode.Default, false, false)]
        [InlineData(LayoutMode.Comic, true, true)]
        [InlineData(LayoutMode.FixedText, true, true)]
        [InlineData(LayoutMode.Arranged, false, true)]
        public void PolymorphicLayout_FixedIsNarrowerThanArranged(LayoutMode mode, bool isFixed, bool isArranged)
        {
            var layout = new Engine011Layout { Layout = mode };
            Assert.Equal(isFixed, layout.IsFixedLayout());
            Assert.Equal(isArranged, layout.IsArrangedLayout());
        }

        /// <summary>
        /// Only Layout is supplied, so both predicates depend on the mode alone.
        /// </summary>
        class Engine011Layout : IPolymorphicLayout { public LayoutMode Layout { get; set; } }
    }
}
