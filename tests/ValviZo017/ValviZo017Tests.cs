/*
 * Exercises the viewer's data jobs through two extern aliases, one for the viewer assembly and one
 * for its SDK, with using aliases inside the namespace naming the viewer's types. Most tests build
 * a bookshelf database holding one book with ShelfWithBook, point the viewer's environment path at
 * it with AppConstants.SetEnvPath, and call ViewModelLocator.RegisterRepositories. They then go
 * through the locator's repositories, or through the bookmark and book-info storages keyed by the
 * book's file path. Because the locator and the environment path are static, each of those tests
 * repeats both steps, in that order, on its own database. The rest check the licence cache and
 * service, the zip reader, the transition mapping and the jobs that need a hidden string.
 */
extern alias valvizo;
extern alias viewersdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using Info.GarbeLia.Database;
using Ionic.Zip;
using Microsoft.Data.Sqlite;
using valvizo::GarbeLia.Two.ViewModel;
using viewersdk::GarbeLia.Core.Ebook.Engine.ReadingInfo;
using viewersdk::GarbeLia.Core.Viewer.Models;
using Xunit;

namespace GarbeLia.Tests.ValviZo017
{
    using AppConstants = valvizo::AppConstants;
    using BookmarkStorageFactory = valvizo::BookmarkStorageFactory;
    using BookmarkStorageFactory2 = valvizo::BookmarkStorageFactory2;
    using BookInfoStorageFactory = valvizo::BookInfoStorageFactory;
    using CryptoHelper = valvizo::CryptoHelper;
    using FileSettingStorage = valvizo::FileSettingStorage;
    using LibraryRepository = valvizo::LibraryRepository;
    using LicenseRepository = valvizo::LicenseRepository;
    using LicenseService = valvizo::LicenseService;
    using ReaderFactory = valvizo::ReaderFactory;
    using ResourceStrings = valvizo::ResourceStrings;

    /// <summary>
    /// The viewer's jobs that run without WPF: its library and annotation database, its licence
    /// cache, the book files the engine asks for, its settings rules, and where its hidden strings
    /// stop it. Every test works on files in its own temp folder.
    /// </summary>
    [Collection("ValviZo017")]
    public class ValviZo017Tests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, so each database and book file belongs to one test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "h8v" + Guid.NewGuid().ToString("N"));

        public ValviZo017Tests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Releases pooled SQLite connections that would keep shelf.db open, so the folder can
            // be deleted; a delete that still fails is ignored.
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        /// <summary>A bookshelf database holding one book; returns the database path.</summary>
        private string ShelfWithBook(string book)
        {
            // The program p1, titled t1, has one item, item-1, whose single file is the given book
            // path marked as downloaded.
            string db = Path.Combine(folder, "shelf.db");
            using (var common = new CommonDatabaseWrapper(db))
            {
                var program = new ProgramDetailWrapper { programId = "p1", title = "t1", shelfId = -1, authorArray = new AuthorWrapper[0] };
                program.itemDetailArray = new[] { new ItemDetailWrapper { itemId = "item-1", fileArray = new[] { new FileInformationWrapper { path = book, downloadStatus = (int)CLI_DOWNLOAD_STATUS.DL_DOWNLOAD_FINISHED } } } };
                // insertProgram reports success as true, and the wrapper is disposed before the
                // path is handed back.
                Assert.True(common.insertProgram(program));
            }
            return db;
        }

        [Fact]
        public void Repositories_OpenTheActiveBookshelf_FindBookAndKeepItsAnnotations()
        {
            string book = Path.Combine(folder, "a.epub");
            // Each test points the viewer at its own shelf first and only then registers the
            // repositories.
            AppConstants.SetEnvPath(ShelfWithBook(book));
            ViewModelLocator.RegisterRepositories();

            int bookId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(book);
            Assert.True(bookId > 0);
            // A path that is not on the shelf gives -1 instead of throwing.
            Assert.Equal(-1, ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(Path.Combine(folder, "none.epub")));

            var viewer = ViewModelLocator.GetViewerRepository();
            // A user marker from index 5 to 9 is listed as an annotation and not as a bookmark,
            // and deleting it by the returned id empties the list again.
            int id = viewer.AddAnnotation(new AnnotationWrapper { bookId = bookId, markType = CLI_ANNOTATION_TYPE.UserMarker, startIndex = 5, endIndex = 9, body = "word" });
            Assert.Equal(new[] { "word" }, viewer.GetAnnotationArray(bookId).Select(a => a.body));
            Assert.Empty(viewer.GetBookmarkArray(bookId));
            Assert.True(viewer.DeleteAnnotation(id));
            Assert.Empty(viewer.GetAnnotationArray(bookId));
        }

        [Fact]
        public void RatingIsStoredWithTheBookInTheLibrary()
        {
            string book = Path.Combine(folder, "r.epub");
            AppConstants.SetEnvPath(ShelfWithBook(book));
            ViewModelLocator.RegisterRepositories();
            var library = ViewModelLocator.GetViewerLibraryRepository();
            int bookId = library.FindLibraryId(book);

            // As BookRatingViewModel stores a rate: doubled scale, no comment, not resent.
            Assert.True(library.HasLibraryItem(bookId, 8, null, 0));

            // GetBookInformation is on the concrete LibraryRepository, so the locator's value is
            // cast; the stored rate is the 8 that was passed.
            Assert.Equal(8, ((LibraryRepository)library).GetBookInformation(bookId).rate);
        }

        [Fact]
        public void LastReadPage_SavedOnClose_ComesBackOnTheNextOpen()
        {
            string book = Path.Combine(folder, "l.epub");
            AppConstants.SetEnvPath(ShelfWithBook(book));
            ViewModelLocator.RegisterRepositories();

            // As the bridge's SaveReadingState hands the engine's last page to the bookmark storage.
            var lastPage = new Bookmark { Type = (short)Bookmark.BookmarkType.LastPage, CharacterIndex = 1234 };
            // A LastPage bookmark is written to the book's reading record, not stored as an
            // ordinary bookmark.
            new BookmarkStorageFactory().Get(book).Add(ref lastPage);

            // The record that the storage's Load turns into the last-page bookmark (its title is a hidden string).
            int bookId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(book);
            // lastIndex holds the CharacterIndex of 1234 given to the LastPage bookmark.
            Assert.Equal(1234, ViewModelLocator.GetViewerRepository().GetReadingInfo(bookId).lastIndex);
        }

        [Fact]
        public void LastReadPage_RemovedBeforeTheTopIsStored_KeepsTheBookmarkWithItsId()
        {
            string book = Path.Combine(folder, "t.epub");
            AppConstants.SetEnvPath(ShelfWithBook(book));
            ViewModelLocator.RegisterRepositories();
            var storage = new BookmarkStorageFactory().Get(book);
            var mark = new Bookmark { Type = (short)Bookmark.BookmarkType.Bookmark, CharacterIndex = 50, Title = "p.3" };
            storage.Add(ref mark);
            int bookId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(book);

            // As the bridge's SaveReadingState replaces the loaded last page, whose id is the reading record's.
            var lastPage = new Bookmark { Type = (short)Bookmark.BookmarkType.LastPage, BookmarkId = ViewModelLocator.GetViewerRepository().GetReadingInfo(bookId).readingId };
            // The last-page bookmark and the ordinary bookmark share one id here, so the check
            // below shows that removing a LastPage entry leaves the ordinary bookmark in place.
            Assert.Equal(mark.BookmarkId, lastPage.BookmarkId);
            storage.Remove(lastPage);

            // The ordinary bookmark's title comes back as the body of the only bookmark left.
            Assert.Equal(new[] { "p.3" }, ViewModelLocator.GetViewerRepository().GetBookmarkArray(bookId).Select(a => a.body));
        }

        [Fact]
        public void Graffiti_IsStoredWithItsAnnotation()
        {
            string book = Path.Combine(folder, "g.epub");
            AppConstants.SetEnvPath(ShelfWithBook(book));
            ViewModelLocator.RegisterRepositories();
            // One stroke from (1,2) to (5,6) through (3,4.5); the fractional y shows whether
            // coordinates are kept as doubles.
            var line = new GraffitiLine { startPoint = new Point(1, 2), endPoint = new Point(5, 6), pointArray = new List<Point> { new Point(3, 4.5) } };
            var drawing = new Bookmark
            {
                MarkType = (int)CLI_ANNOTATION_TYPE.UserMarker, StartCharacterIndex = 10, EndCharacterIndex = 12,
                GraffitiAnnotation = new GraffitiAnnotation { graffitiId = "g1", lastDate = 99, jsonVersion = 1.5, lineWidth = GraffitiLineWidth.LineWidth_Thick, graffitiLineArray = new List<GraffitiLine> { line } },
            };

            // As the bridge stores an annotation from the engine: new, then updated under its id.
            var storage = new BookmarkStorageFactory2().Get(book);
            storage.Add(ref drawing);
            int bookId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(book);
            var graffiti = ViewModelLocator.GetViewerRepository().GetAnnotationArray(bookId).Single().graffiti;
            // Boxed values are compared with Equals, so lastDate is written as 99L: an int 99
            // would not equal the stored long.
            Assert.Equal(new object[] { "g1", 99L, 1.5, CLI_GRAFFITI_LINE_WIDTH.LINEWIDTH_THICK }, new object[] { graffiti.graffitiId, graffiti.lastDate, graffiti.jsonVersion, graffiti.lineWidth });
            var stored = graffiti.graffitiLineArray.Single();
            // The 4.5 makes the array double, so the integer coordinates are compared as doubles
            // too.
            Assert.Equal(new[] { 1, 2, 5, 6, 3, 4.5 }, new[] { stored.startPoint.x, stored.startPoint.y, stored.endPoint.x, stored.endPoint.y, stored.pointArray.Single().x, stored.pointArray.Single().y });

            // The same line is appended again and the drawing re-added; Single() passing with two
            // lines shows the stored annotation was updated, not duplicated.
            drawing.GraffitiAnnotation.graffitiLineArray.Add(line);
            storage.Add(ref drawing);
            Assert.Equal(2, ViewModelLocator.GetViewerRepository().GetAnnotationArray(bookId).Single().graffiti.graffitiLineArray.Length);
        }

        [Fact]
        public void TwoLookupsAtOnce_BothGetTheItemId()
        {
            string book = Path.Combine(folder, "t.epub");
            AppConstants.SetEnvPath(ShelfWithBook(book));
            ViewModelLocator.RegisterRepositories();
            int bookId = ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(book);

            // Two lookups at once, as BookRatingViewModel.SubmitRating starts them, each made many times over.
            var together = new System.Threading.Barrier(2);
            Func<int> lookups = () =>
            {
                together.SignalAndWait();
                return Enumerable.Range(0, 10000).Count(_ => ViewModelLocator.GetViewerCommonRepository().GetItemId(bookId) == "item-1");
            };
            Task<int> first = Task.Factory.StartNew(lookups), second = Task.Factory.StartNew(lookups);
            Assert.Equal(new[] { 10000, 10000 }, new[] { first.Result, second.Result });
        }

        [Fact]
        public void BookInfo_ForTheEngine_ComesFromTheBookshelf()
        {
            string book = Path.Combine(folder, "i.epub");
            AppConstants.SetEnvPath(ShelfWithBook(book));
            ViewModelLocator.RegisterRepositories();

            // The info is looked up by file path: the positive id and the title t1 come from the
            // shelf ShelfWithBook wrote, and a path not on the shelf gives info that refuses
            // bookmarks.
            var info = new BookInfoStorageFactory().Get(book);
            Assert.True(info.GetBookId() > 0);
            Assert.Equal("t1", info.GetTitle());
            Assert.True(info.CanSetBookmark());
            Assert.False(new BookInfoStorageFactory().Get(Path.Combine(folder, "none.epub")).CanSetBookmark());
        }

        [Fact]
        public void LicenceCache_UnknownKeyHasNoSecret()
        {
            var licences = new LicenseRepository(Path.Combine(folder, "licence.db"), () => "machine");
            // On a new cache file, a key id and name that were never stored give null instead of
            // throwing.
            Assert.Null(licences.LoadSecret("key-id", "key-name"));
        }

        [Fact]
        public void LicenceGrant_RefusesWithoutContentOrKey()
        {
            var service = new LicenseService();
            // A null content id or a null key each throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => service.Grant(null, "key"));
            Assert.Throws<ArgumentNullException>(() => service.Grant("content", null));
            // Unset settings do not pass the sample check: it needs the licence server.
            Assert.ThrowsAny<Exception>(() => service.CheckSampleContentDownloadable("content"));
        }

        [Fact]
        public void ReaderFactory_ReadsTheEntriesOfABookFile()
        {
            string book = Path.Combine(folder, "c.epub");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("OEBPS/page1.xhtml", "<p>1</p>");
                zip.Save(book);
            }
            using (var reader = new ReaderFactory().Create(book))
            {
                // The archive holds one entry, so Count is 1, and its text comes back unchanged
                // through OpenStream.
                Assert.Equal(1, reader.Count);
                Assert.True(reader.ContainsEntry("OEBPS/page1.xhtml"));
                Assert.False(reader.ContainsEntry("OEBPS/page2.xhtml"));
                using (var text = new StreamReader(reader["OEBPS/page1.xhtml"].OpenStream()))
                {
                    Assert.Equal("<p>1</p>", text.ReadToEnd());
                }
                Assert.True(reader.ReadyForRead);
            }
            string notZip = Path.Combine(folder, "d.epub");
            File.WriteAllText(notZip, "not a zip archive");
            // A text file with a book extension is refused when the reader is created, before any
            // entry is read.
            Assert.ThrowsAny<Exception>(() => new ReaderFactory().Create(notZip));
        }

        [Fact]
        public void PageTransition_GivesThePageEffect()
        {
            // Only Curl maps to the shadowed effect; Slide and Roll both give None.
            Assert.Equal(PageEffect.UseShadow, FileSettingStorage.MapTransitionToEffect(PageTransition.Curl));
            Assert.Equal(PageEffect.None, FileSettingStorage.MapTransitionToEffect(PageTransition.Slide));
            Assert.Equal(PageEffect.None, FileSettingStorage.MapTransitionToEffect(PageTransition.Roll));
        }

        [Fact]
        public void HiddenStrings_JobsThatNeedOneStopThere()
        {
            // Loading this resource id and encrypting a secret both need a hidden string, so both
            // throw.
            Assert.ThrowsAny<Exception>(() => ResourceStrings.LoadString(1043342401));
            var secret = new SecureString();
            secret.AppendChar('x');
            Assert.ThrowsAny<Exception>(() => CryptoHelper.Encrypt(secret));
            // A blank text is refused before the hidden key is needed.
            string plain;
            SecureString securePlain;
            Assert.False(CryptoHelper.Decrypt(" ", false, out plain, out securePlain));
        }
    }
}
