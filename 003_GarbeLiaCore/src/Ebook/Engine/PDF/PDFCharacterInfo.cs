/*
 * Rectangle geometry for the PDF text analysis, with the per-glyph record built on it. PDFRect
 * keeps four edges with Top above Bottom, so Height is Top minus Bottom. Its methods compare two
 * rects by containment, overlap, trimming and the side on which the other one lies. relation
 * decides that side from the edges alone, while weakRelation uses centers and tolerances scaled
 * from PDFValues ratios. PDFCharacterInfo adds the glyph's code, line direction, paragraph-head
 * flag, segment number and, for spaces, its starting position.
 */
using System;
using System.Windows;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// Edges are stored as given; nothing keeps Left below Right or Top above Bottom, and Width or
    /// Height turns negative when a pair is reversed.
    /// </summary>
    public class PDFRect
    {
        public enum WhichEdge
        {
            LEFT = 0,
            TOP = 1,
            RIGHT = 2,
            BOTTOM = 3,
        }

        public const int RELATION_UNKNOWN = 0;
        public const int LEFT_TO_NEXT = 1;
        public const int RIGHT_TO_NEXT = 2;
        public const int UP_TO_NEXT = 3;
        public const int DOWN_TO_NEXT = 4;
        public const int CONTAIN_ON_HOR = 5;
        public const int CONTAINED_ON_HOR = 6;
        public const int CONTAIN_ON_VER = 7;
        public const int CONTAINED_ON_VER = 8;
        public const int OVERLAP_ON_HOR_1 = 9;
        public const int OVERLAP_ON_HOR_2 = 10;
        public const int OVERLAP_ON_VER_1 = 11;
        public const int OVERLAP_ON_VER_2 = 12;

        /// <summary>
        /// The relation results under the names the analysis uses: the side on which anOther
        /// lies, with INSIDE when no side is found.
        /// </summary>
        public const int INSIDE = RELATION_UNKNOWN, LEFT = LEFT_TO_NEXT, RIGHT = RIGHT_TO_NEXT, TOP = UP_TO_NEXT, BOTTOM = DOWN_TO_NEXT;
        public const int RELATION_NONE = RELATION_UNKNOWN, RELATION_LEFT = LEFT_TO_NEXT, RELATION_RIGHT = RIGHT_TO_NEXT, RELATION_UP = UP_TO_NEXT, RELATION_BOTTOM = DOWN_TO_NEXT;

        /// <summary>
        /// Directions of characters, sentences and paragraphs.
        /// </summary>
        public const short HORIZONTAL = 1, VERTICAL = 2, ROTATIONAL = 3;

        /// <summary>
        /// Results of contain; they are distinct powers of two, but each call returns exactly one
        /// of them.
        /// </summary>
        public const int NO_CONTAINING_RELATIONSHIP = 0;
        public const int SAME_RECT = 1;
        public const int CONTAIN_ANOTHER = 2;
        public const int CONTAINED_BY_ANOTHER = 4;
        public const int INTERSECTED = 8;

        protected double mLeft;                             // the left of glyph
        protected double mTop;                              // the top of glyph
        protected double mRight;                            // the right of glyph
        protected double mBottom;                           // the bottom of glyph

        public PDFRect()
        {
            mLeft = mTop = mRight = mBottom = 0;
        }

        /// <summary>
        /// Takes pt as the top-left corner, with y growing upward: pt (10, 50) and size (8, 12)
        /// give Left 10, Top 50, Right 18, Bottom 38.
        /// </summary>
        public PDFRect(System.Windows.Point pt, System.Windows.Size sz)
        {
            mLeft = pt.X;
            mTop = pt.Y;
            mRight = mLeft + sz.Width;
            mBottom = mTop - sz.Height;
        }

        public PDFRect(PDFRect src)
        {
            mLeft = src.mLeft;
            mTop = src.mTop;
            mRight = src.mRight;
            mBottom = src.mBottom;
        }

        public PDFRect(double l, double t, double r, double b)
        {
            mLeft = l;
            mTop = t;
            mRight = r;
            mBottom = b;
        }

        public double Top
        {
            get { return mTop; }
            set { mTop = value; }
        }

        public double Left
        {
            get { return mLeft; }
            set { mLeft = value; }
        }

        public double Right
        {
            get { return mRight; }
            set { mRight = value; }
        }

        public double Bottom
        {
            get { return mBottom; }
            set { mBottom = value; }
        }

        public double Width
        {
            get { return mRight - mLeft; }
        }

        public double Height
        {
            get { return mTop - mBottom; }
        }

        /// <summary>
        /// For rects built with Top above Bottom, this is the negative of Height.
        /// </summary>
        public double DeviceHeight
        {
            get { return mBottom - mTop; }
        }

        public double Center
        {
            get { return (double)(mLeft + mRight) / 2; }
        }

        public double VCenter
        {
            get { return (double)(mTop + mBottom) / 2; }
        }

        public int contain(PDFRect r)
        {
            return contain(this, r);
        }
        /// <summary>
        /// The checks run in order and the first match wins. Identical edges give SAME_RECT; r1
        /// enclosing r2, shared edges allowed, gives CONTAIN_ANOTHER; the reverse gives
        /// CONTAINED_BY_ANOTHER; a strict overlap gives INTERSECTED. Rects that merely touch give
        /// NO_CONTAINING_RELATIONSHIP.
        /// </summary>
        public static int contain(PDFRect r1, PDFRect r2)
        {
            if (r1.Left == r2.Left && r1.Top == r2.Top && r1.Right == r2.Right && r1.Bottom == r2.Bottom)
                return SAME_RECT;
            else if (r1.Top >= r2.Top && r1.Bottom <= r2.Bottom && r1.Left <= r2.Left && r1.Right >= r2.Right)
                return CONTAIN_ANOTHER;
            else if (r2.Top >= r1.Top && r2.Bottom <= r1.Bottom && r2.Left <= r1.Left && r2.Right >= r1.Right)
                return CONTAINED_BY_ANOTHER;
            else if (r1.Left < r2.Right && r1.Top > r2.Bottom && r1.Right > r2.Left && r1.Bottom < r2.Top)
                return INTERSECTED;

            return NO_CONTAINING_RELATIONSHIP;
        }

        /// <summary>
        /// Returns 1 when r1 strictly covers r2's center point and r1's longer edge is at least
        /// r2's, -1 for the mirror case, and 0 otherwise. Two equal rects give 1, because the first
        /// test already passes.
        /// </summary>
        public static int containWeak(PDFRect r1, PDFRect r2)
        {
            double m1 = Math.Max(r1.Width, r1.Height);
            double m2 = Math.Max(r2.Width, r2.Height);

            if (r1.Left < r2.Center && r1.Right > r2.Center && r1.Top > r2.VCenter && r1.Bottom < r2.VCenter && m1 >= m2)
                return 1;
            if (r2.Left < r1.Center && r2.Right > r1.Center && r2.Top > r1.VCenter && r2.Bottom < r1.VCenter && m2 >= m1)
                return -1;

            return NO_CONTAINING_RELATIONSHIP;
        }

        public double getMaxEdge()
        {
            return Math.Max(Width, Height);
        }

        public double getMinEdge()
        {
            return Math.Min(Width, Height);
        }

        /* 
          * Construct
        */
        public void setRect(double l, double t, double r, double b)
        {
            mLeft = l;
            mTop = t;
            mRight = r;
            mBottom = b;
        }

        /// <summary>
        /// Grows this rect to the bounding box of both, taking the larger Top and the smaller
        /// Bottom.
        /// </summary>
        public void addRect(PDFRect rect)
        {
            double left = Math.Min(mLeft, rect.mLeft);
            double top = Math.Max(mTop, rect.mTop);
            double right = Math.Max(mRight, rect.mRight);
            double bottom = Math.Min(mBottom, rect.mBottom);
            setRect(left, top, right, bottom);
        }

        /// <summary>
        /// Returns null when the rects are apart or only share an edge, because the overlap would
        /// then have zero width or height. Example: (0,10,10,0) and (5,15,20,5) give (5,10,10,5).
        /// </summary>
        public PDFRect intersect(PDFRect rect)
        {
            if (mLeft > rect.mRight || mRight < rect.mLeft || mTop < rect.mBottom || mBottom > rect.mTop)
                return null;

            double left = Math.Max(mLeft, rect.mLeft);
            double top = Math.Min(mTop, rect.mTop);
            double right = Math.Min(mRight, rect.mRight);
            double bottom = Math.Max(mBottom, rect.mBottom);
            if (left >= right || bottom >= top)
                return null;
            return new PDFRect(left, top, right, bottom);
        }

        /*
          * Only make correcting when r is contained by this
        */
        public PDFRect exclude(PDFRect intersected)
        {
            // Each edge of intersected that lies strictly inside this rect's span moves the
            // opposite edge: its Right becomes the new Left, its Left the new Right, its Top the
            // new Bottom and its Bottom the new Top. Edges on or outside this rect's bounds leave
            // the matching edge unchanged, and the result is a new rect.
            double l = mLeft;
            double t = mTop;
            double r = mRight;
            double b = mBottom;
            if (mLeft < intersected.Right && intersected.Right < mRight)
                l = intersected.Right;
            if (mRight > intersected.Left && intersected.Left > mLeft)
                r = intersected.Left;
            if (mBottom < intersected.Top && intersected.Top < mTop)
                b = intersected.Top;
            if (mBottom < intersected.Bottom && intersected.Bottom < mTop)
                t = intersected.Bottom;
            return new PDFRect(l, t, r, b);
        }

        public int relation(PDFRect anOther)
        {
            // 先检查左右上下关系
            bool bLeft = this.mLeft > anOther.mRight;
            bool bRight = this.mRight < anOther.mLeft;
            bool bUp = this.mTop < anOther.mBottom;
            bool bDown = this.mBottom > anOther.mTop;
            bool bLeftEdge = this.mLeft == anOther.mRight;
            bool bRightEdge = this.mRight == anOther.mLeft;
            bool bUpEdge = this.mTop == anOther.mBottom;
            bool bDownEdge = this.mBottom == anOther.mTop;
            // A side is reported when the rects are apart or touching on one axis and not apart on
            // the other; it names the side where anOther lies. Example: this (10,20,15,10),
            // anOther (0,18,5,12): this.Left 10 is greater than anOther.Right 5 and the vertical
            // spans overlap, so the result is LEFT_TO_NEXT. Rects that overlap on both axes find
            // no side in any stage and end as RELATION_UNKNOWN.
            if ((bLeft || bLeftEdge) && !(bUp || bDown))
                return LEFT_TO_NEXT;
            if ((bRight || bRightEdge) && !(bUp || bDown))
                return RIGHT_TO_NEXT;
            if ((bUp || bUpEdge) && !(bLeft || bRight))
                return UP_TO_NEXT;
            if ((bDown || bDownEdge) && !(bLeft || bRight))
                return DOWN_TO_NEXT;

            // 再检查包含关系
            bool b1 = this.mLeft <= anOther.mLeft && this.mRight >= anOther.mRight;
            bool b2 = this.mLeft >= anOther.mLeft && this.mRight <= anOther.mRight;
            bool b3 = this.mTop >= anOther.mTop && this.mBottom <= anOther.mBottom;
            bool b4 = this.mTop <= anOther.mTop && this.mBottom >= anOther.mBottom;
            if (bLeft && (b3 || b4))
                return LEFT_TO_NEXT;
            if (bRight && (b3 || b4))
                return RIGHT_TO_NEXT;
            if (bUp && (b1 || b2))
                return UP_TO_NEXT;
            if (bDown && (b1 || b2))
                return DOWN_TO_NEXT;

            // 再检查垂直关系
            bool b5 = this.mLeft > anOther.Center;
            bool b6 = this.mRight < anOther.Center;
            bool b7 = this.mTop < anOther.VCenter;
            bool b8 = this.mBottom > anOther.VCenter;
            if (bLeft && !(b7 || b8))
                return LEFT_TO_NEXT;
            if (bRight && !(b7 || b8))
                return RIGHT_TO_NEXT;
            if (bUp && !(b5 || b6))
                return UP_TO_NEXT;
            if (bDown && !(b5 || b6))
                return DOWN_TO_NEXT;

            // 确认没关系后，返回无关系
            return RELATION_UNKNOWN;
        }

        public int weakRelation(PDFRect another)
        {
            // Tolerances scale with the smaller of the two longer edges, so a small glyph beside a
            // large one is judged by the small one's size. The tests run in order and the first
            // match wins: near-equal horizontal centers mean the rects are stacked, then
            // near-equal vertical centers mean they sit side by side, then come the encroachment
            // tests.
            double aMaxEdge = this.getMaxEdge();
            double bMaxEdge = another.getMaxEdge();

            double minEdge = Math.Min(aMaxEdge, bMaxEdge);
            double thshd = minEdge * PDFValues.CENTER_THRESHOLD_RATIO;
            double encroach = minEdge * PDFValues.ENCROACH_RATIO;
            // 强关系：中心的纵/横坐标在较小矩形的门限值里
            if (Math.Abs(this.Center - another.Center) < thshd)
            {
                // UP_TO_NEXT means anOther's vertical center is the higher one. Identical rects
                // with a threshold above zero land here with equal VCenter and give DOWN_TO_NEXT.
                if (this.VCenter < another.VCenter)
                    return UP_TO_NEXT;
                return DOWN_TO_NEXT;
            }
            if (Math.Abs(this.VCenter - another.VCenter) < thshd)
            {
                if (this.Center < another.Center)
                    return RIGHT_TO_NEXT;
                return LEFT_TO_NEXT;
            }
            // 有侵入时，根据针锋相对的原则判断关系，例如己左侵右则己为左，己右侵左则己为右
            if (another.Bottom < this.VCenter && this.VCenter < another.Top || this.Bottom < another.VCenter && another.VCenter < this.Top)
            {
                // Reached when one rect's vertical center lies inside the other's vertical span.
                // anOther counts as lying to the right when its left edge overlaps this rect by
                // less than the encroach distance.
                if (this.Right - minEdge * PDFValues.ENCROACH_RATIO < another.Left)
                    return RIGHT_TO_NEXT;
                if (this.Left + minEdge * PDFValues.ENCROACH_RATIO > another.Right)
                    return LEFT_TO_NEXT;
            }
            if (another.Left < this.Center && this.Center < another.Right || this.Left < another.Center && another.Center < this.Right)
            {
                // The same test on the vertical axis, reached when one rect's horizontal center
                // lies inside the other's horizontal span; UP_TO_NEXT when anOther's bottom is
                // above this.Top minus encroach.
                if (this.Top - encroach < another.Bottom)
                    return UP_TO_NEXT;
                if (this.Bottom + encroach > another.Top)
                    return DOWN_TO_NEXT;
            }
            return RELATION_UNKNOWN;
        }

        /// <summary>
        /// gap is the size the tolerance scales from: with gap 20, the centers must differ by less
        /// than 20 times CENTER_THRESHOLD_RATIO.
        /// </summary>
        public static bool inCenterThreshold(double c1, double c2, double gap)
        {
            return Math.Abs(c1 - c2) < gap * PDFValues.CENTER_THRESHOLD_RATIO;
        }

        /// <summary>
        /// True only when each size exceeds the other times SIZE_CAPABLE_RATIO. For sizes 10 and
        /// 15, both tests pass whenever the ratio is below 2/3, since 15 times it must stay under
        /// 10.
        /// </summary>
        public static bool inSizeThreashold(double s1, double s2)
        {
            if (s1 * PDFValues.SIZE_CAPABLE_RATIO < s2 && s2 * PDFValues.SIZE_CAPABLE_RATIO < s1)
                return true;
            return false;
        }

        /// <summary>
        /// Only the chosen edge of the two rects is compared, within sizeChar times
        /// GAP_CAPABLE_RATIO; an edge value outside the four cases gives false.
        /// </summary>
        public bool inEdgeThreshold(PDFRect r, double sizeChar, WhichEdge e)
        {
            switch (e)
            {
                case WhichEdge.LEFT:
                    return Math.Abs(this.mLeft - r.Left) < sizeChar * PDFValues.GAP_CAPABLE_RATIO;
                case WhichEdge.TOP:
                    return Math.Abs(this.mTop - r.Top) < sizeChar * PDFValues.GAP_CAPABLE_RATIO;
                case WhichEdge.RIGHT:
                    return Math.Abs(this.mRight - r.Right) < sizeChar * PDFValues.GAP_CAPABLE_RATIO;
                case WhichEdge.BOTTOM:
                    return Math.Abs(this.mBottom - r.Bottom) < sizeChar * PDFValues.GAP_CAPABLE_RATIO;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the overlap area is smaller than RECTS_ARE_PILED times the area of
        /// either rect. It returns false when the rects do not overlap or only touch, since
        /// intersect then returns null.
        /// </summary>
        public static bool piling(PDFRect r1, PDFRect r2)
        {
            PDFRect rx = r1.intersect(r2);
            if (rx != null)
            {
                double sx = rx.Width * rx.Height;
                if (r1.Width * r1.Height * PDFValues.RECTS_ARE_PILED > sx)
                    return true;
                if (r2.Width * r2.Height * PDFValues.RECTS_ARE_PILED > sx)
                    return true;
            }
            return false;
        }
    }

    public class PDFCharacterInfo : PDFRect, IPDFCharLevelInfo
    {
        private int mSegNo = -1;        // 用于标记该字符的断段号
        private char mUnicode;          // 用于记录该字符的Unicode值
        private short mDirection;       // 用于记录该字符的行方向
        private bool mHead;             // 是否段首
        private bool mRotate;           // 是否旋转

        // RTF
        private double mAngle;
        /// <summary>
        /// Set only when the code is an ASCII space or an ideographic space, to the box's starting
        /// corner; for other characters both stay 0.
        /// </summary>
        private double mOrgLeft;
        private double mOrgTop;

        /// <summary>
        /// Set only by the constructor that takes an index; the other two constructors leave Index
        /// null.
        /// </summary>
        private PDFCharacterIndex mIndex;

        public char Code
        {
            get { return mUnicode; }
        }

        public short Direction
        {
            get { return mDirection; }
            set { mDirection = value; }
        }

        public bool Head
        {
            get { return mHead; }
            set { mHead = value; }
        }

        public int SegmentNo
        {
            get { return mSegNo; }
            set { mSegNo = value; }
        }

        public double OrgLeft { get { return mOrgLeft; } }
        public double OrgTop { get { return mOrgTop; } }
        public bool Rotate { get { return mRotate; } }
        public double Angle { get { return mAngle; } }

        public PDFCharacterIndex Index { get { return mIndex; } }

        public PDFCharacterInfo(long index, int oind, char unicode, short direction, int segment, double left, double top, double right, double bottom)
            : base(left, top, right, bottom)
        {
            mUnicode = unicode;
            mDirection = direction;
            mSegNo = segment;

            mIndex = new PDFCharacterIndex(index);

            // RTF
            if (mUnicode == ' ' || mUnicode == '　')
            {
                mOrgLeft = left;
                mOrgTop = top;
            }

        }

        // RTF
        public PDFCharacterInfo(char unicode, short direction, int segment, double left, double top, double right, double bottom, bool bRotate, double angle)
            : base(left, top, right, bottom)
        {
            mUnicode = unicode;
            mDirection = direction;
            mSegNo = segment;

            mRotate = bRotate;
            mAngle = angle;

            if (isSpace())
            {
                mOrgLeft = left;
                mOrgTop = top;
            }
        }

        /// <summary>
        /// Copies the edges, code, direction, segment number and rotation. Head is not copied and
        /// stays false, and Index stays null.
        /// </summary>
        public PDFCharacterInfo(PDFCharacterInfo src)
            : base(src.Left, src.Top, src.Right, src.Bottom)
        {
            mUnicode = src.Code;
            mDirection = src.Direction;
            mSegNo = src.SegmentNo;

            mRotate = src.Rotate;
            mAngle = src.Angle;

            if (isSpace())
            {
                mOrgLeft = src.Left;
                mOrgTop = src.Top;
            }
        }

        /*
          * Yep, it is ”space“, a kind of blank
        */
        public bool isSpace()
        {
            // Matches the ASCII space and the ideographic space (U+3000) only; tabs and other
            // blanks are not counted.
            return (mUnicode == ' ' || mUnicode == '　');
        }

        /// <summary>
        /// One character is its own character level.
        /// </summary>
        public double getCharLevelMaxEdge()
        {
            return getMaxEdge();
        }
    }
}
