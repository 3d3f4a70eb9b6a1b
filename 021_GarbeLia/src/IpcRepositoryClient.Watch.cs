/*
 * Lets the viewer wait on the sync host's notices over remoting. Each WatchState method makes one
 * blocking call on the host's remote object with this process's id, then raises the matching owner
 * event with the fields of what comes back. Where a status object is returned, a null status
 * raises nothing; the calls that return an int, and the bookshelf list, always raise their event.
 * TaskState.Run repeats one such method, so after each notice is handled the wait begins again
 * until the shared token is cancelled or the host is unreachable. Events are raised on whatever
 * thread runs Run.
 */
using System.Collections.Generic;
using System.Linq;
using GarbeLia.Two.SyncObject;

internal sealed partial class IpcRepositoryClient
{
    /// <summary>
    /// One watcher for each notice of the sync host. Each call waits in the host's request method
    /// for this process until the host sends the notice (or CancelWait releases the wait), then
    /// hands it to the bookshelf handlers through the matching event. The host's sync-completed
    /// notice has no watcher: its (type, result) pair has no event left over.
    /// </summary>
    private sealed partial class WatchState
    {
        public void RegistGetUserListCallBack()
        {
            // The code is passed on as returned, whether it reports success or failure.
            int result = owner.remoteSyncObject.SyncStartRequest(processId);
            owner.ResultCodeCallbackEvent?.Invoke(result);
        }

        public void RegistGetBookInfoByBookIdCallBack()
        {
            var status = owner.remoteSyncObject.SyncShelfRequest(processId);
            if (status != null)
            {
                // Passes three fields of the status, in the order the event takes them: result,
                // updated bookshelf ids, updated smart shelf id.
                owner.IdChangesCallbackEvent?.Invoke(status.Result, status.UpdatedBookShelfIds, status.UpdatedSmartShelfId);
            }
        }

        public void RegistGetBookInfoByGroupIdCallBack()
        {
            int result = owner.remoteSyncObject.SyncBookRequest(processId);
            owner.ProgressCallbackEvent?.Invoke(result);
        }

        public void RegistGetBooksByBookshelfCallBack()
        {
            var status = owner.remoteSyncObject.SyncReadingInfoRequest(processId);
            if (status != null)
            {
                owner.IdListCallbackEvent?.Invoke(status.Result, status.UpdatedReadingBooks);
            }
        }

        public void RegistReviseBooksByBookshelfCallBack()
        {
            int result = owner.remoteSyncObject.SyncAnnotationRequest(processId);
            owner.StatusCallbackEvent?.Invoke(result);
        }

        public void RegistGetMyBookshelfCallBack()
        {
            var status = owner.remoteSyncObject.SyncProcessRequest(processId);
            if (status != null)
            {
                owner.IntPairCallbackEvent?.Invoke(status.Type, status.Process);
            }
        }

        public void RegistGetMyBookshelfChangedCallBack()
        {
            var status = owner.remoteSyncObject.RegistCloudbookCompletRequest(processId);
            if (status != null)
            {
                // A single registered book, turned into a cursor by ToCursor.
                owner.ItemCallbackEvent?.Invoke(ToCursor(status));
            }
        }

        public void RegistGetGroupBookshelfCallBack()
        {
            var status = owner.remoteSyncObject.RegistMultiCloudbookCompletRequest(processId);
            // Both checks are needed because the list field can be null even when the status is
            // not. An empty list still raises the event, with an empty list.
            if (status != null && status._registCompletedList != null)
            {
                owner.ItemListCallbackEvent?.Invoke(status._registCompletedList.Select(ToCursor).ToList());
            }
        }

        public void RegistGetGroupBookshelfChangedCallBack()
        {
            int result = owner.remoteSyncObject.SyncAccountChangedRequest(processId);
            owner.CountCallbackEvent?.Invoke(result);
        }

        public void RegistGetSharedBookshelfCallBack()
        {
            var status = owner.remoteSyncObject.StartDownloadRequest(processId);
            if (status != null)
            {
                owner.SyncStatusCallbackEvent?.Invoke(status.bookId, status.url, status.formatId, status.encrypt);
            }
        }

        public void RegistGetSharedBookshelfChangedCallBack()
        {
            var status = owner.remoteSyncObject.DoDownloadsRequest(processId);
            if (status != null)
            {
                owner.IdsCallbackEvent?.Invoke(status.BookIds);
            }
        }

        public void RegistGetBooksBackgroundChangedBookshelfCallBack()
        {
            // The list is handed on exactly as returned, with no null check, so handlers may
            // receive null.
            List<BackgroundChangedBookshelf> bookshelves = owner.remoteSyncObject.RegistBackgroundChangedRequest(processId);
            owner.BookshelfChangedCallbackEvent?.Invoke(bookshelves);
        }

        public void RegistGetBooksWhichServerAllocationKindChangedCallBack()
        {
            var status = owner.remoteSyncObject.StartThumbnailDownloadRequest(processId);
            if (status != null)
            {
                owner.IntStringCallbackEvent?.Invoke(status.bookId, status.url);
            }
        }

        public void RegistGetBookStoreCallBack()
        {
            var status = owner.remoteSyncObject.DoThumbnailsDownloadRequest(processId);
            if (status != null)
            {
                owner.IdsAndNamesCallbackEvent?.Invoke(status.BookIds, status.urls);
            }
        }

        public void RegistGetBookListCallBack()
        {
            var status = owner.remoteSyncObject.RegistReservationBooksDeliveryRequest(processId);
            if (status != null)
            {
                owner.IntListCallbackEvent?.Invoke(status.BookDeliveryResult, status.BookIdList);
            }
        }

        public void RegistGetRecomDisplayCountCallBack()
        {
            var status = owner.remoteSyncObject.SyncErrorInfoRequest(processId);
            if (status != null)
            {
                owner.ErrorCallbackEvent?.Invoke(status.ErrorCode, status.ErrorMessage);
            }
        }

        /// <summary>
        /// A registered book: its program id and the book id it got (-1 when none).
        /// </summary>
        private static SyncCursor ToCursor(IpcRemoteSyncObject.RegistCloudbookCompletedStatus status)
        {
            // The program id goes in as the token and the book id as the revision. For example,
            // program id 7 with no book gives a cursor with token 7 and revision -1.
            SyncCursor cursor = new SyncCursor();
            cursor.SetToken(status.RegisteredProgramId);
            cursor.SetRevision(status.RegisteredBookId);
            return cursor;
        }
    }

    private sealed partial class TaskState
    {
        /// <summary>
        /// Runs the watcher again after each notice until the shared token is cancelled or the
        /// host can no longer be reached.
        /// </summary>
        public void Run()
        {
            // Only RemotingException is caught. Any other exception, including one thrown by an
            // event handler inside work, leaves Run.
            try
            {
                // The token is checked only between calls, so cancelling does not end a wait
                // already in progress. The loop stops after that call returns, for example when
                // CancelWait releases it.
                while (!token.IsCancellationRequested)
                {
                    work();
                }
            }
            catch (System.Runtime.Remoting.RemotingException)
            {
            }
        }
    }
}
