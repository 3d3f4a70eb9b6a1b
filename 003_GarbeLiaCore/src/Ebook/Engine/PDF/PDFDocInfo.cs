namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// 文書情報。開いている文書ごとに一つ。
    /// </summary>
    public class PDFDocInfo
    {
        private static PDFDocInfo sInstance;

        // Nothing records a vertical layout yet, so a document counts as horizontal.
        private bool mHorizontalLayout = true;

        public static PDFDocInfo getInstance()
        {
            return sInstance ?? (sInstance = new PDFDocInfo());
        }

        public static void clearInstance()
        {
            sInstance = null;
        }

        public bool isHorizontalLayout()
        {
            return mHorizontalLayout;
        }
    }
}
