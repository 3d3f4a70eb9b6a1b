/*
 * Notification kinds use the distinct bits 1, 2 and 4, so they can be combined with bitwise OR.
 */
namespace Info.GarbeLia.Service
{
    /// <summary>通知設定情報の通知種別</summary>
    public enum CLI_NOTIFY_TYPE
    {
        NOTIFY_TYPE_SEQUEL = 1,

        NOTIFY_TYPE_DIGITALIZED = 2,

        NOTIFY_TYPE_RESERVE = 4,
    }
}
