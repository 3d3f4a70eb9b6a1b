/*
 * Declares a handler delegate that receives LimitedConcurrencyLevelErrorEventArgs.
 */
using System.Security;

namespace Dalneto.Utils.Threading
{
    using System.Collections.Concurrent;

    public delegate void LimitedConcurrencyLevelEventHandler(object sender, LimitedConcurrencyLevelErrorEventArgs args);
}
