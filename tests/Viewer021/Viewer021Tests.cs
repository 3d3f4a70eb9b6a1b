extern alias viewer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using viewer::GarbeLia.Two.ViewModel;
using GarbeLia.Viewer.Util.Engine.ReadingInfo;
using Info.GarbeLia.Database;
using Microsoft.Data.Sqlite;
using viewer::ValviZo;
using Xunit;

namespace GarbeLia.Tests.Viewer021
{
    using AppInitializer = viewer::AppInitializer;
    using ViewerInstanceManager = viewer::ViewerInstanceManager;
    using BookmarkStorageFactory = viewer::BookmarkStorageFactory;
    using BookmarkStorageFactory2 = viewer::BookmarkStorageFactory2;
    using IbeBookReader = viewer::IbeBookReader;
    using ServiceProvider = viewer::ServiceProvider;
    using SettingStorageFactory = viewer::SettingStorageFactory;
    using AppInfo = viewer::GarbeLia.AppInfo;

    /// <summary>A reading position kept as a plain number, the form the viewer's storages keep.</summary>
    public class Viewer021Index : ICharacterIndex
    {
        public long Value;
        public int Version { get; set; }
        public string Serialize() => Value.ToString();
        /// <summary>
        /// long.Parse throws FormatException on non-numeric text. The version is ignored because
        /// there is only one form.
        /// </summary>
        public void Deserialize(string serializedData) => Value = long.Parse(serializedData);
        public void Deserialize(string serializedData, int version) => Deserialize(serializedData);
        public bool Upgrade() => false;
        /// <summary>
        /// The cast throws InvalidCastException when compared with any other ICharacterIndex type.
        /// </summary>
        public int CompareTo(ICharacterIndex other) => Value.CompareTo(((Viewer021Index)other).Value);
    }

    /// <summary>
    /// The viewer's jobs that run without WPF: its bookmark storages, its registration with the
    /// viewer registry, its library database and licence cache. Every test runs on files in its
    /// own temp folder; the library database is the one the viewer's repositories open.
    /// </summary>
    [Collection("Viewer021")]
    public class Viewer021Tests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "h9v" + Guid.NewGuid().ToString("N"));

        public Viewer021Tests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        private static Bookmark Mark(string title, long pos, short type = 0) =>
            new Bookmark { Title = title, Type = type, Index = new Viewer021Index { Value = pos } };

        /// <summary>Points the viewer's repositories at a fresh library holding one book; returns its path.</summary>
        private string LibraryWithBook(string title, string book = null)
        {
            string db = Path.Combine(folder, "library.db");
            book = book ?? Path.Combine(folder, title + ".epub");
            using (var common = new CommonDatabaseWrapper(db))
            {
                var program = new ProgramDetailWrapper { programId = title, title = title, shelfId = -1, authorArray = new AuthorWrapper[0] };
                program.itemDetailArray = new[] { new ItemDetailWrapper { fileArray = new[] { new FileInformationWrapper { path = book, downloadStatus = (int)CLI_DOWNLOAD_STATUS.DL_DOWNLOAD_FINISHED } } } };
                Assert.True(common.insertProgram(program));
            }
            // The path is set before registration so that the repositories open this library.
            AppInfo.SetDatabaseFilePath(db);
            ViewModelLocator.RegisterRepositories();
            return book;
        }

        [Fact]
        public void XmlBookmarks_OneStoragePerPath_SavedAndReadBack()
        {
            string book = Path.Combine(folder, "a.epub");
            var factory = new BookmarkStorageFactory();
            var bookmarks = ((IBookmarkStorageFactory)factory).Get(book);
            // One storage object serves both interfaces for a path.
            Assert.Same(bookmarks, ((IAnnotationStorageFactory)factory).Get(book));

            bookmarks.Add(Mark("first", 120));
            bookmarks.Add(Mark("last page", 900, (short)Bookmark.BookmarkType.LastPage));
            bookmarks.Save(null);
            // Save writes the bookmarks to an XML file named after the book with ".xml" appended.
            Assert.True(File.Exists(book + ".xml"));

            // Another book gets its own storage; going back reads the file again.
            Assert.Empty(((IBookmarkStorageFactory)factory).Get(Path.Combine(folder, "b.epub")).Load<Viewer021Index>());
            var loaded = ((IBookmarkStorageFactory)factory).Get(book).Load<Viewer021Index>();
            Assert.Equal(new[] { "first", "last page" }, loaded.Select(b => b.Title));
            Assert.Equal(new long[] { 120, 900 }, loaded.Select(b => ((Viewer021Index)b.Index).Value));
            Assert.Equal((short)Bookmark.BookmarkType.LastPage, loaded[1].Type);
        }

        [Fact]
        public void XmlBookmarks_UpdateAndRemoveMatchById_BadFileReadsEmpty()
        {
            string book = Path.Combine(folder, "c.epub");
            var storage = new XmlBookmarkAnnotationStorage(book);
            var kept = new CompatibleAnnotation { AnnotationId = "caller's id", Body = "one", BookmarkFlag = true };
            storage.Add(kept);
            // Add replaces the caller's id with its own.
            Assert.NotEqual("caller's id", kept.AnnotationId);

            // An unknown id is ignored.
            storage.Update(new CompatibleAnnotation { AnnotationId = "unknown", Body = "ignored" });
            // An annotation without an id is added as a new one: "two" is read back.
            storage.Update(new CompatibleAnnotation { Body = "two" });
            // Updating by id changes the body and position but keeps the annotation's place in the
            // list.
            storage.Update(new CompatibleAnnotation { AnnotationId = kept.AnnotationId, Body = "one, moved", StartIndex = 7 });
            storage.Remove(new CompatibleAnnotation { AnnotationId = "unknown" });
            storage.Save();

            var read = new XmlBookmarkAnnotationStorage(book).LoadCompatibleAnnotation();
            Assert.Equal(new[] { "one, moved", "two" }, read.Select(a => a.Body));
            Assert.Equal(7, read[0].StartIndex);

            File.WriteAllText(book + ".xml", "<annotations><annotation>");
            // A truncated XML file reads as no annotations instead of throwing.
            Assert.Empty(new XmlBookmarkAnnotationStorage(book).LoadCompatibleAnnotation());
        }

        [Fact]
        public void XmlBookmarks_FileThatCannotBeReadIsNotOverwritten()
        {
            string book = Path.Combine(folder, "d.epub");
            var first = new XmlBookmarkAnnotationStorage(book);
            first.Add(new CompatibleAnnotation { Body = "kept", BookmarkFlag = true });
            first.Save();

            var second = new XmlBookmarkAnnotationStorage(book);
            // With the file locked against all sharing, the load fails and reads as empty.
            using (File.Open(book + ".xml", FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.Empty(second.LoadCompatibleAnnotation());
            // Saving after a failed load must not replace the file with the empty list.
            second.Save();

            Assert.Equal(new[] { "kept" }, new XmlBookmarkAnnotationStorage(book).LoadCompatibleAnnotation().Select(a => a.Body));
        }

        [Fact]
        public void XmlBookmarks_TextThatCannotBeWrittenLeavesTheFile()
        {
            string book = Path.Combine(folder, "e.epub");
            var storage = new XmlBookmarkAnnotationStorage(book);
            storage.Add(new CompatibleAnnotation { Body = "kept", BookmarkFlag = true });
            storage.Save();

            // A lone high surrogate cannot be written as XML. The whole save is dropped, including
            // the earlier entries, and the previous file stays.
            storage.Add(new CompatibleAnnotation { Body = "half \uD800", BookmarkFlag = true });
            storage.Save();

            Assert.Equal(new[] { "kept" }, new XmlBookmarkAnnotationStorage(book).LoadCompatibleAnnotation().Select(a => a.Body));
        }

        [Fact]
        public void LibraryBookmarks_SavedInTheDatabase_ReadingPositionKeptApart()
        {
            string book = LibraryWithBook("Novel");
            IBookmarkStorage storage = new BookmarkStorageFactory2().Get(book);
            var mark = Mark("chapter 2", 4200);
            storage.Add(mark);
            Assert.True(int.Parse(mark.BookmarkId) > 0);
            storage.Add(mark); // already stored: nothing is added
            // Type 1 is stored as the reading position, not as a bookmark. It loads under the
            // title "lastIndex" whatever title was given.
            storage.Add(Mark("position", 5000, 1));

            var loaded = new BookmarkStorageFactory2().Get(book).Load<Viewer021Index>();
            // Bookmarks come first and the reading position last.
            Assert.Equal(new[] { "chapter 2", "lastIndex" }, loaded.Select(b => b.Title));
            Assert.Equal(new long[] { 4200, 5000 }, loaded.Select(b => ((Viewer021Index)b.Index).Value));

            storage.Remove(loaded[0]);
            Assert.Equal(new[] { "lastIndex" }, storage.Load<Viewer021Index>().Select(b => b.Title));

            // A book the library does not hold has no storage to write to.
            var unknown = new BookmarkStorageFactory2().Get(Path.Combine(folder, "elsewhere.epub"));
            // A book not in the library has no storage, so the bookmark is dropped without an
            // error.
            unknown.Add(Mark("lost", 1));
            Assert.Empty(unknown.Load<Viewer021Index>());
        }

        [Fact]
        public void LibraryBookmarks_RemovingTheReadingPosition_KeepsTheBookmarkWithItsId()
        {
            string book = LibraryWithBook("Essay");
            IBookmarkStorage storage = new BookmarkStorageFactory2().Get(book);
            storage.Add(Mark("chapter 1", 100));
            var loaded = storage.Load<Viewer021Index>();
            // In a new library the first bookmark row and the book's reading record share an id.
            Assert.Equal(loaded[0].BookmarkId, loaded[1].BookmarkId);

            // Removing the reading position by its id keeps both the bookmark and the reading
            // record.
            storage.Remove(loaded[1]);
            Assert.Equal(new[] { "chapter 1", "lastIndex" }, storage.Load<Viewer021Index>().Select(b => b.Title));
        }

        [Fact]
        public void LibraryBookmarks_BookNeverRead_OpensAtTheStart()
        {
            string book = LibraryWithBook("New");
            var loaded = new BookmarkStorageFactory2().Get(book).Load<Viewer021Index>();
            Assert.Equal(new[] { "lastIndex" }, loaded.Select(b => b.Title));
            // A book never read starts at position 0.
            Assert.Equal(0, ((Viewer021Index)loaded[0].Index).Value);
        }

        /// <summary>Runs a job with the user's local application data in the test's folder.</summary>
        private void InLocalData(Action job)
        {
            string before = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // On Unix, .NET resolves LocalApplicationData from XDG_DATA_HOME. Restoring a null
            // value unsets the variable again.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            try { job(); }
            finally { Environment.SetEnvironmentVariable("XDG_DATA_HOME", before); }
        }

        [Fact]
        public void ViewerSettings_SavedPerBook_OtherBooksStartFromTheLastSaved() => InLocalData(() =>
        {
            // The viewer names a book's settings after the last part of its Windows path.
            string book = LibraryWithBook("Comic", @"C:\Books\Comic.epub");
            var storage = new SettingStorageFactory().Get(book);
            var rtl = new GarbeLia.Core.Viewer.Models.ViewerSetting { BookId = "b1", FilePath = book, Font = "YuMincho", FontScale = 1.5, TextDirection = 2 };
            storage.SaveViewerSetting(rtl);

            var fallback = new GarbeLia.Core.Viewer.Models.ViewerSetting { TextDirection = 0 };
            var read = new SettingStorageFactory().Get(book).LoadViewerSetting(fallback);
            Assert.Equal("b1", read.BookId);
            Assert.Equal(1.5, read.FontScale);
            Assert.Equal(2, read.TextDirection); // the library's turning direction: right to left

            // Another book takes the last saved look but keeps its own identity and direction.
            var other = new SettingStorageFactory().Get(@"C:\Books\Other.epub").LoadViewerSetting(fallback);
            Assert.Equal("YuMincho", other.Font);
            // The other book takes the look but not the saved BookId or direction; its direction
            // comes from the fallback.
            Assert.Equal(string.Empty, other.BookId);
            Assert.Equal(0, other.TextDirection);
        });

        [Fact]
        public void MemberDatabases_NamedByHashedMember_CreatedFromTheTemplateOnce() => InLocalData(() =>
        {
            AppInfo.SetDatabaseFilePath(null);
            Assert.True(AppInitializer.IsDatabaseMissing("alice"));
            AppInitializer.SelectDatabaseFile("alice", false);
            string alice = AppInfo.CurrentDatabaseFilePath;
            Assert.True(File.Exists(alice));
            Assert.False(AppInitializer.IsDatabaseMissing("alice"));
            Assert.True(AppInitializer.IsDatabaseMissing("bob"));

            // The reserved record names the database the next start opens.
            File.WriteAllText(AppInfo.ReservedFilePath, Path.GetFileNameWithoutExtension(alice));
            AppInitializer.SelectDatabaseFile(null, true);
            // Selecting with no member falls back to the default database.
            Assert.Equal(AppInfo.DefaultDatabaseFilePath, AppInfo.CurrentDatabaseFilePath);
            AppInitializer.LoadDatabase(false, true);
            // Loading with the reserved record in place opens the reserved database.
            Assert.Equal(alice, AppInfo.CurrentDatabaseFilePath);
            AppInitializer.LoadDatabase(true, true);
            Assert.Equal(AppInfo.DefaultDatabaseFilePath, AppInfo.CurrentDatabaseFilePath);
        });

        [Fact]
        public void EncryptedBook_WithoutALicence_DoesNotOpen()
        {
            LibraryWithBook("Licensed");
            string book = Path.Combine(folder, "licensed.zip");
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry("page1.jpg", new byte[] { 1, 2, 3 });
                // The archive comment carries the content id the reader looks up.
                zip.Comment = "content-1";
                zip.Save(book);
            }
            GarbeLia.Core.App.DataAccess.Service.Services.Init(new ServiceProvider());
            // No licence is held for this content, so constructing the reader throws.
            Assert.ThrowsAny<Exception>(() => new IbeBookReader(book, System.Text.Encoding.UTF8));
        }

        [Fact]
        public void ViewerRegistry_Unreachable_TheViewerOpensTheBookItself()
        {
            string book = Path.Combine(folder, "d.epub");
            // With the registry unreachable, no running viewer takes the book. Registering and
            // unregistering must not throw.
            Assert.False(ViewerInstanceManager.ActivateExisting(book));
            ViewerInstanceManager.RegisterFile(book);
            ViewerInstanceManager.UnregisterFile(book, false);
            Assert.False(ViewerInstanceManager.ActivateExisting(book));
        }

        [Fact]
        public void UserRepository_StoredSecret_ReadsBackWithoutPadding()
        {
            string before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            try
            {
                // The repository's key file and the DPAPI keys lie in the test's folder.
                var repo = new viewer::GarbeLia.Two.Business.UserRepository(Path.Combine(folder, "user.db"));
                var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // The two private overloads are told apart by parameter type: SecureString to
                // string encrypts, string to SecureString decrypts.
                var encrypt = repo.GetType().GetMethod("ToSecureStringWithAES", flags, null, new[] { typeof(System.Security.SecureString) }, null);
                var decrypt = repo.GetType().GetMethod("ToSecureStringWithAES", flags, null, new[] { typeof(string) }, null);
                var secret = new System.Security.SecureString();
                foreach (char c in "pass1") secret.AppendChar(c);

                var read = (System.Security.SecureString)decrypt.Invoke(repo, new[] { encrypt.Invoke(repo, new object[] { secret }) });
                // "pass1" has 5 characters; any padding left after decryption would make it
                // longer.
                Assert.Equal(5, read.Length);
            }
            finally { Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before); }
        }
    }
}
