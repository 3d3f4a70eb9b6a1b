/*
 * Drives OpenReader against small books written into a per-instance temp folder and checks three
 * things: which program it would start, the arguments it passes, and that it holds the book locked
 * until disposed. OpenAndFail lets Open throw, then reads the chosen program back from the private
 * _reader process's StartInfo. AssertLocked probes the lock with an exclusive open. The zip case
 * also expects the unpacked book under the temp BookReader folder to be locked while the reader
 * lives. DeleteTempFiles is checked against both temp folders.
 */
extern alias watcher;

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using watcher::GarbeLia.Watcher.Models;
using Ionic.Zip;
using Xunit;

namespace GarbeLia.Tests.Helpers
{
    /// <summary>
    /// The watcher's OpenReader. No reader is installed here, so every start fails with
    /// ReaderNotFound once the program is chosen, and the choice is read from the start info.
    /// Mono has no registered handlers, so .epub/.xps/.pdf fall to the free edition's reader.
    /// </summary>
    public class WatcherOpenReaderTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder. The
        /// constructor creates it and Dispose deletes it with all its contents.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "watcher-" + Guid.NewGuid().ToString("N"));

        public WatcherOpenReaderTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private static string Text(string name)
        {
            // Expected messages come from the watcher assembly's own resource table, so they match
            // whatever text the current UI culture resolves to.
            return new ResourceManager("GarbeLia.Properties.Resources", typeof(OpenReader).Assembly).GetString(name);
        }

        private static ProcessStartInfo OpenAndFail(OpenReader reader)
        {
            var ex = Assert.Throws<InvalidOperationException>(() => reader.Open());
            Assert.Equal(Text("ReaderNotFound"), ex.Message);
            // The private _reader field is read by reflection. If it were renamed, GetField would
            // return null and this line would throw.
            var process = (Process)typeof(OpenReader).GetField("_reader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reader);
            return process.StartInfo;
        }

        private static void AssertLocked(string path, bool locked)
        {
            // An open with FileShare.None fails with IOException while any other handle is open.
            // In the unlocked case the probe's handle is disposed at once, so the probe leaves no
            // lock behind.
            if (locked)
                Assert.Throws<IOException>(() => File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None));
            else
                File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        /// <summary>
        /// Each row gives the book name, message, disable flag, expected program file name and the
        /// text expected after the quoted path. Row two expects the message " p.3" after one more
        /// space, with the extension matched regardless of case. Row three expects nothing appended
        /// when the message is null.
        /// </summary>
        [Theory]
        [InlineData("book.ibe", " p.3", false, "IBEViewer.exe", "")]
        [InlineData("book.EPUB", " p.3", false, " ads", "  p.3")]
        [InlineData("book.pdf", null, true, " noads", "")]
        public void OpenStartsTheReaderChosenByTheExtensionAndLocksTheBookUntilDisposed(string name, string message, bool disable, string exe, string extra)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, "book");
            var reader = new OpenReader(path, message, disable);
            // The lock is already held right after construction, before Open is called.
            AssertLocked(path, true);

            var info = OpenAndFail(reader);
            Assert.Equal(exe, Path.GetFileName(info.FileName));
            // For example, row two expects the book path in double quotes followed by "  p.3".
            Assert.Equal("\"" + path + "\"" + extra, info.Arguments);

            reader.Dispose();
            // Dispose releases the lock even though Open failed.
            AssertLocked(path, false);
        }

        [Fact]
        public void AZipHoldingAnIbeGoesToTheEbookReaderWhichAlsoLocksTheUnpackedBook()
        {
            var path = Path.Combine(dir, "book.zip");
            // A random entry name keeps this run's unpacked file apart from anything else in the
            // shared temp folder.
            var entry = Guid.NewGuid().ToString("N") + ".IBE";
            using (var zip = new ZipFile())
            {
                zip.AddEntry("books/" + entry, "x");
                zip.Save(path);
            }
            // This is where the test expects the unpacked book: the entry's file name alone under
            // BookReader, without its books/ folder. It is created beforehand so there is a file
            // to probe.
            var unpacked = Path.Combine(Path.GetTempPath(), "BookReader", entry);
            Directory.CreateDirectory(Path.GetDirectoryName(unpacked));
            File.WriteAllText(unpacked, "x");
            try
            {
                using (var reader = new OpenReader(path, null, false))
                {
                    Assert.Equal("IBEViewer.exe", Path.GetFileName(OpenAndFail(reader).FileName));
                    AssertLocked(unpacked, true);
                }
                AssertLocked(unpacked, false);
            }
            finally
            {
                // The unpacked file lies outside dir, so Dispose would not remove it.
                File.Delete(unpacked);
            }
        }

        [Fact]
        public void AMissingBookIsReportedAsNotFound()
        {
            // A missing file and a folder both pass construction and fail only at Open, with
            // FileNotFoundException and the ErrorEbookNotFound text.
            using (var reader = new OpenReader(Path.Combine(dir, "none.ibe"), null, false))
                Assert.Equal(Text("ErrorEbookNotFound"), Assert.Throws<FileNotFoundException>(() => reader.Open()).Message);
        }

        [Fact]
        public void AFolderGivenAsTheBookIsReportedAsNotFound()
        {
            using (var reader = new OpenReader(dir, null, false))
                Assert.Equal(Text("ErrorEbookNotFound"), Assert.Throws<FileNotFoundException>(() => reader.Open()).Message);
        }

        [Fact]
        public void DeleteTempFilesRemovesTheTmpFilesOfBothTempFoldersOnly()
        {
            // Both folders get a .tmp and an .ibe file sharing a random id. Afterwards only the
            // .tmp files may be gone.
            var id = Guid.NewGuid().ToString("N");
            var folders = new[] { "BookReader", AppStatus.GetDirectoryName() };
            foreach (var folder in folders)
            {
                Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), folder));
                File.WriteAllText(Path.Combine(Path.GetTempPath(), folder, id + ".tmp"), "x");
                File.WriteAllText(Path.Combine(Path.GetTempPath(), folder, id + ".ibe"), "x");
            }

            OpenReader.DeleteTempFiles();

            foreach (var folder in folders)
            {
                Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), folder, id + ".tmp")));
                Assert.True(File.Exists(Path.Combine(Path.GetTempPath(), folder, id + ".ibe")));
                // The .ibe files survive DeleteTempFiles, so the test removes them itself.
                File.Delete(Path.Combine(Path.GetTempPath(), folder, id + ".ibe"));
            }
        }
    }
}
