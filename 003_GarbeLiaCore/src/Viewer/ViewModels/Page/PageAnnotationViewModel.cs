/*
 * Represents one annotation on a rendered page. It turns the annotation's start and end positions
 * into a collection of rectangles for the view to draw. Its commands change the annotation's
 * colour or mark type, open the comment editor, or remove it. Each change is written to the
 * Annotation object, recorded in PageViewModel's shared last-used colour or type, and passed to
 * Controller.Bookmark. Rectangles are rebuilt only when UpdateAnnotationRect is called, and each
 * copies the colour, mark type and text direction current at that moment.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.PageElement;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using static GarbeLia.Core.Viewer.Models.Controller;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using GarbeLia.Core.Viewer.ViewModels.Page;

namespace GarbeLia.Core.Viewer.ViewModels.Page
{
    internal class PageAnnotationViewModel : ViewModelBase
    {
        /// <summary>
        /// Passed to IPageElements.GetRect when the rectangles are built.
        /// </summary>
        private bool _emptyWhenNotFound;                //見つからないとき何も返さないか
        /// <summary>
        /// Captured in the constructor, so rectangle rebuilds run on the thread that created this
        /// view-model.
        /// </summary>
        protected Dispatcher _dispatcher;

        private GarbeLia.Core.Ebook.Engine.FlowDirection _textDirection;
        private ObservableCollection<AnnotationRect> _annotationRect = new ObservableCollection<AnnotationRect>();
        /// <summary>
        /// The constructor replaces this with the annotation's own colour.
        /// </summary>
        private SolidColorBrush _annotationPresentColorBrush = new SolidColorBrush(Color.FromArgb(126, 255, 239, 0)); //ペンの現在色
        private ANNOTATE_MARK_TYPE _annotationPresentMarkType;

        private ICommand _updateColorCommand;
        private ICommand _updateMarkTypeCommand;
        private ICommand _updateCommentCommand;
        private ICommand _removeAnnotationCommand;

        public PageAnnotationViewModel(Annotation annotation, bool emptyWhenNotFound)
        {
            Annotation = annotation;
            _emptyWhenNotFound = emptyWhenNotFound;
            AnnotationPresentColorBrush = new SolidColorBrush(annotation.Color);
            AnnotationPresentMarkType = (ANNOTATE_MARK_TYPE)annotation.MarkType;
            _dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Annotation Annotation { get; set; }

        public GarbeLia.Core.Ebook.Engine.FlowDirection TextDirection
        {
            get { return _textDirection; }
            set
            {
                _textDirection = value;
                RaisePropertyChanged(() => TextDirection);
            }
        }
        public ObservableCollection<AnnotationRect> AnnotationRect
        {
            get { return _annotationRect; }
            set
            {
                _annotationRect = value;
                RaisePropertyChanged(() => AnnotationRect);
            }
        }
        public void UpdateAnnotationRect(IPageElements pageElements)
        {
            if (this._dispatcher == null)
            {
                return;
            }
            // TextDirection is read from MainViewModel when this is called, before the queued work
            // runs, so the new rectangles pick it up.
            TextDirection = MainViewModel._textDirection;
            // BeginInvoke returns at once, so the rectangles appear later. The whole collection is
            // replaced, so bindings see one property change rather than per-item events.
            _dispatcher.BeginInvoke(new Action(delegate
            {
                // Builds one AnnotationRect for each Rect returned for the Start to End range.
                IEnumerable<AnnotationRect> rects = Enumerable.Select<Rect, AnnotationRect>(pageElements.GetRect(this.Annotation.Start, this.Annotation.End, this._emptyWhenNotFound), new Func<Rect, AnnotationRect>(this.CreateAnnotationRect));
                this.AnnotationRect = new ObservableCollection<AnnotationRect>(rects);
            }), Array.Empty<object>());
        }
        public SolidColorBrush AnnotationPresentColorBrush
        {
            get { return _annotationPresentColorBrush; }
            set
            {
                _annotationPresentColorBrush = value;
                RaisePropertyChanged(() => AnnotationPresentColorBrush);
            }
        }
        public ANNOTATE_MARK_TYPE AnnotationPresentMarkType
        {
            get { return _annotationPresentMarkType; }
            set
            {
                _annotationPresentMarkType = value;
                RaisePropertyChanged(() => AnnotationPresentMarkType);
            }
        }

        public ICommand UpdateColorCommand
        {
            get
            {
                return _updateColorCommand ?? (_updateColorCommand = new DelegateCommand<SolidColorBrush>((SolidColorBrush param) =>
                {
                    UpdateColor(param);
                }));
            }
        }
        /// <summary>
        /// This changes neither AnnotationPresentColorBrush nor the existing rectangles. They show
        /// the new colour only after the next UpdateAnnotationRect or in a newly built view-model.
        /// </summary>
        private void UpdateColor(SolidColorBrush param)
        {
            Annotation.Color = param.Color;
            // Makes this colour the default that the annotation dialog starts from.
            PageViewModel._annotationBeforeColorBrush = new SolidColorBrush(Annotation.Color);
            Models.Controller.Bookmark.UpdateAnnotation(Annotation);
        }
        public ICommand UpdateMarkTypeCommand
        {
            get
            {
                return _updateMarkTypeCommand ?? (_updateMarkTypeCommand = new DelegateCommand<ANNOTATE_MARK_TYPE>((ANNOTATE_MARK_TYPE param) =>
                {
                    UpdateMarkType(param);
                }));
            }
        }
        /// <summary>
        /// The cast keeps the enum's underlying value. The shared last-used type is updated in the
        /// same way as the colour.
        /// </summary>
        private void UpdateMarkType(ANNOTATE_MARK_TYPE param)
        {
            Annotation.MarkType = (ANNOTATION_TYPE)param;
            PageViewModel._annotateBeforeType = param;
            Models.Controller.Bookmark.UpdateAnnotation(Annotation);
        }
        public ICommand UpdateCommentCommand
        {
            get
            {
                return _updateCommentCommand ?? (_updateCommentCommand = new DelegateCommand(() =>
                {
                    UpdateComment();
                }));
            }
        }
        /// <summary>
        /// Nothing changes on this view-model; the bookmark controller does the editing.
        /// </summary>
        private void UpdateComment()
        {
            Models.Controller.Bookmark.EditAnnotationComment(Annotation);
        }
        public ICommand RemoveAnnotationCommand
        {
            get
            {
                return _removeAnnotationCommand ?? (_removeAnnotationCommand = new DelegateCommand(() =>
                {
                    RemoveAnnotation();
                }));
            }
        }
        /// <summary>
        /// Only asks the bookmark controller to remove the annotation. This view-model and its
        /// rectangles are left as they are.
        /// </summary>
        private void RemoveAnnotation()
        {
            Models.Controller.Bookmark.RemoveAnnotation(Annotation);
        }

        /// <summary>
        /// Converts one page rectangle into a drawable item and captures the annotation's colour as
        /// a new brush.
        /// </summary>
        private AnnotationRect CreateAnnotationRect(Rect gRect)
        {
            return new AnnotationRect
            {
                rect = gRect,
                color = new SolidColorBrush(Annotation.Color),
                MarkType = (ANNOTATE_MARK_TYPE)Annotation.MarkType,
                TextDirection = TextDirection
            };
        }
    }
}
