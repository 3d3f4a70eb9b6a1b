/*
 * Gathers the PDF layout code's numeric ratios and its direction, column, relation and containment
 * codes in one place. Most codes are taken straight from PDFRect or PDFSentence, so both names
 * always compare equal. HanteiShisetsu gives the PDFRect relation results direction names.
 */
namespace GarbeLia.Core.Ebook.Engine.PDF
{
    class PDFValues
    {
        public PDFValues()
        {
        }

        /// <summary>
        /// These ratios are public static fields rather than constants, so an assignment anywhere
        /// changes them for every later reader in the process.
        /// </summary>
        public static double SIZE_CAPABLE_RATIO = 0.769;
        public static double SIZE_HALFSIZE_MULTIPLIER = 1.09;
        public static double SIZE_RUBY_MULTIPLIER = 1.92;
        public static double RATIO_NOT_COMBINE = 1.85;
        public static double SIZE_FULL_VS_SMALL_KANA = 1.3;

        public static double GAP_CAPABLE_RATIO = 0.168;

        public static double PARAGRAPH_EDGE_CAPABLE_RATIO = 0.261;
        public static double ENCROACH_RATIO = 0.25;
        public static double CENTER_THRESHOLD_RATIO = 0.34;
        /// <summary>
        /// Evaluated as floating-point division, about 0.333; the integer expression 1 / 3 would
        /// give 0.
        /// </summary>
        public static double RECTS_ARE_PILED = 1.0 / 3.0;

        // 文字と文章の方向 (PDFRect.HORIZONTAL / VERTICAL と同じ値)
        public const short DIRECTION_LINEATED = PDFRect.HORIZONTAL;
        public const short DIRECTION_VERTICAL = PDFRect.VERTICAL;

        // 段落の方向
        public const short H_DIRECTION_NONE = 0;
        public const short H_DIRECTION_ROW = DIRECTION_LINEATED;
        public const short H_DIRECTION_COLUMN = DIRECTION_VERTICAL;

        // 段組情報: 0 は単段、1 以上は段組の C 番目、SP_MN はルビなど脇に添う文章 (PDFCSegManager がルビに付ける段番号と同じ)
        public const int H_COLUMN_0 = 0;
        public const int H_COLUMN_SP_MN = PDFSentence.RUBY_COLUMN_NO;

        // relation() で関係の定まらない場合
        public const int OTHER_SAMELINE = PDFRect.RELATION_UNKNOWN;

        // PDFRect.contain() の結果
        public const int CONTAIN_NONE = PDFRect.NO_CONTAINING_RELATIONSHIP;
        public const int CONTAIN_ON = PDFRect.SAME_RECT;
        public const int CONTAIN_SECOND = PDFRect.CONTAIN_ANOTHER;
        public const int CONTAIN_FIRST = PDFRect.CONTAINED_BY_ANOTHER;
        public const int CONTAIN_INCLUDE = PDFRect.INTERSECTED;

        // 段落の端の揃いを数える基準: 先頭文章相対 / 最後尾文章相対
        public const int CRITERION_PARAGRAPH_FIRST = 0;
        /// <summary>
        /// Plain 0 and 1 not tied to PDFRect, so they are meaningful only when compared with each
        /// other.
        /// </summary>
        public const int CRITERION_PARAGRAPH_LAST = 1;
    }

    /// <summary>
    /// 判定の方向。relation() の結果と同じ値。
    /// </summary>
    static class HanteiShisetsu
    {
        /// <summary>
        /// Same value as PDFValues.OTHER_SAMELINE, because both take PDFRect.RELATION_UNKNOWN.
        /// </summary>
        public const int DIRECTION_CLOSE_XY = PDFRect.RELATION_UNKNOWN;
        public const int DIRECTION_LEFT = PDFRect.LEFT_TO_NEXT;
        public const int DIRECTION_RIGHT = PDFRect.RIGHT_TO_NEXT;
        public const int DIRECTION_UP = PDFRect.UP_TO_NEXT;
        public const int DIRECTION_DOWN = PDFRect.DOWN_TO_NEXT;
    }
}
