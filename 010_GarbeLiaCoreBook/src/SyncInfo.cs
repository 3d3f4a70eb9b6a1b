using System;

namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 同期情報
    /// </summary>
    public class SyncInfo
    {
        /// <summary>
        /// 排他制御
        /// </summary>
        public long Revision { get; set; }
        /// <summary>
        /// 最終更新
        /// </summary>
        public DateTime? LastUpdate { get; set; }
    }
}
