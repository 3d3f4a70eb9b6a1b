/*
 * Keeps the characters of a page together with their on-screen rectangles, and turns ranges of
 * them into highlight rectangles, selected text and serialized character indexes. A range can be
 * chosen by two points, by two character indexes, by a start and a length, or by a search string.
 * PageElementsWithCharacter stores the characters in insertion order, each tagged with its
 * position, and scales and offsets each rectangle with the values from SetTranslate at the moment
 * it is added, so SetTranslate must come before the Add calls it should affect. Every range query
 * narrows the list to one contiguous run and hands it to a private merger that joins neighbouring
 * rectangles into one per visual run. LineElements groups characters into one line whose direction
 * is fixed by its constructor or by the second character added, and delegates to
 * VerticalLineElements, which tracks a column's horizontal span and answers point and index
 * queries along Y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PageElement
{
    #region ページ構成要素ペア
    /// <summary>
    /// 矩形と文字の組み合わせ
    /// </summary>
    public class PageElementsWithCharacter : IPageElements
    {
        #region プロパティ
        /// <summary>
        /// 座標の数
        /// </summary>
        public int Count
        {
            get
            {
                // Elements rejected by Add because IsValid is false are never stored, so they are
                // not counted.
                return _elements.Count;
            }
        }

        /// <summary>
        /// 交差割合計算時の矩形のマージン
        /// </summary>
        private const int RECT_INTERSECTS_MARGIN = 6;
        #endregion

        #region メンバ変数
        /// <summary>
        /// 平行移動X距離
        /// </summary>
        private double _offsetX;
        /// <summary>
        /// 平行移動Y距離
        /// </summary>
        private double _offsetY;
        /// <summary>
        /// 拡大率
        /// </summary>
        private double _magnification = 1;

        /// <summary>
        /// 要素
        /// </summary>
        private List<ElementWithIndex> _elements = new List<ElementWithIndex>();
        #endregion

        #region メソッド
        /// <summary>
        /// クリアする
        /// </summary>
        public void Clear()
        {
            // Clearing also restarts the Index numbering, because Add uses the current list count
            // as the next Index; the transform from SetTranslate is kept.
            _elements.Clear();
        }
        #endregion

        #region IPagePointPair
        /// <summary>
        /// Canvas拡大の情報をセットする
        /// </summary>
        /// <param name="magnification">拡大率</param>
        /// <param name="offsetX">平行移動X距離</param>
        /// <param name="offsetY">平行移動Y距離</param>
        public void SetTranslate(double magnification, double offsetX, double offsetY)
        {
            // Only rectangles added after this call use these values; rectangles already stored
            // keep the transform that was current when they were added.
            _magnification = magnification;
            _offsetX = offsetX;
            _offsetY = offsetY;
        }

        /// <summary>
        /// ページ構成要素を追加する
        /// </summary>
        /// <param name="elem">ページ構成要素</param>
        private bool Add(CharacterElement elem)
        {
            // Invalid elements are dropped and reported as false, so they never receive an Index.
            if (!elem.IsValid)
            {
                return false;
            }
            // Index is the list count before appending, and elements are only ever appended or
            // cleared all at once, so each Index equals the element's position in _elements; the
            // Skip/Take ranges in GetRect and GetIndex rely on this.
            _elements.Add(
                new ElementWithIndex { Index = _elements.Count, Element = elem });
            return true;
        }

        /// <summary>
        /// 文字と矩形の座標ペアを追加する
        /// </summary>
        /// <param name="unicode">文字</param>
        /// <param name="serializedCharIndex">CharacterIndexをシリアライズした文字列</param>
        /// <param name="rect">矩形</param>
        /// <param name="isVertical">縦組かどうか</param>
        public bool Add(char unicode, string serializedCharIndex, Rect rect, bool isVertical)
        {
            // The rectangle is transformed before it is stored, so every later lookup by point
            // compares against transformed coordinates.
            return Add(new CharacterElement(unicode, serializedCharIndex, TransformRect(rect), isVertical));
        }
        /// <summary>
        /// シリアライズ前のインターフェースで文字と矩形の座標ペアを追加する
        /// </summary>
        /// <param name="unicode">文字</param>
        /// <param name="serializedCharIndex">シリアライズ前のCharacterIndex</param>
        /// <param name="rect">矩形</param>
        /// <param name="isVertical">縦組かどうか</param>
        public bool Add(char unicode, long serializedCharIndex, Rect rect, bool isVertical)
        {
            // The number is turned into its string form so both overloads store the same kind of
            // key; all later lookups match elements by exact string equality.
            return Add(unicode, serializedCharIndex.ToString(), rect, isVertical);
        }

        /// <summary>
        /// 座標ペアオブジェクトのインスタンスを生成する
        /// </summary>
        /// <returns>座標ペアオブジェクトのインスタンス</returns>
        public IPageElements Create()
        {
            // The new instance starts empty with magnification 1 and no offset; nothing from this
            // instance is carried over.
            return new PageElementsWithCharacter();
        }

        /// <summary>
        /// インスタンスをコピーする
        /// </summary>
        /// <param name="dest">コピー先</param>
        public void CopyTo(IPageElements dest)
        {
            // Elements are re-added in their stored order, so in the destination they get Index
            // values that continue from its own current count.
            PageElementsWithCharacter cdest = dest as PageElementsWithCharacter;
            if (cdest != null)
            {
                foreach (ElementWithIndex elem in _elements)
                {
                    // The destination receives a new element built from this one, with the
                    // destination's transform applied to the rectangle this instance holds.
                    cdest.Add(elem.Element.Unicode, elem.Element.SerializedCharIndex,
                        elem.Element.AttrRect, elem.Element.IsVertical);
                }
                return;
            }
            // Any other IPageElements implementation receives the same four values through its own
            // Add, with the index passed as the stored string.
            foreach (ElementWithIndex elem in _elements)
            {
                CharacterElement cElem = elem.Element;
                dest.Add(cElem.Unicode, cElem.SerializedCharIndex, cElem.AttrRect, cElem.IsVertical);
            }
        }

        /// <summary>
        /// 指定した矩形に該当する要素の矩形を取得する
        /// </summary>
        /// <param name="pt1">マウスで指定した始点</param>
        /// <param name="pt2">マウスで指定した終点</param>
        /// <returns>指定した矩形に該当する要素の矩形</returns>
        public IEnumerable<Rect> GetRect(Point pt1, Point pt2)
        {
            // Each point picks the first element whose rectangle contains it, so where rectangles
            // overlap the earlier element wins; a point over no character makes the whole result
            // empty.
            ElementWithIndex start = _elements.FirstOrDefault(e => e.Element.AttrRect.Contains(pt1));
            ElementWithIndex end = _elements.FirstOrDefault(e => e.Element.AttrRect.Contains(pt2));
            if (start == null || end == null)
            {
                return Enumerable.Empty<Rect>();
            }
            // The two points may come in either order; swapping by Index makes the range run
            // forward through the list.
            if (start.Index > end.Index)
            {
                ElementWithIndex temp = start;
                start = end;
                end = temp;
            }
            // Because Index equals list position, this is the inclusive run between the two
            // characters; for Index 3 and 7 it takes five elements.
            IEnumerable<ElementWithIndex> reduced = _elements.Skip(start.Index).Take(end.Index - start.Index + 1);
            return GetRect(reduced);
        }

        /// <summary>
        /// 文字索引から指定した矩形に該当する要素の矩形を取得する
        /// </summary>
        /// <param name="start">始点</param>
        /// <param name="end">終点</param>
        /// <returns>指定した矩形に該当する要素の矩形</returns>
        public IEnumerable<Rect> GetRect(ICharacterIndex start, ICharacterIndex end)
        {
            return GetRect(start, end, false);
        }

        /// <summary>
        /// 文字索引から指定した矩形に該当する要素の矩形を取得する
        /// </summary>
        /// <param name="start">始点</param>
        /// <param name="end">終点</param>
        /// <param name="emptyWhenNotFound">不明な場合に空ならばtrue, 全体ならばfalse</param>
        /// <returns>指定した矩形に該当する要素の矩形</returns>
        public IEnumerable<Rect> GetRect(ICharacterIndex start, ICharacterIndex end, bool emptyWhenNotFound)
        {
            // The indexes are ordered by their own comparison before serializing, because the list
            // is searched by string and the range must start at the smaller one.
            if (start.CompareTo(end) > 0)
            {
                ICharacterIndex temp = start;
                start = end;
                end = temp;
            }
            string serializedCharIndexStart = start.Serialize();
            string serializedCharIndexEnd = end.Serialize();
            IEnumerable<ElementWithIndex> reduced = _elements;
            // If the start index is not on this page, no elements are skipped and the range begins
            // at the first element.
            int indexStart = _elements.FindIndex(e => e.Element.SerializedCharIndex == serializedCharIndexStart);
            if (indexStart >= 0)
            {
                reduced = reduced.Skip(indexStart);
            }
            // indexEnd only feeds the empty-result decision below; the range itself is cut by the
            // TakeWhile that follows.
            int indexEnd = _elements.FindIndex(e => e.Element.SerializedCharIndex == serializedCharIndexEnd);
            bool found = false;
            // Elements are kept up to and including the first one whose index equals the end; the
            // flag turns true on that element so the following call stops. When the end is not
            // found, the range runs to the last element.
            reduced = reduced.TakeWhile(e =>
            {
                if (found)
                {
                    return false;
                }
                found = e.Element.SerializedCharIndex == serializedCharIndexEnd;
                return true;
            }).ToList();// 配列に変換しないとListの場合Rect矩形作成の途中で要素が変更されたと判断されてしまう(Dictionaryでは一部のみ)
            // With both ends missing the range is the whole page, which is returned unless the
            // caller asked for an empty result; when only one end is missing it is replaced by the
            // page start or page end.
            if (emptyWhenNotFound && indexStart < 0 && indexEnd < 0)
            {
                return Enumerable.Empty<Rect>();
            }
            return GetRect(reduced);
        }

        /// <summary>
        /// 文字索引から指定した矩形に該当する要素の矩形を取得する
        /// </summary>
        /// <param name="start">始点</param>
        /// <param name="length">文字の長さ</param>
        /// <returns>指定した矩形に該当する要素の矩形</returns>
        public IEnumerable<Rect> GetRect(ICharacterIndex start, int length)
        {
            // A start that matches no element makes SkipWhile skip everything, giving no
            // rectangles; a length longer than the rest of the page takes what remains.
            try
            {
                string serializedCharIndexStart = start.Serialize();
                IEnumerable<ElementWithIndex> reduced =
                    _elements
                        .SkipWhile(e => e.Element.SerializedCharIndex != serializedCharIndexStart)
                        .Take(length);
                return GetRect(reduced);
            }
            catch (ArgumentException)
            {
            }
            // Reached when an ArgumentException is thrown while serializing or merging; the merger
            // enumerates the lazy sequence inside the try, so failures there also yield no
            // rectangles.
            return Enumerable.Empty<Rect>();
        }

        /// <summary>
        /// 文字に該当する要素の矩形リストを取得する
        /// </summary>
        /// <param name="searchText">検索文字列</param>
        /// <returns>矩形リスト</returns>
        public IEnumerable<Rect> GetRect(string searchText)
        {
            // Each element adds exactly one char to str, so a position in str is the same position
            // in _elements and can be used directly with Skip.
            List<Rect> retRects = new List<Rect>();
            int offset = 0;
            string str = string.Concat(_elements.Select(e => e.Element.Unicode));
            // An empty search text returns an empty list without searching.
            while (searchText != string.Empty)
            {
                int foundPos = str.IndexOf(searchText, offset);
                if (foundPos < 0)
                {
                    break;
                }
                IEnumerable<ElementWithIndex> reduced = _elements.Skip(foundPos).Take(searchText.Length);
                retRects.AddRange(GetRect(reduced));
                // Resuming one position after the match finds overlapping matches: searching "aa"
                // in "aaa" hits positions 0 and 1, and the rectangles of both hits are added, so
                // they can overlap.
                offset = foundPos + 1;
            }
            return retRects;
        }

        /// <summary>
        /// 重複が無い矩形リストを取得する
        /// </summary>
        /// <param name="elems">ページ構成要素と文字のペア</param>
        /// <returns>矩形リスト</returns>
        IEnumerable<Rect> GetRect(IEnumerable<ElementWithIndex> elems)
        {
            // Walks the elements in order and keeps growing the most recent output rectangle with
            // each character, starting a new output rectangle when a character does not fit; only
            // the last output rectangle is ever extended, and refIndex always points at it.
            int refIndex = -1;
            List<Rect> retRects = new List<Rect>();
            foreach (ElementWithIndex elem in elems)
            {
                Rect refRect = elem.Element.AttrRect;
                // The inflated copy is only used for the nearness test and the area budget; output
                // rectangles are built from the unexpanded AttrRect. With the margin of 6, a 10 by
                // 10 character is tested as 22 by 22, area 484.
                refRect.Inflate(RECT_INTERSECTS_MARGIN, RECT_INTERSECTS_MARGIN);
                // The first element seeds the list and then falls through to merge with itself,
                // which leaves the rectangle unchanged, so for an ordinary rectangle it is not
                // added twice.
                if (refIndex < 0)
                {
                    retRects.Add(elem.Element.AttrRect);
                    ++refIndex;
                }
                // A character whose inflated rectangle does not reach the last output rectangle
                // always starts a new one, for example a character 20 units below a 10-high line.
                if (retRects[refIndex].IntersectsWith(refRect))
                {
                    Rect union = retRects[refIndex];
                    double beforeArea = union.Width * union.Height;
                    union.Union(elem.Element.AttrRect.TopLeft);
                    union.Union(elem.Element.AttrRect.BottomRight);
                    // Merge only if the added area is smaller than the inflated character's area.
                    // Example: output 0,0,10,10 (area 100) and next 10,0,10,10: the union
                    // 0,0,20,10 adds 100 < 484, so it merges. Output 0,0,100,10 and next
                    // 0,12,10,10: they meet after inflation, but the union 0,0,100,22 adds 1200,
                    // so a new rectangle starts.
                    if (refRect.Width * refRect.Height > union.Width * union.Height - beforeArea)
                    {
                        retRects[refIndex] = union;
                        continue;
                    }
                }
                // The character was either too far away or would grow the area too much, so its
                // own rectangle becomes the new merge target.
                retRects.Add(elem.Element.AttrRect);
                ++refIndex;
            }
            return retRects;
        }

        /// <summary>
        /// 指定した矩形に該当する文字の情報を取得する
        /// </summary>
        /// <param name="pt1">マウスで指定した始点</param>
        /// <param name="pt2">マウスで指定した終点</param>
        /// <param name="serializedCharIndex1">座標1で指定した文字のシリアライズ済みCharacterIndex</param>
        /// <param name="serializedCharIndex2">座標2で指定した文字のシリアライズ済みCharacterIndex</param>
        /// <param name="text">指定した矩形に該当する文字列</param>
        /// <returns>検出結果</returns>
        public bool GetIndex(Point pt1, Point pt2, out string serializedCharIndex1, out string serializedCharIndex2, out string text)
        {
            // All three outputs stay null whenever false is returned.
            serializedCharIndex1 = null;
            serializedCharIndex2 = null;
            text = null;
            // Points are resolved as in GetRect(Point, Point): the first containing rectangle
            // wins, and a point over no character gives false.
            ElementWithIndex start = _elements.FirstOrDefault(e => e.Element.AttrRect.Contains(pt1));
            ElementWithIndex end = _elements.FirstOrDefault(e => e.Element.AttrRect.Contains(pt2));
            if (start == null || end == null)
            {
                return false;
            }
            if (start.Index > end.Index)
            {
                ElementWithIndex temp = start;
                start = end;
                end = temp;
            }
            int startIndex;
            // Walks backward from the start while the preceding element has zero or negative area,
            // pulling those elements into the selection; it stops at the first element with
            // positive area or at the list start. Example: if elements 4 and 5 have zero width and
            // the start is 6, the start becomes 4.
            for (startIndex = _elements.IndexOf(start); startIndex > 0; --startIndex)
            {
                ElementWithIndex prev = _elements[startIndex - 1];
                if (prev.Element.AttrRect.Height * prev.Element.AttrRect.Width <= 0)
                {
                    start = prev;
                    continue;
                }
                break;
            }
            // The end is not extended the same way, so zero-area elements that follow the end stay
            // out of the selection.
            serializedCharIndex1 = start.Element.SerializedCharIndex;
            serializedCharIndex2 = end.Element.SerializedCharIndex;
            IEnumerable<ElementWithIndex> reduced =
                _elements.Skip(start.Index).Take(end.Index - start.Index + 1);
            StringBuilder builder = new StringBuilder();
            foreach (char ch in reduced.Select(e => e.Element.Unicode))
            {
                // U+FFFD, the Unicode replacement character, is left out of the text, although
                // those elements still lie inside the returned index range.
                if (ch == '\xfffd')
                {
                    continue;
                }
                builder.Append(ch);
            }
            text = builder.ToString();
            return true;
        }
        /// <summary>
        /// 矩形の平行移動と拡大を実施する
        /// </summary>
        /// <param name="src">元の矩形</param>
        /// <returns>平行移動と拡大後の矩形</returns>
        private Rect TransformRect(Rect src)
        {
            // With no scaling and no offset the rectangle is returned unchanged.
            if (_magnification == 1.0 && _offsetX == 0 && _offsetY == 0)
            {
                return src;
            }
            Rect retRect = new Rect(src.X, src.Y, src.Width, src.Height);
            // Scale multiplies position and size, and Offset is applied afterwards, so the offset
            // is in output units. Example: 10,20,5,5 with magnification 2 and offset 3,4 becomes
            // 23,44,10,10.
            retRect.Scale(_magnification, _magnification);
            retRect.Offset(_offsetX, _offsetY);
            return retRect;
        }
        #endregion

        #region クラス
        /// <summary>
        /// ページ構成要素と文字を対応付けるクラス
        /// </summary>
        private class ElementWithIndex
        {
            /// <summary>
            /// インデックス
            /// </summary>
            public int Index { get; set; }
            /// <summary>
            /// ページ構成要素
            /// </summary>
            public CharacterElement Element { get; set; }
        }
        #endregion
    }
    #endregion
    #region ページ構成要素ペア(Pointクラス版)
    /// <summary>
    /// 矩形と文字の組み合わせ
    /// </summary>
    public class PageElements : PageElementsWithCharacter
    {
        #region コンストラクタ
        /// <summary>
        /// Adds nothing to the base class; a new instance starts empty with magnification 1 and no
        /// offset.
        /// </summary>
        public PageElements()
        {
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// 行の構成要素
    /// </summary>
    internal class LineElements
    {
        #region プロパティ
        /// <summary>
        /// 行の種類の列挙
        /// </summary>
        public enum LineType
        {
            /// <summary>
            /// Unknown is reported while no direction has been chosen yet.
            /// </summary>
            Unknown,
            Vertical,
            Horizontal
        }
        /// <summary>
        /// 行の種類
        /// </summary>
        public LineType Type
        {
            get
            {
                // The direction is read from the implementation chosen so far, so a line with only
                // its first character reports Unknown.
                if (_lineElementsImpl as VerticalLineElements != null)
                {
                    return LineType.Vertical;
                }
                if (_lineElementsImpl as HorizontalLineElements != null)
                {
                    return LineType.Horizontal;
                }
                return LineType.Unknown;
            }
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// 一文字目
        /// </summary>
        private CharacterElement _firstElement;
        /// <summary>
        /// 行の処理用クラスのインターフェース
        /// </summary>
        private ILineElements _lineElementsImpl;
        #endregion

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elem">一文字目</param>
        public LineElements(CharacterElement elem)
        {
            // The direction stays open here; the second character passed to Add decides it
            // relative to this first character.
            _firstElement = elem;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elem">一文字目</param>
        /// <param name="type">行の種類</param>
        public LineElements(CharacterElement elem, LineType type)
        {
            _firstElement = elem;
            // Any other value, Unknown included, leaves the direction open just like the
            // one-argument constructor. The first character goes straight to the implementation's
            // constructor and is not checked with IsValid.
            if (type == LineType.Vertical)
            {
                _lineElementsImpl = new VerticalLineElements(_firstElement);
            }
            else if (type == LineType.Horizontal)
            {
                _lineElementsImpl = new HorizontalLineElements(_firstElement);
            }
        }

        /// <summary>
        /// 文字と矩形の要素を追加する
        /// </summary>
        /// <param name="elem">文字と矩形の要素</param>
        /// <returns>追加に成功したかどうか</returns>
        public bool Add(CharacterElement elem)
        {
            // Null and invalid elements are rejected before the direction is decided, so they
            // cannot fix it.
            if (elem == null || !elem.IsValid)
            {
                return false;
            }
            if (_lineElementsImpl == null)
            {
                // Overlapping the first character's horizontal span makes the line vertical, and
                // that test runs first, so a character that also passes the horizontal test still
                // gives a vertical line. If neither test passes, false is returned and the
                // direction stays open for the next call.
                if (VerticalLineElements.Contains(_firstElement.AttrRect, elem.AttrRect))
                {
                    _lineElementsImpl = new VerticalLineElements(_firstElement);
                }
                else if (HorizontalLineElements.Contains(_firstElement.AttrRect, elem.AttrRect))
                {
                    _lineElementsImpl = new HorizontalLineElements(_firstElement);
                }
            }
            if (_lineElementsImpl == null)
            {
                return false;
            }
            // From here on, each addition is judged only by the chosen implementation.
            return _lineElementsImpl.Add(elem);
        }

        /// <summary>
        /// 文字の矩形座標が該当するかどうか
        /// </summary>
        /// <param name="elemRect">文字の矩形座標</param>
        /// <returns>該当するならばtrue, 該当しないならばfalse</returns>
        public bool Contains(Rect elemRect)
        {
            // Before a direction is chosen, a rectangle belongs to the line if it would fit either
            // direction.
            if (_lineElementsImpl == null)
            {
                if (VerticalLineElements.Contains(_firstElement.AttrRect, elemRect) ||
                    HorizontalLineElements.Contains(_firstElement.AttrRect, elemRect))
                {
                    return true;
                }
                return false;
            }
            return _lineElementsImpl.Contains(elemRect);
        }

        /// <summary>
        /// 包含する文字かどうか
        /// </summary>
        /// <param name="serializedCharIndex">文字へのCharacterIndex</param>
        /// <returns>包含するならばtrue, しないならばfalse</returns>
        public bool Contains(string serializedCharIndex)
        {
            if (_lineElementsImpl == null)
            {
                // Without an implementation only the first character is known, so only its index
                // can match.
                return _firstElement.SerializedCharIndex == serializedCharIndex;
            }
            return _lineElementsImpl.Contains(serializedCharIndex);
        }

        /// <summary>
        /// 指定Pointがどの位置にあるのかを判定する
        /// </summary>
        /// <param name="pt">座標</param>
        /// <returns>自身より</returns>
        public CompareResult CompareTo(Point pt)
        {
            if (_lineElementsImpl == null)
            {
                return CompareResult.Unknown;
            }
            return _lineElementsImpl.CompareTo(pt);
        }

        /// <summary>
        /// どちらの行の方が位置が上に記載されているかを判定する
        /// </summary>
        /// <param name="line">行の行の構成要素</param>
        /// <returns>自身より</returns>
        public CompareResult CompareTo(LineElements line)
        {
            // Unknown when either line has no direction; a vertical line also answers Unknown when
            // the other line is not vertical.
            if (_lineElementsImpl == null || line == null || line._lineElementsImpl == null)
            {
                return CompareResult.Unknown;
            }
            return _lineElementsImpl.CompareTo(line._lineElementsImpl);
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <returns>矩形</returns>
        public Rect GetRect()
        {
            if (_lineElementsImpl == null)
            {
                // A line without a direction falls back to its first character's rectangle; each
                // GetRect overload below uses the same fallback.
                return _firstElement.AttrRect;
            }
            return _lineElementsImpl.GetRect();
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="pt">矩形の始点または終点</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>矩形</returns>
        public Rect GetRect(Point pt, bool lessThanOtherLine)
        {
            if (_lineElementsImpl == null)
            {
                return _firstElement.AttrRect;
            }
            return _lineElementsImpl.GetRect(pt, lessThanOtherLine);
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="pt1">始点</param>
        /// <param name="pt2">終点</param>
        /// <returns>矩形</returns>
        public Rect GetRect(Point pt1, Point pt2)
        {
            if (_lineElementsImpl == null)
            {
                return _firstElement.AttrRect;
            }
            return _lineElementsImpl.GetRect(pt1, pt2);
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="serializedCharIndex">矩形の始点または終点の文字へのCharacterIndex</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>矩形</returns>
        public Rect GetRect(string serializedCharIndex, bool lessThanOtherLine)
        {
            if (_lineElementsImpl == null)
            {
                return _firstElement.AttrRect;
            }
            return _lineElementsImpl.GetRect(serializedCharIndex, lessThanOtherLine);
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="serializedCharIndexStart">始点の文字へのCharacterIndex</param>
        /// <param name="serializedCharIndexEnd">終点の文字へのCharacterIndex</param>
        /// <returns>矩形</returns>
        public Rect GetRect(string serializedCharIndexStart, string serializedCharIndexEnd)
        {
            if (_lineElementsImpl == null)
            {
                return _firstElement.AttrRect;
            }
            return _lineElementsImpl.GetRect(serializedCharIndexStart, serializedCharIndexEnd);
        }

        /// <summary>
        /// 文字の情報を取得する
        /// </summary>
        /// <param name="pt">座標</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>文字へのCharacterIndexをシリアライズした文字列</returns>
        public string GetIndex(Point pt, bool lessThanOtherLine)
        {
            if (_lineElementsImpl == null)
            {
                // Unlike the GetRect overloads, index and text queries return null for a line
                // without a direction, even though it holds one character.
                return null;
            }
            return _lineElementsImpl.GetIndex(pt, lessThanOtherLine);
        }

        /// <summary>
        /// 行の文字列を取得する
        /// </summary>
        /// <returns>行の文字列</returns>
        public string GetText()
        {
            if (_lineElementsImpl == null)
            {
                return null;
            }
            return _lineElementsImpl.GetText();
        }

        /// <summary>
        /// 行の始点から指定ポイントまたは行の終点から指定ポイントまでの文字列を取得する
        /// </summary>
        /// <param name="pt">座標</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>行の文字列</returns>
        public string GetText(Point pt, bool lessThanOtherLine)
        {
            if (_lineElementsImpl == null)
            {
                return null;
            }
            return _lineElementsImpl.GetText(pt, lessThanOtherLine);
        }

        /// <summary>
        /// 行の始点の指定ポイントから行の終点の指定ポイントまでの文字列を取得する
        /// </summary>
        /// <param name="pt1">始点</param>
        /// <param name="pt2">終点</param>
        /// <returns>行の文字列</returns>
        public string GetText(Point pt1, Point pt2)
        {
            if (_lineElementsImpl == null)
            {
                return null;
            }
            return _lineElementsImpl.GetText(pt1, pt2);
        }

        #endregion
    }

    /// <summary>
    /// 縦組の行の構成要素
    /// </summary>
    internal class VerticalLineElements : ILineElements
    {
        /// <summary>
        /// 行の幅
        /// </summary>
        public Rect _lineWidth = Rect.Empty;
        /// <summary>
        /// 行の文字と矩形の要素
        /// </summary>
        private List<CharacterElement> _elements = new List<CharacterElement>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elem">文字の矩形座標</param>
        public VerticalLineElements(CharacterElement elem)
        {
            // The first character is stored without the IsValid check that Add applies.
            _elements.Add(elem);
            // The line takes its Y and top from the first character. Later additions only adjust
            // the horizontal extent, because only X and Width are changed.
            _lineWidth = elem.AttrRect;
        }
        /// <summary>
        /// 文字と矩形の要素を追加する
        /// </summary>
        /// <param name="elem">文字と矩形の要素</param>
        /// <returns>追加に成功したかどうか</returns>
        public bool Add(CharacterElement elem)
        {
            // Each accepted character can widen the column's horizontal span; its vertical
            // position does not change _lineWidth.
            if (elem == null || !elem.IsValid)
            {
                return false;
            }
            _elements.Add(elem);
            CalcLineWidth(elem.AttrRect);
            return true;
        }
        /// <summary>
        /// 行の幅に該当するかどうか
        /// </summary>
        /// <param name="elemRect">文字の矩形座標</param>
        /// <returns>該当するならばtrue, 該当しないならばfalse</returns>
        public bool Contains(Rect elemRect)
        {
            // Tests against the current span, which earlier additions may already have widened.
            return Contains(_lineWidth, elemRect);
        }
        /// <summary>
        /// 包含する文字かどうか
        /// </summary>
        /// <param name="serializedCharIndex">文字へのCharacterIndex</param>
        /// <returns>包含するならばtrue, しないならばfalse</returns>
        public bool Contains(string serializedCharIndex)
        {
            // Matches by exact string equality against every character of the column.
            return _elements.Any(e => e.SerializedCharIndex == serializedCharIndex);
        }

        /// <summary>
        /// 行の幅に該当するかどうか
        /// </summary>
        /// <param name="lineWidth">行の幅</param>
        /// <param name="elemRect">文字の矩形座標</param>
        /// <returns>該当するならばtrue, 該当しないならばfalse</returns>
        public static bool Contains(Rect lineWidth, Rect elemRect)
        {
            // An empty span accepts any rectangle.
            if (lineWidth.IsEmpty)
            {
                return true;
            }
            // A rectangle is outside only when it lies wholly at or beyond one edge, and touching
            // an edge counts as outside. Example: a column spanning X 100 to 120 rejects 80 to 100
            // and accepts 95 to 105.
            if (elemRect.Left <= lineWidth.Left && elemRect.Right <= lineWidth.Left)
            {
                return false;
            }
            if (elemRect.Left >= lineWidth.Right && elemRect.Right >= lineWidth.Right)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 指定Pointがどの位置にあるのかを判定する
        /// </summary>
        /// <param name="pt">座標</param>
        /// <returns>自身より</returns>
        public CompareResult CompareTo(Point pt)
        {
            // An empty span cannot place a point.
            if (_lineWidth.IsEmpty)
            {
                return CompareResult.Unknown;
            }
            // Strictly inside the span gives Contains; a point on or left of the left edge gives
            // Greater, and on or right of the right edge gives Less.
            if (_lineWidth.Left < pt.X && pt.X < _lineWidth.Right)
            {
                return CompareResult.Contains;
            }
            if (pt.X <= _lineWidth.Left)
            {
                return CompareResult.Greater;
            }
            else if (pt.X >= _lineWidth.Right)
            {
                return CompareResult.Less;
            }
            // Reached only when none of the comparisons holds, as with a NaN X coordinate.
            return CompareResult.Unknown;
        }
        /// <summary>
        /// どちらの行の方が位置が上に記載されているかを判定する
        /// </summary>
        /// <param name="line">行の行の構成要素</param>
        /// <returns>自身より</returns>
        public CompareResult CompareTo(ILineElements line)
        {
            // Only another vertical column can be compared.
            VerticalLineElements vline = (line as VerticalLineElements);
            if (vline == null)
            {
                return CompareResult.Unknown;
            }
            if (_lineWidth.IsEmpty)
            {
                return CompareResult.Unknown;
            }
            // Less when this column starts further left; equal left edges give Greater. The other
            // column's span is not checked for being empty.
            if (_lineWidth.Left < vline._lineWidth.Left)
            {
                return CompareResult.Less;
            }
            return CompareResult.Greater;
        }

        /// <summary>
        /// 文字の矩形座標を元に、行の幅を確保する
        /// </summary>
        /// <param name="elemRect">文字の矩形座標</param>
        void CalcLineWidth(Rect elemRect)
        {
            // Moves the left edge out and widens by the same amount, so the right edge stays where
            // it was. Example: span X 100, Width 20 with a character at 90 to 110 becomes X 90,
            // Width 30.
            if (elemRect.Left < _lineWidth.Left)
            {
                double widthen = _lineWidth.Left - elemRect.Left;
                _lineWidth.X = elemRect.Left;
                _lineWidth.Width += widthen;
            }
            if (elemRect.Right > _lineWidth.Right)
            {
                // Moves the right edge out; continuing the example, a character at 115 to 130
                // gives Width 130 - 90 = 40.
                _lineWidth.Width = elemRect.Right - _lineWidth.Left;
            }
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <returns>矩形</returns>
        public Rect GetRect()
        {
            // A span with no positive width or height, Rect.Empty included, yields Rect.Empty.
            if (_lineWidth.Width <= 0 || _lineWidth.Height <= 0)
            {
                return Rect.Empty;
            }
            // The top comes from the first character's rectangle; the height is filled in below
            // from the last character's bottom.
            Rect lineRect = new Rect(_lineWidth.X, _lineWidth.Y, _lineWidth.Width, 0);

            CharacterElement lastElem = _elements.LastOrDefault();
            if (lastElem != null)
            {
                // 空行情報などで行末に幅が空のものがあるとwidth,heightが負になることがある
                //（万一、計算で負になっても例外が出ないように調整する）
                try
                {
                    lineRect.Height = lastElem.AttrRect.Bottom - lineRect.Y;
                }
                catch (ArgumentException)
                {
                    lineRect.Height = 0;
                }
            }
            return lineRect;
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="pt">矩形の始点または終点</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>矩形</returns>
        public Rect GetRect(Point pt, bool lessThanOtherLine)
        {
            // lessThanOtherLine is inverted to decide whether pt marks the start or the end of the
            // selection within this column.
            bool isStartPoint = IsStartPoint(lessThanOtherLine);
            CharacterElement elem = GetElememt(pt, isStartPoint);
            return GetRect(elem, isStartPoint);
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="pt1">始点</param>
        /// <param name="pt2">終点</param>
        /// <returns>矩形</returns>
        public Rect GetRect(Point pt1, Point pt2)
        {
            // Vertical text runs top to bottom, so the point with the smaller Y is the start; when
            // both Y values are equal, pt1 is used for both ends.
            Point start = pt1;
            Point end = pt1;
            if (pt1.Y <= pt2.Y)
            {
                end = pt2;
            }
            else
            {
                start = pt2;
            }
            CharacterElement elemStart = GetElememt(start, true);
            CharacterElement elemEnd = GetElememt(end, false);
            return GetRect(elemStart, elemEnd);
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="serializedCharIndex">矩形の始点または終点の文字へのCharacterIndex</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>矩形</returns>
        public Rect GetRect(string serializedCharIndex, bool lessThanOtherLine)
        {
            // An index not in this column gives a null element, and the result is the column span
            // with zero height at the column's top.
            CharacterElement start = _elements.FirstOrDefault(e => e.SerializedCharIndex == serializedCharIndex);
            return GetRect(start, IsStartPoint(lessThanOtherLine));
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="serializedCharIndexStart">始点の文字へのCharacterIndex</param>
        /// <param name="serializedCharIndexEnd">終点の文字へのCharacterIndex</param>
        /// <returns>矩形</returns>
        public Rect GetRect(string serializedCharIndexStart, string serializedCharIndexEnd)
        {
            // A missing end falls back to the last character, which covers the rest of the column;
            // a missing start keeps the column's top.
            CharacterElement start = _elements.FirstOrDefault(e => e.SerializedCharIndex == serializedCharIndexStart);
            CharacterElement end = _elements.FirstOrDefault(e => e.SerializedCharIndex == serializedCharIndexEnd);
            if (end == null)
            {
                end = _elements.LastOrDefault();
            }
            return GetRect(start, end);
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="elem">文字の矩形座標</param>
        /// <param name="isStartPoint">始点ならばtrue</param>
        /// <returns>矩形</returns>
        Rect GetRect(CharacterElement elem, bool isStartPoint)
        {
            // For a start element the rectangle runs from its top to the bottom of the column's
            // last character; for an end element it runs from the column top to its bottom. A null
            // element gives zero height at the column top.
            Rect lineRect = new Rect(_lineWidth.X, _lineWidth.Y, _lineWidth.Width, 0);
            if (elem != null)
            {
                // 空行情報などで行末に幅が空のものがあるとwidth,heightが負になることがある
                //（万一、計算で負になっても例外が出ないように調整する）
                try
                {
                    if (isStartPoint)
                    {
                        lineRect.Y = elem.AttrRect.Top;
                        CharacterElement last = _elements.LastOrDefault();
                        lineRect.Height = last.AttrRect.Bottom - lineRect.Y;
                    }
                    else
                    {
                        lineRect.Height = elem.AttrRect.Bottom - lineRect.Y;
                    }
                }
                catch (ArgumentException)
                {
                    lineRect.Height = 0;
                }
            }
            return lineRect;
        }

        /// <summary>
        /// 行の矩形を取得する
        /// </summary>
        /// <param name="elemStart">文字の矩形座標(始点)</param>
        /// <param name="elemEnd">文字の矩形座標(終点)</param>
        /// <returns>矩形</returns>
        public Rect GetRect(CharacterElement elemStart, CharacterElement elemEnd)
        {
            // The rectangle runs from the start element's top to the end element's bottom; when
            // the end's bottom lies above that top, the height stays zero instead of going
            // negative.
            Rect lineRect = new Rect(_lineWidth.X, _lineWidth.Y, _lineWidth.Width, 0);
            if (elemStart != null)
            {
                lineRect.Y = elemStart.AttrRect.Top;
            }
            if (elemEnd != null)
            {
                if (elemEnd.AttrRect.Bottom >= lineRect.Y)
                {
                    // 空行情報などで行末に幅が空のものがあるとwidth,heightが負になることがある
                    //（万一、計算で負になっても例外が出ないように調整する）
                    try
                    {
                        lineRect.Height = elemEnd.AttrRect.Bottom - lineRect.Y;
                    }
                    catch (ArgumentException)
                    {
                        lineRect.Height = 0;
                    }
                }
            }
            return lineRect;
        }
        /// <summary>
        /// 文字の情報を取得する
        /// </summary>
        /// <param name="pt">座標</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>文字へのCharacterIndexをシリアライズした文字列</returns>
        public string GetIndex(Point pt, bool lessThanOtherLine)
        {
            CharacterElement elem = GetElememt(pt, IsStartPoint(lessThanOtherLine));
            if (elem == null)
            {
                return null;
            }
            return elem.SerializedCharIndex;
        }
        /// <summary>
        /// 行の文字列を取得する
        /// </summary>
        /// <returns>行の文字列</returns>
        public string GetText()
        {
            // Includes every character, the first one too; unlike the page-level GetIndex, U+FFFD
            // is not filtered out here.
            return string.Concat(_elements.Select(e => e.Unicode));
        }

        /// <summary>
        /// 行の始点から指定ポイントまたは行の終点から指定ポイントまでの文字列を取得する
        /// </summary>
        /// <param name="pt">座標</param>
        /// <param name="lessThanOtherLine">自身がpt以下ならtrue,自身がpt以上ならfalse</param>
        /// <returns>行の文字列</returns>
        public string GetText(Point pt, bool lessThanOtherLine)
        {
            bool isStartPoint = IsStartPoint(lessThanOtherLine);
            CharacterElement elem = GetElememt(pt, isStartPoint);
            if (elem != null)
            {
                // For a start the text runs from that character to the column end; for an end it
                // runs from the first character up to and including it.
                int index = _elements.IndexOf(elem);
                if (isStartPoint)
                {
                    return string.Concat(_elements.Skip(index).Select(e => e.Unicode));
                }
                return string.Concat(_elements.Take(index + 1).Select(e => e.Unicode));
            }
            return null;
        }

        /// <summary>
        /// 行の始点の指定ポイントから行の終点の指定ポイントまでの文字列を取得する
        /// </summary>
        /// <param name="pt1">始点</param>
        /// <param name="pt2">終点</param>
        /// <returns>行の文字列</returns>
        public string GetText(Point pt1, Point pt2)
        {
            Point start = pt1;
            Point end = pt1;
            if (pt1.Y <= pt2.Y)
            {
                end = pt2;
            }
            else
            {
                start = pt2;
            }
            CharacterElement elemStart = GetElememt(start, true);
            CharacterElement elemEnd = GetElememt(end, false);
            // Null if either point maps to no character.
            if (elemStart == null || elemEnd == null)
            {
                return null;
            }
            int indexStart = _elements.IndexOf(elemStart);
            int indexEnd = _elements.IndexOf(elemEnd);
            // If the end character comes before the start character in the list, Take gets a
            // non-positive count and the result is an empty string.
            return string.Concat(_elements.Skip(indexStart).Take(indexEnd - indexStart + 1).Select(e => e.Unicode));
        }

        #region private
        /// <summary>
        /// 始点か終点かを行をベースに判定する
        /// </summary>
        /// <param name="lessThanOtherLine">行の終点なら true, 始点なら false</param>
        /// <returns>始点ならばtrue</returns>
        private bool IsStartPoint(bool lessThanOtherLine)
        {
            // Within this column the selection starts here exactly when lessThanOtherLine is
            // false.
            return !lessThanOtherLine;
        }

        /// <summary>
        /// 座標から一致する文字(CharacterElement)を取得する
        /// </summary>
        /// <param name="pt">座標</param>
        /// <param name="isStartPoint">始点ならばtrue</param>
        /// <returns>該当する文字,存在しない場合はnull</returns>
        private CharacterElement GetElememt(Point pt, bool isStartPoint)
        {
            // A start point takes the first character whose bottom lies below pt.Y; an end point
            // takes the last character whose bottom lies above pt.Y. Example with bottoms 10, 20,
            // 30 and pt.Y 15: the start is the second character and the end is the first.
            CharacterElement elem = null;
            if (isStartPoint)
            {
                elem = _elements.FirstOrDefault(e => pt.Y < e.AttrRect.Bottom);
            }
            else
            {
                elem = _elements.LastOrDefault(e => pt.Y > e.AttrRect.Bottom);
            }
            // Without a match, an end point falls back to the last character, so with pt.Y 5 in
            // the example the character with bottom 30 is chosen; a start point below every bottom
            // returns null.
            if (elem == null)
            {
                if (isStartPoint)
                {
                    elem = null;
                }
                else
                {
                    elem = _elements.LastOrDefault();
                }
            }
            return elem;
        }
        #endregion
    }

}
