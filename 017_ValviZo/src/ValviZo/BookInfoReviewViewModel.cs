/*
 * Backs the review dialog for one book. It owns a rating model, and when the dialog closes it
 * sends the chosen rating to the book guide client and the viewer repository, then copies the
 * rating back into the parent BookInfoViewModel's Rate.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Input;
using GarbeLia.Two.ViewModel;

namespace ValviZo
{
	public class BookInfoReviewViewModel : ViewModelBase
	{
		public ViewerWindow.ViewerWindowViewModel vwvm;
		public BookInfoViewModel _bivm = null;

		private BookRatingViewModel _praivm;
		private ICommand _closeCommand;

		private int _bookId = -1;

		public BookInfoReviewViewModel(int bookId, ViewerWindow.ViewerWindowViewModel vwvm, BookInfoViewModel bivm)
		{
			this.vwvm = vwvm;
			_bivm = bivm;

			_bookId = bookId;
			_praivm = new BookRatingViewModel(_bookId, false);
		}

		~BookInfoReviewViewModel()
		{
		}

		private void CloseView()
		{
			vwvm.BookInfoReviewDialog = null;
			vwvm._parent.ChangeActiveWindow(false);

			// Runs once: _praivm is null after the first close, so a later close only detaches the
			// dialog again.
			if (_praivm != null)
			{
				DoReview();
				_bivm.Rate = _praivm.GetRating();
				_praivm = null;
				_bivm = null;
			}
		}

		/// <summary>
		/// A rating of 0 or less sends nothing. The rating is doubled before it is sent, so 3
		/// becomes 6. The int request always goes out, while the package request is skipped when
		/// either looked-up id is empty.
		/// </summary>
		private void DoReview()
		{
			if (_praivm.GetRating() <= 0) return;

			int _bookId1 = System.Convert.ToInt32(this._bookId);
			int bookId2 = _praivm.GetRating() * 2;

			string packageId = ViewModelLocator.GetViewerCommonRepository().GetViewerName(_bookId1);
			string eucContentsId = ViewModelLocator.GetViewerCommonRepository().GetItemId(_bookId1);

			ViewModelLocator.GetViewerLibraryRepository().HasLibraryItem(_bookId1, bookId2, null, 0);

			DoReviewRequest(_bookId1, bookId2);
			DoReviewRequest(packageId, eucContentsId, bookId2);
		}

		private void DoReviewRequest(int bookId, int reviewPoint)
		{
			ViewerBookguideClient client = new ViewerBookguideClient();
			client.SetCurrentBookRate(bookId, reviewPoint);

		}

		private void DoReviewRequest(string packageId, string contentsId, int reviewPoint)
		{
			if (String.IsNullOrEmpty(packageId) ||
				String.IsNullOrEmpty(contentsId))
			{
				return;
			}
			ViewModelLocator.GetViewerRepository().UpdateBookInfo(packageId, contentsId, reviewPoint);
		}
		#region PUBLIC METHODS
		public BookRatingViewModel GuideReadModel
		{
			get
			{
				return _praivm;
			}
		}

		public ICommand CloseCommand
		{
			get
			{
				return _closeCommand ?? (_closeCommand = new RelayCommand3(() => HandleBtnClose()));
			}
		}
		#endregion

		#region ACTION HANDLING METHODS
		private void HandleBtnClose()
		{
			CloseView();
		}
		#endregion
	}
}
