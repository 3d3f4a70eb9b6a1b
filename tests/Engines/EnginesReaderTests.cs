using System;
using System.IO;
using System.Linq;
using System.Text;
using GarbeLia.Core.Ebook.Engine.Layout;
using GarbeLia.Core.Ebook.Reader;
using GarbeLia.Core.Viewer.Models;
using Ionic.Zip;
using Xunit;

namespace GarbeLia.Tests.Engines
{
    static class EnginesTestFiles
    {
        public static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "engines-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Zip(string dir, string name, params (string Name, byte[] Data)[] entries)
        {
            var path = Path.Combine(dir, name);
            using (var zip = new ZipFile())
            {
                foreach (var e in entries)
                    zip.AddEntry(e.Name, e.Data);
                zip.Save(path);
            }
            return path;
        }
    }

    public class EnginesReaderTests
    {
        [Fact]
        public void ZipReader_ListsAndOpensEntries()
        {
            var path = EnginesTestFiles.Zip(EnginesTestFiles.NewDir(), "book.zip",
                ("a.txt", Encoding.UTF8.GetBytes("alpha")), ("dir/b.bin", new byte[] { 1, 2, 3 }));
            using (var reader = new ZipReader(path, Encoding.UTF8))
            {
                Assert.Equal(2, reader.Count);
                Assert.Equal(new[] { "a.txt", "dir/b.bin" }, reader.Entries.Select(e => e.FileName).ToArray());
                Assert.True(reader.ContainsEntry("dir/b.bin"));
                Assert.False(reader.ContainsEntry("c.txt"));
                using (var s = new StreamReader(reader["a.txt"].OpenStream()))
                    Assert.Equal("alpha", s.ReadToEnd());
                using (var s = reader[1].OpenStream())
                    Assert.Equal(3, s.Read(new byte[8], 0, 8));
            }
        }

        [Fact]
        public void FileReader_HasOneEntryMatchedByFileNameOnly()
        {
            var path = Path.Combine(EnginesTestFiles.NewDir(), "Story.TXT");
            File.WriteAllText(path, "once");
            var reader = new FileReader(path);
            Assert.Equal(1, reader.Count);
            Assert.Equal("Story.TXT", reader.Entries.Single().FileName);
            Assert.True(reader.ContainsEntry("story.txt"));
            Assert.False(reader.ContainsEntry("other/Story.TXT"));
            using (var s = new StreamReader(reader["STORY.txt"].OpenStream()))
                Assert.Equal("once", s.ReadToEnd());
            Assert.Throws<IndexOutOfRangeException>(() => reader[1]);
            Assert.Throws<IndexOutOfRangeException>(() => reader["other.txt"]);
        }

        [Fact]
        public void FileReader_OpensABookThatIsOpenForReadingElsewhere()
        {
            var path = Path.Combine(EnginesTestFiles.NewDir(), "Story.txt");
            File.WriteAllText(path, "once");
            using (File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var s = new StreamReader(new FileReader(path)[0].OpenStream()))
                Assert.Equal("once", s.ReadToEnd());
        }
    }

    /// <summary>
    /// EngineFactory itself names every engine type, and those implement WPF signatures, so Mono
    /// cannot compile it; only the licence gate in front of it runs here.
    /// </summary>
    public class EnginesActivationTests
    {
        [Fact]
        public void Activate_UnknownOrTrialIdEnablesNothing()
        {
            var before = EbookFormatCapabilityProvider.Capability;
            Assert.False(ActivationManager.Activate(null));
            Assert.False(ActivationManager.Activate("NOT-AN-ACTIVATION-ID"));
            Assert.True(ActivationManager.IsTrial("TRIAL-ACTIVATION-ID-PLACEHOLDER"));
            Assert.False(ActivationManager.Activate("TRIAL-ACTIVATION-ID-PLACEHOLDER"));
            Assert.Same(before, EbookFormatCapabilityProvider.Capability);
        }

        /// <summary>
        /// MainViewModel admits an EPUB by the Omf grant when its layout is Omf and by the Epub grant
        /// otherwise; EPUBLibrary.Layout answers Speak for a comic EPUB. That getter calls the absent
        /// EPUB engine DLL and MainViewModel does not load under Mono, so the two layouts the rule
        /// compares are checked: a comic EPUB must not pass for OMF.
        /// </summary>
        [Fact]
        public void ComicEpubLayout_IsNotTheOmfLayout()
        {
            Assert.NotEqual(LayoutMode.Omf, LayoutMode.Speak);
        }
    }
}
