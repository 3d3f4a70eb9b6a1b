/*
 * Keeps computed page indexes for a book in an XML file next to it. setConfig must be called
 * first: it derives the cache path, records the current display settings and reports whether
 * anything changed. Save serializes the instance's public members, which are the page index array
 * and the character count. Load reads the file back and returns the page indexes only when the
 * saved character count is non-negative and CompareConfig accepts the loaded object, or on the
 * first Load call.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using GarbeLia.Core.Ebook.Engine.Index;

namespace GarbeLia.Core.Ebook.Engine.XMDF
{
    // 実ページインデックス(シリアライズ可能なクラス)
    public class XMDFCache
    {
        // 保存先ファイル名
        private string _cachePath;
		/// <summary>
		/// True until the first Load call, and that one call accepts a cached file whatever its
		/// settings.
		/// </summary>
		private	bool _isFirst = true;
		/// <summary>
		/// -1 means unknown, and Load rejects a cache that still holds a negative value.
		/// </summary>
		private	int _totalCharacters = -1;

        // ページ情報
        public PageIndex[] _pageIndex;

		// 文字数 (XmlSerializer は public なメンバーだけを書くので、これで _totalCharacters を保存する)
		public int TotalCharacters { get { return _totalCharacters; } set { _totalCharacters = value; } }

        // パラメータ
        private double _width;          // 画像の幅
        private double _height;         // 画像の高さ
        private double _fontScale;      // 拡大率 (100 - 30[%])

		// 縦書き表示設定  0:右揃え 1:行間揃え 2:左揃え
		private	int	_bind;
		// 縦書きの行頭字下げ
		private	int	_margine;
		// 行中の文字間ピッチ
		private	int	_linePitch;

        /// <summary>
        /// Returns false when the path and all six settings equal the previous call, and true after
        /// storing new ones; the first call always returns true because _cachePath starts null.
        /// </summary>
        public bool setConfig( string cachePath, double width, double height, double fontScale, int bind, int margine, int linePitch)
        {
			// A trailing ".zbf" is dropped, so "book.zbf" becomes "book" and the cache path becomes
			// "book.cah", while "herb.zbf" keeps its name.
            string cachepath = (cachePath.EndsWith(".zbf") ? cachePath.Substring(0, cachePath.Length - 4) : cachePath) + ".cah";
			if (cachepath.CompareTo(_cachePath) == 0 && _width == width && _height == height && _fontScale == fontScale && _bind == bind && _margine == margine && _linePitch == linePitch)
			{
				// 前回と表示設定が等しい
				return false;
            }

            _cachePath = cachepath;
            _width = width;
            _height = height;
            _fontScale = fontScale;
			_bind = bind;
			_margine = margine;
			_linePitch = linePitch;
            return true;
        }

        public void Save(System.Collections.Generic.List<PageIndex> pageIndexs, int totalCharacters)
        {
            // The fields are set before serializing because XmlSerializer writes this same
            // instance.
            _pageIndex = pageIndexs.ToArray();
			_totalCharacters = totalCharacters;
            // FileMode.Create overwrites any earlier cache at the same path.
            using (FileStream stream = new FileStream(_cachePath, FileMode.Create))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(XMDFCache));
                serializer.Serialize(stream, this);
            }
        }

        public PageIndex[] Load()
        {
			// The flag is captured and cleared before reading, so even a failed first read uses up
			// the first-call allowance.
			bool isFirst = _isFirst;
            XMDFCache cache = null;
			_isFirst = false; 
            try
            {
                using (FileStream stream = new FileStream(_cachePath, FileMode.Open))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(XMDFCache));
                    cache = (XMDFCache)serializer.Deserialize(stream);
                }
			}
			catch (IOException  ) { return null; }
			catch (InvalidOperationException ) { return null; }
			if (cache._totalCharacters < 0)
				return null;	// 文字数が取得できていないキャッシュは読み込まない
			if( CompareConfig( cache ) || isFirst ){	// ファーストはまずキャッシュを保存したので、問題なしとする
				return cache._pageIndex;
			}
            return null;
        }

        // キャッシュがコンフィグと一致するか確認
        private bool CompareConfig(XMDFCache cmp)
        {
            // The doubles are compared exactly, so 1.0 and 0.9999 count as different settings.
            if ( _height == cmp._height && _width == cmp._width && _fontScale == cmp._fontScale && _bind == cmp._bind && _margine == cmp._margine && _linePitch == cmp._linePitch)
            {
                return true;
            }
            return false;
        }

    }
}
