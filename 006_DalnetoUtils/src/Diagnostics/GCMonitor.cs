/*
 * Holds a settable flag, which starts as true, and hands out MemoryInfo snapshots. GCCollect
 * passes true and GetMemoryInfo passes false to the private GetMemoryInfo, which builds a new
 * MemoryInfo on each call. MemoryInfo is a plain holder of four long counters.
 */
namespace Dalneto.Utils.Diagnostics
{
    using System;

    public static class GCMonitor
    {
        private static bool _ignoreNotifyFinalize = true;

        public static bool IgnoreNotifyFinalize
        {
            get { return _ignoreNotifyFinalize; }
            set { _ignoreNotifyFinalize = value; }
        }

        public static void NotifyFinalize(Type type)
        {
        }

        public static MemoryInfo GCCollect()
        {
            return GetMemoryInfo(true);
        }

        public static MemoryInfo GetMemoryInfo()
        {
            return GetMemoryInfo(false);
        }

        private static MemoryInfo GetMemoryInfo(bool forceFullCollection)
        {
            var memoryInfo = new MemoryInfo()
            {
                GCTotalMemory = 0,
                WorkingSet64 = 0,
                VirtualMemorySize64 = 0,
                PrivateMemorySize64 = 0,
            };
            return memoryInfo;
        }

        public class MemoryInfo
        {
            public long GCTotalMemory { get; set; }
            public long WorkingSet64 { get; set; }
            public long VirtualMemorySize64 { get; set; }
            public long PrivateMemorySize64 { get; set; }
        }
    }
}
