namespace Info.GarbeLia.Service
{
    /// <summary>
    /// One app control entry of AppControlsWrapper.
    /// </summary>
    public class AppControlWrapper : Database.CCommonWrapper
    {
        public CLI_APP_CONTROL_TYPE type;
        public string message;
        public string url;
    }
}
