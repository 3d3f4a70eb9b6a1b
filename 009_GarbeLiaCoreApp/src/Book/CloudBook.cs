/*
 * Builds a cloud-stored book from a SyncProgramWrapper cache entry. It copies the title, kana,
 * authors, publisher, thumbnail, purchase date and program id, and maps the purchase device type
 * to a sync content type. The wrapper is kept so that SyncIDStr can read its syncId later.
 */
using System;
using System.Collections.Generic;
using GarbeLia.Core.Book;

using Info.GarbeLia.Database;
using Dalneto.Controls.Utils;
using System.Reflection;

namespace GarbeLia.Core.App.Book
{
	/// <summary>
	/// クラウドに格納された書籍を表す
	/// </summary>
	[System.Reflection.Obfuscation(Feature = "properties renaming", ApplyToMembers = true)]
	public class CloudBook : BookBase
	{
		/// <summary>
		/// Set only by the wrapper constructor and read by SyncIDStr, so it stays null for books
		/// made with the parameterless constructor.
		/// </summary>
		private SyncProgramWrapper _spw = null;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CloudBook()
		{
			
		}
		/// <summary>
		/// クラウドから取得したデータキャッシュ情報(SyncProgramWrapper)からインスタンスを生成する。
		/// Idは省略してタイトル等を抽出する。
		/// </summary>
		public CloudBook(SyncProgramWrapper spw)
		{
			_spw = spw;
			Title = spw.title;
			TitleKana = spw.titleKana;
			List<Author> authors = new List<Author>();
			// A null authorArray leaves Authors as an empty list, never null.
			if (spw.authorArray != null) {
		        foreach (AuthorWrapper aw in spw.authorArray) {
		            Author c = new GarbeLia.Core.Book.Author(aw);
		            authors.Add(c);
		        }
			}
			Authors = authors;
			Publisher = spw.publisherStr;
			// publisherStr takes priority, and the nested publisher's name is used only when
			// publisherStr is null or empty. For example, publisherStr "" with publisher.name "A"
			// gives "A". With no publisher object, Publisher keeps the empty or null string.
			if (String.IsNullOrEmpty(spw.publisherStr)) {
                if (spw.publisher != null) {
					Publisher = spw.publisher.name;
                }
			}
			ThumbnailUrl = spw.thumbnailUrl;
			// BuyDate comes from the cache's createDate through the FromUnixTime extension.
			BuyDate = spw.createDate.FromUnixTime();
			ProgramId = spw.programId;
	        // Any purchase type not matched by a later case, including values caught by default,
	        // becomes CLI_STORE_CONTENT. Only the PDF and unknown types map elsewhere.
	        switch (spw.purchaseDeviceType) {
	            case CLI_LOCAL_PURCHASE_TYPE.PTT_STORE_FILE_READERSTORE:
	            case CLI_LOCAL_PURCHASE_TYPE.PTT_STORE_FILE_CONTENTSJP:
	            case CLI_LOCAL_PURCHASE_TYPE.PTT_STORE_FILE_3Q:
                default:
	                SyncContentType = CLI_SYNC_CONTENT_TYPE.CLI_STORE_CONTENT;
	                break;
	            case CLI_LOCAL_PURCHASE_TYPE.PTT_PDF_FILE_CONTENTSJP:
	                SyncContentType = CLI_SYNC_CONTENT_TYPE.CLI_READERSTORE_PDF;
	                break;
	            case CLI_LOCAL_PURCHASE_TYPE.UNKOWN_CONTENTSJP:
                    SyncContentType = CLI_SYNC_CONTENT_TYPE.CLI_OTHER_CONTENT;
	                break;
	        }
		}
		
		/// <summary>
		/// 同期ID（文字列）
		/// </summary>
		public string SyncIDStr
		{
			get
			{
				// Books built without a wrapper report an empty string rather than null.
				if (_spw != null)
					return _spw.syncId;
				return "";
			}
		}
		/// <summary>
		/// 書名カナ（表示用）
		/// </summary>
		public string TitleKana { get; set; }
		/// <summary>
		/// 著者
		/// </summary>
		public IEnumerable<Author> Authors { get; set; }
		/// <summary>
		/// 出版社
		/// </summary>
		public string Publisher { get; set; }
		/// <summary>
		/// サムネイルのURL
		/// </summary>
		public string ThumbnailUrl { get; set; }
		/// <summary>
		/// ストア購入日
		/// </summary>
		public DateTime BuyDate { get; set; }
		/// <summary>
		/// 本のタイプ
		/// </summary>
		public CLI_SYNC_CONTENT_TYPE SyncContentType { get; set; }
	}
}
