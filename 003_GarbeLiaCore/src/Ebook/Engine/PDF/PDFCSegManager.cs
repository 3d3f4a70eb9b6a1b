/*
 * Turns the sentence fragments of one PDF page into ordered paragraphs. createParagraphs stores
 * the page size and calls combineSentences, which merges neighbouring fragments and files each
 * result into one of three slot lists of mSentences (horizontal, vertical, rotational) by
 * Direction - 1. makeParagraph then builds paragraphs from the horizontal and vertical slots,
 * splits them with devide, merges them in combineParagraph and orders them in layoutParagraph. All
 * rotational sentences are gathered into one extra paragraph that is appended at the end.
 * mSentences and mPageSize are instance state shared by these steps: combineSentences clears the
 * slots first, and the page size must be stored before layout reads it. A failure in the later
 * sentence passes keeps the merges already made, while a failure in merging or layout makes
 * makeParagraph return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// Holds state for one page at a time: the slot lists keep the last call's sentences until the
    /// next combineSentences clears them, and the passes below change the sentence objects in place
    /// by merging them, resizing them and forcing their direction.
    /// </summary>
    public class PDFCSegManager
    {
        
        /// <summary>
        /// Orders indices into the paragraph list given to the constructor by the Left edge of the
        /// paragraph each index points at; sortHorizontalInsideBands uses it to sort one band's
        /// index list from the smallest Left to the largest.
        /// </summary>
        public class CompareByLeft : IComparer<Int32>
        {
            /// <summary>
            /// The list the indices refer to, held by reference, so the comparison is only
            /// meaningful while every sorted index is valid for this list.
            /// </summary>
            private List<PDFParagraph> mList;

            public CompareByLeft(List<PDFParagraph> pList)
            {
                mList = pList;
            }

            public int Compare(int x, int y)
            {
                // Example: with mList[3].Left = 10 and mList[5].Left = 40, Compare(3, 5) returns
                // -1, so index 3 sorts before 5; equal Left values return 0, and List.Sort keeps
                // no defined order between such entries.
                double a = mList[x].Left;
                double b = mList[y].Left;

                if (a != b)
                {
                    if (a < b) return -1;
                    else return 1;
                }
                else return 0;
            }
        }

        /// <summary>
        /// Compares paragraphs by the position of their first sentence, treating positions closer
        /// than 20% of the two sentences' average extent as equal; the constructor flags select a
        /// vertical comparison by Top or a horizontal comparison by the reading-side edge.
        /// </summary>
        public class ParagraphWeakComparer : IComparer<PDFParagraph>
        {
            private bool mDirR2L = true;

            private bool mVertical = true;

            public ParagraphWeakComparer(bool dirR2L, bool ver)
            {
                mDirR2L = dirR2L;
                mVertical = ver;
            }

            public int Compare(PDFParagraph x, PDFParagraph y)
            {
                if (mVertical)
                {
                    return compareV(x, y);
                }
                else
                {
                    return compareH(x, y);
                }
            }

            /// <summary>
            /// Orders by the first sentence's Top, with the larger Top first.
            /// </summary>
            private int compareV(PDFParagraph x, PDFParagraph y)
            {
                // A null paragraph is placed after any non-null one, and two nulls compare equal.
                if (x == null)
                {
                    if (y == null) return 0;
                    return 1;
                }
                else if (y == null)
                {
                    if (x == null) return 0;
                    return -1;
                }

                // Both paragraphs need at least one sentence; only the first sentence's geometry
                // is compared.
                PDFSentence sx = x.Sentences[0];
                PDFSentence sy = y.Sentences[0];

                // The extent used for the tolerance is Height for a sentence of Direction 1 and
                // Width for any other direction.
                double grx = sx.Direction == 1 ? sx.Height : sx.Width;
                double gry = sy.Direction == 1 ? sy.Height : sy.Width;
                
                // Example: extents 10 and 12 average to 11, giving gr = 2.2; Tops 100 and 101.5
                // compare equal, while Tops 100 and 105 return 1 because x's Top is smaller, so y
                // is placed first.
                double gr = (grx + gry) / 2d;
                gr *= 0.2;

                if (Math.Abs(sx.Top - sy.Top) < gr) return 0;

                if (sx.Top < sy.Top) return 1;
                else if (sx.Top > sy.Top) return -1;
                return 0;
            }

            /// <summary>
            /// Orders by the first sentence's Right edge when reading right to left, larger Right
            /// first, and by its Left edge otherwise, smaller Left first, with the same 20%
            /// tolerance as compareV.
            /// </summary>
            private int compareH(PDFParagraph x, PDFParagraph y)
            {
                // A null paragraph goes last when reading right to left and first otherwise.
                if (x == null)
                {
                    if (y == null) return 0;
                    else if (mDirR2L) return 1;
                    else return -1;
                }
                else if (y == null)
                {
                    if (x == null) return 0;
                    else if (mDirR2L) return -1;
                    else return 1;
                }

                PDFSentence sx = x.Sentences[0];
                PDFSentence sy = y.Sentences[0];

                double grx = sx.Direction == 1 ? sx.Height : sx.Width;
                double gry = sy.Direction == 1 ? sy.Height : sy.Width;

                // The edge compared is the one on the side where reading starts: Right for
                // right-to-left, Left for left-to-right.
                double xr = mDirR2L ? sx.Right : sx.Left;
                double yr = mDirR2L ? sy.Right : sy.Left;
                
                double gr = (grx + gry) / 2d;
                gr *= 0.2;

                // Example with right-to-left reading: Rights 300 and 250 and extents 10 and 10
                // give gr = 2; the difference of 50 exceeds it, and 300 > 250 returns -1, so x
                // comes first.
                if (Math.Abs(xr - yr) < gr) return 0;

                if (xr < yr)
                {
                    if (mDirR2L) return 1;
                    else return -1;
                }
                else if (xr > yr)
                {
                    if (mDirR2L) return -1;
                    else return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Orders sentences for reading, using the direction of x to pick the rule; sort applies it
        /// to whole lists.
        /// </summary>
        public class SentenceComparer : IComparer<PDFSentence>
        {
            public int Compare(PDFSentence x, PDFSentence y)
            {
                // The same reference, or two nulls, compare equal.
                if (x == y) return 0;
                int rel = 0;

                // A null sorts before a Direction 1 sentence and after a Direction 2 sentence;
                // against any other direction it compares as 0.
                if (x == null)
                {
                    if (y != null)
                    {
                        if (y.Direction == 1) return -1;
                        else if (y.Direction == 2) return 1;
                    }
                }
                else if (y == null)
                {
                    if (x != null)
                    {
                        if (x.Direction == 1) return 1;
                        else if (x.Direction == 2) return -1;
                    }
                }
                else
                {
                    // Relation code of x to y; the bracket case below may replace it with a
                    // relation against a stretched rectangle.
                    rel = x.relation(y);

                    // Direction 1: relation code 2 puts x first and code 1 puts it last; otherwise
                    // the sentence with the larger Top comes first.
                    if (x.Direction == 1)
                    {
                        if (rel == 2) return -1;
                        else if (rel == 1) return 1;
                        else if (x.Top < y.Top) return 1;
                        else if (x.Top > y.Top) return -1;
                    }
                    else if (x.Direction == 2)
                    {
                        // With no relation found, when one sentence ends with the opening folded
                        // corner bracket and the centres are within CENTER_THRESHOLD_RATIO of the
                        // other's width, the relation is recomputed between the other sentence and
                        // a copy of the bracket sentence's box stretched to end at the other's Top
                        // + .01.
                        if (rel == 0)
                        {
                            if (x.LastChar.Code == PDFSpecialCharacters.OPENING_OR_1st_FOLDED_CORNER_BRACKET)
                            {
                                if (Math.Abs(x.Center - y.Center) < y.Width * PDFValues.CENTER_THRESHOLD_RATIO)
                                {
                                    PDFRect rx = new PDFRect(x.Left, x.Top, x.Right, y.Top + .01);
                                    rel = rx.relation(y);
                                }
                            }
                            else if (y.LastChar.Code == PDFSpecialCharacters.OPENING_OR_1st_FOLDED_CORNER_BRACKET)
                            {
                                if (Math.Abs(x.Center - y.Center) < x.Width * PDFValues.CENTER_THRESHOLD_RATIO)
                                {
                                    PDFRect ry = new PDFRect(y.Left, y.Top, y.Right, x.Top + .01);
                                    rel = ((PDFRect)x).relation(ry);
                                }
                            }
                        }
                        // Direction 2: relation code 4 puts x first and code 3 puts it last;
                        // otherwise the larger Right comes first, for example Rights 500 and 480
                        // put x first when x.Right is 500.
                        if (rel == 4) return -1;
                        else if (rel == 3) return 1;
                        else if (x.Right < y.Right) return 1;
                        else if (x.Right > y.Right) return -1;
                    }
                }

                // Equal Tops under Direction 1, equal Rights under Direction 2, and directions
                // other than 1 and 2 all end here as equal.
                return 0;
            }
        }

        /// <summary>
        /// Slot indices into mSentences; code that files a sentence by its own direction indexes
        /// with Direction - 1 instead of these names.
        /// </summary>
        private const Int32 HORIZONTAL = 0;
        private const Int32 VERTICAL = 1;
        private const Int32 ROTATIONAL = 2;

        /// <summary>
        /// Read only for its FlowDirection, which sets the direction of undirected paragraphs and
        /// which group comes first in layoutParagraph.
        /// </summary>
        private PDFEngine mEngine;
        /// <summary>
        /// One sentence list per slot; the lists are created once in the constructor and afterwards
        /// only cleared or edited, so references handed out by the properties stay current.
        /// </summary>
        private List<PDFSentence>[] mSentences = new List<PDFSentence>[3];
        /// <summary>
        /// Set by createParagraphs; layoutH reads it for the band height and PDFParagraph.apply2
        /// receives it when sentences join paragraphs.
        /// </summary>
        private Size mPageSize;

        /// <summary>
        /// Number of bands layoutH cuts the page height into; a page 1000 units high gives bands 4
        /// units tall.
        /// </summary>
        private const Int32 mNumDivide = 250;

        public PDFCSegManager(PDFEngine engine)
        {
            mEngine = engine;
            mSentences[HORIZONTAL] = new List<PDFSentence>();
            mSentences[VERTICAL] = new List<PDFSentence>();
            mSentences[ROTATIONAL] = new List<PDFSentence>();
        }

        //Hor, Ver などのプロパティ
        public List<PDFSentence> HorSentences
        {
            // Returns the live slot list, not a copy, so callers see and can change the manager's
            // state.
            get { return mSentences[HORIZONTAL]; }
        }

        public List<PDFSentence> VerSentences
        {
            get { return mSentences[VERTICAL]; }
        }

        public List<PDFSentence> RotSentences
        {
            get { return mSentences[ROTATIONAL]; }
        }

        public Size PageSize
        {
            get { return mPageSize; }
        }

        //リストの初期化
        public void clear()
        {
            // Empties each slot list in place instead of replacing it.
            foreach (List<PDFSentence> list in mSentences)
            {
                list.Clear();
            }
        }

        /// <summary>
        /// 文字のリストから矩形のリストを作る。
        /// </summary>
        public List<PDFParagraph> createParagraphs(List<PDFSentence> sList, Size szPage)
        {
            // Any exception anywhere in the pipeline makes the whole call return null.
            try 
            {
                // The page size is stored before the passes run because layoutH and apply2 read
                // mPageSize.
                mPageSize.Width = szPage.Width;
                mPageSize.Height = szPage.Height;

                // Fills the three slots; when sList held two or more sentences and not only
                // rotational ones, it is emptied.
                combineSentences(sList);
                
                // Paragraphs from the horizontal and vertical slots, or null when both are empty
                // or a later stage failed.
                List<PDFParagraph> list = makeParagraph();

                PDFParagraph rot = null;

                // All rotational sentences, however far apart, go into a single paragraph in slot
                // order.
                if (mSentences[ROTATIONAL].Count > 0)
                {
                    rot = new PDFParagraph();

                    foreach (PDFSentence seg in mSentences[ROTATIONAL])
                    {
                        rot.add(seg);
                    }
                }

                // The rotational paragraph is appended last, or becomes the only entry when
                // makeParagraph returned null; the result is null only when neither exists.
                if (list == null)
                {
                    if (rot != null)
                    {
                        list = new List<PDFParagraph>();
                        list.Add(rot);
                    }
                }
                else
                {
                    if (rot != null) list.Add(rot);
                }

                return list;
            }
            catch (Exception) { return null; }

        }

        /// <summary>
        /// One pass over sList in its given order keeps a pending sentence, ptmp, and for each next
        /// sentence p either merges p into ptmp or files ptmp into its slot and makes p pending. A
        /// pair reaches the merge test when it is adjacent along ptmp's writing direction or a
        /// punctuation rule forces it, and then merges only if inCombineLimitation and
        /// isNearToConnect agree. Afterwards combineSentence2, combineSentence3 and the
        /// trailing-space cleanup refine the slots.
        /// </summary>
        public void combineSentences(List<PDFSentence> sList)
        {
            // Drops the previous page's sentences from all slots.
            clear();

            int num = sList.Count;

            // Empty input leaves the slots empty; a single sentence is filed directly by its
            // direction and sList is left untouched.
            if (num == 0) return;
            else if (num == 1)
            {
                mSentences[sList[0].Direction - 1].Add(sList[0]);
                return;
            }

            int start = 0;
            // Leading rotational sentences are filed first so that the pending sentence is never
            // rotational.
            while (start < num && sList[start].Direction == PDFRect.ROTATIONAL)
            {
                mSentences[ROTATIONAL].Add(sList[start++]);
            }
            // Only rotational sentences: the later passes and the emptying of sList are skipped.
            if (start >= num) return;
            PDFSentence ptmp = sList[start++];

            for (; start < num; ++start)
            {
                PDFSentence p = sList[start];

                // A rotational sentence in the middle is filed without ending the pending run, so
                // text on both sides of it can still merge.
                if (p.Direction == PDFRect.ROTATIONAL)
                {
                    mSentences[ROTATIONAL].Add(p);
                    continue;
                }
                // A change of direction ends the run, except when either sentence has exactly one
                // non-space character; such pairs go through the adjacency rules below.
                if (ptmp.Direction != p.Direction
                    && ptmp.getCountExceptLastSpaces() != 1 && p.getCountExceptLastSpaces() != 1)
                {
                    mSentences[ptmp.Direction - 1].Add(ptmp);
                    ptmp = p;
                    continue;
                }
                else
                {
                    bool forceAdd = false;
                    // relation returns one of PDFRect's position codes; when it returns 0,
                    // weakRelation is asked instead.
                    int rel = ptmp.relation(p);

                    if (rel == 0)
                    {
                        rel = ptmp.weakRelation(p);
                    }

                    // For a horizontal ptmp the forcing rules run only for INSIDE or RIGHT
                    // positions; each rule sets forceAdd, which sends the pair to the final merge
                    // test even when its position would end the run.
                    if (ptmp.Direction == PDFRect.HORIZONTAL)
                    {
                        if (rel == PDFRect.INSIDE || rel == PDFRect.RIGHT)
                        {
                            // An opening mark at the end of ptmp pulls p in when their vertical
                            // centres are within CENTER_THRESHOLD_RATIO of p's height.
                            if (PDFSpecialCharacters.isOpeningMark(ptmp.LastChar)
                                && Math.Abs(ptmp.VCenter - p.VCenter)
                                    < p.Height * PDFValues.CENTER_THRESHOLD_RATIO)
                            {
                                forceAdd = true;
                            }

                            // An ending or connective mark at the start of p joins it to ptmp,
                            // after ptmp's trailing spaces are removed so the mark follows the
                            // text directly.
                            if (PDFSpecialCharacters.isEndingOrConnectiveMark(p.FirstChar)
                                && Math.Abs(ptmp.VCenter - p.VCenter)
                                    < ptmp.Height * PDFValues.CENTER_THRESHOLD_RATIO)
                            {
                                ptmp.removeLastSpaces();
                                forceAdd = true;

                                // A lone katakana middle point takes ptmp's Top and Bottom while
                                // keeping its own Left and Right, so its box matches the line it
                                // joins.
                                if (p.getCountExceptLastSpaces() == 1
                                    && p.FirstChar.Code == PDFSpecialCharacters.KATAKANA_MIDDLE_POINT)
                                {
                                    p.setRect(p.Left, ptmp.Top, p.Right, ptmp.Bottom);
                                }
                            }

                            // ptmp ending, spaces aside, with U+3001 and followed by a
                            // one-character p merges when the bottoms are within a tenth of the
                            // smaller height and the horizontal gap is under that height. Example:
                            // heights 12 and 10 give h = 10, so bottoms 0.8 apart with a gap of 6
                            // pass.
                            if (ptmp.getCountExceptLastSpaces() > 1
                                && ptmp.getNonSpaceLastChar().Code == '\u3001'
                                && p.getCountExceptLastSpaces() == 1)
                            {
                                double h = Math.Min(ptmp.Height, p.Height);
                                if (Math.Abs(ptmp.Bottom - p.Bottom) < h / 10
                                    && p.Left - ptmp.Right < h)
                                {
                                    forceAdd = true;
                                }
                            }

                            // Two U+2015 characters meeting end to start merge when their vertical
                            // centres are within CENTER_THRESHOLD_RATIO of the larger height.
                            if (ptmp.LastChar.Code == '\u2015'
                                && p.FirstChar.Code == '\u2015'
                                && Math.Abs(ptmp.VCenter - p.VCenter) <
                                Math.Max(ptmp.Height, p.Height) * PDFValues.CENTER_THRESHOLD_RATIO)
                            {
                                forceAdd = true;
                            }

                            // A multi-character vertical p is set to INSIDE, which ends the run
                            // below unless a rule above already forced the merge.
                            if (p.getCountExceptLastSpaces() > 1
                                && p.Direction == PDFRect.VERTICAL)
                            {
                                rel = PDFRect.INSIDE;
                            }
                        }

                        // Only pairs placed RIGHT or LEFT, or forced, go on to the final merge
                        // test; all others file ptmp and make p pending.
                        if (rel != PDFRect.RIGHT && rel != PDFRect.LEFT && !forceAdd)
                        {
                            mSentences[ptmp.Direction - 1].Add(ptmp);
                            ptmp = p;
                            //ループ継続
                            continue;
                        }
                    }
                    else if (ptmp.Direction == PDFRect.VERTICAL)
                    {
                        // For a vertical ptmp the same kind of rules run for INSIDE or BOTTOM
                        // positions, measured with horizontal centres and widths instead of
                        // vertical centres and heights.
                        if (rel == PDFRect.INSIDE || rel == PDFRect.BOTTOM)
                        {
                            if (PDFSpecialCharacters.isOpeningMark(ptmp.LastChar) 
                                && Math.Abs(ptmp.Center - p.Center) < p.Width * PDFValues.CENTER_THRESHOLD_RATIO)
                            {
                                forceAdd = true;
                            }

                            // Here an opening parenthesis, full or half width, at the start of p
                            // also joins it to ptmp, with ptmp's trailing spaces removed.
                            if ((   PDFSpecialCharacters.isEndingOrConnectiveMark(p.FirstChar)
                                 || p.FirstChar.Code == PDFSpecialCharacters.FULLWIDTH_LEFT_PARENTHESIS
                                 || p.FirstChar.Code == PDFSpecialCharacters.HALFWIDTH_LEFT_PARENTHESIS)
                                && Math.Abs(ptmp.Center - p.Center) 
                                    < ptmp.Width * PDFValues.CENTER_THRESHOLD_RATIO)
                            {
                                ptmp.removeLastSpaces();
                                forceAdd = true;

                                // A lone katakana middle point takes ptmp's Left and Right while
                                // keeping its own Top and Bottom, so it sits in ptmp's column.
                                if (p.getCountExceptLastSpaces() == 1 
                                    && p.FirstChar.Code == PDFSpecialCharacters.KATAKANA_MIDDLE_POINT)
                                {
                                    p.setRect(ptmp.Left, p.Top, ptmp.Right, p.Bottom);
                                }
                            }

                            if (ptmp.LastChar.Code == '\u2015' 
                                && p.FirstChar.Code == '\u2015'
                                && Math.Abs(ptmp.Center - p.Center) <
                                Math.Max(ptmp.Width, p.Width) * PDFValues.CENTER_THRESHOLD_RATIO)
                            {
                                forceAdd = true;
                            }

                            // A closing bracket or parenthesis ending ptmp followed by U+3001
                            // merges when the right edges differ by less than GAP_CAPABLE_RATIO of
                            // ptmp's width, ptmp.Bottom - p.Top is less than ptmp's width, and
                            // ptmp.Bottom is at least p.Bottom.
                            if (ptmp.LastChar.Code == PDFSpecialCharacters.FULLWIDTH_RIGHT_FOLDED_CORNER_BRACKET
                                || ptmp.LastChar.Code == PDFSpecialCharacters.FULLWIDTH_RIGHT_PARENTHESIS
                                || ptmp.LastChar.Code == PDFSpecialCharacters.HALFWIDTH_RIGHT_PARENTHESIS)
                            {
                                if (p.FirstChar.Code == '\u3001'
                                    && Math.Abs(ptmp.Right - p.Right) <
                                    ptmp.Width * PDFValues.GAP_CAPABLE_RATIO
                                    && ptmp.Bottom - p.Top < ptmp.Width
                                    && ptmp.Bottom >= p.Bottom)
                                {
                                    forceAdd = true;
                                }
                            }

                            // A single U+7B2C followed by a single half-size digit: both are
                            // switched to horizontal and forced to the merge test, so the pair
                            // ends up in the horizontal slot whether or not it merges.
                            if (ptmp.getCountExceptLastSpaces() == 1
                                && ptmp.getNonSpaceLastChar().Code == '\u7B2C'
                                && p.getCountExceptLastSpaces() == 1
                                && PDFSpecialCharacters.isHalfsizeNumber(p.FirstChar))
                            {
                                ptmp.forceDirection(PDFRect.HORIZONTAL);
                                p.forceDirection(PDFRect.HORIZONTAL);
                                forceAdd = true;
                            }
                        }
                        else
                        {
                            // Outside INSIDE and BOTTOM, a single-character ptmp with p at its
                            // RIGHT, where p is a single character or horizontal, may form a
                            // horizontal pair.
                            if (rel == PDFRect.RIGHT)
                            {
                                if (ptmp.Count == 1 && (p.Count == 1 || p.Direction == PDFRect.HORIZONTAL))
                                {
                                    // Looks one sentence ahead; there is none when p is the last
                                    // sentence.
                                    PDFSentence next = null;
                                    if (start != num - 1) next = sList[start + 1];
                                    if (next != null && inCombineLimitation(p, next))
                                    {
                                        // When p and next are size-compatible and the gap between
                                        // ptmp and p, scaled by 0.4, exceeds the gap between p and
                                        // next, ptmp is filed alone and p continues the run.
                                        // Example: gaps 20 and 5 give 8 > 5, so ptmp is filed.
                                        double w = Math.Abs(p.Left - ptmp.Right);
                                        double h = Math.Abs(p.Bottom - next.Top);
                                        if (w * .4 > h)
                                        {
                                            mSentences[ptmp.Direction - 1].Add(ptmp);
                                            ptmp = p;
                                            continue;//次のseg組を取得してループ継続
                                        }
                                    }
                                    // Otherwise a near, size-compatible pair is switched to
                                    // horizontal and merged, and the merged ptmp stays pending
                                    // without reaching the final test.
                                    if (inCombineLimitation(ptmp, p) && ptmp.isNearToConnect(p))
                                    {
                                        ptmp.forceDirection(PDFRect.HORIZONTAL);
                                        p.forceDirection(PDFRect.HORIZONTAL);

                                        ptmp.add(p);
                                        continue;
                                    }
                                }
                            }
                            else if (rel == PDFRect.TOP)
                            {
                                // A horizontal p at TOP where both are half-size numbers: ptmp is
                                // switched to horizontal and filed, so it lands in the slot of its
                                // new direction.
                                if (p.Direction == PDFRect.HORIZONTAL
                                    && ptmp.isHalfsizeNumber() && p.isHalfsizeNumber())
                                {
                                    ptmp.forceDirection(PDFRect.HORIZONTAL);

                                    mSentences[ptmp.Direction - 1].Add(ptmp);
                                    ptmp = p;
                                    continue;
                                }
                            }
                        }

                        // Only pairs placed BOTTOM or TOP, or forced, go on to the final merge
                        // test; all others file ptmp and make p pending.
                        if (rel != PDFRect.BOTTOM && rel != PDFRect.TOP && !forceAdd)
                        {
                            mSentences[ptmp.Direction - 1].Add(ptmp);
                            ptmp = p;
                            //ループ継続
                            continue;
                        }
                    }
                }//if (ptmp.Direction != p.Direction) ここまで
                // Final test for every pair that did not continue earlier: similar character size
                // and isNearToConnect decide between merging p into ptmp and ending the run.
                if (inCombineLimitation(ptmp, p) && ptmp.isNearToConnect(p)) ptmp.add(p);
                else
                {
                    mSentences[ptmp.Direction - 1].Add(ptmp);
                    ptmp = p;
                }
            }

            // Files the last pending sentence.
            mSentences[ptmp.Direction - 1].Add(ptmp);

            // The sentences now live only in the slots, so the caller's list is emptied.
            sList.Clear();
            // An exception in the second pass is swallowed, leaving the slots with whatever merges
            // were done before it.
            try
            {
                combineSentence2();
            }
            catch (Exception) { }

            try
            {
                combineSentence3();
                // Runs only when combineSentence3 finishes without throwing.
                eliminateSpacesAtSentenceEnd();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sentenceの終端にあるスペースを除去する。
        /// </summary>
        private void eliminateSpacesAtSentenceEnd()
        {
            // Only the horizontal and vertical slots are cleaned; rotational sentences keep their
            // trailing spaces.
            for (int which = HORIZONTAL; which <= VERTICAL; which++)
            {
                foreach (PDFSentence seg in mSentences[which])
                {
                    seg.removeLastSpaces();
                }
            }
        }

        /// <summary>
        /// Has each sentence of the vertical slot run its own checkHankakuSerializability; nothing
        /// here reads a result.
        /// </summary>
        private void checkHankakuSerializability()
        {
            foreach (PDFSentence s in mSentences[VERTICAL])
            {
                s.checkHankakuSerializability();
            }
        }

        private void showSentences()
        {
        }
        public void showSentences(List<PDFSentence> sentences)
        {
        }

        /// <summary>
        /// Size-compatibility test: true when seg2 is one special-size character; otherwise the two
        /// character-level maximum edges may differ by at most a factor of RATIO_NOT_COMBINE either
        /// way. The special-size check looks only at seg2, so swapping the arguments can change the
        /// answer.
        /// </summary>
        private bool inCombineLimitation(PDFSentence seg1, PDFSentence seg2)
        {
            if (seg2.Count == 1 && PDFSpecialCharacters.isSpecialSizeCharacter(seg2.FirstChar))
            {
                return true;
            }
            double h1 = seg1.getCharLevelMaxEdge();
            double h2 = seg2.getCharLevelMaxEdge();
            // Example: edges 10 and 14 pass when RATIO_NOT_COMBINE is at least 1.4, since both 10
            // × ratio ≥ 14 and 14 × ratio ≥ 10 must hold.
            return (h1 * PDFValues.RATIO_NOT_COMBINE >= h2) && (h2 * PDFValues.RATIO_NOT_COMBINE >= h1);
        }

        /// <summary>
        /// The horizontal slot is merged before the vertical slot, and neither pass reads the
        /// other's slot.
        /// </summary>
        private void combineSentence2()
        {
            combineSentence2Hor();
            combineSentence2Ver();
        }

        /// <summary>
        /// Joins horizontal sentences lying on one line with a gap smaller than the taller height.
        /// An anchor sentence is compared with each entry, and whenever it absorbs one or moves to
        /// a new anchor, the scan restarts from index 0.
        /// </summary>
        private void combineSentence2Hor()
        {
            // Sorted with SentenceComparer so the first anchor and the scan order follow reading
            // order.
            mSentences[HORIZONTAL].Sort(new SentenceComparer());
            
            List<PDFSentence> list = mSentences[HORIZONTAL];

            int num = list.Count;

            if (num == 0) return;

            // list and mSentences[HORIZONTAL] are the same object, so the RemoveAt below shrinks
            // list too.
            PDFSentence seg = mSentences[HORIZONTAL][0];
            double e;
            for (int i = 0; i < num; i++)
            {
                if (seg == list[i]) continue;
                // Entries whose Top exceeds seg.Top by more than their own Height are skipped; an
                // entry whose Top is less than seg.Bottom becomes the new anchor.
                if (seg.Top < list[i].Top - list[i].Height) 
                    continue;
                if (seg.Bottom > list[i].Top)
                {
                    seg = list[i];
                    i = -1;
                    continue;
                }

                bool combine = false;

                // Only entries lying wholly to one side of seg are candidates; entries that
                // overlap it horizontally are never merged here.
                if (seg.Left > list[i].Right)
                {
                    // Example: heights 10 and 12 give e = 12; seg.Left = 100 and list[i].Right =
                    // 92 leave a gap of 8, so they merge if their sizes are compatible.
                    e = Math.Max(seg.Height, list[i].Height);
                    if (seg.Left - list[i].Right < e)
                        if (inCombineLimitation(seg, list[i])) combine = true;
                }
                else if (seg.Right < list[i].Left)
                {
                    e = Math.Max(seg.Height, list[i].Height);
                    if (list[i].Left - seg.Right < e)
                        if (inCombineLimitation(seg, list[i])) combine = true;
                }
                // After a merge the absorbed entry is removed and the scan restarts, so the grown
                // seg is tested against every remaining entry.
                if (combine)
                {
                    seg.add(list[i]);
                    mSentences[HORIZONTAL].RemoveAt(i);
                    --num;
                    i = -1;
                }
            }
        }

        /// <summary>
        /// Joins vertical sentences sharing a column. Unlike the horizontal pass the slot is not
        /// sorted, so the scan follows slot order, with the same anchor-and-restart scheme.
        /// </summary>
        private void combineSentence2Ver()
        {
            List<PDFSentence> list = mSentences[VERTICAL];

            int num = list.Count;

            if (num == 0) return;

            PDFSentence seg = mSentences[VERTICAL][0];
            double e;
            
            for (int i = 0; i < num; i++)
            {
                if (seg == list[i]) continue;
                // Entries wholly right of seg are skipped; an entry wholly left of seg becomes the
                // new anchor.
                if (seg.Right < list[i].Left)
                    continue;
                if (seg.Left > list[i].Right)
                {
                    seg = list[i];
                    i = -1;
                    continue;
                }

                // Centres must be closer than two thirds of each width. Example: widths 12 and 9
                // give limits 8 and 6, so an offset of 5 passes and 7 does not.
                double center = Math.Abs(seg.Center - list[i].Center);

                if (center >= seg.Width * 2 / 3 || center >= list[i].Width * 2 / 3)
                    continue;

                bool combine = false;

                // For a BOTTOM relation, merge when the vertical gap is under the wider width;
                // failing that, when seg ends with a special-size character the gap is measured
                // from that character's Top minus seg's width, against 70% of the width if the
                // character is punctuation.
                if (seg.relation(list[i]) == PDFRect.BOTTOM)
                {
                    e = Math.Max(seg.Width, list[i].Width);
                    if (seg.Bottom - list[i].Top < e)
                    {
                        if (inCombineLimitation(seg, list[i])) combine = true;
                    }
                    else if (PDFSpecialCharacters.isSpecialSizeCharacter(seg.LastChar))
                    {
                        if (PDFSpecialCharacters.isPunctuation(seg.LastChar))
                        {
                            e = e * 0.7;
                        }
                        if (seg.LastChar.Top - seg.Width - list[i].Top < e)
                        {
                            if (inCombineLimitation(seg, list[i])) combine = true;
                        }
                    }
                }
                else if (seg.Top < list[i].Bottom)
                {
                    // Mirror case with list[i] at the other end of seg, testing list[i]'s last
                    // character instead.
                    e = Math.Max(seg.Width, list[i].Width);
                    if (list[i].Bottom - seg.Top < e)
                    {
                        if (inCombineLimitation(seg, list[i])) combine = true;
                    }
                    else if (PDFSpecialCharacters.isSpecialSizeCharacter(list[i].LastChar))
                    {
                        if (PDFSpecialCharacters.isPunctuation(list[i].LastChar))
                        {
                            e = e * 0.7;
                        }
                        if (list[i].LastChar.Top - list[i].Width - seg.Top < e)
                        {
                            if (inCombineLimitation(seg, list[i])) combine = true;
                        }
                    }
                }
                else //それ以外の場合には結合必須
                    if (((seg.Bottom > list[i].Bottom && seg.Top < list[i].Top)
                        || (seg.Bottom < list[i].Bottom && seg.Top > list[i].Top)))
                {
                    // Neither case applies: when one sentence spans the other vertically on both
                    // ends, they merge if their sizes are compatible.
                    if (inCombineLimitation(seg, list[i])) combine = true;
                }
                if (combine)
                {
                    seg.add(list[i]);
                    mSentences[VERTICAL].RemoveAt(i);
                    --num;
                    i = -1;
                }
            }
        }

        /// <summary>
        /// Disposes of one-character sentences: lone spaces are deleted, and each other one is
        /// attached to the first suitable sentence in the horizontal slot, then the vertical slot.
        /// The candidate scan restarts from 0 after each attachment, and those never attached
        /// remain sentences of their own.
        /// </summary>
        private void combineSentence3()
        {
            List<PDFSentence> oneSeg = new List<PDFSentence>();

            removeSentenceConsistOfASpace(HORIZONTAL, oneSeg);
            removeSentenceConsistOfASpace(VERTICAL, oneSeg);
 
            int size = oneSeg.Count;
            for (int i = 0; i < size; i++)
            {
                if (combineOneCharSegment(HORIZONTAL, oneSeg[i]) ||
                    combineOneCharSegment(VERTICAL, oneSeg[i]))
                {
                    oneSeg.RemoveAt(i);//1文字 seg の削除
                    i = -1;
                    --size;
                }
            }
        }

        /// <summary>
        /// Deletes one-character space sentences, full or half width, from one slot, and lists the
        /// other one-character sentences in oneSentences while leaving them in the slot.
        /// </summary>
        private void removeSentenceConsistOfASpace(Int32 which, List<PDFSentence> oneSentences)
        {
            for (int num = mSentences[which].Count, i = 0; i < num; ++i)
            {
                PDFSentence seg = mSentences[which][i];

                if (seg.Count == 1)
                {
                    if (seg.FirstChar.Code == PDFSpecialCharacters.FULLWIDTH_SPACE
                        || seg.FirstChar.Code == PDFSpecialCharacters.HALFWIDTH_SPACE)
                    {//スペースのみの場合は単に削除
                        // i and num step back so the entry that slides into position i is not
                        // skipped.
                        mSentences[which].RemoveAt(i);
                        --i;
                        --num;
                    }
                    else
                        oneSentences.Add(seg);
                }
            }
        }

        /// <summary>
        /// Attaches oneSeg to the first sentence of slot which that the slot's proximity test finds
        /// next to it, or that contains it, and removes oneSeg from the slot it was filed in.
        /// Returns false when no sentence qualifies.
        /// </summary>
        private bool combineOneCharSegment(Int32 which, PDFSentence oneSeg)
        {
            List<PDFSentence> list = mSentences[which];
            NearSentence near;
            if (which == HORIZONTAL)
            {
                // Slot-specific proximity test; both return INSIDE when nothing matches.
                near = new NearSentence(nearSegmentInHorizon);
            }
            else
            {
                near = new NearSentence(nearSegmentInVertical);
            }
            // Captured before forceDirection can change it, so the removal targets the slot oneSeg
            // was filed in.
            Int16 dir = oneSeg.Direction;

            foreach (PDFSentence seg in list)
            {
                if (seg == oneSeg) continue;
                int rel = near(oneSeg, seg);
                // RIGHT or code 4: oneSeg first takes seg's direction and is then appended to seg.
                if (rel == PDFRect.RIGHT || rel == 4)
                {
                    oneSeg.forceDirection(seg.Direction);
                    seg.add(oneSeg);
                    mSentences[dir - 1].Remove(oneSeg);
                    // Returning straight after Remove ends the foreach, so enumeration never
                    // continues over a list that was changed.
                    return true; // 不要情報の除去成功
                }
                else if (rel == PDFRect.LEFT || rel == 3)
                {
                    // LEFT or code 3: appended without a change of direction.
                    seg.add(oneSeg);
                    mSentences[dir - 1].Remove(oneSeg);
                    return true; // 不要情報の除去成功
                }
                else if (PDFSentence.containSegment(seg, oneSeg))
                {
                    // Contained in seg: appended.
                    seg.add(oneSeg);
                    mSentences[dir - 1].Remove(oneSeg);
                    return true; // 不要情報の除去成功
                }
            }

            return false;
        }

        /// <summary>
        /// Horizontal proximity: RIGHT when seg2 starts to the right of seg1 by less than the
        /// larger height, LEFT for the mirror case, and INSIDE otherwise, including a size mismatch
        /// or no shared vertical range.
        /// </summary>
        private int nearSegmentInHorizon(PDFSentence seg1, PDFSentence seg2)
        {
            if (!inCombineLimitation(seg1, seg2)) return PDFRect.INSIDE; //大きさ不一致

            // Taking Bottom..Top as each sentence's vertical range, the two ranges must overlap.
            if (seg1.Top < seg2.Bottom || seg2.Top < seg1.Bottom) return PDFRect.INSIDE; //高さ不一致

            double h = Math.Max(seg1.Height, seg2.Height);
            // Example: heights 10 and 12 give h = 12; seg1.Right = 50 with seg2.Left = 58 returns
            // RIGHT, while seg2.Left = 63 falls outside and returns INSIDE.
            if (seg1.Right < seg2.Left && seg1.Right + h > seg2.Left)
            {
                return PDFRect.RIGHT;
            }
            else if (seg2.Right < seg1.Left && seg2.Right + h > seg1.Left)
            {
                return PDFRect.LEFT;
            }
            return PDFRect.INSIDE;
        }

        /// <summary>
        /// Vertical proximity: BOTTOM when seg2.Top is less than seg1.Bottom by under the wider
        /// width, TOP for the mirror case, and INSIDE otherwise.
        /// </summary>
        private int nearSegmentInVertical(PDFSentence seg1, PDFSentence seg2)
        {
            // Size compatibility is accepted in either argument order, unlike in the horizontal
            // test.
            if (!inCombineLimitation(seg1, seg2) &&
                !inCombineLimitation(seg2, seg1)) return PDFRect.INSIDE; //大きさ不一致

            // The horizontal ranges must overlap.
            if (seg1.Right < seg2.Left || seg2.Right < seg1.Left) return PDFRect.INSIDE; //横の長さ不一致

            double h = Math.Max(seg1.Width, seg2.Width);
            // Example: widths 10 and 8 give h = 10; seg1.Bottom = 200 and seg2.Top = 195 satisfy
            // 195 < 200 and 205 > 200, so the result is BOTTOM.
            if (seg2.Top < seg1.Bottom && seg2.Top + h > seg1.Bottom)
            {
                return PDFRect.BOTTOM;
            }
            else if (seg1.Top < seg2.Bottom && seg1.Top + h > seg2.Bottom)
            {
                return PDFRect.TOP;
            }
            return PDFRect.INSIDE;
        }



        /// <summary>
        /// 矩形を作る。
        /// </summary>
        private List<PDFParagraph> makeParagraph()
        {

            // Builds paragraphs from the horizontal slot followed by the vertical slot, then
            // splits, merges and orders them. Returns null when both slots are empty, when
            // building the paragraphs fails, or when merging or layout throws; a failure inside
            // devideParagraph keeps the paragraphs as split so far.
            try
            {
                List<PDFParagraph> paragraphs = null;

                try
                {
                    List<PDFSentence> list = new List<PDFSentence>();
                    list.AddRange(mSentences[HORIZONTAL]);
                    // Horizontal sentences come first, so createParagraphFromSentences takes its
                    // single direction from a horizontal sentence whenever one exists.
                    list.AddRange(mSentences[VERTICAL]);

                    if (list.Count == 0) return null;

                    try
                    {
                        paragraphs = createParagraphFromSentences(list);
                        devideParagraph(paragraphs);
                    }
                    catch (Exception) { }
                }
                catch (Exception) { return null; }

                try
                {
                    if (paragraphs != null)
                    {
                        combineParagraph(paragraphs);
                        paragraphs = layoutParagraph(paragraphs);
                    }
                }
                catch (Exception) { return null; }

                return paragraphs;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Replaces each paragraph with the pieces its devide returns, keeping it when devide
        /// returns null; the index skips past inserted pieces so they are not split again. Example:
        /// with three paragraphs where the first splits in two, the list grows to four and the next
        /// one examined is the old second, now at index 2.
        /// </summary>
        private void devideParagraph(List<PDFParagraph> pList)
        {
            int size = pList.Count;

            if (pList == null || size == 0) return;

            for (int i = 0; i < size; i++)
            {
                List<PDFParagraph> pList2 = pList[i].devide();
                if (pList2 == null)
                    continue;

                pList.RemoveAt(i);
                pList.InsertRange(i, pList2);
                i += (pList2.Count - 1);
                size += (pList2.Count - 1);
            }

        }

        /// <summary>
        /// Gives each undirected paragraph a direction, separates them by direction, orders each
        /// group and concatenates the groups. Paragraphs of PDFRect.VERTICAL direction go into the
        /// list named hor and are ordered by layout with vertical set; all others go into ver and
        /// are ordered by the band-based layoutH. Returns null for an empty input.
        /// </summary>
        private List<PDFParagraph> layoutParagraph(List<PDFParagraph> pList)
        {
            if (pList.Count == 0)
            {
                return null;
            }

            List<PDFParagraph> hor = new List<PDFParagraph>();
            List<PDFParagraph> ver = new List<PDFParagraph>();

            foreach (PDFParagraph par in pList)
            {
                // A paragraph with Direction 0 takes its first sentence's direction when that is
                // not 0; otherwise LeftToRight flow gives VERTICAL and any other flow gives
                // HORIZONTAL.
                if (par.Direction == 0)
                {
                    if (par.Sentences[0].Direction != 0)
                        par.Direction = par.Sentences[0].Direction;
                    else if (mEngine.FlowDirection == FlowDirection.LeftToRight)
                        par.Direction = PDFRect.VERTICAL;
                    else par.Direction = PDFRect.HORIZONTAL;
                }
                if (par.Direction == PDFRect.VERTICAL)
                {
                    hor.Add(par);
                }
                else ver.Add(par);
            }

            // layout returns null for an empty group, while layoutH returns a new list and empties
            // its input.
            hor = layout(hor, true, null);
            ver = layoutH(ver, mPageSize);

            // LeftToRight flow puts the vertical-direction group first and the rest after it;
            // otherwise the rest come first. The appended list is copied with ToArray, so clearing
            // its source afterwards leaves the result intact.
            if (mEngine.FlowDirection == FlowDirection.LeftToRight)
            {
                if (ver != null && ver.Count > 0)
                {
                    if (hor != null)
                    {
                        hor.AddRange(ver.ToArray<PDFParagraph>());
                        ver.Clear();
                    }
                    else hor = ver;
                }
            }
            else
            {
                if (hor != null && hor.Count > 0)
                {
                    if (ver != null)
                    {
                        ver.AddRange(hor.ToArray<PDFParagraph>());
                        hor.Clear();
                    }
                    else ver = hor;
                }
                hor = ver;

            }

            return hor;
        }

        /// <summary>
        /// Maps a coordinate to a band index counted down from edge: band 0 is the slice just below
        /// edge and band nDiv - 1 the slice just above 0. Values above edge give 0 and values at or
        /// below 0 give nDiv - 1.
        /// </summary>
        private int whichBand(double edge, Int32 nDiv, double loc, bool bvert)
        {
            if (loc > edge) return 0;
            else if (loc <= 0) return nDiv - 1;

            // Example: edge 1000 and nDiv 250 give slices 4 wide; loc 998 lies in (996, 1000] and
            // returns 0, and loc 3 lies in (0, 4] and returns 249.
            double prv_edge = edge / nDiv;
            for (int i = 0; i < nDiv; i++)
            {
                double bottom = prv_edge * (nDiv - i);
                double top = prv_edge * (nDiv - i - 1);
                if (top < loc && loc <= bottom) return i;
            }
            // Thrown when no slice matches; it reaches makeParagraph's handler, which then returns
            // null.
            throw new InvalidOperationException("PDFCSegManager.whichBand: can't be.");//ここに来るはずがない
        }

        /// <summary>
        /// Adds each paragraph's index to every band from the band of its Top to the band of its
        /// Bottom (Left and Right when bvert is false). Larger coordinates map to smaller band
        /// indices, so nothing is recorded when the Top band's index exceeds the Bottom band's.
        /// </summary>
        private void countInBands(List<Int32>[] div, List<PDFParagraph> list,
            Size pageSize, bool bvert)
        {
            double tmpMax;

            if (bvert) tmpMax = pageSize.Height;
            else tmpMax = pageSize.Width;

            int numList = list.Count;

            for (int i = 0; i < numList; i++)
            {
                double loc;
                double weakLoc;

                if (bvert)
                {
                    loc = list[i].Top;
                    weakLoc = list[i].Bottom;
                }
                else
                {
                    loc = list[i].Left;
                    weakLoc = list[i].Right;
                }

                // Example: on a page 1000 high, Top 998 and Bottom 985 fall in bands 0 and 3, so
                // the index goes into bands 0, 1, 2 and 3.
                int beginId = whichBand(tmpMax, mNumDivide, loc, bvert);
                int endId = whichBand(tmpMax, mNumDivide, weakLoc, bvert);
                for (int locId = beginId; locId <= endId; locId++)
                {
                    div[locId].Add(i);
                }
            }
        }

        /// <summary>
        /// Orders the paragraph indices of each band holding more than one entry: first by Left,
        /// then by repeatedly swapping the first pair (j before k) where the earlier paragraph has
        /// relation TOP to the later, until no such pair remains. Bands with one entry need no
        /// sorting and are skipped in runs.
        /// </summary>
        private void sortHorizontalInsideBands(List<Int32>[] div, List<PDFParagraph> list)
        {
            int num = 0;
            for (int i = 0; i < mNumDivide; i++)
            {
                num = div[i].Count;

                if (num == 0) continue;

                else if (num == 1)
                {
                    // Following bands that hold only this same paragraph are skipped by moving i
                    // to just before the first band that differs: an empty band, one with another
                    // single paragraph, or a multi-entry band without it. When the multi-entry
                    // band still contains it, i stays put and scanning resumes at the next band.
                    int tmpInt = div[i][0];

                    for (int j = i + 1; j < mNumDivide; j++)
                    {
                        int tmpNum = div[j].Count;
                        if (tmpNum == 0)
                        {
                            i = j - 1;
                            break;
                        }
                        else if (tmpNum == 1)
                        {
                            if (div[j][0] == tmpInt) continue;
                            else
                            {
                                i = j - 1;
                                break;
                            }
                        }
                        else
                        {
                            if (!div[j].Contains(tmpInt))
                                i = j - 1;
                            break;
                        }
                    }
                    continue;
                }
                // Sorted by the Left of the paragraphs the indices point at.
                div[i].Sort(new CompareByLeft(list));

                bool again = true;

                PDFParagraph par1, par2;

                while (again)
                {
                    again = false;
                    for (int j = 0; j < num; j++)
                    {
                        for (int k = j + 1; k < num; k++)
                        {
                            if (j == k)
                            {
                                throw new InvalidOperationException("インデクスが同値であり、不正です。");
                            }
                            par1 = list[div[i][j]];
                            par2 = list[div[i][k]];
                            // Each swap restarts the search from the first pair, so the loop ends
                            // only when no earlier entry has relation TOP to any later one.
                            if (par1.relation(par2) == PDFRect.TOP)
                            {
                                again = true;
                                int temp = div[i][j];
                                div[i][j] = div[i][k];
                                div[i][k] = temp;
                                break;
                            }
                        }
                        if (again)
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Finds bands holding exactly nColumns paragraphs, none already used. Bands with the same
        /// paragraph set, judged by PDFGroup.isEqual and whether adjacent or not, share one
        /// PDFPrgGroup whose End moves to the latest such band; a new set opens a PDFPrgGroup with
        /// From = End = that band, so pgs lists sets in the order of their first band.
        /// </summary>
        private void getPrgGroup(int nColumns, // 分割指定数
            List<Int32>[] div,
            List<PDFPrgGroup> pgs,
            List<Int32> used)
        {
            for (int i = 0; i < mNumDivide; ++i)
            {
                int size = div[i].Count;

                if (size == nColumns)
                {
                    PDFPrgGroup pg = new PDFPrgGroup();
                    PDFGroup group = pg.Group;
                    bool alreadyUsed = false;

                    for (int j = 0; j < size; j++)
                    {
                        int prgNum = div[i][j];

                        // A band touching any used paragraph is ignored as a whole, and its partly
                        // filled group is discarded.
                        if (used.Contains(prgNum))
                        {
                            alreadyUsed = true;
                            break;
                        }
                        group.Add(prgNum);
                    }

                    if (!alreadyUsed)
                    {
                        bool skipAdd = false;

                        int grpSize = pgs.Count;
                        for (int j = 0; j < grpSize; j++)
                        {
                            // Same paragraph set as an earlier entry: only that entry's End is
                            // moved.
                            if (group.isEqual(pgs[j].Group))
                            {
                                pgs[j].End = i;
                                skipAdd = true;
                                break;
                            }
                        }

                        if (!skipAdd)
                        {
                            pg.From = pg.End = i;
                            pgs.Add(pg);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the band sets in pgs and keeps one group per column, column j taking position j of
        /// each set. Successive sets sharing a paragraph at any position extend the open column
        /// groups; a set sharing none closes them. A closed set whose columns each hold one
        /// paragraph becomes a single group of those paragraphs; otherwise each column group is
        /// added to groups, all carrying one serial number that appendSameSerialNoGroups later uses
        /// to emit them together.
        /// </summary>
        private void createColumnGroup(ref int serialNo,
            int nColumns, List<PDFGroup> groups, 
            List<PDFPrgGroup> pgs,
            List<Int32>[] div,
            double anEdge,
            List<PDFParagraph> list)
        {
            PDFGroup[] newGroups = new PDFGroup[nColumns];

            PDFPrgGroup pg = pgs[0];
            PDFGroup g = pg.Group;

            for (int j = 0; j < nColumns; j++)
            {
                newGroups[j] = new PDFGroup(serialNo);
                newGroups[j].Add(g[j]);
            }
            // serialNo now holds the next unused number.
            serialNo++;

            bool needGroup = true;

            for (int i = 1; i < pgs.Count; i++)
            {
                PDFPrgGroup pg_o = pg;
                pg = pgs[i];

                PDFGroup grp_o = pg_o.Group;
                PDFGroup grp = pg.Group;
                bool sameGroup = false;

                // sameGroup becomes true when any position holds the same paragraph in both sets.
                // Example: previous {3, 4} and next {3, 5} share 3 at position 0, so column 0
                // stays {3} and column 1 grows to {4, 5}.
                for (int j = 0; j < nColumns; j++)
                {
                    if (grp_o.ElementAt(j) == grp.ElementAt(j))
                    {
                        sameGroup = true;
                    }
                }

                if (sameGroup == true)
                {
                    for (int j = 0; j < nColumns; j++)
                    {
                        int tmpPrg = grp[j];
                        if (!newGroups[j].Contains(tmpPrg))
                        {
                            newGroups[j].Add(tmpPrg);
                        }
                    }

                }
                else
                {
                    needGroup = true;
                    for (int j = 0; j < nColumns; j++)
                    {
                        if (newGroups[j].Count > 1)
                            needGroup = false;
                    }
                    if (needGroup == true)
                    {
                        // Each column still holds one paragraph, so that row is emitted as a
                        // single group under a fresh serial and new column groups are opened from
                        // the current set.
                        PDFGroup np = new PDFGroup(serialNo++);

                        for (int j = 0; j < nColumns; j++)
                        {
                            np.Add(newGroups[j][0]);
                        }
                        groups.Add(np);

                        for (int j = 0; j < nColumns; j++)
                        {
                            newGroups[j] = new PDFGroup(serialNo);
                            newGroups[j].Add(grp[j]);
                        }
                        serialNo++;

                    }
                    else
                    {
                        // At least one column grew, so every column group is emitted under its
                        // shared serial and fresh groups are opened from the current set.
                        for (int j = 0; j < nColumns; j++)
                        {
                            if (!needGroup)
                                groups.Add(newGroups[j]);

                            newGroups[j] = new PDFGroup(serialNo);
                            newGroups[j].Add(grp[j]);
                        }
                        serialNo++;
                    }
                }
            }

            // The last open column groups are closed by the same rule.
            needGroup = true;
            for (int j = 0; j < nColumns; j++)
            {
                if (newGroups[j].Count > 1)
                {
                    needGroup = false;
                    break;
                }
            }

            // Column groups are emitted unless the first of them is already in groups; finding any
            // other of them already there throws.
            if ((needGroup == false) && (groups.Contains(newGroups[0]) == false))
            {
                for (int j = 0; j < nColumns; j++)
                {
                    if (groups.Contains(newGroups[j]))
                        throw new System.InvalidOperationException("登録されていない筈のグループが既に登録されている");
                    groups.Add(newGroups[j]);

                }
            }
            else
            {
                if (needGroup)
                {
                    PDFGroup np = new PDFGroup(serialNo++);
                    for (int j = 0; j < nColumns; j++)
                    {
                        np.Add(newGroups[j][0]);
                    }
                    groups.Add(np);
                }
            }
        }

        /// <summary>
        /// Adds each paragraph index found in groups to used, once only, so the passes with fewer
        /// columns ignore bands that touch those paragraphs.
        /// </summary>
        private void collectUsedPrgNumber(List<Int32> used, List<PDFGroup> groups)
        {            
            foreach (PDFGroup group in groups)
            {
                int size = group.Count;

                for (int j = 0; j < size; j++)
                {
                    int prgNum = group[j];

                    if (!used.Contains(prgNum))
                    {
                        used.Add(prgNum);
                    }
                }
            }
        }

        /// <summary>
        /// Moves every group with the given serial number to the output: its paragraphs, in stored
        /// order, are appended to neo and their indices to already, and the group is removed from
        /// groups. Returns the number removed so the caller can shrink its count. Example: serials
        /// [0, 0, 1] with serialNo 0 emit the first column, then the second, and return 2.
        /// </summary>
        private int appendSameSerialNoGroups(int serialNo, 
            List<PDFGroup> groups, List<PDFParagraph> list,
            List<PDFParagraph> neo,
            List<Int32> already)
        {
            int serialAppended = 0;
            int groupSize = groups.Count;

            if (groupSize == 0) return 0;

            for (int i = 0; i < groupSize; i++)
            {
                if (groups[i].serialNo == serialNo)
                {
                    int sz = groups[i].Count;

                    for (int j = 0; j < sz; j++)
                    {
                        int num = groups[i][j];

                        neo.Add(list[num]);
                        already.Add(num);
                    }
                    groups.RemoveAt(i);
                    --groupSize;
                    --i;
                    ++serialAppended;
                }
            }
            return serialAppended;
        }

        /// <summary>
        /// Orders the paragraphs that are not of vertical direction by page band, from band 0 (the
        /// highest coordinates) onward. When some band holds several paragraphs, multi-column
        /// regions are grouped so each column is emitted whole before the next; otherwise each
        /// paragraph is emitted at its first band. The input list is emptied and a new list
        /// returned.
        /// </summary>
        private List<PDFParagraph> layoutH(List<PDFParagraph> list, Size pageSize)
        {
            List<PDFParagraph> neo = new List<PDFParagraph>();

            List<Int32>[] div = new List<Int32>[mNumDivide];
            for (int i = 0; i < mNumDivide; i++)
            {
                div[i] = new List<Int32>();
            }

            // Bands span the page height and are filled from each paragraph's Top and Bottom.
            countInBands(div, list, pageSize, true);

            sortHorizontalInsideBands(div, list);


            // Largest number of paragraphs sharing one band, at least 1.
            int colorNums = 1;
            for (int i = 0; i < mNumDivide; i++)
            {
                int num = div[i].Count;
                if (colorNums < num)
                    colorNums = num;
            }

            if (colorNums > 1)
            {
                List<PDFGroup> groups = new List<PDFGroup>();


                List<Int32> used = new List<Int32>();
                int serialNo = 0;

                double dcol = pageSize.Width * 0.91;

                // The widest column counts are tried first; paragraphs grouped at one count are
                // marked used before smaller counts are tried.
                for (int nColumns = colorNums; nColumns > 1; nColumns--)
                {
                    List<PDFPrgGroup> pgs = new List<PDFPrgGroup>();


                    getPrgGroup(nColumns, div, pgs, used);

                    if (pgs.Count > 0)
                    {
                        double anEdge = dcol / nColumns;
                        createColumnGroup(ref serialNo, nColumns, groups, pgs,
                            div, anEdge, list);
                    }
                    collectUsedPrgNumber(used, groups);
                }

                try
                {

                    int grpSize = groups.Count;

                    List<Int32> already = new List<Int32>();

                    // Walks the bands in order and each band's sorted entries; the first entry
                    // that belongs to a group pulls in every group with that serial, and an entry
                    // not yet emitted is then added alone. already keeps any paragraph from
                    // appearing twice, and an exception leaves neo with what was emitted so far.
                    for (int i = 0; i < mNumDivide; i++)
                    {
                        int size = div[i].Count;
                        for (int j = 0; j < size; j++)
                        {
                            int num = div[i][j];

                            if (!already.Contains(num))
                            {
                                for (int k = 0; k < grpSize; k++)
                                {
                                    if (groups[k].Contains(num))
                                    {
                                        int appended = appendSameSerialNoGroups(groups[k].serialNo,
                                            groups,
                                            list, neo, already);

                                        // groups shrank by the returned count, so grpSize follows
                                        // it to keep k in range.
                                        grpSize -= appended;
                                        break;
                                    }
                                }
                            }
                            if (!already.Contains(num))
                            {
                                neo.Add(list[num]);

                                already.Add(num);
                            }
                        }
                    }
                }
#pragma warning disable
                catch (Exception e) { }
#pragma warning restore 
            }
            else
            {
                // At most one paragraph per band: each run of consecutive bands holding the same
                // paragraph emits it once.
                for (int i = 0; i < mNumDivide; ++i)
                {
                    if (div[i].Count == 0) continue;

                    int prgNo = div[i][0];

                    neo.Add(list[prgNo]);
                    // Advances i past bands whose first entry is the same paragraph; on a
                    // different one it steps back so the outer ++i lands on that band, and on an
                    // empty band it stops there.
                    for (++i; i < mNumDivide; ++i)
                    {
                        int n = div[i].Count;
                        if (n == 0) break;
                        if (prgNo != div[i][0])
                        {
                            --i;
                            break;
                        }
                    }
                }
            }

            // The caller's list is emptied; only neo carries the result.
            list.Clear();

            return neo;
        }

        /// <summary>
        /// Recursive ordering: the paragraph with the largest Height (Width when vertical is false)
        /// becomes base_rect, the others are split into r1 and r2 by which side of it they lie on,
        /// each side is ordered by a recursive call, and the result lists r1, then base_rect, then
        /// r2. With vertical set, r1 holds paragraphs to the right of base_rect, so right-hand
        /// regions come first.
        /// </summary>
        private List<PDFParagraph> layout(List<PDFParagraph> list,
            bool vertical, List<PDFParagraph> divider)
        {
            // Null or empty input returns null; a single paragraph returns the input list as it
            // is.
            if (list == null) return null;
            int size = list.Count;
            if (size == 0) return null;

            if (size == 1)
            {
                return list;
            }

            bool headFlag = false;

            // Only the outermost call creates divider; recursive calls share it, and headFlag
            // marks the call that owns it.
            if (divider == null)
            {
                headFlag = true;
                divider = new List<PDFParagraph>();
            }

            int index = 0;
            // Example: heights 500, 400 and 450 choose index 0 as base_rect; on equal sizes the
            // earliest paragraph wins because only a strictly larger size replaces it.
            double mMaxSize = vertical ? list[0].Height : list[0].Width;


            for (int i = 1; i < size; ++i)
            {
                double currSize = vertical ? list[i].Height : list[i].Width;

                if (mMaxSize < currSize)
                {
                    index = i;
                    mMaxSize = currSize;
                }
            }

            List<PDFParagraph> rv = null;
            PDFParagraph base_rect = list[index];

            list.RemoveAt(index);


            size -= 1;

            List<PDFParagraph> r1 = new List<PDFParagraph>();//ba_rectより縦の値が小さい
            List<PDFParagraph> r2 = new List<PDFParagraph>();// 大きい

            for (int i = 0; i < size; i++)
            {
                // Paragraphs wholly on one side go straight to a side: with vertical,
                // base_rect.Right < Left gives r1 and base_rect.Left > Right gives r2; otherwise
                // base_rect.Top < Bottom gives r1 and base_rect.Bottom > Top gives r2.
                if (vertical ? base_rect.Right < list[i].Left : base_rect.Top < list[i].Bottom)
                {
                    //全ての要素が右に行く
                    r1.Add(list[i]);
                    list.RemoveAt(i);
                    --i;
                    --size;
                    continue;
                }
                else if (vertical ? base_rect.Left > list[i].Right : base_rect.Bottom > list[i].Top)
                {
                    r2.Add(list[i]);
                    list.RemoveAt(i);
                    --i;
                    --size;
                    continue;
                }

                // Overlapping paragraphs pick a side by the other axis: with vertical,
                // base_rect.Bottom > Top gives r2 and anything else r1; otherwise base_rect.Right
                // < Left gives r1 and anything else r2. Each branch removes the element and steps
                // i and size back so the next one is not skipped.
                if (vertical)
                {
                    if (base_rect.Bottom > list[i].Top)
                    {
                        r2.Add(list[i]);
                    }
                    else
                    {
                        r1.Add(list[i]);
                    }
                    list.RemoveAt(i);
                    --i;
                    --size;
                }
                else
                {
                    if (base_rect.Right < list[i].Left)
                    {
                        r1.Add(list[i]);
                    }
                    else
                    {
                        r2.Add(list[i]);
                    }
                    list.RemoveAt(i);
                    --i;
                    --size;
                }
            }

            //再び単純集合化
            if (r1.Count > 0)
            {
                // Each side is ordered by a recursive call that shares divider and returns that
                // side in order.
                r1 = layout(r1, vertical, divider);
            }
            if (r2.Count > 0)
            {
                r2 = layout(r2, vertical, divider);
            }

            // With list emptied, it is refilled in order: the divider entries (outermost call
            // only, when more than one), then r1, base_rect and r2. Example: vertical columns at
            // Left 300, 200 and 100, width 50, heights 500, 400 and 450: base_rect is the 300
            // column and both others go to r2, whose call picks the 100 column with the 200 column
            // in its r1, giving 300, 200, 100.
            if (list.Count == 0)
            {
                if (headFlag && (divider.Count > 1))   //最も厚いseg.を取り囲むseg.が整列された状態をつくる
                {
                    // Bubble pass that moves an entry one place later whenever its Center (VCenter
                    // when vertical is false) is smaller than the next one's, leaving larger
                    // centres first.
                    size = divider.Count;
                    for (int i = 0; i < (size - 1); ++i)
                    {
                        for (int j = 0; j < (size - 1); ++j)
                        {
                            PDFParagraph pr1 = divider[j];
                            PDFParagraph pr2 = divider[j + 1];

                            bool condition = vertical ? pr1.Center < pr2.Center : pr1.VCenter < pr2.VCenter;

                            if (condition)
                            {
                                divider.Remove(pr1); ;
                                if (j + 1 == size - 1)
                                    divider.Add(pr1);
                                else
                                    divider.Insert(j + 1, pr1);
                            }
                        }
                    }

                    list.AddRange(divider.ToArray<PDFParagraph>());
                }
                if (r1 != null && r1.Count > 0)
                {
                    list.AddRange(r1.ToArray<PDFParagraph>());
                    r1.Clear();
                }

                if (base_rect != null)
                {
                    list.Add(base_rect);
                }

                if (r2 != null && r2.Count > 0)
                {
                    list.AddRange(r2.ToArray<PDFParagraph>());
                    r2.Clear();
                }
                return list;
            }


            double lm;

            if (base_rect != null)
                lm = base_rect.getCharLevelMaxEdge();
            else
                lm = 0;

            List<PDFParagraph> list_int1 = new List<PDFParagraph>();// base_rect より大きい物
            List<PDFParagraph> list_inr1 = new List<PDFParagraph>();

            for (int i = 0; i < size; i++)
            {
                if (vertical ? base_rect.Left > list[i].Right : base_rect.Bottom > list[i].Top)
                {
                    //rect_nextに関する矩形の集合。
                    if (vertical ? base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.TOP)
                        || base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.BOTTOM)
                        : base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.LEFT)
                        || base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.RIGHT))
                    {
                        list_inr1.Add(list[i]);

                        list.RemoveAt(i);
                        --i;
                        --size;
                    }
                    else
                    {
                        divider.Add(list[i]);
                        list.RemoveAt(i);
                        --i;
                        --size;
                    }
                    continue;
                }
                else if (vertical ? base_rect.Right < list[i].Left : base_rect.Top < list[i].Bottom)
                {
                    if (vertical ? base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.TOP)
                        || base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.BOTTOM)
                        : base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.LEFT)
                        || base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.RIGHT))
                    {
                        list_int1.Add(list[i]);

                        list.RemoveAt(i);
                        --i;
                        --size;
                    }
                    else
                    {
                        divider.Add(list[i]);

                        list.RemoveAt(i);
                        --i;
                        --size;
                    }
                    continue;
                }

                if (vertical ? base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.TOP)
                    && base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.BOTTOM)
                    : base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.LEFT)
                    && base_rect.inEdgeThreshold(list[i], lm, PDFRect.WhichEdge.RIGHT))
                {
                    
                    PDFParagraph cur = list[i];

                    if (PDFRect.inSizeThreashold(lm, cur.getCharLevelMaxEdge()) && base_rect.hasNoPiledChars(cur))
                    {
                        if (vertical ? base_rect.Center > cur.Center : base_rect.VCenter > cur.VCenter)
                        {
                            base_rect.Sentences.AddRange(cur.Sentences);
                        }
                        else
                        {
                            cur.Sentences.AddRange(base_rect.Sentences);
                            base_rect = cur;
                        }
                        base_rect.recalcSize();


                        list.RemoveAt(i);
                        --i;
                        --size;
                        continue;
                    }
                    if (PDFRect.inSizeThreashold(lm,
                        cur.getCharLevelMaxEdge() / 2)
                        && cur.Count <= 2 && base_rect.hasNoPiledChars(cur))
                    {
                        base_rect.addCap(cur);

                        list.RemoveAt(i);
                        --i;
                        --size;
                        continue;
                    }
                }
                divider.Add(list[i]);
                list.RemoveAt(i);
                --i;
                --size;
            }

            if (list_int1.Count > 1)
            {
                size = list_int1.Count;
                for (int i = 0; i < (size - 1); ++i)
                {
                    for (int j = 0; j < (size - 1); ++j)
                    {
                        PDFParagraph pr1 = list_int1[j];
                        PDFParagraph pr2 = list_int1[j + 1];
                        bool condition = vertical ? pr1.Center < pr2.Center : pr1.VCenter < pr2.VCenter;

                        if (condition)
                        {
                            list_int1.Remove(pr1); ;
                            if (j + 1 == size - 1)
                                list_int1.Add(pr1);
                            else
                                list_int1.Insert(j + 1, pr1);
                        }
                    }
                }
            }

            if (list_inr1.Count > 1)
            {
                size = list_inr1.Count;
                for (int i = 0; i < (size - 1); ++i)
                {
                    for (int j = 0; j < (size - 1); ++j)
                    {
                        PDFParagraph pr1 = list_inr1[j];
                        PDFParagraph pr2 = list_inr1[j + 1];

                        bool condition = vertical ? pr1.Center < pr2.Center : pr1.VCenter < pr2.VCenter;

                        if (condition)
                        {
                            list_inr1.Remove(pr1); ;
                            if (j + 1 == size - 1)
                                list_inr1.Add(pr1);
                            else
                                list_inr1.Insert(j + 1, pr1);
                        }
                    }
                }
            }

            if (list_int1.Count > 1)
            {
                size = list_int1.Count;

                double mr = vertical ? base_rect.Right : base_rect.Top;

                double mm = base_rect.getCharLevelMaxEdge();

                for (int i = size - 1; i >= 0; --i)
                {
                    double m1 = list_int1[i].getCharLevelMaxEdge();

                    double lm2 = Math.Max(mm, m1);

                    if ((vertical ? list_int1[i].Left - mr : list_int1[i].Bottom - mr) > lm2 * 1.5)
                    {
                        for (int j = 0; j <= i; j++)
                        {
                            divider.Add(list_int1[0]);
                            list_int1.RemoveAt(0);
                        }
                        break;
                    }
                    mm = m1;
                    mr = vertical ? list_int1[i].Right : list_int1[i].Top;
                }
            }

            if (list_inr1.Count > 1)
            {
                size = list_inr1.Count;

                double ml = vertical ? base_rect.Left : base_rect.Bottom;

                double lm2 = base_rect.getCharLevelMaxEdge();

                for (int i = 0; i < size; ++i)
                {
                    double mm = list_inr1[i].getCharLevelMaxEdge();
                    double lm3 = Math.Max(lm2, mm);

                    if ((vertical ? (ml - list_inr1[i].Right) : (ml - list_inr1[i].Top)) > lm3 * 1.5)
                    {
                        for (int j = i; j < size; ++j)
                        {
                            divider.Add(list_inr1[i]);
                            list_inr1.RemoveAt(i);
                        }
                        break;
                    }

                    lm2 = mm;
                    ml = vertical ? list_inr1[i].Left : list_inr1[i].Bottom;
                }
            }

            if (divider.Count == 0)
            {
                rv = new List<PDFParagraph>();
                if (r1 != null && r1.Count > 0)
                {
                    rv.AddRange(r1.ToArray<PDFParagraph>());
                }
                if (list_int1 != null && list_int1.Count > 0)
                {
                    rv.AddRange(list_int1.ToArray<PDFParagraph>());
                }
                if (base_rect != null) rv.Add(base_rect);
                if (list_inr1 != null && list_inr1.Count > 0)
                {
                    rv.AddRange(list_inr1.ToArray<PDFParagraph>());
                }
                if (r2 != null && r2.Count > 0)
                {
                    rv.AddRange(r2.ToArray<PDFParagraph>());
                }
                list_int1.Clear();
                list_inr1.Clear();
                r1.Clear();
                r2.Clear();
                return rv;
            }


            if (headFlag && (divider.Count > 1))
            {
                size = divider.Count;
                for (int i = 0; i < (size - 1); ++i)
                {
                    for (int j = 0; j < (size - 1); ++j)
                    {
                        PDFParagraph pr1 = divider[j];
                        PDFParagraph pr2 = divider[j + 1];
                        bool condition = vertical ? pr1.Center < pr2.Center : pr1.VCenter < pr2.VCenter;

                        if (condition)
                        {
                            divider.Remove(pr1); ;
                            if (j + 1 == size - 1)
                                divider.Add(pr1);
                            else
                                divider.Insert(j + 1, pr1);
                        }
                    }
                }
            }

            rv = new List<PDFParagraph>();

            if (headFlag)
                rv.AddRange(divider.ToArray<PDFParagraph>());

            if (r1 != null && r1.Count > 0)               //整列準備外側
                rv.AddRange(r1.ToArray<PDFParagraph>());

            if (list_int1 != null && list_int1.Count > 0)                  //大きい相手
                rv.AddRange(list_int1.ToArray<PDFParagraph>());

            if (base_rect != null)               //最も厚い矩形
                rv.Add(base_rect);

            if (list_inr1 != null && list_inr1.Count > 0)
                rv.AddRange(list_inr1.ToArray<PDFParagraph>());  //小さい相手

            if (r2 != null && r2.Count > 0)    //整列準備内側矩形
                rv.AddRange(r2.ToArray<PDFParagraph>());

            if (headFlag)
                divider.Clear();
            list_int1.Clear();
            list_inr1.Clear();
            r1.Clear();
            r2.Clear();
            return rv;


        }

        /// <summary>
        /// Direction-dependent comparison: a &lt;= b for any dir other than PDFRect.VERTICAL, and a
        /// &gt;= b for it.
        /// </summary>
        private bool gte(short dir, double a, double b)
        {
            if (dir != PDFRect.VERTICAL)
            {
                return a <= b;
            }
            else
            {
                return a >= b;
            }
        }

        /// <summary>
        /// Swap test for doReplace: for PDFRect.HORIZONTAL it is r1.Left &gt;= r2.Left, for any
        /// other direction r1.Top &lt;= r2.Top; ties count as true, so equal neighbours are swapped
        /// as well.
        /// </summary>
        private bool gte(short dir, PDFRect r1, PDFRect r2)
        {
            if (dir != PDFRect.HORIZONTAL)
            {
                return r1.Top <= r2.Top;
            }
            else
            {
                return r1.Left >= r2.Left;
            }
        }

        /// <summary>
        /// Two sentences are column candidates when they sit where columns do: in horizontal
        /// writing left or right of each other, otherwise above or below. dir is a sentence
        /// direction, so the slot index VERTICAL (1) matches PDFRect.HORIZONTAL here, and doReplace
        /// orders a horizontal run by Left.
        /// </summary>
        private bool abilityOfMultiColumns(short dir, PDFSentence s1, PDFSentence s2)
        {
            // With dir equal to the slot index VERTICAL only LEFT or RIGHT relations qualify; any
            // other value, 2 included, accepts TOP or BOTTOM.
            int rel1 = dir == VERTICAL ? PDFRect.LEFT : PDFRect.TOP;
            int rel2 = dir == VERTICAL ? PDFRect.RIGHT : PDFRect.BOTTOM;

            int rel3 = s1.relation(s2);

            return rel3 == rel1 || rel3 == rel2;
        }

        /// <summary>
        /// Collects runs of consecutive indices, each starting at a sentence marked Column -1. A
        /// run takes the following sentences one by one and ends after the first sentence j that is
        /// not sameLine with j + 1; a run reaching the end takes the last sentence only when it is
        /// marked -1. Returns null when no run exists.
        /// </summary>
        private List<List<Int32>> makeMultiColumnsCandidateList(List<PDFSentence> sList)
        {
            int size = sList.Count;
            List<List<Int32>> list = new List<List<Int32>>();
            List<Int32> temp = null;

            for (int i = 0; i < size; ++i)
            {
                if (sList[i].Column == -1)
                {
                    if (temp == null)
                    {
                        temp = new List<int>();
                        list.Add(temp);
                    }
                    temp.Add(i);
                    int j;
                    // Indices after the starting one join without their own Column being checked.
                    // Example: five sentences with indices 1 to 4 marked -1, and sentence 2 not on
                    // the same line as 3, give runs [1, 2] and [3, 4].
                    for (j = i + 1; j < size - 1; j++)
                    {
                        temp.Add(j);

                        PDFSentence cur, next;
                        cur = sList[j];
                        next = sList[j + 1];

                        // The run ends at j, and i jumps to j so the outer loop continues after
                        // it.
                        if (!cur.sameLine(next))
                        {
                            i = j;
                            temp = null;
                            break;
                        }
                        i = j;
                    }
                    try
                    {
                        // The inner loop stops before index size - 1, so the last sentence is
                        // added here when the run is still open and it is marked -1.
                        if (temp != null && j < size && sList[j].Column == -1)
                        {
                            temp.Add(j);
                            i = j;
                        }
                    }
#pragma warning disable
                    catch (Exception e) { }
#pragma warning restore
                }
                else if (temp != null)
                {
                    temp = null;
                }
            }

            if (list.Count == 0) return null;

            return list;
        }

        /// <summary>
        /// Reorders the sentences inside each run in place by a bubble sort whose swap test is gte.
        /// Each run must be a block of consecutive indices, otherwise it throws; sorting within the
        /// block keeps the run's indices valid for later steps.
        /// </summary>
        private void doReplace(List<PDFSentence> sList, List<List<Int32>> lli)
        {
            if (lli == null) return;

            // dir comes from sList[0] and is used for every run, wherever it lies.
            Int16 dir = sList[0].Direction;

            for (int i = 0; i < lli.Count; i++)
            {
                List<Int32> li = lli[i];
                int nums = li.Count;
                int first = li[0];
                int last = li[nums - 1];

                if (first + nums - 1 != last)
                {
                    throw new Exception("連続していない");
                }
                // nums - 1 passes over the block are enough for the bubble sort to finish.
                for (int j1 = first; j1 < last; j1++)
                {
                    for (int j = first; j < last; j++)
                    {
                        if (gte(dir, sList[j], sList[j + 1]))
                        {
                            PDFSentence s = sList[j];
                            sList.RemoveAt(j);
                            sList.Insert(j + 1, s);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives every member of a run Column 99999 when the sentence right after the run has an
        /// ACharLength at least twice that of the run's last sentence, so the second candidate
        /// scan, which starts runs only at Column -1, cannot start a run at them.
        /// </summary>
        private void omitRuby(List<PDFSentence> sList, List<List<Int32>> lli)
        {
            if (lli == null) return;
            int size = sList.Count;


            for (int i = 0; i < lli.Count; i++)
            {
                List<Int32> li = lli[i];

                try
                {
                    int last = li[li.Count - 1];

                    // A run ending at the last sentence has no follower and is left unchanged.
                    if (last == size - 1) continue;

                    // Example: a last ACharLength of 5.0 and a follower of 12.0 give 12 >= 10, so
                    // the run is marked.
                    if (sList[last + 1].ACharLength >= sList[last].ACharLength * 2.0)
                    {
                        foreach (Int32 i1 in li)
                        {
                            sList[i1].Column = 99999;
                        }
                    }
                }
                catch (NullReferenceException) { }
            }
        }

        /// <summary>
        /// True when every character is punctuation or a katakana middle point; a sentence with no
        /// characters also gives true.
        /// </summary>
        private bool isPunctual(PDFSentence s)
        {
            foreach (PDFCharacterInfo cho in s.Characters)
            {
                if (cho.Code != PDFSpecialCharacters.KATAKANA_MIDDLE_POINT
                    && !PDFSpecialCharacters.isPunctuation(cho)) return false;
            }
            return true;
        }

        /// <summary>
        /// Builds paragraphs from a mixed list of sentences. Neighbouring sentences that qualify as
        /// side-by-side columns get Column -1, and runs of them are reordered, filtered and
        /// numbered; then sentences are taken from the end of the list and given to the first
        /// existing paragraph whose apply2 accepts them, or start a new paragraph at the front.
        /// </summary>
        private List<PDFParagraph> createParagraphFromSentences(List<PDFSentence> sList)
        {
            int size = sList.Count;
            if (size == 0)
            {
                return null;
            }

            List<PDFParagraph> pList = new List<PDFParagraph>();

            // Empty input returns null and a single sentence returns one paragraph, both without
            // the column analysis.
            if (size == 1)
            {
                pList.Add(new PDFParagraph(sList[0]));
                return pList;
            }

            // One direction for the whole list, taken from its first sentence.
            short dir = sList[0].Direction;

            PDFSentence s1, s2;

            s2 = sList[size - 1];

            // Pairs are examined from the end, each sentence s1 against the one after it, s2; both
            // get Column -1 when abilityOfMultiColumns accepts them and either their character
            // lengths are within the size threshold or one of them is all punctuation.
            for (int i = size - 2; i >= 0; --i)
            {
                s1 = sList[i];

                if (PDFRect.inSizeThreashold(s1.ACharLength, s2.ACharLength))
                {
                    if (abilityOfMultiColumns(dir, s1, s2))
                        s1.Column = s2.Column = -1;
                }
                else if (isPunctual(s1) || isPunctual(s2))
                {
                    if (abilityOfMultiColumns(dir, s1, s2))
                        s1.Column = s2.Column = -1;
                }

                s2 = s1;
            }

            // First run scan; the runs are then reordered by position, runs followed by a much
            // larger sentence are marked out, and a second scan numbers the columns of the runs
            // that remain.
            List<List<Int32>> lli = makeMultiColumnsCandidateList(sList);

            doReplace(sList, lli);

            omitRuby(sList, lli);

            lli = makeMultiColumnsCandidateList(sList);
            if (lli != null)
            {
                determineMultiColumns(sList, lli);
            }

            // The last sentence seeds the first paragraph.
            pList.Add(new PDFParagraph(sList[size - 1]));

            sList.RemoveAt(size - 1);

            --size;

            // Each step handles the current last sentence: after it is removed, i is set to the
            // new size so the loop's decrement lands on the new last index.
            for (int i = size - 1; i >= 0; --i)
            {
                PDFSentence s = sList[i];

                bool alreadyAdded = false;
                // Paragraphs are tried from the end of pList, and new ones are inserted at the
                // front, so the earliest-created paragraph is offered each sentence first.
                for (int j = pList.Count - 1; j >= 0; --j)
                {
                    if (pList[j].apply2(s, mPageSize))
                    {
                        alreadyAdded = true;
                        sList.RemoveAt(i);
                        --size;
                        i = size;
                        break;
                    }
                }

                if (!alreadyAdded)
                {
                    pList.Insert(0, new PDFParagraph(s));
                    sList.RemoveAt(i);
                    --size;
                    i = size;
                }
            }

            return pList;
        }


        /// <summary>
        /// Numbers the members of each run 1, 2, 3 and so on in run order by writing Column. The
        /// return value is the last position written, which is the length of the last run. Example:
        /// runs [4, 5, 6] and [9, 10] set Columns 1, 2, 3 and 1, 2, and return 2.
        /// </summary>
        private Int32 determineMultiColumns(List<PDFSentence> sList, List<List<Int32>> lli)
        {
            int maxCols = 0;

            foreach (List<Int32> r in lli)
            {
                int num = r.Count;
                for (int j = 0; j < num; j++)
                {
                    sList[r[j]].Column = j + 1;
                    maxCols = j + 1;
                }
            }

            return maxCols;
        }

        /// <summary>
        /// Merges paragraphs that belong together, restarting the scan after each change.
        /// Non-overlapping pairs merge by adjacency rules chosen by both directions; overlapping
        /// pairs go to combineIntersected as contain directs. Paragraphs without a usable direction
        /// take one from their first sentence and are looked at again. An exception on one pair is
        /// caught and the scan continues; the same list, changed in place, is returned.
        /// </summary>
        private List<PDFParagraph> combineParagraph(List<PDFParagraph> list)
        {
            double max;
            int Colum;

            int num = list.Count;

            for (int i = 0; i < num; i++)
            {
                PDFParagraph par1 = list[i];
                for (int j = 0; j < num; j++)
                {
                    PDFParagraph par2 = list[j];
                    if (i != j)
                    {
                        try
                        {
                            // A null intersection means the rectangles do not overlap, which
                            // selects the adjacency rules.
                            PDFRect comRect = par1.intersect(par2);

                            if (comRect == null)
                            {
                                if (par1.Direction == PDFRect.VERTICAL)
                                {
                                    if (par2.Direction == PDFRect.HORIZONTAL)
                                    {
                                        if (par2.Count == 1)
                                        {
                                            // max, the smaller of par1's first sentence width and
                                            // par2's sentence height, bounds how far par2 may lie
                                            // from par1.Top.
                                            max = Math.Min(
                                                par1.Sentences[0].Width,
                                                par2.Sentences[0].Height);

                                            // par2.Bottom - par1.Top must be below max, and
                                            // par1.Top may exceed par2.Bottom by at most max ×
                                            // ENCROACH_RATIO.
                                            if (((par2.Bottom - par1.Top) < max)
                                                && ((par2.Bottom + max * PDFValues.ENCROACH_RATIO)
                                                    >= par1.Top))
                                            {
                                                // Finds the first sentence k of par1 whose Center,
                                                // or the midpoint of the gap between k and k + 1, is
                                                // within the centre threshold of par2's Center;
                                                // Colum stays -1 when none is.
                                                Colum = -1;
                                                double y = par2.Center;
                                                int count = par1.Count;
                                                for (int k = 0; k < count; k++)
                                                {
                                                    if (PDFRect.inCenterThreshold(par1.Sentences[k].Center, y, max))
                                                    {
                                                        Colum = k;
                                                        break;
                                                    }
                                                    else if (k != count - 1)
                                                        if (PDFRect.inCenterThreshold((par1.Sentences[k].Right
                                                                + par1.Sentences[k + 1].Left) / 2d, y, max))
                                                        {
                                                            Colum = k;
                                                            break;
                                                        }

                                                }
                                                // par2's width must be within the size threshold of
                                                // twice par1's first sentence width; its sentence is
                                                // then appended when k is the last position, or
                                                // inserted at position k with par1's rectangle grown
                                                // to include par2.
                                                if (Colum != -1)
                                                    if (PDFRect.inSizeThreashold(
                                                        par1.Sentences[0].Width * 2, par2.Width))
                                                    {
                                                        if (Colum == count - 1)
                                                        {
                                                            par1.add(par2.Sentences[0]);
                                                        }
                                                        else
                                                        {
                                                            par1.Sentences.Insert(Colum, par2.Sentences[0]);
                                                            ((PDFRect)par1).addRect(par2);
                                                        }
                                                        // par2 is removed, i shifts down when the removed
                                                        // entry preceded it so par1 keeps its index, and j
                                                        // restarts from 0.
                                                        list.RemoveAt(j);
                                                        num--;
                                                        if (j < i) --i;
                                                        j = -1;
                                                        continue;
                                                    }
                                            }
                                        }
                                    }
                                    else if (par2.Direction == PDFRect.VERTICAL)
                                    {
                                        // Two vertical paragraphs with similar first-sentence
                                        // widths merge when they are side by side, RIGHT or LEFT,
                                        // with a gap under the smaller width. Example: widths 10
                                        // and 11 give max = 10, and par2.Left - par1.Right = 4
                                        // qualifies.
                                        double h1 = par1.Sentences[0].Width;
                                        double h2 = par2.Sentences[0].Width;

                                        if (PDFRect.inSizeThreashold(h1, h2))
                                        {
                                            Int32 rel = par1.relation(par2);
                                            if (rel == PDFRect.RIGHT
                                                || rel == PDFRect.LEFT)
                                            {
                                                max = Math.Min(h1, h2);
                                                if ((rel == PDFRect.RIGHT
                                                        && ((par2.Left - par1.Right) < max)) ||
                                                    (rel == PDFRect.LEFT
                                                        && ((par1.Left - par2.Right) < max)))
                                                {
                                                    // When the Tops differ by more than max ×
                                                    // PARAGRAPH_EDGE_CAPABLE_RATIO, the merge goes ahead
                                                    // only if the paragraph with the smaller Top (par1
                                                    // on a tie) has one sentence and a Bottom not less
                                                    // than the other's.
                                                    if (Math.Abs(par1.Top - par2.Top)
                                                        > max * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO)
                                                    {
                                                        if (par1.Top > par2.Top)
                                                        {
                                                            if (par2.Count > 1)
                                                                continue;
                                                            else if (par1.Bottom > par2.Bottom)
                                                                continue;
                                                        }
                                                        else
                                                        {
                                                            if (par1.Count > 1)
                                                                continue;
                                                            else if (par1.Bottom < par2.Bottom)
                                                                continue;
                                                        }
                                                    }


                                                    // RIGHT puts par2's sentences before par1's, added
                                                    // from last to first so they keep their order; LEFT
                                                    // appends them after.
                                                    if (rel == PDFRect.RIGHT)
                                                    {
                                                        for (int l = par2.Count - 1; l >= 0; --l)
                                                        {
                                                            par1.addHead(par2.Sentences[l]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        foreach (PDFSentence seg in par2.Sentences)
                                                        {
                                                            par1.add(seg);
                                                        }
                                                    }
                                                    // After a merge the whole scan restarts from i = 0.
                                                    list.RemoveAt(j);
                                                    num--;
                                                    i = -1;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (par1.Direction == PDFRect.HORIZONTAL)
                                {
                                    if (par2.Direction == PDFRect.HORIZONTAL)
                                    {
                                        // Two horizontal paragraphs with similar first-sentence
                                        // heights merge when one is at TOP or BOTTOM of the other
                                        // with a gap under the smaller height; TOP puts par2's
                                        // sentences first, BOTTOM appends them.
                                        double h1 = par1.Sentences[0].Height;
                                        double h2 = par2.Sentences[0].Height;

                                        if (PDFRect.inSizeThreashold(h1, h2))
                                        {
                                            Int32 rel = par1.relation(par2);
                                            if (rel == PDFRect.BOTTOM ||
                                                rel == PDFRect.TOP)
                                            {
                                                max = Math.Min(h1, h2);
                                                if ((rel == PDFRect.TOP && ((par2.Bottom - par1.Top) < max)) ||
                                                    (rel == PDFRect.BOTTOM && ((par1.Bottom - par2.Top) < max)))
                                                {
                                                    // When the Lefts differ by more than max ×
                                                    // PARAGRAPH_EDGE_CAPABLE_RATIO, the merge goes ahead
                                                    // only if the paragraph with the larger Left (par1
                                                    // on a tie) has one sentence and a Right not greater
                                                    // than the other's.
                                                    if (Math.Abs(par1.Left - par2.Left)
                                                        > max * PDFValues.PARAGRAPH_EDGE_CAPABLE_RATIO)
                                                    {
                                                        if (par1.Left < par2.Left)
                                                        {
                                                            if (par2.Count > 1)
                                                                continue;
                                                            else if (par1.Right < par2.Right)
                                                                continue;
                                                        }
                                                        else
                                                        {
                                                            if (par1.Count > 1)
                                                                continue;
                                                            else if (par1.Right > par2.Right)
                                                                continue;
                                                        }
                                                    }


                                                    if (rel == PDFRect.TOP)
                                                    {
                                                        for (int l = par2.Count - 1; l >= 0; --l)
                                                        {
                                                            par1.addHead(par2.Sentences[l]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        foreach (PDFSentence segment in par2.Sentences)
                                                        {
                                                            par1.add(segment);
                                                        }
                                                    }
                                                    list.RemoveAt(j);
                                                    num--;
                                                    i = -1;
                                                    break;
                                                }
                                            }
                                            else if ((rel == PDFRect.RIGHT || rel == PDFRect.LEFT)
                                                && (par1.Count == 1 && par2.Count == 1))
                                            {
                                                // Two single-sentence horizontal paragraphs side by
                                                // side join when their heights are within the size
                                                // threshold and the gap is under the smaller height;
                                                // RIGHT appends par2's sentence, LEFT puts it first.
                                                h1 = par1.Height;
                                                h2 = par2.Height;

                                                if (PDFRect.inSizeThreashold(h1, h2))
                                                {
                                                    max = Math.Min(h1, h2);

                                                    if (rel == PDFRect.RIGHT)
                                                    {
                                                        if (Math.Abs(par2.Left - par1.Right) < max)
                                                        {
                                                            par1.add(par2.Sentences[0]);
                                                            list.RemoveAt(j);
                                                            num--;
                                                            if (j < i) --i;
                                                            // After appending, --j lets the loop look at the
                                                            // entry that slid into position j; after prepending,
                                                            // j restarts from 0.
                                                            --j;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Math.Abs(par1.Left - par2.Right) < max)
                                                        {
                                                            par1.addHead(par2.Sentences[0]);
                                                            list.RemoveAt(j);
                                                            num--;
                                                            if (j < i) --i;
                                                            j = -1;
                                                        }
                                                    }
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                    else if (par2.Direction != PDFRect.VERTICAL)
                                    {
                                        // par2 has neither direction: it takes its first
                                        // sentence's non-zero direction, and --j examines the pair
                                        // again.
                                        if (par2.Sentences.Count != 0)
                                        {
                                            par2.Sentences[0].getCountExceptLastSpaces();
                                            if (par2.Sentences[0].Direction != 0)
                                            {
                                                par2.Direction = par2.Sentences[0].Direction;
                                                --j;
                                            }
                                        }
                                    }
                                }
                                else if (par1.Sentences.Count != 0)
                                {
                                    // par1 has neither direction: it takes its first sentence's
                                    // direction when that sentence has more than one non-space
                                    // character and a non-zero direction, and the pair is examined
                                    // again.
                                    if (par1.Sentences[0].getCountExceptLastSpaces() > 1
                                        && par1.Sentences[0].Direction != 0)
                                    {
                                        par1.Direction = par1.Sentences[0].Direction;
                                        --j;
                                    }
                                }
                                continue;
                            }

                            // Overlapping pair: contain reports how they overlap. Codes 2 and 8
                            // let par1 absorb par2 and codes 4 and 1 let par2 absorb par1; a
                            // paragraph left with no sentences is removed and the scan restarts.
                            // Any other code throws, and the catch below swallows it.
                            Int32 whichIntersect = par1.contain((PDFRect)par2);

                            if (whichIntersect == 2 || whichIntersect == 8)
                            {
                                if (par1.combineIntersected(par2, comRect))
                                {
                                    if (par2.Count == 0)
                                    {
                                        list.RemoveAt(j);
                                        --num;
                                    }
                                    i = -1;
                                    break;
                                }
                            }
                            else if (whichIntersect == 4 || whichIntersect == 1)
                            {
                                if (par2.combineIntersected(par1, comRect))
                                {
                                    if (par1.Count == 0)
                                    {
                                        list.RemoveAt(i);
                                        --num;
                                    }
                                    i = -1;
                                    break;
                                }
                            }
                            else
                                throw new InvalidOperationException("矩形判定に矛盾があります。");
                        }
#pragma warning disable
                        catch (Exception e) { }
#pragma warning restore
                    }
                }
            }

            return list;
        }

        //ソート
        public static void sort(List<PDFSentence> seg)
        {
            // Sorts the given list in place into the order defined by SentenceComparer.
            seg.Sort(new SentenceComparer());
        }
    }

}
