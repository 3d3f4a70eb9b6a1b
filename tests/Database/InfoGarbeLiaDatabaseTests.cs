/*
 * Runs the library, common and licence wrappers against a new member.db in a uniquely named temp
 * folder. Books are registered through insertProgram and then looked up by product ID, so each
 * fact works with the IDs the database assigned. The facts cover shelf order, reading limits, the
 * secret password, licence keys and bringing an older file up to the current schema.
 */
using System;
using System.IO;
using System.Linq;
using Info.GarbeLia.Database;
using Microsoft.Data.Sqlite;
using Xunit;

namespace GarbeLia.Tests.Database
{
    /// <summary>013's wrappers on a database file in a temp folder, called as 016's repositories call them.</summary>
    public class InfoGarbeLiaDatabaseTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "h3db" + Guid.NewGuid().ToString("N"));
        private readonly string dbPath;

        public InfoGarbeLiaDatabaseTests()
        {
            Directory.CreateDirectory(folder);
            dbPath = Path.Combine(folder, "member.db");
        }

        public void Dispose()
        {
            // Pools are cleared first so that no pooled connection keeps the file open. An
            // IOException from the delete is swallowed, so cleanup never fails a test.
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        // A book as 016's CommonRepository registers an imported file.
        private static int AddBook(CommonDatabaseWrapper common, int shelfId, string title)
        {
            // The product ID is the title, so the title is also the lookup key. The book has one
            // item with one file marked download finished, and the shelf fact expects every such
            // book to read as downloaded.
            var program = new ProgramDetailWrapper { programId = title, title = title, shelfId = shelfId, authorArray = new AuthorWrapper[0] };
            program.itemDetailArray = new[] { new ItemDetailWrapper { fileArray = new[] { new FileInformationWrapper { path = title + ".epub", downloadStatus = (int)CLI_DOWNLOAD_STATUS.DL_DOWNLOAD_FINISHED } } } };
            Assert.True(common.insertProgram(program));
            return common.getBookIdByProductId(title);
        }

        [Fact]
        public void ShelfAndBooks_RegisteredReadBackAndMoved()
        {
            using (var library = new LibraryDatabaseWrapper(dbPath))
            using (var common = new CommonDatabaseWrapper(dbPath))
            {
                Assert.True(library.registDefaultBookShelf(true));
                int bookShelfId = library.getDefaultBookShelfID();
                int shelfId = library.registShelfBase(bookShelfId, 5, "Novels");
                int a = AddBook(common, shelfId, "A"), b = AddBook(common, shelfId, "B"), c = AddBook(common, shelfId, "C");

                var shelf = library.getShelfArray(bookShelfId, 1, 0).Single(s => s.shelfId == shelfId);
                Assert.Equal("Novels", shelf.name);
                Assert.Equal(3, shelf.bookCount);
                Assert.Equal(new[] { a, b, c }, library.getBookArrayEx(shelfId, 1, 0).Select(x => x.bookId));
                Assert.True(library.getBookArrayEx(shelfId, 1, 0).All(x => x.downloaded));

                // Moving c to position 0 puts it first and keeps the others in order, so A, B, C
                // becomes C, A, B. With shelf ID 9999, which this test never creates, the call
                // returns false.
                Assert.True(library.updateBookPosition(new[] { c }, 1, shelfId, 0));
                Assert.Equal(new[] { c, a, b }, library.getBookArrayEx(shelfId, 1, 0).Select(x => x.bookId));
                Assert.Equal(0, library.getBookInformation(c).shelfPosition);
                Assert.False(library.updateBookPosition(new[] { a }, 1, 9999, 0));
            }
        }

        [Fact]
        public void ReadingLimit_OverOnlyOncePassed()
        {
            using (var library = new LibraryDatabaseWrapper(dbPath))
            using (var common = new CommonDatabaseWrapper(dbPath))
            {
                int bookId = AddBook(common, -1, "Limited");
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                Assert.False(library.isReadingLimitOver(bookId));
                // A limit ending an hour from now is not over. One that ended a minute ago is
                // over, and existLimitedContent then counts exactly that one book.
                Assert.True(library.updateReadingLimit(bookId, now + 3600, now));
                Assert.False(library.isReadingLimitOver(bookId));
                Assert.True(library.updateReadingLimit(bookId, now - 60, now - 3600));
                Assert.True(library.isReadingLimitOver(bookId));
                Assert.Equal(1, library.existLimitedContent());
            }
        }

        [Fact]
        public void SecretPassword_OnlyTheRegisteredOneIsAccepted()
        {
            using (var library = new LibraryDatabaseWrapper(dbPath))
            {
                // Before any password is registered, even the empty string is refused. After
                // resetSecretPasswordAndFlags, the old password is refused again.
                Assert.False(library.isExistsSecretPassword());
                Assert.False(library.checkSecretPassword(""));
                Assert.True(library.registSecretPassword("s3cret"));
                Assert.True(library.checkSecretPassword("s3cret"));
                Assert.False(library.checkSecretPassword("wrong"));
                Assert.True(library.resetSecretPasswordAndFlags());
                Assert.False(library.checkSecretPassword("s3cret"));
            }
        }

        [Fact]
        public void LicenseKey_StoredReadAndRemovedPerMemberAndApp()
        {
            using (var license = new LicenseDatabaseWrapper(dbPath))
            {
                // addLicense takes the member before the app, while removeLicense takes the app
                // first. A lookup for another member with the same app gives null.
                license.addLicense("memberHash", "app", "keyId", "encryptedKey");
                var stored = license.getLicense("memberHash", "app");
                Assert.Equal("keyId", stored.key_id);
                Assert.Equal("encryptedKey", stored.key);
                Assert.Null(license.getLicense("otherMember", "app"));
                license.removeLicense("app", "memberHash");
                Assert.Null(license.getLicense("memberHash", "app"));
            }
        }

        [Fact]
        public void DBUpdateAll_BringsAnOlderTemplateToTheCurrentSchema()
        {
            // The template holds only a two-column book table with one row. Its connection is
            // closed and the pools are cleared before DBUpdateAll scans the folder, so the file is
            // not held open.
            string template = Path.Combine(folder, "template.db");
            using (var old = new SqliteConnection("Data Source=" + template))
            {
                old.Open();
                var command = old.CreateCommand();
                command.CommandText = "CREATE TABLE book (book_id INTEGER PRIMARY KEY, title TEXT); INSERT INTO book (title) VALUES ('kept');";
                command.ExecuteNonQuery();
            }
            SqliteConnection.ClearAllPools();

            Assert.True(new DBUpdaterWrapper().DBUpdateAll(folder));

            using (var library = new LibraryDatabaseWrapper(template))
            {
                // The old row survives the upgrade, and shelf lookups, which the template never
                // had, now work and return nothing.
                Assert.Equal("kept", library.getBookInformation(1).title);
                Assert.Empty(library.getBookShelfArray(true));
            }
        }
    }
}
