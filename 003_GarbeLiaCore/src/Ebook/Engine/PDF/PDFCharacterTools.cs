/*
 * Static checks used when sorting out extracted PDF characters. One check classifies a
 * neighbouring pair by rotation: 0 means leave as is, 1 means the rotated characters overlap, and
 * 2 means the rotation changes between them. The other checks flag control and space code points.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    public class PDFCharacterTools
    {
        /// <summary>
        /// 回転と向き指定なしの文字を避ける色
        /// </summary>
        /// <param name="prev"></param>
        /// <param name="ci"></param>
        /// <returns></returns>
        public static int filterRotation(PDFCharacterInfo prev, PDFCharacterInfo ci)
        {
            // Exactly one of the pair is rotated. If that rotated character is an opening mark or
            // an ending/connective mark per PDFSpecialCharacters, the pair scores 0, otherwise 2.
            if (ci.Rotate && !prev.Rotate)
            {
                if (PDFSpecialCharacters.isOpeningMark(ci) || PDFSpecialCharacters.isEndingOrConnectiveMark(ci))
                {
                    return 0;
                }
                else
                {
                    return 2;
                }
            }
            if (prev.Rotate && !ci.Rotate)
            {
                if (PDFSpecialCharacters.isOpeningMark(prev) || PDFSpecialCharacters.isEndingOrConnectiveMark(prev))
                {
                    return 0;
                }
                else
                {
                    return 2;
                }
            }
            if (prev.Rotate && ci.Rotate)
            {
                // Both are rotated. The threshold is the larger maximum edge times √2. Edges 10
                // and 12 give 16.97, so centres 10 apart (100 < 288) score 1.
                double max = Math.Max(prev.getMaxEdge(), ci.getMaxEdge()) * 1.41421356;
                double cx = prev.Center - ci.Center;
                double cy = prev.VCenter - ci.VCenter;
                
                if ((cx * cx + cy * cy) < max * max)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// コントロール文字
        /// 20以下
        /// </summary>
        /// <param name="unicode"></param>
        /// <returns></returns>
        public static bool filterControl(Char unicode)
        {
            // True for U+0000–U+001F; a char is never negative, so the lower bound always holds.
            return (0x20 > unicode) && (0 <= unicode);
        }
        /// <summary>
        /// 半角 or 全角空白
        /// </summary>
        /// <param name="unicode"></param>
        /// <returns></returns>
        public static bool filterSpace(Char unicode)
        {
            // Accepts only the ASCII space and U+3000 (ideographic space), not tabs or other
            // Unicode spaces.
            return (0x20 == unicode) || (0x3000 == unicode);
        }
    }
}
