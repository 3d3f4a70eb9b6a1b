/*
 * Keeps one process-wide image cache keyed by path, filled in the background from a queue of local
 * paths, and a placeholder image loaded on first request. QueueThumbnail adds a path and, unless a
 * drain is flagged as running, starts a task that dequeues every pending path, builds a thumbnail
 * for each and caches those with positive width and height. The task's continuation marks any
 * exceptions handled and clears the flag. GetThumbnail reads the same cache, and change listeners
 * attach to it through StoreWeakEventManager. All members are static, so the instance constructor
 * sets up nothing they use.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Dalneto.Utils.Media.Imaging;

namespace GarbeLia.Core.Library.Models
{
    #region ThumbnailCache

    sealed class ThumbnailCache
    {
        #region Private Static Member Variables

        /// <summary>
        /// Paths waiting for a thumbnail, shared between callers of QueueThumbnail and the drain
        /// task, hence the concurrent queue.
        /// </summary>
        private static ConcurrentQueue<string> pendingLocalThumbnailPathes = new ConcurrentQueue<string>();
        private static ImageCache instance;
        /// <summary>
        /// True while a drain task runs; read and written only through the locked accessors below.
        /// </summary>
        private static bool isCachingLocalThumbnails;
        private static object isCachingLocalThumbnailsLocker = new object();
        /// <summary>
        /// Guards the null check and assignment in GetPlaceholderImage so concurrent callers load
        /// the resource only once.
        /// </summary>
        private static object defaultLocalThumbnailCreationLocker = new object();
        private static ImageSource defaultLocalThumbnail;

        #endregion

        #region Public Constructor

        public ThumbnailCache()
        {
        }

        #endregion

        #region Private Static Defaults

        private static string GetDefaultLocalThumbnailPath()
        {
            return AppSettings.GetThumbnailDirectory() + "/ac_no_image.png";
        }

        #endregion

        #region Private Static Properties

        private static ImageCache GetCache()
        {
            // Creates the cache on first use; every public method reaches it through here.
            return instance ?? (instance = new ImageCache(5000));
        }

        private static bool GetIsCachingLocalThumbnails()
        {
            lock (isCachingLocalThumbnailsLocker)
            {
                return isCachingLocalThumbnails;
            }
        }

        private static void SetIsCachingLocalThumbnails(bool value)
        {
            lock (isCachingLocalThumbnailsLocker)
            {
                isCachingLocalThumbnails = value;
            }
        }

        #endregion

        #region Public Static Methods

        public static ImageSource GetPlaceholderImage()
        {
            lock (defaultLocalThumbnailCreationLocker)
            {
                if (defaultLocalThumbnail == null)
                {
                    // Reads the image from the application's resources by a relative URI under the
                    // thumbnail directory; the stream is disposed once the thumbnail is made from
                    // it.
                    using (var stream =
                        Application.GetResourceStream(
                            new Uri(ThumbnailCache.GetDefaultLocalThumbnailPath(), UriKind.Relative)).Stream)
                    {
                        defaultLocalThumbnail = ImageFactory.CreateUnlockedLocalThumbnail(stream);
                    }
                }
                return defaultLocalThumbnail;
            }
        }

        public static ImageSource GetThumbnail(string path)
        {
            return GetCache().GetImage(path);
        }

        public static void QueueThumbnail(string path)
        {
            pendingLocalThumbnailPathes.Enqueue(path);
            // A drain already flagged as running picks the new path up from the queue, so no
            // second task is started.
            if (GetIsCachingLocalThumbnails())
            {
                return;
            }
            Task.Factory.StartNew(() =>
            {
                ThumbnailCache.SetIsCachingLocalThumbnails(true);
                string item;
                // Ends when the queue is empty; paths enqueued while it runs are taken in the same
                // pass.
                while (ThumbnailCache.pendingLocalThumbnailPathes.TryDequeue(out item))
                {
                    ImageSource local = ImageFactory.CreateUnlockedLocalThumbnail(item, 160);
                    // Null or zero-sized results are dropped, so those paths get no cache entry.
                    if ((local != null) && ((local.Height > 0) && (local.Width > 0)))
                    {
                        ThumbnailCache.GetCache().AddImage(item, local);
                    }
                }
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith(task =>
            {
                if (task.Exception != null)
                {
                    // If a build throws, the loop stops and the remaining paths stay queued until
                    // the next QueueThumbnail call starts a new drain.
                    task.Exception.Flatten().Handle(ex => true);
                }
                // Runs after success or failure, so a later QueueThumbnail can start a drain
                // again.
                ThumbnailCache.SetIsCachingLocalThumbnails(false);
            });
        }

        public static void AddChangeListener(WeakEventHandler handler)
        {
            StoreWeakEventManager.AddListener(GetCache(), handler);
        }

        public static void RemoveChangeListener(WeakEventHandler handler)
        {
            StoreWeakEventManager.RemoveListener(GetCache(), handler);
        }

        #endregion
    }

    #endregion
}
