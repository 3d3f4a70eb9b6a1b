/*
 * View model for one table-of-contents entry that can hold child entries of the same type, so the
 * contents can be shown as a tree or as a flat list. It keeps the entry's title, page text and
 * label, the BookIndex that locates it, and the ViewerWindowViewModel that does the navigation.
 * Its two commands forward to that window view model: one jumps to the entry's page, and the other
 * calls TableOfContentsJumpToClose.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GarbeLia.Core.Ebook.Engine.ReadingInfo;
using ValviZo;
using static ValviZo.ViewerWindow;

internal sealed class TableOfContentsItemViewModel : ViewModelBase
{
	private BookIndex bookIndex;

	private ViewerWindowViewModel viewerWindow;

	private string entryId;

	private string title;

	private string pageNum;

	private string label;

	private ICommand jumpCommand;

	private ICommand jumpToCloseCommand;

	private ObservableCollection<TableOfContentsItemViewModel> children = new ObservableCollection<TableOfContentsItemViewModel>();

	/// <summary>
	/// Both flags start out true; IsChild reports true only while IsTreeView is also true.
	/// </summary>
	private bool isTreeView = true;

	private bool isChild = true;

	public TableOfContentsItemViewModel(string entryId, string title, string pageNum, BookIndex bookIndex, string label, bool isTreeView, ViewerWindowViewModel viewerWindow)
	{
		this.entryId = entryId;
		// Title and Label are set through their setters, so change notifications are raised during
		// construction.
		Title = title;
		SetPageNum(pageNum);
		this.bookIndex = bookIndex;
		Label = label;
		IsTreeView = isTreeView;
		this.viewerWindow = viewerWindow;
	}

	/// <summary>
	/// Shown in place of a null or empty title; loaded once, when the type is initialised.
	/// </summary>
	private static string noTitleText = GarbeLia.Properties.Resources.NoTitle;

	private static string noPageNumText = GarbeLia.Properties.Resources.NoPageNum;

	public string EntryId
	{
		get
		{
			return entryId;
		}
	}

	public string Title
	{
		get
		{
			if (!string.IsNullOrEmpty(title))
			{
				return title;
			}
			return noTitleText;
		}
		private set
		{
			title = value;
			RaisePropertyChanged(() => Title);
		}
	}

	public string PageNum
	{
		get
		{
			if (!string.IsNullOrEmpty(pageNum))
			{
				return pageNum;
			}
			return noPageNumText;
		}
	}

	private void SetPageNum(string value)
	{
		pageNum = value;
		RaisePropertyChanged(() => pageNum);
	}

	public string Label
	{
		get
		{
			if (!string.IsNullOrEmpty(label))
			{
				return label;
			}
			return string.Empty;
		}
		private set
		{
			label = value;
			RaisePropertyChanged(() => Label);
		}
	}

	public ICommand JumpCommand
	{
		get
		{
			// Created on first access and then reused, so every binding gets the same command
			// instance.
			return jumpCommand ?? (jumpCommand = new RelayCommand3(new Action(OnJump)));
		}
	}

	public ICommand JumpToCloseCommand
	{
		get
		{
			return jumpToCloseCommand ?? (jumpToCloseCommand = new RelayCommand3(new Action(OnJumpToClose)));
		}
	}

	private void JumpToPage()
	{
		// Passes one less than bookIndex.pageIndex (for example, pageIndex 5 becomes 4), with
		// false as the second argument.
		viewerWindow.PageJump(bookIndex.pageIndex - 1, false);
	}

	private void JumpToClose()
	{
		// Without a window view model this command does nothing.
		if (viewerWindow == null)
		{
			return;
		}
		viewerWindow.TableOfContentsJumpToClose();
	}

	public ObservableCollection<TableOfContentsItemViewModel> Children
	{
		get
		{
			return children;
		}
		set
		{
			children = value;
		}
	}

	public bool IsTreeView
	{
		get
		{
			return isTreeView;
		}
		set
		{
			isTreeView = value;
		}
	}

	public bool IsChild
	{
		get
		{
			return IsTreeView && isChild;
		}
		set
		{
			isChild = value;
		}
	}

	private void OnJump()
	{
		JumpToPage();
	}

	private void OnJumpToClose()
	{
		JumpToClose();
	}
}
