/*
 * Describes a book's content file and maps between file extensions and format codes. An abstract
 * format-type class returns either a format ID or a bare extension for each format, chosen by its
 * subclass's UseFormatID. EbookFile keeps one such instance in a static property, set by Init or
 * created lazily as the ID variant. A blank FileFormat is derived from FilePath's extension
 * through GetFileFormat, and FileFormatExt maps a format back to a dotted extension. Both compare
 * against the current static format type, so Init has to run before any format is derived or
 * stored.
 */
using System;
using System.Linq;
using System.IO;
using Dalneto.Utils.IO;

namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 書籍ファイルのフォーマットの種類
    /// </summary>
    public abstract class EbookFileFormatType
    {
        /// <summary>
        /// .book形式の書籍か
        /// </summary>
        public string FORMAT_DOTBOOK
        {
            // Yields the ID constant under the ID variant and the extension otherwise; the XMDF,
            // HYC and PDF properties below follow the same pattern.
            get { return GetDotBookFormat(UseFormatID); }
        }
        /// <summary>
        /// .book形式のコミックの場合は同じ
        /// </summary>
        public string FORMAT_DOTBOOK_COMIC
        {
            // Comics share the plain .book code, so FileFormat alone cannot tell a comic from
            // another .book file.
            get { return FORMAT_DOTBOOK; }
        }
        /// <summary>
        /// XMDF形式
        /// </summary>
        public string FORMAT_XMDF
        {
            get { return GetXmdfFormat(UseFormatID); }
        }
        /// <summary>
        /// GarbeLia Contents形式
        /// </summary>
        public string FORMAT_HYC
        {
            get { return GetHyCFormat(UseFormatID); }
        }
        /// <summary>
        /// PDF形式
        /// </summary>
        public string FORMAT_PDF
        {
            get { return GetPdfFormat(UseFormatID); }
        }
        /// <summary>
        /// The OMF and EPUB codes are fixed instance fields, so UseFormatID does not change them.
        /// </summary>
        public string FORMAT_OMF = "omf1";
        public string FORMAT_EPUB = "epub";

        /// <summary>ブックレベル ブック形式のファイルID</summary>
        private static string FORMAT_DOTBOOK_ID = "DTB5";
        /// <summary>ブックレベル シナリオXMDFのファイルID</summary>
        private static string FORMAT_XMDF_ID = "XMD1";
        /// <summary>ブックレベル GarbeLia Contents形式のファイルID</summary>
        private static string FORMAT_HYC_ID = "HBC1";
        /// <summary>ブックレベル PDFのファイルID</summary>
        private static string FORMAT_PDF_ID = "PDF1";
        /// <summary>ブックレベル ブック形式の拡張子</summary>
        private static string FORMAT_DOTBOOK_EXT = "book";
        /// <summary>ブックレベル シナリオXMDFの拡張子</summary>
        private static string FORMAT_XMDF_EXT = "zbf";
        /// <summary>ブックレベル GarbeLia Contentsの拡張子</summary>
        private static string FORMAT_HYC_EXT = "hbc";
        /// <summary>ブックレベル PDFの拡張子</summary>
        private static string FORMAT_PDF_EXT = "pdf";
        /// <summary>
        /// ファイルID使用フラグ
        /// </summary>
        /// <returns>IDを使うかどうか</returns>
        abstract public bool UseFormatID { get; }
        /// <summary>
        /// .bookのファイル種別IDか拡張子
        /// </summary>
        /// <param name="useFormatID">ファイルIDを見るか拡張子か</param>
        /// <returns>ファイルID または 拡張子</returns>
        public string GetDotBookFormat(bool useFormatID)
        {
            return useFormatID ? FORMAT_DOTBOOK_ID : FORMAT_DOTBOOK_EXT;
        }
        /// <summary>
        /// xmdfファイルのファイル種別IDか拡張子
        /// </summary>
        /// <param name="useFormatID">ファイルIDを見るか拡張子か</param>
        /// <returns>ファイルID または 拡張子</returns>
        public string GetXmdfFormat(bool useFormatID)
        {
            return useFormatID ? FORMAT_XMDF_ID : FORMAT_XMDF_EXT;
        }
        /// <summary>
        /// GarbeLia Contentsファイルのファイル種別IDか拡張子
        /// </summary>
        /// <param name="useFormatID">ファイルIDを見るか拡張子か</param>
        /// <returns>ファイルID または 拡張子</returns>
        public string GetHyCFormat(bool useFormatID)
        {
            return useFormatID ? FORMAT_HYC_ID : FORMAT_HYC_EXT;
        }
        /// <summary>
        /// PDFファイルのファイル種別IDか拡張子
        /// </summary>
        /// <param name="useFormatID">ファイルIDを見るか拡張子か</param>
        /// <returns>ファイルID または 拡張子</returns>
        public string GetPdfFormat(bool useFormatID)
        {
            return useFormatID ? FORMAT_PDF_ID : FORMAT_PDF_EXT;
        }
    }

    /// <summary>
    /// 書籍ファイルフォーマット ファイルID使う場合
    /// </summary>
    public class IDEbookFileFormatType : EbookFileFormatType
    {
        /// <summary>
        /// ファイルIDは使う
        /// </summary>
        public override bool UseFormatID
        {
            get { return true; }
        }
    }

    /// <summary>
    /// 書籍ファイルフォーマット 拡張子使う場合
    /// </summary>
    public class ExtEbookFileFormatType : EbookFileFormatType
    {
        /// <summary>
        /// 拡張子を使う
        /// </summary>
        public override bool UseFormatID
        {
            get { return false; }
        }
    }

    /// <summary>
    /// 書籍ファイル
    /// </summary>
    public class EbookFile
    {
        private const string FILEFORMAT_ENCRYPTED = "ibe";
        private const string FILEFORMAT_RAW = "raw";
        /// <summary>
        /// The setter finds this separator with LastIndexOf, so a format that itself contains "|"
        /// still splits at its final one.
        /// </summary>
        private const string FILEFORMAT_ENCRYPTED_DELIMITER = "|";

        private string _fileFormat = "";
        /// <summary>
        /// A file counts as encrypted until IsEncrypted or FileFormatWithEncryptedFlag says
        /// otherwise.
        /// </summary>
        private bool _isEncrypted = true;

        /// <summary>
        /// Book/Itemレベル コンテンツファイルID
        /// </summary>
        public int FileId { get; set; }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public Dalneto.Utils.IO.FilePath FilePath { get; set; }
        /// <summary>
        /// Holds either a URL with a scheme or a path relative to a directory; IsLocalFileUrl and
        /// GetLocalFilePath distinguish the two.
        /// </summary>
        public string FileUrl { get; set; }

        private static EbookFileFormatType _formatType;
        public static void Init(EbookFileFormatType formatType)
        {
            FormatType = formatType;
        }
        public static EbookFileFormatType FormatType
        {
            // The first read without Init installs and keeps the ID variant; a later Init replaces
            // it, but FileFormat values already cached keep the earlier style.
            get { return _formatType ?? (_formatType = new IDEbookFileFormatType()); }
            private set { _formatType = value; }
        }

        /// <summary>
        /// ファイル形式(拡張子)を取得する。
        /// </summary>
        public string FileFormatExt
        {
                get
                {
                    string format = null;

                    // Each branch compares against the current FormatType, so under the extension
                    // variant a FileFormat of "pdf" gives ".pdf", while under the ID variant only
                    // the ID matches; an empty or unrecognized format returns null.
                    if (FileFormat == FormatType.FORMAT_DOTBOOK)
                    {
                        format = ".book";
                    }
                    else if (FileFormat == FormatType.FORMAT_XMDF)
                    {
                        format = ".zbf";                        
                    }
                    else if (FileFormat == FormatType.FORMAT_HYC)
                    {
                        format = ".hbc";                                                
                    }
                    else if (FileFormat == FormatType.FORMAT_PDF)
                    {
                        format = ".pdf";                                                
                    }
                    else if (FileFormat == FormatType.FORMAT_OMF)
                    {
                        format = ".epub";                                                
                    }
                    else if (FileFormat == FormatType.FORMAT_EPUB)
                    {
                        format = ".epub";
                    }
                    return format;
                }
        }

        /// <summary>
        /// ファイル形式を取得または設定する
        /// </summary>
        public string FileFormat
        {
            get
            {
                // Derivation runs only while the cached value is blank, so a later FilePath change
                // does not update a stored format, and an unknown extension leaves "" and is
                // retried on every read.
                if ((string.IsNullOrWhiteSpace(_fileFormat)) && (FilePath != null))
                {
                    // InitFromArgument通らない場合、
                    // FilePath指定だけでFormatが読み取れるように。
                    _fileFormat = GetFileFormat(FilePath.Path);
                }
                return _fileFormat;
            }
            set { _fileFormat = value; }
        }

        /// <summary>
        /// 暗号化の有無。(ファイルが暗号化されていればtrue、平文ならfalse)
        /// </summary>
        public bool IsEncrypted
        {
            get { return _isEncrypted; }
            set { _isEncrypted = value; }
        }

        /// <summary>
        /// ファイル形式を取得または設定する(FileFormat に区切り文字"|"と"ibe"または"raw"が付加された形式)
        /// </summary>
        public string FileFormatWithEncryptedFlag
        {
            get
            {
                // For example, an unencrypted PDF under the extension variant yields "pdf|raw".
                return FileFormat + FILEFORMAT_ENCRYPTED_DELIMITER + (IsEncrypted ? FILEFORMAT_ENCRYPTED : FILEFORMAT_RAW);
            }
            set
            {
                string val = value;
                int position = val.LastIndexOf(FILEFORMAT_ENCRYPTED_DELIMITER);
                // A separator at index 0 is accepted, so "|raw" gives an empty FileFormat; with no
                // separator or a trailing one, the whole string becomes the format and IsEncrypted
                // is reset to true.
                if ((0 <= position) && (position + 1 < val.Length))
                {
                    FileFormat = val.Substring(0, position);
                    // Any suffix other than the encrypted marker, not only "raw", sets IsEncrypted
                    // to false.
                    IsEncrypted = (val.Substring(position + 1) == FILEFORMAT_ENCRYPTED);
                }
                else
                {
                    FileFormat = val;
                    IsEncrypted = true;
                }
            }
        }

        /// <summary>
        /// Book/Itemレベル ファイルバージョン
        /// </summary>
        public string FileVersion { get; set; }
        /// <summary>
        /// Book/Itemレベル ファイルサイズ バイト
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>FileUrl にカスタム URL スキームが含まれていない（インターネットリソースでない）かを返します。</summary>
        public bool IsLocalFile {
            get { return IsLocalFileUrl( FileUrl ); }
        }
        /// <summary>引数URLにカスタム URL スキームが含まれていない（インターネットリソースでない）かを返します。</summary>
        public static bool IsLocalFileUrl(string url) {
            return string.IsNullOrWhiteSpace( url ) || !url.Contains( "://" );
        }

        /// <summary>ローカルファイルの場合のパスを返します。インターネットリソースの場合は null を返します。</summary>
        public string GetLocalFilePath(string defaultDir) {
            // An explicit FilePath wins even when FileUrl points to a remote resource.
            if (FilePath != null && !string.IsNullOrWhiteSpace( FilePath.Path )) {
                return FilePath.Path;
            }
            if (!IsLocalFile) {
                return null;
            }
            try {
                // A null defaultDir or a null FileUrl raises ArgumentNullException, a subclass of
                // ArgumentException, so those cases also fall through to null.
                return Path.Combine( defaultDir, FileUrl );
            }
            catch (ArgumentException) { }
            return null;
        }


        /// <summary>MANIFEST の filepath のプロパティからファイル形式を取得する。</summary>
        /// <param name="filePath">ファイルパス</param>
        public static string GetFileFormat(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return "";
            }
            // The extension is lowercased, so "A.PDF" matches; a path without an extension gives
            // "" and falls through to the empty result.
            string ext = Path.GetExtension(filePath).ToLower();
            if (ext.CompareTo(".book") == 0)
            {
                return FormatType.FORMAT_DOTBOOK;
            }
            if (ext.CompareTo(".zbf") == 0)
            {
                return FormatType.FORMAT_XMDF;
            }
            if (ext.CompareTo(".hbc") == 0)
            {
                return FormatType.FORMAT_HYC;
            }
            if (ext.CompareTo(".pdf") == 0)
            {
                return FormatType.FORMAT_PDF;
            }
            // No extension maps to the OMF code, so OMF formats are never derived from a path and
            // must be set explicitly.
            if (ext.CompareTo(".epub") == 0)
            {
                return FormatType.FORMAT_EPUB;
            }
            return "";
        }
    }
}
