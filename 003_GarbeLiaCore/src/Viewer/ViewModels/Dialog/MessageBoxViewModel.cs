/*
 * Supplies a dialog with a message and a settable icon, and closes it through the shared viewer
 * controller when CloseCommand runs. The command is created on first access and then reused.
 */
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using GarbeLia.Core.Viewer.Commands;
using static GarbeLia.Core.Viewer.Models.Controller;
using System.Windows;
using System.Windows.Input;

namespace GarbeLia.Core.Viewer.ViewModels.Dialog
{
    internal class MessageBoxViewModel : ViewModelBase, ICommonDialog
    {
        private ICommand _closeCommand;

        public MessageBoxViewModel(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays MessageBoxImage.None until assigned.
        /// </summary>
        public MessageBoxImage Icon { get; set; }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand(() => Close()));
            }
        }
        private void Close()
        {
            Models.Controller.Viewer.CloseDialog();
        }
    }
}
