/*
 * Lazily removes cached images, in key-queue order, until the count is within capacity, yielding
 * each key it removes.
 */
using System.Collections.Generic;
using System.Windows.Media;

internal sealed partial class ImageCache
{
	private IEnumerable<string> EvictOverflow()
	{
		string removerequest;
		ImageSource removeItem;
		while (images.Count > capacity)
		{
			if (!keyQueue.TryDequeue(out removerequest))
			{
				continue;
			}
			// When removal fails but the key is still cached, the key is queued again so it can be
			// evicted later.
			if (!images.TryRemove(removerequest, out removeItem))
			{
				//なかったら
				if (images.ContainsKey(removerequest))
				{
					keyQueue.Enqueue(removerequest);
				}
				continue;
			}
			yield return removerequest;
		}
	}
}
