/*
 * Wraps a native book engine for managed callers. A factory builds an engine object from a Stream.
 * The engine, page, page-entity, reflower and metadata wrappers each hold a pointer to a native
 * context and give up their reference through Module1 ref-count calls when disposed. The page,
 * page-entity and reflower wrappers take a reference of their own when constructed. The character
 * wrapper and the enums and interfaces are plain data and contract. StreamWrapper exposes a
 * Stream's position and seeking as int values. ModuleUninitializer stores handlers under a lock
 * and runs them when the domain unloads or the process exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using GarbeLia.Core.Ebook.Engine.DotBook.Native;

namespace std
{
	/// <summary>
	/// Holds 8 bytes in native layout that managed code never reads; its address is only passed to
	/// the Module1 copy and destroy helpers.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct exception_ptr
	{
		[SpecialName]
		public unsafe static void CopyConstruct(exception_ptr* destination, exception_ptr* source)
		{
			Module1.__ExceptionPtrCopy((void*)destination, (void*)source);
		}

		[SpecialName]
		public unsafe static void Destroy(exception_ptr* target)
		{
			Module1.__ExceptionPtrDestroy((void*)target);
		}
	}
}
namespace GarbeLia.Core.Ebook.Engine.DotBook.Native
{
	public class NativeDotBookEngineFactory
	{
		/// <summary>
		/// The result is IDisposable through NativeDotBookEngine; disposing it releases the
		/// engine's native context reference.
		/// </summary>
		public static NativeDotBookEngine newInstance(Stream stream)
		{
			return new NativeDotBookEngineImpl(stream);
		}
	}
}

/// <summary>
/// Holds one laid-out character by value and owns no native resource, so its Dispose(bool) has
/// nothing to release.
/// </summary>
internal class NativeDotBookEngineCharacterImpl : NativeDotBookEngineCharacter, IDisposable
{
	private uint mUnicode;

	private uint mAbsoluteIndex;

	private Rect mCharacterRect;

	private bool mIsVertical;

	public NativeDotBookEngineCharacterImpl(uint unicode, uint absoluteIndex, float x, float y, float width, float height, [MarshalAs(UnmanagedType.U1)] bool isVertical)
	{
		mUnicode = unicode;
		mAbsoluteIndex = absoluteIndex;
		// Writes through a ref so the struct field itself is set in place; assigning to a copy of
		// the Rect would leave the field unchanged.
		ref Rect reference = ref mCharacterRect;
		reference.X = x;
		reference.Y = y;
		reference.Width = width;
		reference.Height = height;
		mIsVertical = isVertical;
	}

	public virtual char Unicode
	{
		[return: MarshalAs(UnmanagedType.U2)]
		get
		{
			// The cast keeps only the low 16 bits of the stored code, so 0x1F600 comes back as
			// 0xF600.
			return (char)mUnicode;
		}
	}

	public virtual int AbsoluteIndex
	{
		get
		{
			// The uint is reinterpreted as int, so a stored 4294967295 reads back as -1.
			return (int)mAbsoluteIndex;
		}
	}

	public virtual Rect CharacterRect
	{
		get
		{
			return mCharacterRect;
		}
	}

	public virtual bool IsVertical
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return mIsVertical;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

internal partial class NativeDotBookEnginePageEntityImpl : NativeDotBookEnginePageEntity, IDisposable
{
	/// <summary>
	/// Counted native reference; it is set to null once released.
	/// </summary>
	private unsafe DotBookEnginePageEntityContext* mPageEntity;

	private GarbeLia.Core.Ebook.Engine.Font.FontCollection mFont;

	public unsafe NativeDotBookEnginePageEntityImpl(DotBookEnginePageEntityContext* pageEntity, GarbeLia.Core.Ebook.Engine.Font.FontCollection font)
	{
		mPageEntity = pageEntity;
		mFont = font;
		// Adds this wrapper's own reference, so the caller still owns the reference it passed in
		// and must release that one itself.
		Module1.dotBookEnginePageEntityIncRef(mPageEntity);
	}

	private unsafe void ReleasePageEntity()
	{
		// Copies the pointer and nulls the field after the decrement, so a second Dispose finds
		// null and decrements nothing.
		DotBookEnginePageEntityContext* ptr = mPageEntity;
		if (ptr != null)
		{
			Module1.dotBookEnginePageEntityDecRef(ptr);
			mPageEntity = null;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Releases on both values of disposing, because the pointer is the only resource held.
		ReleasePageEntity();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

internal partial class NativeDotBookEnginePageImpl : NativeDotBookEnginePage, IDisposable
{
	/// <summary>
	/// Counted native page reference, released once by ReleasePage.
	/// </summary>
	private unsafe DotBookEnginePageContext* mPage;

	private GarbeLia.Core.Ebook.Engine.Font.FontCollection mFont;

	public unsafe NativeDotBookEnginePageImpl(DotBookEnginePageContext* page, GarbeLia.Core.Ebook.Engine.Font.FontCollection font)
	{
		mPage = page;
		mFont = font;
		// Takes a reference of its own, as the page-entity wrapper does, so the passed pointer
		// stays owned by the caller.
		Module1.dotBookEnginePageIncRef(mPage);
	}

	private unsafe void ReleasePage()
	{
		DotBookEnginePageContext* ptr = mPage;
		if (ptr != null)
		{
			Module1.dotBookEnginePageDecRef(ptr);
			mPage = null;
		}
	}

	/// <summary>
	/// Returns the raw pointer without adding a reference, so it stays valid only while this
	/// wrapper is not disposed.
	/// </summary>
	public unsafe DotBookEnginePageContext* Page()
	{
		return mPage;
	}

	public virtual unsafe int CharacterIndex
	{
		get
		{
			// Asks the native page on every read; nothing is cached on the managed side.
			return (int)Module1.dotBookEnginePageCharacterIndex(mPage);
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		ReleasePage();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

internal partial class NativeDotBookEngineReflowerImpl : NativeDotBookEngineReflower, IDisposable
{
	private unsafe DotBookEngineReflowerContext* mReflower;

	private GarbeLia.Core.Ebook.Engine.Font.FontCollection mFont;

	public unsafe NativeDotBookEngineReflowerImpl(DotBookEngineReflowerContext* reflower, GarbeLia.Core.Ebook.Engine.Font.FontCollection font)
	{
		mReflower = reflower;
		mFont = font;
		// Takes this wrapper's own reference, which ReleaseReflower gives back exactly once.
		Module1.dotBookEngineReflowerIncRef(mReflower);
	}

	private unsafe void ReleaseReflower()
	{
		DotBookEngineReflowerContext* ptr = mReflower;
		if (ptr != null)
		{
			Module1.dotBookEngineReflowerDecRef(ptr);
			mReflower = null;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		ReleaseReflower();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

/// <summary>
/// Copies all five text fields out of the native context when constructed, so the getters return
/// managed strings that stay readable after Dispose drops the context.
/// </summary>
internal class NativeDotBookEngineMetadataImpl : NativeDotBookEngineMetadata, IDisposable
{
	private unsafe DotBookEngineMetadataContext* mMetadata;

	private string mTitle;

	private string mAuthor;

	private string mPublisher;

	private string mComment;

	private string mCopyright;

	/// <summary>
	/// Takes over the caller's reference on the context; ReleaseMetadata gives it back.
	/// </summary>
	public unsafe NativeDotBookEngineMetadataImpl(DotBookEngineMetadataContext* metadata)
	{
		mMetadata = metadata;
		mTitle = new string(Module1.dotBookEngineMetadataField(metadata, 0));
		mAuthor = new string(Module1.dotBookEngineMetadataField(metadata, 1));
		mPublisher = new string(Module1.dotBookEngineMetadataField(metadata, 2));
		mComment = new string(Module1.dotBookEngineMetadataField(metadata, 3));
		mCopyright = new string(Module1.dotBookEngineMetadataField(metadata, 4));
	}

	private unsafe void ReleaseMetadata()
	{
		DotBookEngineMetadataContext* ptr = mMetadata;
		if (ptr != null)
		{
			Module1.dotBookEngineMetadataDecRef(ptr);
			mMetadata = null;
		}
	}

	public virtual string title
	{
		get
		{
			return mTitle;
		}
	}

	public virtual string author
	{
		get
		{
			return mAuthor;
		}
	}

	public virtual string publisher
	{
		get
		{
			return mPublisher;
		}
	}

	public virtual string comment
	{
		get
		{
			return mComment;
		}
	}

	public virtual string copyright
	{
		get
		{
			return mCopyright;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		ReleaseMetadata();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

internal partial class NativeDotBookEngineImpl : NativeDotBookEngine
{
	/// <summary>
	/// Native engine reference, released by ReleaseEngine on Dispose.
	/// </summary>
	private unsafe DotBookEngineContext* mEngine;

	/// <summary>
	/// The setters for this and the other requested settings only store the value; nothing in this
	/// class passes them to the native engine.
	/// </summary>
	private Size mRenderingSize;

	private Margin mRenderingMargin;

	private GarbeLia.Core.Ebook.Engine.Font.FontCollection mFont;

	private double mFontScale;

	private double mLineSpacing;

	private Layout mScreenLayout;

	private Binding mPageBinding;

	private Orientation mTextOrientation;

	/// <summary>
	/// The content values are exposed only through getters, unlike the requested settings above.
	/// </summary>
	private Binding mContentPageBinding;

	private Orientation mContentTextOrientation;

	private Size mContentIdealSize;

	private bool mContentIsComic;

	/// <summary>
	/// Disposing the engine releases only mEngine; this metadata wrapper has its own Dispose for
	/// its context.
	/// </summary>
	private NativeDotBookEngineMetadataImpl mMetadata;

	/// <summary>
	/// Handed out as is through the IEnumerable getter, without a copy.
	/// </summary>
	private List<TableOfContentsNode> mTableOfContents;

	private unsafe void ReleaseEngine()
	{
		DotBookEngineContext* ptr = mEngine;
		if (ptr != null)
		{
			Module1.dotBookEngineDecRef(ptr);
			mEngine = null;
		}
	}

	public virtual Size RenderingSize
	{
		get
		{
			return mRenderingSize;
		}
		set
		{
			mRenderingSize = value;
		}
	}

	public virtual Margin RenderingMargin
	{
		get
		{
			return mRenderingMargin;
		}
		set
		{
			mRenderingMargin = value;
		}
	}

	public virtual GarbeLia.Core.Ebook.Engine.Font.FontCollection Font
	{
		get
		{
			return mFont;
		}
		set
		{
			mFont = value;
		}
	}

	public virtual double FontScale
	{
		get
		{
			return mFontScale;
		}
		set
		{
			mFontScale = value;
		}
	}

	public virtual double LineSpacing
	{
		get
		{
			return mLineSpacing;
		}
		set
		{
			mLineSpacing = value;
		}
	}

	public virtual Layout ScreenLayout
	{
		get
		{
			return mScreenLayout;
		}
		set
		{
			mScreenLayout = value;
		}
	}

	public virtual Binding PageBinding
	{
		get
		{
			return mPageBinding;
		}
		set
		{
			mPageBinding = value;
		}
	}

	public virtual Orientation TextOrientation
	{
		get
		{
			return mTextOrientation;
		}
		set
		{
			mTextOrientation = value;
		}
	}

	public virtual Binding ContentPageBinding
	{
		get
		{
			return mContentPageBinding;
		}
	}

	public virtual Orientation ContentTextOrientation
	{
		get
		{
			return mContentTextOrientation;
		}
	}

	public virtual Size ContentIdealSize
	{
		get
		{
			return mContentIdealSize;
		}
	}

	public virtual bool ContentIsComic
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get
		{
			return mContentIsComic;
		}
	}

	public virtual NativeDotBookEngineMetadata ContentMetadata
	{
		get
		{
			return mMetadata;
		}
	}

	public virtual IEnumerable<TableOfContentsNode> TableOfContents
	{
		get
		{
			return mTableOfContents;
		}
	}

	[HandleProcessCorruptedStateExceptions]
	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		ReleaseEngine();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}

namespace GarbeLia.Core.Ebook.Engine.DotBook.Native
{
	/// <summary>
	/// Owns the wrapped stream: Dispose(true) disposes it.
	/// </summary>
	internal class StreamWrapper : IDisposable
	{
		private Stream mStream;

		public StreamWrapper(Stream stream)
		{
			mStream = stream;
		}

		private void DisposeStream()
		{
			IDisposable stream = mStream;
			if (stream != null)
			{
				stream.Dispose();
			}
		}

		private void ReleaseUnmanaged()
		{
		}

		public int Position()
		{
			// The long position is truncated to int, so 3,000,000,000 reads back as
			// -1,294,967,296.
			return (int)mStream.Position;
		}

		public int Seek(SeekOrigin origin, int offset)
		{
			// Takes origin first and passes the arguments to Stream.Seek in its offset, origin
			// order; the returned position is truncated to int like Position.
			return (int)mStream.Seek(offset, origin);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only the disposing path touches the managed stream; the other path calls
			// ReleaseUnmanaged, which is empty.
			if (disposing)
			{
				DisposeStream();
				return;
			}
			ReleaseUnmanaged();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
namespace d
{
	/// <summary>
	/// Keeps the handlers on a Stack, so they run in reverse order of registration: handlers added
	/// as A then B run as B then A.
	/// </summary>
	internal class ModuleUninitializer : Stack
	{
		/// <summary>
		/// Shared by AddHandler and SingletonDomainUnload so a handler cannot be pushed while the
		/// stack is being enumerated.
		/// </summary>
		private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool flag = false;
			// Marks the following try/finally as a constrained region so the finally block, and
			// with it Monitor.Exit, is prepared before the try runs.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				// The flag is set only once the lock is actually taken, so the finally block exits
				// the monitor only when it was entered.
				Monitor.Enter(@lock, ref flag);
				// Prepares the delegate when it is registered so it can run during unload without
				// needing to be prepared then.
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// The lock is created before the singleton, so it already exists when any handler is
			// added through _ModuleUninitializer.
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			// One callback is attached to both DomainUnload and ProcessExit.
			EventHandler value = SingletonDomainUnload;
			AppDomain.CurrentDomain.DomainUnload += value;
			AppDomain.CurrentDomain.ProcessExit += value;
		}

		[SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool flag = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref flag);
				// Enumerates the stack without popping, so the handlers stay on the stack after
				// they run.
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						EventHandler eventHandler = (EventHandler)enumerator.Current;
						eventHandler(source, arguments);
					}
				}
				finally
				{
					if (enumerator is IDisposable disposable)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(@lock);
				}
			}
		}
	}
	/// <summary>
	/// The protected constructor taking SerializationInfo lets the exception be rebuilt during
	/// deserialization.
	/// </summary>
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
namespace GarbeLia.Core.Ebook.Engine.DotBook.Native
{
	/// <summary>
	/// Spine, Edge and Unspecified are aliases with the same values as Left, Right and
	/// Indeterminate: 0, 1 and 2.
	/// </summary>
	public enum Binding
	{
		Left = 0,
		Right = 1,
		Indeterminate = 2,
		Spine = Left,
		Edge = Right,
		Unspecified = Indeterminate
	}
	/// <summary>
	/// Auto is -1, outside the 0-based fixed layouts; Single is an alias for FixedPortrait, value
	/// 1.
	/// </summary>
	public enum Layout
	{
		Auto = -1,
		FixedLandscape = 0,
		FixedPortrait = 1,
		Single = FixedPortrait
	}
	/// <summary>
	/// The settings have both getters and setters, while the Content members, the metadata and the
	/// table of contents are read-only.
	/// </summary>
	public interface NativeDotBookEngine : IDisposable
	{
		Size RenderingSize
		{
			get;
			set;
		}

		Margin RenderingMargin
		{
			get;
			set;
		}

		GarbeLia.Core.Ebook.Engine.Font.FontCollection Font
		{
			get;
			set;
		}

		double FontScale
		{
			get;
			set;
		}

		double LineSpacing
		{
			get;
			set;
		}

		Layout ScreenLayout
		{
			get;
			set;
		}

		Binding PageBinding
		{
			get;
			set;
		}

		Orientation TextOrientation
		{
			get;
			set;
		}

		Binding ContentPageBinding
		{
			get;
		}

		Orientation ContentTextOrientation
		{
			get;
		}

		Size ContentIdealSize
		{
			get;
		}

		bool ContentIsComic
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
		}

		NativeDotBookEngineMetadata ContentMetadata
		{
			get;
		}

		IEnumerable<TableOfContentsNode> TableOfContents
		{
			get;
		}

		NativeDotBookEngineReflower Reflow();
		int SearchForward(string target, int fromAbsoluteIndex);
		int SearchBackward(string target, int fromAbsoluteIndex);
	}
	public interface NativeDotBookEngineCharacter
	{
		char Unicode
		{
			[return: MarshalAs(UnmanagedType.U2)]
			get;
		}

		int AbsoluteIndex
		{
			get;
		}

		Rect CharacterRect
		{
			get;
		}

		bool IsVertical
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get;
		}
	}
	public interface NativeDotBookEngineMetadata
	{
		string title
		{
			get;
		}

		string author
		{
			get;
		}

		string publisher
		{
			get;
		}

		string comment
		{
			get;
		}

		string copyright
		{
			get;
		}
	}
	public interface NativeDotBookEnginePage
	{
		int CharacterIndex
		{
			get;
		}

		NativeDotBookEnginePageEntity Entitize();
	}
	public interface NativeDotBookEnginePageEntity
	{
		NativeDotBookEngineCharacter[] CharacterElements
		{
			get;
		}

		void Render(RenderContext context);
		string HitTest(Point pt);
	}
	public interface NativeDotBookEngineReflower
	{
		int ToFragmentAbsoluteIndex(string fragmentIdentifier);
		void Next(NativeDotBookEnginePage currentPage, ref NativeDotBookEnginePageEntity currentPageEntity, ref NativeDotBookEnginePage nextPageEntity);
	}
	/// <summary>
	/// Portrait and Landscape are aliases for Horizontal (0) and Vertical (1).
	/// </summary>
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
		Indeterminate = 2,
		Portrait = Horizontal,
		Landscape = Vertical
	}
	/// <summary>
	/// Mutable struct with public fields: a node taken from an enumeration is a copy, so changing
	/// it leaves the stored list unchanged.
	/// </summary>
	public struct TableOfContentsNode
	{
		public string Title;
		public int AbsoluteIndex;
	}
}
