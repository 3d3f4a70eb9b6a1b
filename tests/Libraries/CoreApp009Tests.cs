/*
 * Checks how CloudBook copies a sync record, how a record's purchase device type maps to a sync
 * content type, and when SearchKey and PageIndex count as holding a key or an index. Record builds
 * one filled record, so each test changes only the field it is about.
 */
using System;
using System.Linq;
using GarbeLia.Core.App.Book;
using GarbeLia.Core.App.DataAccess.Service;
using Info.GarbeLia.Database;
using Xunit;

namespace GarbeLia.Tests.Libraries
{
    public class CoreApp009Tests
    {
        static SyncProgramWrapper Record(CLI_LOCAL_PURCHASE_TYPE type) => new SyncProgramWrapper
        {
            syncId = "s1",
            programId = "p1",
            title = "Title",
            titleKana = "タイトル",
            authorArray = new[] { new AuthorWrapper { name = "著者", nameKana = "チョシャ" } },
            publisher = new PublisherWrapper { name = "Pub" },
            createDate = 86400,
            purchaseDeviceType = type,
        };

        [Fact]
        public void CloudBook_TakesTheSyncRecord()
        {
            var book = new CloudBook(Record(CLI_LOCAL_PURCHASE_TYPE.PTT_STORE_FILE_3Q));
            Assert.Equal(("s1", "p1", "Title", "タイトル"), (book.SyncIDStr, book.ProgramId, book.Title, book.TitleKana));
            Assert.Equal("チョシャ", book.Authors.Single().Kana);
            Assert.Equal("Pub", book.Publisher);
            // createDate is in seconds: 86400 is one day after the Unix epoch, which gives 2
            // January 1970 UTC.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), book.BuyDate);
            Assert.Equal(CLI_SYNC_CONTENT_TYPE.CLI_STORE_CONTENT, book.SyncContentType);
            // A CloudBook made without a record has an empty SyncIDStr, not null.
            Assert.Equal("", new CloudBook().SyncIDStr);
        }

        /// <summary>
        /// NONE_SAMPLE maps to store content, the same as the store file type in the first test. An
        /// unknown purchase type maps to other content.
        /// </summary>
        [Theory]
        [InlineData(CLI_LOCAL_PURCHASE_TYPE.PTT_PDF_FILE_CONTENTSJP, CLI_SYNC_CONTENT_TYPE.CLI_READERSTORE_PDF)]
        [InlineData(CLI_LOCAL_PURCHASE_TYPE.UNKOWN_CONTENTSJP, CLI_SYNC_CONTENT_TYPE.CLI_OTHER_CONTENT)]
        [InlineData(CLI_LOCAL_PURCHASE_TYPE.NONE_SAMPLE, CLI_SYNC_CONTENT_TYPE.CLI_STORE_CONTENT)]
        public void CloudBook_MapsThePurchaseTypeToAContentType(CLI_LOCAL_PURCHASE_TYPE purchase, CLI_SYNC_CONTENT_TYPE expected)
        {
            var record = Record(purchase);
            record.publisherStr = "Shown";
            var book = new CloudBook(record);
            Assert.Equal(expected, book.SyncContentType);
            // When publisherStr is set, Publisher returns it ("Shown") instead of the nested
            // publisher's name ("Pub").
            Assert.Equal("Shown", book.Publisher);
        }

        [Fact]
        public void SearchKey_BlankTextIsNoKey_ButADateOrShelfIs()
        {
            // A whitespace-only Title plus a ShelfName gives no key. An Ndc, a reading-date end
            // (even with the date flag off), or a ShelfId each count as a key.
            Assert.False(new SearchKey { Title = " ", ShelfName = "shelf" }.HasKey);
            Assert.True(new SearchKey { Ndc = "913" }.HasKey);
            Assert.True(new SearchKey { LastReadingDateEnd = DateTime.Today, IsLastReadingDateEnable = false }.HasKey);
            Assert.True(new SearchKey { ShelfId = "3" }.HasKey);
        }

        [Fact]
        public void PageIndex_HasIndexNeedsACursorOrAnIndex()
        {
            // A cursor of blanks is no cursor, while index 0 still counts as an index.
            Assert.False(PageIndex.CreateNext("  ", 20).HasIndex());
            Assert.True(PageIndex.CreateNext("c2").HasIndex());
            Assert.True(PageIndex.CreateIndex(0).HasIndex());
        }
    }
}
