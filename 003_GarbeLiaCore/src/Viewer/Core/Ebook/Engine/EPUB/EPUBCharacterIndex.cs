/*
 * Holds a character position in an EPUB book as a long plus a format version. It saves the
 * position as the bare number and orders positions numerically. Deserialize leaves the object
 * unchanged when the text is not a long. Upgrade moves a position saved under an older version
 * onto the current one by shifting it.
 */
using System;
using GarbeLia.Core.Ebook.Engine;

namespace GarbeLia.Core.Viewer.Core.Ebook.Engine.EPUB
{
    internal class EPUBCharacterIndex : ICharacterIndex, IComparable<ICharacterIndex>
    {
        private const int DefaultVersion = 2;

        public EPUBCharacterIndex()
        {
        }

        public EPUBCharacterIndex(long characterIndex)
        {
            this.Index = characterIndex;
        }

        public EPUBCharacterIndex(long characterIndex, int version)
        {
            this.Index   = characterIndex;
            this.Version = version;
        }

        /// <summary>
        /// New instances take the current version unless the two-argument constructor overrides it.
        /// </summary>
        private int _version = DefaultVersion;

        public long Index { get; set; }

        public int Version
        {
            get { return this._version; }
            set { this._version = value; }
        }

        /// <summary>
        /// Only the index is written, so the caller must supply the version separately when
        /// deserializing.
        /// </summary>
        public string Serialize()
        {
            return this.Index.ToString();
        }

        public void Deserialize(string serializedData)
        {
            this.Deserialize(serializedData, this.Version);
        }

        public void Deserialize(string serializedData, int version)
        {
            long index;
            if (!long.TryParse(serializedData, out index))
                return;
            this.Index = index;
            this._version = version;
        }

        /// <summary>
        /// Example: index 10 at version 1 becomes 266 at version 2 and the call returns true. A
        /// second call returns false because the version is already current.
        /// </summary>
        public bool Upgrade()
        {
            if (this.Version >= DefaultVersion)
                return false;
            this.Index += 256;
            this.Version = DefaultVersion;
            return true;
        }

        public int CompareTo(ICharacterIndex other)
        {
            if (other == null)
                return 1;
            // Only the index values are compared and the version is ignored. Any other
            // ICharacterIndex implementation throws InvalidCastException here.
            EPUBCharacterIndex chidx = (EPUBCharacterIndex)other;
            if (this.Index == chidx.Index)
                return 0;
            else if (this.Index < chidx.Index)
                return -1;
            return 1;
        }
    }
}
