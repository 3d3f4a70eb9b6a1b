/*
 * Watches the sync host for notices on repeating loops. Each HostProcessState method makes one
 * blocking request to the owner's ipcSyncObj, keyed by this process's id, and hands the answer to
 * the owner's matching event. BackgroundTaskState.Run repeats one such method until its token is
 * cancelled. Subscribers are called on whatever thread runs that loop.
 */
using System.Collections.Generic;
using System.Linq;
using GarbeLia.Two.SyncObject;

internal sealed partial class IpcBookRepository {
    /// <summary>
    /// One watcher for each notice of the sync host, in the host's order. Each call waits in the
    /// host's request method for this process until the host sends the notice (or CancelWait
    /// releases the wait), then raises the matching event. The host's sync-completed notice has
    /// no watcher, as 16 events are registered.
    /// </summary>
    private sealed partial class HostProcessState {
        public void RegisterRemoteEvent1() {
            // The start result goes to the event as it comes, without a null check.
            owner.statusChangedEvent?.Invoke(owner.ipcSyncObj.SyncStartRequest(processId));
        }

        public void RegisterRemoteEvent2() {
            var status = owner.ipcSyncObj.SyncShelfRequest(processId);
            // A null status raises no event; otherwise its result and the two updated shelf ids
            // are handed on as separate arguments.
            if (status != null) {
                owner.bookChangesEvent?.Invoke(status.Result, status.UpdatedBookShelfIds, status.UpdatedSmartShelfId);
            }
        }

        public void RegisterRemoteEvent3() {
            // The book result is passed on without a null check.
            owner.progressChangedEvent?.Invoke(owner.ipcSyncObj.SyncBookRequest(processId));
        }

        public void RegisterRemoteEvent4() {
            var status = owner.ipcSyncObj.SyncReadingInfoRequest(processId);
            if (status != null) {
                owner.shelfItemsChangedEvent?.Invoke(status.Result, status.UpdatedReadingBooks);
            }
        }

        public void RegisterRemoteEvent5() {
            // The annotation result is passed on without a null check, like the start and book
            // results.
            owner.idChangedEvent?.Invoke(owner.ipcSyncObj.SyncAnnotationRequest(processId));
        }

        public void RegisterRemoteEvent6() {
            var status = owner.ipcSyncObj.SyncProcessRequest(processId);
            if (status != null) {
                // The process type and the process value go to the event separately.
                owner.rangeChangedEvent?.Invoke(status.Type, status.Process);
            }
        }

        public void RegisterRemoteEvent7() {
            var status = owner.ipcSyncObj.RegistCloudbookCompletRequest(processId);
            if (status != null) {
                owner.bookItemChangedEvent?.Invoke(ToSelection(status));
            }
        }

        public void RegisterRemoteEvent8() {
            var status = owner.ipcSyncObj.RegistMultiCloudbookCompletRequest(processId);
            // The status and its completed list must both be present. Each entry becomes its own
            // SelectionState, so the event gets a new list in the host's order.
            if (status != null && status._registCompletedList != null) {
                owner.bookListChangedEvent?.Invoke(status._registCompletedList.Select(ToSelection).ToList());
            }
        }

        public void RegisterRemoteEvent9() {
            // The account-changed result is passed on without a null check.
            owner.downloadCountChangedEvent?.Invoke(owner.ipcSyncObj.SyncAccountChangedRequest(processId));
        }

        public void RegisterRemoteEvent10() {
            var status = owner.ipcSyncObj.StartDownloadRequest(processId);
            if (status != null) {
                // The four download fields are passed as separate event arguments: book id, url,
                // format id and the encrypt value.
                owner.fileListChangedEvent?.Invoke(status.bookId, status.url, status.formatId, status.encrypt);
            }
        }

        public void RegisterRemoteEvent11() {
            var status = owner.ipcSyncObj.DoDownloadsRequest(processId);
            if (status != null) {
                owner.idsChangedEvent?.Invoke(status.BookIds);
            }
        }

        public void RegisterRemoteEvent12() {
            List<BackgroundChangedBookshelf> bookshelves = owner.ipcSyncObj.RegistBackgroundChangedRequest(processId);
            // The shelf list is forwarded without a null check, so subscribers get null if the
            // host answers with none.
            owner.bookshelfChangedEvent?.Invoke(bookshelves);
        }

        public void RegisterRemoteEvent13() {
            var status = owner.ipcSyncObj.StartThumbnailDownloadRequest(processId);
            if (status != null) {
                owner.namedValueChangedEvent?.Invoke(status.bookId, status.url);
            }
        }

        public void RegisterRemoteEvent14() {
            var status = owner.ipcSyncObj.DoThumbnailsDownloadRequest(processId);
            if (status != null) {
                // Book ids and urls go out as two separate collections, in the form the host gave
                // them.
                owner.idNameChangedEvent?.Invoke(status.BookIds, status.urls);
            }
        }

        public void RegisterRemoteEvent15() {
            var status = owner.ipcSyncObj.RegistReservationBooksDeliveryRequest(processId);
            if (status != null) {
                owner.idListChangedEvent?.Invoke(status.BookDeliveryResult, status.BookIdList);
            }
        }

        public void RegisterRemoteEvent16() {
            var status = owner.ipcSyncObj.SyncErrorInfoRequest(processId);
            if (status != null) {
                // The host's error code and message are passed on unchanged.
                owner.errorOccurredEvent?.Invoke(status.ErrorCode, status.ErrorMessage);
            }
        }

        /// <summary>
        /// A registered book: its program id as the key and the book id it got (-1 when none).
        /// </summary>
        private static SelectionState ToSelection(IpcRemoteSyncObject.RegistCloudbookCompletedStatus status) {
            // For example, a status with book id -1 gives a selection whose current index is -1,
            // keyed by the program id.
            SelectionState selection = new SelectionState();
            selection.SetCurrentKey(status.RegisteredProgramId);
            selection.SetCurrentIndex(status.RegisteredBookId);
            return selection;
        }
    }

    private sealed partial class BackgroundTaskState {
        /// <summary>
        /// Runs the watcher again after each notice until the shared token is cancelled or the
        /// host can no longer be reached.
        /// </summary>
        public void Run() {
            // The try wraps the whole loop, so a RemotingException from any call ends this watcher
            // for good, without an error. Any other exception leaves Run.
            try {
                // The token is checked only between calls. Cancelling does not interrupt a call
                // that is already waiting in the host.
                while (!token.IsCancellationRequested) {
                    action();
                }
            }
            catch (System.Runtime.Remoting.RemotingException) {
            }
        }
    }
}
