/*
 * Code-behind for a user control. The constructor only loads the layout declared in the matching
 * XAML, and the class adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValviZo
{
    /// <summary>
    /// AnnotationCommentEditView.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class AnnotationCommentEditView : UserControl
    {
        #region コンストラクタ----------------------------------------------

        /// <summary>
        /// マーカエディットビューを初期化する。
        /// </summary>
        public AnnotationCommentEditView()
        {
            // Builds the elements declared in the XAML; they do not exist before this call.
            InitializeComponent();
        }

        #endregion -------------------------------------------
    }
}
