/*
 * Provides low-level helpers that work directly on raw native object memory: iterator steps and
 * comparisons, constructors, moves and releases of two-word handles, array and list accessors, a
 * wide-character string buffer, byte I/O over C runtime FILE streams, and put-back for a
 * file-backed stream buffer. Each helper reads and writes fields at fixed byte offsets and stores
 * addresses as 4-byte ints, so callers must pass memory laid out exactly as these offsets assume.
 * The sync callback methods pass native callback events on to GarbeLiaSyncWrapper, and the #define
 * DEBUG keeps their Debug.WriteLine traces compiled in. PutBackFailure uses SetBack to switch
 * reading into a one-byte slot, and ResetBack restores the saved range.
 */
#define DEBUG
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Info.GarbeLia.Sync;
using library_information;
using synchronizer;

internal partial class Module1
{
	/// <summary>
	/// Stores the address of _Parg as the iterator's position in its first 4 bytes; _Pvector is not
	/// read.
	/// </summary>
	internal static unsafe std.ys* ConstructIterator(std.ys* self, std.ax* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal static unsafe void VerifyCompatible(std.yr* self, std.yr* other)
	{
	}

	/// <summary>
	/// Advances the position by 24 bytes, one element of this iterator's stride; e.g. 0x1000
	/// becomes 0x1018.
	/// </summary>
	internal static unsafe std.yr* Increment(std.yr* self)
	{
		*(int*)self = *(int*)self + 24;
		return self;
	}

	internal static unsafe std.yr* ConstructIterator(std.yr* self, std.ax* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal static unsafe void delete(void* pointer, void* place)
	{
	}

	/// <summary>
	/// Counts 16-bit units before the first zero unit, so "AB" followed by a zero yields 2, and a
	/// string whose first unit is zero yields 0; _First must point to a zero-terminated sequence.
	/// </summary>
	internal static unsafe uint GetStringLength(char* _First)
	{
		char* end;
		uint result;
		if (*(ushort*)_First == 0)
		{
			result = 0u;
		}
		else
		{
			end = _First;
			do
			{
				end++;
			}
			while (*(short*)end != 0);
			// Subtracting char pointers gives a count of characters, not bytes, so the result is
			// the unit count.
			result = (uint)(end - _First);
		}
		return result;
	}

	/// <summary>
	/// Keeps only the low 8 bits of the int; 0x141 becomes 0x41.
	/// </summary>
	internal static unsafe sbyte ToCharType(int* _Meta)
	{
		return (sbyte)(*_Meta);
	}

	/// <summary>
	/// Widens through byte, so a signed char of -1 becomes 255 and can never equal the -1 returned
	/// by Eof.
	/// </summary>
	internal static unsafe int ToIntType(sbyte* _Ch)
	{
		return (byte)(*_Ch);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EqualIntType(int* _Left, int* _Right)
	{
		return (byte)((*_Left == *_Right) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Maps the end-of-file value -1 to 0 and passes every other value through, so an eof argument
	/// produces a non-eof result.
	/// </summary>
	internal static unsafe int NotEof(int* _Meta)
	{
		int value = *_Meta;
		int result;
		if (value == -1)
		{
			result = 0;
		}
		else
		{
			result = value;
		}
		return result;
	}

	internal static int Eof()
	{
		return -1;
	}

	/// <summary>
	/// Returns false when fgetc reports -1, leaving *_Byte unchanged; otherwise stores the low byte
	/// of the value read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ReadByte(sbyte* _Byte, _iobuf* _File)
	{
		int value = fgetc(_File);
		bool result;
		if (value == -1)
		{
			result = false;
		}
		else
		{
			*_Byte = (sbyte)value;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Reports whether fputc succeeded; a return of -1 is the only failure signal checked.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool WriteByte(sbyte _Byte, _iobuf* _File)
	{
		int succeeded;
		if (fputc((int)_Byte, _File) == -1)
		{
			succeeded = 0;
		}
		else
		{
			succeeded = 1;
		}
		return (byte)succeeded != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool UngetByte(sbyte* _Byte, _iobuf* _File)
	{
		int succeeded;
		// The byte is converted to an unsigned value first, so a stored -1 is pushed back as 255
		// rather than as the -1 that ungetc treats as end-of-file.
		if (ungetc((byte)(*_Byte), _File) == -1)
		{
			succeeded = 0;
		}
		else
		{
			succeeded = 1;
		}
		return (byte)succeeded != 0;
	}

	/// <summary>
	/// Each OnSync handler ignores self and hands its arguments unchanged to the matching static
	/// GarbeLiaSyncWrapper method; the start, book, annotation and completed handlers then write a
	/// debug trace.
	/// </summary>
	internal static unsafe void OnSyncStart(SyncCallbackCLI* self, int type)
	{
		GarbeLiaSyncWrapper.onSyncStart(type);
		Debug.WriteLine("GarbeLiaSync onSyncStart call");
	}

	internal static unsafe void OnSyncBook(SyncCallbackCLI* self, int result)
	{
		GarbeLiaSyncWrapper.onSyncBook(result);
		Debug.WriteLine("GarbeLiaSync onSyncBook call");
	}

	internal static unsafe void OnSyncAnnotation(SyncCallbackCLI* self, int result)
	{
		GarbeLiaSyncWrapper.onSyncAnnotation(result);
		Debug.WriteLine("GarbeLiaSync onSyncAnnotation call");
	}

	/// <summary>
	/// Progress updates are forwarded without a debug trace.
	/// </summary>
	internal static unsafe void OnSyncProcess(SyncCallbackCLI* self, int type, int process)
	{
		GarbeLiaSyncWrapper.onSyncProcess(type, process);
	}

	internal static unsafe void OnSyncCompleted(SyncCallbackCLI* self, int type, int result)
	{
		GarbeLiaSyncWrapper.onSyncCompleted(type, result);
		Debug.WriteLine("GarbeLiaSync onSyncCompleted call");
	}

	/// <summary>
	/// Revision get and set are forwarded per sync type, so the wrapper side holds the stored
	/// revision values.
	/// </summary>
	internal static unsafe long GetLatestSyncRevision(SyncCallbackCLI* self, int type)
	{
		return GarbeLiaSyncWrapper.getLatestSyncRevision(type);
	}

	internal static unsafe void SetLatestSyncRevision(SyncCallbackCLI* self, int type, long revision)
	{
		GarbeLiaSyncWrapper.setLatestSyncRevision(type, revision);
	}

	/// <summary>
	/// Works on the subobject 104 bytes into self, passing it to dyo and then to hmh; the zv
	/// overload below does the same at offset 112 with dyq.
	/// </summary>
	internal static unsafe void DestroyStream(std.zu* self)
	{
		std.zu* stream = (std.zu*)((nint)self + 104);
		dyo(stream);
		hmh((std.hg*)stream);
	}

	internal static unsafe void DestroyStream(std.zv* self)
	{
		std.zv* stream = (std.zv*)((nint)self + 112);
		dyq(stream);
		hmh((std.hg*)stream);
	}

	/// <summary>
	/// Iterator equality compares only the stored 4-byte position; NotEqual and AreEqual are exact
	/// opposites.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.zy* self, std.zy* _Right)
	{
		return (byte)((*(int*)self == *(int*)_Right) ? 0 : 1) != 0;
	}

	/// <summary>
	/// Steps 8 bytes, the size of one two-word handle element.
	/// </summary>
	internal static unsafe std.zz* Increment(std.zz* self)
	{
		*(int*)self = *(int*)self + 8;
		return self;
	}

	internal static unsafe std.zh* Dereference(std.zz* self)
	{
		return (std.zh*)(*(int*)self);
	}

	internal static unsafe std.zz* Construct(std.zz* self)
	{
		*(int*)self = 0;
		return self;
	}

	/// <summary>
	/// The first word of a two-word handle holds the object address; Get returns it without
	/// checking for zero.
	/// </summary>
	internal static unsafe SyncTask* Get(std.zw* self)
	{
		return (SyncTask*)(*(int*)self);
	}

	/// <summary>
	/// The second word is a counter address, and bvg runs only when it is nonzero, so an empty or
	/// moved-from handle is released without any call; the fields are not cleared afterwards.
	/// </summary>
	internal static unsafe void Release(std.zw* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	/// <summary>
	/// Both words are zeroed before eht runs, so eht always sees an empty target when copying from
	/// _Other.
	/// </summary>
	[SpecialName]
	internal static unsafe std.zw* CopyConstruct(std.zw* self, std.zw* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		eht((std.aaj*)self, (std.aaj*)_Other);
		return self;
	}

	/// <summary>
	/// Zeroes both words, then sets the first word to the head address returned by efu; the size
	/// word at offset 4 stays 0.
	/// </summary>
	internal static unsafe std.zq* Construct(std.zq* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)self = (int)efu((std.aas*)self);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.zo* self, std.zo* _Right)
	{
		return (byte)((*(int*)self == *(int*)_Right) ? 0 : 1) != 0;
	}

	/// <summary>
	/// Advancing is delegated to dzm, since list positions follow node links instead of a fixed
	/// stride.
	/// </summary>
	internal static unsafe std.zo* Increment(std.zo* self)
	{
		dzm((std.aak*)self);
		return self;
	}

	/// <summary>
	/// The element value lives 16 bytes into each node, matching GetNodeValue.
	/// </summary>
	internal static unsafe std.aab* Dereference(std.zo* self)
	{
		return (std.aab*)(*(int*)self + 16);
	}

	/// <summary>
	/// The element count is kept in the word at offset 4.
	/// </summary>
	internal static unsafe uint GetSize(std.aac* self)
	{
		return (uint)(*(int*)((nint)self + 4));
	}

	/// <summary>
	/// Copies the head address itself into result.
	/// </summary>
	internal static unsafe std.aad* GetHeadIterator(std.aac* self, std.aad* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqual(std.aae* self, std.aae* _Right)
	{
		return (byte)((*(int*)self == *(int*)_Right) ? 0 : 1) != 0;
	}

	/// <summary>
	/// Steps 4 bytes, one int element.
	/// </summary>
	internal static unsafe std.aaf* Increment(std.aaf* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	internal static unsafe int* Dereference(std.aaf* self)
	{
		return (int*)(*(int*)self);
	}

	/// <summary>
	/// Same release rule as the other two-word handles: bvg is called only for a nonzero second
	/// word.
	/// </summary>
	internal static unsafe void Release(std.zx* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	[SpecialName]
	internal static unsafe std.zx* CopyConstruct(std.zx* self, std.zx* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		ehu((std.abc*)self, (std.abc*)_Other);
		return self;
	}

	internal static unsafe std.zx* Construct(std.zx* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Same as the zq constructor, but the head address comes from egh.
	/// </summary>
	internal static unsafe std.zp* Construct(std.zp* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)self = (int)egh((std.aax*)self);
		return self;
	}

	/// <summary>
	/// Returns the address first + _Pos * 4; _Pos is not compared with the size, so callers must
	/// keep it below GetSize.
	/// </summary>
	internal static unsafe int* At(std.zr* self, uint _Pos)
	{
		return (int*)((int)(_Pos * 4u) + *(int*)self);
	}

	/// <summary>
	/// The count is the byte span between the words at offsets 0 and 4 divided by 4; e.g. 0x1000
	/// and 0x100C give 3.
	/// </summary>
	internal static unsafe uint GetSize(std.zr* self)
	{
		return (uint)((*(int*)((nint)self + 4) - *(int*)self) >> 2);
	}

	internal static unsafe std.aaf* End(std.zr* self, std.aaf* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	internal static unsafe std.aaf* Begin(std.zr* self, std.aaf* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// Storage is released through Tidy, which also resets all three words.
	/// </summary>
	internal static unsafe void Destroy(std.zr* self)
	{
		Tidy(self);
	}

	/// <summary>
	/// The three words are first, last and end of storage; all zero means no storage.
	/// </summary>
	internal static unsafe std.zr* Construct(std.zr* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal static unsafe std.aag* Get(std.zs* self)
	{
		return (std.aag*)(*(int*)self);
	}

	internal static unsafe void Release(std.zs* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe std.zs* Construct(std.zs* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Elements here are 8 bytes, so the byte span is shifted right by 3; e.g. a span of 24 bytes
	/// gives 3.
	/// </summary>
	internal static unsafe uint GetSize(std.aag* self)
	{
		return (uint)((*(int*)((nint)self + 4) - *(int*)self) >> 3);
	}

	internal static unsafe BackgroundInformation* Get(std.zj* self)
	{
		return (BackgroundInformation*)(*(int*)self);
	}

	internal static unsafe void Release(std.zj* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	[SpecialName]
	internal static unsafe std.zj* CopyConstruct(std.zj* self, std.zj* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		ehv((std.aam*)self, (std.aam*)_Other);
		return self;
	}

	internal static unsafe std.aah* Get(std.zi* self)
	{
		return (std.aah*)(*(int*)self);
	}

	internal static unsafe void Release(std.zi* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	/// <summary>
	/// Takes both words from _Right and zeroes them, so only self later passes the counter to bvg
	/// on Release.
	/// </summary>
	internal static unsafe std.zi* MoveConstruct(std.zi* self, std.zi* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal static unsafe std.zi* Construct(std.zi* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal static unsafe uint GetSize(std.aah* self)
	{
		return (uint)((*(int*)((nint)self + 4) - *(int*)self) >> 3);
	}

	internal static unsafe std.zz* End(std.aah* self, std.zz* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	internal static unsafe std.zz* Begin(std.aah* self, std.zz* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	/// <summary>
	/// Appends by moving the two-word handle from _Val into the slot at last, zeroing _Val's words,
	/// and advancing last by 8. When _Val lies inside the array (first &lt;= _Val &lt; last), its
	/// index is taken before ebn may grow the storage. The source is then re-derived from the new
	/// first address, because growth can move the elements; e.g. first 0x2000 and _Val 0x2010 give
	/// index 2.
	/// </summary>
	internal static unsafe void PushBack(std.aah* self, std.zh* _Val)
	{
		uint last = (uint)(*(int*)((nint)self + 4));
		int inside = (!((nuint)_Val >= last) && !((uint)(*(int*)self) > (nuint)_Val)) ? 1 : 0;
		if ((byte)inside != 0)
		{
			nint index = ((nint)_Val - *(int*)self) >> 3;
			// When last equals the end of storage the array is full, so ebn is asked for room for
			// one more element.
			if ((int)last == *(int*)((nint)self + 8))
			{
				ebn(self, 1u);
			}
			std.zh* source = (std.zh*)(index * 8 + *(int*)self);
			std.zh* target = (std.zh*)(*(int*)((nint)self + 4));
			// Last is advanced even when the slot address is null, so the count always grows by
			// one.
			if (target != null)
			{
				*(int*)target = *(int*)source;
				*(int*)((nint)target + 4) = *(int*)((nint)source + 4);
				*(int*)source = 0;
				*(int*)((nint)source + 4) = 0;
			}
			*(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 8;
			return;
		}
		// Same full check for the case where _Val lies outside the array.
		if ((int)last == *(int*)((nint)self + 8))
		{
			ebn(self, 1u);
		}
		std.zh* destination = (std.zh*)(*(int*)((nint)self + 4));
		if (destination != null)
		{
			*(int*)destination = *(int*)_Val;
			*(int*)((nint)destination + 4) = *(int*)((nint)_Val + 4);
			*(int*)_Val = 0;
			*(int*)((nint)_Val + 4) = 0;
		}
		*(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 8;
	}

	internal static unsafe std.aah* Construct(std.aah* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal static unsafe DownloadInformation* Get(std.zh* self)
	{
		return (DownloadInformation*)(*(int*)self);
	}

	internal static unsafe void Release(std.zh* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe std.zh* MoveConstruct(std.zh* self, std.zh* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	[SpecialName]
	internal static unsafe std.zh* CopyConstruct(std.zh* self, std.zh* _Other)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		eic((std.aar*)self, (std.aar*)_Other);
		return self;
	}

	internal static unsafe void Release(std.el* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe std.el* Construct(std.el* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal static unsafe std.ay* Get(std.az* self)
	{
		return (std.ay*)(*(int*)self);
	}

	/// <summary>
	/// Acts only when the length at offset 16 does not exceed _Newcap and the capacity at offset 20
	/// differs from it. After cog succeeds, the saved length is written back and a zero unit is
	/// placed just past it; e.g. with length 5 the zero goes 10 bytes into the buffer.
	/// </summary>
	internal static unsafe void Reserve(std.fy* self, uint _Newcap)
	{
		char* buffer;
		uint size = (uint)(*(int*)((nint)self + 16));
		if (size <= _Newcap && *(int*)((nint)self + 20) != (int)_Newcap)
		{
			uint oldSize = size;
			if (cog(self, _Newcap, true))
			{
				*(int*)((nint)self + 16) = (int)oldSize;
				// With a capacity of 8 or more, the characters live at the address held in the
				// first word; below 8 they are stored inside the object itself.
				if (8u <= (uint)(*(int*)((nint)self + 20)))
				{
					buffer = (char*)(*(int*)self);
				}
				else
				{
					buffer = (char*)self;
				}
				*(short*)((int)(oldSize * 2u) + (nint)buffer) = 0;
			}
		}
	}

	/// <summary>
	/// Self-assignment is skipped; otherwise cju runs on self first, and then TakeContents moves
	/// _Right's characters over.
	/// </summary>
	internal static unsafe std.fy* MoveAssign(std.fy* self, std.fy* _Right)
	{
		if ((nint)self != (nint)_Right)
		{
			cju(self, true, 0u);
			TakeContents(self, _Right);
		}
		return self;
	}

	/// <summary>
	/// A converter for which hlp returns true is not stored, so slot 56 is left zero; only a stored
	/// converter triggers hlw. PutBackFailure tries ungetc only while slot 56 is zero.
	/// </summary>
	internal static unsafe void Imbue(std.aai* self, std.locale* _Loc)
	{
		std.gm* converter = eih(_Loc);
		if (hlp((std.codecvt_base*)converter))
		{
			*(int*)((nint)self + 56) = 0;
		}
		else
		{
			*(int*)((nint)self + 56) = (int)converter;
			hlw((std.hf*)self);
		}
	}

	/// <summary>
	/// Works only when there is a file address at offset 76; otherwise it returns null. Mode 4 is
	/// passed for a null buffer with a zero count, and mode 0 for anything else.
	/// </summary>
	internal static unsafe std.hf* SetBuffer(std.aai* self, sbyte* _Buffer, long _Count)
	{
		uint file = (uint)(*(int*)((nint)self + 76));
		if (file != 0u)
		{
			int mode;
			if (_Buffer == null && _Count == 0L)
			{
				mode = 4;
			}
			else
			{
				mode = 0;
			}
			// If setvbuf succeeds, ecf re-initializes the object from the same file and the object
			// is returned; if it fails, null is returned.
			if (setvbuf((_iobuf*)file, _Buffer, mode, (uint)_Count) == 0)
			{
				ecf(self, (_iobuf*)(*(int*)((nint)self + 76)), std.aai._Initfl._Openfl);
				return (std.hf*)self;
			}
		}
		return null;
	}

	/// <summary>
	/// Puts _Meta back in three tiers. If a read position exists past the buffer start and the byte
	/// before it equals _Meta (or _Meta is -1), hml is called and the NotEof value of _Meta is
	/// returned. Otherwise, with an open file and a real character, ungetc is tried when no
	/// converter is stored; failing that, the byte goes into the one-byte slot at offset 60. A
	/// result of -1 means the character could not be put back.
	/// </summary>
	internal static unsafe int PutBackFailure(std.aai* self, int _Meta)
	{
		if (hmc((std.hf*)self) != null && (nuint)hmd((std.hf*)self) < (nuint)hmc((std.hf*)self))
		{
			// The stored byte is widened as unsigned before the comparison, so a byte 0xE9 matches
			// a _Meta of 233.
			if ((byte)((-1 == _Meta) ? 1 : 0) != 0 || (byte)(*(sbyte*)((nint)hmc((std.hf*)self) - 1)) == _Meta)
			{
				hml((std.hf*)self);
				int result;
				if (_Meta == -1)
				{
					result = 0;
				}
				else
				{
					result = _Meta;
				}
				return result;
			}
		}
		uint file = (uint)(*(int*)((nint)self + 76));
		if (file != 0u && (byte)((-1 == _Meta) ? 1 : 0) == 0)
		{
			if (*(int*)((nint)self + 56) == 0)
			{
				_iobuf* stream = (_iobuf*)file;
				int succeeded;
				if (ungetc((byte)_Meta, stream) == -1)
				{
					succeeded = 0;
				}
				else
				{
					succeeded = 1;
				}
				if ((byte)succeeded != 0)
				{
					return _Meta;
				}
			}
			std.aai* putback = (std.aai*)((nint)self + 60);
			// The slot holds only one byte, so if reading already sits in it, a second put-back
			// fails.
			if ((nint)hmc((std.hf*)self) != (nint)putback)
			{
				*(sbyte*)putback = (sbyte)_Meta;
				SetBack(self);
				return _Meta;
			}
			return -1;
		}
		return -1;
	}

	/// <summary>
	/// Lock and Unlock act only on a nonzero file address and must be called as a pair around
	/// stream access.
	/// </summary>
	internal static unsafe void Unlock(std.aai* self)
	{
		uint file = (uint)(*(int*)((nint)self + 76));
		if (file != 0u)
		{
			_unlock_file((_iobuf*)file);
		}
	}

	internal static unsafe void Lock(std.aai* self)
	{
		uint file = (uint)(*(int*)((nint)self + 76));
		if (file != 0u)
		{
			_lock_file((_iobuf*)file);
		}
	}

	/// <summary>
	/// Adds the two 64-bit fields at offsets 0 and 8; e.g. 100 and 8 give 108. GetFilePosition
	/// returns only the field at offset 8.
	/// </summary>
	internal static unsafe long ToStreamOffset(std.lo* self)
	{
		return *(long*)((nint)self + 8) + *(long*)self;
	}

	internal static unsafe void Release(std.aaj* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe SyncTask* Get(std.aaj* self)
	{
		return (SyncTask*)(*(int*)self);
	}

	internal static unsafe std.aaj* Construct(std.aaj* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// These accessors return the addresses of the first slot (offset 0) and the last slot (offset
	/// 4).
	/// </summary>
	internal static unsafe std.zj** GetLast(std.aal* self)
	{
		return (std.zj**)((nint)self + 4);
	}

	internal static unsafe std.zj** GetFirst(std.aal* self)
	{
		return (std.zj**)self;
	}

	internal static unsafe std.zj** GetFirstConst(std.aal* self)
	{
		return (std.zj**)self;
	}

	internal static unsafe void Release(std.aam* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe BackgroundInformation* Get(std.aam* self)
	{
		return (BackgroundInformation*)(*(int*)self);
	}

	internal static unsafe std.aam* Construct(std.aam* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.zy* self, std.zy* _Right)
	{
		return (byte)((*(int*)self == *(int*)_Right) ? 1 : 0) != 0;
	}

	internal static unsafe std.zy* Increment(std.zy* self)
	{
		*(int*)self = *(int*)self + 8;
		return self;
	}

	internal static unsafe std.zh* Dereference(std.zy* self)
	{
		return (std.zh*)(*(int*)self);
	}

	internal static unsafe std.zy* Construct(std.zy* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal static unsafe std.zz* ConstructIterator(std.zz* self, std.zh* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	/// <summary>
	/// Offsets 0, 4 and 8 hold first, last and end of storage; the allocator and vector-value views
	/// share the object's start address.
	/// </summary>
	internal static unsafe std.zh** GetEndOfStorage(std.aan* self)
	{
		return (std.zh**)((nint)self + 8);
	}

	internal static unsafe std.zh** GetLast(std.aan* self)
	{
		return (std.zh**)((nint)self + 4);
	}

	internal static unsafe std.zh** GetLastConst(std.aan* self)
	{
		return (std.zh**)((nint)self + 4);
	}

	internal static unsafe std.zh** GetFirst(std.aan* self)
	{
		return (std.zh**)self;
	}

	internal static unsafe std.zh** GetFirstConst(std.aan* self)
	{
		return (std.zh**)self;
	}

	internal static unsafe std.aao* GetAllocator(std.aan* self)
	{
		return (std.aao*)self;
	}

	internal static unsafe std.aap* GetVectorValue(std.aan* self)
	{
		return (std.aap*)self;
	}

	internal static unsafe std.aan* Construct(std.aan* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal static unsafe void Release(std.aar* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe DownloadInformation* Get(std.aar* self)
	{
		return (DownloadInformation*)(*(int*)self);
	}

	internal static unsafe std.aar* MoveConstruct(std.aar* self, std.aar* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal static unsafe std.aar* Construct(std.aar* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Passes the head address to bul together with the values 1 and 44.
	/// </summary>
	internal static unsafe void FreeHead(std.aas* self)
	{
		bul(*(int*)self, 1u, 44u);
	}

	/// <summary>
	/// _Parg is not read; after both words are zeroed, the head address comes from efu.
	/// </summary>
	internal static unsafe std.aaa* Construct(std.aaa* self, std.aat* _Parg)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)self = (int)efu((std.aas*)self);
		return self;
	}

	internal static unsafe void Release(std.aau* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe std.aag* Get(std.aau* self)
	{
		return (std.aag*)(*(int*)self);
	}

	internal static unsafe std.aau* Construct(std.aau* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	internal static unsafe std.aad* ConstructIterator(std.aad* self, std.aav* _Pnode, std.aaw* _Plist)
	{
		*(int*)self = (int)_Pnode;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.zo* self, std.zo* _Right)
	{
		return (byte)((*(int*)self == *(int*)_Right) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Node values start 16 bytes into each node.
	/// </summary>
	internal static unsafe std.aab* GetNodeValue(std.aav* _Pnode)
	{
		return (std.aab*)((nint)_Pnode + 16);
	}

	internal static unsafe uint* GetSizeField(std.aax* self)
	{
		return (uint*)((nint)self + 4);
	}

	internal static unsafe std.aav** GetHeadField(std.aax* self)
	{
		return (std.aav**)self;
	}

	internal static unsafe std.aaw* GetList(std.aax* self)
	{
		return (std.aaw*)self;
	}

	internal static unsafe void FreeHead(std.aax* self)
	{
		bul(*(int*)self, 1u, 44u);
	}

	internal static unsafe std.aav** GetHead(std.aac* self)
	{
		return (std.aav**)(*(int*)self);
	}

	internal static unsafe std.aac* Construct(std.aac* self, std.aay* _Parg)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)self = (int)egh((std.aax*)self);
		return self;
	}

	internal static unsafe void Release(std.aaz* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe std.aah* Get(std.aaz* self)
	{
		return (std.aah*)(*(int*)self);
	}

	internal static unsafe std.aaz* MoveConstruct(std.aaz* self, std.aaz* _Right)
	{
		*(int*)self = *(int*)_Right;
		*(int*)((nint)self + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return self;
	}

	internal static unsafe std.aaz* Construct(std.aaz* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreEqual(std.aae* self, std.aae* _Right)
	{
		return (byte)((*(int*)self == *(int*)_Right) ? 1 : 0) != 0;
	}

	internal static unsafe std.aae* Increment(std.aae* self)
	{
		*(int*)self = *(int*)self + 4;
		return self;
	}

	internal static unsafe int* Dereference(std.aae* self)
	{
		return (int*)(*(int*)self);
	}

	internal static unsafe std.aaf* ConstructIterator(std.aaf* self, int* _Parg, std._Container_base0* _Pvector)
	{
		*(int*)self = (int)_Parg;
		return self;
	}

	internal static unsafe int** GetLast(std.aba* self)
	{
		return (int**)((nint)self + 4);
	}

	internal static unsafe int** GetLastConst(std.aba* self)
	{
		return (int**)((nint)self + 4);
	}

	internal static unsafe int** GetFirst(std.aba* self)
	{
		return (int**)self;
	}

	internal static unsafe int** GetFirstConst(std.aba* self)
	{
		return (int**)self;
	}

	internal static unsafe std.abb* GetAllocator(std.aba* self)
	{
		return (std.abb*)self;
	}

	internal static unsafe std.aba* Construct(std.aba* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		*(int*)((nint)self + 8) = 0;
		return self;
	}

	internal static unsafe void Release(std.abc* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe std.abc* Construct(std.abc* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Swaps the counter words first and the object words second, so each handle keeps a matching
	/// pair.
	/// </summary>
	internal static unsafe void Swap(std.zx* self, std.zx* _Other)
	{
		std._Ref_count_base* _RHS = (std._Ref_count_base*)(*(int*)((nint)self + 4));
		*(int*)((nint)self + 4) = *(int*)((nint)_Other + 4);
		*(int*)((nint)_Other + 4) = (int)_RHS;
		SyncCallback* callback = (SyncCallback*)(*(int*)self);
		*(int*)self = *(int*)_Other;
		*(int*)_Other = (int)callback;
	}

	/// <summary>
	/// Releases storage only when first is nonzero. The element count passed to bul is the capacity
	/// (end of storage minus first, divided by 4), not the size; e.g. first 0x1000 and end 0x1010
	/// give 4. All three words are then zeroed, so a later Tidy does nothing.
	/// </summary>
	internal static unsafe void Tidy(std.zr* self)
	{
		uint first = (uint)(*(int*)self);
		if (first != 0u)
		{
			bul(first, (uint)((int)((uint)(*(int*)((nint)self + 8)) - first) >> 2), 4u);
			*(int*)self = 0;
			*(int*)((nint)self + 4) = 0;
			*(int*)((nint)self + 8) = 0;
		}
	}

	internal static unsafe void DestroyRange(std.aah* self, std.zh* first, std.zh* last)
	{
	}

	/// <summary>
	/// True only when first &lt;= _Ptr &lt; last; an address equal to last counts as outside.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsInside(std.aah* self, std.zh* _Ptr)
	{
		int inside = (!((nuint)_Ptr >= (uint)(*(int*)((nint)self + 4))) && !((uint)(*(int*)self) > (nuint)_Ptr)) ? 1 : 0;
		return (byte)inside != 0;
	}

	internal static unsafe void Release(std.jd* self)
	{
		uint counter = (uint)(*(int*)((nint)self + 4));
		if (counter != 0u)
		{
			bvg(counter);
		}
	}

	internal static unsafe std.jd* Construct(std.jd* self)
	{
		*(int*)self = 0;
		*(int*)((nint)self + 4) = 0;
		return self;
	}

	/// <summary>
	/// Returns result without writing to it or to self.
	/// </summary>
	internal static unsafe std.lj* ConstructEmpty(std.lj* self, std.lj* result, std._Nil nil)
	{
		return result;
	}

	internal static unsafe std.yr* End(std.ay* self, std.yr* result)
	{
		*(int*)result = *(int*)((nint)self + 4);
		return result;
	}

	internal static unsafe std.yr* Begin(std.ay* self, std.yr* result)
	{
		*(int*)result = *(int*)self;
		return result;
	}

	internal static unsafe char* Dereference(std.cq* self)
	{
		return (char*)(*(int*)self);
	}

	internal static unsafe void ConstructAllocator(std.hn* self, std.mo* _Al)
	{
	}

	/// <summary>
	/// The end is the buffer start plus the length times 2 bytes, one 2-byte unit per character;
	/// e.g. length 3 ends 6 bytes in.
	/// </summary>
	internal static unsafe std.cq* End(std.fy* self, std.cq* result)
	{
		char* buffer;
		if (8u <= (uint)(*(int*)((nint)self + 20)))
		{
			buffer = (char*)(*(int*)self);
		}
		else
		{
			buffer = (char*)self;
		}
		*(int*)result = (int)(*(int*)((nint)self + 16) * 2 + (nint)buffer);
		return result;
	}

	internal static unsafe std.cq* Begin(std.fy* self, std.cq* result)
	{
		char* buffer;
		if (8u <= (uint)(*(int*)((nint)self + 20)))
		{
			buffer = (char*)(*(int*)self);
		}
		else
		{
			buffer = (char*)self;
		}
		*(int*)result = (int)buffer;
		return result;
	}

	/// <summary>
	/// Measures _Ptr with the same zero-terminated scan as GetStringLength, then hands the pointer
	/// and length to coj.
	/// </summary>
	internal static unsafe std.fy* Assign(std.fy* self, char* _Ptr)
	{
		char* end;
		uint length;
		if (*(ushort*)_Ptr == 0)
		{
			length = 0u;
		}
		else
		{
			end = _Ptr;
			do
			{
				end++;
			}
			while (*(short*)end != 0);
			length = (uint)(end - _Ptr);
		}
		return coj(self, _Ptr, length);
	}

	/// <summary>
	/// Characters stored inline (capacity below 8) are copied as length plus one units, including
	/// the terminator; e.g. length 3 copies 8 bytes. Otherwise the external buffer address is taken
	/// over, and _Right's pointer word is zeroed so it no longer refers to that storage. Length and
	/// capacity are then copied, and cju resets _Right.
	/// </summary>
	internal static unsafe void TakeContents(std.fy* self, std.fy* _Right)
	{
		if ((uint)(*(int*)((nint)_Right + 20)) < 8u)
		{
			uint count = (uint)(*(int*)((nint)_Right + 16) + 1);
			if (count != 0u)
			{
				memmove(self, _Right, count << 1);
			}
		}
		else
		{
			if (self != null)
			{
				*(int*)self = *(int*)_Right;
			}
			*(int*)_Right = 0;
		}
		*(int*)((nint)self + 16) = *(int*)((nint)_Right + 16);
		*(int*)((nint)self + 20) = *(int*)((nint)_Right + 20);
		cju(_Right, false, 0u);
	}

	internal static unsafe uint GetSize(std.ax* self)
	{
		return (uint)(*(int*)((nint)self + 16));
	}

	/// <summary>
	/// Saves the current read range begin and end at offsets 80 and 84, unless reading already uses
	/// the slot, so a repeated put-back does not overwrite the saved range. It then points the read
	/// range at the single byte at offset 60.
	/// </summary>
	internal static unsafe void SetBack(std.aai* self)
	{
		std.aai* putback = (std.aai*)((nint)self + 60);
		if ((nint)hmd((std.hf*)self) != (nint)putback)
		{
			*(int*)((nint)self + 80) = (int)hmd((std.hf*)self);
			*(int*)((nint)self + 84) = (int)hma((std.hf*)self);
		}
		hlz((std.hf*)self, (sbyte*)putback, (sbyte*)putback, (sbyte*)((nint)self + 61));
	}

	/// <summary>
	/// Restores the saved range only while reading is inside the put-back slot; otherwise it does
	/// nothing.
	/// </summary>
	internal static unsafe void ResetBack(std.aai* self)
	{
		if ((nint)hmd((std.hf*)self) == (nint)self + 60)
		{
			int savedStart = *(int*)((nint)self + 80);
			hlz((std.hf*)self, (sbyte*)savedStart, (sbyte*)savedStart, (sbyte*)(*(int*)((nint)self + 84)));
		}
	}

	/// <summary>
	/// Follows the same converter rule as Imbue, but the converter is passed in directly.
	/// </summary>
	internal static unsafe void InitializeConversion(std.aai* self, std.gm* _Newpcvt)
	{
		if (hlp((std.codecvt_base*)_Newpcvt))
		{
			*(int*)((nint)self + 56) = 0;
		}
		else
		{
			*(int*)((nint)self + 56) = (int)_Newpcvt;
			hlw((std.hf*)self);
		}
	}

	internal static unsafe long GetFilePosition(std.lo* self)
	{
		return *(long*)((nint)self + 8);
	}

	internal static unsafe std.abd* GetAllocator(std.aal* self)
	{
		return (std.abd*)self;
	}

	internal static unsafe std.abd* GetAllocatorConst(std.aal* self)
	{
		return (std.abd*)self;
	}

	internal static unsafe std.aao* GetAllocator(std.abe* self)
	{
		return (std.aao*)self;
	}
}
