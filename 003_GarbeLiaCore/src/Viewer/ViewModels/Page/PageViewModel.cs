/*
 * An abstract page view model that ties an engine and its page info to a binding manager chosen by
 * the subclass, and keeps a small cache of rendered page images. A background task fills that
 * cache, starting at the current page and working outward, under a lock it shares with the setting
 * changes made through Apply. Page moves ask the binding manager for a target index and pass it to
 * the controller's viewer. A text selection is held as two points that PageElements turns into
 * rectangles, and both annotations and text functions read it. Subscriptions made in the
 * constructor are undone in Dispose, after which Engine and BindingManager are null.
 */
using GarbeLia.Core.Ebook;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using GarbeLia.Core.Viewer.Models.BindingManager;
using static GarbeLia.Core.Viewer.Models.Controller;
using GarbeLia.Core.Viewer.Models.Page;
using GarbeLia.Core.Viewer.Views.Page;
using Dalneto.Utils;
using Dalneto.Utils.Diagnostics;
using Dalneto.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace GarbeLia.Core.Viewer.ViewModels.Page
{
    /// <summary>
    /// Derived classes supply the binding manager and the Render implementation. The base class
    /// owns the cache, the selection and highlight state, the annotations and the commands that act
    /// on them.
    /// </summary>
    abstract class PageViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Captured on the constructing thread so that annotation updates raised on other threads
        /// can be marshalled back to it.
        /// </summary>
        protected Dispatcher _dispatcher;

        /// <summary>
        /// Kept in a field so that Dispose can pass the same listener instance to RemoveListener.
        /// </summary>
        private PageResourceUpdatedEventListener _listener;

        /// <summary>
        /// Event subscriptions are made here and removed in Dispose, so a view model that is never
        /// disposed stays reachable from PageInfo and Bookmark.
        /// </summary>
        public PageViewModel(IEngine engine, IPageInfo pageInfo)
        {
            Engine = engine;
            PageInfo = pageInfo;

            this.PageInfo.CurrentIndexChanged += OnCurrentIndexChanged;
            this.PageInfo.PageEffectChanged += OnPageEffectChanged;
            this.PageInfo.NombreStateChanged += OnNombreStateChanged;

            // This is a virtual call made during base construction, so the subclass override runs
            // before the subclass constructor body and must not depend on fields that body sets.
            this.BindingManager = GetBindingManager();

            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, so the
            // view model should be built on the UI thread.
            _dispatcher = Dispatcher.CurrentDispatcher;

            _listener = new PageResourceUpdatedEventListener(OnPageResourceUpdated);
            // The listener is registered on this instance's cache, so each view model hears only
            // its own cache's updates.
            PageResourceUpdatedEventManager.AddListener(ResCache, _listener);
            // Bookmark is shared by every page view model, which is why the handler has to be
            // removed explicitly in Dispose.
            Bookmark.AnnotationUpdated += OnAnnotationUpdated;
        }

        /// <summary>
        /// Reports only the runtime type to GCMonitor, which lets finalization of derived view
        /// models be tracked. It does not release anything.
        /// </summary>
        ~PageViewModel()
        {
            GCMonitor.NotifyFinalize(GetType());
        }

        /// <summary>
        /// Called once from the constructor and again from ApplyTextDirection, which replaces
        /// BindingManager under the render lock.
        /// </summary>
        protected abstract GarbeLia.Core.Viewer.Models.BindingManager.IBindingManager GetBindingManager();

        /// <summary>
        /// ページを描画します。
        /// </summary>
        public abstract void Render();

        #region 1. Engine / PageInfo

        /// <summary>
        /// エンジン
        /// </summary>
        protected IEngine Engine { get; private set; }

        /// <summary>
        /// ページ情報
        /// </summary>
        protected IPageInfo PageInfo { get; private set; }

        /// <summary>
        /// バインディングマネージャ
        /// </summary>
        protected GarbeLia.Core.Viewer.Models.BindingManager.IBindingManager BindingManager { get; private set; }

        /// <summary>
        /// A page effect is reported only while the current page is laid out as a spread. With no
        /// current index, or any other allocation, the result is None whatever PageInfo.PageEffect
        /// holds.
        /// </summary>
        public GarbeLia.Core.Viewer.Models.PageEffect PageEffect
        {
            get
            {
                if(this.PageInfo.CurrentIndex == null)
                {
                    return GarbeLia.Core.Viewer.Models.PageEffect.None;
                }

                if(this.BindingManager.GetPageAllocate(this.Engine, this.PageInfo.CurrentIndex) != GarbeLia.Core.Viewer.Models.BindingManager.PageAllocate.Spread)
                {
                    return GarbeLia.Core.Viewer.Models.PageEffect.None;
                }

                return this.PageInfo.PageEffect;
            }
        }

        #endregion

        #region 2. Rendering

        /// <summary>
        /// レンダリング済み画像キャッシュ
        /// </summary>
        protected PageResourceCache ResCache
        {
            get
            {
                return this._resCache;
            }
        }

        /// <summary>
        /// Sized by ResCacheSize, which also caps how many pages one render pass can produce.
        /// </summary>
        private PageResourceCache _resCache = new PageResourceCache(ResCacheSize);

        /// <summary>
        /// リソースキャッシュサイズです。
        /// </summary>
        private const int ResCacheSize = 8;

        /// <summary>
        /// 画像レンダリングタスクです。
        /// </summary>
        protected DelegateTask<RenderTaskParam> RenderTask
        {
            get
            {
                // The task is created once, on first access, and reused for every later pass. The
                // first delegate does the rendering and the second receives the finished task.
                return this._renderTask ?? (this._renderTask = new DelegateTask<RenderTaskParam>(
                    // レンダリング内容
                    (param, ts) =>
                    {
                        // next and prev start at the current page and move one step outward each
                        // time their branch is taken, so the pages fan out on both sides.
                        var index = param.CurrentIndex;
                        var next = index;
                        var prev = index;
                        {
                            // Never more pages than the cache holds. With the default count of 4
                            // the loop renders the current page, then one back, then one forward,
                            // then two back (j = 0, 1, 2, 3).
                            var count = Math.Min(param.RenderPageCount, ResCacheSize);
                            for(var j = 0; j < count; j++)
                            {
                                // Checked on every iteration so that Cancel, called from Apply,
                                // OnNombreStateChanged, ClearHighlight and Dispose, stops the pass
                                // between pages.
                                ts.Token.ThrowIfCancellationRequested();

                                IPageIndex renderIndex;
                                if(j == 0)
                                {
                                    renderIndex = index;
                                }
                                else if((j % 2) == 0)
                                {
                                    // Even j steps forward from the last forward page. If the
                                    // binding manager returns null, GetPagePosition yields -1 and
                                    // that slot is skipped.
                                    renderIndex = next = this.BindingManager.GoToNextPage(this.Engine, next);
                                }
                                else
                                {
                                    // Odd j steps backward. A null result at the start of the book
                                    // is skipped in the same way.
                                    renderIndex = prev = this.BindingManager.GoToPrevPage(this.Engine, prev);
                                }

                                var pos = this.GetPagePosition(renderIndex);
                                // A negative position means there is no page, so nothing is
                                // rendered or cached for that slot.
                                if(pos >= 0)
                                {
                                    // A page is rendered again only when the caller forces it or
                                    // Touch returns false for its position, so an ordinary pass
                                    // skips positions the cache already reports.
                                    if(param.ForceCacheUpdate || (this._resCache.Touch(pos) == false))
                                    {
                                        var elements = new GarbeLia.Core.Ebook.Engine.PageElement.PageElements();
                                        {
                                            ImageSource image = null;
                                            Rect imageRect;
                                            // Held while the engine draws, so Apply cannot change
                                            // engine settings or swap the binding manager in the
                                            // middle of a render.
                                            lock(this._renderTaskLock)
                                            {
                                                ts.Token.ThrowIfCancellationRequested();
                                                image = this.GetImage(renderIndex, elements, out imageRect);
                                                if(image != null)
                                                {
                                                    // The clone is frozen because a frozen WPF Freezable
                                                    // can be read from threads other than the one that
                                                    // created it. The worker thread produces the image
                                                    // and the UI thread reads it.
                                                    image = image.Clone();
                                                    image.Freeze();
                                                }
                                            }

                                            // Checked again after the lock is released so that a
                                            // pass cancelled during drawing does not store the
                                            // image it has just produced.
                                            ts.Token.ThrowIfCancellationRequested();
                                            // A null image is added too, together with whatever
                                            // the engine wrote into elements.
                                            this._resCache.Add(pos, image, imageRect, elements);
                                        }
                                    }
                                }
                            }
                        }
                    },
                    // エラーハンドリング
                    task =>
                    {
                        // Logs the exception and then marks every inner exception as handled, so a
                        // failed or cancelled pass is neither rethrown nor left unobserved.
                        if(task.Exception != null)
                        {
                            Trace.Error(0, Trace.ParseException(task.Exception));
                            task.Exception.Flatten()
                                .Handle(e => true);
                        }
                    }));
            }
        }

        /// <summary>
        /// 画像レンダリングタスク用排他ロック
        /// </summary>
        protected object _renderTaskLock = new object();
        private DelegateTask<RenderTaskParam> _renderTask;

        /// <summary>
        /// 既定の描画ページ数です。
        /// </summary>
        private const int DefaultRenderPageCount = 4;

        /// <summary>
        /// 現在ページのページ配列上のインデックスを返します。
        /// </summary>
        protected virtual int GetPagePosition(IPageIndex pageIndex)
        {
            // -1 is the value the render loop treats as "no page". Otherwise the page index itself
            // is used as the cache key.
            if(pageIndex == null)
            {
                return -1;
            }
            return pageIndex.PageIndex;
        }

        /// <summary>
        /// レンダリングページイメージを取得します。
        /// </summary>
        /// <param name="index">ページインデックス</param>
        protected virtual ImageSource GetImage(IPageIndex index, IPageElements elements, out Rect imageRect)
        {
            // The title is passed only while the nombre is enabled, so cached images depend on
            // that setting. OnNombreStateChanged throws away the whole cache for that reason.
            return this.BindingManager.Render(this.Engine, index, this.PageInfo.Width, this.PageInfo.Height, this.PageInfo.Magnification, (this.PageInfo.EnableNombre) ? this.PageInfo.Title : null, elements, out imageRect);
        }

        public IEnumerable<int> GetRenderingPages()
        {
            // Returns the page numbers the binding manager shows for the current index. The out
            // value is discarded.
            return this.BindingManager.GetRenderingPages(this.Engine, this.PageInfo.CurrentIndex, out var _);
        }

        /// <summary>
        /// The base implementation ignores cache updates and returns true. Subclasses override it
        /// to react when a page resource is added.
        /// </summary>
        protected virtual bool OnPageResourceUpdated(object sender, EventArgs e)
        {
            return true;
        }

        #endregion

        #region 3. Bind Event

        /// <summary>
        /// ページインデックス変化通知
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="args">パラメータ</param>
        protected virtual void OnCurrentIndexChanged(object sender, CurrentIndexChangedEventArgs args)
        {
            // A page change can move between spread and non-spread allocation, so PageEffect is
            // re-evaluated here.
            this.RaisePropertyChanged(() => this.PageEffect);
        }

        /// <summary>
        /// ページ演出変化通知
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="args">パラメータ</param>
        protected virtual void OnPageEffectChanged(object sender, EventArgs args)
        {
            this.RaisePropertyChanged(() => this.PageEffect);
        }

        /// <summary>
        /// ノンブル状態変化通知
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="args">パラメータ</param>
        protected virtual void OnNombreStateChanged(object sender, EventArgs args)
        {
            // Cancel first so that a running pass stops adding images rendered with the old nombre
            // state. Then empty the cache and render from scratch.
            this.RenderTask.Cancel();
            this.ResCache.Clear();
            this.Render();
        }

        #endregion

        #region 4. Page Jump

        /// <summary>
        /// 指定ページにジャンプします。
        /// </summary>
        /// <param name="index">ジャンプ先インデックス</param>
        public void PageJump(IPageIndex index)
        {
            // After Dispose, Engine is null and jumps are ignored.
            if(this.Engine == null)
            {
                return;
            }
            if(index == null)
            {
                return;
            }

            // Sets the index before Render, which reads PageInfo.CurrentIndex.
            this.PageInfo.CurrentIndex = index;
            this.Render();
        }

        /// <summary>
        /// 指定ページにジャンプします。
        /// </summary>
        /// <param name="index">ジャンプ先インデックス</param>
        public void PageJump(ICharacterIndex index)
        {
            if(this.Engine == null)
            {
                return;
            }
            if(index == null)
            {
                return;
            }

            // If the character cannot be mapped to a page, the null result is dropped by the other
            // overload's null check.
            this.PageJump(this.Engine.Pager.CharacterIndexToPageIndex(index));
        }

        #endregion

        #region 4. Page Move

        /// <summary>
        /// 左ページに移動します。
        /// </summary>
        public void GoToLeftPage()
        {
            // The left, right, next and previous moves differ only in which binding manager
            // function works out the target index.
            this.GoToPage(this.BindingManager.GoToLeftPage);
        }

        /// <summary>
        /// 右ページに移動します。
        /// </summary>
        public void GoToRightPage()
        {
            this.GoToPage(this.BindingManager.GoToRightPage);
        }

        /// <summary>
        /// 後のページに移動します。
        /// </summary>
        public void GoToNextPage()
        {
            this.GoToPage(this.BindingManager.GoToNextPage);
        }

        /// <summary>
        /// 前のページに移動します。
        /// </summary>
        public void GoToPrevPage()
        {
            this.GoToPage(this.BindingManager.GoToPrevPage);
        }

        /// <summary>
        /// Does nothing when the function returns null, for example when there is no page in that
        /// direction. It never sets CurrentIndex directly and instead goes through the controller's
        /// viewer.
        /// </summary>
        protected void GoToPage(Func<IEngine, IPageIndex, IPageIndex> pagerFunc)
        {
            if(this.Engine == null)
            {
                return;
            }
            if(this.BindingManager == null)
            {
                return;
            }

            var pageIndex = pagerFunc.Invoke(this.Engine, this.PageInfo.CurrentIndex);
            if(pageIndex != null)
            {
                GarbeLia.Core.Viewer.Models.Controller.Viewer.PageJump(pageIndex, false, false);
            }
        }

        /// <summary>
        /// 先頭ページに移動します。
        /// </summary>
        protected void GoToHome()
        {
            if(this.Engine == null)
            {
                return;
            }
            if(this.BindingManager == null)
            {
                return;
            }

            // Unlike the relative moves, home and end pass true as the second PageJump argument.
            var pageIndex = this.Engine.Pager.FirstPage();
            if(pageIndex != null)
            {
                GarbeLia.Core.Viewer.Models.Controller.Viewer.PageJump(pageIndex, true, false);
            }
        }

        /// <summary>
        /// 最終ページに移動します。
        /// </summary>
        protected void GoToEnd()
        {
            if(this.Engine == null)
            {
                return;
            }
            if(this.BindingManager == null)
            {
                return;
            }

            // Page indices count from zero, so the last page is TotalPages - 1. For 120 pages,
            // index 119 is requested.
            var pageIndex = Engine.Pager.CreatePageIndex(this.PageInfo.TotalPages - 1);
            if(pageIndex != null)
            {
                GarbeLia.Core.Viewer.Models.Controller.Viewer.PageJump(pageIndex, true, false);
            }
        }

        /// <summary>
        /// 左ページ移動可否
        /// </summary>
        /// <returns>左ページに移動可能な場合 true</returns>
        public bool HasLeftPage()
        {
            return this.HasPage(this.BindingManager.HasLeftPage);
        }

        /// <summary>
        /// 右ページ移動可否
        /// </summary>
        /// <returns>右ページに移動可能な場合 true</returns>
        public bool HasRightPage()
        {
            return this.HasPage(this.BindingManager.HasRightPage);
        }

        /// <summary>
        /// 後のページ移動可否
        /// </summary>
        /// <returns>後のページに移動可能な場合 true</returns>
        public bool HasNextPage()
        {
            return this.HasPage(this.BindingManager.HasNextPage);
        }

        /// <summary>
        /// 前のページ移動可否
        /// </summary>
        /// <returns>前ページに移動可能な場合 true</returns>
        public bool HasPrevPage()
        {
            return this.HasPage(this.BindingManager.HasPrevPage);
        }

        /// <summary>
        /// Returns false once disposed. Otherwise the answer comes from the binding manager for the
        /// current index.
        /// </summary>
        protected bool HasPage(Func<IEngine, IPageIndex, bool> pagerFunc)
        {
            if(this.Engine == null)
            {
                return false;
            }
            if(this.BindingManager == null)
            {
                return false;
            }

            return pagerFunc.Invoke(this.Engine, this.PageInfo.CurrentIndex);
        }

        /// <summary>
        /// テキスト選択を優先するか
        /// </summary>
        /// <remarks>
        /// （言語設定を見て判断）
        /// ページ送りが左から右な言語の場合は優先しない、それ以外の場合は優先する。
        /// </remarks>
        public bool GivePriorityToSelection
        {
            get
            {
                // Returns true for any page direction other than right-to-left, and false for
                // right-to-left.
                return !this.PageInfo.IsPageDirectionRightToLeft;
            }
        }

        /// <summary>
        /// ページ要素一覧
        /// </summary>
        protected virtual IPageElements PageElements
        {
            get { return this._pageElements ?? (this._pageElements = new PageElements()); }
            // Assigning new elements re-fits the annotation rectangles and the stored highlight to
            // the new layout.
            set
            {
                this._pageElements = value;
                this.UpdateAnnotation();
                this.UpdateHighlight();
            }
        }

        /// <summary>
        /// ページ要素一覧
        /// </summary>
        private IPageElements _pageElements;

        /// <summary>
        /// 選択範囲リスト
        /// </summary>
        public virtual IEnumerable<Rect> SelectionRect
        {
            get { return this._selectionRect; }
            set
            {
                this._selectionRect = value;
                this.RaisePropertyChanged(() => this.SelectionRect);
            }
        }

        /// <summary>
        /// Highlight範囲リスト
        /// </summary>
        public virtual IEnumerable<Rect> HighlightRect
        {
            get { return this._highlightRect; }
            set
            {
                this._highlightRect = value;
                this.RaisePropertyChanged(() => this.HighlightRect);
            }
        }

        /// <summary>
        /// 選択範囲リスト
        /// </summary>
        private IEnumerable<Rect> _selectionRect = new List<Rect>();

        /// <summary>
        /// Highlight範囲リスト
        /// </summary>
        private IEnumerable<Rect> _highlightRect = new List<Rect>();

        /// <summary>
        /// ページ上の表示アノテーション
        /// </summary>
        public virtual ObservableCollection<PageAnnotationViewModel> PageAnnotations
        {
            // Loading is deferred until the engine has an annotation manager. Until then each read
            // returns the empty initial collection and tries again.
            get
            {
                if(this._isPageAnnotationsInit == false)
                {
                    if(this.Engine != null)
                    {
                        if(this.Engine.AnnotationManager != null)
                        {
                            this._pageAnnotations = new ObservableCollection<PageAnnotationViewModel>(this.GetCurrentAnnotation());
                            this._isPageAnnotationsInit = true;
                        }
                    }
                }
                return this._pageAnnotations;
            }
            set
            {
                // UpdateAnnotation reads the getter, so if the deferred load has not happened yet
                // it can replace the assigned collection with a freshly built one.
                this._pageAnnotations = value;
                this.UpdateAnnotation();
                this.RaisePropertyChanged(() => this.PageAnnotations);
            }
        }

        /// <summary>
        /// ページ上の表示アノテーション
        /// </summary>
        private ObservableCollection<PageAnnotationViewModel> _pageAnnotations = new ObservableCollection<PageAnnotationViewModel>();

        /// <summary>
        /// Set only once the deferred load succeeds. OnAnnotationUpdated later replaces the
        /// collection through the setter.
        /// </summary>
        private bool _isPageAnnotationsInit = false;

        /// <summary>
        /// 選択範囲始点
        /// </summary>
        private Point? _selectionPt1 = null;

        /// <summary>
        /// 選択範囲終点
        /// </summary>
        private Point? _selectionPt2 = null;

        /// <summary>
        /// Highlight開始文字位置
        /// </summary>
        private ICharacterIndex _highlightStart = null;

        /// <summary>
        /// Highlight文字数
        /// </summary>
        private int _highlightLength = 0;

        #endregion

        #region Command

        public ICommand SelectCommand
        {
            get
            {
                // Each command is built once, on first access. Selection is allowed only when the
                // engine reports that it can select text.
                return this._selectCommand ?? (this._selectCommand =
                    new DelegateCommand<SelectionPoints>(
                        param =>
                        {
                            this.Select(param);
                        },
                        param => this.CanSelectText()
                    )
                );
            }
        }

        public ICommand IsSelectableCommand
        {
            get
            {
                // The parameter carries a result slot that IsSelectable fills in, which lets a
                // view ask whether a point lies on text.
                return this._isSelectableCommand ?? (this._isSelectableCommand =
                    new DelegateCommand<CommandParamWithResult<SelectionPoints>>(
                        param =>
                        {
                            this.IsSelectable(param);
                        },
                        param => this.CanSelectText()
                    )
                );
            }
        }

        public ICommand ClearSelectionCommand
        {
            get
            {
                return this._clearSelectionCommand ?? (this._clearSelectionCommand =
                    new DelegateCommand(
                        () =>
                        {
                            this.ClearSelection();
                        }
                    )
                );
            }
        }

        public ICommand AnnotateCommand
        {
            get
            {
                // All three annotation commands are enabled by Bookmark.CanAnnotate alone, and
                // AnnotateImpl checks it again before acting.
                return this._annotateCommand ?? (this._annotateCommand =
                    new DelegateCommand<ANNOTATE_COLOR>(
                        param =>
                        {
                            this.AnnotateMark(param);
                        },
                        param => Bookmark.CanAnnotate
                    )
                );
            }
        }

        public ICommand AnnotateLineCommand
        {
            get
            {
                return this._annotateLineCommand ?? (this._annotateLineCommand =
                    new DelegateCommand<ANNOTATE_COLOR>(
                        param =>
                        {
                            this.AnnotateLine(param);
                        },
                        param => Bookmark.CanAnnotate
                    )
                );
            }
        }

        public ICommand AnnotateWithCommentCommand
        {
            get
            {
                return this._annotateWithCommentCommand ?? (this._annotateWithCommentCommand =
                    new DelegateCommand(
                        () =>
                        {
                            this.AnnotateWithComment();
                        }
                        , () => Bookmark.CanAnnotate
                    )
                );
            }
        }

        public ICommand CopyCommand
        {
            get
            {
                return this._copyCommand ?? (this._copyCommand =
                    new DelegateCommand(
                        () =>
                        {
                            this.Copy();
                        }
                        , () => this.CanCopy()
                    )
                );
            }
        }

        public ICommand ExecTextFunctionCommand
        {
            get
            {
                // CanExecTextFunction only checks that TextFunction knows the command, so the
                // command can be enabled while nothing is selected. ExecTextFunction then returns
                // without doing anything.
                return this._execTextFunctionCommand ?? (this._execTextFunctionCommand =
                    new DelegateCommand<string>(
                        param =>
                        {
                            this.ExecTextFunction(param);
                        },
                        param => CanExecTextFunction(param)
                    )
                );
            }
        }

        private ICommand _selectCommand;
        private ICommand _isSelectableCommand;
        private ICommand _clearSelectionCommand;
        private ICommand _annotateCommand;
        private ICommand _annotateLineCommand;
        private ICommand _annotateWithCommentCommand;
        private ICommand _copyCommand;
        private ICommand _execTextFunctionCommand;

        #region Command Impl

        private void Select(SelectionPoints param)
        {
            // If the points cover no characters, nothing changes and the previous selection stays
            // in place.
            var rects = this.PageElements.GetRect(param.Start, param.End);
            if(rects.Count() > 0)
            {
                this._selectionPt1 = param.Start;
                this._selectionPt2 = param.End;

                this.SelectionRect = rects;
            }
        }

        private void IsSelectable(CommandParamWithResult<SelectionPoints> param)
        {
            // Start is passed as both ends, so this tests whether the start point alone hits any
            // character.
            param.Result = PageElements.GetRect(param.Param.Start, param.Param.Start).Any();
        }

        private bool CanSelectText()
        {
            if(this.Engine == null)
            {
                return false;
            }

            return this.Engine.Capability.CanSelectText;
        }

        /// <summary>
        /// The rectangles are replaced with an empty list rather than null, so bound views always
        /// have a sequence to enumerate.
        /// </summary>
        protected void ClearSelection()
        {
            this._selectionPt1 = null;
            this._selectionPt2 = null;
            this.SelectionRect = new List<Rect>();
        }

        public void Highlight(ICharacterIndex start, int length)
        {
            // A null start or a length of zero or less is ignored and leaves the previous
            // highlight in place.
            if(start == null || length <= 0)
            {
                return;
            }
            this._highlightStart = start;
            this._highlightLength = length;

            var rects = this.PageElements.GetRect(this._highlightStart, this._highlightLength);
            this.HighlightRect = rects;
        }

        private void UpdateHighlight()
        {
            // After ClearHighlight the stored start is null, so this call does nothing until a new
            // highlight is set.
            this.Highlight(this._highlightStart, this._highlightLength);
        }

        public void ClearHighlight()
        {
            this.HighlightRect = new List<Rect>();

            this._highlightStart = null;
            this._highlightLength = 0;

            // Besides removing the rectangles, this cancels the running pass, empties the image
            // cache and renders every page again.
            this.RenderTask.Cancel();
            this.ResCache.Clear();
            this.Render();
        }

        private void AnnotateMark(ANNOTATE_COLOR param)
        {
            // The mark type is set before AnnotateImpl, which copies it into AnnotateBeforeType.
            // AnnotateWithComment leaves it unchanged.
            this.AnnotateType = ANNOTATE_MARK_TYPE.MARK_TYPE_HIGHLIGHT;
            this.AnnotateImpl(false, param);
        }

        private void AnnotateLine(ANNOTATE_COLOR param)
        {
            this.AnnotateType = ANNOTATE_MARK_TYPE.MARK_TYPE_LINE;
            this.AnnotateImpl(false, param);
        }

        private void AnnotateWithComment()
        {
            this.AnnotateImpl(true);
        }

        public SolidColorBrush AnnotationColorBrush
        {
            get { return this._annotationColorBrush; }
            set
            {
                this._annotationColorBrush = value;
                this.RaisePropertyChanged(() => this.AnnotationColorBrush);
            }
        }

        /// <summary>
        /// This instance property is backed by a static field, so setting it on one view model
        /// changes the value every instance returns, while only the setter's instance raises
        /// PropertyChanged.
        /// </summary>
        public SolidColorBrush AnnotationBeforeColorBrush
        {
            get { return _annotationBeforeColorBrush; }
            set
            {
                _annotationBeforeColorBrush = value;
                this.RaisePropertyChanged(() => this.AnnotationBeforeColorBrush);
            }
        }

        public ANNOTATE_MARK_TYPE AnnotateType { get; set; }
        /// <summary>
        /// Also backed by a static field, so the last annotation type is shared by every page view
        /// model.
        /// </summary>
        public ANNOTATE_MARK_TYPE AnnotateBeforeType
        {
            get
            {
                return _annotateBeforeType;
            }

            set
            {
                _annotateBeforeType = value;
            }
        }

        private SolidColorBrush _annotationColorBrush = new SolidColorBrush(Color.FromArgb(0x7E, 0xFF, 0xEF, 0x00));
        public static SolidColorBrush _annotationBeforeColorBrush = new SolidColorBrush(Color.FromArgb(0x7E, 0xFF, 0xEF, 0x00));
        public static ANNOTATE_MARK_TYPE _annotateBeforeType = ANNOTATE_MARK_TYPE.MARK_TYPE_HIGHLIGHT;

        /// <summary>
        /// A colour annotation first chooses its brush and records it and the type as the "before"
        /// values. A comment annotation uses those recorded values instead.
        /// </summary>
        private void AnnotateImpl(bool editComment, ANNOTATE_COLOR param = ANNOTATE_COLOR.YELLOW)
        {
            // 追加可能判定
            if(!Bookmark.CanAnnotate)
            {
                return;
            }

            // An annotation needs a full selection. Without one, nothing is added and the colour
            // state is left as it was.
            if(!this._selectionPt1.HasValue || !this._selectionPt2.HasValue)
            {
                return;
            }

            // A page view is created only so that the annotation brushes can be read from its
            // Resources. A missing key or a resource that is not a SolidColorBrush fails the cast.
            var page = new SlideSpreadPage();

            if(!editComment)
            {
                if(param == ANNOTATE_COLOR.YELLOW)
                {
                    this.AnnotationColorBrush = (SolidColorBrush)page.Resources["AnnotationYellowColorBrush"];
                }
                else if(param == ANNOTATE_COLOR.YELLOGREEN)
                {
                    this.AnnotationColorBrush = (SolidColorBrush)page.Resources["AnnotationYelloGreenColorBrush"];
                }
                else if(param == ANNOTATE_COLOR.BLUE)
                {
                    this.AnnotationColorBrush = (SolidColorBrush)page.Resources["AnnotationBlueColorBrush"];
                }
                else if(param == ANNOTATE_COLOR.PURPLERED)
                {
                    this.AnnotationColorBrush = (SolidColorBrush)page.Resources["AnnotationPurpleRedColorBrush"];
                }
                else if(param == ANNOTATE_COLOR.PURPLE)
                {
                    this.AnnotationColorBrush = (SolidColorBrush)page.Resources["AnnotationPurpleColorBrush"];
                }
                else if(param == ANNOTATE_COLOR.RED)
                {
                    this.AnnotationColorBrush = (SolidColorBrush)page.Resources["AnnotationRedColorBrush"];
                }
                else if(param == ANNOTATE_COLOR.BEFORE)
                {
                    // BEFORE reuses the brush from the previous colour annotation, which is shared
                    // across instances.
                    this.AnnotationColorBrush = this.AnnotationBeforeColorBrush;
                }
                else
                {
                    // Any colour value not listed falls back to yellow.
                    this.AnnotationColorBrush = (SolidColorBrush)page.Resources["AnnotationYellowColorBrush"];
                }

                // Recorded here so that a later comment annotation, or a BEFORE request, uses the
                // same colour and type.
                this.AnnotationBeforeColorBrush = this.AnnotationColorBrush;
                this.AnnotateBeforeType = this.AnnotateType;
            }

            // 選択領域の文字範囲を取得する
            string startIndex = string.Empty;
            string endIndex = string.Empty;
            string selectionText = string.Empty;
            // Only when the selection maps to a character range is the annotation sent to
            // Bookmark. Otherwise the selection is kept.
            if(this.PageElements.GetIndex(this._selectionPt1.Value, this._selectionPt2.Value, out startIndex, out endIndex, out selectionText))
            {
                // しおり管理にアノテーション追加を依頼する
                if(editComment)
                {
                    // The mark type is converted to the reading-info annotation type by its
                    // numeric value, so the two enumerations must keep matching values.
                    Bookmark.EditAnnotationComment(startIndex, endIndex, selectionText, this.AnnotationBeforeColorBrush.Color, (Ebook.Engine.ReadingInfo.ANNOTATION_TYPE)this.AnnotateBeforeType);
                }
                else {
                    // A colour annotation is added with an empty comment.
                    Bookmark.AddAnnotation(startIndex, endIndex, selectionText, "", this.AnnotationColorBrush.Color, (Ebook.Engine.ReadingInfo.ANNOTATION_TYPE)this.AnnotateType);
                }
                // UIの選択領域を解除する
                this.ClearSelection();
            }
        }

        /// <summary>
        /// 現在ページのアノテーションを取得する
        /// </summary>
        protected IEnumerable<PageAnnotationViewModel> GetCurrentAnnotation()
        {
            // While the pages are reflowing, page numbers are not settled, so no annotations are
            // shown.
            if(this.PageInfo.IsReflowing)
            {
                return Enumerable.Empty<PageAnnotationViewModel>();
            }

            // 現在のページ（文字列単位）
            var pages = this.BindingManager.GetRenderingPages(this.Engine, this.PageInfo.CurrentIndex, out var _);

            // The query is lazy, so the page mapping runs only when the sequence is enumerated, as
            // the ObservableCollection constructor does.
            return Bookmark.Annotations
                .Select(a =>
                {
                    // アノテーションのページ（文字列単位）
                    var startPageIndex = this.Engine.Pager.CharacterIndexToPageIndex(a.Start);
                    // An annotation whose start or end cannot be mapped to a page is dropped.
                    if(startPageIndex == null)
                    {
                        return null;
                    }
                    var endPageIndex = this.Engine.Pager.CharacterIndexToPageIndex(a.End);
                    if(endPageIndex == null)
                    {
                        return null;
                    }

                    // アノテーションが現在のページを含むかチェック（文字列単位で現在ページと前後１ページに含まれる文字列かチェック）
                    // （アノテーションに改行が含まれる場合に「現在ページと後ページの間の改行」までは次ページに含まれることによる処理対策）
                    if(!pages.Any(p => startPageIndex.PageIndex - 1 <= p && !(endPageIndex.PageIndex + 1 < p)))
                    {
                        return null;
                    }

                    // アノテーションの領域が見開きページの間を跨ぐかどうか
                    // 例）見開き表示時のページ表示が1画面の場合、開始ページと終了ページの間のページがなければ「間を跨がない」
                    var isOverPage = !pages.Any(p => startPageIndex.PageIndex < p && endPageIndex.PageIndex > p);

                    // アノテーション
                    return new PageAnnotationViewModel(a, isOverPage);
                })
                .Where(vm => vm != null);
        }
        /// <summary>
        /// Re-fits every shown annotation to the current page elements. The PageAnnotations getter
        /// may load the collection first.
        /// </summary>
        protected void UpdateAnnotation()
        {
            foreach(var item in this.PageAnnotations)
            {
                item.UpdateAnnotationRect(this.PageElements);
            }
        }

        #endregion

        #region TextFunctionViewModel

        /// <summary>
        /// Each text function view model is created once and bound to a fixed command string.
        /// </summary>
        public TextFunctionViewModel WebSearchTextFunctionViewModel
        {
            get
            {
                return this._webSearchTextFunctionViewModel
                    ?? (this._webSearchTextFunctionViewModel = new TextFunctionViewModel(this, "web"));
            }
        }
        private TextFunctionViewModel _webSearchTextFunctionViewModel = null;

        public TextFunctionViewModel WikiTextFunctionViewModel
        {
            get
            {
                return this._wikiTextFunctionViewModel
                    ?? (this._wikiTextFunctionViewModel = new TextFunctionViewModel(this, "wiki"));
            }
        }
        private TextFunctionViewModel _wikiTextFunctionViewModel = null;

        public TextFunctionViewModel DictionaryTextFunctionViewModel
        {
            get
            {
                return this._dictionaryTextFunctionViewModel
                    ?? (this._dictionaryTextFunctionViewModel = new TextFunctionViewModel(this, "dictionary"));
            }
        }
        private TextFunctionViewModel _dictionaryTextFunctionViewModel = null;

        public TextFunctionViewModel CopyTextFunctionViewModel
        {
            get
            {
                return this._copyTextFunctionViewModel
                    ?? (this._copyTextFunctionViewModel = new TextFunctionViewModel(this, ViewerCustomInfo.CanUseSentenceCopy ? "copy" : string.Empty));
            }
        }
        private TextFunctionViewModel _copyTextFunctionViewModel = null;

        public bool HasSearchTextFunction
        {
            get
            {
                // True when any of the web, wiki or dictionary commands is known to TextFunction.
                // Copy is not counted.
                return CanExecTextFunction("web")
                    || CanExecTextFunction("wiki")
                    || CanExecTextFunction("dictionary");
            }
        }
        #endregion

        /// <summary>
        /// Lets a view bind one text function with a name and a command. Being nested, it can call
        /// the parent's private text-function methods.
        /// </summary>
        public class TextFunctionViewModel : ViewModelBase
        {
            #region Constructor

            public TextFunctionViewModel(PageViewModel parent, string command)
            {
                this._parent = parent;
                this._command = command;
            }

            #endregion

            #region Properties

            public string Name
            {
                // Read on each access, so it follows whatever TextFunction currently reports for
                // the command.
                get { return this._parent.GetTextFunctionName(this._command); }
            }

            #endregion

            #region Command

            public ICommand ExecCommand
            {
                // Both execution and availability go to the parent with this instance's command
                // string.
                get { return this._execCommand ?? (this._execCommand
                                = new DelegateCommand(() => { this._parent.ExecTextFunction(this._command); }
                                                    , () => { return this._parent.CanExecTextFunction(this._command); })); ; }
            }

            #endregion

            #region field

            private PageViewModel _parent;
            private string _command;
            private ICommand _execCommand = null;

            #endregion
        }

        private void Copy()
        {
            this.ExecTextFunction("copy");
        }

        private bool CanCopy()
        {
            return this.CanExecTextFunction("copy");
        }

        private string GetTextFunctionName(string command)
        {
            return TextFunction.GetName(command);
        }

        /// <summary>
        /// Returns without action if the command is unknown or the selected text is null, empty or
        /// whitespace.
        /// </summary>
        private void ExecTextFunction(string command)
        {
            if(!TextFunction.HasCommand(command))
            {
                return;
            }

            var selectedText = this.GetSelectedText();
            if(string.IsNullOrWhiteSpace(selectedText))
            {
                return;
            }

            try
            {
                // The pages shown now, and those one step forward and back, are passed along with
                // the total character count, so the function has context around the current
                // spread.
                var currentPages = this.BindingManager.GetRenderingPages(this.Engine, this.PageInfo.CurrentIndex, out var _);
                var nextIndex = this.BindingManager.GoToNextPage(this.Engine, this.PageInfo.CurrentIndex);
                var nextPages = this.BindingManager.GetRenderingPages(this.Engine, nextIndex, out var _);
                var prevIndex = this.BindingManager.GoToPrevPage(this.Engine, this.PageInfo.CurrentIndex);
                var prevPages = this.BindingManager.GetRenderingPages(this.Engine, prevIndex, out var _);
                TextFunction.Exec(
                        command
                        , selectedText
                        , this.PageInfo.TotalCharacters
                        , currentPages, nextPages, prevPages);
            }
            catch(TextFunctionFailedException ex)
            {
                // Only TextFunctionFailedException is turned into a message. Any other exception
                // goes to the caller.
                GarbeLia.Core.Viewer.Models.Controller.Viewer.ShowMessage(ex.Message);
            }
        }

        private bool CanExecTextFunction(string command)
        {
            return TextFunction.HasCommand(command);
        }

        private string GetSelectedText()
        {
            // Returns null both when there is no full selection and when the points cover no
            // characters. ExecTextFunction treats either case as nothing to act on.
            if(!this._selectionPt1.HasValue || !this._selectionPt2.HasValue)
            {
                return null;
            }

            // 選択領域の文字範囲を取得する
            string startIndex = string.Empty;
            string endIndex = string.Empty;
            string selectionText = string.Empty;
            if(this.PageElements.GetIndex(this._selectionPt1.Value, this._selectionPt2.Value, out startIndex, out endIndex, out selectionText))
            {
                return selectionText;
            }

            return null;
        }

        /// <summary>
        /// Bookmark may raise this event on any thread. The work is queued on the captured
        /// dispatcher so that bindings are updated on the UI thread.
        /// </summary>
        private void OnAnnotationUpdated(object sender, EventArgs e)
        {
            if(this._dispatcher == null)
            {
                return;
            }

            this._dispatcher.BeginInvoke(new Action(() =>
            {
                // Announced here because another instance may have changed the shared brush, and
                // only that instance raised the notification.
                this.RaisePropertyChanged(() => this.AnnotationBeforeColorBrush);
                this.PageAnnotations = new ObservableCollection<PageAnnotationViewModel>(this.GetCurrentAnnotation());
                // Reuses the page-change handler so that subclass overrides run as they would
                // after a real page change.
                this.OnCurrentIndexChanged(this, new CurrentIndexChangedEventArgs(this.PageInfo.CurrentIndex));
            }));
        }

        #endregion

        #region 5. Property Change Notification

        public void ApplyWidth(double width, bool isUpdatePages)
        {
            // Width, height, magnification, font scale, line spacing, margin and text direction
            // all pass through Apply, so each one cancels rendering and is applied under the
            // render lock.
            this.Apply(() =>
            {
                if(this.BindingManager != null)
                {
                    this.BindingManager.SetPageWidth(this.Engine, width);
                }
            }, isUpdatePages);
        }

        public void ApplyHeight(double height, bool isUpdatePages)
        {
            this.Apply(() =>
            {
                if(this.BindingManager != null)
                {
                    this.BindingManager.SetPageHeight(this.Engine, height);
                }
            }, isUpdatePages);
        }

        public virtual void ApplyMagnification(double magnification, bool isUpdatePages)
        {
            // No engine state changes here, but the running pass is still cancelled and pages can
            // still be updated. Subclasses override this to apply the magnification.
            this.Apply(() => { }, isUpdatePages);
        }

        public void ApplyFontScale(double fontScale, bool isUpdatePages)
        {
            this.Apply(() =>
            {
                // Unlike width and height, this does not check BindingManager, only the Engine
                // check that Apply makes.
                this.Engine.FontScale = fontScale;
            }, isUpdatePages);
        }

        public void ApplyLineSpacing(SpacingLevel lineSpacing, bool isUpdatePages)
        {
            this.Apply(() =>
            {
                this.Engine.LineSpacing = lineSpacing;
            }, isUpdatePages);
        }

        public void ApplyMargin(SpacingLevel margin, bool isUpdatePages)
        {
            this.Apply(() =>
            {
                this.Engine.Margin = margin;
            }, isUpdatePages);
        }

        public void ApplyTextDirection(GarbeLia.Core.Ebook.Engine.FlowDirection TextDirection, bool isUpdatePages)
        {
            this.Apply(() =>
            {
                this.Engine.TextDirection = TextDirection;

                // A binding manager is requested again from the subclass after the direction
                // changes. It is swapped while the render lock is held.
                this.BindingManager = GetBindingManager();
                this.RaisePropertyChanged(() => this.GivePriorityToSelection);
            }, isUpdatePages);
        }

        /// <summary>
        /// Does nothing once disposed. Cancelling first lets the current pass stop between pages,
        /// and the lock then waits for any drawing still in progress before the settings change.
        /// </summary>
        protected void Apply(Action action, bool isUpdatePages)
        {
            if(this.Engine == null)
            {
                return;
            }

            this.RenderTask.Cancel();

            lock(this._renderTaskLock)
            {
                action.Invoke();
            }

            if(isUpdatePages)
            {
                // Always passes false, so the base UpdatePages does not notify TextFunction for
                // these changes.
                this.UpdatePages(false);
            }
        }

        public virtual void UpdatePages(bool isReflowCompleted)
        {
            // TextFunction is told only after a completed reflow. Subclasses extend this to
            // re-render.
            if(isReflowCompleted)
            {
                TextFunction.OnPageUpdated();
            }
        }

        #endregion

        #region IDisposable メンバ

        public virtual void Dispose()
        {
            // Undoes every subscription the constructor made, so PageInfo, the cache manager and
            // Bookmark no longer call into this instance.
            this.PageInfo.CurrentIndexChanged -= OnCurrentIndexChanged;
            this.PageInfo.PageEffectChanged -= OnPageEffectChanged;
            this.PageInfo.NombreStateChanged -= OnNombreStateChanged;

            PageResourceUpdatedEventManager.RemoveListener(this.ResCache, this._listener);
            Bookmark.AnnotationUpdated -= OnAnnotationUpdated;

            // Stops any render pass. Clearing Engine afterwards makes the Engine guards in the
            // page, jump and apply methods return early.
            this.RenderTask.Cancel();

            this.BindingManager = null;
            this.Engine = null;
        }

        #endregion

        /// <summary>
        /// 画像レンダリングタスクのパラメータです。
        /// </summary>
        public class RenderTaskParam
        {
            /// <summary>
            /// 現在ページインデックス
            /// </summary>
            public IPageIndex CurrentIndex { get; set; }

            /// <summary>
            /// 描画ページ数
            /// </summary>
            public int RenderPageCount { get; set; }

            /// <summary>
            /// キャッシュを強制的に更新するか
            /// </summary>
            public bool ForceCacheUpdate { get; set; }

            /// <summary>
            /// Uses the default page count of 4 and renders only pages not already cached.
            /// </summary>
            public RenderTaskParam(IPageIndex currentIndex)
            {
                this.CurrentIndex = currentIndex;
                this.RenderPageCount = DefaultRenderPageCount;
                this.ForceCacheUpdate = false;
            }

            /// <summary>
            /// The render loop caps the page count at the cache size of 8. Setting forceCacheUpdate
            /// renders pages again even if they are already cached.
            /// </summary>
            public RenderTaskParam(IPageIndex currentIndex, int renderPageCount, bool forceCacheUpdate)
            {
                this.CurrentIndex = currentIndex;
                this.RenderPageCount = renderPageCount;
                this.ForceCacheUpdate = forceCacheUpdate;
            }
        }
    }
}
