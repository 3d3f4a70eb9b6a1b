/*
 * Keeps one book's bookmarks in a lazily loaded list, backed by storage resolved once by Id
 * through BookmarkStorageProvider.Factory. Changes go to storage when there is one and always to
 * the list. A storage change event marks the list stale, so the next read reloads it. AddBookmark
 * and Dispose are virtual, so a subclass can convert bookmarks before they are stored.
 */
using System;
using System.Collections.Generic;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	public class BookmarkManager<T> : IBookmarkManager, IDisposable
		where T : ICharacterIndex, new()
	{
		#region ConstructorMethod

		/// <summary>
		///     ブックマーク管理クラスインスタンスを生成
		/// </summary>
		/// <param name="id">ブックマークを識別するID</param>
		public BookmarkManager(string id)
		{
			// Id is set before Storage is read, because the storage lookup uses Id.
			Id = id;
			if (Storage != null)
				Storage.StorageDataUpdated += OnStorageDataUpdated;
		}

		#endregion
		#region PublicMethod

		public bool HasStorage
		{
			get { return Storage != null && Storage.CanSave; }
		}

		/// <summary>
		///     ブックマークを保存する。
		/// </summary>
		public void Save()
		{
			{
				if (Storage == null) return;
				Storage.Save(Bookmarks);
			}
		}

		/// <summary>
		///     ブックマークを追加する
		/// </summary>
		/// <param name="bookmark">追加するブックマーク</param>
		public virtual void AddBookmark(Bookmark bookmark)
		{
			if (Storage != null)
				Storage.Add(bookmark);
			// Removing first keeps a bookmark that is added again from appearing twice; Bookmark
			// does not override Equals, so the match is by reference.
			Bookmarks.Remove(bookmark);
			Bookmarks.Add(bookmark);
			// Sort uses Bookmark.CompareTo, so the list stays ordered by Index after each add.
			Bookmarks.Sort();
		}

		/// <summary>
		///     指定したブックマークを削除する
		/// </summary>
		/// <param name="bookmark">削除するブックマーク</param>
		public void RemoveBookmark(Bookmark bookmark)
		{
			if (Storage != null)
				Storage.Remove(bookmark);
			Bookmarks.Remove(bookmark);
		}

		/// <summary>
		///     ブックマーク一覧を取得する
		/// </summary>
		public IEnumerable<Bookmark> GetBookmarkList()
		{
			return Bookmarks;
		}

		/// <summary>
		///     ブックマークの状態が変わったことを通知するイベント
		/// </summary>
		public event EventHandler BookmarkUpdated;

		private void OnStorageDataUpdated(object sender, EventArgs e)
		{
			// The list is reloaded on next access after storage reports a change, also by a
			// listener that reads it when told.
			_bookmarksLoaded = false;
			if (BookmarkUpdated != null)
				BookmarkUpdated(this, EventArgs.Empty);
		}

		#endregion
		#region ProtectedMethod

		protected List<Bookmark> Bookmarks
		{
			get
			{
				if (!_bookmarksLoaded)
				{
					Load();
					// With no storage, Load does nothing and the list starts empty.
					if (_bookmarks == null) _bookmarks = new List<Bookmark>();
					_bookmarksLoaded = true;
				}
				return _bookmarks;
			}
			// The setter stores the list as given, so a freshly loaded list is not sorted here.
			set { _bookmarks = value; }
		}

		#endregion
		#region PublicProperty

		private string Id { get; set; }

		#endregion
		#region ProtectedField

		private bool _bookmarksLoaded;
		private List<Bookmark> _bookmarks;

		#endregion
		#region PrivateField

		private bool _storageInit;
		private IBookmarkStorage _storage;
		private IBookmarkStorage Storage
		{
			get
			{
				if (!_storageInit)
				{
					_storageInit = true;
					if (BookmarkStorageProvider.Factory != null)
						_storage = BookmarkStorageProvider.Factory.Get(Id);
				}
				return _storage;
			}
		}


		#endregion
		#region PrivateMethod

		private void Load()
		{
			if (Storage == null) return;
			Bookmarks = Storage.Load<T>();
		}
		#endregion

		#region IDisposable Members

		public virtual void Dispose()
		{
			if (Storage == null) return;
			Storage.StorageDataUpdated -= OnStorageDataUpdated;
		}

		#endregion
	}
}
