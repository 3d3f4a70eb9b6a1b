/*
 * Opens a book archive by one of two routes and exposes its entries, a book ID, and streams over
 * entry contents. For paths that IsEbookPath rejects, Ionic.Zip reads the archive and the archive
 * comment becomes the ID. For accepted paths, a background task runs AsyncLoadFile, which walks
 * local file headers in the raw stream. The constructor polls the shared flags every 100 ms until
 * that task reports completion, then derives the ID from a comment-file name or from the end
 * record. Each entry holds either a ZipEntry or an offset and size into _stream, and
 * OpenEntryStream reads through whichever one is set.
 */
using GarbeLia.Core.Book;
using GarbeLia.Properties;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace GarbeLia.Core.App.Ebook.IBE {
  ///     <summary>
  ///     IBEファイル
  ///     </summary>
  [System.Reflection.DefaultMember("Item")]
  internal sealed class IbeFile : IDisposable {
    /// <summary>
    /// Filled by the constructor on the Zip route or by AsyncLoadFile on the scan route; every
    /// lookup method reads from this list in insertion order.
    /// </summary>
    private List<IbeZipReaderEntryInfo> _entryList;

    /// <summary>
    /// Holds the archive comment on the Zip route; on the scan route it holds a lower-cased
    /// comment-file name or the text read after the end record.
    /// </summary>
    private string _comment;

    private string _path;

    /// <summary>
    /// Set only on the Zip route; _getCompFile can reopen it lazily, and Dispose nulls it.
    /// </summary>
    private ZipFile _compfile;

    /// <summary>
    /// Built on first use by GetContentIndex from the content entry names, then reused.
    /// </summary>
    private IValueHolder _contentIndex;

    private string _isbn;

    /// <summary>
    /// The constructor sets this to tell the scanning loop to stop at its next pass; _asyncLoadFile
    /// also sets it when the scan throws.
    /// </summary>
    private bool _asyncTaskStarted;

    /// <summary>
    /// Set last by AsyncLoadFile, or by _asyncLoadFile after an exception; the constructor waits
    /// until it is true.
    /// </summary>
    private bool _asyncLoadFileState;

    /// <summary>
    /// Set when a header read fails or an entry claims data past the end of the file; once set, it
    /// is never cleared.
    /// </summary>
    private bool _isError;

    /// <summary>
    /// Raw file stream on the scan route, shared by AsyncLoadFile and OpenEntryStream; both seek
    /// before reading, so reads depend on position.
    /// </summary>
    private Stream _stream;

    private Encoding _textEncodingEntryList = Encoding.UTF8;

    ///     <summary>
    ///     IBEファイル
    ///     </summary>
    /// <param name="path"></param>
    /// <param name="textEncodingEntryList"></param>
    private IbeFile(
          string path,
          Encoding textEncodingEntryList) {
      this._asyncTaskStarted = false;
      this._isError = false;
      this._isbn = string.Empty;
      // Must run before GetFilePath is used in the Zip branch below.
      this.SetFilePath(path);
      _textEncodingEntryList = textEncodingEntryList;
      this._entryList = new List<IbeZipReaderEntryInfo>();
      // ZIPファイルの場合
      if (!IsEbookPath(path)) {
        // GetZipFile throws when the file is missing or not a readable ZIP, so construction fails
        // and no instance is returned.
        this._compfile = GetZipFile(this.GetFilePath(), this._textEncodingEntryList);
        foreach (var zipEntry in this._compfile.Entries) {
          this._entryList.Add(new IbeZipReaderEntryInfo(this, zipEntry.FileName, zipEntry));
        }

        this._comment = this._compfile.Comment;
        // On the Zip route the ID is the archive comment, unchanged and possibly null.
        this._isbn = this._comment;
        return;
      }

      // IBEファイルの場合
      Task.Factory.StartNew(this._asyncLoadFile, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
      // 全ファイルの読み込みが終わるか、エラーが発生するまで待機
      while (!this._isError && !this._asyncLoadFileState) {
        // Polls every 100 ms and leaves on the first recorded error or on completion, whichever
        // comes first.
        Thread.Sleep(100);
      }

      // After an error, waits up to ten more 100 ms intervals while no comment has been found yet.
      if (this._isError) {
        // 10回リトライ
        for (var ii = 0; ii < 10; ii++) {
          if (string.IsNullOrEmpty(this._comment)) {
            Thread.Sleep(100);
          }
        }
      }

      // Stops the scanning loop, which otherwise keeps retrying the failed offset, then waits for
      // the end-record fallback and the completion flag.
      this._asyncTaskStarted = true;
      while (!this._asyncLoadFileState) {
        Thread.Sleep(100);
      }

      // Runs only when a comment exists and the end-record fallback did not already set the ID.
      if (!string.IsNullOrEmpty(this._comment) && string.IsNullOrEmpty(this._isbn)) {
        // A comment taken from an entry name ends with the suffix that IsCommentFile tests for;
        // the last six characters are cut, so a 19-character name gives a 13-character ID.
        if (this._comment.EndsWith(StringDecoder.GetString(-905201639))) {
          this._isbn = this._comment.Substring(0, this._comment.Length - 6);
          return;
        }

        this._isbn = this._comment;
      }
    }

    /// <param name="path"></param>
    /// <returns></returns>
    public static IbeFile Open(string path) {
      // Entry names are decoded as UTF-8.
      return OpenWithEncoding(path, Encoding.UTF8);
    }

    /// <param name="path"></param>
    /// <param name="textEncoding"></param>
    /// <returns></returns>
    public static IbeFile OpenWithEncoding(string path, Encoding textEncoding) {
      var ibeFile = new IbeFile(path, textEncoding);
      // The constructor always sets _asyncTaskStarted on the scan route, so a scan-route file with
      // no ID is disposed and null is returned; Zip-route files are returned even with an empty
      // ID.
      if (IsEbookPath(path) && ibeFile._asyncTaskStarted && string.IsNullOrEmpty(ibeFile._isbn)) {
        ibeFile.Dispose();
        return null;
      }

      return ibeFile;
    }

    /// <summary>
    ///     書籍ファイルへのパス
    /// </summary>
    /// <returns></returns>
    public string GetFilePath() {
      return this._path;
    }

    /// <param name="path"></param>
    private void SetFilePath(string path) {
      this._path = path;
    }

    /// <summary>
    ///     読み込み中にエラーが発生したか
    /// </summary>
    /// <returns></returns>
    public bool HasScanError() {
      // True when an error has been recorded during the scan.
      return this._isError;
    }

    /// <returns></returns>
    public int EntryCount() {
      return this._entryList.Count;
    }

    /// <summary>
    ///     全ファイル情報を返す
    /// </summary>
    /// <returns></returns>
    public ICollection<IbeZipReaderEntryInfo> GetEntries() {
      // Returns the internal list itself, so changes made by callers affect this instance.
      return this._entryList;
    }

    /// <summary>
    ///     管理ファイルを除いたファイル情報を返す
    /// </summary>
    /// <returns></returns>
    public ICollection<IbeZipReaderEntryInfo> GetContentEntries() {
      // Builds a new list on each call, using the same filter as GetContentIndex.
      return this._entryList.Where(
        e => !IsCommentFile(e.FileName())
          && !IsBookInfoFile(e.FileName())
          && !IsIndexFile(e.FileName())).ToList();
    }

    /// <returns></returns>
    public IbeZipReaderEntryInfo GetEntry(int num) {
      // Throws ArgumentOutOfRangeException for num outside 0 to EntryCount() - 1.
      return this._entryList[num];
    }

    /// <summary>
    ///     pathから、ファイル情報を返す
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public IbeZipReaderEntryInfo FindEntry(string path) {
      // Exact, case-sensitive match; returns the first of any duplicates, or null if there is no
      // match.
      return
        this._entryList.Where(e => e.FileName() == path)
          .FirstOrDefault();
    }

    /// <returns></returns>
    public string GetIndexKey() {
      // The first call builds the content index.
      return this.GetContentIndex().AccessStoredValue();
    }

    /// <summary>
    ///     ZIPファイルを取得
    /// </summary>
    /// <returns></returns>
    private ZipFile _getCompFile() {
      // Reopens lazily only on the Zip route; on the scan route this stays null.
      if (this._compfile == null && !IsEbookPath(this.GetFilePath())) {
        this._compfile = GetZipFile(this.GetFilePath(), this._textEncodingEntryList);
      }

      return this._compfile;
    }

    /// <returns></returns>
    private IValueHolder GetContentIndex() {
      if (this._contentIndex == null) {
        // Content names in list order, excluding comment, book-info and index entries.
        var names = this._entryList
          .Where(e => !IsCommentFile(e.FileName())
            && !IsBookInfoFile(e.FileName())
            && !IsIndexFile(e.FileName()))
          .Select(e => e.FileName());
        this._contentIndex = BookFileFactory.Create(names);
      }

      return this._contentIndex;
    }

    /// <returns></returns>
    public string GetBookId() {
      // Empty string when no ID was derived, since the constructor initialises it that way.
      return this._isbn;
    }

    /// <summary>
    ///     指定したファイルが書籍ファイルの中にあるかを返す
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool HasEntry(string path) {
      return this._entryList.Any(e => e.FileName() == path);
    }

    /// <summary>
    ///     パスからIBEファイルかどうかを確認
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool IsEbookPath(string path) {
      // A null or blank path counts as not matching, so the constructor takes the Zip route.
      if (string.IsNullOrWhiteSpace(path)) {
        return false;
      }

      // Compares the extension without its dot, case-sensitively, against two fixed values.
      var ext = System.IO.Path.GetExtension(path).TrimStart('.');
      return (ext == StringDecoder.GetString(-905201654)) || (ext == StringDecoder.GetString(-905201168));
    }

    /// <param name="path"></param>
    /// <returns></returns>
    private static bool IsCommentFile(string path) {
      // Case-insensitive suffix test on the entry name.
      return path.ToLower().EndsWith(StringDecoder.GetString(-905201639));
    }

    /// <summary>
    ///     書籍情報ファイルを読み込んで、パースしたHyBook.Core.Book.BookDetailを返す
    /// </summary>
    /// <returns></returns>
    public BookDetail GetBookDetail() {
      // Yields null when no book-info entry exists, because ParseBookDetail returns null for a
      // null stream.
      return ParseBookDetail(
        this.OpenStream(name => IsBookInfoFile(name)));
    }

    /// <summary>
    ///     書籍情報のストリームをパースしてHyBook.Core.Book.BookDetailを返す
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    public static BookDetail ParseBookDetail(Stream stream) {
      if (stream == null) {
        return null;
      }

      try {
        // Deserialize wraps malformed XML in an InvalidOperationException, which the catch below
        // turns into a null result.
        var serializer = new XmlSerializer(typeof(IbeBookInfoDto));
        var dto = (IbeBookInfoDto)serializer.Deserialize(stream);
        if (dto.body.program == null) {
          return null;
        }

        var program = dto.body.program;
        var detail = new BookDetail();
        // Base-class fields are assigned through the BookBase reference; the fields below go on
        // BookDetail.
        BookBase baseInfo = detail;
        baseInfo.ProgramId = program.programId ?? string.Empty;
        baseInfo.ProgramType = program.programType;
        baseInfo.Title = program.title.name ?? string.Empty;
        detail.TitleKana = program.title.kana ?? string.Empty;
        // Fields with no source in the DTO get fixed defaults: null Series, empty ThumbnailUrl and
        // Ndc, and zero pages.
        detail.Series = null;
        detail.PublicationDate = program.publicationDate;
        detail.Publisher = program.publisher != null
          ? new Publisher {
            PublisherId = program.publisher.publisherId ?? string.Empty,
            Name = program.publisher.name ?? string.Empty,
            Kana = program.publisher.kana ?? string.Empty
          }
          : null;
        detail.ThumbnailUrl = string.Empty;
        detail.Isbn = program.baseisbn ?? string.Empty;
        detail.Genre = program.genre != null
          ? new Genre {
            GenreId = program.genre.genreId ?? string.Empty,
            Name = program.genre.name ?? string.Empty,
            Kana = string.Empty
          }
          : null;
        detail.Description = program.description ?? string.Empty;
        detail.NumberOfPages = 0;
        detail.Ndc = string.Empty;
        // A missing author list stays null rather than becoming an empty list.
        detail.Authors = program.authors == null
          ? null
          : program.authors.Select(a => new Author { NameWithCategory = a.name, Kana = a.kana }).ToList();
        // At most one Item, built from program.item; the device code and purchase device are fixed
        // values.
        detail.Items = program.item != null
          ? new List<Item> {
            new Item {
              ItemId = program.item.itemId ?? string.Empty,
              ItemType = program.item.itemType.ToString(),
              DeviceTypeCode = ulong.MaxValue,
              PurchaseDevice = 3,
              File = null,
              Size = string.Empty,
              StockReviewId = null,
              StockOrderId = null
            }
          }
          : null;
        return detail;
      } catch (InvalidOperationException) {
      }

      return null;
    }

    /// <param name="path"></param>
    /// <returns></returns>
    private static bool IsBookInfoFile(string path) {
      return path.ToLower().EndsWith(StringDecoder.GetString(-905201178));
    }

    /// <returns></returns>
    public Stream OpenContentStream() {
      // Opens the first entry that IsIndexFile accepts.
      return this.OpenStream(name => IsIndexFile(name));
    }

    /// <summary>
    ///     指定したパスにファイルを保存
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool SaveContentTo(string path) {
      // The source stream is disposed in the finally block on every exit, including when creating
      // the target file throws.
      Stream data = null;
      try {
        data = this.OpenContentStream();
        if (data == null) {
          return false;
        }

        // FileMode.Create overwrites any existing file at path.
        using (var fileStream = new System.IO.FileStream(path, System.IO.FileMode.Create)) {
          var buffer = new byte[32768];
          var read = 0;
          while (true) {
            // Copies in 32 KB chunks until Read returns 0; any write failure propagates to the
            // caller instead of returning false.
            read = data.Read(buffer, 0, 32768);
            if (read == 0) {
              break;
            }

            fileStream.Write(buffer, 0, read);
          }

          return true;
        }
      } finally {
        if (data != null) {
          data.Dispose();
        }
      }
    }

    /// <param name="path"></param>
    /// <returns></returns>
    private static bool IsIndexFile(string path) {
      // Matches the lower-cased name by one suffix or against four exact names.
      var lowerValue = path.ToLower();
      return lowerValue.EndsWith(StringDecoder.GetString(-905201171))
          || lowerValue == StringDecoder.GetString(-905201200)
          || lowerValue == StringDecoder.GetString(-905201204)
          || lowerValue == StringDecoder.GetString(-905201224)
          || lowerValue == StringDecoder.GetString(-905201260);
    }

    /// <summary>
    ///     IBEファイルを走査してファイル一覧を生成
    /// </summary>
    private void AsyncLoadFile() {
      // start is the offset of the next local header and begins at the start of the file.
      long start = 0;
      var loop = false;
      if (this._stream == null) {
        // Opened once; the share flags let other handles read and write the file while it is open.
        this._stream = System.IO.File.Open(this.GetFilePath(), System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read | System.IO.FileShare.Write | System.IO.FileShare.Inheritable);
      }

      var binReader = new System.IO.BinaryReader(this._stream);
      var cout = (uint)0;
      // Walks local headers back to back, assuming each entry's data directly follows its name and
      // extra field and is exactly the compressed size long.
      while (true) {
        // Besides a non-header signature, this is the only way out of the loop; the constructor
        // sets the flag.
        if (this._asyncTaskStarted) {
          break;
        }

        // Seeks back to start on every pass, so a retry rereads the same header.
        this._stream.Seek(start, System.IO.SeekOrigin.Begin);
        uint header;
        ushort nameLength;
        ushort extraLength;
        string fileName;
        try {
          header = binReader.ReadUInt32();         // シグネチャ
          binReader.ReadUInt16();                  // 展開に必要なバージョン
          binReader.ReadUInt16();                  // 汎用ビットフラグ
          binReader.ReadUInt16();                  // 圧縮方式
          binReader.ReadBytes(4);                  // ファイル日時
          binReader.ReadBytes(4);                  // CRC-32
          var temp = binReader.ReadBytes(4);       // 圧縮後ファイルサイズ
          binReader.ReadBytes(4);                  // 展開前ファイルサイズ
          nameLength = binReader.ReadUInt16();     // ファイル名の長さ
          extraLength = binReader.ReadUInt16();    // 拡張フィールドの長さ
          cout = 0;
          // Assembles the size little-endian: bytes 10 00 00 00 shift in from index 3 down to 0,
          // giving 16.
          for (var p = 3; p >= 0; p--) {
            cout <<= 8;
            cout += temp[p];
          }
        } catch (System.Exception) {
          this._isError = true;
          System.Threading.Thread.Sleep(100);
          continue;
        }

        // 0x04034B50 is the ZIP local file header signature; any other value, such as a
        // central-directory record, ends the walk.
        if (header != 0x04034B50) {
          break;
        }

        try {
          var data = binReader.ReadBytes(Convert.ToInt32(nameLength));
          // Names are decoded as UTF-8 regardless of the encoding passed to the constructor.
          fileName = Encoding.UTF8.GetString(data);
          if (0 < Convert.ToInt32(extraLength)) {
            binReader.ReadBytes(Convert.ToInt32(extraLength));
          }
        } catch (System.Exception) {
          this._isError = true;
          System.Threading.Thread.Sleep(100);
          continue;
        }

        var datastart = this._stream.Position;
        var entryInfo = new IbeZipReaderEntryInfo(this, fileName, datastart, cout);
        // The fixed header is 30 bytes, so a header at 0 with a 10-byte name and no extra field
        // puts data at 40; with size 100, the next header is at 140.
        var dataExtract = datastart + cout;

        // Data running past the end of the file marks an error and retries without advancing
        // start.
        if (this._stream.Length < dataExtract) {
          this._isError = true;
          System.Threading.Thread.Sleep(100);
          continue;
        }

        start = dataExtract;

        loop = true;

        this._entryList.Add(entryInfo);

        // If several names match, the last one wins; it is stored lower-cased.
        if (0 < fileName.Length) {
          if (IsCommentFile(fileName)) {
            this._comment = fileName.ToLower();
          }
        }

        if (start == 0 && !loop) {
          break;
        }
      }

      // When no comment-file entry was seen, looks for the ZIP end-of-central-directory record
      // near the end of the file.
      if (string.IsNullOrEmpty(this._comment)) {
        var c = this._stream.Length;

        var offset = 58;
        // Probes five positions, from 58 down to 54 bytes before the end, stopping at the first
        // one whose signature is 0x06054b50.
        for (var ii = 0; ii < 5; ii++) {
          this._stream.Seek(-1 * offset, System.IO.SeekOrigin.End);
          try {
            // 終端レコードから書籍IDを得る
            var SIGNATURE = binReader.ReadUInt32();

            if (SIGNATURE == 0x06054b50) {
              // These fields are read only to move past them; only the 34 bytes that follow are
              // used.
              var NOC_DISK_NUM = binReader.ReadUInt16();
              var NOC_DISK_START_NUM = binReader.ReadUInt16();
              var NOC_DISK_ENTERIES_NUM = binReader.ReadUInt16();
              var TOTAL_NOC_DISK_ENTERIES_NUM = binReader.ReadUInt16();
              var CENTRAL_DIR_SIZE = binReader.ReadUInt32();
              var CENTRAL_DIR_OFFSET = binReader.ReadUInt32();
              var COMMENT_LEN = binReader.ReadUInt16();
              var data = binReader.ReadBytes(34);
              // Those 34 bytes become both the comment and the ID, lower-cased.
              this._comment = Encoding.UTF8.GetString(data).ToLower();
              this._isbn = this._comment;
              break;
            }
          }
          catch (System.Exception) {
            if (System.Diagnostics.Debugger.IsAttached) {
              System.Diagnostics.Debugger.Break();
            }
          }

          offset--;
        }
      }

      // Set last, so the waiting constructor sees the finished entry list and comment.
      this._asyncLoadFileState = true;
    }

    /// <returns></returns>
    public Stream OpenBookInfoStream() {
      // Finds the entry whose name equals GetIndexKey exactly.
      return this.OpenStream(this.IsIndexKey);
    }

    /// <summary>
    ///     ファイル一覧から、指定した条件に合うファイルのストリームを生成して返す
    /// </summary>
    /// <param name="func"></param>
    /// <returns></returns>
    private Stream OpenStream(Func<string, bool> func) {
      // ReSharper disable once SimplifyLinqExpression
      var found = this._entryList.Where(e => func(e.FileName())).FirstOrDefault();
      // Only the first match is considered; if its name is blank, the result is null even when
      // later entries match.
      if (found != null && !string.IsNullOrWhiteSpace(found.FileName())) {
        return this.OpenEntryStream(found);
      }

      return null;
    }

    /// <summary>
    ///     指定したHyBook.Core.App.Ebook.IBE.IbeZipReaderEntryInfoのストリームを生成して返す
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public Stream OpenEntryStream(IbeZipReaderEntryInfo info) {
      if (info.GetZipEntry() != null) {
        // Zip route: returns the library's reader stream for the entry.
        return info.GetZipEntry().OpenReader();
      }

      // Scan route: the entry's bytes are copied as stored, with no decompression, into a new
      // MemoryStream.
      if (this._stream != null) {
        // 解凍せず直接ファイルから読み込み
        var size = info.GetSize();
        var offset = info.GetOffset();
        // Rejects ranges outside the file; for a 1000-byte file, offset 950 with size 100 fails
        // because 950 > 900.
        if (size < 0 || size > int.MaxValue || offset < 0 || offset > this._stream.Length - size) {
          return null;
        }

        var buf = new byte[size];
        this._stream.Seek(offset, SeekOrigin.Begin);
        var total = 0;
        // Loops because Read may return fewer bytes than asked; on end of stream it stops, so
        // total can be less than size.
        while (total < (int)size) {
          var n = this._stream.Read(buf, total, (int)size - total);
          if (n <= 0) {
            break;
          }

          total += n;
        }

        // The stream is sized to the bytes actually read and rewound to position 0.
        var ret = new System.IO.MemoryStream(total);
        ret.Write(buf, 0, total);
        ret.Seek(0, System.IO.SeekOrigin.Begin);
        return ret;
      }

      return null;
    }

    /// <summary>
    ///     Cover thumbnails are made by the reader's renderer, which is not part of the sync host.
    /// </summary>
    public void RefreshThumbImages() {
    }

    /// <summary>
    ///     書籍ファイルを削除
    /// </summary>
    public void DeleteBook() {
      try {
        // Passes the file path to the content index; FileNotFoundException and EbookException are
        // ignored so deletion still proceeds.
        this.GetContentIndex().AccessStoredValue(this.GetFilePath());
      } catch (System.IO.FileNotFoundException) {
      } catch (GarbeLia.Core.Ebook.EbookException) {
      }

      // Releases both file handles first so the delete below is not blocked by this instance.
      this.Dispose();

      // 元ファイルを削除
      try {
        // An IOException, for example when the file is still open elsewhere, is ignored; other
        // exceptions propagate.
        System.IO.File.Delete(this.GetFilePath());
      }
      catch (System.IO.IOException) {
        // 他から使われている
      }
    }

    /// <param name="path">ファイルパス</param>
    /// <param name="textEncoding">テキストファイルのエンコーディング</param>
    /// <returns></returns>
    private static ZipFile GetZipFile(string path, Encoding textEncoding) {
      // A blank or missing path throws before any ZIP parsing is attempted.
      if (string.IsNullOrWhiteSpace(path) || !System.IO.File.Exists(path)) {
        throw new System.IO.FileNotFoundException();
      }

      // A ZipException falls through to classification: one file suffix throws
      // InvalidFormatException, and any other throws NotSupportedFormatException.
      try {
        return new ZipFile(path, textEncoding);
      }
      catch (ZipException) {
        // ignore
      }

      if (path.ToLower().EndsWith(StringDecoder.GetString(-905201280))) {
        throw new GarbeLia.Core.Ebook.InvalidFormatException(Resources.ErrorCannotOpenEbook);
      }

      throw new GarbeLia.Core.Ebook.NotSupportedFormatException(Resources.ErrorUnknownEbookFormat);
    }

    public void Dispose() {
      // Each handle is nulled after disposal, so a second call does nothing.
      if (this._compfile != null) {
        this._compfile.Dispose();
        this._compfile = null;
      }

      if (this._stream != null) {
        this._stream.Close();
        this._stream.Dispose();
        this._stream = null;
      }
    }

    /// <summary>
    /// Runs on the background task; any exception sets all three flags so both of the constructor's
    /// wait loops end.
    /// </summary>
    private void _asyncLoadFile() {
      try {
        this.AsyncLoadFile();
      } catch (System.Exception) {
        this._asyncTaskStarted = true;
        this._isError = true;
        this._asyncLoadFileState = true;
        if (System.Diagnostics.Debugger.IsAttached) {
          System.Diagnostics.Debugger.Break();
        }
      }
    }

    /// <param name="path"></param>
    /// <returns></returns>
    private bool IsIndexKey(string path) {
      // Calls GetIndexKey once per entry tested; the index behind it is built once and reused.
      return path == this.GetIndexKey();
    }

    private sealed class LocalFileHeader {
      public uint Signature;
      public ushort Version;
      public ushort Flags;
      public ushort CompressionMethod;
      public ushort LastModifiedTime;
      public uint Crc32;
      public uint CompressedSize;
      public ushort NameLength;
    }

    private sealed class EndOfCentralDirectory {
      public uint Signature;
      public ushort DiskNumber;
      public ushort DiskWithCentralDirectory;
      public ushort EntriesOnDisk;
      public ushort TotalEntries;
      public ushort CommentLength;
    }
  }

  ///     <summary>
  ///     IBEファイルのエントリ情報
  ///     </summary>
  internal sealed class IbeZipReaderEntryInfo {
    private string _fileName;

    private ZipEntry _entry;

    private long _offset;

    private long _length;

    private IbeFile _ibeFile;

    /// <param name="ibeFile"></param>
    /// <param name="fileName"></param>
    /// <param name="ze"></param>
    public IbeZipReaderEntryInfo(
      IbeFile ibeFile,
      string fileName,
      ZipEntry ze) {
      // Zip-route entry; offset and length stay 0, and reads go through the ZipEntry.
      this._ibeFile = ibeFile;
      this._fileName = fileName;
      this._entry = ze;
    }

    /// <summary>
    ///     コンストラクタ
    ///     </summary>
    public IbeZipReaderEntryInfo(
      IbeFile ibeFile,
      string fileName,
      long offset,
      long length) {
      // Scan-route entry; _entry stays null, so OpenEntryStream reads offset and length directly
      // from the file.
      this._ibeFile = ibeFile;
      this._fileName = fileName;
      this._offset = offset;
      this._length = length;
    }

    /// <summary>
    ///     ファイル名
    /// </summary>
    public string FileName() {
      return this._fileName;
    }

    /// <summary>
    ///     Ionic.Zip用ファイル情報
    ///     </summary>
    public ZipEntry GetZipEntry() {
      return this._entry;
    }

    /// <summary>
    /// オフセット
    ///     </summary>
    public long GetOffset() {
      return this._offset;
    }

    /// <summary>
    /// サイズ
    ///     </summary>
    public long GetSize() {
      return this._length;
    }
  }
}
