/*
 * Tests EbookFile's format properties, Item's signed device code, how a local path is resolved
 * from a file URL, and the expiry and notification rules of AvailableLimit.Limit. The format fact
 * changes the static format type with EbookFile.Init, and its finally block restores the ID-based
 * type so that later tests still see IDs.
 */
using System;
using Dalneto.Utils.IO;
using GarbeLia.Core.Book;
using Xunit;

namespace GarbeLia.Tests.Book
{
    public class EbookFileTests
    {
        [Fact]
        public void FormatComesFromThePathAsIdOrExtensionWithItsEncryptedFlag()
        {
            // The extension is upper case here, yet FileFormatExt comes back lower case, so the
            // lookup ignores case.
            var file = new EbookFile { FilePath = new FilePath("/books/title.ZBF") };
            Assert.Equal("XMD1", file.FileFormat);
            Assert.Equal(".zbf", file.FileFormatExt);
            Assert.Equal("XMD1|ibe", file.FileFormatWithEncryptedFlag);

            // Setting the combined value drives the other properties: the part before "|" picks
            // the format and the part after it sets IsEncrypted. "HBC1", which has no flag part,
            // still reads as encrypted.
            file.FileFormatWithEncryptedFlag = "PDF1|raw";
            Assert.Equal(".pdf", file.FileFormatExt);
            Assert.False(file.IsEncrypted);
            file.FileFormatWithEncryptedFlag = "HBC1";
            Assert.Equal("HBC1", file.FileFormat);
            Assert.True(file.IsEncrypted);

            // An extension with no known format gives an empty string, not null.
            Assert.Equal("", EbookFile.GetFileFormat("/books/title.omf"));
            EbookFile.Init(new ExtEbookFileFormatType());
            try
            {
                // Under the extension-based type, the format is the extension without its dot.
                Assert.Equal("book", EbookFile.GetFileFormat("/books/title.book"));
            }
            finally
            {
                EbookFile.Init(new IDEbookFileFormatType());
            }
        }

        [Fact]
        public void AnAllDeviceItemReadsItsSignedColumnValue()
        {
            var item = new Item { DeviceTypeCodeText = "-1" };
            Assert.Equal(Item.DEVICE_ALL, item.DeviceTypeCode);
        }

        [Fact]
        public void LocalPathIsTheFilePathOrAFileUrlWithoutScheme()
        {
            Assert.True(EbookFile.IsLocalFileUrl(null));
            Assert.False(EbookFile.IsLocalFileUrl("https://example.invalid/a.book"));

            Assert.Equal("/own/a.book", new EbookFile { FilePath = new FilePath("/own/a.book"), FileUrl = "x.book" }.GetLocalFilePath("/dir"));
            Assert.Equal("/dir/x.book", new EbookFile { FileUrl = "x.book" }.GetLocalFilePath("/dir"));
            Assert.Null(new EbookFile { FileUrl = "https://example.invalid/a.book" }.GetLocalFilePath("/dir"));
        }

        [Fact]
        public void LimitExpiresAfterItsDateAndNotifiesOnlyBeforeIt()
        {
            var now = new DateTime(2026, 12, 14);
            // A limit with no date never expires but always needs a notification. A past date
            // expires and stops the notification. With the notification date three days out,
            // notification starts only once "now" has passed it, so day 4 gives true.
            var none = new AvailableLimit.Limit();
            Assert.False(none.IsLimitDateExpired(now));
            Assert.True(none.IsLimitNotificationNeeded(now));

            var past = new AvailableLimit.Limit { LimitDate = now.AddDays(-1) };
            Assert.True(past.IsLimitDateExpired(now));
            Assert.False(past.IsLimitNotificationNeeded(now));

            var notifyLater = new AvailableLimit.Limit { LimitDate = now.AddDays(10), NotificationDate = now.AddDays(3) };
            Assert.False(notifyLater.IsLimitNotificationNeeded(now));
            Assert.True(notifyLater.IsLimitNotificationNeeded(now.AddDays(4)));
        }
    }
}
