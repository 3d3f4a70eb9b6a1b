/*
 * Code-behind for the page list that connects the view to its PageListViewModel once the control
 * loads and forwards scroll changes to it for image loading.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using ViewerSDK;

namespace ValviZo
{
    /// <summary>
    /// PageListView.xaml の相互作用ロジック
    /// </summary>
    public partial class PageListView : UserControl
    {
        private PageListViewModel pagelistviewmodel;
        public PageListView()
        {
            InitializeComponent();
        }

        private void PageListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null)
                return;


            // A DataContext that is not a PageListViewModel leaves the view unconnected.
            this.pagelistviewmodel = this.DataContext as PageListViewModel;
            if (this.pagelistviewmodel == null)
                return;

            // The render callback is registered before the first load starts. WPF can raise Loaded
            // again when the control re-enters the tree, and each time the callback is set again
            // and the load restarts.
            ViewerSdk.SetFuncOnPageRendrerComplete(this.pagelistviewmodel.OnPageRendrerComplete);
            // View ずらし管理用  
            this.pagelistviewmodel.pageListView = this;
            // ページリスト 初回起動時用
            this.pagelistviewmodel.LoadPageListStart();
        }

        // スクロールバー状態の変化処理
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scroll events that arrive before a successful Loaded find no model and are ignored.
            if (this.pagelistviewmodel == null)
                return;

            this.pagelistviewmodel.ScrollChangeToImageLoading(e);
        }
    }
}
