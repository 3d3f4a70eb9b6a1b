/*
 * Set of flags describing what a renderer supports, such as font changes, text direction, margins,
 * line spacing, page effects and text selection. Every flag starts false and is set by whoever
 * builds the object.
 */
namespace GarbeLia.Core.Ebook.Engine
{
	public class RendererCapability
	{
		public bool CanChangeFont
		{
			get
			{
				return _canChangeFont;
			}
			set
			{
				_canChangeFont = value;
			}
		}

		public bool CanScaleFont
		{
			get
			{
				return _canScaleFont;
			}
			set
			{
				_canScaleFont = value;
			}
		}

		public bool CanChangeTextDirection
		{
			get
			{
				return _canChangeTextDirection;
			}
			set
			{
				_canChangeTextDirection = value;
			}
		}

		public bool CanChangeMargin
		{
			get
			{
				return _canChangeMargin;
			}
			set
			{
				_canChangeMargin = value;
			}
		}

		public bool CanChangeLineSpacing
		{
			get
			{
				return _canChangeLineSpacing;
			}
			set
			{
				_canChangeLineSpacing = value;
			}
		}

		public bool HasLayoutCapability
		{
			get
			{
				// True when any of the five layout flags is set; HideNombre, DisablePageEffect,
				// SlideTransitionOnly, CanIgnorePageBreak and CanSelectText do not count. Example:
				// with only CanSelectText true this gives false, and adding CanScaleFont makes it
				// true.
				return CanChangeLineSpacing
					|| CanChangeMargin
					|| CanScaleFont
					|| CanChangeFont
					|| CanChangeTextDirection;
			}
		}

		public bool HideNombre
		{
			get
			{
				return _hideNombre;
			}
			set
			{
				_hideNombre = value;
			}
		}

		public bool DisablePageEffect
		{
			get
			{
				return _disablePageEffect;
			}
			set
			{
				_disablePageEffect = value;
			}
		}

		public bool SlideTransitionOnly
		{
			get
			{
				return _slideTransitionOnly;
			}
			set
			{
				_slideTransitionOnly = value;
			}
		}

		public bool CanIgnorePageBreak
		{
			get
			{
				return _canIgnorePageBreak;
			}
			set
			{
				_canIgnorePageBreak = value;
			}
		}

		public bool CanSelectText
		{
			get
			{
				return _canSelectText;
			}
			set
			{
				_canSelectText = value;
			}
		}

		/// <summary>
		/// These backing fields have no initializer, so a new instance reports no capability at
		/// all.
		/// </summary>
		private bool _canChangeFont;
		private bool _canScaleFont;
		private bool _canChangeTextDirection;
		private bool _canChangeMargin;
		private bool _canChangeLineSpacing;
		private bool _hideNombre;
		private bool _disablePageEffect;
		private bool _slideTransitionOnly;
		private bool _canIgnorePageBreak;
		private bool _canSelectText;
	}
}
