/*
 * Sequel-published information: a title ID, the title, its kana reading and a notification flag.
 */
namespace Info.GarbeLia.Service
{
    public class SequelPublishedInformationWrapper : Database.CCommonWrapper
    {
        public string titleId;
        public string title;
        public string titleKana;
        public bool notificationFlag;
    }
}
