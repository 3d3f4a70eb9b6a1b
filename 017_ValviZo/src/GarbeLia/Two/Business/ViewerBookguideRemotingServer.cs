/*
 * Receives requests from another process over .NET remoting and hands them on to the IPC
 * repository. DownloadEbook, RegistCloudBook, SetRateCurrentBook and NotifyBookOpenByBookguide
 * each write a trace message and then raise the static RequestReceived event. Downloads and
 * ratings are queued onto the WPF dispatcher, so the remote caller returns before the repository
 * work runs. GetDownloadProgress and GetBookIdOfRegistCloudBook are answered in place, without any
 * repository call.
 */
using GarbeLia.Two.ViewModel;
using Dalneto.Utils.Diagnostics;
using Dalneto.Utils.Net;
using System;
using System.Resources;

namespace GarbeLia.Two.Business
{
    internal class ViewerBookguideRemotingServer : MarshalByRefObject
    {
        public ViewerBookguideRemotingServer()
        {

        }

        /// <summary>
        /// Static, so listeners subscribe on the type rather than on whichever instance the
        /// remoting layer creates; OnRequestReceived raises it before each handled request's own
        /// work.
        /// </summary>
        public static event EventHandler RequestReceived;

        public void DownloadEbook(int bookId)
        {
            Trace.Debug(0, GarbeLiaResID_Object.msg_GarbeLiaRemoteServer_downloadEbook);
            OnRequestReceived();
            // The repository's DownloadEbook takes an array, so the single id is wrapped in a
            // one-element array.
            int[] bookIds = new int[1];
            bookIds[0] = bookId;
            // BeginInvoke queues the work on the application's UI dispatcher and returns at once;
            // ContextIdle priority lets pending higher-priority UI work run first.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)(() =>
            {
                ViewModelLocator.GetIpcRepository().DownloadEbook(bookIds);
            }));
        }

        public int GetDownloadProgress(int bookId, out int progress, out DownloadTask.DownloadState state, out string filePath)
        {
            state = DownloadTask.DownloadState.Error;
            progress = -1;
            filePath = string.Empty;
            return -1;
        }

        public void RegistCloudBook(string itemId)
        {
            Trace.Debug(0, GarbeLiaResID_Object.msg_GarbeLiaRemoteServer_registCloudBook);
            OnRequestReceived();

            // Unlike downloads and ratings, this repository call runs directly on the calling
            // thread, with an empty string and 0 passed for the other two arguments.
            ViewModelLocator.GetIpcRepository().NotifyBookUpdated(itemId, string.Empty, 0);
        }

        public int GetBookIdOfRegistCloudBook(string itemId)
        {
            return -1;
        }

        private void OnRequestReceived()
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            EventHandler handler = RequestReceived;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void SetRateCurrentBook(int bookID, int rate)
        {
            Trace.Debug(0, GarbeLiaResID_Object.msg_GarbeLiaRemoteServer_setRate);
            OnRequestReceived();

            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)(() =>
            {
                ViewModelLocator.GetIpcRepository().SetRateCurrentBook(bookID, rate);
            }));
        }

        /// <summary>
        /// Only logs and raises RequestReceived; no repository call follows.
        /// </summary>
        public void NotifyBookOpenByBookguide(int bookID)
        {
            Trace.Debug(0, GarbeLiaResID_Object.msg_GarbeLiaRemoteServer_bookid);
            OnRequestReceived();
        }
    }
}
