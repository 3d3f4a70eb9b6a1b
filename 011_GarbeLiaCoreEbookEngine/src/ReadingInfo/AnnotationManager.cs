/*
 * Keeps one book's annotations in a lazily loaded list backed by an optional storage object. The
 * storage is looked up once, by Id, through AnnotationStorageProvider.Factory; without a factory
 * or a storage, the manager works in memory only. Adds and removals go to storage first and then
 * to the list, with each annotation's start and end put in order. When storage reports a change,
 * the list is marked stale and reloaded on its next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace GarbeLia.Core.Ebook.Engine.ReadingInfo
{
	public class AnnotationManager<T> : IAnnotationManager, IDisposable
		where T : ICharacterIndex, new()
	{
		#region ConstructorMethod

		/// <summary>
		///     アノテーション管理クラスインスタンスを生成
		/// </summary>
		/// <param name="id">アノテーションを識別するID</param>
		public AnnotationManager(string id)
		{
			// Id must be set before Storage is read, because the first read of Storage resolves it
			// with this Id.
			Id = id;
			if (Storage != null)
				Storage.StorageDataUpdated += OnStorageDataUpdated;
		}

		#endregion
		#region PublicMethod

		public bool HasStorage
		{
			// False both when no storage exists and when the storage reports that it cannot save.
			get { return Storage != null && Storage.CanSave; }
		}

		/// <summary>
		///     アノテーションを保存する。
		/// </summary>
		public void Save()
		{
			{
				if (Storage == null) return;
				Storage.Save(Annotations);
			}
		}

		/// <summary>
		///     追加
		/// </summary>
		/// <param name="annotation">追加する選択範囲情報</param>
		public void AddAnnotation(Annotation annotation)
		{
			// SortIndex swaps the ends in place, so the caller's own object is reordered before it
			// is stored.
			annotation = SortIndex(annotation);
			if (Storage != null)
				Storage.Add(annotation);
			Annotations.Add(annotation);
		}

		/// <summary>
		///     選択範囲情報(Annotation)を追加する
		/// </summary>
		/// <param name="serializedCharIndex1">アノテーションの始まりの場所を特定するID</param>
		/// <param name="serializedCharIndex2">アノテーションの終わりの場所を特定するID</param>
		/// <param name="text">アノテーションを識別するためのテキスト</param>
		/// <param name="comment">注釈</param>
		/// <param name="color">アノテーションデザインの色</param>
		/// <param name="markType">アノテーションのデザイン</param>
		public Annotation AddAnnotation(string serializedCharIndex1, string serializedCharIndex2, string text, string comment, Color color, ANNOTATION_TYPE markType)
		{
			// Each end is built with T's parameterless constructor and then filled by Deserialize
			// from its string.
			var start = new T();
			start.Deserialize(serializedCharIndex1);
			var end = new T();
			end.Deserialize(serializedCharIndex2);

			var annotation = new Annotation
			{
				Start = start,
				End = end,
				Text = text,
				Comment = comment,
				Color = color,
				MarkType = markType
			};
			AddAnnotation(annotation);
			return annotation;
		}

		/// <summary>
		///     注釈を更新する。
		/// </summary>
		/// <param name="annotation">設定したい状態のアノテーションインスタンス</param>
		public void UpdateAnnotation(Annotation annotation)
		{
			annotation = SortIndex(annotation);
			if (Storage != null)
				Storage.Update(annotation);
		}

		/// <summary>
		///     指定したアノテーションを削除する
		/// </summary>
		/// <param name="annotation">削除するアノテーション情報</param>
		public void RemoveAnnotation(Annotation annotation)
		{
			if (Storage != null)
				Storage.Remove(annotation);
			Annotations.Remove(annotation);
		}

		/// <summary>
		///     Annotation一覧を取得する
		/// </summary>
		public IEnumerable<Annotation> GetAnnotationList()
		{
			return Annotations;
		}

		/// <summary>
		///     Annotationの状態が変わったことを通知するイベント
		/// </summary>
		public event EventHandler AnnotationUpdated;

		private void OnStorageDataUpdated(object sender, EventArgs e)
		{
			// The list is dropped before listeners are told, so one that reads it reloads it.
			_annotationsLoaded = false;
			if (AnnotationUpdated != null)
				AnnotationUpdated(this, EventArgs.Empty);
		}

		#endregion
		#region PrivateMethod

		private Annotation SortIndex(Annotation annotation)
		{
			// Example: with Start at 120 and End at 45, the comparison is greater than zero, so
			// Start becomes 45 and End becomes 120; equal ends are left alone.
			if (annotation.Start.CompareTo(annotation.End) > 0)
			{
				var temp = annotation.Start;
				annotation.Start = annotation.End;
				annotation.End = temp;
			}
			return annotation;
		}

		#endregion
		#region PublicProperty

		private string Id { get; set; }

		#endregion
		#region PrivateField

		private bool _annotationsLoaded;
		private List<Annotation> _annotations;
		private List<Annotation> Annotations
		{
			get
			{
				if (!_annotationsLoaded)
				{
					Load();
					// Load leaves the list null when there is no storage or when storage returned
					// null, so an empty list is used instead.
					if (_annotations == null) _annotations = new List<Annotation>();
					_annotationsLoaded = true;
				}
				return _annotations;
			}
			set
			{
				if (value == null)
					_annotations = value;
				else
				{
					// Every loaded annotation passes through SortIndex, so each entry loaded from
					// storage has its start at or before its end.
					_annotations = value.Select(a => SortIndex(a)).ToList();
				}
			}
		}

		private bool _storageInit;
		private IAnnotationStorage _storage;
		private IAnnotationStorage Storage
		{
			get
			{
				if (!_storageInit)
				{
					// The flag is set before the factory call, so a null result is cached and the
					// factory is not asked again.
					_storageInit = true;
					if (AnnotationStorageProvider.Factory != null)
						_storage = AnnotationStorageProvider.Factory.Get(Id);
				}
				return _storage;
			}
		}


		#endregion
		#region PrivateMethod

		private void Load()
		{
			if (Storage == null) return;
			Annotations = Storage.Load<T>();
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (Storage == null) return;
			// Unsubscribing stops storage change events from reaching this manager after disposal.
			Storage.StorageDataUpdated -= OnStorageDataUpdated;
		}

		#endregion
	}
}
