using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarbeLia.Core.Ebook.Engine;
using GarbeLia.Core.Ebook.Engine.DotBook.Native;

// The halves of the wrapper classes that call into the native DotBook engine (Module1.dotBookEngine*).
// Every native call that hands out a context hands out one reference, which the wrapper below
// either adopts or releases after the wrapper class has taken its own.

internal partial class NativeDotBookEngineImpl
{
	public unsafe NativeDotBookEngineImpl(Stream stream)
	{
		mEngine = Module1.dotBookEngineCreate(new StreamWrapper(stream));
		mFontScale = 1.0;
		mScreenLayout = Layout.Auto;
		mContentPageBinding = (Binding)Module1.dotBookEngineContentPageBinding(mEngine);
		mContentTextOrientation = (Orientation)Module1.dotBookEngineContentTextOrientation(mEngine);
		mPageBinding = mContentPageBinding;
		mTextOrientation = mContentTextOrientation;
		double width, height;
		Module1.dotBookEngineContentIdealSize(mEngine, &width, &height);
		mContentIdealSize = new Size(width, height);
		mContentIsComic = Module1.dotBookEngineContentIsComic(mEngine);
		mMetadata = new NativeDotBookEngineMetadataImpl(Module1.dotBookEngineContentMetadata(mEngine));
		mTableOfContents = new List<TableOfContentsNode>();
		int count = Module1.dotBookEngineTableOfContentsCount(mEngine);
		for (int i = 0; i < count; i++)
		{
			int absoluteIndex;
			char* title = Module1.dotBookEngineTableOfContentsNode(mEngine, i, &absoluteIndex);
			mTableOfContents.Add(new TableOfContentsNode { Title = new string(title), AbsoluteIndex = absoluteIndex });
		}
	}

	/// <summary>
	/// Lays the book out afresh with the settings stored so far.
	/// </summary>
	public virtual unsafe NativeDotBookEngineReflower Reflow()
	{
		DotBookEngineReflowerContext* reflower = Module1.dotBookEngineReflow(mEngine, mRenderingSize, mRenderingMargin, mFontScale, mLineSpacing, (int)mScreenLayout, (int)mPageBinding, (int)mTextOrientation);
		try
		{
			return new NativeDotBookEngineReflowerImpl(reflower, mFont);
		}
		finally
		{
			Module1.dotBookEngineReflowerDecRef(reflower);
		}
	}

	/// <summary>
	/// Returns the absolute index of the first match at or after fromAbsoluteIndex, or -1.
	/// </summary>
	public virtual unsafe int SearchForward(string target, int fromAbsoluteIndex)
	{
		fixed (char* text = target)
			return Module1.dotBookEngineSearch(mEngine, text, fromAbsoluteIndex, true);
	}

	/// <summary>
	/// Returns the absolute index of the last match at or before fromAbsoluteIndex, or -1.
	/// </summary>
	public virtual unsafe int SearchBackward(string target, int fromAbsoluteIndex)
	{
		fixed (char* text = target)
			return Module1.dotBookEngineSearch(mEngine, text, fromAbsoluteIndex, false);
	}
}

internal partial class NativeDotBookEngineReflowerImpl
{
	/// <summary>
	/// Returns -1 when the fragment is not in the book.
	/// </summary>
	public virtual unsafe int ToFragmentAbsoluteIndex(string fragmentIdentifier)
	{
		fixed (char* fragment = fragmentIdentifier)
			return Module1.dotBookEngineReflowerFragmentAbsoluteIndex(mReflower, fragment);
	}

	/// <summary>
	/// With currentPage null the first page is laid out. currentPageEntity receives the entity of
	/// currentPage (null for the first call) and nextPageEntity the page after it, null at the end.
	/// </summary>
	public virtual unsafe void Next(NativeDotBookEnginePage currentPage, ref NativeDotBookEnginePageEntity currentPageEntity, ref NativeDotBookEnginePage nextPageEntity)
	{
		DotBookEnginePageContext* page = currentPage == null ? null : ((NativeDotBookEnginePageImpl)currentPage).Page();
		DotBookEnginePageEntityContext* entity = null;
		DotBookEnginePageContext* next = null;
		Module1.dotBookEngineReflowerNext(mReflower, page, &entity, &next);
		currentPageEntity = null;
		nextPageEntity = null;
		if (entity != null)
		{
			currentPageEntity = new NativeDotBookEnginePageEntityImpl(entity, mFont);
			Module1.dotBookEnginePageEntityDecRef(entity);
		}
		if (next != null)
		{
			nextPageEntity = new NativeDotBookEnginePageImpl(next, mFont);
			Module1.dotBookEnginePageDecRef(next);
		}
	}
}

internal partial class NativeDotBookEnginePageImpl
{
	public virtual unsafe NativeDotBookEnginePageEntity Entitize()
	{
		DotBookEnginePageEntityContext* entity = Module1.dotBookEnginePageEntitize(mPage);
		try
		{
			return new NativeDotBookEnginePageEntityImpl(entity, mFont);
		}
		finally
		{
			Module1.dotBookEnginePageEntityDecRef(entity);
		}
	}
}

internal partial class NativeDotBookEnginePageEntityImpl
{
	/// <summary>
	/// A new array on every call, in layout order.
	/// </summary>
	public virtual unsafe NativeDotBookEngineCharacter[] CharacterElements
	{
		get
		{
			int count = Module1.dotBookEnginePageEntityCharacterCount(mPageEntity);
			var characters = new NativeDotBookEngineCharacter[count];
			for (int i = 0; i < count; i++)
			{
				uint unicode, absoluteIndex;
				float x, y, width, height;
				bool isVertical;
				Module1.dotBookEnginePageEntityCharacter(mPageEntity, i, &unicode, &absoluteIndex, &x, &y, &width, &height, &isVertical);
				characters[i] = new NativeDotBookEngineCharacterImpl(unicode, absoluteIndex, x, y, width, height, isVertical);
			}
			return characters;
		}
	}

	/// <summary>
	/// The engine draws the page at the context's size into 32-bit BGRA pixels, which are then
	/// drawn onto the context as one image.
	/// </summary>
	public virtual unsafe void Render(RenderContext context)
	{
		int width = (int)context.Width;
		int height = (int)context.Height;
		if (width <= 0 || height <= 0)
			return;
		int stride = width * 4;
		var pixels = new byte[stride * height];
		fixed (byte* buffer = pixels)
			Module1.dotBookEnginePageEntityRender(mPageEntity, buffer, width, height, stride, context.Magnification);
		var image = BitmapSource.Create(width, height, 96.0, 96.0, PixelFormats.Bgra32, null, pixels, stride);
		context.DrawImage(image, new System.Windows.Rect(0, 0, width, height));
	}

	/// <summary>
	/// Returns the link under the point, or null.
	/// </summary>
	public virtual unsafe string HitTest(Point pt)
	{
		char* uri = Module1.dotBookEnginePageEntityHitTest(mPageEntity, pt.X, pt.Y);
		return uri == null ? null : new string(uri);
	}
}

namespace GarbeLia.Core.Ebook.Engine.DotBook.Native
{
	public struct Size
	{
		public double Width;
		public double Height;

		public Size(double width, double height)
		{
			Width = width;
			Height = height;
		}
	}

	public struct Margin
	{
		public double Left;
		public double Top;
		public double Right;
		public double Bottom;

		public Margin(double left, double top, double right, double bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
	}

	public struct Rect
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
	}

	public struct Point
	{
		public double X;
		public double Y;
	}
}
