/*
 * Keeps images by string key in a concurrent dictionary, records added keys in a concurrent queue,
 * and raises a changed event after each add or clear. Capacity is clamped to the range 1 through
 * 10000. AddImage calls EvictOverflow after each insert.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Media;

sealed partial class ImageCache
{
    private int capacity;
    private EventHandler changedHandler;
    ConcurrentQueue<string> keyQueue = new ConcurrentQueue<string>();
    ConcurrentDictionary<string, ImageSource> images = new ConcurrentDictionary<string, ImageSource>();

    public ImageCache(int capacity)
    {
        // Out-of-range values are clamped, so 0 becomes 1 and 20000 becomes 10000.
        this.capacity = capacity;

        if (this.capacity < 1)
        {
            this.capacity = 1;
        }

        if (this.capacity > 10000)
        {
            this.capacity = 10000;
        }
    }

    /// <summary>
    /// This is a lock-free subscribe. The combined delegate is swapped in with CompareExchange, and
    /// the loop retries if another thread changed the handler between the read and the swap.
    /// </summary>
    public void AddChangedHandler(EventHandler handler)
    {
        EventHandler oldHandler = this.changedHandler;
        EventHandler assumedHandler;

        do
        {
            assumedHandler = oldHandler;
            EventHandler newHandler = (EventHandler)Delegate.Combine(assumedHandler, handler);
            oldHandler = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, newHandler, assumedHandler);
        } while (oldHandler != assumedHandler);
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        EventHandler oldHandler = this.changedHandler;
        EventHandler assumedHandler;

        do
        {
            assumedHandler = oldHandler;
            EventHandler newHandler = (EventHandler)Delegate.Remove(assumedHandler, handler);
            oldHandler = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, newHandler, assumedHandler);
        } while (oldHandler != assumedHandler);
    }

    public ImageSource GetImage(string key)
    {
        ImageSource source = null;
        if (this.images.TryGetValue(key, out source) == true)
        {
            return source;
        }
        return null;
    }

    public bool ContainsImage(string key)
    {
        return this.images.ContainsKey(key);
    }

    public void AddImage(string key, ImageSource value)
    {
        var newValue = value;

        // The key list is taken before the insert and the new key is appended afterwards, so the
        // event carries the prior keys plus the added one.
        var oldUName = this.EnumerateKeys().ToList();
        // AddOrUpdate replaces the image when the key already exists.
        this.images.AddOrUpdate(key, newValue, (ikey, ivalue) => ivalue = newValue);
        this.keyQueue.Enqueue(key);
        // ToList forces the EvictOverflow sequence to be fully enumerated, so its work runs here.
        this.EvictOverflow().ToList();
        if (this.changedHandler != null)
        {
            oldUName.Add(key);
            this.changedHandler(this, new ImagesChangedEventArgs(oldUName));
        }
    }

    public void Clear()
    {
        this.images.Clear();
        string returnValue;
        while (this.keyQueue.TryDequeue(out returnValue) == true)
        {
        }

        if (this.changedHandler != null)
        {
            // Clear raises the event with true instead of a key list.
            this.changedHandler(this, new ImagesChangedEventArgs(true));
        }
    }
}
