/*
 * Dialog contract exposing a single CloseCommand ICommand.
 */
using System.Windows;
using System.Windows.Input;

namespace GarbeLia.Core.Viewer.ViewModels.Dialog
{
	interface ICommonDialog
	{
		ICommand CloseCommand { get; }
	}
}
