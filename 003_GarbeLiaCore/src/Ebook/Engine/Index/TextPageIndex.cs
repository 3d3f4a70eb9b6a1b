/*
 * Text page position that pairs a zero-based page number with a SimpleCharacterIndex and
 * serializes them joined by an underscore; ordering looks only at the page number.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.Index
{
    public class TextPageIndex : IPageIndex
    {
        public TextPageIndex()
        {

        }

        public TextPageIndex(int pageIndex, SimpleCharacterIndex index)
        {
            this.PageIndex = pageIndex;
            this.Index = index;
        }

        public string DisplayText
        {
            get
            {
                return (PageIndex + 1).ToString();
            }
        }

        public int PageIndex { get; set; }

        public SimpleCharacterIndex Index { get; set; }


        public string Serialize()
        {
            // Index must be set; page 2 with offset 150 gives "2_150".
            return this.PageIndex.ToString() + "_" + Index.Serialize();
        }

        public void Deserialize(string serializedData)
        {
            string[] arrStrParam = serializedData.Split('_');
            // Anything other than exactly one underscore is rejected, for example "2" or "2_1_3".
            if (arrStrParam.Length != 2)
            {
                throw new GarbeLia.Core.Ebook.InvalidFormatException();
            }
            int index;
            // An unparsable page part keeps the old PageIndex, while an unparsable offset part
            // throws from SimpleCharacterIndex.Deserialize.
            if (int.TryParse(arrStrParam[0], out index))
            {
                this.PageIndex = index;
            }
            SimpleCharacterIndex i = new SimpleCharacterIndex();
            i.Deserialize(arrStrParam[1]);
            this.Index = i;
        }

        public int CompareTo(IPageIndex other)
        {
            if (other == null) return 1;
            TextPageIndex o = (TextPageIndex)other;
            return (this.PageIndex - o.PageIndex);
        }
    }
}
