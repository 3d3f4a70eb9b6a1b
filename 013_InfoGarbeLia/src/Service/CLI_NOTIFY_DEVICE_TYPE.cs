/*
 * Device kinds for notification settings: iOS is 1 and Android is 2.
 */
namespace Info.GarbeLia.Service
{
    /// <summary>通知設定情報のデバイス種別</summary>
    public enum CLI_NOTIFY_DEVICE_TYPE
    {
        NOTIFY_DEVICE_IOS = 1,

        NOTIFY_DEVICE_ANDROID = 2,
    }
}
