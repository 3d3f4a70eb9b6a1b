using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.PDF;
using Xunit;

namespace GarbeLia.Tests.Engines
{
    /// <summary>
    /// Characters laid out by hand in PDF page space (Y grows upward), 12 units a glyph.
    /// </summary>
    public class EnginesPdfTextTests
    {
        static Size Page = new Size(600, 800);

        // One line of horizontal text starting at (x, top).
        static IEnumerable<PDFCharacterInfo> Row(string text, double x, double top)
        {
            foreach (var c in text)
            {
                yield return new PDFCharacterInfo(0, 0, c, 0, 0, x, top, x + 12, top - 12);
                x += 12;
            }
        }

        // One column of vertical text starting at (left, y).
        static IEnumerable<PDFCharacterInfo> Column(string text, double left, double y)
        {
            foreach (var c in text)
            {
                yield return new PDFCharacterInfo(0, 0, c, 0, 0, left, y, left + 12, y - 12);
                y -= 12;
            }
        }

        static string Text(PDFSentence s) => new string(s.Characters.Select(c => c.Code).ToArray());

        [Fact]
        public void HorizontalPage_SentencesFollowTheLines()
        {
            var chars = Row("あいうえお", 100, 700).Concat(Row("かきくけこ", 100, 682)).ToList();
            var page = Page;
            var sentences = new PDFSentenceCreator(null).create(chars, FlowDirection.LeftToRight, ref page);
            Assert.Equal(new[] { "あいうえお", "かきくけこ" }, sentences.Select(Text).ToArray());
            Assert.All(sentences, s => Assert.Equal(PDFValues.H_DIRECTION_ROW, s.Direction));

            // The paragraph grows upward from its last line; a line far below stays out.
            var paragraph = new PDFParagraph(sentences[1]);
            Assert.True(paragraph.apply(sentences[0]));
            Assert.Equal(new[] { "あいうえお", "かきくけこ" }, paragraph.Sentences.Select(Text).ToArray());
            var far = new PDFSentenceCreator(null).create(Row("さしすせそ", 100, 400).ToList(), FlowDirection.LeftToRight, ref page);
            Assert.False(paragraph.apply(far[0]));
        }

        [Fact]
        public void HorizontalPage_RubyMarkedSentenceJoinsAsSideText()
        {
            var page = Page;
            var sentences = new PDFSentenceCreator(null).create(Row("あいうえお", 100, 700).Concat(Row("かきくけこ", 100, 682)).ToList(), FlowDirection.LeftToRight, ref page);
            // PDFCSegManager marks a ruby run with RUBY_COLUMN_NO; a paragraph takes it as side text.
            sentences[0].Column = PDFSentence.RUBY_COLUMN_NO;
            Assert.True(new PDFParagraph(sentences[1]).apply(sentences[0]));
        }

        [Fact]
        public void MixedPage_SegManagerSortsSentencesByDirection()
        {
            var chars = Row("あいうえお", 100, 700).Concat(Row("かきくけこ", 100, 682)).Concat(Column("さしすせそ", 500, 700)).ToList();
            var page = Page;
            var sentences = new PDFSentenceCreator(null).create(chars, FlowDirection.LeftToRight, ref page);
            Assert.Equal(3, sentences.Count);
            var manager = new PDFCSegManager(null);
            manager.combineSentences(sentences);
            Assert.Equal(new[] { "あいうえお", "かきくけこ" }, manager.HorSentences.Select(Text).ToArray());
            Assert.Equal(new[] { "さしすせそ" }, manager.VerSentences.Select(Text).ToArray());
            Assert.Empty(sentences);
        }

        [Fact]
        public void HorizontalPage_EvenlySpacedLineFarToTheSideStaysOut()
        {
            // Glyphs set edge to edge have no opening, so the paragraph's mean opening has no
            // samples; a line just below but 300 units to the right must still be refused.
            var page = Page;
            var upper = new PDFSentenceCreator(null).create(Row("あいうえお", 100, 700).ToList(), FlowDirection.LeftToRight, ref page)[0];
            var lower = new PDFSentenceCreator(null).create(Row("かきくけこ", 400, 682).ToList(), FlowDirection.LeftToRight, ref page)[0];
            Assert.False(new PDFParagraph(upper).apply2(lower, Page));
        }

        [Fact]
        public void SentenceOfOneSpace_RelatesWithoutThrowing()
        {
            var space = new PDFSentence(0);
            space.add(new PDFCharacterInfo(0, 0, '\u3000', 0, 0, 500, 700, 512, 688));
            space.Direction = PDFValues.DIRECTION_VERTICAL;
            var page = Page;
            var column = new PDFSentenceCreator(null).create(Column("かきくけこ", 482, 700).ToList(), FlowDirection.RightToLeft, ref page)[0];
            Assert.Equal(PDFRect.LEFT, space.relation(column));
        }

        [Fact]
        public void SameBaseline_WeakRelationTellsTheSideByPosition()
        {
            // Small glyphs on the left, large ones to the right, all standing on y = 676.
            var page = Page;
            var small = new PDFSentenceCreator(null).create(Row("あいう", 100, 688).ToList(), FlowDirection.LeftToRight, ref page)[0];
            var large = new PDFSentenceCreator(null).create(new List<PDFCharacterInfo> {
                new PDFCharacterInfo(0, 0, 'か', 0, 0, 300, 700, 324, 676), new PDFCharacterInfo(0, 0, 'き', 0, 0, 324, 700, 348, 676) }, FlowDirection.LeftToRight, ref page)[0];
            Assert.Equal(PDFRect.RIGHT, small.weakRelation(large));
            Assert.Equal(PDFRect.LEFT, large.weakRelation(small));
        }

        [Fact]
        public void VerticalPage_SentencesFollowTheColumns()
        {
            var chars = Column("あいうえお", 500, 700).Concat(Column("かきくけこ", 482, 700)).ToList();
            var page = Page;
            var sentences = new PDFSentenceCreator(null).create(chars, FlowDirection.RightToLeft, ref page);
            Assert.Equal(new[] { "あいうえお", "かきくけこ" }, sentences.Select(Text).ToArray());
            Assert.All(sentences, s => Assert.Equal(PDFValues.H_DIRECTION_COLUMN, s.Direction));

            // Columns are read from right to left: the paragraph grows to the right, at its head.
            var paragraph = new PDFParagraph(sentences[1]);
            Assert.True(paragraph.apply(sentences[0]));
            Assert.Equal(new[] { "あいうえお", "かきくけこ" }, paragraph.Sentences.Select(Text).ToArray());
        }
    }
}
