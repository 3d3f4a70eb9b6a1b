/*
 * Wraps a stream in a BinaryReader behind C-style file calls that return integer status codes,
 * with 0 for success. open only rewinds to the start and close does nothing, so the stream's
 * lifetime is tied to Dispose.
 */
using System;
using System.IO;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
    /// <summary>
    /// Binaryファイルを容易扱うためのクラスです。
    /// </summary>
    class BinaryFileReader : IDisposable
    {
        BinaryReader _reader;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BinaryFileReader(Stream stream)
        {
            _reader = new BinaryReader(stream);
        }
        ~BinaryFileReader()
        {
        }

        /// <summary>
        /// ファイルを開きます。
        /// </summary>
        /// <param name="filepath">開くファイル名です。</param>
        /// <returns>「0」は開くのに成功した場合、「0以外」は開くのに失敗した場合。</returns>
        public int open(byte[] filepath)  
		{
			// Opening rewinds to offset 0, so reads start at the beginning of the stream.
			this.seek(0, 0);

			return	0;
        }
        /// <summary>
        /// ファイルを閉じます。
        /// </summary>
        /// <returns>「0」は閉じるのに成功した場合、「0以外」は閉じるのに失敗した場合。</returns>
		public int close() { return 0; }
        /// <summary>
        /// ファイルからデータを読み出します。
        /// </summary>
        /// <param name="dest">読んだデータのDESTINATIONです。</param>
        /// <param name="length">ファイルから読み出す最大の長さです。</param>
        /// <returns>ファイルから読んだバイト数を戻します。もし、「-1」は失敗した場合です。</returns>
        public int read(byte[] dest, int length)
        {

            // Returns the count that BinaryReader.Read reports, which can be less than length near
            // the end of the stream and 0 at its end.
            return _reader.Read(dest, 0, length);
        }
        /// <summary>
        /// ファイルポインタを動かします。
        /// </summary>
        /// <param name="offset">オフセット。</param>
        /// <param name="start_pos">読み出す基点を示します。\n</param>
        /// <returns>動かすのに成功したら「0」戻し。失敗した場合「-1」戻し</returns>
        public int seek(int offset, int start_pos)
        {
			// Origin 1 moves relative to the current position, and any other origin is treated as
			// absolute; from position 10, seek(4, 1) lands on 14 while seek(4, 0) lands on 4.
			if( start_pos == 1 )
			{
				this._reader.BaseStream.Position += offset;
			}
			else
			{
				this._reader.BaseStream.Position = offset;
			}
			return	0;
        }
        /// <summary>
        /// ファイルポインタを取得します。
        /// </summary>
        /// <returns>現在そのファイルポインタを戻します。</returns>
		public int tell() { return (int)(this._reader.BaseStream.Position); }

        #region IDisposable メンバ

        public void Dispose()
        {
            // Disposing the BinaryReader also disposes the stream passed to the constructor.
            if (_reader != null)
            {
                _reader.Dispose();
            }
        }

        #endregion
    }
}
