using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Book
{
    /// <summary>
    /// 購買アイテム
    /// </summary>
    public class Item
    {
        public enum PurchaseDeviceType
        {
            /// <summary>インポート</summary>
            Import = 0,
            /// <summary>iOS</summary>
            iOS = 1,
            /// <summary>Android</summary>
            Android = 2,
            /// <summary>PC</summary>
            PC = 3
        }
        /// <summary>
        /// Item types are compared as three-digit, zero-padded strings.
        /// </summary>
        public const string ITEMTYPE_PAPER = "000";
        public const string ITEMTYPE_EBOOK = "100";

        // デバイス区分
        public const ulong DEVICE_PC = 1;               // PC
        /// <summary>
        /// All 64 bits set; stored as -1 in a signed 64-bit column.
        /// </summary>
        public const ulong DEVICE_ALL = 0xFFFFFFFFFFFFFFFF;     // 全デバイス

        public int Id { get; set; }
        /// <summary>
        /// ストアが提供する購入アイテム情報であるItemId
        /// <remarks>
        /// ストアの提供する Item の ItemId である
        /// ローカルストレージの連携情報は、購買アイテムのItemIdのみをキーに扱う
        /// </remarks>
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// New items are paper until ItemType is set, so IsEbook is false by default.
        /// </summary>
        private string _itemType = ITEMTYPE_PAPER;
        /// <summary>
        /// ItemType を取得または設定します。ストアの提供する Item の ItemType である
        /// </summary>
        public string ItemType
        {
            get { return _itemType; }
            // "1" is stored as "001". A null value throws; longer strings are kept unchanged.
            set { _itemType = value.PadLeft(3, '0'); }
        }
        /// <summary>
        /// ファイルサイズを取得または設定します。
        /// </summary>
        public string Size { get; set; }
        /// <summary>
        /// 書籍ファイルを取得または設定します。
        /// </summary>
        public IEnumerable<EbookFile> File { get; set; }
        /// <summary>
        /// 閲覧可能デバイスをビットマスクで取得または設定します。
        /// </summary>
        /// <remarks>
        /// DEVICE_ALL は pgsql のとき、-1
        /// pgsql は int64 以上無理
        /// 落とせないデバイスにするときは、
        /// ITEM_DEVICE_TYPE_CODE_PC:1 + ITEM_DEVICE_TYPE_CODE_iPhone:4 + ITEM_DEVICE_TYPE_CODE_Android:8        
        /// </remarks>
        private ulong _deviceTypeCode = DEVICE_PC;
        /// <summary>
        /// Defaults to PC only.
        /// </summary>
        public ulong DeviceTypeCode {
            get{ return _deviceTypeCode; }
            set { _deviceTypeCode = value; }
        }
        /// <summary>
        /// 閲覧可能デバイスをビットマスクで取得または設定します。
        /// </summary>
        /// <remarks>
        /// DEVICE_ALL は pgsql のとき、-1
        /// pgsql は int64 以上無理
        /// 落とせないデバイスにするときは、
        /// ITEM_DEVICE_TYPE_CODE_PC:1 + ITEM_DEVICE_TYPE_CODE_iPhone:4 + ITEM_DEVICE_TYPE_CODE_Android:8        
        /// </remarks>
        public string DeviceTypeCodeText
        {
            set
            {
                // A blank value resets to PC only; a negative string is read as the signed column
                // value (-1 is DEVICE_ALL); a non-numeric string throws.
                DeviceTypeCode =
                    string.IsNullOrWhiteSpace(value)
                    ? DEVICE_PC
                    : value.TrimStart().StartsWith("-")
                    ? unchecked((ulong)Int64.Parse(value))
                    : UInt64.Parse(value);
            }
        }
        /// <summary>
        /// 購入端末の区分を取得または設定します。設定する場合は <see cref="PurchaseDeviceType"/> 列挙型の値を指定してください。
        /// </summary>
        public short? PurchaseDevice { get; set; }
        /// <summary>
        /// ストアの受け取ったレビューの識別子を取得または設定します。
        /// </summary>
        /// <remarks>
        /// 購入アイテムに紐づくストアのアイテムはレビュー
        /// レビューのReviewIdのみをキーに扱う
        /// </remarks>
        public string ReviewId { get; set; }
        /// <summary>
        /// ストアに保管されたレビューの識別子の集まりを取得または設定します。
        /// </summary>
        public string[] StockReviewId { get; set; }
        /// <summary>
        /// ストアの受け取った購入の識別子を取得または設定します。
        /// </summary>
        public string OrderId { get; set; }
        /// <summary>
        /// ストアに保管された購入の識別子の集まりを取得または設定します。
        /// </summary>
        public string[] StockOrderId { get; set; }

        #region ReadOnly

        /// <summary>
        /// 電子書籍判定を取得します。
        /// </summary>
        public bool IsEbook {
            get {
                // Compared numerically, so "0" and "000" are both paper. A non-numeric ItemType
                // throws.
                return (int.Parse(ItemType) == int.Parse(ITEMTYPE_PAPER)) ? false : true;
            }
        }

        /// <summary>
        /// 閲覧可能デバイスの判定。
        /// trueならPCで閲覧可能、falseなら不可。
        /// </summary>
        public bool IsEnableForPC
        {
            get
            {
                // Paper items always count as PC-enabled; e-books need bit 1 set.
                return (IsEbook == false || ((DeviceTypeCode & DEVICE_PC) > 0));
            }
        }
        #endregion ReadOnly
    }
}
