using System;
using System.Collections.Generic;

namespace GarbeLia.Core.App.Store
{
	/// <summary>
	/// 更新チェック情報
	/// </summary>
	public class UpdateCheckInfo
	{
		/// <summary>
		/// バージョン
		/// </summary>
		public string Version { get; set; }
		/// <summary>
		/// 更新日
		/// </summary>
		public DateTime? UpdateDate { get; set; }
		/// <summary>
		/// ダウンロードページURL
		/// </summary>
		public string DownloadPageUrl { get; set; }
		/// <summary>
		/// リリースノート
		/// </summary>
		public IEnumerable<string> ReleaseNote { get; set; }
	}
}
