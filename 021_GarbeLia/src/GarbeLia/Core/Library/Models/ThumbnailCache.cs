/*
 * Builds and caches book thumbnails in process-wide static state. Callers queue file paths with
 * QueueThumbnail, and a background task drains the queue, builds 160-pixel thumbnails and adds the
 * usable ones to an ImageCache. GetThumbnail reads from that cache. GetPlaceholderImage returns a
 * shared image that is loaded from application resources on first use. Weak listeners attach to
 * the cache object itself, so they can observe additions.
 */
using Info.Controls;
using Dalneto.Utils.Media.Imaging;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace GarbeLia.Core.Library.Models
{
    internal sealed class ThumbnailCache
    {
        #region Static Variables

        /// <summary>
        /// Paths waiting for a thumbnail. Duplicates are kept, and each entry is processed when it
        /// is dequeued.
        /// </summary>
        static ConcurrentQueue<string> QueueMake = new ConcurrentQueue<string>();

        /// <summary>
        /// True while a drain task is running. It is read and written only through GetMaking and
        /// SetMaking, under LockMaking.
        /// </summary>
        static bool Making = false;

        static object LockMaking = new object();

        static object LockDefaultThumbnail = new object();

        static ImageCache _Thumbnails = null;

        static ImageSource _DefaultThumbnail = null;

        #endregion Static Variables

        #region Private

        static string GetDefaultThumbnailPath() => AppInfo.IconPath + "Recent/book.png";

        /// <summary>
        /// Created on first access with the argument 5000.
        /// </summary>
        static ImageCache RawThumbnails => _Thumbnails ?? (_Thumbnails = new ImageCache(5000));

        static bool GetMaking()
        {
            lock (LockMaking)
            {
                return Making;
            }
        }

        static void SetMaking(bool val)
        {
            lock (LockMaking)
            {
                Making = val;
            }
        }

        #endregion Private

        #region Public

        public static ImageSource GetPlaceholderImage()
        {
            // The lock makes concurrent first calls load the resource once and share one image.
            lock (LockDefaultThumbnail)
            {
                if (_DefaultThumbnail == null)
                {
                    // The relative URI is AppInfo.IconPath followed by "Recent/book.png".
                    using (System.IO.Stream Stream = System.Windows.Application.GetResourceStream(new Uri(GetDefaultThumbnailPath(), UriKind.Relative)).Stream)
                    {
                        _DefaultThumbnail = ImageFactory.CreateUnlockedLocalThumbnail(Stream);
                    }
                }
                return _DefaultThumbnail;
            }
        }

        public static ImageSource GetThumbnail(string path)
        {
            return RawThumbnails.GetImage(path);
        }

        public static void QueueThumbnail(string path)
        {
            QueueMake.Enqueue(path);

            // A running task keeps dequeuing until the queue is empty, so it also picks up the
            // path just enqueued.
            if (GetMaking())
            {
                return;
            }

            Task.Factory.StartNew(() =>
            {
                SetMaking(true);

                while (QueueMake.TryDequeue(out string val))
                {
                    ImageSource img = ImageFactory.CreateUnlockedLocalThumbnail(val, 160);
                    // Only images with a positive width and height are cached. A null or empty
                    // result is dropped, and the path stays absent from the cache.
                    if (img != null && img.Height > 0 && img.Width > 0)
                    {
                        RawThumbnails.AddImage(val, img);
                    }
                }
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
                .ContinueWith(t =>
                {
                    // Handle returning true for every inner exception marks the task's exceptions
                    // as observed without rethrowing. The flag is then cleared so a later
                    // QueueThumbnail can start a new task. Paths still queued wait for that call.
                    if (t.Exception != null)
                    {
                        t.Exception.Flatten().Handle(ex =>
                        {
                            return true;
                        });
                    }
                    SetMaking(false);
                });
        }

        public static void AddWeakListener(WeakListenerHandle listener)
        {
            WeakEventManagerHelper.AddListener(RawThumbnails, listener);
        }

        public static void RemoveWeakListener(WeakListenerHandle listener)
        {
            WeakEventManagerHelper.RemoveListener(RawThumbnails, listener);
        }

        #endregion Public
    }
}
