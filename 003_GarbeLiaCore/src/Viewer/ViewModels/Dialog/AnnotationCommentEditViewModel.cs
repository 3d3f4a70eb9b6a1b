/*
 * Backs the annotation dialog in two modes. Given an existing Annotation, it edits that
 * annotation's comment, colour and mark type. Given two serialized character indexes plus text, it
 * creates a new annotation. Every colour pick lands in AnnotationSelectColorBrush, and a mark-type
 * pick sets a flag that tells Save to use that type instead of a fallback. Save writes through
 * Controller.Bookmark, stores the chosen colour and type in PageViewModel's shared static fields
 * as the defaults for later dialogs, and closes the dialog.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Commands;
using static GarbeLia.Core.Viewer.Models.Controller;
using System.Windows.Input;
using System.Windows.Media;
using GarbeLia.Core.Viewer.ViewModels.Page;

namespace GarbeLia.Core.Viewer.ViewModels.Dialog
{
    internal class AnnotationCommentEditViewModel : ViewModelBase, ICommonDialog
    {
        private Annotation _annotation;
        /// <summary>
        /// These are the serialized start and end positions. Only the create constructor sets them,
        /// and they are passed unchanged to AddAnnotation.
        /// </summary>
        private string _serializedCharIndex1;
        private string _serializedCharIndex2;

        private SolidColorBrush _annotationSelectColorBrush;
        /// <summary>
        /// This is set only when a mark type is chosen through AnnnotationTypeCommand. While it is
        /// false, Save ignores AnnotationPresentType.
        /// </summary>
        private bool AnnotationPresentTypeFlg;
        private ANNOTATE_MARK_TYPE _annotationPresentType;
        /// <summary>
        /// Holds the mark type passed to the create constructor.
        /// </summary>
        private ANNOTATE_MARK_TYPE _annotationBeforeColorType;

        private ICommand _annnotationColorCommand;
        private ICommand _annnotationPresentColorCommand;
        private ICommand _annnotationBeforeColorCommand;
        private ICommand _annnotationTypeCommand;

        private ICommand _saveCommand;
        private ICommand _closeCommand;

        /// <summary>
        /// Edit mode. Both brush fields start from the shared last-used brush, and the
        /// AnnotationPresentColorBrush setter then makes the annotation's own colour the selected
        /// one.
        /// </summary>
        public AnnotationCommentEditViewModel(Annotation annotation)
        {
            _annotationPresentColorBrush = PageViewModel._annotationBeforeColorBrush;
            _annotationBeforeColorBrush = PageViewModel._annotationBeforeColorBrush;
            _annotation = annotation;
            Text = _annotation.Text;
            Comment = _annotation.Comment;
            AnnotationPresentColorBrush = new SolidColorBrush(annotation.Color);
            // This setter raises no change notification. The value reaches Save only if a type is
            // later picked through the command.
            AnnotationPresentType = (ANNOTATE_MARK_TYPE)annotation.MarkType;
        }

        /// <summary>
        /// Field initializers run before either constructor body, so the create constructor also
        /// starts from the shared last-used brush.
        /// </summary>
        private SolidColorBrush _annotationPresentColorBrush = PageViewModel._annotationBeforeColorBrush;
        private SolidColorBrush _annotationBeforeColorBrush = PageViewModel._annotationBeforeColorBrush;

        /// <summary>
        /// Create mode. _annotation stays null, which is what Save and the two Flg properties test.
        /// </summary>
        public AnnotationCommentEditViewModel(string serializedCharIndex1, string serializedCharIndex2,
            string text, Color color, ANNOTATE_MARK_TYPE markType)
        {
            _serializedCharIndex1 = serializedCharIndex1;
            _serializedCharIndex2 = serializedCharIndex2;
            Text = text;
            // Through the setter, this colour also becomes the selected brush.
            AnnotationBeforeColorBrush = new SolidColorBrush(color);
            AnnotationBeforeType = markType;
        }

        public string Text { get; private set; }
        public string Comment { get; set; }
        public SolidColorBrush AnnotationPresentColorBrush
        {
            get { return _annotationPresentColorBrush; }
            set
            {
                _annotationPresentColorBrush = value;
                AnnotationSelectColorBrush = _annotationPresentColorBrush;
            }
        }
        public SolidColorBrush AnnotationSelectColorBrush
        {
            get
            {
                // The getter falls back lazily to the before brush when nothing has been selected
                // yet. It returns null only if that brush is null too.
                if (_annotationSelectColorBrush == null)
                    _annotationSelectColorBrush = AnnotationBeforeColorBrush;
                return _annotationSelectColorBrush;
            }
            set
            {
                _annotationSelectColorBrush = value;
                RaisePropertyChanged(() => AnnotationSelectColorBrush);
            }
        }
        public SolidColorBrush AnnotationBeforeColorBrush
        {
            get { return _annotationBeforeColorBrush; }
            set
            {
                _annotationBeforeColorBrush = value;
                // Assigning the before brush replaces any earlier selection.
                AnnotationSelectColorBrush = _annotationBeforeColorBrush;
                RaisePropertyChanged(() => AnnotationBeforeColorBrush);
            }
        }
        public ANNOTATE_MARK_TYPE AnnotationPresentType
        {
            get
            {
                return _annotationPresentType;
            }
            set
            {
                _annotationPresentType = value;
            }
        }
        public ANNOTATE_MARK_TYPE AnnotationBeforeType
        {
            get { return _annotationBeforeColorType; }
            set
            {
                _annotationBeforeColorType = value;
                RaisePropertyChanged(() => AnnotationBeforeType);
            }
        }

        /// <summary>
        /// This is true when an existing annotation is being edited. EditAnnotationFlg always
        /// returns the opposite value.
        /// </summary>
        public bool AddAnnotationFlg
        {
            get
            {
                if (_annotation == null) return false;
                else return true;
            }
        }
        public bool EditAnnotationFlg
        {
            get
            {
                if (_annotation == null) return true;
                else return false;
            }
        }

        /// <summary>
        /// The command parameter must be a SolidColorBrush because DelegateCommand&lt;T&gt; casts
        /// it.
        /// </summary>
        public ICommand AnnnotationColorCommand
        {
            get
            {
                return _annnotationColorCommand ?? (_annnotationColorCommand = new DelegateCommand<SolidColorBrush>((SolidColorBrush param) =>
                {
                    AnnotationSelectColorBrush = param;
                }));
            }
        }
        /// <summary>
        /// Reselects the annotation's current colour. AnnnotationBeforeColorCommand does the same
        /// with the before brush.
        /// </summary>
        public ICommand AnnnotationPresentColorCommand
        {
            get
            {
                return _annnotationPresentColorCommand ?? (_annnotationPresentColorCommand = new DelegateCommand(() =>
                {
                    AnnotationSelectColorBrush = AnnotationPresentColorBrush;
                }));
            }
        }
        public ICommand AnnnotationBeforeColorCommand
        {
            get
            {
                return _annnotationBeforeColorCommand ?? (_annnotationBeforeColorCommand = new DelegateCommand(() =>
                {
                    AnnotationSelectColorBrush = AnnotationBeforeColorBrush;
                }));
            }
        }
        public ICommand AnnnotationTypeCommand
        {
            get
            {
                return _annnotationTypeCommand ?? (_annnotationTypeCommand = new DelegateCommand<ANNOTATE_MARK_TYPE>((ANNOTATE_MARK_TYPE param) =>
                {
                    AnnnotationType(param);
                }));
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new DelegateCommand(() => Save()));
            }
        }

        /// <summary>
        /// This is called only from AnnnotationTypeCommand. The flag makes Save take this type in
        /// either mode.
        /// </summary>
        private void AnnnotationType(ANNOTATE_MARK_TYPE type)
        {
            this.AnnotationPresentType = type;
            this.AnnotationPresentTypeFlg = true;
        }
        private void Save()
        {
            //【注記新規作成】
            if (_annotation == null)
            {
                System.Windows.Media.Color temp = new System.Windows.Media.Color(); //とりあえず初期化
                // Because the getter falls back to the before brush, the selected brush is
                // normally used here.
                if (this.AnnotationSelectColorBrush == null)
                    temp = this.AnnotationBeforeColorBrush.Color;
                else
                    temp = this.AnnotationSelectColorBrush.Color;

                ANNOTATE_MARK_TYPE type;
                // For a new annotation, the fallback type is the one given to the constructor.
                if (AnnotationPresentTypeFlg == false)
                {
                    type = AnnotationBeforeType;
                }
                else
                {
                    type = AnnotationPresentType;
                }

                // Remembers this colour and type as the shared defaults that later dialog
                // constructors start from.
                PageViewModel._annotationBeforeColorBrush = new SolidColorBrush(temp);
                PageViewModel._annotateBeforeType = (Viewer.ViewModels.Page.ANNOTATE_MARK_TYPE)type;

                // Mark types move between the two enums by their underlying value.
                Models.Controller.Bookmark.AddAnnotation(_serializedCharIndex1, _serializedCharIndex2, Text, Comment, temp, (ANNOTATION_TYPE)type);
            }
            //【注記修正】
            else
            {
                _annotation.Comment = Comment;
                if (this.AnnotationSelectColorBrush == null)
                    _annotation.Color = PageViewModel._annotationBeforeColorBrush.Color;
                else
                    _annotation.Color = this.AnnotationSelectColorBrush.Color;
                // In edit mode, the fallback is the shared last-used type from PageViewModel, not
                // the type read in the constructor.
                if (AnnotationPresentTypeFlg == false)
                {
                    _annotation.MarkType = (ANNOTATION_TYPE)PageViewModel._annotateBeforeType;
                }
                else
                {
                    _annotation.MarkType = (ANNOTATION_TYPE)AnnotationPresentType;
                }

                // As in the create branch, the saved colour and type become the shared defaults.
                PageViewModel._annotationBeforeColorBrush = new SolidColorBrush(_annotation.Color);
                PageViewModel._annotateBeforeType = (Viewer.ViewModels.Page.ANNOTATE_MARK_TYPE)_annotation.MarkType;

                Models.Controller.Bookmark.UpdateAnnotation(_annotation);
            }
            // Both branches close the dialog after writing.
            Models.Controller.Viewer.CloseDialog();
        }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand(() => Close()));
            }
        }
        /// <summary>
        /// Closes without writing, so edits made in the dialog are dropped.
        /// </summary>
        private void Close()
        {
            Models.Controller.Viewer.CloseDialog();
        }
    }
}
