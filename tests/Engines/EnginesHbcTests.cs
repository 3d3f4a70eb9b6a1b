/*
 * Builds a three-page comic and writes its description, index table, page descriptions and anchor
 * descriptions with HBCSource's private writers, called by reflection. Each picture gets a
 * one-byte placeholder, and everything is zipped into a book that a ZipReader opens for Load. The
 * facts check that page order, spreads and anchors survive, and that the version in the
 * description decides whether Load accepts the book.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Engine.HyC.HBC;
using GarbeLia.Core.Ebook.Reader;
using Xunit;

namespace GarbeLia.Tests.Engines
{
    /// <summary>
    /// Books are written with HBCSource's own writer methods, then read back by Load.
    /// </summary>
    public class EnginesHbcTests
    {
        static byte[] Write(HBCSource source, string method, params object[] args)
        {
            // Only non-public instance methods are looked up. If a writer's name is wrong or the
            // method becomes public, GetMethod returns null and the call fails with a
            // NullReferenceException.
            return (byte[])typeof(HBCSource).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(source, args);
        }

        static Content Comic()
        {
            var content = new Content { title = "Comic", author = "Author", publisher = "Pub", bindingDirection = BindingDirection.Left };
            var episode = new Episode { episodeNumber = 1, title = "One" };
            // Page 2 is the only spread and holds both anchors, the first with time 5, so the
            // read-back can tell the pages apart.
            for (int i = 1; i <= 3; i++)
                episode.pages.Add(new Page { file = "pic" + i + ".png", width = 600, height = 800, pageSpread = i == 2 ? PageSpread.Spread : PageSpread.Half });
            var anchor = new Anchor(new Rectangle(10, 20, 300, 400)) { time = 5 };
            episode.pages[1].anchors.Add(anchor);
            episode.pages[1].anchors.Add(new Anchor(new Rectangle(310, 20, 290, 400)));
            content.episodes.Add(episode);
            return content;
        }

        static string WriteBook(Content content, string version = null)
        {
            var source = new HBCSource();
            var files = new List<(string, byte[])>();
            var desc = Write(source, "ContentDescription", content);
            if (version != null)
                desc = Encoding.ASCII.GetBytes(Encoding.ASCII.GetString(desc).Replace("00105103", version));
            files.Add(("SDCCDESC.CTD", desc));
            files.Add(("SDCINDEX.IDT", Write(source, "IndexTable", content, Enumerable.Repeat(0, 7).ToList())));
            int pageNo = 1, eventNo = 1;
            foreach (var page in content.episodes[0].pages)
            {
                // Entry names carry the page number as five hex digits, so page 1 gives
                // SDC00001.PGD.
                files.Add((string.Format("SDC{0:X5}.PGD", pageNo), Write(source, "PageDescription", page, pageNo)));
                if (page.anchors.Count > 0)
                {
                    // The event number is passed by reference, so reflection writes its advanced
                    // value back into args[1]. Reading it from there makes the next page's anchors
                    // continue the count.
                    var args = new object[] { page, eventNo };
                    files.Add((string.Format("SDC{0:X5}.ACD", pageNo), Write(source, "AnchorDescription", args)));
                    eventNo = (int)args[1];
                }
                files.Add((page.file, new byte[] { 0x89 }));
                pageNo++;
            }
            return EnginesTestFiles.Zip(EnginesTestFiles.NewDir(), "comic.ctd", files.ToArray());
        }

        [Fact]
        public void Load_ReadsPagesInOrderWithAnchors()
        {
            var path = WriteBook(Comic());
            using (var reader = new ZipReader(path, Encoding.UTF8))
            {
                var loaded = new HBCSource().Load(reader);
                Assert.Equal("Comic", loaded.title);
                Assert.Equal(BindingDirection.Left, loaded.bindingDirection);
                var pages = loaded.episodes.Single().pages;
                Assert.Equal(new[] { 1, 2, 3 }, pages.Select(p => p.pageNumber));
                // The loaded file names have a prefix up to '#', which is cut off before
                // comparing.
                Assert.Equal(new[] { "pic1.png", "pic2.png", "pic3.png" }, pages.Select(p => p.file.Substring(p.file.IndexOf('#') + 1)));
                Assert.Equal(PageSpread.Spread, pages[1].pageSpread);
                Assert.Equal(800, pages[2].height);
                Assert.Empty(pages[0].anchors);
                Assert.Equal(new[] { new Rectangle(10, 20, 300, 400), new Rectangle(310, 20, 290, 400) }, pages[1].anchors.Select(a => a.mask));
                Assert.Equal(5, pages[1].anchors[0].time);
            }
        }

        [Fact]
        public void Load_RejectsFormatVersion200000AndAbove()
        {
            // 00200000 is refused with UnknownVersionException, while 00199999, one below it,
            // still loads.
            using (var reader = new ZipReader(WriteBook(Comic(), "00200000"), Encoding.UTF8))
                Assert.Throws<UnknownVersionException>(() => new HBCSource().Load(reader));
            using (var reader = new ZipReader(WriteBook(Comic(), "00199999"), Encoding.UTF8))
                Assert.NotNull(new HBCSource().Load(reader));
        }
    }
}
