/*
 * Helpers that read, build, move and tear down native structures laid out as 32-bit words, reached
 * through raw pointer arithmetic. Three shapes recur: a two-word pair of an object pointer and a
 * std._Ref_count_base pointer, a three-word sequence of begin, end and capacity pointers over 16-,
 * 8- or 4-byte elements, and 56-byte nodes with links at offsets 0, 4 and 8, bytes at 12 and 13
 * and a payload at 16. Storage comes from buk(count, size, true) and goes back through
 * bul(pointer, count, size), so both calls must use the same element size. Teardown goes through
 * pair helpers that pass a nonzero control word to bvg, and through epd and the range loops that
 * pass each element to enx.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Info.GarbeLia.Sync;
using library_information;
using picojson;
using std;
using synchronizer;

internal partial class Module1
{
	/// <summary>
	/// Sized overload; enr, eny and eoc pass the byte size of the object they free (8, 12 or 16)
	/// when bit 0 of their flag argument is set.
	/// </summary>
	[DllImport(Native)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0, uint p1);

	[DllImport(Native)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void delete(void* p0);

	/// <summary>
	/// Always returns true, whatever the two pointers hold.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool emh(ms* A_0, ms* A_1)
	{
		return true;
	}

	internal static unsafe char* emj(char* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Replaces the pair at i: a nonzero control word at offset 4 goes to bvg first, then _Rx is
	/// written to offset 4 and _Px to offset 0; emk, eml, emm, emn, enf and esh repeat this for
	/// different object types.
	/// </summary>
	internal static unsafe void emk(zh* i, DownloadInformation* _Px, std._Ref_count_base* _Rx)
	{
		// Read before overwriting, so the old control word can still go to bvg; a zero word skips
		// the call.
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
		*(uint*)((byte*)i + 4) = (uint)_Rx;
		*(uint*)i = (uint)_Px;
	}

	internal static unsafe void eml(zi* i, aah* _Px, std._Ref_count_base* _Rx)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
		*(uint*)((byte*)i + 4) = (uint)_Rx;
		*(uint*)i = (uint)_Px;
	}

	internal static unsafe void emm(zw* i, SyncTask* _Px, std._Ref_count_base* _Rx)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
		*(uint*)((byte*)i + 4) = (uint)_Rx;
		*(uint*)i = (uint)_Px;
	}

	internal static unsafe void emn(zx* i, SyncCallbackCLI* _Px, std._Ref_count_base* _Rx)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
		*(uint*)((byte*)i + 4) = (uint)_Rx;
		*(uint*)i = (uint)_Px;
	}

	/// <summary>
	/// Moves the pair at n into the storage at _Ptr and zeroes both words of n, so only the
	/// destination still holds the pointers; a null _Ptr returns at once and leaves n untouched.
	/// </summary>
	internal static unsafe void emo(abt* i, zh* _Ptr, zh* n)
	{
		if (_Ptr != null)
		{
			*(uint*)_Ptr = *(uint*)n;
			*(uint*)((byte*)_Ptr + 4) = *(uint*)((byte*)n + 4);
			*(uint*)n = 0;
			*(uint*)((byte*)n + 4) = 0;
		}
	}

	internal static unsafe void emr(abw* i, abf** _Ptr)
	{
	}

	internal static unsafe void ems(aby* i, aav** _Ptr)
	{
	}

	internal static unsafe zh* emt(zh* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Stores _Src as the single word at _Dest and returns _Dest, so calls can be chained.
	/// </summary>
	internal static unsafe zh** emv(zh** _Dest, zh* _Src)
	{
		*(uint*)_Dest = (uint)_Src;
		return _Dest;
	}

	/// <summary>
	/// Passes only the control word at offset 4 to bvg, and only when it is nonzero; the object
	/// word and the memory at _Ptr are left as they are, and enn, enq, eoe, eon, eux, euz, evb,
	/// evh, evk and evw do the same.
	/// </summary>
	internal static unsafe void emy(aap* i, zh* _Ptr)
	{
		uint num = *(uint*)((byte*)_Ptr + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	/// <summary>
	/// Copies one word from n to _Ptr when _Ptr is non-null; ena, esb, esw and etj repeat this for
	/// other node-pointer types.
	/// </summary>
	internal static unsafe void emz(abw* i, abf** _Ptr, abf** n)
	{
		if (_Ptr != null)
		{
			*(uint*)_Ptr = *(uint*)n;
		}
	}

	internal static unsafe void ena(aby* i, aav** _Ptr, aav** n)
	{
		if (_Ptr != null)
		{
			*(uint*)_Ptr = *(uint*)n;
		}
	}

	internal static unsafe void enf(aaz* i, aah* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
		*(uint*)((byte*)i + 4) = (uint)_Other_rep;
		*(uint*)i = (uint)_Other_ptr;
	}

	internal static unsafe ax* eng(yr* i)
	{
		return *(ax**)i;
	}

	internal static unsafe ms* enh(ms* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void enn(abt* _Al, zh* _Ptr)
	{
		uint num = *(uint*)((byte*)_Ptr + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	internal static unsafe mo* eno(mo* i, ms* _Right)
	{
		return i;
	}

	internal static unsafe void enp(lj* i, ax* _Ptr, ax* n)
	{
		enu((ng*)i, _Ptr, n);
	}

	internal static unsafe void enq(abt* i, zh* _Ptr)
	{
		uint num = *(uint*)((byte*)_Ptr + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	/// <summary>
	/// Tears down an 8-byte pair in place, then frees it only when bit 0 of A_0 is set; with A_0 =
	/// 0 the memory stays allocated and the same pointer is still returned.
	/// </summary>
	internal static unsafe void* enr(zh* i, uint A_0)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
		if ((A_0 & 1) != 0)
		{
			delete(i, 8u);
		}
		return (void*)i;
	}

	internal static unsafe ax* ens(ax* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ent(ng* _Al, ax* _Ptr, ax* i)
	{
		enu(_Al, _Ptr, i);
	}

	/// <summary>
	/// Empties the three-word sequence through epd, then frees the 12-byte header itself if bit 0
	/// of A_0 is set.
	/// </summary>
	internal static unsafe void* eny(adf* i, uint A_0)
	{
		epd(i);
		if ((A_0 & 1) != 0)
		{
			delete(i, 12u);
		}
		return (void*)i;
	}

	/// <summary>
	/// Passes the 16-byte element to enx, then frees it with size 16 if bit 0 of A_0 is set.
	/// </summary>
	internal static unsafe void* eoc(value* i, uint A_0)
	{
		enx(i);
		if ((A_0 & 1) != 0)
		{
			delete(i, 16u);
		}
		return (void*)i;
	}

	internal static unsafe License* eod(acu* i)
	{
		return *(License**)i;
	}

	internal static unsafe void eoe(acu* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	/// <summary>
	/// Zeroes both words of i before handing it to erq, so i starts out empty before it takes its
	/// contents from _Other.
	/// </summary>
	[SpecialName]
	internal static unsafe acu* eof(acu* i, acu* _Other)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		erq((adk*)i, (adk*)_Other);
		return i;
	}

	/// <summary>
	/// Compares only the first word, so two iterators are unequal exactly when they point at
	/// different addresses; eos is the equality form and evl repeats this test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool eog(acw* i, acw* _Right)
	{
		int num = (*(uint*)i == *(uint*)_Right) ? 0 : 1;
		return num != 0;
	}

	internal static unsafe adi* eoh(acx* i, adi* n)
	{
		*(uint*)n = *(uint*)i;
		return n;
	}

	/// <summary>
	/// Element count of a sequence of 16-byte elements: (end - begin) &gt;&gt; 4, e.g. begin 0x1000
	/// and end 0x1030 give 0x30 &gt;&gt; 4 = 3.
	/// </summary>
	internal static unsafe uint eok(adf* i)
	{
		return (uint)(*(uint*)((byte*)i + 4) - *(uint*)i >> 4);
	}

	internal static unsafe void eol(adf* i)
	{
		epd(i);
	}

	internal static unsafe void eon(adk* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	internal static unsafe License* eoo(adk* i)
	{
		return *(License**)i;
	}

	internal static unsafe adk* eop(adk* i)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		return i;
	}

	internal static unsafe adl* eoq(ada* i)
	{
		return *(adl**)i;
	}

	/// <summary>
	/// Stores only the node pointer; _Plist is not read.
	/// </summary>
	internal static unsafe adi* eor(adi* i, adl* _Pnode, adm* _Plist)
	{
		*(uint*)i = (uint)_Pnode;
		return i;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool eos(acw* i, acw* _Right)
	{
		int num = (*(uint*)i == *(uint*)_Right) ? 1 : 0;
		return num != 0;
	}

	internal static unsafe adn* eot(adn* i, adn* n, _Nil A_0)
	{
		return n;
	}

	internal static unsafe adl** eou(ado* i)
	{
		return (adl**)i;
	}

	internal static unsafe adm* eov(ado* i)
	{
		return (adm*)i;
	}

	internal static unsafe adn* eow(ado* i)
	{
		return (adn*)i;
	}

	/// <summary>
	/// Releases the node whose address is the first word of i, as one 56-byte block.
	/// </summary>
	internal static unsafe void eox(ado* i)
	{
		bul(*(void**)i, 1u, 56u);
	}

	internal static unsafe adp* eoz(adp* i, adp* n, _Nil A_0)
	{
		return n;
	}

	/// <summary>
	/// Offset 4 is the end pointer of a begin/end/capacity triple; epb and iwd return begin at
	/// offset 0 and epw returns capacity at offset 8.
	/// </summary>
	internal static unsafe value** epa(adr* i)
	{
		return (value**)((byte*)i + 4);
	}

	internal static unsafe value** iwc(adr* i)
	{
		return (value**)((byte*)i + 4);
	}

	internal static unsafe value** epb(adr* i)
	{
		return (value**)i;
	}

	internal static unsafe value** iwd(adr* i)
	{
		return (value**)i;
	}

	internal static unsafe adp* epc(adr* i)
	{
		return (adp*)i;
	}

	/// <summary>
	/// Empties the sequence: every 16-byte element from begin up to end goes to enx, then the whole
	/// block is returned to bul with its capacity count, and all three words are set to zero.
	/// </summary>
	internal static unsafe void epd(adf* i)
	{
		uint num = *(uint*)i;
		// A zero begin word means nothing was ever allocated, so neither the element loop nor bul
		// runs and the three words stay as they are.
		if (num != 0)
		{
			value* ptr = (value*)(*(uint*)((byte*)i + 4));
			value* ptr2 = (value*)num;
			while (ptr2 != ptr)
			{
				enx(ptr2);
				ptr2 = (value*)((byte*)ptr2 + 16);
			}
			num = *(uint*)i;
			// The count is taken from capacity, not end, because bul must get back the whole
			// allocation: begin 0x1000 and capacity 0x1040 give (0x40 >> 4) = 4 elements of 16
			// bytes.
			bul((void*)num, (uint)(*(uint*)((byte*)i + 8) - num >> 4), 16u);
			*(uint*)i = 0;
			*(uint*)((byte*)i + 4) = 0;
			*(uint*)((byte*)i + 8) = 0;
		}
	}

	/// <summary>
	/// Writes the end pointer into n as an iterator; epg writes begin instead.
	/// </summary>
	internal static unsafe acv* epf(adf* i, acv* n)
	{
		*(uint*)n = *(uint*)((byte*)i + 4);
		return n;
	}

	internal static unsafe acv* epg(adf* i, acv* n)
	{
		*(uint*)n = *(uint*)i;
		return n;
	}

	internal static unsafe adt* eph(ads* i)
	{
		return (adt*)i;
	}

	internal static unsafe adt* iwf(ads* i)
	{
		return (adt*)i;
	}

	internal static unsafe adm* epi(adt* i)
	{
		return (adm*)i;
	}

	internal static unsafe adn* epj(adt* i)
	{
		return (adn*)i;
	}

	internal static unsafe acw* epk(acw* i, adl* _Pnode, adm* _Plist)
	{
		*(uint*)i = (uint)_Pnode;
		return i;
	}

	/// <summary>
	/// A node's payload starts 16 bytes in, after the three link words and the bytes at 12 and 13;
	/// epo gives the same address.
	/// </summary>
	internal static unsafe adh* epl(adl* _Pnode)
	{
		return (adh*)((byte*)_Pnode + 16);
	}

	internal static unsafe adv* epm(adv* i, adv* _Al)
	{
		return i;
	}

	internal static unsafe void epn(ado* i, adl* _Pnode)
	{
		bul(_Pnode, 1u, 56u);
	}

	internal static unsafe adh* epo(adl* _Pnode)
	{
		return (adh*)((byte*)_Pnode + 16);
	}

	internal static unsafe adp* epr(adw* i)
	{
		return (adp*)i;
	}

	internal static unsafe acv* eps(acv* i, value* _Parg, _Container_base0* _Pvector)
	{
		*(uint*)i = (uint)_Parg;
		return i;
	}

	internal static unsafe ady* ept(ady* i, ady* _Al)
	{
		return i;
	}

	/// <summary>
	/// Releases _Count elements of 16 bytes, the same size epv and eqo use when allocating them.
	/// </summary>
	internal static unsafe void epu(adp* i, value* _Ptr, uint _Count)
	{
		bul(_Ptr, _Count, 16u);
	}

	internal static unsafe value* epv(adp* i, uint _Count)
	{
		return (value*)buk(_Count, 16u, true);
	}

	internal static unsafe value** epw(adr* i)
	{
		return (value**)((byte*)i + 8);
	}

	internal static unsafe adz* epx(adr* i)
	{
		return (adz*)i;
	}

	internal static unsafe adz* iwj(adr* i)
	{
		return (adz*)i;
	}

	internal static unsafe adp* iwe(adr* i)
	{
		return (adp*)i;
	}

	internal static unsafe void epy(adr* i)
	{
	}

	/// <summary>
	/// Passes each 16-byte element in [_First, _Last) to enx in order; equal bounds do nothing, and
	/// ery and est run the same loop.
	/// </summary>
	internal static unsafe void eqa(adf* i, value* _First, value* _Last)
	{
		value* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				enx(ptr);
				ptr = (value*)((byte*)ptr + 16);
			}
			while (ptr != _Last);
		}
	}

	/// <summary>
	/// A fixed largest element count: 268435455 elements of 16 bytes are 4,294,967,280 bytes, which
	/// still fits in a 32-bit uint; eqn, erg and ern return the same value.
	/// </summary>
	internal static unsafe uint eqb(adf* i)
	{
		return 268435455u;
	}

	internal static unsafe ada* eqc(ada* i, adl* _Pnode, adm* _Plist)
	{
		*(uint*)i = (uint)_Pnode;
		return i;
	}

	internal static unsafe void eqe(adn* i, adl* _Ptr, uint _Count)
	{
		bul(_Ptr, _Count, 56u);
	}

	[SpecialName]
	internal static unsafe adv* eqf(adv* i, adv* A_0)
	{
		return i;
	}

	internal static unsafe adn* iwb(ado* i)
	{
		return (adn*)i;
	}

	/// <summary>
	/// Sets the first word to what eqw returns for this object.
	/// </summary>
	internal static unsafe void eqg(ado* i)
	{
		*(uint*)i = (uint)eqw(i);
	}

	/// <summary>
	/// The three node links sit at offsets 8, 4 and 0; eqr, eqs and eqt return the same addresses.
	/// </summary>
	internal static unsafe adl** eqh(adl* _Pnode)
	{
		return (adl**)((byte*)_Pnode + 8);
	}

	internal static unsafe adl** eqi(adl* _Pnode)
	{
		return (adl**)((byte*)_Pnode + 4);
	}

	internal static unsafe adl** eqj(adl* _Pnode)
	{
		return (adl**)_Pnode;
	}

	internal static unsafe adl** eqk(acx* i)
	{
		return *(adl***)i;
	}

	internal static unsafe adz* eqm(adw* i)
	{
		return (adz*)i;
	}

	internal static unsafe adz* iwk(adw* i)
	{
		return (adz*)i;
	}

	internal static unsafe adp* iwi(adw* i)
	{
		return (adp*)i;
	}

	internal static unsafe uint eqn(adp* i, _Nil A_0)
	{
		return 268435455u;
	}

	internal static unsafe value* eqo(ady* i, uint _Count)
	{
		return (value*)buk(_Count, 16u, true);
	}

	internal static unsafe void eqp(ady* i, value* _Ptr, uint _Count)
	{
		bul(_Ptr, _Count, 16u);
	}

	[SpecialName]
	internal static unsafe ady* eqq(ady* i, ady* A_0)
	{
		return i;
	}

	internal static unsafe adn* iwh(adt* i)
	{
		return (adn*)i;
	}

	internal static unsafe acw* eqd(acw* i)
	{
		erh((ada*)i);
		return i;
	}

	internal static unsafe adl** eqr(adl* _Pnode)
	{
		return (adl**)((byte*)_Pnode + 8);
	}

	internal static unsafe adl** eqs(adl* _Pnode)
	{
		return (adl**)((byte*)_Pnode + 4);
	}

	internal static unsafe adl** eqt(adl* _Pnode)
	{
		return (adl**)_Pnode;
	}

	internal static unsafe void equ(adv* i, adl* _Ptr, uint _Count)
	{
		bul(_Ptr, _Count, 56u);
	}

	internal static unsafe uint* eqv(ado* i)
	{
		return (uint*)((byte*)i + 4);
	}

	internal static unsafe adl** ivz(ado* i)
	{
		return (adl**)i;
	}

	/// <summary>
	/// Offsets 13 and 12 are single bytes in the node, between the links and the payload; erk and
	/// erl return the same addresses.
	/// </summary>
	internal static unsafe sbyte* eqz(adl* _Pnode)
	{
		return (sbyte*)_Pnode + 13;
	}

	internal static unsafe sbyte* era(adl* _Pnode)
	{
		return (sbyte*)_Pnode + 12;
	}

	/// <summary>
	/// Follows the node pointer stored in i and returns the address of that node's link at offset
	/// 4; erd does the same for offset 8.
	/// </summary>
	internal static unsafe adl** erc(acx* i)
	{
		return (adl**)(*(byte**)i + 4);
	}

	internal static unsafe adl** erd(acx* i)
	{
		return (adl**)(*(byte**)i + 8);
	}

	internal static unsafe uint erg(ady* _Al)
	{
		return 268435455u;
	}

	internal static unsafe sbyte* erk(adl* _Pnode)
	{
		return (sbyte*)_Pnode + 13;
	}

	internal static unsafe sbyte* erl(adl* _Pnode)
	{
		return (sbyte*)_Pnode + 12;
	}

	/// <summary>
	/// Allocates _Count nodes of 56 bytes each; ero does the same, and eqe, equ, epn and etz
	/// release them with the same size.
	/// </summary>
	internal static unsafe adl* erm(adn* i, uint _Count)
	{
		return (adl*)buk(_Count, 56u, true);
	}

	internal static unsafe adm* iwa(ado* i)
	{
		return (adm*)i;
	}

	internal static unsafe uint ern(ady* i)
	{
		return 268435455u;
	}

	internal static unsafe adm* iwg(adt* i)
	{
		return (adm*)i;
	}

	internal static unsafe adl* ero(adv* i, uint _Count)
	{
		return (adl*)buk(_Count, 56u, true);
	}

	/// <summary>
	/// Sets begin, end and capacity to zero, which is the state epd also leaves behind, so an empty
	/// sequence needs no release; _Al is not read.
	/// </summary>
	internal static unsafe adr* ers(adr* i, adp* _Al)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		*(uint*)((byte*)i + 8) = 0;
		return i;
	}

	/// <summary>
	/// Forwards the iterator pair and destination to esp, passing the sequence itself in the
	/// allocator position.
	/// </summary>
	internal static unsafe value* ert(adf* i, acv _First, acv _Last, value* _Ptr)
	{
		return esp(_First, _Last, _Ptr, (adp*)i);
	}

	internal static unsafe adn* eru(adn* i, adv* _Right)
	{
		return i;
	}

	internal static unsafe adp* erv(adp* i, ady* _Right)
	{
		return i;
	}

	internal static unsafe adl** erw(adl** _Val)
	{
		return _Val;
	}

	internal static unsafe void erx(adn* i, adl** _Ptr)
	{
	}

	internal static unsafe void ery(value* _First, value* _Last, adp* _Al)
	{
		value* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				enx(ptr);
				ptr = (value*)((byte*)ptr + 16);
			}
			while (ptr != _Last);
		}
	}

	internal static unsafe adh* erz(adh* _Val)
	{
		return _Val;
	}

	internal static unsafe void esb(adn* i, adl** _Ptr, adl** n)
	{
		if (_Ptr != null)
		{
			*(uint*)_Ptr = *(uint*)n;
		}
	}

	internal static unsafe aat* ese(acx* i, aat* n)
	{
		return n;
	}

	internal static unsafe uint esf(acx* i)
	{
		return *(uint*)((byte*)i + 4);
	}

	internal static unsafe adz* esg(adz* i)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		*(uint*)((byte*)i + 8) = 0;
		return i;
	}

	internal static unsafe void esh(adk* i, License* _Other_ptr, std._Ref_count_base* _Other_rep)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
		*(uint*)((byte*)i + 4) = (uint)_Other_rep;
		*(uint*)i = (uint)_Other_ptr;
	}

	internal static unsafe uint* iwl(ado* i)
	{
		return (uint*)((byte*)i + 4);
	}

	internal static unsafe aat* esi(ado* i)
	{
		return (aat*)i;
	}

	internal static unsafe aat* esj(ads* i)
	{
		return (aat*)i;
	}

	internal static unsafe adn* esk(adn* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Zeroes both words first, then sets the first word from eqw, so eqw sees a zeroed object when
	/// it is called.
	/// </summary>
	internal static unsafe ado* esl(ado* i, aat* _Parg, adn* _Al)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		*(uint*)i = (uint)eqw(i);
		return i;
	}

	internal static unsafe adp* esn(adp* _Arg)
	{
		return _Arg;
	}

	internal static unsafe adw* eso(adw* i, _One_then_variadic_args_t __unnamed000, adp* _Val1)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		*(uint*)((byte*)i + 8) = 0;
		return i;
	}

	internal static unsafe adv* esq(adv* _Arg)
	{
		return _Arg;
	}

	internal static unsafe ady* esr(ady* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void ess(adv* _Al, adl** _Ptr)
	{
	}

	internal static unsafe void est(value* _First, value* _Last, adp* _Al, cr __unnamed003)
	{
		if (_First != _Last)
		{
			do
			{
				enx(_First);
				_First = (value*)((byte*)_First + 16);
			}
			while (_First != _Last);
		}
	}

	internal static unsafe adl** esv(adl** _Arg)
	{
		return _Arg;
	}

	internal static unsafe void esw(adv* _Al, adl** _Ptr, adl** i)
	{
		if (_Ptr != null)
		{
			*(uint*)_Ptr = *(uint*)i;
		}
	}

	internal static unsafe adm* esx(adm* i)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		return i;
	}

	internal static unsafe adp* esy(adp* i, adp* _Right)
	{
		return i;
	}

	internal static unsafe ads* esz(ads* i, _One_then_variadic_args_t __unnamed000, aat* _Val1, _One_then_variadic_args_t* n, adn* p)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		return i;
	}

	internal static unsafe value* etc(value* _Src)
	{
		return _Src;
	}

	internal static unsafe value** ete(value** _Dest, value* _Src)
	{
		*(uint*)_Dest = (uint)_Src;
		return _Dest;
	}

	internal static unsafe void etf(adv* i, adl** _Ptr)
	{
	}

	internal static unsafe value* etg(value* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void eth(adp* i, value* _Ptr)
	{
		enx(_Ptr);
	}

	internal static unsafe void etj(adv* i, adl** _Ptr, adl** n)
	{
		if (_Ptr != null)
		{
			*(uint*)_Ptr = *(uint*)n;
		}
	}

	internal static unsafe adp* etk(adp* _Arg)
	{
		return _Arg;
	}

	internal static unsafe value* etn(acv* i)
	{
		return *(value**)i;
	}

	internal static unsafe _One_then_variadic_args_t* eto(_One_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	internal static unsafe adt* etp(adt* i, _One_then_variadic_args_t __unnamed000, adn* _Val1)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		return i;
	}

	internal static unsafe adl* etq(acx* i, adh* _Val, acx._Copy_tag __unnamed001, cr __unnamed002)
	{
		return etv((ado*)i, _Val);
	}

	internal static unsafe void ett(ady* _Al, value* _Ptr)
	{
		enx(_Ptr);
	}

	internal static unsafe adn* etu(adn* i, adn* _Right)
	{
		return i;
	}

	/// <summary>
	/// Builds a value at _Ptr from n through eob when _Ptr is non-null; if eob throws, flag stays
	/// false and the finally block passes the pointer to delete while the exception continues.
	/// </summary>
	internal static unsafe void etw(adp* i, value* _Ptr, value* n)
	{
		value* ptr = _Ptr;
		bool flag = false;
		try
		{
			// A null target counts as done, so the finally block skips delete.
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				eob(_Ptr, n);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(ptr, _Ptr);
			}
		}
	}

	internal static unsafe void etx(ady* i, value* _Ptr)
	{
		enx(_Ptr);
	}

	internal static unsafe adn* ety(adn* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void etz(ado* i, adl* _Pnode)
	{
		bul(_Pnode, 1u, 56u);
	}

	internal static unsafe adh* eub(adh* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same guarded pattern as etw, but for adh payloads built through eui; euf and euh repeat it,
	/// and eue and eug repeat the eob form.
	/// </summary>
	internal static unsafe void euc(adn* i, adh* _Ptr, adh* n)
	{
		adh* value = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				eui(_Ptr, n);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(value, _Ptr);
			}
		}
	}

	internal static unsafe value* eud(value* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void eue(ady* _Al, value* _Ptr, value* i)
	{
		value* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				eob(_Ptr, i);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(ptr, _Ptr);
			}
		}
	}

	internal static unsafe void euf(adv* _Al, adh* _Ptr, adh* i)
	{
		adh* value = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				eui(_Ptr, i);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(value, _Ptr);
			}
		}
	}

	internal static unsafe void eug(ady* i, value* _Ptr, value* n)
	{
		value* ptr = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				eob(_Ptr, n);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(ptr, _Ptr);
			}
		}
	}

	internal static unsafe void euh(adv* i, adh* _Ptr, adh* n)
	{
		adh* value = _Ptr;
		bool flag = false;
		try
		{
			if (_Ptr == null)
			{
				flag = true;
			}
			else
			{
				eui(_Ptr, n);
				flag = true;
			}
		}
		finally
		{
			if (!flag)
			{
				delete(value, _Ptr);
			}
		}
	}

	internal static unsafe BmsShelf* euw(afd* i)
	{
		return *(BmsShelf**)i;
	}

	internal static unsafe void eux(afd* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	internal static unsafe BmsBookshelf* euy(afb* i)
	{
		return *(BmsBookshelf**)i;
	}

	internal static unsafe void euz(afb* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	internal static unsafe afk* eva(afj* i)
	{
		return *(afk**)i;
	}

	internal static unsafe void evb(afj* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	/// <summary>
	/// Move: copies both words from _Right into i and zeroes _Right, so the two words are held by i
	/// alone.
	/// </summary>
	internal static unsafe afj* evd(afj* i, afj* _Right)
	{
		*(uint*)i = *(uint*)_Right;
		*(uint*)((byte*)i + 4) = *(uint*)((byte*)_Right + 4);
		*(uint*)_Right = 0;
		*(uint*)((byte*)_Right + 4) = 0;
		return i;
	}

	/// <summary>
	/// The overload with A_0 builds an empty pair; A_0 is not read.
	/// </summary>
	internal static unsafe afj* evd(afj* i, void* A_0)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		return i;
	}

	/// <summary>
	/// Appends by moving the two-word pair at _Val into the slot at end, growing through eyb when
	/// end equals capacity, then advancing end by 8 bytes.
	/// </summary>
	internal static unsafe void eve(afk* i, afi* _Val)
	{
		uint num = *(uint*)((byte*)i + 4);
		// Checks whether _Val points inside the sequence's own storage, since growing may move
		// that storage and leave _Val pointing at freed memory.
		int num2 = ((uint)_Val < num && *(uint*)i <= (uint)_Val) ? 1 : 0;
		if (num2 != 0)
		{
			// Keeps an index instead of the address: begin 0x2000 and _Val 0x2010 give index 2,
			// and if eyb moves begin to 0x3000 the source becomes 0x3000 + 2 * 8 = 0x3010.
			int num3 = (int)((uint)_Val - *(uint*)i >> 3);
			if (num == *(uint*)((byte*)i + 8))
			{
				eyb(i, 1u);
			}
			afi* ptr = (afi*)(num3 * 8 + *(uint*)i);
			afi* ptr2 = *(afi**)((byte*)i + 4);
			// A null end slot means no storage to write into, so only the end pointer moves
			// forward.
			if (ptr2 != null)
			{
				*(uint*)ptr2 = *(uint*)ptr;
				*(uint*)((byte*)ptr2 + 4) = *(uint*)((byte*)ptr + 4);
				*(uint*)ptr = 0;
				*(uint*)((byte*)ptr + 4) = 0;
			}
			*(uint*)((byte*)i + 4) = *(uint*)((byte*)i + 4) + 8;
		}
		else
		{
			// Outside case: _Val cannot move when storage grows, so it is read in place after eyb.
			if (num == *(uint*)((byte*)i + 8))
			{
				eyb(i, 1u);
			}
			afi* ptr3 = (afi*)(*(uint*)((byte*)i + 4));
			if (ptr3 != null)
			{
				*(uint*)ptr3 = *(uint*)_Val;
				*(uint*)((byte*)ptr3 + 4) = *(uint*)((byte*)_Val + 4);
				*(uint*)_Val = 0;
				*(uint*)((byte*)_Val + 4) = 0;
			}
			*(uint*)((byte*)i + 4) = *(uint*)((byte*)i + 4) + 8;
		}
	}

	/// <summary>
	/// Sets all three words to zero, giving an empty sequence.
	/// </summary>
	internal static unsafe afk* evf(afk* i)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		*(uint*)((byte*)i + 8) = 0;
		return i;
	}

	internal static unsafe PresetSmartBookShelf* evg(afi* i)
	{
		return *(PresetSmartBookShelf**)i;
	}

	internal static unsafe void evh(afi* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	/// <summary>
	/// Move: copies both words of _Right into i and zeroes _Right; iwn does the same for fb.
	/// </summary>
	internal static unsafe afi* iwm(afi* i, afi* _Right)
	{
		*(uint*)i = *(uint*)_Right;
		*(uint*)((byte*)i + 4) = *(uint*)((byte*)_Right + 4);
		*(uint*)_Right = 0;
		*(uint*)((byte*)_Right + 4) = 0;
		return i;
	}

	/// <summary>
	/// Zeroes i before fbb takes contents from _Other; evy does the same through fbh.
	/// </summary>
	[SpecialName]
	internal static unsafe afi* evi(afi* i, afi* _Other)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		fbb((afr*)i, (afr*)_Other);
		return i;
	}

	internal static unsafe SmartSearchCondition* evj(aff* i)
	{
		return *(SmartSearchCondition**)i;
	}

	internal static unsafe void evk(aff* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool evl(afl* i, afl* _Right)
	{
		int num = (*(uint*)i == *(uint*)_Right) ? 0 : 1;
		return num != 0;
	}

	/// <summary>
	/// Moves the iterator forward by one 4-byte element.
	/// </summary>
	internal static unsafe afl* evm(afl* i)
	{
		*(uint*)i += 4u;
		return i;
	}

	internal static unsafe SMART_SEARCH_CONDITION* evn(afl* i)
	{
		return *(SMART_SEARCH_CONDITION**)i;
	}

	internal static unsafe fa* evo(ez* i)
	{
		return *(fa**)i;
	}

	internal static unsafe fa* evp(ez* i)
	{
		return *(fa**)i;
	}

	/// <summary>
	/// Element count of a sequence of 4-byte elements: (end - begin) &gt;&gt; 2, e.g. a span of
	/// 0x10 bytes holds 4 elements.
	/// </summary>
	internal static unsafe uint evq(fa* i)
	{
		return (uint)(*(uint*)((byte*)i + 4) - *(uint*)i >> 2);
	}

	/// <summary>
	/// Writes the end pointer into n; evs writes begin instead.
	/// </summary>
	internal static unsafe afm* evr(fa* i, afm* n)
	{
		*(uint*)n = *(uint*)((byte*)i + 4);
		return n;
	}

	internal static unsafe afm* evs(fa* i, afm* n)
	{
		*(uint*)n = *(uint*)i;
		return n;
	}

	internal static unsafe SmartSearchConditionDetail* evu(fb* i)
	{
		return *(SmartSearchConditionDetail**)i;
	}

	internal static unsafe SmartSearchConditionDetail* evv(fb* i)
	{
		return *(SmartSearchConditionDetail**)i;
	}

	internal static unsafe void evw(fb* i)
	{
		uint num = *(uint*)((byte*)i + 4);
		if (num != 0)
		{
			bvg(num);
		}
	}

	internal static unsafe fb* iwn(fb* i, fb* _Right)
	{
		*(uint*)i = *(uint*)_Right;
		*(uint*)((byte*)i + 4) = *(uint*)((byte*)_Right + 4);
		*(uint*)_Right = 0;
		*(uint*)((byte*)_Right + 4) = 0;
		return i;
	}

	[SpecialName]
	internal static unsafe fb* evy(fb* i, fb* _Other)
	{
		*(uint*)i = 0;
		*(uint*)((byte*)i + 4) = 0;
		fbh((jw*)i, (jw*)_Other);
		return i;
	}
}
