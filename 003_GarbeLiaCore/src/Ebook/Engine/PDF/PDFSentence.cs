/*
 * Groups PDF character boxes into one sentence whose bounding rectangle, inherited from PDFRect,
 * is kept as the union of its characters' boxes, with Top holding the larger y value and Bottom
 * the smaller. Characters come in through add, which stamps each one with the sentence index and
 * lets bsAdd insert it in reading order: ascending Left for DIRECTION_LINEATED, descending Top for
 * DIRECTION_VERTICAL, and appended for any other direction. Whole sentences are merged with add,
 * combine or combineAtHead. isNearToConnect, relation, weakRelation and sameLine compare two
 * sentences' bounds, scaled by character size, to decide whether they belong together. The bounds
 * and the cached largest character edge are shared state, and each mutating method refreshes them
 * either step by step or through recalcSize.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// PDFCharacterInfoのリストに対して、いろいろな軸で包絡矩形を持てるようにしたもの。
    /// 組版方向が縦書きの場合、文章の幅とは文字列の行送り方向（文字の高さ)のことで
    /// 文章の高さとは、文字列の送り方向（文字の幅）、である。
    /// （逆ではない！離した場所で改行している場所などもあるので、文章単位で
    /// 横書きと判定できても、文章幅の方が大きい場合もありうる。）
    /// </summary>
    public class PDFSentence : PDFRect
    {
        /// <value>文章ID</value>
        private int mIndex;
        /// <summary>
        /// 文字のリスト
        /// </summary>
        private List<PDFCharacterInfo> mCharacters;
        /// <value>方向</value>
        private short mDirection;
        /// <summary>
        /// 登録された文字の最大辺
        /// </summary>
        private double mCharLevelMaxEdge;
        /// <summary>
        /// ルビならtrue
        /// </summary>
        private bool mRuby;
        /// <value>段の番号</value>
        private int mColumn;
        /// <summary>ルビ段番号</summary>
        public const int RUBY_COLUMN_NO = 99999;
        /// <summary>複数行の段を確定した</summary>
        public const int MULTI_COLUMNS_COMFIRMED = 99998;
        /// <value>文章ID</value>
        public int Index { get { return mIndex; } }
        /// <summary>
        /// 連結された文字数
        /// </summary>
        public int Count { get { return mCharacters.Count; } }
        /// <value>方向</value>
        public short Direction { get { return mDirection; } set { mDirection = value; } }
        /// <value>先頭の文字</value>
        public PDFCharacterInfo FirstChar
        {
            // Returns null for an empty sentence instead of throwing, as LastChar does below.
            get { return mCharacters.Count == 0 ? null : mCharacters[0]; }
        }
        /// <value>最後の文字</value>
        public PDFCharacterInfo LastChar
        {
            get { return mCharacters.Count == 0 ? null : mCharacters[Count - 1]; }
        }
        /// <value>文字の集合</value>
        public List<PDFCharacterInfo> Characters
        {
            get { return mCharacters; }
        }
        /// <value>ルビのとき||true|否||false</value>
        public bool Ruby { get { return mRuby; } set { mRuby = value; } }
        /// <value>段の番号</value>
        public int Column { get { return mColumn; } set { mColumn = value; } }

        /// <value>文章の短辺の長さ</value>
        public double SideLength
        {
            // Picks the side that runs across the lines: for a lineated sentence 40 wide and 10
            // high this gives 40, and for any other direction it gives Height. This follows the
            // class summary's convention that width and height are swapped in vertical text.
            get { return mDirection == PDFValues.DIRECTION_LINEATED ? Width : Height; }
        }
        /// <value>文章の長辺の長さ</value>
        public double ACharLength {
            // Mirror of SideLength: the lineated sentence 40 wide and 10 high gives 10 here, and
            // any other direction gives Width.
            get { return mDirection == PDFValues.DIRECTION_LINEATED ? Height : Width; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="index">ID番号</param>
        public PDFSentence(int index)
        {
            mIndex = index;
            // The list starts empty, so FirstChar and LastChar return null and recalcSize yields a
            // zero rectangle until a character is added.
            mCharacters = new List<PDFCharacterInfo>();
        }
        /// <summary>
        /// 文字を登録しているリストを零クリアする
        /// </summary>
        public void clear()
        {
            mCharacters.Clear();
            // Zeroing the rectangle matters because add treats Width == 0 as "no bounds yet" and
            // takes the next character's box as the whole rectangle.
            setRect(0,0,0,0);
        }


        /// <summary>
        /// 文字列を作るよう、文字コードの順で整列させて文字を保持するリストに追加する。
        /// </summary>
        /// <param name="ci">文字情報</param>
        private void bsAdd(PDFCharacterInfo ci)
        {
            // The first character needs no search. Later characters go through a binary search
            // over the current order.
            if (mCharacters.Count == 0)
            {
                mCharacters.Add(ci);
                return;
            }
            // In a direction-3 sentence only characters of direction 3 or 0 are accepted, and they
            // are appended without ordering. Any other character throws, and the callers in this
            // file catch the exception.
            if (mDirection == 3) {
                if (ci.Direction == 3 || ci.Direction == 0) {
                    mCharacters.Add(ci);
                } else {
                    throw new InvalidOperationException("傾きを持つ文章に縦書き、横書き用の文字を連結しようとした");
                }
                return;
            }

            // 横書きだと思っていたら半角数字があったので縦書き文字として扱いたい場合。
            if (mDirection == PDFValues.DIRECTION_VERTICAL && ci.Direction == PDFValues.DIRECTION_LINEATED &&
                PDFSpecialCharacters.isHalfsize(ci)) {
                    // The half-size character is switched to vertical before the search, so it is
                    // ordered by Top along with the rest of the column instead of by Left.
                    ci.Direction = PDFValues.DIRECTION_VERTICAL;
            }

            int size = mCharacters.Count;
            // st and ed bound the search window, and inx is its midpoint. Each pass either inserts
            // next to inx or narrows the window toward the side where ci belongs.
            int inx = size / 2;
            int ed = size - 1;
            int st = 0;
            while (true) {
                if (ci.Direction == PDFValues.DIRECTION_LINEATED)
                {
                    // Lineated order is ascending Left. Example: Lefts [10,20,30] with a new Left
                    // of 25. Since inx=1 holds 20 < 25 and the next entry holds 30 > 25, the new
                    // character goes in at 2, giving [10,20,25,30].
                    if (mCharacters[inx].Left > ci.Left)
                    {
                        if (inx == st)
                        {
                            mCharacters.Insert(inx, ci);
                            break;
                        }
                        // If the left neighbour is already smaller, ci belongs exactly at inx.
                        // Without this check the window would keep shrinking past the right slot.
                        if (inx > 0 && mCharacters[inx - 1].Left < ci.Left)
                        {
                            mCharacters.Insert(inx, ci);
                            break;
                        }
                        ed = inx;
                        inx = (st + ed) / 2;
                    }
                    else if (mCharacters[inx].Left < ci.Left)
                    {
                        if (inx == st)
                        {
                            if (inx == size - 1)
                            {
                                mCharacters.Add(ci);
                            }
                            else
                            {
                                mCharacters.Insert(inx + 1, ci);
                            }
                            break;
                        }
                        if (inx < size - 1 && mCharacters[inx + 1].Left > ci.Left)
                        {
                            mCharacters.Insert(inx + 1, ci);
                            break;
                        }
                        // When st and ed are adjacent, (st+ed)/2 equals st again and the loop
                        // would repeat forever. The bump moves to ed instead. Example: with Lefts
                        // [10,20,30] and a new Left of 40, st goes 1→2 and the next pass appends.
                        int idx = inx;
                        st = inx;
                        inx = (st + ed) / 2;
                        if (idx == inx && inx == ed - 1)
                        {
                            ++st;
                            ++inx;
                        }
                    }
                    else
                    {
                        // An equal Left or Top inserts after the existing character, so ties keep
                        // the order in which they arrived.
                        if (inx == size - 1)
                        {
                            mCharacters.Add(ci);
                        }
                        else
                        {
                            mCharacters.Insert(inx + 1, ci);
                        }
                        break;
                    }
                }
                else if (ci.Direction == PDFValues.DIRECTION_VERTICAL)
                {
                    // Vertical order is descending Top, so the comparisons mirror the lineated
                    // branch. A character whose Top is higher than the one at inx is placed before
                    // it.
                    if (mCharacters[inx].Top < ci.Top)
                    {
                        if (inx == st)
                        {
                            mCharacters.Insert(inx, ci);
                            break;
                        }
                        if (mCharacters[inx - 1].Top > ci.Top)
                        {
                            mCharacters.Insert(inx, ci);
                            break;
                        }
                        ed = inx;
                        inx = (st + ed) / 2;
                    }
                    else if (mCharacters[inx].Top > ci.Top)
                    {
                        if (inx == st)
                        {
                            if (inx == size - 1)
                            {
                                mCharacters.Add(ci);
                            }
                            else
                            {
                                mCharacters.Insert(inx + 1, ci);
                            }
                            break;
                        }
                        if (inx < size - 1 && mCharacters[inx + 1].Top < ci.Top)
                        {
                            mCharacters.Insert(inx + 1, ci);
                            break;
                        }
                        int idx = inx;
                        st = inx;
                        inx = (st + ed) / 2;
                        if (idx == inx && inx == ed - 1)
                        {
                            ++st;
                            ++inx;
                        }
                    }
                    else
                    {
                        if (inx == size - 1)
                        {
                            mCharacters.Add(ci);
                        }
                        else
                        {
                            mCharacters.Insert(inx + 1, ci);
                        }
                        break;
                    }
                }
                else
                {
                    // Characters of any other direction skip ordering and are appended.
                    mCharacters.Add(ci);
                    break;
                }
            }
        }
        /// <summary>
        /// 文字を登録する
        /// </summary>
        /// <param name="ci">登録する文字</param>
        public void add(PDFCharacterInfo ci)
        {
            try {
                // The index is stamped before insertion, and checkCoordination later relies on it
                // to confirm that every member points back to this sentence.
                ci.SegmentNo = mIndex;
                bsAdd(ci);
                // A zero width is treated as an empty rectangle, so the first character's box
                // becomes the bounds outright.
                if (Width == 0) {
                    setRect(ci.Left, ci.Top, ci.Right, ci.Bottom);
                }
                else {
                    double l1, t1, r1, b1, l2, t2, r2, b2;
                    l1 = mLeft; t1 = mTop; r1 = mRight; b1 = mBottom;
                    l2 = ci.Left; t2 = ci.Top; r2 = ci.Right; b2 = ci.Bottom;
                    l1 = (Math.Min(l1, l2));
                    t1 = (Math.Max(t1, t2));
                    r1 = (Math.Max(r1, r2));
                    b1 = (Math.Min(b1, b2));
                    // With r1 ≥ l1 and t1 ≥ b1 after the min/max steps, this is simply the union
                    // rectangle. Example: bounds (0,20,10,10) plus a character (12,22,20,12) give
                    // (0,22,20,10).
                    setRect(l1, t1, l1 + Math.Abs(r1 - l1), t1 - Math.Abs(b1 - t1));
                }
                // Kept up to date on every add, so getCharLevelMaxEdge normally returns the cached
                // value without scanning.
                mCharLevelMaxEdge = Math.Max(mCharLevelMaxEdge, ci.getMaxEdge());
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 連結する
        /// </summary>
        /// <param name="seg">もう一つの文章情報</param>
        public void add(PDFSentence seg)
        {
            // A direction-3 sentence can only merge with another direction-3 sentence. This
            // exception is thrown before the try block, so unlike the others here it reaches the
            // caller.
            if ((mDirection == 3 && seg.Direction != 3) ||
                (mDirection != 3 && seg.Direction == 3))
            {
                throw new InvalidOperationException("傾きを持つ文章は独立的に扱うため、連結は行えません。");
            }

            try
            {
                if (mDirection != seg.mDirection)
                {
                    // A direction mismatch is tolerated only when seg has at most one character
                    // before any trailing spaces, or when seg is a run of half-size digits.
                    if (seg.getCountExceptLastSpaces() > 1) {
                        // 組版方向が違う場合、横組みの半角数字なら、
                        // 縦組みの文章に半角数字を組み込んで終了する。
                        if (seg.Direction == PDFValues.DIRECTION_LINEATED &&
                            mDirection == PDFValues.DIRECTION_VERTICAL &&
                            seg.isHalfsizeNumber()) {
                            // The digits are appended in seg's own order, not through bsAdd, so
                            // they keep their lineated Direction. Only the bottom edge is
                            // extended, because the digits sit inside the vertical column's width.
                            for (int i = 0; i < seg.mCharacters.Count; i++) {
                                PDFCharacterInfo ci = seg.mCharacters[i];
                                mCharacters.Add(ci);
                                mCharLevelMaxEdge = Math.Max(mCharLevelMaxEdge, ci.getMaxEdge());
                            }
                            if (mBottom > seg.mBottom) {
                                setRect(mLeft, mTop, mRight, seg.mBottom);
                            }
                            return;
                        }
                        else {
                            // This exception is caught by the outer catch below, so a rejected
                            // merge simply leaves this sentence unchanged.
                            throw new ArgumentException("組版方向が違います。: " + mDirection + ", " + seg.mDirection);
                        }
                    }
                    // 1文字以下の場合は半各角スペースを含んでいても良い
                    if (seg.LastChar.Code == 0x3000 || seg.LastChar.Code == ' ') {
                        // A one-character sentence ending in an ideographic space (U+3000) or an
                        // ASCII space is turned to this sentence's direction and rebuilt. Its
                        // space characters are resized from their OrgLeft or OrgTop so that they
                        // span across the line.
                        seg.Direction = mDirection;
                        seg.unifyDirection();
                        List<PDFCharacterInfo> cs = new List<PDFCharacterInfo>();
                        cs.AddRange(seg.Characters);
                        seg.clear();
                        foreach (PDFCharacterInfo ci in cs) {
                            if (ci.isSpace()) {
                                if (seg.Direction == PDFValues.DIRECTION_LINEATED) {
                                    ci.setRect(ci.OrgLeft, seg.Top, ci.OrgLeft+ seg.Height, seg.Bottom);
                                }
                                else if (seg.Direction == PDFValues.DIRECTION_VERTICAL) {
                                    ci.setRect(seg.Left, ci.OrgTop, seg.Right, ci.OrgTop - seg.Width);
                                }
                            }
                            seg.add(ci);
                        }
                    }
                }
                foreach (PDFCharacterInfo ci in seg.mCharacters)
                {
                    // Every incoming character is renumbered to this sentence, whether or not the
                    // later insertion succeeds.
                    ci.SegmentNo = mIndex;
                }
                seg.Direction = mDirection;
                seg.unifyDirection();
                // Insertion works on an array copy of seg's list, so this loop does not depend on
                // seg's list staying unchanged while the characters are inserted.
                PDFCharacterInfo[] cics = seg.mCharacters.ToArray();

                try
                {
                    foreach (PDFCharacterInfo cic in cics)
                    {
                        bsAdd(cic);
                        mCharLevelMaxEdge = Math.Max(mCharLevelMaxEdge, cic.getMaxEdge());
                    }
                }
                catch (Exception) { }
                // The bounds are widened by seg's whole rectangle, not character by character,
                // using the same union arithmetic as the single-character add.
                double l1, t1, r1, b1, l2, t2, r2, b2;
                l1 = mLeft; t1 = mTop; r1 = mRight; b1 = mBottom;
                l2 = seg.Left; t2 = seg.Top; r2 = seg.Right; b2 = seg.Bottom;
                l1 = (Math.Min(l1, l2));
                t1 = (Math.Max(t1, t2));
                r1 = (Math.Max(r1, r2));
                b1 = (Math.Min(b1, b2));
                setRect(l1, t1, l1 + Math.Abs(r1 - l1), t1 - Math.Abs(b1 - t1));
            }
            catch (Exception) { }
        }
        /// <summary>
        /// 文章と連結する。
        /// </summary>
        /// <param name="snt">連結する文章</param>
        public void combine(PDFSentence snt)
        {
            // Appends without reordering or renumbering SegmentNo, so checkCoordination can fail
            // afterwards. recalcSize then rebuilds the bounds and the cached edge from scratch.
            mCharacters.AddRange(snt.mCharacters);
            recalcSize();
        }
        /// <summary>
        /// 頭に文章を連結する
        /// </summary>
        /// <param name="snt">連結する文章</param>
        public void combineAtHead(PDFSentence snt)
        {
            // Same as combine, but the other sentence's characters are placed in front of the
            // existing ones.
            mCharacters.InsertRange(0, snt.mCharacters);
            recalcSize();
        }
        /// <summary>
        /// 位置を指定して、文字を取得する
        /// </summary>
        /// <param name="index">文字の位置</param>
        /// <returns>そこに登録されている文字</returns>
        public PDFCharacterInfo getAt(int index)
        {
            // An out-of-range index yields null instead of an exception.
            try { return mCharacters[index]; }
            catch (Exception) { return null; }
        }
        /// <summary>
        /// 最後尾にある文字を文章から抜き取る。
        /// </summary>
        /// <returns>最後尾にあった文字</returns>
        public PDFCharacterInfo extractLastChar()
        {
            int size = mCharacters.Count;
            if (size == 0) { return null; }
            PDFCharacterInfo ret = mCharacters[size - 1];
            mCharacters.RemoveAt(size - 1);
            // The cached edge is cleared because the removed character may have been the largest.
            // recalcSize then recomputes it from the remaining characters.
            mCharLevelMaxEdge = 0;
            recalcSize();
            return ret;
        }

        /// <summary>
        /// 文字単位の辺の最大を得る。
        /// </summary>
        /// <returns>文字単位の辺の最大値</returns>
        public double getCharLevelMaxEdge()
        {
            // Only a positive cache is trusted. An empty sentence keeps returning 0 and rescans
            // its empty list each time.
            if (mCharLevelMaxEdge > 0) { return mCharLevelMaxEdge; }
            foreach (PDFCharacterInfo ci in mCharacters)
            {
                mCharLevelMaxEdge = Math.Max(ci.getMaxEdge(), mCharLevelMaxEdge);
            }
            return mCharLevelMaxEdge;
        }
        /// <summary>
        /// 横書きされた半角文字を一連のlineated単位にする。
        /// </summary>
        public void checkHankakuSerializability()
        {
            // Only vertical sentences are examined, and only when at least one character code is
            // below 256.
            if (mDirection != PDFValues.DIRECTION_VERTICAL)
                return;
            bool anyHalfSizeChar = false;
            foreach (PDFCharacterInfo ci in mCharacters) {
                if (ci.Code < 256) {
                    anyHalfSizeChar = true;
                    break;
                }
            }
            if (!anyHalfSizeChar) return;

            List<PDFCharacterInfo> lst = new List<PDFCharacterInfo>();
            List<PDFCharacterInfo> lst2 = new List<PDFCharacterInfo>();

            int count = mCharacters.Count;
            // Walks the list in order and copies each character into lst. Each maximal run of
            // codes below 256 is collected in lst2, and only runs of two or more are switched to
            // DIRECTION_LINEATED. A lone half-size character keeps its vertical direction.
            for (int i = 0; i < count; i++) {
                if (mCharacters[i].Code >= 256) {
                    lst.Add(mCharacters[i]);
                    continue;
                }
                lst2.Clear();
                for (int j = i; j < count; j++) {
                    if (mCharacters[j].Code >= 256) {
                        // The inner loop advanced i once per collected character. Stepping back by
                        // one lets the outer i++ land on the first code of 256 or more. Example:
                        // codes [A,1,2,B] collect "12", and then B is visited next.
                        i--;
                        break;
                    }
                    lst2.Add(mCharacters[j]);
                    ++i;
                }
                if (lst2.Count == 1) {
                    lst.Add(lst2[0]);
                    continue;
                }
                foreach(PDFCharacterInfo ci2 in lst2) {
                    ci2.Direction = PDFValues.DIRECTION_LINEATED;
                }
                lst.AddRange(lst2);
            }
            // Only directions change, and the order stays the same. The bounds are not
            // recalculated because no character moved or was removed.
            mCharacters.Clear();
            mCharacters.AddRange(lst);
        }

        private void printCharacters(List<PDFCharacterInfo> list) {
            
        }
        /// <summary>
        /// 指定座標以降の文字を消す
        /// </summary>
        /// <param name="index">消しはじめる座標</param>
        public void cutFrom(int index)
        {
            try
            {
                // Removes from the end back down to index, so positions below index stay where
                // they are. An index at or beyond Count removes nothing but still refreshes the
                // bounds.
                for (int i = mCharacters.Count - 1; i >= index; i--)
                {
                    mCharacters.RemoveAt(i);
                }
                recalcSize();
            }
            catch(IndexOutOfRangeException) {}
        }
        /// <summary>
        /// 最後尾の半角スペースでない字を取得する。
        /// </summary>
        /// <returns>取得した文字</returns>
        public PDFCharacterInfo getNonSpaceLastChar()
        {
            int size = mCharacters.Count;
            if (size == 0)
            {
                return null;
            }
            for (int i = size - 1; i >= 0; i--)
            {
                int ch = mCharacters[i].Code;
                // Both the ideographic space U+3000 and the ASCII space count as spaces. null is
                // returned for an empty sentence and for one made only of spaces.
                if (ch != 0x3000 && ch != ' ') { return mCharacters[i]; }
            }
            return null;
        }
        /// <summary>
        /// 半角、全角スペースでない文字の数を得る
        /// </summary>
        /// <returns>半角、全角スペースでない文字の数</returns>
        public int countNonSpaceChar()
        {
            int n = 0;
            foreach (PDFCharacterInfo ci in mCharacters)
            {
                if (ci.Code != 0x3000 && ci.Code != ' ') { ++n; }
            }
            return n;
        }

        /// <summary>
        /// 文末の半角、全角スペースをのぞく
        /// </summary>
        public void removeLastSpaces()
        {
            // The loop stops at i > 0, so the first character is never removed even if it is a
            // space. Each removal moves only mBottom up to the previous character's Bottom, and
            // the other edges are left as they were.
            for (int i = mCharacters.Count - 1; i > 0; i--)
            {
                if (mCharacters[i].Code != 0x3000 && mCharacters[i].Code != ' ')
                    break;
                mBottom = mCharacters[i - 1].Bottom;
                mCharacters.RemoveAt(i);
            }
        }
        /// <summary>
        /// 文末の半角空白をのぞいた文章の長さを得る
        /// </summary>
        /// <returns>半角、全角スペースをのぞいた文章の長さ</returns>
        public int getCountExceptLastSpaces()
        {
            // Returns the position after the last non-space character, so interior spaces still
            // count. Example: "ab␣␣" gives 2, and a sentence of only spaces gives 0.
            for (int i = Count - 1; i >= 0; i--)
            {
                char ch = mCharacters[i].Code;
                if (ch != 0x3000 && ch != ' ')
                {
                    return i + 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// 他の文章と連結される可能性のある距離にあるかどうか
        /// であることを確認する
        /// </summary>
        /// <param name="another">もう一つの文章</param>
        /// <returns>連結される可能性がある距離にあるとき||true|そうでない||false</returns>
        public bool isNearToConnect(PDFSentence another)
        {
            // A direction mismatch rules out joining only when both sentences have more than one
            // character, ignoring another's trailing spaces. Single characters are still tested by
            // distance.
            if (mDirection != another.Direction && Count > 1 && another.getCountExceptLastSpaces() > 1)
                return false;
            bool ret = false;
            // z is the smaller of the two sentences' largest character edges, so tolerances follow
            // the smaller type size.
            double z = Math.Min(getCharLevelMaxEdge(), another.getCharLevelMaxEdge());
            if (mDirection == PDFValues.DIRECTION_LINEATED)
            {
                // Lineated: another must start less than 2z past this right edge and overlap
                // vertically within 1.5z. Example: with z=10 and mRight=100, another.Left=115
                // passes and 125 fails. Only rightward distance is tested.
                if (mRight + 2 * z <= another.Left)
                    return false;
                if (mTop + 1.5 * z <= another.Bottom)
                    return false;
                if (another.Top + 1.5 * z <= mBottom)
                    return false;
                ret = true;
            }
            else if (mDirection == PDFValues.DIRECTION_VERTICAL)
            {
                // Vertical: another's top must be less than 2z below this bottom, and the two must
                // overlap horizontally within 1.5z. Example: with z=10 and mBottom=100,
                // another.Top=85 passes because 100 < 105. Any other direction returns false.
                if (mBottom >= another.Top + (2 * z))
                    return false;
                if (mRight + (1.5) * z <= another.Left)
                    return false;
                if (another.Right + (1.5) * z <= mLeft)
                    return false;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 組版方向の強制的な決め打ち
        /// </summary>
        /// <param name="dir">組版方向</param>
        public void forceDirection(short dir)
        {
            if (mDirection == dir) { return; }
            // The new direction is pushed to every character, so later sorting and insertion use
            // the forced axis.
            mDirection = dir;
            unifyDirection();
        }
        /// <summary>
        /// 他の文章と同一行であることを確認する
        /// </summary>
        /// <param name="snt">もう一つの文章</param>
        /// <returns>同一行なら||true|そうでないなら||false</returns>
        public bool sameLine(PDFSentence snt)
        {
            // Only sentences of the same direction can share a line. Lineated ones must sit left
            // or right of each other, vertical ones above or below, and every other direction
            // gives false.
            if (mDirection != snt.Direction)
                return false;

            int rel = relation(snt);
            if (mDirection == PDFValues.DIRECTION_LINEATED)
                return (rel == RELATION_LEFT || rel == RELATION_RIGHT);
            else if (snt.Direction == PDFValues.DIRECTION_VERTICAL)
                return (rel == RELATION_BOTTOM || rel == RELATION_UP);
            else return false;
        }

        /// <summary>
        /// 文字情報集合から、この文章に属する文字を容易に判断するためのメソッド。
        /// 情報集合には、段のコピーを渡すことが前提である。
        /// </summary>
        /// <param name="collection">情報集合</param>
        public void showMembers(PDFCharacterCollection collection)
        {
        }
        /// <summary>
        /// 登録した文字がすべて挿入した位置の文章を指して
        /// いることを検証する
        /// </summary>
        /// <returns>すべて指しているなら||true|さもなければ||false</returns>
        public bool checkCoordination()
        {
            foreach (PDFCharacterInfo ci in mCharacters)
            {
                // A character moved in by combine or combineAtHead keeps its old SegmentNo, so
                // this check fails until something renumbers it.
                if (ci.SegmentNo != mIndex)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 組版方向に従って文字を整列する。
        /// 組版方向が斜めの文章でも、連結した文字の組版方向に整列すると信じる。
        /// </summary>
        public void sortCharcters()
        {
            // The comparator keys on each character's own Direction, so unifyDirection or
            // forceDirection should run first if the characters disagree.
            mCharacters.Sort(new ComparerInSegment());
        }
        /// <summary>
        /// 連結しようとして、僅かに組版方向がずれている場合は解消する
        /// </summary>
        public void unifyDirection()
        {
            foreach (PDFCharacterInfo ci in mCharacters)
            {
                // Overwrites every character's direction with the sentence's, discarding
                // per-character direction information.
                ci.Direction = mDirection;
            }
        }
        /// <summary>
        /// 文章を比較して、seg1にseg2が包含されていることを確認する
        /// </summary>
        /// <param name="seg1">文章</param>
        /// <param name="seg2">文章2</param>
        /// <returns>seg1にseg2が含まれているなら||true|否なら||false</returns>
        public static bool containSegment(PDFSentence seg1, PDFSentence seg2)
        {
            // The first test works on the two bounding rectangles. Then any pair of characters for
            // which both PDFRect.contain and containWeak return non-zero makes the result false.
            if (PDFRect.contain(seg1, seg2) == 0)
                return false;
            foreach (PDFCharacterInfo ci2 in seg2.mCharacters)
            {
                foreach (PDFCharacterInfo ci1 in seg1.mCharacters)
                {
                    if (PDFRect.contain(ci1, ci2) != 0 && PDFRect.containWeak(ci1, ci2) != 0)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// もう一つの包絡矩形の上下左右判定を行う
        /// </summary>
        /// <param name="another">もう一つの包絡矩形</param>
        /// <returns>上かどうか</returns>
        public new int relation(PDFSentence another)
        {
            // Declared with new, so it hides PDFRect.relation: a call through a PDFRect-typed
            // reference runs the base version instead. The method reads LastChar without a null
            // check, so the sentence must not be empty.
            int result = 0;
            PDFCharacterInfo lastChar;
            bool lastCharIsSplitter;

            lastChar = LastChar;

            // 12288 is the ideographic space U+3000. The modifier codes are U+300C (the left
            // corner bracket), U+FF08 (the fullwidth left parenthesis), '[' and '('.
            lastCharIsSplitter = (lastChar.Code == 12288 || lastChar.Code == ' ');
            bool lastCharIsModifier = (lastChar.Code == 12300 || lastChar.Code == 65288 ||
                                        lastChar.Code == '[' || lastChar.Code == '(');
            
            //なぜか全角スペースである場合がある。
            if ((mDirection == PDFValues.DIRECTION_LINEATED || Count == 1) && 
                (!lastCharIsSplitter && !lastCharIsModifier)) {
                return base.relation(another);
            }

            // A trailing space is left out by testing a rectangle whose bottom is the previous
            // character's Bottom. If that test returns RELATION_BOTTOM, the space is removed and
            // mBottom is lowered for good, so this call can change the sentence.
            if (lastCharIsSplitter && Count > 1) {
                double newBottom = mCharacters[Count - 2].Bottom;
                PDFRect tangle = new PDFRect(mLeft, mTop, mRight, newBottom);
                result = tangle.relation(another);
                if (result == RELATION_BOTTOM)
                {
                    mCharacters.RemoveAt(Count - 1);
                    mBottom = newBottom;
                }
                return result;
            }

            // A trailing opening bracket is counted only up to its centre: horizontally when a
            // single character is compared with a lineated sentence, otherwise vertically at
            // VCenter.
            if (lastCharIsModifier) {
                PDFRect tangle = null;
                // 全角でない？
                if (Count == 1 && another.Direction == PDFValues.DIRECTION_LINEATED) {
                    tangle = new PDFRect(mLeft, mTop, lastChar.Center, mBottom);
                }
                else {
                    tangle = new PDFRect(mLeft, mTop, mRight, lastChar.VCenter);
                }
                return tangle.relation(another);
            }
            lastChar = another.LastChar;
            lastCharIsModifier = (lastChar.Code == 12300 || lastChar.Code == 65288 ||
                                        lastChar.Code == '[' || lastChar.Code == '(');
            // When the other sentence ends in an opening bracket, its own relation is computed and
            // inverted. That call cannot come back here, because its modifier branch returns
            // first. Any other result falls through to the base relation.
            if (lastCharIsModifier) {
                result = another.relation(this);
                if (result == RELATION_BOTTOM)
                    return RELATION_UP;
                if (result == RELATION_UP)
                    return RELATION_BOTTOM;
                if (result == RELATION_LEFT)
                    return RELATION_RIGHT;
                if (result == RELATION_RIGHT)
                    return RELATION_LEFT;
            }
            return base.relation(another);
        }
        /// <summary>
        /// ＋αを加えて判定を行う
        /// </summary>
        /// <param name="another">もう一つの包絡矩形</param>
        /// <returns>上かどうか</returns>
        public int weakRelation(PDFSentence another)
        {
            // Each side's scale is getMinEdge for sentences of two or more characters (ignoring
            // trailing spaces) and getMaxEdge for single characters. mel is the smaller of the
            // two, so tolerances track the smaller type.
            double selflen = (getCountExceptLastSpaces() > 1 ? getMinEdge() : getMaxEdge());
            double thislen = (another.getCountExceptLastSpaces() > 1 ? another.getMinEdge() : another.getMaxEdge());
            double mel = Math.Min(selflen, thislen);
            // 左右センターが誤差の範囲内なら上下関係
            if (mDirection == PDFValues.DIRECTION_VERTICAL)
            {
                if (another.Direction == PDFValues.DIRECTION_VERTICAL ||
                    (another.Direction == PDFValues.DIRECTION_LINEATED && another.isHalfsize()))
                {
                    // For a vertical sentence against a vertical or all-half-size lineated one,
                    // centres that inCenterThreshold accepts within mel mean a stacked relation. A
                    // lower VCenter on this side gives RELATION_UP.
                    if (inCenterThreshold(Center, another.Center, mel))
                    {
                        if (VCenter < another.VCenter)
                            return RELATION_UP;
                        return RELATION_BOTTOM;
                    }
                }
                // 横方向に重なっている場合、
                // この包絡矩形より、もう一方の方が大きければ治める
                if ((another.Bottom < VCenter && VCenter < another.Top) ||
                    (Bottom < another.VCenter && another.VCenter < Top))
                {
                    //段の幅程度ならず、字の最大サイズと比較する
                    if (Right - mel * PDFValues.ENCROACH_RATIO < another.Left)
                    {
                        return RELATION_LEFT;
                    }
                    else if (Left + mel * PDFValues.ENCROACH_RATIO > another.Right)
                    {
                        return RELATION_RIGHT;
                    }
                }
            }
            else if (mDirection == PDFValues.DIRECTION_LINEATED)
            {
                // Two lineated sentences whose bottoms differ by less than mel times
                // GAP_CAPABLE_RATIO are treated as the same baseline.
                if (another.Direction == PDFValues.DIRECTION_LINEATED &&
                    Math.Abs(Bottom - another.Bottom) < mel * PDFValues.GAP_CAPABLE_RATIO)
                {
                    // The side is decided by horizontal position: LEFT when the other sentence starts at
                    // or before this one.
                    if (another.Left <= Left)
                        return RELATION_LEFT;
                    return RELATION_RIGHT;
                }
                // 横方向に重なっている場合、
                // この包絡矩形より、もう一方の方が大きければ治める
                if ((another.Left < Center && Center < another.Right) ||
                    (Left < another.Center && another.Center < Right))
                {
                    //段の幅程度ならず、字の最大サイズと比較する
                    if (Top - mel * PDFValues.ENCROACH_RATIO < another.Bottom)
                    {
                        return RELATION_UP;
                    }
                    else if (Bottom + mel * PDFValues.ENCROACH_RATIO > another.Top)
                    {
                        return RELATION_BOTTOM;
                    }
                }
            }
            // Reached when neither branch decides, and also whenever this sentence's direction is
            // neither lineated nor vertical.
            return RELATION_NONE;
        }

        /// <summary>
        /// 半角数字か判定する
        /// </summary>
        /// <returns>半角数字なら||true|ちゃう||false</returns>
        public bool isHalfsizeNumber() {
            foreach (PDFCharacterInfo ci in mCharacters) {
                // ASCII spaces are skipped, so an empty sentence or one made only of spaces counts
                // as a half-size number.
                if ((ci.Code != ' ') && 
                    (!PDFSpecialCharacters.isHalfsizeNumber(ci))) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 半角かどうか判定する
        /// </summary>
        /// <returns>半角なら||true|ちゃう||false</returns>
        public bool isHalfsize() {
            foreach (PDFCharacterInfo ci in mCharacters) {
                // No space exemption here: every character must pass
                // PDFSpecialCharacters.isHalfsize. An empty sentence returns true.
                if (!PDFSpecialCharacters.isHalfsize(ci)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 文章の大きさを更新する。
        /// 内部状態が不整合だといわれたら、このメソッドを発動してください。
        /// </summary>
        public void recalcSize()
        {
            int size = mCharacters.Count;
            if (size == 0)
            {
                // The fields are written directly, so an empty sentence gets a zero rectangle and
                // a cleared edge cache. add then treats the sentence as having no bounds.
                mLeft = mTop = mRight = mBottom = 0;
                mCharLevelMaxEdge = 0;
                return;
            }

            double l, t, r, b;
            // Rebuilds the union from the first character outward and recomputes the edge cache in
            // the same pass. This is the recovery path after any direct change to the list.
            PDFCharacterInfo ci = mCharacters[0];
            l = ci.Left;
            t = ci.Top;
            r = ci.Right;
            b = ci.Bottom;
            mCharLevelMaxEdge = ci.getMaxEdge();

            for (int i = 1; i < size; i++)
            {
                ci = mCharacters[i];
                l = Math.Min(l, ci.Left);
                t = Math.Max(t, ci.Top);
                r = Math.Max(r, ci.Right);
                b = Math.Min(b, ci.Bottom);
                mCharLevelMaxEdge = Math.Max(mCharLevelMaxEdge, ci.getMaxEdge());
            }
            setRect(l, t, r, b);
        }

        /// <summary>
        /// 開いている位置を得る。区切りの目安にすることを想定
        /// </summary>
        /// <returns>開いている距離</returns>
        public double getOpening()
        {
            if (mCharacters.Count == 0) { return 0; }
            // With no gaps to measure, one character yields an eighth of its largest edge, and a
            // direction-3 sentence yields a quarter of its first character's largest edge.
            if (mCharacters.Count == 1) { return mCharacters[0].getMaxEdge() / 8.0; }
            if (mDirection == 3) { return mCharacters[0].getMaxEdge() / 4.0; }

            double diff = 0;
            int lasti = Count - 1;
            // Averages the gaps between neighbours along the reading axis. Overlapping characters
            // give negative gaps. Example: lineated boxes spanning 0–10, 12–22 and 25–35 give
            // (2+3)/2 = 2.5.
            for (int i = 0; i < lasti; i++)
            {
                if (mDirection == PDFValues.DIRECTION_LINEATED)
                {
                    diff += mCharacters[i + 1].Left - mCharacters[i].Right;
                }
                else
                {
                    // For vertical text the gap runs from one character's Bottom down to the next
                    // character's Top, which relies on the descending-Top order.
                    diff += mCharacters[i].Bottom - mCharacters[i + 1].Top;
                }
            }
            return diff / lasti;
        }

        /// <summary>
        /// もう1つの文章重なってないか
        /// </summary>
        /// <param name="snt">もう1つの文章</param>
        /// <returns>重なっていないなら||true|等||false</returns>
        public bool hasNoPiledChars(PDFSentence snt)
        {
            PDFSentence another = snt;
            for (int i = 0, cnt = mCharacters.Count; i < cnt; i++)
            {
                PDFCharacterInfo mine = mCharacters[i];
                foreach (PDFCharacterInfo you in another.Characters)
                {
                    // Every pair of characters is tested with contain. A result of 0 is accepted,
                    // 8 defers to piling, and any other value counts as overlap and returns false.
                    switch (mine.contain(you))
                    {
                        case 0: { break; }
                        case 8:
                            {
                                if (PDFSentence.piling(mine, you))
                                {
                                    return false;
                                }
                                break;
                            }
                        default: { return false; }
                    }
                }
            }
            return true;
        }

        #region コンパレーター


        /// <summary>
        /// Orders characters by the first argument's Direction: ascending Left when it is lineated,
        /// descending Top when it is vertical. Other directions, and equal keys, compare as 0.
        /// </summary>
        public class ComparerInSegment : IComparer<PDFCharacterInfo>
        {
            public int Compare(PDFCharacterInfo x, PDFCharacterInfo y)
            {
                // A null sorts before a lineated character and after a vertical one. Two nulls
                // compare equal.
                if (x == null)
                {
                    if (y != null)
                    {
                        if (y.Direction == PDFValues.DIRECTION_LINEATED) { return -1; }
                        if (y.Direction == PDFValues.DIRECTION_VERTICAL) { return 1; }
                    }
                }
                else
                {
                    if (y == null)
                    {
                        if (x.Direction == PDFValues.DIRECTION_LINEATED) { return 1; }
                        if (x.Direction == PDFValues.DIRECTION_VERTICAL) { return -1; }
                    }
                    else
                    {
                        if (x.Direction == PDFValues.DIRECTION_LINEATED)
                        {
                            // 段坪が違うとき
                            if (x.Left < y.Left) { return -1; }
                            if (x.Left > y.Left) { return 1; }
                        }
                        else if (x.Direction == PDFValues.DIRECTION_VERTICAL)
                        {
                            // 段坪が違うとき
                            if (x.Top < y.Top) { return 1; }
                            if (x.Top > y.Top) { return -1; }
                        }
                    }
                }
                return 0;
            }
        }
        #endregion
    }
}
