/*
 * Pairs a PDFGroup of element numbers with a From/End range. Both bounds are −1 until set, and the
 * group has serial −1. Count reports the size of the contained group.
 */
namespace GarbeLia.Core.Ebook.Engine.PDF
{
    /// <summary>
    /// PDFパラグループクラス
    /// </summary>
    public class PDFPrgGroup
    {
        //Fields --------------------------------------------------
        private int mFrom = -1;
        /// <summary>
        /// −1 means the bound has not been set.
        /// </summary>
        private int mEnd = -1;

        /// <summary>
        /// Created with serial −1 and exposed directly, so callers add elements through Group.
        /// </summary>
        private PDFGroup mGroup = new PDFGroup(-1);

        //Properties ----------------------------------------------
        /// <summary>
        /// 要素数
        /// </summary>
        public int Count
        {
            get { return mGroup.Count; }
        }
        /// <summary>
        /// グループを取得する
        /// </summary>
        public PDFGroup Group
        {
            get { return mGroup; }
        }
        /// <summary>
        /// パラグループ定義の始め
        /// </summary>
        public int From
        {
            get { return mFrom; }
            set { mFrom = value; }
        }
        /// <summary>
        /// パラグループ定義の終わり
        /// </summary>
        public int End
        {
            get { return mEnd; }
            set { mEnd = value; }
        }

        //Function ------------------------------------------------
        public PDFPrgGroup()
        {
        }

    }
}
