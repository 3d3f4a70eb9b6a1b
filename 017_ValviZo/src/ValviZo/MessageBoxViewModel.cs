/*
 * Backs a message dialog shown through the owner window model. The constructor fixes the text, the
 * owner and whether a check box is used, and the close command ends the dialog. On close, when the
 * check box is in use, the FunctionMassage value at that moment is stored as the user repository's
 * offline-reading setting, and then both of the owner's dialog slots are cleared.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GarbeLia.Two.ViewModel;
using GarbeLia.Core.Ebook.Engine;
using ViewerSDK;

namespace ValviZo
{
    public class MessageBoxViewModel : ViewModelBase
    {
        public ViewerWindow.ViewerWindowViewModel vwvm;

        public MessageBoxViewModel(string message, ViewerWindow.ViewerWindowViewModel vwvm,bool isCheckBox)
        {
            Message = message;
            this.vwvm = vwvm;
            _isCheckBox = isCheckBox;
        }

        /// <summary>
        /// メッセージ内容
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                // No change notification is raised, so a later change does not reach a view that
                // is already bound.
                _message = value;
            }
        }

        /// <summary>
        /// アイコンの種類
        /// </summary>
        public MessageBoxImage Icon
        {
            get
            {
                // The constructor never assigns this, so it stays MessageBoxImage.None unless it
                // is set separately.
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }

        /// <summary>
        /// 本体側の機能の通知メッセージであるか
        /// </summary>
        public bool FunctionMassage
        {
            get { return _functionMassage; }
            set
            {
                _functionMassage = value;
                RaisePropertyChanged(() => FunctionMassage);
            }
        }

        /// <summary>
        /// チェックボックスを使用するか
        /// </summary>
        public bool IsCheckBox
        {
            get { return _isCheckBox; }
            set
            {
                _isCheckBox = value;
                RaisePropertyChanged(() => IsCheckBox);
            }
        }

        /// <summary>
        /// クローズコマンド
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand3(ActClose)); }
        }

        #region Local

        /// <summary>
        /// 閉じる
        /// </summary>
        private void ActClose()
        {
            ExecuteClose();
        }

        private void ExecuteClose()
        {
            if (IsCheckBox)
            {
                // Stores FunctionMassage only when the check box is in use; otherwise the
                // repository setting is left unchanged.
                ViewModelLocator.GetUserRepository().IsOfflineReadingEnabled = FunctionMassage;
            }
            // Both slots are cleared whichever one holds this dialog, so closing works the same
            // for either kind.
            vwvm.MessageBoxDialog = null;
            vwvm.FunctionMessageBoxDialog = null;
        }
        #endregion

        #region Member
        private string _message;
        private MessageBoxImage _icon;
        private bool _functionMassage;
        private bool _isCheckBox;

        private ICommand _closeCommand;
        #endregion
    }
}
