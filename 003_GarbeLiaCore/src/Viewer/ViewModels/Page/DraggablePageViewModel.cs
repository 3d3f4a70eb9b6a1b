/*
 * Drives a single-page view that can be larger than its viewport and can be dragged, exposing the
 * rendered image, scaled sizes with optional drag margins, and the OffsetX/OffsetY scroll
 * position. When the current index changes, it reloads annotations and places the offset at the
 * page's leading corner for a forward move or its trailing corner for a backward move, honouring
 * right-to-left books. Images come from ResCache: Render fills that cache through RenderTask, and
 * OnPageResourceUpdated picks up finished pages. Hit testing opens web links or jumps to linked
 * pages, and ApplyMagnification clamps the offsets after zooming.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Viewer.Commands;
using GarbeLia.Core.Viewer.Models;
using static GarbeLia.Core.Viewer.Models.Controller;
using GarbeLia.Core.Viewer.Models.Page;

namespace GarbeLia.Core.Viewer.ViewModels.Page
{
	/// <summary>
		/// 드래그 이동이 필요한 PageView의 ViewModel.
		/// </summary>
		internal abstract class	DraggablePageViewModel	:	PageViewModel
		{
			#region Property

            /// <summary>
            /// PageImage.
            /// </summary>
			private	ImageSource		_page;

            /// <summary>
            /// OffsetX.
            /// </summary>
			private	double			_offsetX;

            /// <summary>
            /// OffsetY.
            /// </summary>
			private	double			_offsetY;	
			#endregion

			/// <summary>
			/// Adds no state of its own; the engine and page info go straight to PageViewModel.
			/// </summary>
			public	DraggablePageViewModel(	IEngine	engine,	IPageInfo	pageInfo	)	:	base(	engine,	pageInfo	){}

			/// <summary>
            /// PageImage.
			/// </summary>
			public	ImageSource	Page
			{	set	{	_page	=	value;	RaisePropertyChanged(	()	=>	this.Page	);	}	get	{	return _page;	}}

			/// <summary>
            /// 확대율이 적용된 페이지의 넓이.
			/// </summary>
			public	virtual	double	ScaledWidth	{	get	{	return	PageInfo.Width	*	PageInfo.Magnification;	}	}

			/// <summary>
            /// 확대율이 적용된 페이지의 높이.
			/// </summary>
			public	virtual	double	ScaledHeight	{	get	{	return PageInfo.Height	*	PageInfo.Magnification;	}	}

			/// <summary>
            /// 드래그 여유의 넓이.
			/// </summary>
			public	virtual	double	MarginX	{	get	{	return	0;	}	}

			/// <summary>
            /// 드래그 여유의 높이.
			/// </summary>
			public	virtual	double	MarginY	{	get	{	return 0;	}	}

			/// <summary>
            /// 드래그 여유를 포함한 페이지의 넓이.
			/// </summary>
			public	double	PageWidth	{	get	{	return	ScaledWidth	+	(	2	*	MarginX	);	}	}

			/// <summary>
            /// 드래그 여유를 포함한 페이지의 높이.
			/// </summary>
			public double	PageHeight	{	get	{	return	ScaledHeight	+	(	2	*	MarginY	);	}	}

			protected	override	void	OnCurrentIndexChanged(	object	sender,	CurrentIndexChangedEventArgs	args	)
			{	
				base.OnCurrentIndexChanged(	sender,	args	);

				// Without an engine there is nothing to reset, so the offsets stay where they
				// were.
				if( Engine	==	null	)	{	return;	}

				// Selection and annotations belong to the previous page, so both are replaced
				// before the new page is positioned.
				ClearSelection();

				PageAnnotations	=	new ObservableCollection<PageAnnotationViewModel>(	GetCurrentAnnotation(	)	);

				if(	PageInfo.CurrentIndex	==	null	)	{	return;	}

				// A null OldIndex, as on first display, counts as a forward move. A forward move
				// shows the top leading edge: OffsetX is 0 in left-to-right order, and in
				// right-to-left order it is Width - ScaledWidth, so Width 600 with ScaledWidth 900
				// gives -300.
				if(	(	args.OldIndex	==	null	)	||	(	PageInfo.CurrentIndex.CompareTo(	args.OldIndex	)	>	0	)	)
				{	
					if(	PageInfo.IsPageDirectionRightToLeft	){	OffsetX	=	PageInfo.Width	-	ScaledWidth;	}	else	{	OffsetX	=	0;	}
					OffsetY	=	-MarginY;
				}
				else	if(	PageInfo.CurrentIndex.CompareTo(	args.OldIndex	)	<	0	)
				{	
					// A backward move shows the opposite corner, so Height 800, ScaledHeight 1200
					// and MarginY 0 give OffsetY -400, the page bottom. An unchanged index matches
					// neither branch and leaves both offsets alone.
					if(	PageInfo.IsPageDirectionRightToLeft	){	OffsetX	=	0; }	else	{	OffsetX	=	PageInfo.Width	-	ScaledWidth; }
					OffsetY	=	PageInfo.Height	-	ScaledHeight	-	MarginY;
				}
			}

			protected	override	bool	OnPageResourceUpdated(	object	sender,	EventArgs	e	)
			{	
				PageResourceUpdatedEventArgs	args	=	e as	PageResourceUpdatedEventArgs;
				int	currentPagePosition	=	GetCurrentPagePosition();
				// Refreshes when the args are not PageResourceUpdatedEventArgs, when the whole
				// cache was cleared, or when the updated positions include the current one;
				// updates for other pages are ignored.
				if(	(	args	==	null	)	||	args.IsCleared	||	args.Positions.Contains(	currentPagePosition	)	)
				{
					PageResource res	=	ResCache.Get(	currentPagePosition	);
					// A cache miss keeps the previously shown image instead of blanking it.
					if(	res	!=	null	)
					{	
						Page	=	res.PageImage;
						PageElements	=	res.PageElements;
					}
				}
				// Every path reports true.
				return(	true	);
			}

			/// <summary>
			/// Virtual so that subclasses can map the current index to a different cache position.
			/// </summary>
			protected	virtual	int	GetCurrentPagePosition	(	)
			{	
				return	GetPagePosition(	PageInfo.CurrentIndex	);
			}

			public	override	void	UpdatePages(	bool	isReflowCompleted	)
			{	
				base.UpdatePages(	isReflowCompleted	);

				// Sizes may have changed, so any running render is cancelled and the cached images
				// are dropped before the size properties are announced again.
				RenderTask.Cancel(	);
				ResCache.Clear();

				RaisePropertyChanged(	()	=>	ScaledWidth	);
				RaisePropertyChanged(	()	=>	ScaledHeight);
				RaisePropertyChanged(	()	=>	PageWidth	);
				RaisePropertyChanged( ()	=>	PageHeight	);
			}

			/// <summary>
			/// OffsetX.
			/// </summary>
			public	double	OffsetX	{get	{	return	_offsetX; }	set	{	_offsetX	=	value;	RaisePropertyChanged(	()	=>	OffsetX	); }	}

			/// <summary>
			/// OffsetY.
			/// </summary>
			public	double	OffsetY	{get	{	return	_offsetY; }	set	{	_offsetY	=	value;	RaisePropertyChanged(	()	=>	OffsetY	); }	}

			#region Command

            /// <summary>
            /// 좌측 페이지로 이동.
            /// </summary>
			private	ICommand	_goToLeftPageCommand;

			/// <summary>
			/// 우측 페이지로 이동.
			/// </summary>
			private	ICommand	_goToRightPageCommand;

			/// <summary>
			/// 이전 페이지로 이동.
			/// </summary>
			private	ICommand	_goToPrevPageCommand;

			/// <summary>
			/// 다음 페이지로 이동.
			/// </summary>
			private	ICommand	_goToNextPageCommand;	

			/// <summary>
			/// 첫 페이지로 이동.
			/// </summary>
			private	ICommand	_goToHomeCommand;

			/// <summary>
			/// 마지막 페이지로 이동.
			/// </summary>
			private	ICommand	_goToEndCommand;

            /// <summary>
            /// HitTest.
            /// </summary>
			private	ICommand	_hitTestCommandCommand;	
			#endregion

			/// <summary>
			/// 좌측 페이지로 이동.
			/// </summary>
			public	ICommand	GoToLeftPageCommand
			{
				// CanExecute is answered by HasLeftPage; the right, previous and next commands
				// follow the same pattern with their own predicates.
				get
				{	return	_goToLeftPageCommand	??	(	_goToLeftPageCommand	=	new	DelegateCommand(	()	=>	{	GoToLeftPage();	},	()	=>	{	return	HasLeftPage();	})	);	}
			}

			/// <summary>
			/// 우측 페이지로 이동.
			/// </summary>
			public	ICommand	GoToRightPageCommand
			{
				get	{	return	_goToRightPageCommand	??	(	_goToRightPageCommand	=	new	DelegateCommand(	()	=>	{	GoToRightPage();	},	()	=>	{	return	HasRightPage();	})	);	}
			}

			/// <summary>
			/// 이전 페이지로 이동.
			/// </summary>
			public	ICommand	GoToPrevPageCommand
			{
				get
				{	return	_goToPrevPageCommand	??	(	_goToPrevPageCommand	=	new	DelegateCommand(	()	=>	{	GoToPrevPage();	},	()	=>	{	return	HasPrevPage();	})	);	}
			}

			/// <summary>
			/// 다음 페이지로 이동.
			/// </summary>
			public	ICommand	GoToNextPageCommand
			{
				get
				{	return	_goToNextPageCommand	??	(	_goToNextPageCommand	=	new	DelegateCommand(	()	=>	{	GoToNextPage();	},	()	=>	{	return	HasNextPage();	})	);	}
			}

			/// <summary>
			/// 첫 페이지로 이동.
			/// </summary>
			public	ICommand	GoToHomeCommand
			{
				// Home and End are built without a CanExecute predicate.
				get
				{	return	_goToHomeCommand	??	(	_goToHomeCommand	=	new	DelegateCommand(	()	=>	{	GoToHome();	})	);	}
			}

			/// <summary>
			/// 마지막 페이지로 이동.
			/// </summary>
			public	ICommand	GoToEndCommand
			{
				get
				{	return	_goToEndCommand	??	(	_goToEndCommand	=	new	DelegateCommand(	()	=>	{	GoToEnd();	})	);	}
			}

			/// <summary>
			/// HitTest.
			/// </summary>
			public	ICommand	HitTestCommand
			{
				// The parameter carries the click point in Param and a Result flag that the caller
				// reads after the command runs.
				get
				{	return	_hitTestCommandCommand	??	(	_hitTestCommandCommand	=	new	DelegateCommand<CommandParamWithResult<Point>>(	(param)	=>	{	HitTest(param);	},	(param)	=>	{	return	HasHitTestResult(param);	})	);	}
			}

			/// <summary>
			/// Hit Test.
			/// </summary>
			/// <param name="param">hit test하고자 하는 위치.</param>
			/// <remarks>
			/// Engine의 Hit Test를 하여 링크 정보가 있다면 해당 링크로 이동.
			/// </remarks>
			private	void	HitTest(	CommandParamWithResult<Point>	param	)
			{	
				// Result starts as false, so every early return reports that the click was not
				// handled.
				param.Result	=	false;
				if(	(	Engine	==	null	)	||	(	BindingManager	==	null	)	)	{	return;	}
				Ebook.Engine.PageLink	link	=	null;

				// The sizes are divided back by Magnification, which gives PageInfo.Width and
				// Height unless a subclass overrides the scaled sizes. An ArgumentException from
				// the hit test is treated as no link.
				try
				{	link	=	BindingManager.HitTest(	Engine,	PageInfo.CurrentIndex,	(	ScaledWidth	/	PageInfo.Magnification	),	(	ScaledHeight	/	PageInfo.Magnification	),	PageInfo.Magnification,	param.Param	);	}
				catch(	ArgumentException	)	{	}

				if(	link	==	null	)	{	return;	}

				if(	!string.IsNullOrWhiteSpace(	link.Uri	)	)
				{	
					Uri	webUri;
					// Only absolute http or https URIs are opened externally; any other non-blank
					// Uri falls back to the link's Index when that is present.
					if(	Uri.TryCreate(	link.Uri,	UriKind.Absolute,	out	webUri	)	&&	(	webUri.Scheme	==	Uri.UriSchemeHttp	||	webUri.Scheme	==	Uri.UriSchemeHttps	)	)
					{
						try
						{	System.Diagnostics.Process.Start(	webUri.AbsoluteUri	);	}
						catch(	System.ComponentModel.Win32Exception	)
						{	
							// If no browser can be launched, the link's page target is used
							// instead; only when there is none is Error set, which also turns
							// HasError true.
							if(	link.Index	!=	null	)	{	Models.Controller.Viewer.PageJump(	link.Index,	true,	true	);	}
							else	{	Error	=	GarbeLia.Core.Viewer.Properties.Resources.ErrorDefaultBrowserNotFound;	}
						}
					}
					else	if(	link.Index	!=	null	)	{	Models.Controller.Viewer.PageJump(	link.Index,	true,	true	);	}
					// Set for any non-blank Uri, even when neither a browser launch nor a page
					// jump took place.
					param.Result	=	true;
				}
				else	if(	link.Index	!=	null	)
				{	Models.Controller.Viewer.PageJump(	link.Index,	true,	true	); param.Result	=	true;	}
			}

			/// <summary>
			/// Hit Test 결과 유무.
			/// </summary>
			/// <param name="param">hit test하고자 하는 위치.</param>
			/// <remarks>
			/// Engine의 Hit Test를 하여 링크 정보가 있는지 확인.
			/// </remarks>
			private	bool	HasHitTestResult(	CommandParamWithResult<Point>	param	)
			{	
				// Result is set to true here, while the return value tells whether a link lies
				// under the point; a null Engine or BindingManager returns false.
				param.Result	=	true;
				if(	(	Engine	==	null	)	||	(	BindingManager	==	null	)	)	{	return	false;	}
				Ebook.Engine.PageLink	link	=	null;

				try
				{	link	=	BindingManager.HitTest(	Engine,	PageInfo.CurrentIndex,	(	ScaledWidth	/	PageInfo.Magnification	),	(	ScaledHeight	/	PageInfo.Magnification	),	PageInfo.Magnification,	param.Param	);	}
				catch(	ArgumentException	)	{	}
				return(	link	!=	null	);
			}

			/// <summary>
            /// 페이지 이미지를 다시 그림.
			/// </summary>
			public	override	void	Render(	)
			{	
				// Rendering requires Engine, BindingManager and a current index; if any is
				// missing, it returns.
				if(	(	Engine	==	null	)	||	(	BindingManager	==	null	)	||	(	PageInfo.CurrentIndex	==	null	)	)	{	return;	}
				// Old page elements are cleared first, so stale ones are not shown while a render
				// is pending.
				PageElements	=	null;
				int	pagePosition	=	GetCurrentPagePosition();
				// A negative position means the index has no cache slot, so nothing is rendered.
				if(	pagePosition	<	0	)	{	return;	}

				PageResource	res	=	null;

				// NoCache mode bypasses the cache: the running render is cancelled, res stays
				// null, and a fresh render for the current index starts below.
				if(	PageInfo.NoCache	)
				{	
					RenderTask.Cancel(	);
				}
				else
				{	
					res	=	ResCache.Get(	pagePosition	);;	
				}

				if(	res	==	null	)
				{	
					// The calling thread's dispatcher is recorded before each RenderTask.Start,
					// here and again in the neighbour branch below.
					_dispatcher	=	Dispatcher.CurrentDispatcher;
					if(	PageInfo.NoCache	)	{	RenderTask.Start(	new	RenderTaskParam(	PageInfo.CurrentIndex,	1,	true	)	);	}
					else	{	RenderTask.Start(	new	RenderTaskParam(	PageInfo.CurrentIndex	)	);	}
				}
				else
				{	
					Page	=	res.PageImage;
					PageElements	=	res.PageElements;	
					if(	!PageInfo.NoCache	)
					{	
						// On a cache hit the page shows at once. If either neighbouring position,
						// one before or one after, is missing from the cache, another render
						// starts from the current index.
						if(	!	ResCache.Contains(	pagePosition +	1		)	||	!	ResCache.Contains(	pagePosition -	1		)	)	
						{	
							_dispatcher	=	Dispatcher.CurrentDispatcher;
							RenderTask.Start(	new	RenderTaskParam(	PageInfo.CurrentIndex	)	);
						}
					}
				
				}
			}

			public	override	void	ApplyMagnification(	double	magnification,	bool	isUpdatePages	)
			{	
				base.ApplyMagnification(	magnification,	isUpdatePages	);

				//	확대 되었을 경우 위치값 보정
				double	min	=	(	PageInfo.Width	-	ScaledWidth	);
				// Clamps OffsetX to the range from Width - ScaledWidth up to 0. When zoomed in,
				// Width 600 at magnification 1.5 gives a minimum of -300, so an offset of -450
				// becomes -300. When zoomed out, ScaledWidth 480 gives a minimum of 120, so an
				// offset of 0 moves to 120 and the page's right edge lines up with the viewport's.
				if(	OffsetX < min	)	{	OffsetX = min;	}	else	if(	OffsetX	>	0	)	{	OffsetX	=	0;	}
				min	=	(	PageInfo.Height	-	(	ScaledHeight	+	MarginY	)	);
				// The vertical range runs from Height - ScaledHeight - MarginY to -MarginY, so at
				// either limit the drag margin stays just outside the viewport.
				if(	OffsetY	<	min	)	{	OffsetY	= min;	}	else	if(	OffsetY	>	-MarginY	)	{	OffsetY	= -MarginY;	}

				// PageWidth and PageHeight depend on the new magnification, so bindings are told
				// to read them again.
				RaisePropertyChanged(	()	=>	PageWidth	);
				RaisePropertyChanged( ()	=>	PageHeight	);
			}
		}
	}
