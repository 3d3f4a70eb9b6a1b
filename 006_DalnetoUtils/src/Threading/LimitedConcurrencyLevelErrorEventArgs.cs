namespace Dalneto.Utils.Threading
{
    using System;

    /// <summary>
    /// Carries the exception that a task of the limited concurrency scheduler raised.
    /// </summary>
    public class LimitedConcurrencyLevelErrorEventArgs : EventArgs
    {
        public LimitedConcurrencyLevelErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
