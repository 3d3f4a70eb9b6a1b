/*
 * Connects the ebook engine's annotation storage to the viewer repository. The factory makes a new
 * storage for each path, and the constructor looks that path up in the library once; every later
 * read and write uses the id it gets back. Load fetches the book's annotation rows and keeps only
 * common and user markers. It turns their numeric start and end positions into character indexes
 * of the caller's type. Save and Update write annotations through InnerSave, which sends id 0 for
 * a new annotation and stores the returned row id on it. Remove and DeleteAnnotationById delete by
 * numeric id.
 */
using Dalneto.Utils.Controls.Utils;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using System;
using System.Collections.Generic;
using GarbeLia.Two.ViewModel;

/// <summary>
/// 付箋情報ストレージを構築するためのファクトリー
/// </summary>
sealed class AnnotationStorageFactory : IAnnotationStorageFactory
{
    /// <summary>
    /// 指定されたパスに対応した付箋情報ストレージを返す
    /// </summary>
    /// <param name="path">編集するパス</param>
    /// <returns>パスに対応した付箋情報ストレージ</returns>
    public GarbeLia.Core.Ebook.Engine.ReadingInfo.IAnnotationStorage Get(string path)
    {
        // Each call makes a new storage, so each storage does its own library lookup in its
        // constructor.
        return new AnnotationStorage(path);
    }
}

/// <summary>
/// 付箋情報ストレージ
/// </summary>
sealed class AnnotationStorage : IAnnotationStorage
{
    /// <summary>
    /// Load and Save treat only -1 as "no book" and then do nothing. The constructor replaces this
    /// value with whatever FindLibraryId returns.
    /// </summary>
    private int _bookId = -1;

    /// <summary>
    /// 付箋情報ストレージを構築する
    /// </summary>
    /// <param name="path">編集するパス</param>
    public AnnotationStorage(string path)
    {
        // The id is resolved once here and is not looked up again for the life of this storage.
        this._bookId = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerLibraryRepository().FindLibraryId(path);
    }

    /// <summary>
    /// ストレージの内部データが更新した時に呼ばれる
    /// </summary>
    public event EventHandler StorageDataUpdated;

    /// <summary>
    /// 保存可能であるか
    /// </summary>
    public bool CanSave
    {
        get
        {
            // 必ず保存可能
            return true;
        }
    }

    /// <summary>
    /// 付箋情報をストレージから読み込む
    /// </summary>
    /// <returns>ストレージから読み込んだ付箋情報</returns>
    public List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation> Load<T>()
        where T : GarbeLia.Core.Ebook.Engine.ICharacterIndex, new()
    {
        // コレクションの作成
        List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation> annotations = new List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation>();
        // Without a book id the caller gets an empty list, never null.
        if (this._bookId == -1)
        {
            // BOOKIDなしの場合はバグであるとしてLogの発行はなしとした
            return annotations;
        }

        // If the repository returns null, the loop is skipped and an empty list is returned.
        Info.GarbeLia.Database.AnnotationWrapper[] annotationresults = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().GetAnnotationArray(this._bookId);
        if (annotationresults != null)
        {
            foreach (Info.GarbeLia.Database.AnnotationWrapper indexTemp_annotations in annotationresults)
            {
                // Rows of any other mark type are skipped and do not appear in the loaded list.
                if (
                    indexTemp_annotations.markType == Info.GarbeLia.Database.CLI_ANNOTATION_TYPE.CommonMarker
                    || Info.GarbeLia.Database.CLI_ANNOTATION_TYPE.UserMarker == indexTemp_annotations.markType
                    )
                {
                    // Positions are stored as longs and handed to the index through their decimal
                    // text. For example, 1234 becomes "1234" before Deserialize. This is the
                    // reverse of InnerSave's long.Parse of Serialize().
                    T indexTemp_startIndex = new T();
                    indexTemp_startIndex.Deserialize(indexTemp_annotations.startIndex.ToString());
                    T indexTemp_endIndex = new T();
                    indexTemp_endIndex.Deserialize(indexTemp_annotations.endIndex.ToString());

                    // 配列に追加
                    annotations.Add(new GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation()
                    {
                        AnnotationId = indexTemp_annotations.annotationId.ToString(),
                        Start = indexTemp_startIndex,
                        End = indexTemp_endIndex,
                        Comment = indexTemp_annotations.comment,
                        Text = indexTemp_annotations.body,
                        Color = Dalneto.Utils.Controls.Utils.ARGBColorUtil.Parse(indexTemp_annotations.markColor, "Yellow"),
                        // A line is stored as a user marker and a highlight as a common marker.
                        MarkType = indexTemp_annotations.markType == Info.GarbeLia.Database.CLI_ANNOTATION_TYPE.UserMarker ? ANNOTATION_TYPE.ANNOTATION_TYPE_LINE : ANNOTATION_TYPE.ANNOTATION_TYPE_MARK
                    });
                }
            }
        }

        // Annotations keep the order of the repository's rows.
        return annotations;

    }

    /// <summary>
    /// 引数で渡された付箋情報をストレージに保存する
    /// </summary>
    /// <param name="annotations">保存する付箋情報</param>
    public void Save(List<GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation> annotations)
    {
        // With no book id nothing is written, so new annotations keep their empty ids.
        if (this._bookId == -1)
        {
            // BOOKIDなしの場合はバグであるとしてLogの発行はなしとした
            return;
        }

        // Annotations are written one at a time. If one of them throws, for example on a
        // non-numeric id, the ones after it are not saved.
        foreach (GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation indexTemp_bookInfo in annotations)
        {
            this.InnerSave(indexTemp_bookInfo);
        }
    }

    private void InnerSave(Annotation bookInfo)
    {
        // A new annotation goes out with id 0 and an existing one with its parsed id. int.Parse
        // throws on a non-numeric id, and long.Parse requires Serialize to produce a whole number.
        // Line maps to UserMarker and anything else to CommonMarker, which is the inverse of
        // Load's mapping.
        int indexWork_locatorId = GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().SaveAnnotation(new Info.GarbeLia.Database.AnnotationWrapper()
        {
            bookId = this._bookId,
            annotationId = string.IsNullOrEmpty(bookInfo.AnnotationId) ? 0 : int.Parse(bookInfo.AnnotationId),
            startIndex = long.Parse(bookInfo.Start.Serialize()),
            endIndex = long.Parse(bookInfo.End.Serialize()),
            body = bookInfo.Text,
            comment = bookInfo.Comment,
            markColor = Dalneto.Utils.Controls.Utils.ARGBColorUtil.ToStringRGB(bookInfo.Color),
            markType = bookInfo.MarkType == ANNOTATION_TYPE.ANNOTATION_TYPE_LINE ? Info.GarbeLia.Database.CLI_ANNOTATION_TYPE.UserMarker : Info.GarbeLia.Database.CLI_ANNOTATION_TYPE.CommonMarker,
        });

        // 新規の場合はRowIdを取得して格納
        if (string.IsNullOrEmpty(bookInfo.AnnotationId))
        {
            // Only an annotation that had no id gets one. For example, if the repository returns
            // 57, AnnotationId becomes "57" and later saves send 57 instead of 0.
            bookInfo.AnnotationId = indexWork_locatorId.ToString();
        }
    }

    /// <summary>
    /// 付箋情報を追加する
    /// </summary>
    /// <param name="annotation">追加する付箋情報</param>
    public void Add(GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation annotation)
    {
        // Saveで追加されるのでここはなにもしない
    }

    /// <summary>
    /// 引数で渡された付箋情報を更新する
    /// </summary>
    /// <param name="annotation">更新する付箋情報</param>
    public void Update(GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation annotation)
    {
        // Goes straight to InnerSave, so it takes the same id handling as Save without Save's
        // book-id check.
        this.InnerSave(annotation);
    }

    /// <summary>
    /// 付箋情報を削除する
    /// </summary>
    /// <param name="annotation">削除する付箋情報</param>
    public void Remove(GarbeLia.Core.Ebook.Engine.ReadingInfo.Annotation annotation)
    {
        // An annotation that was never saved has no row to delete.
        if (string.IsNullOrEmpty(annotation.AnnotationId))
        {
            return;
        }

        // Throws if the stored id is not numeric text.
        GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().DeleteAnnotation(int.Parse(annotation.AnnotationId));
    }

    /// <summary>
    /// IDを指定して付箋情報を削除する
    /// </summary>
    /// <param name="id">削除する付箋情報のID</param>
    /// <returns>削除できたならtrue</returns>
    public bool DeleteAnnotationById(int id)
    {
        // Passes through the repository's result unchanged.
        if (!GarbeLia.Two.ViewModel.ViewModelLocator.GetViewerRepository().DeleteAnnotation(id))
        {
            return false;
        }

        return true;
    }

}
