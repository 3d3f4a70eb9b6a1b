/*
 * A thread-safe image cache keyed by string that holds at most capacity entries and evicts the
 * least recently added keys first. A concurrent queue records every add in order, duplicates
 * included, and eviction skips keys that were added again later. Subscribed handlers receive
 * ItemsChangedArgs after each add and after a clear.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media;

internal sealed partial class ImageCache
{
    private int capacity;
    private EventHandler changedHandlers;
    private ConcurrentQueue<string> recentKeys = new ConcurrentQueue<string>();
    private ConcurrentDictionary<string, ImageSource> images = new ConcurrentDictionary<string, ImageSource>();

    public ImageCache(int capacity)
    {
        // Capacity is clamped to 1..10000, so 0 becomes 1 and 50000 becomes 10000.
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

    public void AddChangedHandler(EventHandler handler)
    {
        EventHandler current = changedHandlers;
        EventHandler previous;
        // Lock-free update that retries when another thread replaced the handler list between the
        // read and the CompareExchange.
        do
        {
            previous = current;
            var combined = (EventHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref changedHandlers, combined, previous);
        } while (current != previous);
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        EventHandler current = changedHandlers;
        EventHandler previous;
        do
        {
            previous = current;
            var removed = (EventHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref changedHandlers, removed, previous);
        } while (current != previous);
    }

    public ImageSource GetImage(string key)
    {
        ImageSource image = null;
        if (images.TryGetValue(key, out image))
        {
            return image;
        }
        return null;
    }

    private IEnumerable<string> EnumerateKeys()
    {
        return images.Keys;
    }

    public bool ContainsImage(string key)
    {
        return images.ContainsKey(key);
    }

    public void AddImage(string key, ImageSource image)
    {
        // Keys are snapshotted before the add. The notification sends this snapshot plus the new
        // key, so it can list keys evicted below.
        List<string> keys = EnumerateKeys().ToList();
        images.AddOrUpdate(key, image, (k, old) => image);
        recentKeys.Enqueue(key);
        string oldest;
        // With capacity 2, adding A, B, A gives queue A,B,A and no eviction. Adding C dequeues A,
        // which is still queued later and so kept, then dequeues B and removes it, leaving A and
        // C.
        while (images.Count > capacity && recentKeys.TryDequeue(out oldest))
        {
            if (!recentKeys.Contains(oldest))
            {
                ImageSource evicted;
                images.TryRemove(oldest, out evicted);
            }
        }

        if (changedHandlers != null)
        {
            List<string> changed = keys;
            changed.Add(key);
            changedHandlers(this, new ItemsChangedArgs(changed));
        }
    }

    public void ClearImages()
    {
        images.Clear();

        string key;
        while (recentKeys.TryDequeue(out key))
        {
        }

        if (changedHandlers != null)
        {
            changedHandlers(this, new ItemsChangedArgs(true));
        }
    }
}
