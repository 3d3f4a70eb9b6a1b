/*
 * Purchase device kinds: apart from paper's zero, each value is a distinct power of two, so
 * several kinds can be combined with bitwise OR without overlapping.
 */
namespace Info.GarbeLia.Database
{
    public enum CLI_PURCHASE_DEVICE_TYPE
    {
        PURCHASE_DEVICE_PAPER = 0, // 紙書籍
        PURCHASE_DEVICE_PC = 1, // パソコン
        PURCHASE_DEVICE_IPHONE = 2, // iphone/ipod
        PURCHASE_DEVICE_IPHONE4 = 4, // iphone4
        PURCHASE_DEVICE_IPAD = 8,		//ipad
        PURCHASE_DEVICE_ANDROID = 16, //scharp
        PURCHASE_DEVICE_ANDROIDTAB = 32	// samsung
    }
}
