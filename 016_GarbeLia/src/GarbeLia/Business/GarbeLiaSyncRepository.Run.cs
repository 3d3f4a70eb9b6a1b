using System.Collections.Generic;
using GarbeLia.Two.SyncObject;
using GarbeLia.Two.ViewModel;
using Info.GarbeLia.Database;

namespace GarbeLia.Business
{
    /// <summary>
    /// The sync run and the cloud book registration that the repository's callbacks start.
    /// </summary>
    sealed partial class GarbeLiaSyncRepository
    {
        /// <summary>
        /// Runs one sync; the synchronizer waits for the server at most wait seconds and clears
        /// bSyncing through onSyncCompleted.
        /// </summary>
        private void SendOnSyncCompleted(int wait)
        {
            bSyncing = true;
            _Agent.sync(wait);
        }

        /// <summary>
        /// A reserved sync of the signed-in account runs now instead of after the end-of-sync
        /// wait.
        /// </summary>
        public void ForceSyncAtOnce()
        {
            SendSetSyncSucsess();
        }

        /// <summary>
        /// The sync host holds no pre-installed content, so there is nothing to copy for these
        /// programs.
        /// </summary>
        private void MakeTemplateThumbnails(string[] programIds)
        {
        }

        private void OnRegistCloudBook(string programId, string bookSyncId, int contentType)
        {
            // The reader receives the new book id (-1 when none) with the program id.
            IpcSyncHost.GetInstance().NotifyCloudbookRegistered(programId, bookSyncId, RegistCloudBook(programId, bookSyncId, contentType));
        }

        private void OnRegistCloudBooks(List<IpcRemoteSyncObject.RegistCloudBookEventArgs> cloudBooks)
        {
            List<IpcRemoteSyncObject.RegistCloudbookCompletedStatus> statuses = new List<IpcRemoteSyncObject.RegistCloudbookCompletedStatus>();
            foreach (IpcRemoteSyncObject.RegistCloudBookEventArgs book in cloudBooks)
            {
                int bookId = RegistCloudBook(book.ProgramId, book.BookSyncID, book.ContentType);
                statuses.Add(bookId > 0 ? new IpcRemoteSyncObject.RegistCloudbookCompletedStatus(book.ProgramId, bookId) : new IpcRemoteSyncObject.RegistCloudbookCompletedStatus());
            }
            IpcSyncHost.GetInstance().NotifyMultiCloudbookRegistered(statuses);
        }

        /// <summary>
        /// Fetches the book's bibliography from the sync server and stores it in the library;
        /// returns the new book id, or -1 when the server gives none.
        /// </summary>
        private static int RegistCloudBook(string programId, string bookSyncId, int contentType)
        {
            SyncProgramWrapper program = new SyncServiceWrapper().getBibliography(programId, bookSyncId, (CLI_SYNC_CONTENT_TYPE)contentType);
            if (program == null || !ViewModelLocator.GetCommonRepository().SaveProgramDetail(program))
            {
                return -1;
            }
            return ViewModelLocator.GetCommonRepository().GetBookIdByProductId(programId);
        }
    }
}
