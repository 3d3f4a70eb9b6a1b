/*
 * Notification settings for one device: its token, its device kind, on/off flags for sequel,
 * digitized and forthcoming-book notices, and an integer environment value.
 */
namespace Info.GarbeLia.Service
{
    public class NotificationServiceInformationWrapper : Database.CCommonWrapper
    {
        public string deviceToken;
        public CLI_NOTIFY_DEVICE_TYPE deviceType;
        public bool notificationSequelPublished;
        public bool notificationBookDigitalized;
        public bool notificationForthcomingBooks;
        public int environment;
    }
}
