/*
 * Marks a position in a book as a single character offset, serialized as decimal text and ordered
 * by offset.
 */
using System;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
    public class XMDFCharacterIndex : GarbeLia.Core.Ebook.Engine.ICharacterIndex
    {
        public XMDFCharacterIndex()
        {
        }

        public XMDFCharacterIndex(long charIndex)
        {
            this.CharIndex = charIndex;
        }
     
        public long CharIndex { get; set; }

        public int Version
        {
            get { return 1; }
            set { }
        }

        public string Serialize()
        {
            return this.CharIndex.ToString();
        }

        public void Deserialize(string serializedData)
        {
            this.Deserialize(serializedData, this.Version);
        }

        /// <summary>
        /// Text that does not parse as a long leaves CharIndex unchanged; for example "abc" keeps
        /// the old value.
        /// </summary>
        public void Deserialize(string serializedData, int version)
        {
            long val;
            if (long.TryParse(serializedData, out val))
            {
                this.CharIndex = val;
            }
        }

        public bool Upgrade()
        {
            return false;
        }
        #region ICharacterIndex メンバ


        /// <summary>
        /// A null argument sorts before this index, and an argument of any other type throws
        /// InvalidCastException at the cast. Offsets 5 and 9 give -1, 9 and 5 give 1, and equal
        /// offsets give 0.
        /// </summary>
        public int CompareTo(GarbeLia.Core.Ebook.Engine.ICharacterIndex other)
        {
            if (other == null) return 1;
            XMDFCharacterIndex loo = (XMDFCharacterIndex)other;
            long sav = this.CharIndex - loo.CharIndex;
            if (sav == 0) return 0;
            else if (sav <= 0) return -1;
            else return 1;
        }

        #endregion
    }
}
