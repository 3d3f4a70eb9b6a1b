/*
 * Exposes a percentage and an event that signals when it changes.
 */
namespace Dalneto.Utils.Threading
{
    using System;

    public interface IProgress
    {
        event EventHandler ProgressChanged;
        int ProgressPercentage { get; }
    }
}
