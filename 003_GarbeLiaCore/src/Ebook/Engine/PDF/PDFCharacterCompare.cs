/*
 * Comparers for sorting character infos: one orders along the line by horizontal position, the
 * other top to bottom, with the larger Top first.
 */
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    // A comparer to sort PDF character infos and make a correct order.
    public class PDFCharacterHorComparer : IComparer<PDFCharacterInfo>
    {
        private FlowDirection mDirection;

        public PDFCharacterHorComparer(FlowDirection direction)
        {
            mDirection = direction;
        }

        public int Compare(PDFCharacterInfo x, PDFCharacterInfo y)
        {
            // A null sorts before any non-null entry, and two nulls compare equal.
            if (x == null)
            {
                if (y != null)
                    return -1;
            }
            else if (y == null)
                return 1;
            else
            {
                // Normal flow compares right edges ascending and any other flow compares left
                // edges ascending; equal edges fall through to 0.
                if (mDirection == FlowDirection.Normal)
                {
                    if (x.Right < y.Right)
                        return -1;
                    if (x.Right > y.Right)
                        return 1;
                }
                else
                {
                    if (x.Left < y.Left)
                        return -1;
                    if (x.Left > y.Left)
                        return 1;
                }
            }
            return 0;
        }
    }

    public class PDFCharacterVerComparer : IComparer<PDFCharacterInfo>
    {
        public int Compare(PDFCharacterInfo x, PDFCharacterInfo y)
        {
            // Unlike the horizontal comparer, a null sorts after any non-null entry here.
            if (x == null)
            {
                if (y != null)
                    return 1;
            }
            else if (y == null)
                return -1;
            else
            {
                // Larger Top comes first, so Top 700 sorts before Top 650.
                if (x.Top < y.Top)
                    return 1;
                if (x.Top > y.Top)
                    return -1;
            }
            return 0;
        }
    }
}
