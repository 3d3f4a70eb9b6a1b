/*
 * Reads and writes the tagged binary files of a comic-book container: a content description, an
 * index table, one page descriptor per page and an optional anchor descriptor per page. Load
 * drives reading: the description supplies metadata, episodes and the index file name, the index
 * adds each episode's pages, and the pages are then filled from descriptors found by a running
 * page number across all episodes. ContentDescription, IndexTable, PageDescription and
 * AnchorDescription build the matching byte arrays for writing. Each writer starts with an 8-byte
 * magic that the readers skip, followed by big-endian records made of a 2-byte tag, a 4-byte size
 * and a payload; readers stop at tag 0, which GetTag also returns at end of stream.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using GarbeLia.Core.Ebook.Reader;

namespace GarbeLia.Core.Ebook.Engine.HyC.HBC
{
    /// <summary>
    /// Holds paths and output options as instance state; Load sets zipFileName and baseFileName,
    /// which the page readers and PageDescription then use, so an instance keeps the paths of the
    /// last file it loaded.
    /// </summary>
    class HBCSource
    {
        /// <summary>
        /// CheckVersion rejects any version string that parses to this number or higher; the
        /// writer's own strings parse to 105102 and 105103, below it.
        /// </summary>
        private const int SUPPORTED_FORMAT_VERSION = 200000;

        /// <summary>
        /// Filled by PageDescription: maps a page's upper-cased source path to the name written
        /// into its reference; Add throws if two pages are written from the same source path.
        /// </summary>
        private Dictionary<string, string> fileNameMapping = new Dictionary<string, string>();
        /// <summary>
        /// Together with useRefFile, renames each reference to SDC plus the 5-digit hex page number
        /// and the upper-cased extension.
        /// </summary>
        private bool putImageFilesToZip;
        /// <summary>
        /// When true, page descriptors store a UTF-8 path to the image as format 0; when false they
        /// embed the image bytes.
        /// </summary>
        private bool useRefFile = true;
        /// <summary>
        /// Directory of the opened file with a trailing backslash; used to resolve relative image
        /// references on read and to strip that prefix from references on write.
        /// </summary>
        private string baseFileName = "";
        /// <summary>
        /// Full path of the opened container; page images found inside it are recorded as this
        /// path, '#', and the entry name.
        /// </summary>
        private string zipFileName = "";
        /// <summary>
        /// Directory placed before the bare file name of references that lie under baseFileName.
        /// </summary>
        private string imageDirName = "";
        /// <summary>
        /// Chooses the older of the two format version strings written into the content
        /// description.
        /// </summary>
        private bool legacyFormat;

        #region Load methods

        #region tags
        /* SDCCDESC */
        const short TAG_FORMAT_VERSION = 1; // long - FormatVersion : 文書形式互換バージョン
        const short TAG_BENDER_NAME = 2; // string - UTF-8 - 開発者ID
        const short TAG_CONTENT_ID = 3; // string - UTF-8 - 単一作品情報を識別するID 作品ごとにユニークに割り振られるべき
        const short TAG_SERIES_ID = 4; // string - UTF-8 - シリーズ単位情報を識別するID シリーズ単位にユニークに割り振られるべき
        const short TAG_RATING = 5; // long - 内容レーティング情報ビットフィールド 各コードの値は1化済
        const short TAG_EPISODE_COUNT = 6; // long - 単一作品を構成するエピソード数
        const short TAG_EPISODE_INFORMATION = 7; // tagged - Garbelia3 EpisodeInformation コンテンツ情報としてエピソードの情報を格納
        const short TAG_INDEX_FILE_NAME = 8; // string - UTF-8 - 索引ファイル名
        const short TAG_THUMBNAIL_NAME = 9; // string - UTF-8 - サムネリイルのファイル名
        const short TAG_CHARACTER_SET_CODE = 10; // 文字コード 1はUCS-2、6は日本語EUC、17はShift_JIS
        const short TAG_LANGUAGE = 11; // string - UTF-8 - 言語設定情報
        const short TAG_TITLE_NAME = 12; // string - UTF-8 - グループエディタに登録した表示名
        const short TAG_TITLE_NAME_SORTKEY = 13; // string - UTF-8 - グループエディタに登録した表示名の読み
        const short TAG_AUTHOR = 14; // string - UTF-8 - グループエディタで登録した作者名
        const short TAG_AUTHOR_SORTKEY = 15; // string - UTF-8 - グループエディタで登録した作者名の読み
        const short TAG_PUBLISHER = 16; // string - UTF-8 - グループエディタで登録した発行名
        const short TAG_PUBLISHER_SORTKEY = 17; // string - UTF-8 - グループエディタで登録した発行名の読み
        const short TAG_SERIES = 18; // string - UTF-8 - グループエディタで登録したシリーズ名
        const short TAG_SERIES_SORTKEY = 19; // string - UTF-8 - グループエディタで登録したシリーズ名の読み
        const short TAG_GENRE = 20; // string - UTF-8 - ジャンル情報
        const short TAG_GENRE_SORTKEY = 21; // string - UTF-8 - ジャンル情報の読み
        const short TAG_PUBLICATION_DATE = 22; // string - UTF-8 - 更新日付
        const short TAG_ISBN_CODE = 23; // string - UTF-8 - ISBNコード
        const short TAG_NOTES = 24; // string - UTF-8 - 作品への添え書きに相当する文字列
        const short TAG_RELATED_INFORMATION = 25; // string - UTF-8 - 関連Webなど
        const short TAG_ALTERNATE_DESCRIPTION = 26; // string - 広告機能で使用 大きい画像が使用する
        /* SDCINDEX */
        const short TAG_NUMBER_OF_EPISODE_IDX = 1; // long - エピソード数
        const short TAG_BINDING_DIRECTION_IDX = 2; // long - 左右双方向とじのタイプ (0:右綴じ、1:左綴じ)
        const short TAG_EPISODE_INFORMATION_IDX = 3; // tagged block - Garbelia3 EpisodeInformation コンテンツ情報としてエピソードの情報を格納
        /* SDCPAGE */
        const short TAG_PAGE_LAYER_COUNT_PGD = 1; // 1ページ内のレイヤー総数
        const short TAG_LAYER_INFORMATION_PGD = 2; // 個々のページ内のレイヤー情報 HBLI_PGDに記録している構造体
        const short TAG_IMAGE_PGD = 3; // 各レイヤーの画像データ

        /* SDCLAYR*/
        const int ImageFormat_RefFile = 0; // 参照用ファイル
        const int ImageFormat_JPEG = 16; // JPEG
        const int ImageFormat_PNG = 17; // PNG
        const int ImageFormat_Unknown = 15; // UNKNOWN

        /* SDCANCH */
        const short TAG_ANCHOR_LAYER_COUNT_ANC = 1; // 開始時点でのアンカー数
        const short TAG_LAYER_INFORMATION_ANC = 2; // レイヤー数だけ並ぶ情報 構造体ではなくてタグ
        const short TAG_EVENT_NUMBER_RANGE_ANC = 3; // 4Byte このページに登録されたEvent番号の最小値と最大値
        const short TAG_ANCHOR_ANC = 4; // アンカー情報タグ進数だけ続く 構造体体ではなくてタグつき
        #endregion

        /// <summary>
        /// Returns the parsed content, or null when any step throws something other than
        /// UnknownVersionException, which is passed on; so a read or parse error yields null, not
        /// an exception.
        /// </summary>
        public Content Load(IReader reader)
        {
            Content bw = null;
            zipFileName = reader.FilePath;
            baseFileName = Path.GetDirectoryName(reader.FilePath);
            // The trailing separator lets reference paths be stripped by prefix length and joined
            // without a missing separator.
            if (!baseFileName.EndsWith("\\")) baseFileName = baseFileName + "\\";
            bool succeed = false;
            try
            {
                bw = new Content();
                // The description must be read first: it creates the episodes that the index fills
                // and names the index file, defaulting to SDCINDEX.IDT.
                string indexName = ReadContentDescription(reader["SDCCDESC.CTD"].OpenStream(), bw);
                ReadIndexTable(reader[indexName].OpenStream(), bw);

                // Page files are numbered from 1 across all episodes, not per episode, in 5 hex
                // digits: the 26th page overall is SDC0001A.PGD with anchors in SDC0001A.ACD.
                int pageNo = 1;
                foreach (var episode in bw.episodes)
                {
                    foreach (var page in episode.pages)
                    {
                        string pageFileName = "SDC" + string.Format("{0:X5}", pageNo) + ".PGD";
                        // A page without a descriptor keeps the defaults of the Page constructor;
                        // one without an anchor file keeps no anchors.
                        if (reader.ContainsEntry(pageFileName))
                        {
                            ReadPageDescpritor(reader[pageFileName].OpenStream(), page, pageFileName, reader);
                        }
                        pageFileName = "SDC" + string.Format("{0:X5}", pageNo) + ".ACD";
                        if (reader.ContainsEntry(pageFileName))
                        {
                            ReadAnchorDescpritor(reader[pageFileName].OpenStream(), page);
                        }
                        pageNo++;
                    }
                }
                succeed = true;
            }
            catch (Ebook.UnknownVersionException)
            {
                // A too-new format reaches the caller instead of being turned into null by the
                // catch-all below.
                throw;
            }
            catch
            {
            }
            if (succeed) return bw;
            return null;
        }

        /// <summary>
        /// Walks the description records, filling c and returning the index file name, or
        /// SDCINDEX.IDT when no such record appears.
        /// </summary>
        private string ReadContentDescription(Stream stm, Content c)
        {
            int count = 0;
            string idxFileName = "SDCINDEX.IDT";
            using (stm)
            {
                // Skips the 8-byte magic that ContentDescription writes as SDCOMIC plus a zero
                // byte.
                GetVoid(stm, 8);
                while (true)
                {
                    short tag = GetTag(stm);
                    if (tag == 0) break;
                    // Known tags below consume exactly their own payload and ignore tSize, so
                    // their layout must match the writer; only unknown tags are skipped by tSize.
                    int tSize = GetInt32(stm);
                    switch (tag)
                    {
                        case TAG_FORMAT_VERSION:
                            string version = GetString(stm);
                            CheckVersion(version);
                            break;
                        case TAG_EPISODE_COUNT:
                            // The episode count is unsigned 16-bit and must arrive before the
                            // episode information record, as the writer orders them; otherwise
                            // count is 0 and no episode is read.
                            count = GetInt16(stm);
                            break;
                        case TAG_EPISODE_INFORMATION:
                            for (int i = 0; i < count; i++)
                            {
                                Episode ep = new Episode();
                                // Each episode entry is a 2-byte number, then title and reading as
                                // 2-byte-length UTF-8 strings.
                                ep.episodeNumber = GetInt16(stm);
                                ep.title = GetString(stm);
                                ep.title_yomi = GetString(stm);
                                c.episodes.Add(ep);
                            }
                            break;
                        case TAG_THUMBNAIL_NAME:
                            c.thumbnailFile = GetString(stm);
                            break;
                        case TAG_INDEX_FILE_NAME:
                            idxFileName = GetString(stm);
                            break;
                        case TAG_TITLE_NAME:
                            c.title = GetString(stm);
                            break;
                        case TAG_TITLE_NAME_SORTKEY:
                            c.title_yomi = GetString(stm);
                            break;
                        case TAG_AUTHOR:
                            c.author = GetString(stm);
                            break;
                        case TAG_AUTHOR_SORTKEY:
                            c.author_yomi = GetString(stm);
                            break;
                        case TAG_PUBLISHER:
                            c.publisher = GetString(stm);
                            break;
                        case TAG_PUBLISHER_SORTKEY:
                            c.publisher_yomi = GetString(stm);
                            break;
                        default:
                            GetVoid(stm, tSize);
                            break;
                    }
                }
            }
            return idxFileName;
        }

        /// <summary>
        /// A missing or non-numeric version is accepted. Example: "00105103" parses to 105103,
        /// below 200000, so it passes; "00200000" would throw.
        /// </summary>
        private void CheckVersion(string version)
        {
            if (version == null) return;
            int v;
            if (int.TryParse(version, out v) && SUPPORTED_FORMAT_VERSION <= v)
            {
                throw new Ebook.UnknownVersionException();
            }
        }

        /// <summary>
        /// Builds the description bytes that ReadContentDescription reads; the index name is always
        /// SDCINDEX.IDT and the episode count is written before the episode information it governs.
        /// </summary>
        private byte[] ContentDescription(Content c)
        {
            byte[] data = null;
            using (MemoryStream stm = new MemoryStream())
            {
                PutBytesZ(stm, Encoding.ASCII.GetBytes("SDCOMIC"));
                WriteString(stm, TAG_FORMAT_VERSION, legacyFormat ? "00105102" : "00105103");
                WriteString(stm, TAG_BENDER_NAME, "HBA_0001");
                WriteString(stm, TAG_CONTENT_ID, "0000000000000000");
                WriteInt16(stm, TAG_RATING, 0);
                WriteString(stm, TAG_TITLE_NAME, c.title);
                // Sort keys are written only when non-empty; title, author and publisher records
                // are written even when empty.
                WriteStringIfAny(stm, TAG_TITLE_NAME_SORTKEY, c.title_yomi);
                WriteString(stm, TAG_INDEX_FILE_NAME, "SDCINDEX.IDT");
                WriteInt16(stm, TAG_EPISODE_COUNT, c.episodes.Count);
                // The information record's size counts, per episode, 2 bytes for its number plus
                // each string with its 2-byte length: title "AB" with an empty reading adds 2 + 4
                // + 2 = 8.
                int sz = 0;
                foreach (var e in c.episodes)
                {
                    sz += 2 + RawCountString(e.title) + RawCountString(e.title_yomi);
                }
                PutTag(stm, TAG_EPISODE_INFORMATION);
                PutInt32(stm, sz);
                foreach (var e in c.episodes)
                {
                    PutInt16(stm, e.episodeNumber);
                    PutString(stm, e.title);
                    PutString(stm, e.title_yomi);
                }
                // The thumbnail record is omitted when the name is empty; thumbnailFile must not
                // be null.
                if (0 < c.thumbnailFile.Length)
                    WriteString(stm, TAG_THUMBNAIL_NAME, c.thumbnailFile);
                WriteInt16(stm, TAG_CHARACTER_SET_CODE, 106);
                WriteString(stm, TAG_LANGUAGE, "ja");
                WriteString(stm, TAG_AUTHOR, c.author);
                WriteStringIfAny(stm, TAG_AUTHOR_SORTKEY, c.author_yomi);
                WriteString(stm, TAG_PUBLISHER, c.publisher);
                WriteStringIfAny(stm, TAG_PUBLISHER_SORTKEY, c.publisher_yomi);

                stm.Flush();
                data = stm.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Adds pages to the episodes the description created. Starts from the description's
        /// episode count; an episode-number record overrides it and must not exceed the episodes
        /// present, or indexing c.episodes throws and Load returns null.
        /// </summary>
        private void ReadIndexTable(Stream stm, Content c)
        {
            int count = c.episodes.Count;
            using (stm)
            {
                GetVoid(stm, 8);
                while (true)
                {
                    short tag = GetTag(stm);
                    if (tag == 0) break;
                    int tSize = GetInt32(stm);
                    switch (tag)
                    {
                        case TAG_NUMBER_OF_EPISODE_IDX:
                            count = GetInt16(stm);
                            break;
                        case TAG_BINDING_DIRECTION_IDX:
                            // 0 means right binding; any other value is read as left.
                            c.bindingDirection = GetInt16(stm) == 0 ? BindingDirection.Right : BindingDirection.Left;
                            break;
                        case TAG_EPISODE_INFORMATION_IDX:
                            for (int i = 0; i < count; i++)
                            {
                                // Per episode: page count, cover number and trailer number, then
                                // one fixed-order record per page.
                                int nPage = GetInt16(stm);
                                c.episodes[i].coverNum = GetInt16(stm);
                                c.episodes[i].trailerNum = GetInt16(stm);
                                for (int j = 0; j < nPage; j++)
                                {
                                    var spread = GetInt16(stm);
                                    var pageFlags = GetInt16(stm);
                                    string imgIdxName = GetString(stm);
                                    var offset = GetInt32(stm);
                                    var size = GetInt32(stm);
                                    string anchIdxName = GetString(stm);
                                    var offsetAnc = GetInt32(stm);
                                    var sizeAnc = GetInt32(stm);
                                    // ImageIndexに記録されているファイルは指定しない
                                    Page p = new Page();
                                    // Only the spread is kept; names, offsets and sizes are read
                                    // just to advance the stream, since Load later finds page
                                    // files by its running number.
                                    p.pageSpread = (PageSpread)spread;
                                    // pageNumber restarts at 1 in each episode.
                                    p.pageNumber = j + 1;
                                    c.episodes[i].pages.Add(p);
                                }
                            }
                            break;
                        default:
                            GetVoid(stm, tSize);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the index bytes; length supplies, in page order, two values per page: the size of
        /// its page descriptor, then of its anchor descriptor.
        /// </summary>
        private byte[] IndexTable(Content c, List<int> length)
        {
            byte[] data = null;
            using (MemoryStream stm = new MemoryStream())
            {
                PutBytesZ(stm, Encoding.ASCII.GetBytes("SDCINDX"));
                WriteInt16(stm, TAG_NUMBER_OF_EPISODE_IDX, c.episodes.Count);
                WriteInt16(stm, TAG_BINDING_DIRECTION_IDX, c.bindingDirection == BindingDirection.Left ? 1 : 0);
                int sz = 0;
                int pageNo = 1;
                foreach (var e in c.episodes)
                {
                    // 6 bytes per episode for page count, cover and trailer numbers.
                    sz += 6;
                    foreach (var p in e.pages)
                    {
                        // name has the same 12-character length as the SDCxxxxx.PGD names written
                        // below, so a page record counts 4 + 14 + 8 + 14 + 8 = 48 bytes, or 36
                        // without anchors when the anchor name is empty.
                        string name = "12345678.123";
                        sz += 4 + RawCountString(name) + 4 + 4 + RawCountString(p.anchors.Count == 0 ? "" : name) + 4 + 4;
                    }
                }
                // Advanced once before use so Current holds the first size; each page then
                // consumes two entries.
                var it = length.GetEnumerator();
                it.MoveNext();
                PutTag(stm, TAG_EPISODE_INFORMATION_IDX);
                PutInt32(stm, sz);
                foreach (var e in c.episodes)
                {
                    PutInt16(stm, e.pages.Count);
                    PutInt16(stm, e.coverNum);
                    PutInt16(stm, e.trailerNum);
                    foreach (var p in e.pages)
                    {
                        PutInt16(stm, (int)p.pageSpread);
                        PutInt16(stm, 0); // flags
                        // Names follow Load's global numbering, so the 26th page is SDC0001A.PGD.
                        PutString(stm, string.Format("SDC{0:X5}.PGD", pageNo));
                        PutInt32(stm, 0); // always 0
                        PutInt32(stm, it.Current); it.MoveNext();
                        // Pages without anchors get an empty anchor name, matching the shorter
                        // size counted above.
                        string anch = p.anchors.Count == 0 ? "" : string.Format("SDC{0:X5}.ACD", pageNo);
                        PutString(stm, anch);
                        PutInt32(stm, 0);
                        PutInt32(stm, it.Current); it.MoveNext();
                        pageNo++;
                    }
                }
                
                stm.Flush();
                data = stm.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Reads only the first layer's geometry and image source into page; the loop ends after
        /// the first layer-information record whatever it contains.
        /// </summary>
        private void ReadPageDescpritor(Stream stm, Page page, string fileName, IReader reader)
        {
            int nLayer = 0;
            using (stm)
            {
                GetVoid(stm, 8);
                bool breakCtrl = false;
                while (!breakCtrl)
                {
                    short tag = GetTag(stm);
                    // Tag 0, including end of stream, ends reading and leaves the rest of page
                    // unchanged.
                    if (tag == 0) return;
                    int tSize = GetInt32(stm);
                    switch (tag)
                    {
                        case TAG_PAGE_LAYER_COUNT_PGD:
                            nLayer = GetInt16(stm);
                            break;
                        case TAG_LAYER_INFORMATION_PGD:
                            if (0 < nLayer)
                            {
                                GetVoid(stm, 8); /* 一連番号、フラグ */
                                // Geometry is stored as width, height, x, y and becomes the page's
                                // geometry.
                                int w = GetInt32(stm);
                                int h = GetInt32(stm);
                                int x = GetInt32(stm);
                                int y = GetInt32(stm);
                                page.x = x;
                                page.y = y;
                                page.width = w;
                                page.height = h;
                                // A nonzero image flag means an image record follows; any other
                                // tag there stops reading with no file set.
                                int imageFlags = GetInt16(stm);
                                if (0 < imageFlags)
                                {
                                    int itag = GetTag(stm);
                                    if (itag != TAG_IMAGE_PGD)
                                    {
                                        breakCtrl = true;
                                        // Leaves the switch; breakCtrl then ends the loop.
                                        break;
                                    }
                                    // Skips the image record's size and its repeated width,
                                    // height, x and y (4 + 16 bytes) to reach format, reserved
                                    // word and image size.
                                    GetInt32(stm);
                                    GetInt32(stm); GetInt32(stm); GetInt32(stm); GetInt32(stm);
                                    int format = GetInt16(stm);
                                    GetInt32(stm);
                                    int imgSize = GetInt32(stm);
                                    // Flag 1 with format 0 means the payload is a UTF-8 path,
                                    // resolved in turn as absolute, as an entry of this container,
                                    // or relative to the container's directory.
                                    if (imageFlags == 1 && format == 0)
                                    {
                                        byte[] b = new byte[imgSize];
                                        stm.Read(b, 0, imgSize);
                                        string s = Encoding.UTF8.GetString(b);
                                        if (Path.IsPathRooted(s))
                                            page.file = s;
                                        else if (reader.ContainsEntry(s))
                                            page.file = zipFileName + "#" + s;
                                        else
                                            page.file = Path.Combine(baseFileName, s);
                                    }
                                    else
                                    {
                                        // Embedded image: the page points at its own descriptor
                                        // inside the container, which PageDescription later
                                        // returns as loaded because the name ends in .PGD.
                                        page.file = zipFileName + "#" + fileName;
                                    }
                                }
                            }
                            // Reached whether or not nLayer was set, so later layers are never
                            // read.
                            breakCtrl = true;
                            break;
                        default:
                            GetVoid(stm, tSize);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one page descriptor with a single layer; a page whose file already ends in .PGD
        /// is returned as the bytes HBCImageLoader loads for that path.
        /// </summary>
        private byte[] PageDescription(Page page, int pageNumber)
        {
            if (page.file.ToUpper().EndsWith(".PGD"))
            {
                return HBCImageLoader.LoadImageBytesFromFile(page.file);
            }
            byte[] data = null;
            using (MemoryStream stm = new MemoryStream())
            {
                PutBytesZ(stm, Encoding.ASCII.GetBytes("SDCPAGE"));
                WriteInt16(stm, TAG_PAGE_LAYER_COUNT_PGD, 1);
                int type;
                byte[] imgData;
                if (useRefFile)
                {
                    string name = page.file;
                    if (putImageFilesToZip)
                    {
                        // Example: page 26 with source p1.png becomes SDC0001A.PNG, and the
                        // upper-cased source path maps to it.
                        name = string.Format("SDC{0:X5}{1}", pageNumber, Path.GetExtension(name).ToUpper());
                        fileNameMapping.Add(page.file.ToUpper(), name);
                    }
                    else
                    {
                        // Paths under baseFileName, compared case-insensitively, lose that prefix,
                        // e.g. C:\book\img\p1.png with base C:\book\ becomes img\p1.png before the
                        // split; other paths are written unchanged.
                        if (name.ToUpper().StartsWith(baseFileName.ToUpper()))
                        {
                            name = name.Substring(baseFileName.Length);
                            string dir;
                            string fName;
                            HBCImageLoader.SplitPath(name, out dir, out fName);
                            if (fName != null)
                            {
                                name = Path.Combine(imageDirName, fName);
                                fileNameMapping.Add(page.file.ToUpper(), fName);
                            }
                        }
                    }
                    imgData = Encoding.UTF8.GetBytes(name);
                    // Type 0 is ImageFormat_RefFile, which ReadPageDescpritor resolves as a path.
                    type = 0;
                }
                else
                {
                    // Embedded bytes are typed by extension; anything other than JPG, JPEG or PNG
                    // is written as ImageFormat_Unknown.
                    imgData = HBCImageLoader.LoadImageBytesFromFile(page.file);
                    string ext = page.file.ToUpper();
                    if (ext.EndsWith(".JPG") || ext.EndsWith(".JPEG"))
                    {
                        type = ImageFormat_JPEG;
                    }
                    else if (ext.EndsWith(".PNG"))
                    {
                        type = ImageFormat_PNG;
                    }
                    else
                    {
                        type = ImageFormat_Unknown;
                    }
                }
                // The image record payload is 26 bytes of fields plus the data.
                int size = 4 /* 幅 */ + 4 /* 高さ */ + 4 /* X座標 */ + 4 /* Y座標 */ + 2 /* 格納形式 */ + 4 /* 予約 */ + 4 /* 画像データのサイズ */ + imgData.Length;
                // The layer payload before the image data: 8 bytes of serial number and flags, 16
                // of geometry, 2 of image flag, plus the image record's 6-byte tag and size: 8 +
                // 16 + 2 + 6 = 32.
                const int LayerInformationSize = 32;
                PutTag(stm, TAG_LAYER_INFORMATION_PGD);
                PutInt32(stm, LayerInformationSize + size);
                PutFill(stm, 8, 0);
                PutInt32(stm, page.width);
                PutInt32(stm, page.height);
                PutInt32(stm, page.x);
                PutInt32(stm, page.y);
                // Image flag 1 tells the reader that an image record follows.
                PutInt16(stm, 1);
                // TAG_IMAGE
                PutTag(stm, TAG_IMAGE_PGD);
                PutInt32(stm, size);
                PutInt32(stm, page.width);
                PutInt32(stm, page.height);
                PutInt32(stm, page.x);
                PutInt32(stm, page.y);
                PutInt16(stm, type);
                PutInt32(stm, 0);
                PutInt32(stm, imgData.Length);
                PutBytes(stm, imgData);

                stm.Flush();
                data = stm.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Rebuilds page.anchors from the anchor layers: a layer with flags 0 creates one anchor
        /// per entry, any other layer sets the view of the anchor at the same index, so the flags-0
        /// layer must come first and be at least as long.
        /// </summary>
        private void ReadAnchorDescpritor(Stream stm, Page page)
        {
            int nLayer = 0;
            using (stm)
            {
                GetVoid(stm, 8);
                bool breakCtrl = false;
                while (!breakCtrl)
                {
                    short tag = GetTag(stm);
                    if (tag == 0) return;
                    int tSize = GetInt32(stm);
                    switch (tag)
                    {
                        case TAG_ANCHOR_LAYER_COUNT_ANC:
                            // A layer-count record discards any anchors already on the page.
                            page.anchors.Clear();
                            nLayer = GetInt16(stm);
                            break;
                        case TAG_EVENT_NUMBER_RANGE_ANC:
                            GetInt16(stm);
                            GetInt16(stm);
                            break;
                        case TAG_LAYER_INFORMATION_ANC:
                            if (0 < nLayer)
                            {
                                // Flags 0 marks the mask layer; the four skipped ints are the
                                // layer's width, height, x and y.
                                long flags = GetInt64(stm);
                                GetInt32(stm); GetInt32(stm); GetInt32(stm); GetInt32(stm);
                                // i counts down the stored anchor count while l indexes the anchor
                                // being updated.
                                for (int i = GetInt16(stm), l = 0; 0 < i--; l++)
                                {
                                    int atag = GetTag(stm); // アンカー情報タグ
                                    if (atag != TAG_ANCHOR_ANC)
                                    {
                                        breakCtrl = true;
                                        // Leaves only the for loop; the switch break below follows
                                        // and breakCtrl then ends reading.
                                        break;
                                    }
                                    GetInt32(stm); /* TAG_ANCHOR_ANC タグの値 */
                                    GetInt16(stm); /* イベント番号 */
                                    int x = GetInt32(stm);
                                    int y = GetInt32(stm);
                                    int shape = GetInt16(stm);
                                    int w = GetInt32(stm);
                                    int h = GetInt32(stm);
                                    GetInt8(stm); /* 遷移モード */
                                    int time = GetInt8(stm); /* 一定時間でランダムに遷移 */
                                    GetString(stm); /* メッセージ */
                                    GetInt16(stm); /* リンクコマンド */
                                    GetInt32(stm); /* ブロックサイズ */
                                    Rectangle r = new Rectangle(0, 0, w, h);
                                    // Shape names the corner or centre that x, y marks, and each
                                    // case converts it to the top-left: shape 4 with x 100 and w
                                    // 31 gives X = 100 - 16 = 84; shape 3 with x 100 and w 30
                                    // gives 70.
                                    switch (shape)
                                    {
                                        case 1: /* 左下 */ r.X = x; r.Y = y - h; break;
                                        case 2: /* 右上 */ r.X = x - w; r.Y = y; break;
                                        case 3: /* 右下 */ r.X = x - w; r.Y = y - h; break;
                                        case 4: /* 中央 */ r.X = x - (w + 1) / 2; r.Y = y - (h + 1) / 2; break;
                                        default: /* 左上 */ r.X = x; r.Y = y; break;
                                    }
                                    if (flags == 0)
                                    { // mask area
                                        Anchor a = new Anchor(r);
                                        a.time = time;
                                        page.anchors.Add(a);
                                    }
                                    else
                                    { // each anchor area
                                        page.anchors[l].view = r;
                                    }
                                }
                            }
                            break;
                        default:
                            GetVoid(stm, tSize);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the mask layer, then the view layer, with the same anchors in the same order, as
        /// ReadAnchorDescpritor needs. eventNo comes back advanced by the anchor count: from 5 with
        /// three anchors the range is 5 to 7, both layers number 5, 6, 7 and eventNo becomes 8.
        /// </summary>
        private byte[] AnchorDescription(Page page, ref int eventNo)
        {
            byte[] data = null;
            using (MemoryStream stm = new MemoryStream())
            {
                PutBytesZ(stm, Encoding.ASCII.GetBytes("SDCANCH"));
                WriteInt16(stm, TAG_ANCHOR_LAYER_COUNT_ANC, 2);

                PutTag(stm, TAG_EVENT_NUMBER_RANGE_ANC);
                PutInt32(stm, 4);
                PutInt16(stm, eventNo);
                PutInt16(stm, eventNo + page.anchors.Count - 1);
                // Each layer payload is 26 bytes (flags 8, geometry 16, count 2) plus 36 per
                // anchor: 6 for tag and size and 30 of fields.
                int size = 26 + 36 * page.anchors.Count;
                int newEventNo = eventNo;
                for (long ly = 0; ly < 2; ly++)
                {
                    PutTag(stm, TAG_LAYER_INFORMATION_ANC);
                    PutInt32(stm, size);
                    PutInt64(stm, ly); // mask/normal
                    PutInt32(stm, page.width);
                    PutInt32(stm, page.height);
                    PutInt32(stm, page.x);
                    PutInt32(stm, page.y);
                    PutInt16(stm, page.anchors.Count);
                    // Numbering restarts for the second layer, so a mask and its view share one
                    // event number.
                    newEventNo = eventNo;
                    for (int i = 0; i < page.anchors.Count; i++)
                    {
                        PutTag(stm, TAG_ANCHOR_ANC);
                        PutInt32(stm, 30);
                        Anchor a = page.anchors[i];
                        Rectangle r = (ly == 0) ? a.mask : a.view;
                        PutInt16(stm, newEventNo++);
                        PutInt32(stm, r.Left);
                        PutInt32(stm, r.Top);
                        // Shape 0 marks x, y as the top-left, so Left and Top are written
                        // directly.
                        PutInt16(stm, 0);
                        PutInt32(stm, r.Width);
                        PutInt32(stm, r.Height);
                        PutInt8(stm, 0);
                        PutInt8(stm, a.time);
                        PutString(stm, "");
                        PutInt16(stm, 0);
                        PutInt32(stm, 0);
                    }
                }
                eventNo = newEventNo;
                stm.Flush();
                data = stm.ToArray();
            }
            return data;
        }

        #region HBC file IO

        /// <summary>
        /// Record of tag, size 2 and a big-endian 16-bit value; larger values keep only their low
        /// 16 bits.
        /// </summary>
        void WriteInt16(Stream s, short tag, int i16)
        {
            PutTag(s, tag);
            PutInt32(s, 2);
            PutInt16(s, i16);
        }

        void WriteInt32(Stream s, short tag, int i32)
        {
            PutTag(s, tag);
            PutInt32(s, 4);
            PutInt32(s, i32);
        }

        /// <summary>
        /// The payload is a 2-byte length and then the UTF-8 bytes, so the record size is that
        /// length plus 2.
        /// </summary>
        void WriteString(Stream s, short tag, string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            PutTag(s, tag);
            PutInt32(s, bytes.Length + 2);
            PutInt16(s, bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Like WriteString but with a trailing zero byte counted in both the size and the length.
        /// </summary>
        void WriteStringZ(Stream s, short tag, string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            PutTag(s, tag);
            PutInt32(s, bytes.Length + 2 + 1);
            PutInt16(s, bytes.Length + 1);
            s.Write(bytes, 0, bytes.Length);
            s.WriteByte(0);
        }

        /// <summary>
        /// Writes nothing for an empty string.
        /// </summary>
        void WriteStringIfAny(Stream s, short tag, string str)
        {
            if (0 < str.Length)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                PutTag(s, tag);
                PutInt32(s, bytes.Length + 2);
                PutInt16(s, bytes.Length);
                s.Write(bytes, 0, bytes.Length);
            }
        }

        void WriteStringZIfAny(Stream s, short tag, string str)
        {
            if (0 < str.Length)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(str);
                PutTag(s, tag);
                PutInt32(s, bytes.Length + 2 + 1);
                PutInt16(s, bytes.Length + 1);
                s.Write(bytes, 0, bytes.Length);
                s.WriteByte(0);
            }
        }

        void WriteBytes(Stream s, short tag, byte[] bytes)
        {
            PutTag(s, tag);
            PutInt32(s, bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }

        void WriteFill(Stream s, short tag, int count, byte ch)
        {
            PutTag(s, tag);
            PutInt32(s, count);
            for (int i = 0; i < count; i++)
            {
                s.WriteByte(ch);
            }
        }

        /// <summary>
        /// Bytes of a WriteInt16 record: 2 tag + 4 size + 2 value.
        /// </summary>
        int CountInt16()
        {
            return 8;
        }

        int CountInt32()
        {
            return 8;
        }

        /// <summary>
        /// Bytes of a WriteString record: 2 tag, 4 size, 2 length and the UTF-8 bytes.
        /// </summary>
        int CountString(string str)
        {
            int len = Encoding.UTF8.GetByteCount(str);
            return 2 + 4 + 2 + len;
        }

        int CountStringZ(string str)
        {
            int len = Encoding.UTF8.GetByteCount(str);
            return 2 + 4 + 2 + len + 1;
        }

        int CountFill(int count)
        {
            return 2 + 4 + count;
        }

        /// <summary>
        /// Bytes of a PutString field inside a record: the 2-byte length plus the UTF-8 bytes, with
        /// no tag or size.
        /// </summary>
        int RawCountString(string str)
        {
            return 2 + Encoding.UTF8.GetByteCount(str);
        }

        int RawCountStringZ(string str)
        {
            return 2 + Encoding.UTF8.GetByteCount(str) + 1;
        }

        /// <summary>
        /// Returns 0 at end of stream, which every reader loop treats as the end of the records.
        /// </summary>
        short GetTag(Stream s)
        {
            int i = s.ReadByte();
            if (i < 0) return 0;
            i &= 0xFF;
            return (short)((i << 8) | (s.ReadByte() & 0xFF));
        }

        int GetInt8(Stream s)
        {
            return s.ReadByte() & 0xFF;
        }

        /// <summary>
        /// Big-endian and unsigned: bytes FF FF give 65535, not -1.
        /// </summary>
        int GetInt16(Stream s)
        {
            return ((s.ReadByte() & 0xFF) << 8) | (s.ReadByte() & 0xFF);
        }

        int GetInt32(Stream s)
        {
            int b0 = s.ReadByte() & 0xFF;
            int b1 = s.ReadByte() & 0xFF;
            int b2 = s.ReadByte() & 0xFF;
            int b3 = s.ReadByte() & 0xFF;
            return (b0 << 24) | (b1 << 16) | (b2 << 8) | b3;
        }

        /// <summary>
        /// The uint cast keeps the low word's sign from spreading into the high word: a = -1 only
        /// fills the low 32 bits.
        /// </summary>
        long GetInt64(Stream s)
        {
            int b = GetInt32(s);
            int a = GetInt32(s);
            return ((long)b << 32) | (uint)a;
        }

        /// <summary>
        /// A length of 0 gives an empty string without reading further.
        /// </summary>
        string GetString(Stream s)
        {
            int len = GetInt16(s);
            if (0 < len)
            {
                byte[] bytes = new byte[len];
                s.Read(bytes, 0, len);
                return Encoding.UTF8.GetString(bytes);
            }
            return "";
        }

        /// <summary>
        /// The stored length includes the zero terminator, which is dropped from the result.
        /// </summary>
        string GetStringZ(Stream s)
        {
            int len = GetInt16(s);
            if (0 < len)
            {
                byte[] bytes = new byte[len];
                s.Read(bytes, 0, len);
                return Encoding.UTF8.GetString(bytes, 0, len - 1);
            }
            return "";
        }

        /// <summary>
        /// Skips by reading byte by byte, so the stream does not need to support seeking.
        /// </summary>
        void GetVoid(Stream s, int skipCount)
        {
            for (int i = 0; i < skipCount; i++)
                s.ReadByte();
        }

        void PutTag(Stream s, short i16)
        {
            s.WriteByte((byte)(i16 >> 8));
            s.WriteByte((byte)(i16 & 0xFF));
        }
        void PutInt8(Stream s, int i8)
        {
            s.WriteByte((byte)(i8 & 0xFF));
        }

        /// <summary>
        /// Writes the low 16 bits big-endian: 70000 (0x11170) is written as the bytes 11 70.
        /// </summary>
        void PutInt16(Stream s, int i16)
        {
            s.WriteByte((byte)(i16 >> 8));
            s.WriteByte((byte)(i16 & 0xFF));
        }

        /// <summary>
        /// High half, then low half; the byte casts keep only the needed bits, so negative values
        /// are written as their two's-complement bytes.
        /// </summary>
        void PutInt32(Stream s, int i32)
        {
            PutInt16(s, i32 >> 16);
            PutInt16(s, i32 & 0xFFFF);
        }

        void PutInt64(Stream s, long i64)
        {
            PutInt32(s, (int)(i64 >> 32));
            PutInt32(s, (int)(i64 & 0xFFFFFFFF));
        }

        void PutString(Stream s, string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            PutInt16(s, bytes.Length);
            s.Write(bytes, 0, bytes.Length);
        }

        void PutStringZ(Stream s, string str)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            PutInt16(s, bytes.Length + 1);
            s.Write(bytes, 0, bytes.Length);
            s.WriteByte(0);
        }

        void PutBytes(Stream s, byte[] bytes)
        {
            s.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Used for the 7-letter magics, giving the 8-byte headers that the readers skip.
        /// </summary>
        void PutBytesZ(Stream s, byte[] bytes)
        {
            s.Write(bytes, 0, bytes.Length);
            s.WriteByte(0);
        }

        void PutFill(Stream s, int count, byte c)
        {
            for (int i = 0; i < count; i++)
                s.WriteByte(c);
        }
        #endregion
        #endregion
    }
}
