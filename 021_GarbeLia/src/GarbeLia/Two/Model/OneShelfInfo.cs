/*
 * Wraps one shelf record, backed by either a ShelfWrapper or a ShelfSectionWrapper, behind a
 * single observable surface for view models. Each property reads ShelfWrap first, falls back to
 * SectionWrap, and returns a default (empty string, 0 or -1) when neither is set. Setters write
 * through to whichever wrapper is present and raise PropertyChanged for name and BookCount. Equals
 * compares the wrappers' public properties, while EqualsQuick compares only the derived property
 * values.
 */
using Dalneto.Utils.Data;
using System;
using Info.GarbeLia.Database;
using GalaSoft.MvvmLight;
using GarbeLia.Two.ViewModel;
using System.Linq.Expressions;

namespace GarbeLia.Two.Model
{
	/// <summary>
	/// 棚情報を一括で管理するクラス
	/// </summary>
	public class OneShelfInfo : ObservableObject
	{
		/// <summary>
		/// DBから取得 & 保存する情報を保持するクラス
		/// </summary>
		private ShelfWrapper ShelfWrap = null;
		/// <summary>
		/// Second backing source. Because every getter checks ShelfWrap first, SectionWrap is
		/// ignored whenever both are set, which can happen through the copy constructor or
		/// ShelfWrapInf.
		/// </summary>
		private ShelfSectionWrapper SectionWrap = null;

		#region コンストラクタ

		public OneShelfInfo(ShelfWrapper srcVal)
		{
			ShelfWrap = srcVal;
		}

		public OneShelfInfo(ShelfSectionWrapper srcVal)
		{
			SectionWrap = srcVal;
		}

		/// <summary>
		///	OneShelfInfo() module constructor.
		///	</summary>
		///	<param name="srcVal">OneShelfInfo class instance</param>
		public OneShelfInfo(OneShelfInfo srcVal)
		{
			// Both instances then refer to the same wrapper objects, so a change made through one
			// is seen by the other.
			ShelfWrap = srcVal.ShelfWrap;
			SectionWrap = srcVal.SectionWrap;
		}

		/// <summary>
		///	OneShelfInfo() module constructor.
		///	</summary>
		public OneShelfInfo()
		{
		}

		#endregion

		/// <summary>
		/// ShelfWrapを取得・設定するためのプロパティ
		/// </summary>
		protected ShelfWrapper ShelfWrapInf
		{
			get
			{
				return ShelfWrap;
			}

			set
			{
				ShelfWrap = value;
			}
		}

		/// <summary>
		/// 本棚情報かどうか判定する。スマート本棚の場合は、本棚込み情報となる
		/// </summary>
		public bool IsSmartBookshelf()
		{
			// Returns true for section-backed and for empty instances alike, since only ShelfWrap
			// is tested.
			if (this.ShelfWrap != null)
			{
				// 本棚である
				return false;
			}
			else
			{
				// 該当データない
				return true;
			}
		} // end of IsSmartBookshelf()


		/// <summary>
		///	Equals() override method.
		///	</summary>
		///	<param name="obj">比較対象</param>
		///	<returns>同じ内容ならtrue</returns>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is OneShelfInfo))
			{
				// 該当データない
				return false;
			}

			OneShelfInfo objS = obj as OneShelfInfo;

			// A pair where one side has ShelfWrap and the other has only SectionWrap fails both
			// wrapper tests and the all-null test, so it reaches the final false.
			if (this.ShelfWrap != null && objS.ShelfWrap != null)
			{
				// このオブジェとobjのパブリックなプロパティが同じかを確認する
				return ObjectUtil.PublicInstancePropertiesEqual(this.ShelfWrap, objS.ShelfWrap);
			}
			else if (this.SectionWrap != null && objS.SectionWrap != null)
			{
				// このオブジェとobjのパブリックなプロパティが同じかを確認する
				return ObjectUtil.PublicInstancePropertiesEqual(this.SectionWrap, objS.SectionWrap);
			}
			else if (this.ShelfWrap == null && objS.ShelfWrap == null && this.SectionWrap == null && objS.SectionWrap == null)
			{
				return true;
			}

			return false;
		} // end of Equals()

		public bool EqualsQuick(OneShelfInfo obj)
		{
			if (obj == null) return false;

			// value setting

			OneShelfInfo thisOne = this;
			OneShelfInfo anotherOne = obj;

			// Compares through the properties. Two section-backed instances both report -1 for
			// BookShelfId and ShelfId, so they match on name, count and order index alone.
			if (!thisOne.BookCount.Equals(anotherOne.BookCount))
			{
				return false;
			}
			if (!thisOne.BookShelfId.Equals(anotherOne.BookShelfId))
			{
				return false;
			}
			if (!thisOne.name.Equals(anotherOne.name))
			{
				return false;
			}
			if (!thisOne.ShelfId.Equals(anotherOne.ShelfId))
			{
				return false;
			}
			if (!thisOne.ShelfOrderIndex.Equals(anotherOne.ShelfOrderIndex))
			{
				return false;
			}

			return true;
		} // end of EqualsQuick()

		/// <summary>
		/// 棚名
		/// </summary>
		public string name
		{
			get
			{
				if (this.ShelfWrap != null)
				{
					return this.ShelfWrap.name;
				}
				else if(this.SectionWrap != null)
				{
					return this.SectionWrap.name;
				}

				return String.Empty;
			}
			set
			{
				// Null is stored as an empty string. When there is no wrapper at all, the value is
				// dropped and no change is raised.
				if (value == null)
				{
					value = String.Empty;
				}

				if (this.ShelfWrap != null)
				{
					if (!value.Equals(this.ShelfWrap.name))
					{
						this.ShelfWrap.name = value;
						RaisePropertyChanged(() => name);
					}
				}
				else if (this.SectionWrap != null)
				{
					if (!value.Equals(this.SectionWrap.name))
					{
						this.SectionWrap.name = value;
						RaisePropertyChanged(() => name);
					}
				}
			} // set
		} // end of name

		/// <summary>
		/// 蔵書数
		/// </summary>
		public int BookCount
		{
			get
			{
				if (this.ShelfWrap != null)
				{
					return this.ShelfWrap.bookCount;
				}
				else if (this.SectionWrap != null)
				{
					return this.SectionWrap.bookCount;
				}

				return 0;
			}
			set
			{
				// Unlike name, this raises PropertyChanged even when the count is unchanged.
				if (this.ShelfWrap != null)
				{
					this.ShelfWrap.bookCount = value;
					RaisePropertyChanged(() => BookCount);
				}
				else if(this.SectionWrap != null)
				{
					this.SectionWrap.bookCount = value;
					RaisePropertyChanged(() => BookCount);
				}
			}
		} // end of BookCount

		/// <summary>
		/// 本棚情報としてのID
		/// </summary>
		public int BookShelfId
		{
			get
			{
				if (this.ShelfWrap != null)
				{
					return this.ShelfWrap.bookShelfId;
				}
				else
				{
					// -1 stands for "no ShelfWrap", so section-backed and empty instances both
					// return it.
					return -1;
				}
			}
		} // end of BookShelfId

		/// <summary>
		/// 棚ID
		/// </summary>
		public int ShelfId
		{
			get
			{
				if (this.ShelfWrap != null)
				{
					return this.ShelfWrap.shelfId;
				}
				else
				{
					return -1;
				}
			}
		} // end of ShelfId

		/// <summary>
		/// 本棚順番
		/// </summary>
		public int ShelfOrderIndex
		{
			get
			{
				if (this.ShelfWrap != null)
				{
					return this.ShelfWrap.index;
				}
				else if(this.SectionWrap != null)
				{
					return this.SectionWrap.index;
				}

				return -1;
			}
			// Raises no PropertyChanged, so bindings do not see order changes made here.
			set
			{
				if (this.ShelfWrap != null)
				{
					this.ShelfWrap.index = value;
				}
				else if(this.SectionWrap != null)
				{
					this.SectionWrap.index = value;
				}
			}
		} // end of ShelfOrderIndex
	}
}
