/*
 * Window base that toggles between a topmost, borderless, maximized full screen and a normal
 * resizable window. It hands its switch command to the viewer in Init and publishes a restore
 * command to the viewer only while full screen. The viewer must be set through Init before any
 * state change happens.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GarbeLia.Core.Viewer;
using GarbeLia.Viewer.Util.ViewModel;

namespace GarbeLia.Viewer.Util.Windows
{
    public class FullScreenWindowBase : WindowBase
    {
        private GarbeLiaViewer _garbeLiaViewer;
        private ICommand _switchFullScreenCommand, _restoreFullScreenCommand;

        public FullScreenWindowBase()
        {
        }

        /// <summary>
        /// Must run before any state change or toggle, because OnStateChanged, FullScreen and
        /// RestoreFullScreen all dereference _garbeLiaViewer.
        /// </summary>
        protected virtual void Init(GarbeLiaViewer garbeLiaViewer)
        {
            _garbeLiaViewer = garbeLiaViewer;
            _garbeLiaViewer.SwitchFullScreenCommand = SwitchFullScreenCommand;
        }

        protected override void OnStateChanged(EventArgs e)
        {
            // This runs on every WindowState change, including those made inside FullScreen and
            // RestoreFullScreen. When the user un-maximizes through the system, it clears the
            // viewer's restore command.
            _garbeLiaViewer.RestoreFullScreenCommand = IsFullScreen ? RestoreFullScreenCommand : null;
            base.OnStateChanged(e);
        }

        /// <summary>
        /// Both conditions are needed: a plain maximized window keeps its border and does not count
        /// as full screen.
        /// </summary>
        public bool IsFullScreen => WindowState == WindowState.Maximized && WindowStyle == WindowStyle.None;

        #region FullScreen
        /// <summary>
        /// Created once and cached, so the viewer always holds the same command instance.
        /// </summary>
        protected ICommand SwitchFullScreenCommand => _switchFullScreenCommand ?? (_switchFullScreenCommand = new DelegateCommand(() => { SwitchFullScreen(); }));

        private ICommand RestoreFullScreenCommand => _restoreFullScreenCommand ?? (_restoreFullScreenCommand = new DelegateCommand(() => { RestoreFullScreen(); }));

        private void SwitchFullScreen()
        {
            if (IsFullScreen)
            {
                //フルスクリーン→通常モード
                RestoreFullScreen();
                return; //メソッド処理をここで終了
            }
            //通常モード→フルスクリーン
            FullScreen();
        }

        /// <summary>
        /// フルスクリーンにする
        /// </summary>
        protected virtual void FullScreen()
        {
            //①リサイズアンドムーブ（ウィンドウの固定）
            //これをしないと、フルスクリーンの状態からフォーカスを外した時、
            //スクリーンサイズより一回り小さなウィンドウになる現象が発生します
            ResizeMode = ResizeMode.NoResize;

            //ノーマルモードに変更しないと上手くいかないようです
            WindowState = WindowState.Normal;

            //②全画面表示
            WindowStyle = WindowStyle.None;//通常だったらSingleBorderWindow
            // Tracing FullScreen: setting Normal first fires OnStateChanged, which clears the
            // command; setting Maximized while the style is already None makes IsFullScreen true,
            // so OnStateChanged publishes the restore command before the explicit assignment
            // below.
            WindowState = WindowState.Maximized;

            //③常に最前面に表示
            Topmost = true;

            //④フルスクリーンキャンセルボタンの挙動変更と表示
            _garbeLiaViewer.RestoreFullScreenCommand = RestoreFullScreenCommand;
        }

        /// <summary>
        /// 通常モードにする
        /// </summary>
        protected virtual void RestoreFullScreen()
        {
            //最前面表示の取り消し
            Topmost = false;

            //通常表示
            WindowState = WindowState.Normal;
            // WindowState is set to Normal first, so IsFullScreen is already false when
            // OnStateChanged runs, and the restore command is cleared even before the last line of
            // this method.
            WindowStyle = WindowStyle.SingleBorderWindow;

            //スクリーンサイズ変更可能に戻しておく
            ResizeMode = ResizeMode.CanResizeWithGrip;

            //キャンセルボタンを隠す
            _garbeLiaViewer.RestoreFullScreenCommand = null;
        }
        #endregion

    }
}
