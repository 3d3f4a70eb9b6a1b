namespace GarbeLia.Core.Ebook.Engine.PDF
{
    class PDFValues
    {
        public PDFValues()
        {
        }

        /// <summary>
        /// Public static fields that are not readonly, so any assignment changes the ratio for
        /// every caller. RECTS_ARE_PILED is one third.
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
        public static double RECTS_ARE_PILED = 1.0 / 3.0;
    }
}
