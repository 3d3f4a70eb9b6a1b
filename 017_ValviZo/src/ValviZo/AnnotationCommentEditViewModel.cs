/*
 * Backs a dialog that either adds an annotation for selected text or edits an existing Bookmark.
 * The constructor chosen sets the mode, because _annotation stays null only in the text
 * constructor. The "before" color and type come from static fields on ViewerWindowViewModel
 * (aliased Windows) that hold the last choice, and SaveExecute writes the new choice back there so
 * the next dialog starts from it. Command handlers change the selected color or type. Saving
 * either calls ViewerSdk.AddAnnotation or updates the Bookmark and calls
 * ViewerSdk.UpdateAnnotation, then closes the dialog by clearing vwvm.CommentDialog.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using ViewerSDK;
using Windows = ValviZo.ViewerWindow.ViewerWindowViewModel;

namespace ValviZo
{
    public class AnnotationCommentEditViewModel : ViewModelBase
	{
        #region プライベート属性 -------------------------------

        /// <summary>
        /// Null in add mode; holds the Bookmark being edited in edit mode. It decides
        /// AddAnnotationFlg, EditAnnotationFlg and which branch SaveExecute takes.
        /// </summary>
        private Bookmark _annotation = null; // アノテーション

        public Windows vwvm;

        private string _text;

        private string _comment;

        /// <summary>
        /// These initializers read the static Windows fields when the view model is constructed, so
        /// they capture the last-used values as of the moment the dialog opens.
        /// </summary>
        private SolidColorBrush _annotationPresentColorBrush = Windows._annotationColorBrush;

        /// <summary>
        /// Stays null until it is set or first read; the getter then fills it from the before
        /// brush.
        /// </summary>
        private SolidColorBrush _annotationSelectColorBrush = null;
        private SolidColorBrush _annotationBeforeColorBrush = Windows._annotationBeforeColorBrush;

        private ANNOTATE_COLOR _colorSelectButtonIsChecked;
        /// <summary>
        /// Becomes true only through AnnotationTypeExecute. SaveExecute then uses
        /// AnnotationSelectType instead of the last-used type.
        /// </summary>
        private Boolean _annotationSelectTypeFlg = false;

        /// <summary>
        /// Backs AnnotationPresentType, while _annotateBeforeSelectType backs AnnotationSelectType.
        /// </summary>
        private ANNOTATE_MARK_TYPE _annotateSelectType;
        private ANNOTATE_MARK_TYPE _annotateBeforeType = Windows._annotateBeforeType;
        private ANNOTATE_MARK_TYPE _annotateBeforeSelectType;
        private ANNOTATE_MARK_TYPE _annotateTypeSelectButtonIsChecked;
        private ANNOTATE_MARK_TYPE _annotatePresentTypeSelectButtonIsChecked;
        #endregion ------------------------------------------

        #region コンストラクタ-----------------------------------------------

        /// <summary>
        /// AnnotationEditボックスを初期化する。
        /// </summary>
        /// <param name="annotation">アノテーション</param>
        public AnnotationCommentEditViewModel(Bookmark annotation, Windows vwvm)
        {
            _annotation = annotation;
            _text = _annotation.Title;
            Comment = _annotation.Comment;
            // Going through the property setter also sets AnnotationSelectColorBrush, which stores
            // a copy of the brush with alpha 126.
            AnnotationPresentColorBrush = new SolidColorBrush(DefaultColorConvert(annotation.Color));
            AnnotationPresentType = (ANNOTATE_MARK_TYPE)annotation.MarkType;
            // vwvm must be assigned before colorToAnnotate is called on the next line, because
            // that method reads resources through vwvm._parent.
            this.vwvm = vwvm;
            this.ColorSelectButtonIsChecked = colorToAnnotate(DefaultColorConvert(annotation.Color));
            // The chained assignment runs right to left. AnnotationSelectType gets the bookmark's
            // type, then PresentTypeSelectButtonIsChecked and vwvm.AnnotateBeforeType get the same
            // value.
            vwvm.AnnotateBeforeType = PresentTypeSelectButtonIsChecked = AnnotationSelectType = AnnotationPresentType;
        }
        /// <summary>
        /// AnnotationEditボックスを初期化する。
        /// </summary>
        /// <param name="text">選択テキスト</param>
        public AnnotationCommentEditViewModel(string text, Windows vwvm)
        {
            // _annotation stays null here, so this instance is in add mode. Comment is left null,
            // and SaveExecute turns that into an empty string.
            _text = text;
            this.vwvm = vwvm;
            this.ColorSelectButtonIsChecked = colorToAnnotate(AnnotationBeforeColorBrush.Color);
            // Both the type buttons and the selected type start from the last-used type read when
            // the object was constructed.
            BeforeTypeSelectButtonIsChecked = AnnotationSelectType = AnnotationBeforeType;
        }
        #endregion -------------------------------------------

        ~AnnotationCommentEditViewModel() { }

        /// <summary>
        /// Only the low 24 bits are read, and alpha is forced to 255. For example, 0x7EFFCC00 gives
        /// R 0xFF, G 0xCC, B 0x00, because each byte cast keeps just the lowest eight bits of the
        /// shifted value.
        /// </summary>
        private Color DefaultColorConvert(int defaultColor)
        {
            int Alpha = 255;
            byte Red = (byte)(defaultColor >> 16);
            byte Green = (byte)(defaultColor >> 8);
            byte Blue = (byte)defaultColor;
            return new SolidColorBrush(Color.FromArgb((byte)Alpha, Red, Green, Blue)).Color;
        }
        /// <summary>
        /// Packs RGB with a fixed top byte of 0x7E (126). For example, R 0xFF, G 0xCC, B 0x00
        /// becomes 0x7EFFCC00. Shifts bind tighter than |, and since 0x7E is below 0x80 the result
        /// stays positive.
        /// </summary>
        private int DefaultColorConvert(Color color)
        {
            return 0x7e << 24 | (int)color.R << 16 | (int)color.G << 8 | (int)color.B;
        }

        /// <summary>
        /// Returns a new brush with alpha 126 and the same RGB, leaving the passed brush unchanged.
        /// </summary>
        private SolidColorBrush DefaultColorConvert(SolidColorBrush color)
        {
            return new SolidColorBrush(Color.FromArgb((byte)126, color.Color.R, color.Color.G, color.Color.B));
        }

        /// <summary>
        /// Color equality compares all four channels, so alpha must match as well as RGB. Any color
        /// that matches none of the six resource brushes returns YELLOW.
        /// </summary>
        private ANNOTATE_COLOR colorToAnnotate(Color color)
        {
            if (color == ((SolidColorBrush)vwvm._parent.Resources["BK_COLOR_ANNOTATION_YELLOW"]).Color) return ANNOTATE_COLOR.YELLOW;
            else if (color == ((SolidColorBrush)vwvm._parent.Resources["BK_COLOR_ANNOTATION_YELLOGREEN"]).Color) return ANNOTATE_COLOR.YELLOGREEN;
            else if (color == ((SolidColorBrush)vwvm._parent.Resources["BK_COLOR_ANNOTATION_BLUE"]).Color) return ANNOTATE_COLOR.BLUE;
            else if (color == ((SolidColorBrush)vwvm._parent.Resources["BK_COLOR_ANNOTATION_PURPLERED"]).Color) return ANNOTATE_COLOR.PURPLERED;
            else if (color == ((SolidColorBrush)vwvm._parent.Resources["BK_COLOR_ANNOTATION_PURPLE"]).Color) return ANNOTATE_COLOR.PURPLE;
            else if (color == ((SolidColorBrush)vwvm._parent.Resources["BK_COLOR_ANNOTATION_RED"]).Color) return ANNOTATE_COLOR.RED;
            return ANNOTATE_COLOR.YELLOW;
        }
        /// <summary>
        /// テキスト
        /// </summary>
        public string Text
        { get { return _text; } }

        private void SetText(string text)
        {
            _text = text;
        }

        /// <summary>
        /// コメント
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// アノテーションのデフォルト色
        /// </summary>
        public SolidColorBrush AnnotationPresentColorBrush
        {
            get { return _annotationPresentColorBrush; }
            // Setting the present color also resets the selected color to it, as an alpha-126
            // copy.
            set
            {
                _annotationPresentColorBrush = value;
                AnnotationSelectColorBrush = _annotationPresentColorBrush;
            }
        }

        /// <summary>
        /// アノテーションの選択色
        /// </summary>
        public SolidColorBrush AnnotationSelectColorBrush
        {
            get
            {
                // On the first read with nothing set yet, an alpha-126 copy of the before brush is
                // made and cached.
                if (_annotationSelectColorBrush != null) return _annotationSelectColorBrush;
                return _annotationSelectColorBrush = DefaultColorConvert(AnnotationBeforeColorBrush);
            }
            set
            {
                // Stores an alpha-126 copy rather than the passed instance, and notifies bindings
                // of the change.
                _annotationSelectColorBrush = DefaultColorConvert(value);
                RaisePropertyChanged(() => AnnotationSelectColorBrush);
            }
        }

        /// <summary>
        /// アノテーション送信色ボタン 選択中の色
        /// </summary>
        public ANNOTATE_COLOR ColorSelectButtonIsChecked
        {
            get { return _colorSelectButtonIsChecked; }
            set
            {
                _colorSelectButtonIsChecked = value;
            }
        }

        /// <summary>
        /// アノテーション送信色ボタン 一つ前に選択した色
        /// </summary>
        public SolidColorBrush AnnotationBeforeColorBrush
        {
            get { return _annotationBeforeColorBrush; }
        }

        /// <summary>
        /// アノテーションのデフォルトのマーカー種別
        /// </summary>
        public ANNOTATE_MARK_TYPE AnnotationPresentType
        {
            get { return _annotateSelectType; }
            set { _annotateSelectType = value; }
        }

        /// <summary>
        /// 現在選ばれているアノテーション種別
        /// </summary>
        public ANNOTATE_MARK_TYPE AnnotationSelectType
        {
            get { return _annotateBeforeSelectType; }
            // Raises change notification so that bound type controls follow the new value.
            set
            {
                _annotateBeforeSelectType = value;
                RaisePropertyChanged(() => AnnotationSelectType);
            }
        }

        /// <summary>
        /// アノテーション種類ボタン　一つ前に選択したタイプ
        /// </summary>
        public ANNOTATE_MARK_TYPE BeforeTypeSelectButtonIsChecked
        {
            get { return _annotateTypeSelectButtonIsChecked; }
            set
            {
                _annotateTypeSelectButtonIsChecked = value;
            }
        }
        //アノテーション種類ボタン　デフォルトのタイプ
        public ANNOTATE_MARK_TYPE PresentTypeSelectButtonIsChecked
        {
            get { return _annotatePresentTypeSelectButtonIsChecked; }
            set
            {
                _annotatePresentTypeSelectButtonIsChecked = value;
            }
        }

        /// <summary>
        /// アノテーション種類ボタン　一つ前に選択していたのタイプ
        /// </summary>
        public ANNOTATE_MARK_TYPE AnnotationBeforeType
        {
            get { return _annotateBeforeType; }
        }

        /// <summary>
        /// アノテーション追加
        /// </summary>
        public bool AddAnnotationFlg
        {
            // True when a Bookmark was passed in, meaning an existing annotation is being edited.
            get { return _annotation != null; }
        }

        /// <summary>
        /// アノテーション編集
        /// </summary>
        public bool EditAnnotationFlg
        {
            // True in add mode, when no Bookmark was passed in.
            get { return _annotation == null; }

        }

        /// <summary>
        /// Each command is created on the first read of its property and then cached, so bindings
        /// always get the same instance.
        /// </summary>
        private ICommand _annnotationColorCommand = null;

        public ICommand AnnnotationColorCommand
        {
            get { return this._annnotationColorCommand ?? (this._annnotationColorCommand = new GenericRelayCommand<SolidColorBrush>(AnnotationColorExecute)); }
        }

        private ICommand _annnotationPresentColorCommand = null;

        public ICommand AnnnotationPresentColorCommand
        {
            get { return this._annnotationPresentColorCommand ?? (this._annnotationPresentColorCommand = new RelayCommand3(AnnotationPresentColorExecute)); }
        }

        private ICommand _annnotationBeforeColorCommand = null;
        public ICommand AnnnotationBeforeColorCommand
        {
            get { return this._annnotationBeforeColorCommand ?? (this._annnotationBeforeColorCommand = new RelayCommand3(AnnotationBeforeColorExecute)); }
        }

        private ICommand _annnotationTypeCommand = null;

        public ICommand AnnnotationTypeCommand
        {
            get { return this._annnotationTypeCommand ?? (this._annnotationTypeCommand = new GenericRelayCommand<ANNOTATE_MARK_TYPE>(AnnotationTypeExecute)); }
        }

        private ICommand _saveCommand = null;

        public ICommand SaveCommand
        {
            get { return this._saveCommand ?? (this._saveCommand = new RelayCommand3(SaveExecute)); }
        }

        private ICommand _cancelCommand = null;

        public ICommand CloseCommand
        {
            get { return this._cancelCommand ?? (this._cancelCommand = new RelayCommand3(CancelExecute)); }
        }

        /// <summary>
        /// 色を選択したときの選択中の色の保存
        /// </summary>
        /// <param name="color">色</param>
        private void AnnotationColorExecute(SolidColorBrush color)
        {
            // Goes through the setter, so the passed brush is stored as an alpha-126 copy.
            AnnotationSelectColorBrush = color;
        }
        /// <summary>
        /// 色を選択したときの選択中の色を現在アノテーションの色へ
        /// </summary>
        private void AnnotationPresentColorExecute()
        {
            // Copies the present color into the selection; the setter stores it with alpha 126.
            AnnotationSelectColorBrush = AnnotationPresentColorBrush;
        }

        /// <summary>
        /// 色を選択したときの選択中の色を最後に使用した色へ
        /// </summary>
        private void AnnotationBeforeColorExecute()
        {
            AnnotationSelectColorBrush = AnnotationBeforeColorBrush;
        }

        /// <summary>
        /// 色の種類を選択したときの選択中の色の保存
        /// </summary>
        /// <param name="type">アノテーション種別</param>
        private void AnnotationTypeExecute(ANNOTATE_MARK_TYPE type)
        {
            AnnotationSelectType = type;
            // Marks that the user chose a type, so SaveExecute uses AnnotationSelectType.
            _annotationSelectTypeFlg = true;
        }

        /// <summary>
        /// アノテーションの追加あるいは変更した際の処理
        /// </summary>
        private void SaveExecute()
        {
            // Add mode: no Bookmark exists yet, so the annotation is created through the SDK.
            if (this._annotation == null)
            {
                var color = AnnotationSelectColorBrush == null
                    ? AnnotationBeforeColorBrush.Color
                    : AnnotationSelectColorBrush.Color;

                // アノテーションを追加
                var newColor = new SolidColorBrush(Color.FromArgb((byte)255, color.R, color.G, color.B));
                // If the user never picked a type, the last-used type is kept.
                var newType = !_annotationSelectTypeFlg
                                                    ? AnnotationBeforeType
                                                    : AnnotationSelectType;
                // The static last-used color is stored with alpha 255, so the next dialog starts
                // from this choice.
                Windows._annotationBeforeColorBrush = newColor;
                Windows._annotateBeforeType = newType;


                // 色コードカラー
                int remotingColor = DefaultColorConvert(color);

                // アノテーション種類
                int remotingType = (int)newType;
                // A null comment is sent as an empty string.
                string remotingTextStr = Comment == null ? string.Empty : Comment;
                // The color is sent twice: packed with a 0x7E top byte, and as the enum found by
                // the resource match. Yellow FFCC00, for example, is packed as 0x7EFFCC00.
                ViewerSdk.AddAnnotation(remotingColor, (int)this.colorToAnnotate(newColor.Color), remotingType, remotingTextStr);
            }
            else
            {
                // The Bookmark is changed in place before UpdateAnnotation receives it.
                _annotation.Comment = Comment;
                var color = AnnotationSelectColorBrush == null
                          ? Windows._annotationBeforeColorBrush.Color
                          : AnnotationSelectColorBrush.Color;
                // Stored with a 0x7E top byte. The edit constructor's DefaultColorConvert(int)
                // ignores that byte, so the RGB values read back unchanged.
                _annotation.Color = DefaultColorConvert(color);
                SolidColorBrush newColor = new SolidColorBrush(Color.FromArgb((byte)255, color.R, color.G, color.B));
                _annotation.ColorType = (int)colorToAnnotate(newColor.Color);
                // With no type chosen in this dialog, the static last-used type is written to the
                // Bookmark.
                if (!_annotationSelectTypeFlg)
                    _annotation.MarkType = (int)Windows._annotateBeforeType;
                else _annotation.MarkType = (int)AnnotationSelectType;
                Windows._annotationBeforeColorBrush = newColor;
                // The static last-used type is taken from the Bookmark's final mark type.
                Windows._annotateBeforeType = (ANNOTATE_MARK_TYPE)_annotation.MarkType;

                // アノテーションを編集
                ViewerSdk.UpdateAnnotation(_annotation);
            }
            // Both save branches close the dialog the same way Cancel does.
            CancelExecute();
        }

        /// <summary>
        /// AnnotationCommentEditViewModelからAnnotationEditBoxを非表示にするイベント
        /// </summary>
        private void CancelExecute()
        {
            // Clearing CommentDialog on the window view model is what closes the dialog; nothing
            // about the annotation changes.
            vwvm.CommentDialog = null;
        }
    }

}
