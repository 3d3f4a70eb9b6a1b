/*
 * Caches rendered page images, their rectangles and page elements by page position and evicts
 * least recently used pages. Each Add, each successful Touch and each hit in Get appends the
 * position to a history queue. Before each insert, the oldest pages with no later history entry
 * are evicted. The queue is compacted once it passes three times the capacity, and Add and Clear
 * raise PageResourceUpdated for any subscribers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.PageElement;

namespace GarbeLia.Core.Viewer.Models.Page
{
	/// <summary>
	/// ページ描画リソース
	/// </summary>
	class PageResource
	{
		public ImageSource PageImage { get; set; }
		public Rect ImageRect { set; get; }
		public IPageElements PageElements { get; set; }
	}

	/// <summary>
	/// ページ描画リソース更新のためのイベントのパラメータ
	/// </summary>
	class PageResourceUpdatedEventArgs : EventArgs
	{
		/// <summary>更新したページ位置</summary>
		public IEnumerable<int> Positions { get; set; }
		/// <summary>
		/// True only for the Clear notice, which carries no positions and means every cached page
		/// is gone.
		/// </summary>
		public bool IsCleared { get; set; }

		public PageResourceUpdatedEventArgs(IEnumerable<int> positions)
		{
			Positions = positions;
			IsCleared = false;
		}

		/// <summary>clear()が呼ばれた場合に使用するコンストラクタ</summary>
		/// <param name="isCleared"></param>
		public PageResourceUpdatedEventArgs(bool isCleared)
		{
			Positions = Enumerable.Empty<int>();
			IsCleared = isCleared;
		}
	}

	/// <summary>
	/// ページ描画結果のキャッシュ
	/// </summary>
	class PageResourceCache
	{
		private const int MaxCapacity = 1000;
		private const int MinCapacity = 1;
		private int _capacity;

		private ConcurrentQueue<int> _history = new ConcurrentQueue<int>();
		private ConcurrentDictionary<int, PageResource> _cache = new ConcurrentDictionary<int, PageResource>();

		public PageResourceCache(int capacity)
		{
			_capacity = capacity;

			// Capacity is clamped to the range 1 to 1000, so 0 becomes 1 and 5000 becomes 1000.
			if (_capacity < MinCapacity)
			{
				_capacity = MinCapacity;
			}
			if (_capacity > MaxCapacity)
			{
				_capacity = MaxCapacity;
			}
		}
		/// <summary>キャッシュが更新されたことを通知</summary>
		public event EventHandler PageResourceUpdated;

		/// <summary>
		/// 取得して最新のページ位置にしてしまう(LRU)
		/// <returns>取得したデータが存在していたらtrue</returns>
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public PageResource Get(int pos)
		{
			PageResource res = null;
			var isSucceeded = _cache.TryGetValue(pos, out res);
			if (isSucceeded)
			{
				Touch(pos);
				return res;
			}
			else
			{
				return null;
			}
		}

		public bool Contains(int pos)
		{
			return _cache.ContainsKey(pos);
		}


		/// <summary>
		/// 指定したページ位置を最新のページ位置にしてしまう(LRU)
		/// ある程度の数のクリックを蓄積してから古いデータを処理する多少重い処理を行う
		/// キャッシュにデータが存在する場合はtrue。存在せずエンキューしない場合はfalse
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public bool Touch(int pos)
		{
			if (!_cache.ContainsKey(pos))
			{
				return false;
			}

			_history.Enqueue(pos);
			if (_history.Count > _capacity * 3)
			{
				RemoveSamePageInHistory();
			}

			return true;
		}

		public void Add(int pos, ImageSource img, Rect renderedRect, IPageElements elements)
		{
			// RemoveOldCache is a lazy iterator, so ToList forces eviction now, before the new
			// page goes in and whether or not anyone listens. Because eviction runs first, the
			// cache can hold capacity + 1 pages after an Add; for example, 3 pages with capacity
			// 2.
			var removedPositions = RemoveOldCache().ToList();
			var res = new PageResource { PageImage = img, ImageRect = renderedRect, PageElements = elements };

			// An existing position is replaced, and its new history entry makes it the most
			// recent.
			_cache.AddOrUpdate(pos, res, (key, oldVal) => res);

			_history.Enqueue(pos);

			if (PageResourceUpdated != null)
			{
				var updatedPositions = new[] { pos };
				// Example: if page 4 was evicted and page 9 added, Positions is 4, 9.
				PageResourceUpdated(this, new PageResourceUpdatedEventArgs(removedPositions.Concat(updatedPositions)));
			}
		}

		public void Clear()
		{
			_cache.Clear();
			while (_history.TryDequeue(out _)) ;

			if (PageResourceUpdated != null)
			{
				PageResourceUpdated(this, new PageResourceUpdatedEventArgs(true));
			}
		}

		/// <summary>
		/// 古いキャッシュを削除する
		/// </summary>
		/// <returns></returns>
		private IEnumerable<int> RemoveOldCache()
		{
			// A dequeued position that still has a later entry is just dropped from the queue, and
			// its page stays cached as recently used.
			while (_cache.Count > _capacity)
			{
				var isSuceeded = _history.TryDequeue(out int pos);
				if (!isSuceeded)
				{
					continue;
				}
				// 同じページの要素が残っていたら消してはいけない
				if (!_history.Contains(pos))
				{
					// A failed remove re-queues the position only if it is still cached, so a
					// later pass can retry it.
					var isRemoved = _cache.TryRemove(pos, out PageResource _);
					if (!isRemoved)
					{
						if (_cache.ContainsKey(pos))
						{
							_history.Enqueue(pos);
						}
						continue;
					}
					yield return pos;
				}
			}
        }

        /// <summary>
        /// 連続で同じページを閲覧したりクリックした場合、historyに同じページが2つ以上格納されてしまうので
        /// 同じページの項目を削除することで続けて同じページ位置を捨ててしまう状態を回避する
        /// </summary>
        private void RemoveSamePageInHistory()
        {
            // The lock only makes concurrent compactions wait for each other.
            lock (_history)
            {
                // Each current entry is visited once, and only a position's last entry is kept;
                // for example, 3, 5, 3, 7 becomes 5, 3, 7.
                int count = _history.Count;
                for (int i = 0; i < count; i++)
                {
                    var isSuceeded = _history.TryDequeue(out int pos);
                    if (!isSuceeded)
                    {
                        continue;
                    }

                    // キューの先頭から順に取り出し、残った要素は担当ページではないのでエンキューしなおす
                    // 残った要素内に同じページがある時はエンキューせずに消去する
                    if (!_history.Contains(pos))
                    {
                        _history.Enqueue(pos);
                    }
                }
            }
        }
    }
}
