// Stand-in for the native DotBook engine that the C++/CLI wrapper in 002_std calls as Module1.*
// (dotBookEngine* and the C++ runtime's exception_ptr helpers). The real engine is a native
// layout renderer that no registry serves. This stand-in keeps the book's stream but knows no
// content: a book has no pages, no characters, no links, no table of contents and empty metadata,
// and a search finds nothing. It keeps the reference counts that the wrapper relies on.
using System;
using System.Runtime.InteropServices;
using GarbeLia.Core.Ebook.Engine.DotBook.Native;

internal struct DotBookEngineContext
{
	public int RefCount;
	public IntPtr Stream;
}

internal struct DotBookEngineReflowerContext
{
	public int RefCount;
}

internal struct DotBookEnginePageContext
{
	public int RefCount;
	public int CharacterIndex;
}

internal struct DotBookEnginePageEntityContext
{
	public int RefCount;
}

internal struct DotBookEngineMetadataContext
{
	public int RefCount;
}

internal static unsafe class Module1
{
	private static T* New<T>() where T : unmanaged
	{
		var context = (T*)Marshal.AllocHGlobal(sizeof(T));
		*context = default(T);
		*(int*)context = 1;
		return context;
	}

	/// <summary>
	/// Every context starts with its reference count; the last release frees it.
	/// </summary>
	private static bool DecRef(void* context)
	{
		if (--*(int*)context > 0)
			return false;
		Marshal.FreeHGlobal((IntPtr)context);
		return true;
	}

	internal static void __ExceptionPtrCopy(void* destination, void* source)
	{
		*(IntPtr*)destination = *(IntPtr*)source;
	}

	internal static void __ExceptionPtrDestroy(void* target)
	{
		*(IntPtr*)target = IntPtr.Zero;
	}

	internal static DotBookEngineContext* dotBookEngineCreate(StreamWrapper stream)
	{
		var engine = New<DotBookEngineContext>();
		engine->Stream = GCHandle.ToIntPtr(GCHandle.Alloc(stream));
		return engine;
	}

	internal static void dotBookEngineDecRef(DotBookEngineContext* engine)
	{
		var stream = GCHandle.FromIntPtr(engine->Stream);
		if (DecRef(engine))
		{
			((StreamWrapper)stream.Target).Dispose();
			stream.Free();
		}
	}

	internal static int dotBookEngineContentPageBinding(DotBookEngineContext* engine) => (int)Binding.Indeterminate;

	internal static int dotBookEngineContentTextOrientation(DotBookEngineContext* engine) => (int)Orientation.Indeterminate;

	internal static void dotBookEngineContentIdealSize(DotBookEngineContext* engine, double* width, double* height)
	{
		*width = 0;
		*height = 0;
	}

	internal static bool dotBookEngineContentIsComic(DotBookEngineContext* engine) => false;

	internal static DotBookEngineMetadataContext* dotBookEngineContentMetadata(DotBookEngineContext* engine) => New<DotBookEngineMetadataContext>();

	internal static char* dotBookEngineMetadataField(DotBookEngineMetadataContext* metadata, int field) => null;

	internal static void dotBookEngineMetadataDecRef(DotBookEngineMetadataContext* metadata) => DecRef(metadata);

	internal static int dotBookEngineTableOfContentsCount(DotBookEngineContext* engine) => 0;

	internal static char* dotBookEngineTableOfContentsNode(DotBookEngineContext* engine, int index, int* absoluteIndex)
	{
		*absoluteIndex = -1;
		return null;
	}

	internal static int dotBookEngineSearch(DotBookEngineContext* engine, char* target, int fromAbsoluteIndex, bool forward) => -1;

	internal static DotBookEngineReflowerContext* dotBookEngineReflow(DotBookEngineContext* engine, Size size, Margin margin, double fontScale, double lineSpacing, int layout, int binding, int orientation)
		=> New<DotBookEngineReflowerContext>();

	internal static void dotBookEngineReflowerIncRef(DotBookEngineReflowerContext* reflower) => ++reflower->RefCount;

	internal static void dotBookEngineReflowerDecRef(DotBookEngineReflowerContext* reflower) => DecRef(reflower);

	/// <summary>
	/// The book has no pages, so the first call already reaches the end.
	/// </summary>
	internal static void dotBookEngineReflowerNext(DotBookEngineReflowerContext* reflower, DotBookEnginePageContext* page, DotBookEnginePageEntityContext** entity, DotBookEnginePageContext** next)
	{
		*entity = page == null ? null : New<DotBookEnginePageEntityContext>();
		*next = null;
	}

	internal static int dotBookEngineReflowerFragmentAbsoluteIndex(DotBookEngineReflowerContext* reflower, char* fragment) => -1;

	internal static void dotBookEnginePageIncRef(DotBookEnginePageContext* page) => ++page->RefCount;

	internal static void dotBookEnginePageDecRef(DotBookEnginePageContext* page) => DecRef(page);

	internal static uint dotBookEnginePageCharacterIndex(DotBookEnginePageContext* page) => (uint)page->CharacterIndex;

	internal static DotBookEnginePageEntityContext* dotBookEnginePageEntitize(DotBookEnginePageContext* page) => New<DotBookEnginePageEntityContext>();

	internal static void dotBookEnginePageEntityIncRef(DotBookEnginePageEntityContext* entity) => ++entity->RefCount;

	internal static void dotBookEnginePageEntityDecRef(DotBookEnginePageEntityContext* entity) => DecRef(entity);

	internal static int dotBookEnginePageEntityCharacterCount(DotBookEnginePageEntityContext* entity) => 0;

	internal static void dotBookEnginePageEntityCharacter(DotBookEnginePageEntityContext* entity, int index, uint* unicode, uint* absoluteIndex, float* x, float* y, float* width, float* height, bool* isVertical)
	{
		throw new ArgumentOutOfRangeException(nameof(index));
	}

	/// <summary>
	/// Leaves the page white.
	/// </summary>
	internal static void dotBookEnginePageEntityRender(DotBookEnginePageEntityContext* entity, byte* pixels, int width, int height, int stride, double magnification)
	{
		for (int i = 0; i < stride * height; i++)
			pixels[i] = 0xFF;
	}

	internal static char* dotBookEnginePageEntityHitTest(DotBookEnginePageEntityContext* entity, double x, double y) => null;
}
