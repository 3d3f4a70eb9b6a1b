/*
 * Describes a book's rental flag and separate reading and download limits. Each limit is a Limit
 * with optional limit and notification dates and an expired flag. A generic extension method
 * supplies a fallback value whenever its receiver is null, which lets the Limit checks treat a
 * missing date as a default answer.
 */
namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 利用制限情報
    /// </summary>
    public class AvailableLimit
    {
        public class Limit
        {
            public bool Expired { get; set; }
            public System.DateTime? LimitDate { get; set; }
            public System.DateTime? NotificationDate { get; set; }
            public bool IsLimitDateExpired(System.DateTime compareDate)
            {
                // A missing LimitDate counts as no limit and never expires; the comparison is
                // strict, so a LimitDate equal to compareDate is not yet expired.
                return (LimitDate.IfNull(x => x < compareDate, false));
            }
            public bool IsLimitNotificationNeeded(System.DateTime compareDate)
            {
                // Once the limit has passed, no notification is needed; otherwise a missing
                // NotificationDate means notify, as does one earlier than compareDate.
                if (IsLimitDateExpired(compareDate)) { return false; }
                return (NotificationDate.IfNull(x => x < compareDate, true));
            }
        }

        public bool RentalFlag { get; set; }
        /// <summary>
        /// 閲覧制限情報
        /// </summary>
        public Limit ReadingLimit { get; set; }
        /// <summary>
        /// ダウンロード制限情報
        /// </summary>
        public Limit DownloadLimit { get; set; }
    }

    /// <summary>
    /// 制限情報の便利メソッド
    /// </summary>
    public static class AvailableLimitExtends
    {
        /// <summary>
        /// null の場合に安全に処理を行う
        /// </summary>
        /// <typeparam name="TVal">引数の型</typeparam>
        /// <typeparam name="TRet">返却値の型</typeparam>
        /// <param name="val">チェック対象</param>
        /// <param name="ret">null でない場合に実行する</param>
        /// <param name="ifNull">null の場合は渡され値を返却する</param>
        public static TRet IfNull<TVal, TRet>(this TVal val, System.Func<TVal, TRet> ret, TRet ifNull)
        {
            // For a nullable DateTime without a value, val == null is true, so ret is only invoked
            // with a date that is present.
            if (val == null) return ifNull;
            return ret(val);
        }
    }
}
