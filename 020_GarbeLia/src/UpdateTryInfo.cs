namespace GarbeLia
{
    /// <summary>
    /// How long an update try waits before the next one.
    /// </summary>
    internal enum UpdateTryWaitMode
    {
        None
    }

    internal sealed partial class AppInfo
    {
        public sealed partial class UpdateTryInfo
        {
            private void setContinueNextTry(bool value) { _isContinueNextTry = value; }

            private void setTryWaitMode(UpdateTryWaitMode value) { _waitMode = value; }
        }
    }
}
