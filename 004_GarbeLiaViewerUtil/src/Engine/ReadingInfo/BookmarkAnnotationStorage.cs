/*
 * Adapts one flat store of CompatibleAnnotation records to both the bookmark and the annotation
 * storage interfaces, with a concrete subclass supplying the raw load, save, add, update and
 * remove operations. Each Load call fetches every record and keeps only the kind asked for by
 * BookmarkFlag, turning the stored long positions into character indexes of the caller's type T.
 * Writes go the other way: a Bookmark or Annotation is flattened into a CompatibleAnnotation, its
 * indexes serialized and parsed as Int64, and then passed to the abstract member. Subclasses raise
 * StorageDataUpdated through FireStorageDataUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;

namespace GarbeLia.Viewer.Util.Engine.ReadingInfo
{
    /// <summary>
    /// しおりアノテーションストレージ
    /// </summary>
    public abstract class BookmarkAnnotationStorage
        : IBookmarkStorage, IAnnotationStorage
    {
        /// <summary>
        /// Bookmark.Type values that map onto the record's LastPageFlag: 1 becomes LastPageFlag
        /// true, any other type is written as false and reads back as 0.
        /// </summary>
        private const short GeneralBookmarkType = 0;
        private const short LastPageType = 1;

        #region IバックでのImplimentationを提供するのでライブラリ利用者は以下のメソッドを使用してはならない。
        /// <summary>
        /// Raw record operations a subclass must implement; every typed Add, Update, Remove and
        /// Save below funnels into these.
        /// </summary>
        public abstract List<CompatibleAnnotation> LoadCompatibleAnnotation();
        public abstract void Save();
        public abstract void Add(CompatibleAnnotation annotation);
        public abstract void Update(CompatibleAnnotation annotation);
        public abstract void Remove(CompatibleAnnotation annotation);
        

        /// <summary>
        /// Exposed separately through the two explicit CanSave implementations, so bookmarks and
        /// annotations can be writable independently.
        /// </summary>
        public abstract bool CanSaveBookmark { get; }
        public abstract bool CanSaveAnnotation { get; }

        bool IBookmarkStorage.CanSave => CanSaveBookmark;
        /// <summary>
        /// A null list from the subclass yields an empty list rather than null; records that are
        /// not bookmarks come back null from ToBookmark and are dropped by the Where filter.
        /// </summary>
        List<Bookmark> IBookmarkStorage.Load<T>()
        {
            var annotationList = LoadCompatibleAnnotation();
            if (annotationList == null)
            {
                return new List<Bookmark>();
            }
            else
            {
                return annotationList.Select(a =>
                    ToBookmark(a, pos =>
                    {
                        // Rebuilds the index by feeding the stored long, as a decimal string, to
                        // T's Deserialize; ToCompatibleAnnotation performs the reverse through
                        // Int64.Parse of Serialize.
                        T index = new T();
                        index.Deserialize(pos.ToString());
                        return index;
                    })
                ).Where(b => b != null).ToList();
            }
        }

        /// <summary>
        /// The list argument is not read; persistence relies on the records the subclass already
        /// received through Add, Update and Remove.
        /// </summary>
        public void Save(List<Bookmark> bookmarks)
        {
            this.Save();
        }

        public void Add(Bookmark bookmark)
        {
            Add(ToCompatibleAnnotation(bookmark));
        }

        bool IAnnotationStorage.CanSave => CanSaveAnnotation;
        /// <summary>
        /// Same shape as the bookmark load, but ToAnnotation keeps only records whose BookmarkFlag
        /// is false.
        /// </summary>
        List<Annotation> IAnnotationStorage.Load<T>()
        {
            var annotationList = LoadCompatibleAnnotation();
            if (annotationList == null)
            {
                return new List<Annotation>();
            }
            else
            {
                return annotationList.Select(a => 
                    ToAnnotation(a, pos =>
                    {
                        T index = new T();
                        index.Deserialize(pos.ToString());
                        return index;
                    })
                ).Where(a => a != null).ToList();
            }
        }

        public void Save(List<Annotation> annotations)
        {
            Save();
        }

        public void Add(Annotation annotation)
        {

            Add(ToCompatibleAnnotation(annotation));
        }

        /// <summary>
        /// A null annotation reaches the abstract Update as a null record, since
        /// ToCompatibleAnnotation passes null through.
        /// </summary>
        public void Update(Annotation annotation)
        {
            Update(ToCompatibleAnnotation(annotation));
        }

        public void Remove(Bookmark bookmark)
        {
            Remove(ToCompatibleAnnotation(bookmark));
        }

        public void Remove(Annotation annotation)
        {
            Remove(ToCompatibleAnnotation(annotation));
        }

        public abstract bool CheckJsonFile(int bookId);

        public event EventHandler StorageDataUpdated;
        /// <summary>
        /// Subclasses call this after their stored data changes; with no subscribers nothing
        /// happens.
        /// </summary>
        protected void FireStorageDataUpdated(object sender, EventArgs e)
        {
            if (StorageDataUpdated != null)
            {
                StorageDataUpdated(sender, e);
            }
        }


        private Annotation ToAnnotation(CompatibleAnnotation annotation, Func<long, ICharacterIndex> toCIndex)
        {
            // Bookmark records are rejected here, so an annotation list never contains bookmarks.
            if (annotation == null || annotation.BookmarkFlag)
            {
                return null;
            }
            else
            {
                return new Annotation
                {
                    AnnotationId = annotation.AnnotationId,
                    Start = toCIndex(annotation.StartIndex),
                    End = toCIndex(annotation.EndIndex),
                    Text = annotation.Body,
                    Comment = annotation.Comment,
                    Color = IntToColor(annotation.MarkColor)

                };
            }
        }

        private Bookmark ToBookmark(CompatibleAnnotation annotation, Func<long, ICharacterIndex> toCIndex)
        {
            // A record with LastPageFlag true but BookmarkFlag false is not a bookmark and is
            // filtered out.
            if (annotation == null || !annotation.BookmarkFlag)
            {
                return null;
            }
            else
            {
                return new Bookmark
                {
                    BookmarkId = annotation.AnnotationId,
                    Type = annotation.LastPageFlag ? LastPageType : GeneralBookmarkType,
                    Title = annotation.Body,
                    Index = toCIndex(annotation.StartIndex),
                };
            }
        }

        private CompatibleAnnotation ToCompatibleAnnotation(Annotation annotation)
        {
            if (annotation == null)
            {
                return null;
            }
            else
            {
                // Int64.Parse throws FormatException if an index serializes to anything but a
                // plain integer string.
                return new CompatibleAnnotation
                {
                    AnnotationId = annotation.AnnotationId,
                    StartIndex = Int64.Parse(annotation.Start.Serialize()),
                    EndIndex = Int64.Parse(annotation.End.Serialize()),
                    Body = annotation.Text,
                    Comment = annotation.Comment,
                    MarkColor = ColorToInt(annotation.Color),
                    BookmarkFlag = false,
                    LastPageFlag = false,
                };
            }
        }

        private CompatibleAnnotation ToCompatibleAnnotation(Bookmark bookmark)
        {
            if (bookmark == null)
            {
                return null;
            }
            else
            {
                // A bookmark is a single point, so both StartIndex and EndIndex get the same
                // value; Comment is empty and MarkColor is zero because bookmarks carry no colour.
                return new CompatibleAnnotation
                {
                    AnnotationId = bookmark.BookmarkId,
                    StartIndex = Int64.Parse(bookmark.Index.Serialize()),
                    EndIndex = Int64.Parse(bookmark.Index.Serialize()),
                    Body = bookmark.Title,
                    Comment = "",
                    MarkColor = 0,
                    BookmarkFlag = true,
                    LastPageFlag = (bookmark.Type == LastPageType)
                };
            }
        }

        /// <summary>
        /// Packs the bytes in A, R, G, B array order and reads them in machine byte order, so on
        /// little-endian hardware opaque black (255, 0, 0, 0) becomes the int 255.
        /// </summary>
        private int ColorToInt(Color color)
        {
            var bytes = new[] { color.A, color.R, color.G, color.B };
            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// BitConverter.GetBytes uses the same byte order as ToInt32, so the bytes come back as A,
        /// R, G, B and a colour survives the round trip unchanged.
        /// </summary>
        private Color IntToColor(int markColor)
        {
            var bytes = BitConverter.GetBytes(markColor);
            if (bytes.Length < 4)
            {
                bytes = new byte[4];
            }
            return Color.FromArgb(bytes[0], bytes[1], bytes[2], bytes[3]);
        }
        #endregion IバックでのImplimentationを提供するのでライブラリ利用者は以下のメソッドを使用してはならない。
    }

    /// <summary>
    /// 互換性アノテーション
    /// </summary>
    public class CompatibleAnnotation
    {
        /// <summary>
        /// アノテーションID
        /// </summary>
        public string AnnotationId { get; set; }
        /// <summary>
        /// 開始位置（文字列通算）
        /// </summary>
        public long StartIndex { get; set; }
        /// <summary>
        /// 終了位置（文字列通算）
        /// </summary>
        public long EndIndex { get; set; }
        /// <summary>
        /// アノテーション説明本文
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// アノテーションコメント
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// マークカラー
        /// </summary>
        public int MarkColor { get; set; }
        /// <summary>
        /// ブックマークフラグ: True   しおり
        /// </summary>
        public bool BookmarkFlag { get; set; }
        /// <summary>
        /// 最終ページフラグ: True   最終ページのしおり
        /// </summary>
        public bool LastPageFlag { get; set; }
    }
}
