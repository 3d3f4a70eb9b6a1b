using System.Threading;

namespace GarbeLia.Core.Common.Configs {
    internal sealed partial class Application {
        /// <summary>
        /// The background work of an EbookOnly change: the changed setting is saved, unless a
        /// newer change has cancelled this run.
        /// </summary>
        private void EbookOnlyTask(CancellationToken token) {
            token.ThrowIfCancellationRequested();
            Save();
        }
    }
}
