/*
 * Bindable model for one annotation rectangle. The setters of color, MarkType and TextDirection
 * call RaisePropertyChanged, but rect is a plain auto-property, so replacing rect alone sends no
 * change notice.
 */
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Viewer.ViewModels;
using GarbeLia.Core.Viewer.ViewModels.Page;
using System.Windows;
using System.Windows.Media;

namespace GarbeLia.Core.Viewer.Models
{
	class AnnotationRect : ViewModelBase
	{
		public Rect rect { get; set; }
		private SolidColorBrush _color;
		public SolidColorBrush color
		{
			get { return _color; }
			set
			{
				_color = value;
				RaisePropertyChanged(() => color);
			}
		}
		private ANNOTATE_MARK_TYPE _markType;
		public ANNOTATE_MARK_TYPE MarkType
		{
			get { return _markType; }
			set
			{
				_markType = value;
				RaisePropertyChanged(()=>MarkType);
			}
		}
		private Ebook.Engine.FlowDirection _textDirection;
		public Ebook.Engine.FlowDirection TextDirection
		{
			get { return _textDirection; }
			set
			{
				_textDirection = value;
				RaisePropertyChanged(() => TextDirection);
			}
		}
	}
}
