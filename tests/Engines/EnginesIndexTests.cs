/*
 * Checks the engines' position types and the XMDF page cache through their visible results. Pagers
 * are stepped over a fixed TotalPage and must stop at either end, and page and character indexes
 * are converted both ways and serialised back. PDF character indexes are checked for ordering in
 * both their versions. XMDFCache is written by one instance and read by another set up with the
 * same book path, so the cache file on disk is the only state the two share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.Index;
using GarbeLia.Core.Ebook.Engine.PDF;
using GarbeLia.Core.Ebook.Engine.XMDF;
using Xunit;

namespace GarbeLia.Tests.Engines
{
    public class EnginesIndexTests
    {
        [Fact]
        public void FixedPagePager_StopsAtBothEdges()
        {
            // With TotalPage 3 the pages run 0 to 2, so two Next calls from the first reach the
            // last; past either edge the pager gives null or false, as it does for a null index.
            var pager = new FixedPagePager { TotalPage = 3 };
            var first = pager.FirstPage();
            Assert.Equal(0, first.PageIndex);
            Assert.False(pager.HasPrev(first));
            Assert.Null(pager.Prev(first));
            var last = pager.Next(pager.Next(first));
            Assert.Equal(2, last.PageIndex);
            Assert.False(pager.HasNext(last));
            Assert.Null(pager.Next(last));
            Assert.Equal(1, pager.Prev(last).PageIndex);
            Assert.False(pager.HasNext(null));
            Assert.Null(pager.Prev(null));

            // A character index made by this pager maps back to its page, yet a bare
            // SimpleCharacterIndex(2) must give null even though page 2 exists.
            var ci = pager.PageIndexToCharacterIndex(last);
            Assert.Equal(2, pager.CharacterIndexToPageIndex(ci).PageIndex);
            Assert.Null(pager.CharacterIndexToPageIndex(new SimpleCharacterIndex(2)));
        }

        [Fact]
        public void AbstractPager_ConvertsThroughItsFunctions()
        {
            // Page p maps to character p*100 and character c back to c/100 in integer division, so
            // character 150 lands on page 1.
            var pager = new AbstractPager(
                p => new SimpleCharacterIndex(p.PageIndex * 100),
                c => new FixedPageIndex(((SimpleCharacterIndex)c).CharacterIndex / 100)) { TotalPage = 2 };
            var last = pager.Next(pager.FirstPage());
            Assert.IsType<FixedPageIndex>(last);
            Assert.Null(pager.Next(last));
            Assert.Equal(100, ((SimpleCharacterIndex)pager.PageIndexToCharacterIndex(last)).CharacterIndex);
            Assert.Equal(1, pager.CharacterIndexToPageIndex(new SimpleCharacterIndex(150)).PageIndex);
        }

        [Fact]
        public void TextIndexes_CompareAndRoundTrip()
        {
            var a = new TextPageIndex(3, new SimpleCharacterIndex(40));
            var b = new TextPageIndex();
            // Deserialize fills an empty index from another's Serialize output; the two malformed
            // strings below must throw InvalidFormatException.
            b.Deserialize(a.Serialize());
            Assert.Equal(3, b.PageIndex);
            Assert.Equal(40, b.Index.CharacterIndex);
            Assert.True(a.CompareTo(new TextPageIndex(5, null)) < 0);
            // Any index sorts after null.
            Assert.True(a.CompareTo(null) > 0);
            Assert.Throws<InvalidFormatException>(() => b.Deserialize("3"));
            Assert.Throws<InvalidFormatException>(() => b.Deserialize("3_x"));
            Assert.True(new SimpleCharacterIndex(7).CompareTo(new SimpleCharacterIndex(9)) < 0);
        }

        [Fact]
        public void PDFCharacterIndex_OrdersByPageThenCharacter()
        {
            ICharacterIndex p1c5 = new PDFCharacterIndex(1, 5);
            ICharacterIndex p1c9 = new PDFCharacterIndex(1, 9);
            ICharacterIndex p2c0 = new PDFCharacterIndex(2, 0);
            Assert.Equal(1, ((PDFCharacterIndex)p1c5).PageIndex);
            Assert.Equal(5, ((PDFCharacterIndex)p1c5).CharacterIndex);
            // Raw V2 values order by page, then by character.
            var v2a = new PDFCharacterIndex(((PDFCharacterIndex)p1c5).RawIndex);
            var v2b = new PDFCharacterIndex(((PDFCharacterIndex)p1c9).RawIndex);
            // An index built from RawIndex is version 2, unlike the two-argument indexes, which
            // compare as version 1 below.
            Assert.Equal(2, v2a.Version);
            Assert.True(((IComparable<ICharacterIndex>)v2a).CompareTo(v2b) < 0);
            // V1 indexes compare by page only.
            Assert.Equal(0, p1c5.CompareTo(p1c9));
            Assert.True(p1c9.CompareTo(p2c0) < 0);

            // Serialised V1 data holds the page only.
            ICharacterIndex back = new PDFCharacterIndex();
            back.Deserialize(p1c9.Serialize());
            Assert.Equal(1, ((PDFCharacterIndex)back).PageIndex);
            Assert.Equal(0, ((PDFCharacterIndex)back).CharacterIndex);
            Assert.Throws<InvalidFormatException>(() => back.Deserialize("page"));
        }
    }

    public class EnginesXmdfCacheTests
    {
        static string BookPath(string name) => Path.Combine(EnginesTestFiles.NewDir(), name);

        /// <summary>
        /// Every test passes the same settings, so a writer and a later reader of one book are set
        /// up alike.
        /// </summary>
        static bool Configure(XMDFCache cache, string book) => cache.setConfig(book, 600, 800, 1.0, 0, 1, 2);

        [Fact]
        public void SaveThenLoad_GivesTheSamePageIndex()
        {
            var book = BookPath("novel.zbf");
            var pages = new List<PageIndex>
            {
                new PageIndex { flowID = 1, charIndex = 0 },
                new PageIndex { flowID = 1, charIndex = 420, secDirStartPos = 3, secClippingOffset = 7 },
            };
            var writer = new XMDFCache();
            Assert.True(Configure(writer, book));
            // The first call returns true, and a repeat with identical arguments returns false.
            Assert.False(Configure(writer, book));
            // The cache goes beside the book with the .cah extension; with a count of 900 it
            // loads, while the -1 in the next test makes Load return null.
            writer.Save(pages, 900);
            Assert.True(File.Exists(Path.ChangeExtension(book, ".cah")));

            var reader = new XMDFCache();
            Configure(reader, book);
            // A fresh instance, sharing only the file, must return equal entries in the same
            // order.
            Assert.Equal(pages.ToArray(), reader.Load());
        }

        [Fact]
        public void Load_RefusesMissingFileAndUncountedCache()
        {
            var cache = new XMDFCache();
            Configure(cache, BookPath("missing.zbf"));
            // A book with no cache file beside it gives null rather than an exception.
            Assert.Null(cache.Load());

            // A book name ending in the extension's letters keeps them.
            var book = BookPath("herb.zbf");
            Configure(cache, book);
            cache.Save(new List<PageIndex> { new PageIndex() }, -1);
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(book), "herb.cah")));
            var reader = new XMDFCache();
            Configure(reader, book);
            Assert.Null(reader.Load());
        }

        [Fact]
        public void DrawConfig_FlowAndDirectionLeaveTheClipSize()
        {
            // DrawConfig is built and read by reflection; setting flowId and vertical after
            // clipSize must leave clipSize's width and height as they were set.
            var type = typeof(XMDFCache).Assembly.GetType("GarbeLia.Core.Ebook.Engine.XMDF.DrawConfig");
            var clip = type.GetField("clipSize");
            object config = Activator.CreateInstance(type);
            clip.SetValue(config, Activator.CreateInstance(clip.FieldType, 0f, 0f, 600f, 800f));
            type.GetField("flowId").SetValue(config, 3);
            type.GetField("vertical").SetValue(config, 1);
            var back = clip.GetValue(config);
            Assert.Equal(600f, clip.FieldType.GetField("width").GetValue(back));
            Assert.Equal(800f, clip.FieldType.GetField("height").GetValue(back));
        }
    }
}
