namespace Info.GarbeLia.Service
{
    /// <summary>
    /// One app control entry of AppControlsWrapper: what to do, for which OS and app versions, and
    /// when (Unix times, 0 for open).
    /// </summary>
    public class AppControlWrapper : Database.CCommonWrapper
    {
        public CLI_APP_CONTROL_TYPE type;
        public string os;
        public string osMinVer;
        public string osMaxVer;
        public string appMinVer;
        public string appMaxVer;
        public long notBefore;
        public long notAfter;
    }
}
