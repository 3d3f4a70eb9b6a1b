/*
 * Packs a PDF position into one 64-bit value and converts it to and from text. Bits 48–63 hold the
 * page index and bits 32–47 hold the character index. Version 1 stores only a page number in the
 * low 16 bits of its serialized form. Version 2 uses the packed value as it stands. Every getter
 * and setter reads or rewrites its 16-bit field in mIndex, and comparison and serialization go
 * through those fields.
 */
using GarbeLia.Core.Ebook;
using System;

namespace GarbeLia.Core.Ebook.Engine.PDF
{
    public class PDFCharacterIndex : IPageIndex, IComparable<IPageIndex>, ICharacterIndex, IComparable<ICharacterIndex>
    {
        /// <summary>
        /// Version given to new instances, and the version that Deserialize always leaves behind.
        /// </summary>
        private const int DEFAULT_VERSION = 1;
        /// <summary>
        /// Packed value: page in bits 48–63, character in bits 32–47, low 32 bits unused by the
        /// accessors here.
        /// </summary>
        private long mIndex = 0L;
        private int mVersion = DEFAULT_VERSION;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <example>インスタンスを生成
        /// <code>PDFCharacterIndex characterIndex = new PDFCharacterIndex();</code></example>
        public PDFCharacterIndex()
        {
        }
        /// <summary>
        /// ページインデックスと文字インデックスを指定して初期化。
        /// V1に対応。
        /// 
        /// 各インデックスの最大は65535。
        /// </summary>
        /// <param name="pindex">ページインデックス</param>
        /// <param name="cindex">文字インデックス</param>
        /// <example>
        /// 指定したページの文字インデックスを生成
        /// <code>PDFCharacterIndex characterIndex = new PDFCharacterIndex(1, 1);</code>
        /// </example>
        public PDFCharacterIndex(int pindex, int cindex)
        {
            // The character index is masked to 16 bits before shifting. For example, (1, 1) gives
            // 0x0001000100000000, which reads back as page 1, character 1.
            mIndex = ((long)pindex << 48) + ((long)(cindex & 0xffff) << 32);
        }
        /// <summary>
        /// 文字インデックスを指定してインデックスインスタンスを生成。
        /// V1に対応。
        /// ページインデックスの値はそのままで、文字インデックスの値を置き換える。
        /// </summary>
        /// <param name="page">文字インデックスインスタンス</param>
        /// <param name="cindex">文字インデックス</param>
        public PDFCharacterIndex(PDFCharacterIndex page, int cindex)
        {
            // Keeps only the top 16 page bits of the source and clears everything else, including
            // its low 32 bits, before adding the new character field.
            mIndex = (page.mIndex & unchecked((long)0xffff000000000000UL)) + ((long)cindex << 32);
        }

        public PDFCharacterIndex(long index)
        {
            mIndex = index;
            // Any bit above the low 16 marks the value as version 2. A value of 0–65535 stays
            // version 1 but is stored unshifted, so its page and character fields read 0.
            if ((index & ~0xffffL) != 0L)
            {
                //V2
                mVersion = 2;
            }
        }
        
        /// <summary>
        /// ページインデックス
        /// </summary>
        public int PageIndex
        {
            get { return getPageIndex(); }
            set { setPageIndex(value); }
        }
        /// <summary>
        /// 文字インデックス
        /// </summary>
        public int CharacterIndex
        {
            get { return getCharIndex(); }
            set { setCharIndex(value); }
        }

        public int Version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }

        public long RawIndex
        {
            get { return mIndex; }
        }

        public PDFCharacterIndex clone()
        {
            // Copies both the packed value and the version, so the clone compares and serializes
            // like the original.
            return new PDFCharacterIndex() { mIndex = this.mIndex, mVersion = this.mVersion };
        }
        public void incCharIndex()
        {
            // Stepping through characters is not supported for PDF indexes; both step methods
            // always throw.
            throw new InvalidOperationException();
        }
        public void decCharIndex()
        {
            throw new InvalidOperationException();
        }
        /// <summary>
        /// シリアライズする
        /// </summary>
        /// <returns>シリアライズされたデータ</returns>
        String IPageIndex.Serialize()
        {
            // Both interfaces share one text form, so page and character indexes round-trip the
            // same way.
            return ((ICharacterIndex)this).Serialize();
        }
        /// <summary>
        /// シリアライズされたデータから現在のインデックスの値を設定する。
        /// </summary>
        /// <param name="serializedData"></param>
        void IPageIndex.Deserialize(String serializedData)
        {
            ((ICharacterIndex)this).Deserialize(serializedData);
        }

        /// <summary>
        /// シリアライズする。
        /// V1として保存されていて、文字インデックスが0の場合のみ有効
        /// </summary>
        /// <returns>シリアライズされたデータ</returns>
        String ICharacterIndex.Serialize()
        {
            // Writes only the decimal page number, so the character field is lost. "12"
            // deserializes back to page 12, character 0.
            return PageIndex.ToString();
        }
        /// <summary>
        /// デフォルトの解釈バージョンでデシリアライズする。
        /// V1に対応。
        /// 
        /// </summary>
        /// <param name="serializedData">シリアライズされたデータ</param>
        void ICharacterIndex.Deserialize(string serializedData)
        {
            ((ICharacterIndex)this).Deserialize(serializedData, Version);
        }

        void ICharacterIndex.Deserialize(string serializedData, int version)
        {
            long v;
            // Non-numeric text throws InvalidFormatException before any field changes.
            if (!long.TryParse(serializedData, out v))
            {
                throw new InvalidFormatException();
            }
            // The version is reset to 1 whichever branch below runs; the version argument does not
            // affect parsing.
            mVersion = DEFAULT_VERSION;
            // "12" fits in 16 bits and becomes 12 << 48 (page 12). A larger number is taken as an
            // already packed value.
            if ((v & ~0xffffL) != 0L)
            {
                //V2
                mIndex = v;
            }
            else
            {
                //V1
                mIndex = v << 48;
            }
        }

        int IComparable<IPageIndex>.CompareTo(IPageIndex other)
        {
            if (other == null)
            {
                return 1;
            }
            // Casts without a type check, so another IPageIndex implementation causes an
            // InvalidCastException. The result is the page difference only.
            PDFCharacterIndex pdfIndex = (PDFCharacterIndex)other;
            return this.PageIndex - pdfIndex.PageIndex;
        }

        public bool Upgrade()
        {
            // Always reports that no upgrade happened.
            return false;
        }

        int IComparable<ICharacterIndex>.CompareTo(ICharacterIndex other)
        {
            if (other == null)
            {
                return 1;
            }
            PDFCharacterIndex pdfIndex = (PDFCharacterIndex)other;
            if (this.mVersion == 2 && pdfIndex.mVersion == 2)
            {
                // When both sides are version 2, the whole packed values are compared by their
                // difference shifted down 32 bits. This orders by page and then by character.
                // Otherwise only pages are compared.
                return (int)((this.mIndex - pdfIndex.mIndex) >> 32);
            }
            return this.PageIndex - pdfIndex.PageIndex;
        }


        private int getPageIndex()
        {
            // Shift and mask isolate the 16-bit fields; the same layout is used by the
            // constructors and setters.
            return (int)((mIndex >> 48) & 0xffff);
        }
        private int getCharIndex()
        {
            return (int)((mIndex >> 32) & 0xffff);
        }

        private void setPageIndex(int index)
        {
            // Clears the top 16 bits and adds the new page; the character and low bits are kept.
            mIndex = (mIndex & 0x0000ffffffffffffL) + ((long)index << 48);
        }
        private void setCharIndex(int index)
        {
            // Clears bits 32–47 only, so the page and low 32 bits survive the change.
            mIndex = (mIndex & unchecked((long)0xffff0000ffffffffUL)) + ((long)index << 32);
        }
    }
}
