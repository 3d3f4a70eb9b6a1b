/*
 * Delivers PageResourceCache.PageResourceUpdated to listeners through WPF's weak event pattern, so
 * a cache does not keep its listeners alive. AddListener registers a listener for one cache. When
 * listening starts, the manager subscribes its own handler to that cache and forwards each raised
 * event through DeliverEvent. PageResourceUpdatedEventListener then passes the event on to a
 * wrapped delegate.
 */
using System;
using System.Windows;

namespace GarbeLia.Core.Viewer.Models.Page
{
	/// <summary>
	/// ページ描画リソース更新のためのコレクションのイベントマネージャ
	/// </summary>
	class PageResourceUpdatedEventManager : WeakEventManager
	{
		private PageResourceUpdatedEventManager()
		{
		}

		/// <summary>
		/// A single manager instance per type is stored with SetCurrentManager and created on first
		/// use.
		/// </summary>
		private static PageResourceUpdatedEventManager Current
		{
			get
			{
				var managerType = typeof(PageResourceUpdatedEventManager);
				var manager = (PageResourceUpdatedEventManager)GetCurrentManager(managerType);

				if (manager is null)
				{
					manager = new PageResourceUpdatedEventManager();
					SetCurrentManager(managerType, manager);
				}

				return manager;
			}
		}

		public static void AddListener(PageResourceCache cache, IWeakEventListener listener)
		{
			Current.ProtectedAddListener(cache, listener);
		}

		public static void RemoveListener(PageResourceCache cache, IWeakEventListener listener)
		{
			Current.ProtectedRemoveListener(cache, listener);
		}

		protected override void StartListening(object source)
		{
			if (!(source is PageResourceCache cache))
			{
				return;
			}

			cache.PageResourceUpdated += OnPageResourceUpdated;
		}

		protected override void StopListening(object source)
		{
			if (!(source is PageResourceCache cache))
			{
				return;
			}

			cache.PageResourceUpdated -= OnPageResourceUpdated;
		}

		private void OnPageResourceUpdated(object sender, EventArgs e)
		{
			DeliverEvent(sender, e);
		}
	}

	/// <summary>
	/// ページ描画リソース更新のためのイベントリスナ
	/// </summary>
	class PageResourceUpdatedEventListener : IWeakEventListener
	{
		private Func<object, EventArgs, bool> _handler;

		public PageResourceUpdatedEventListener(Func<object, EventArgs, bool> handler)
		{
			_handler = handler;
		}

		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Events from other managers are refused without calling the handler; the handler's
			// return value tells WPF whether the event was handled.
			return managerType == typeof(PageResourceUpdatedEventManager) && _handler(sender, e);
		}
	}
}
