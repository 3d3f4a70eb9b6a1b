using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace GarbeLia.Two.Model
{
	/// <summary>
	/// 本棚で管理する書籍の完全保管クラス
	/// </summary>
	public sealed class ShelveBooks
	{
		/// <summary>
		/// ベース本棚情報になっているかどうか
		/// </summary>
		private bool IsBaseInfo = true;
		/// <summary>
		/// Only stored and reported back through IsReady and SetReady; nothing in this class sets
		/// it on its own.
		/// </summary>
		private bool IsReadyState = false;

		/// <summary>
		/// 書籍コレクション
		/// </summary>
		public BookInfoCollection BookCollection;

		/// <summary>
		/// 棚と書籍の混在コレクション
		/// </summary>
		public MixedCollection MixedCollection;

		/// <summary>
		/// 棚構造
		/// </summary>
		public ShelfViewModel ShelfTree;

		/// <summary>
		/// Distinguishes instances for callers; it plays no part in Equals or lookups.
		/// </summary>
		public readonly Guid InstanceId = Guid.NewGuid();

		/// <summary>
		/// 書籍リスト
		/// </summary>
		private ConcurrentDictionary<int, OneBookInfo> bookList = new ConcurrentDictionary<int, OneBookInfo>(); // int = BookId

		/// <summary>
		/// 棚リスト
		/// </summary>
		private ConcurrentDictionary<int, OneShelfInfo> shelfList = new ConcurrentDictionary<int, OneShelfInfo>();  // int = ShelfId

		/// <summary>
		/// A base instance only keeps the references passed to AssignSources; a non-base one
		/// subscribes to them and mirrors their items.
		/// </summary>
		public ShelveBooks(bool IsBase = false)
		{
			IsBaseInfo = IsBase;
		}


		#region プロパティ

		/// <summary>
		/// 準備完了かどうかを返す
		/// </summary>
		public bool IsReady()
		{
			return this.IsReadyState;
		} // end of IsReady()

		/// <summary>
		/// 準備完了かどうかを設定する
		/// </summary>
		public void SetReady(bool IsReadyA)
		{
			IsReadyState = IsReadyA;
		} // end of SetReady()

		/// <summary>
		/// 参照をまとめて設定する
		/// </summary>
		public void AssignSources(ShelfViewModel Tree, MixedCollection Mixed, BookInfoCollection Target)
		{
			// The base path attaches no handlers, so later collection changes are not mirrored
			// into the lookup dictionaries.
			if (IsBaseInfo)
			{
				this.ShelfTree = Tree;
				this.MixedCollection = Mixed;
				this.BookCollection = Target;
			}
			else
			{
				// 本棚設定、本の設定を一つにする。コレクションの登録とかも全部する。
				SetShelfTree(Tree);
				SetMixedCollection(Mixed);
				SetBookCollection(Target);

				// Runs after the setters so the initial contents are loaded even though the
				// handlers only see later changes.
				BuildMerge();
			}
		} // end of AssignSources()

		/// <summary>
		/// 参照として設定
		/// </summary>
		public BookInfoCollection GetBookCollection()
		{
			return this.BookCollection;
		} // end of GetBookCollection()

		/// <summary>
		/// 参照として設定
		/// </summary>
		public void SetBookCollection(BookInfoCollection Target)
		{
			this.BookCollection = Target;

			if (this.BookCollection == null)     return;

			// Subscribing twice to the same collection would apply every change twice; nothing
			// here unsubscribes an earlier target.
			this.BookCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(OnObservableColl_Changed);
		}

		/// <summary>
		/// 参照として設定
		/// </summary>
		public MixedCollection GetMixedCollection()
		{
			return this.MixedCollection;
		} // end of GetMixedCollection()

		/// <summary>
		/// 参照として設定
		/// </summary>
		public void SetMixedCollection(MixedCollection Target)
		{
			this.MixedCollection = Target;

			if (this.MixedCollection == null)          return;

			this.MixedCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(OnObservableColl_Changed);
		}

		/// <summary>
		/// 参照として設定
		/// </summary>
		public ShelfViewModel GetShelfTree()
		{
			return this.ShelfTree;
		} // end of GetShelfTree()

		/// <summary>
		/// 参照として設定
		/// </summary>
		public void SetShelfTree(ShelfViewModel Target)
		{
			this.ShelfTree = Target;

			if (this.ShelfTree == null)       return;

			this.ShelfTree.AddCollectionChangedHandler(new NotifyCollectionChangedEventHandler(OnObservableColl_Changed));
			// Only the getter is called and its result discarded.
			this.ShelfTree.GetBooks();
		}

		/// <summary>
		/// コレクション
		/// </summary>
		private void OnObservableColl_Changed(Object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// 追加
					OnObservableColl_Add(e.NewItems);
					break;
				case NotifyCollectionChangedAction.Remove:
					// 削除
					OnObservableColl_Remove(e.OldItems);
					break;
				case NotifyCollectionChangedAction.Replace:
					// 更新
					OnObservableColl_Replace(e.OldItems, e.NewItems);
					break;
				case NotifyCollectionChangedAction.Move:
					// 移動: the same items stay, so the id indexes stay as they are
					break;
				case NotifyCollectionChangedAction.Reset:
				// Reset, such as a Clear on an observable collection, throws here, so a source
				// collection must change item by item.
				default:
					throw new NotImplementedException();
			}
		} // end of OnObservableColl_Changed()

		#endregion

		#region 参照登録メソッド

		/// <summary>
		/// コレクション
		/// </summary>
		private void OnObservableColl_Add(System.Collections.IList TargetList)
		{
			foreach (Object itemObj in TargetList)
			{

				OneBookInfo bookInfo = itemObj as OneBookInfo;

				if (bookInfo != null)
				{
					// ひとつの書籍を保管する
					bookList[bookInfo.BookId] = bookInfo;
				}
				else
				{
					OneShelfInfo shelfInfo = itemObj as OneShelfInfo;

					if (shelfInfo != null)
					{
						// 本棚だった。書籍かどうか調べる

						ShelfGroup shelfInfoW = itemObj as ShelfGroup;

						if (shelfInfoW != null)
						{
							foreach (OneBookInfo one in shelfInfoW.GetBooks())
							{
								bookList[one.BookId] = one;
							}
						}

						// Sections all have ShelfId -1 and overwrite one another under that key.
						shelfList[shelfInfo.ShelfId] = shelfInfo;
					}
				}
			}

		} // end of OnObservableColl_Add()

		/// <summary>
		/// コレクション
		/// </summary>
		private void OnObservableColl_Remove(System.Collections.IList TargetList)
		{
			foreach (Object itemObj in TargetList)
			{
				OneBookInfo bookInfo = itemObj as OneBookInfo;

				if (bookInfo != null)
				{
					// ひとつの書籍を削除
					bookList.TryRemove(bookInfo.BookId, out bookInfo);
				}
				else
				{
					OneShelfInfo shelfInfo = itemObj as OneShelfInfo;

					if (shelfInfo != null)
					{
						// 本棚だった。書籍かどうか調べる

						ShelfGroup shelfInfoW = itemObj as ShelfGroup;

						if (shelfInfoW != null)
						{
							// 書籍が含まれている場合（通常は含まれている。棚は含まれないかもしれない）

							foreach (OneBookInfo one in shelfInfoW.GetBooks())
							{
								OneBookInfo temp;
								// When the id is already missing, the remove is a no-op.
								if (!bookList.TryGetValue(one.BookId, out temp))
								{
									bookList.TryRemove(one.BookId, out temp);
								}
								else if(temp != null)
								{
									// 削除されようとしている書籍のShelfIdは、shelfInfoWに格納されているもの。
									// それ以外は、ShelfIdが変更されているので、bookListから削除しない。
									if (temp.ShelfId == shelfInfoW.ShelfId && temp.ShelfIndex == shelfInfoW.ShelfOrderIndex)
									{
										bookList.TryRemove(one.BookId, out temp);
									}
								}
								else
								{
									bookList.TryRemove(one.BookId, out temp);
								}
							}
						}

						OneShelfInfo storedShelf;
						// Keeps a stored shelf whose order index differs, because it was re-added
						// after a move and this removal is stale.
						if (!shelfList.TryGetValue(shelfInfo.ShelfId, out storedShelf) || storedShelf == null || storedShelf.ShelfOrderIndex == shelfInfo.ShelfOrderIndex)
						{
							shelfList.TryRemove(shelfInfo.ShelfId, out storedShelf);
						}

					} // inner if
				}
			}

		} // end of OnObservableColl_Remove()

		/// <summary>
		/// コレクション
		/// </summary>
		private void OnObservableColl_Replace(System.Collections.IList TargetListOld, System.Collections.IList TargetListNew)
		{
			// Removal first, so an item replaced by itself is removed and then stored again rather
			// than lost.
			OnObservableColl_Remove(TargetListOld);
			OnObservableColl_Add(TargetListNew);
		} // end of OnObservableColl_Replace()

		#endregion

		#region 一括登録メソッド

		/// <summary>
		/// 参照元から棚と書籍を作り直す
		/// </summary>
		private void BuildMerge()
		{
			if (GetShelfTree() != null)
			{
				// The shelf tree wins over the mixed collection when both are set.
				ReplaceShelves(this.ShelfTree.GetAllShelves());
				ReplaceBooks(this.ShelfTree.GetAllBooks());
				return;
			}

			if (this.MixedCollection != null)
			{
				LoadFromCollections();
			}
			else if (this.BookCollection != null)
			{
				ReplaceBooks(this.BookCollection);
			}
		} // end of BuildMerge()

		/// <summary>
		/// 混在コレクションから棚と書籍を読み込む
		/// </summary>
		public void LoadFromCollections()
		{
			ReplaceShelves(this.MixedCollection.GetShelves());
			ReplaceBooks(this.MixedCollection.GetBooks());
		} // end of LoadFromCollections()

		/// <summary>
		/// 書籍を入れ替える
		/// </summary>
		private void ReplaceBooks(IList<OneBookInfo> TargetList)
		{
			bookList.Clear();
			AddBooks(TargetList);
		} // end of ReplaceBooks()

		/// <summary>
		/// 登録
		/// </summary>
		private void AddBooks(IList<OneBookInfo> TargetList)
		{
			foreach (OneBookInfo info in TargetList)
			{
				// TryAdd keeps the first entry for a duplicate BookId, unlike the Add handler,
				// which keeps the last.
				bookList.TryAdd(info.BookId, info);
			} // end of foreach()

		} // end of AddBooks()

		/// <summary>
		/// 棚を入れ替える
		/// </summary>
		private void ReplaceShelves(IList<OneShelfInfo> TargetList)
		{
			shelfList.Clear();
			AddShelves(TargetList);
		} // end of ReplaceShelves()

		/// <summary>
		/// 登録
		/// </summary>
		private void AddShelves(IList<OneShelfInfo> TargetList)
		{
			foreach (OneShelfInfo info in TargetList)
			{
				// Duplicate ShelfIds, such as several sections at -1, keep only the first.
				shelfList.TryAdd(info.ShelfId, info);
			} // end of foreach()

		} // end of AddShelves()


		#endregion

		/// <summary>
		/// 検索する
		/// </summary>
		/// <param name="bookId"></param>
		public OneBookInfo GetBook(int bookId)
		{
			// Separate check and read, so a concurrent removal between them can throw
			// KeyNotFoundException.
			if (!bookList.ContainsKey(bookId))
			{
				return null;
			}

			return bookList[bookId];
		} // end of GetBook()

		/// <summary>
		/// 検索する
		/// </summary>
		/// <param name="onePredicate"></param>
		public List<OneBookInfo> FindBooks(Func<OneBookInfo, bool> onePredicate)
		{
			var findAllWhere = from subject in bookList

							   // フィルタリングして存在するものだけにする
							   where onePredicate(subject.Value)

							   select subject;

			List<OneBookInfo> rets = new List<OneBookInfo>();

			foreach (KeyValuePair<int, OneBookInfo> valu in findAllWhere)
			{
				rets.Add(valu.Value);
			}

			return rets;
		} // end of FindBooks()

		/// <summary>
		/// 検索する
		/// </summary>
		/// <param name="shelfId"></param>
		public OneShelfInfo GetShelf(int shelfId)
		{
			if (!shelfList.ContainsKey(shelfId))
			{
				return null;
			}

			return shelfList[shelfId];
		} // end of GetShelf()

		/// <summary>
		/// 検索する
		/// </summary>
		/// <param name="onePredicate"></param>
		public List<OneShelfInfo> FindShelf(Func<OneShelfInfo, bool> onePredicate)
		{
			List<OneShelfInfo> rets = new List<OneShelfInfo>();

			foreach (var xxx in shelfList)
			{
				OneShelfInfo singleShelf = xxx.Value;

				if (onePredicate.Invoke(singleShelf))
				{
					rets.Add(singleShelf);
				}
			}

			return rets;
		} // end of FindShelf()

		/// <summary>
		/// 検索する
		/// </summary>
		/// <param name="onePredicate"></param>
		public List<ShelfGroup> FindMultiShelf(Func<ShelfGroup, bool> onePredicate)
		{
			List<ShelfGroup> rets = new List<ShelfGroup>();

			foreach (var xxx in shelfList)
			{
				ShelfGroup singleShelf = xxx.Value as ShelfGroup;

				if (singleShelf != null)
				{
					if (onePredicate.Invoke(singleShelf))
					{
						rets.Add(singleShelf);
					}
				}
			}

			return rets;
		} // end of FindMultiShelf()

		/// <summary>
		/// 順列を出す
		/// </summary>
		public List<OneShelfInfo> GetShelvesOrdered()
		{
			// ToList takes a snapshot so the sort does not run over a dictionary being changed.
			// Equal indices keep no set order, because dictionary order is unspecified.
			var findAllWhere = from subject in shelfList.ToList()

							   // 棚順にソートする
							   orderby subject.Value.ShelfOrderIndex ascending

							   select subject;

			List<OneShelfInfo> rets = new List<OneShelfInfo>();

			foreach (KeyValuePair<int, OneShelfInfo> valu in findAllWhere)
			{
				rets.Add(valu.Value);
			}

			return rets;
		} // end of GetShelvesOrdered()


		public void Flush()
		{
		}

		public void Commit()
		{
		}

		/// <summary>
		/// 書籍をやりとりする
		/// </summary>
		/// <param name="onePredicate"></param>
		public void ForEachBook(Action<OneBookInfo> onePredicate)
		{
			foreach (var xxx in bookList)
			{
				OneBookInfo singleBook = xxx.Value;

				onePredicate.Invoke(singleBook);
			}
		} // end of ForEachBook()

		/// <summary>
		/// 棚と書籍を混在させたリストを作る
		///	</summary>
		///	<param name="zenUIViewModelTarget">zenUIViewModelTarget class instance</param>
		///	<param name="along">along class instance</param>
		///	<returns>returns value on success</returns>
		public bool TryBuildBookList(BookShelfInfo zenUIViewModelTarget, Action<MixedCollection> along)
		{
			// 本棚構造
			if (GetShelfTree() != null)
			{
				MixedCollection lastInsert = new MixedCollection();

				// The count is read once from shelfCount, so it must not exceed the shelf list the
				// tree returns.
				for (int onk = GetShelfTree().shelfCount, beo = 0; beo < onk; beo++)
				{
					ShelfGroup cc = GetShelfTree().GetBooks()[beo];
					// The header is a new wrapper around the group and shares its data, so
					// renaming it renames the shelf.
					OneShelfInfo any = new OneShelfInfo(cc);
					lastInsert.Add(any);

					for (int beo2 = 0; beo2 < cc.GetBooks().Count; beo2++)
					{
						OneBookInfo zap = cc.GetBooks()[beo2];
						lastInsert.Add(zap);
					}
				}

				along.Invoke(lastInsert);

				return true;
			}
			// 書籍構造
			else if (GetBookCollection() != null)
			{
				// Builds the list from the dictionaries; the book collection itself is only
				// checked for null.
				var findAllWhere = from subject in shelfList.ToList()

								   orderby subject.Value.ShelfOrderIndex ascending

								   select subject;

				MixedCollection res = new MixedCollection();

				using (var it = findAllWhere.GetEnumerator())// 棚順に
				{
					while (it.MoveNext())
					{
						var thisOne = it.Current;

						OneShelfInfo newOne = new OneShelfInfo(thisOne.Value);

						res.Add(newOne);

						// Matches books by ShelfId, as in the shelf-tree overload.
						var aaa = from subjectIn in bookList

								  where subjectIn.Value.BelongShelfId == thisOne.Value.ShelfId

								  orderby subjectIn.Value.ShelfPosition ascending  // 棚の本の順にソートする

								  select subjectIn;

						foreach (var cc in aaa)
						{
							res.Add(cc.Value);
						}
					}
				}

				along.Invoke(res);

				return true;
			}
			else
			{
				//表示するものがない場合ここに来る
				return false;
			}

		} // end of TryBuildBookList()

		/// <summary>
		/// 書籍だけのリストを作る
		///	</summary>
		///	<param name="zenUIViewModelTarget">zenUIViewModelTarget class instance</param>
		///	<param name="along">along class instance</param>
		///	<returns>returns value on success</returns>
		public bool TryBuildBookList(BookShelfInfo zenUIViewModelTarget, Action<BookInfoCollection> along)
		{
			// 本棚構造
			if (GetShelfTree() != null)
			{
				BookInfoCollection res = new BookInfoCollection();

				for (int onk = GetShelfTree().shelfCount, beo = 0; beo < onk; beo++)
				{
					ShelfGroup cc = GetShelfTree().GetBooks()[beo];

					for (int beo2 = 0; beo2 < cc.GetBooks().Count; beo2++)
					{
						OneBookInfo zap = cc.GetBooks()[beo2];

						// Overwrites the shared book object, so the name also changes wherever
						// else that book is shown.
						zap.BelongShelfName = cc.name;
						res.Add(zap);
					}
				}

				along.Invoke(res);

				return true;
			}
			// 混在構造
			else if (GetMixedCollection() != null)
			{
				BookInfoCollection res = new BookInfoCollection();

				ShelfViewModel resTmp = new ShelfViewModel(zenUIViewModelTarget);
				resTmp.SetBooks(new ObservableCollection<ShelfGroup>());

				ShelfGroup lastInsert = null;

				for (int beo = 0; beo < GetMixedCollection().Count; beo++)
				{
					// Anything that is not a book is taken to be a shelf header.
					OneBookInfo zap = GetMixedCollection()[beo] as OneBookInfo;

					if (zap == null)
					{
						lastInsert = new ShelfGroup(GetMixedCollection()[beo] as OneShelfInfo);
						lastInsert.SetBooks(new BookInfoCollection());   // 棚登録からこからの書籍入れるために初期化

						resTmp.GetBooks().Add(lastInsert);
					}
					else
					{
						// A book before the first header leaves lastInsert null and throws
						// NullReferenceException.
						zap.BelongShelfName = lastInsert.name;

						res.Add(zap);

						lastInsert.GetBooks().Add(zap);
					}
				}

				along.Invoke(res);

				return true;
			}
			else
			{
				//表示するものがない場合ここに来る
				return false;
			}

		} // end of TryBuildBookList()

		/// <summary>
		/// 棚構造を作る
		///	</summary>
		///	<param name="zenUIViewModelTarget">zenUIViewModelTarget class instance</param>
		///	<param name="along">along class instance</param>
		///	<returns>returns value on success</returns>
		public bool TryBuildBookList(BookShelfInfo zenUIViewModelTarget, Action<ShelfViewModel> along)
		{
			// 混在構造
			if (GetMixedCollection() != null)
			{
				// Here the mixed collection is checked before the book collection, the reverse of
				// the flat-list overload.
				ShelfViewModel resTmp = new ShelfViewModel(zenUIViewModelTarget);
				resTmp.SetBooks(new ObservableCollection<ShelfGroup>());

				ShelfGroup lastInsert = null;

				for (int beo = 0; beo < GetMixedCollection().Count; beo++)
				{
					OneBookInfo zap = GetMixedCollection()[beo] as OneBookInfo;

					if (zap == null)
					{
						lastInsert = new ShelfGroup(GetMixedCollection()[beo] as OneShelfInfo);
						lastInsert.SetBooks(new BookInfoCollection());   // 棚登録からこからの書籍入れるために初期化

						resTmp.GetBooks().Add(lastInsert);
					}
					else
					{
						lastInsert.GetBooks().Add(zap);
					}
				}

				along.Invoke(resTmp);

				return true;
			}
			// 書籍構造
			else if (GetBookCollection() != null)
			{
				var zh = from category in shelfList.ToList()
						 orderby category.Value.ShelfOrderIndex ascending
						 select category;

				ShelfViewModel resTmp = new ShelfViewModel(zenUIViewModelTarget);
				resTmp.SetBooks(new ObservableCollection<ShelfGroup>());

				using (var it = zh.GetEnumerator())
				{
					while (it.MoveNext())
					{
						var thisOne = it.Current;

						ShelfGroup lastInsert = new ShelfGroup(thisOne.Value);
						lastInsert.SetBooks(new BookInfoCollection()); // 棚登録からこからの書籍入れるために初期化

						resTmp.GetBooks().Add(lastInsert);

						var aaa = from subjectIn in bookList

								  where subjectIn.Value.BelongShelfId == thisOne.Value.ShelfId

								  orderby subjectIn.Value.ShelfPosition ascending  // 棚の本の順にソートする

								  select subjectIn;

						foreach (var cc in aaa)
						{
							lastInsert.GetBooks().Add(cc.Value);
						}
					}
				}

				along.Invoke(resTmp);

				return true;
			}
			else
			{
				//表示するものがない場合ここに来る
				return false;
			}

		} // end of TryBuildBookList()
	} // end of ShelveBooks
}
