namespace Dalneto.Utils.Threading
{
    using System;

    /// <summary>
    /// The event data that LimitedConcurrencyLevelEventHandler names; nothing in the tree raises
    /// that event.
    /// </summary>
    public class LimitedConcurrencyLevelErrorEventArgs : EventArgs
    {
    }
}
