internal partial class Module1
{
    /// <summary>
    /// Appends the 8-byte element at _Val to the end of the buffer at i and moves it there. The
    /// buffer has three 32-bit words: begin at 0, end at 4, limit at 8. Both words of the element
    /// are copied to the end slot, and then the source words are zeroed. There are two paths
    /// because _Val may point into this same buffer.
    /// </summary>
    internal static unsafe void caa(std.fp* i, std.bi* _Val)
    {
        std.bi* source;
        std.bi* endSlot;
        std.bi* target;
        // Snapshot of the end word, taken before any call. It is compared with the limit word
        // below and serves as the upper bound of the range test.
        uint last = (uint)(*(int*)((nint)i + 4));
        int inside;
        // _Val counts as inside only when begin <= _Val < end, compared as unsigned addresses. The
        // end address itself is outside because it is one past the last element.
        if (!((nuint)((nint)_Val) >= last))
        {
            // Example: with begin 0x1000 and end 0x1018, _Val 0x1008 gives inside 1. _Val 0x1018
            // or 0x0FF8 gives 0.
            inside = !((uint)(*(int*)((nint)i)) > (nuint)((nint)_Val)) ? 1 : 0;
        }
        else
        {
            // Any address at or past end takes the outside path, even when it is within the limit.
            inside = 0;
        }
        // The inside path must not keep a raw pointer to _Val across the cis call, so it goes
        // through an index instead.
        if (((byte)inside) != 0)
        {
            // The position is kept as an element index, not a pointer, because cis below may
            // rewrite the begin word. With begin 0x1000 and _Val 0x1010 the index is (0x10 >> 3) =
            // 2.
            nint index = ((nint)_Val - *(int*)((nint)i)) >> 3;
            // When the end word equals the limit word at offset 8 there is no free slot, so cis is
            // called with 1 before anything is written at end.
            if (((int)last) == *(int*)((nint)i + 8))
            {
                // Called only on the full case. When there is room, begin, end and limit are used
                // as they are.
                cis(i, (uint)(1));
            }
            // The source address is rebuilt from the begin word read after cis, so it names the
            // same element even if begin changed. Index 2 with a new begin of 0x2000 gives 0x2010.
            source = (std.bi*)((index * 8) + *(int*)((nint)i));
            // The end slot is also read after cis, for the same reason.
            target = (std.bi*)(*(int*)((nint)i + 4));
            // The copy is skipped for a null end slot, but end still advances by one 8-byte
            // element below.
            if (target != null)
            {
                *(int*)target = *(int*)source;
                *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
                *(int*)source = 0;
                *(int*)((nint)source + 4) = 0;
            }
            *(int*)((nint)i + 4) = *(int*)((nint)i + 4) + 8;
        }
        else
        {
            // _Val lies outside the buffer, so no index is taken and its words are read directly
            // after the possible cis call.
            if (((int)last) == *(int*)((nint)i + 8))
            {
                cis(i, (uint)(1));
            }
            // Fresh read of the end word, taken after cis may have run.
            endSlot = (std.bi*)(*(int*)((nint)i + 4));
            // Moves _Val's two words into the end slot and zeroes _Val. End then grows by 8, as in
            // the other branch.
            if (endSlot != null)
            {
                *(int*)endSlot = *(int*)_Val;
                *(int*)((nint)endSlot + 4) = *(int*)((nint)_Val + 4);
                *(int*)_Val = 0;
                *(int*)((nint)_Val + 4) = 0;
            }
            *(int*)((nint)i + 4) = *(int*)((nint)i + 4) + 8;
        }
    }

    /// <summary>
    /// Zeroes begin, end and limit. The buffer is then empty, since end minus begin is 0, and its
    /// first append finds end equal to limit and calls cis.
    /// </summary>
    internal static unsafe std.fp* cab(std.fp* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        // Returns the same pointer so the call can be used as an expression.
        return i;
    }

    /// <summary>
    /// Reads only the first word of the two-word holder and returns it as a Thumbnail pointer. A
    /// zeroed holder gives null.
    /// </summary>
    internal static unsafe common_information.Thumbnail* cac(std.bi* i)
    {
        common_information.Thumbnail* return_value;
        // The second word, which cad hands to bvg, is not touched here.
        return_value = (common_information.Thumbnail*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Passes the holder's second word to bvg only when it is non-zero. A holder emptied by irg,
    /// whose words are both 0, makes no call.
    /// </summary>
    internal static unsafe void cad(std.bi* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        // Zero is the empty marker for this word throughout the file, so it is filtered out before
        // the call.
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// Moves _Right into i. Both words are copied, then _Right's words are zeroed, so a later cad
    /// on _Right skips bvg. Whatever i held before is overwritten with no call made for it.
    /// </summary>
    internal static unsafe std.bi* irg(std.bi* i, std.bi* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        // If i and _Right are the same holder, the zeroing runs last and leaves it empty.
        return i;
    }

    /// <summary>
    /// Returns the first word of the std.bh holder as a std.fq pointer. The second word is not
    /// read.
    /// </summary>
    internal static unsafe std.fq* caf(std.bh* i)
    {
        std.fq* return_value;
        return_value = (std.fq*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Same rule as cad: bvg receives the second word only when that word is non-zero.
    /// </summary>
    internal static unsafe void cag(std.bh* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// Transfers both words from _Right to i and clears _Right, so only one holder keeps the
    /// non-zero second word.
    /// </summary>
    internal static unsafe std.bh* irh(std.bh* i, std.bh* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Element count of the std.fq buffer, computed as (end - begin) &gt;&gt; 3 because each
    /// element is 8 bytes.
    /// </summary>
    internal static unsafe uint caj(std.fq* i)
    {
        uint return_value;
        // Example: begin 0x1000 and end 0x1028 give 40 bytes, so the count is 5. A buffer zeroed
        // by cal gives 0.
        return_value = (uint)(((nint)(*(int*)((nint)i + 4)) - *(int*)((nint)i)) >> 3);
        return return_value;
    }

    /// <summary>
    /// Same append-by-move as caa, applied to std.fq with std.bg elements, and with ciw as the call
    /// made when the buffer is full.
    /// </summary>
    internal static unsafe void cak(std.fq* i, std.bg* _Val)
    {
        std.bg* source;
        std.bg* endSlot;
        std.bg* target;
        uint last = (uint)(*(int*)((nint)i + 4));
        int inside;
        // Inside means begin <= _Val < end. Only then is _Val's address relative to a begin that
        // ciw may change.
        if (!((nuint)((nint)_Val) >= last))
        {
            inside = !((uint)(*(int*)((nint)i)) > (nuint)((nint)_Val)) ? 1 : 0;
        }
        else
        {
            inside = 0;
        }
        if (((byte)inside) != 0)
        {
            // Byte offset from begin divided by 8. For example, 0x18 bytes past begin is element
            // 3.
            nint index = ((nint)_Val - *(int*)((nint)i)) >> 3;
            // No free slot is left when end equals the limit word at offset 8, and in that case
            // ciw(i, 1) runs first.
            if (((int)last) == *(int*)((nint)i + 8))
            {
                ciw(i, (uint)(1));
            }
            // Recomputed from the begin word as it stands after ciw, not from the old _Val
            // address.
            source = (std.bg*)((index * 8) + *(int*)((nint)i));
            target = (std.bg*)(*(int*)((nint)i + 4));
            // A null end slot skips the copy, but the end word still moves forward by 8.
            if (target != null)
            {
                *(int*)target = *(int*)source;
                *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
                *(int*)source = 0;
                *(int*)((nint)source + 4) = 0;
            }
            *(int*)((nint)i + 4) = *(int*)((nint)i + 4) + 8;
        }
        else
        {
            // Outside path: the same full check, but _Val is then read as given.
            if (((int)last) == *(int*)((nint)i + 8))
            {
                ciw(i, (uint)(1));
            }
            // End slot read after the possible ciw call.
            endSlot = (std.bg*)(*(int*)((nint)i + 4));
            if (endSlot != null)
            {
                *(int*)endSlot = *(int*)_Val;
                *(int*)((nint)endSlot + 4) = *(int*)((nint)_Val + 4);
                *(int*)_Val = 0;
                *(int*)((nint)_Val + 4) = 0;
            }
            *(int*)((nint)i + 4) = *(int*)((nint)i + 4) + 8;
        }
    }

    /// <summary>
    /// Empties the std.fq buffer by zeroing begin, end and limit. caj then reports 0.
    /// </summary>
    internal static unsafe std.fq* cal(std.fq* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// First word of a std.bg holder viewed as a Publisher pointer. A zeroed holder returns null.
    /// </summary>
    internal static unsafe common_information.Publisher* cam(std.bg* i)
    {
        common_information.Publisher* return_value;
        return_value = (common_information.Publisher*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Calls bvg with the second word of the std.bg holder unless that word is 0.
    /// </summary>
    internal static unsafe void can(std.bg* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// Move for std.bg: i takes both words and _Right is cleared. This is the step cak performs
    /// inline on its elements.
    /// </summary>
    internal static unsafe std.bg* iri(std.bg* i, std.bg* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Two-argument form: i is zeroed first, then i and _Other, both viewed as std.ky, are passed
    /// to cxd. cxd therefore always starts from an empty i.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bg* cap(std.bg* i, std.bg* _Other)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        // std.ky shares this two-word layout: cge reads its first word as a Publisher pointer and
        // cgd passes its second word to bvg, just as cam and can do for std.bg.
        cxd((std.ky*)i, (std.ky*)_Other);
        return i;
    }

    /// <summary>
    /// One-argument form: only sets both words to 0, so can on the result makes no bvg call.
    /// </summary>
    internal static unsafe std.bg* cap(std.bg* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Returns the first word of the std.bd holder as a std.fr pointer. It matches car word for
    /// word.
    /// </summary>
    internal static unsafe std.fr* caq(std.bd* i)
    {
        std.fr* return_value;
        return_value = (std.fr*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Same read as caq: the first word as a std.fr pointer, with the second word left alone.
    /// </summary>
    internal static unsafe std.fr* car(std.bd* i)
    {
        std.fr* return_value;
        return_value = (std.fr*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// bvg is reached only with a non-zero second word of the std.bd holder.
    /// </summary>
    internal static unsafe void cas(std.bd* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// Move for std.bd: copy both words, then zero _Right's.
    /// </summary>
    internal static unsafe std.bd* irj(std.bd* i, std.bd* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Zeroes i, then passes i and _Other as std.kz to cxf. This mirrors cap with a different
    /// helper.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bd* cau(std.bd* i, std.bd* _Other)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        // The zeroing above runs before this call, so cxf never sees i's earlier words.
        cxf((std.kz*)i, (std.kz*)_Other);
        return i;
    }

    /// <summary>
    /// Leaves the std.bd holder with both words zero.
    /// </summary>
    internal static unsafe std.bd* cau(std.bd* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Element count of the std.fr buffer, computed as (end - begin) &gt;&gt; 3. An empty buffer
    /// from cbb gives 0.
    /// </summary>
    internal static unsafe uint caw(std.fr* i)
    {
        uint return_value;
        // Example: 16 bytes between begin and end give 2 elements.
        return_value = (uint)(((nint)(*(int*)((nint)i + 4)) - *(int*)((nint)i)) >> 3);
        return return_value;
    }

    /// <summary>
    /// Writes the end word into the iterator at n and returns n. Together with cay this gives the
    /// half-open range [begin, end).
    /// </summary>
    internal static unsafe std.bf* cax(std.fr* i, std.bf* n)
    {
        *(int*)n = *(int*)((nint)i + 4);
        std.bf* return_value;
        return_value = n;
        return return_value;
    }

    /// <summary>
    /// Writes the begin word into n. Stepping it forward by 8 bytes caw times reaches the value cax
    /// writes.
    /// </summary>
    internal static unsafe std.bf* cay(std.fr* i, std.bf* n)
    {
        *(int*)n = *(int*)i;
        std.bf* return_value;
        return_value = n;
        return return_value;
    }

    /// <summary>
    /// Append-by-move for std.fr with std.bc elements, following the same two paths as caa and
    /// calling cjd when the buffer is full.
    /// </summary>
    internal static unsafe void cba(std.fr* i, std.bc* _Val)
    {
        std.bc* source;
        std.bc* endSlot;
        std.bc* target;
        uint last = (uint)(*(int*)((nint)i + 4));
        int inside;
        // Unsigned test begin <= _Val < end. An element equal to end counts as outside.
        if (!((nuint)((nint)_Val) >= last))
        {
            inside = !((uint)(*(int*)((nint)i)) > (nuint)((nint)_Val)) ? 1 : 0;
        }
        else
        {
            inside = 0;
        }
        if (((byte)inside) != 0)
        {
            // The index survives cjd even if the begin word changes. For example, _Val at begin +
            // 8 gives index 1.
            nint index = ((nint)_Val - *(int*)((nint)i)) >> 3;
            // Full means the end word equals the limit word at offset 8.
            if (((int)last) == *(int*)((nint)i + 8))
            {
                cjd(i, (uint)(1));
            }
            // Source rebuilt from the current begin plus index * 8.
            source = (std.bc*)((index * 8) + *(int*)((nint)i));
            target = (std.bc*)(*(int*)((nint)i + 4));
            // A null slot skips the move, but end is still bumped by 8.
            if (target != null)
            {
                *(int*)target = *(int*)source;
                *(int*)((nint)target + 4) = *(int*)((nint)source + 4);
                *(int*)source = 0;
                *(int*)((nint)source + 4) = 0;
            }
            *(int*)((nint)i + 4) = *(int*)((nint)i + 4) + 8;
        }
        else
        {
            // For an outside _Val the full check happens first, then _Val is read directly.
            if (((int)last) == *(int*)((nint)i + 8))
            {
                cjd(i, (uint)(1));
            }
            // End slot re-read once cjd has had its chance to run.
            endSlot = (std.bc*)(*(int*)((nint)i + 4));
            if (endSlot != null)
            {
                *(int*)endSlot = *(int*)_Val;
                *(int*)((nint)endSlot + 4) = *(int*)((nint)_Val + 4);
                *(int*)_Val = 0;
                *(int*)((nint)_Val + 4) = 0;
            }
            *(int*)((nint)i + 4) = *(int*)((nint)i + 4) + 8;
        }
    }

    /// <summary>
    /// Zeroes all three words of the std.fr buffer, leaving begin, end and limit equal.
    /// </summary>
    internal static unsafe std.fr* cbb(std.fr* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// First word of a std.bc holder as an Author pointer.
    /// </summary>
    internal static unsafe common_information.Author* cbc(std.bc* i)
    {
        common_information.Author* return_value;
        return_value = (common_information.Author*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Second word of a std.bc holder goes to bvg only if it is non-zero.
    /// </summary>
    internal static unsafe void cbd(std.bc* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// Moves a std.bc holder: the destination takes both words and the source is zeroed.
    /// </summary>
    internal static unsafe std.bc* irl(std.bc* i, std.bc* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Zeroes i, then passes i and _Other as std.iy to cxl. cdx and cdw show std.iy with the same
    /// Author and bvg word roles as std.bc.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bc* cbe(std.bc* i, std.bc* _Other)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        cxl((std.iy*)i, (std.iy*)_Other);
        return i;
    }

    /// <summary>
    /// Returns the first word of the std.bb holder as a std.fs pointer.
    /// </summary>
    internal static unsafe std.fs* cbf(std.bb* i)
    {
        std.fs* return_value;
        return_value = (std.fs*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Calls bvg for the std.bb holder only with a non-zero second word.
    /// </summary>
    internal static unsafe void cbg(std.bb* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// Element count of the std.fs buffer: end minus begin, in units of 8 bytes.
    /// </summary>
    internal static unsafe uint cbi(std.fs* i)
    {
        uint return_value;
        // Example: begin 0x3000 and end 0x3008 give 1 element.
        return_value = (uint)(((nint)(*(int*)((nint)i + 4)) - *(int*)((nint)i)) >> 3);
        return return_value;
    }

    /// <summary>
    /// First word of a std.ba holder as a Genre pointer.
    /// </summary>
    internal static unsafe common_information.Genre* cbj(std.ba* i)
    {
        common_information.Genre* return_value;
        return_value = (common_information.Genre*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// bvg runs only when the std.ba holder's second word is not 0.
    /// </summary>
    internal static unsafe void cbk(std.ba* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// Move for std.ba holders: copy both words, then clear the source.
    /// </summary>
    internal static unsafe std.ba* irm(std.ba* i, std.ba* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Zeroes i, then passes i and _Other as std.ko to cxn. cfj and cfi read std.ko with the same
    /// word roles as cbj and cbk.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.ba* cbm(std.ba* i, std.ba* _Other)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        cxn((std.ko*)i, (std.ko*)_Other);
        return i;
    }

    /// <summary>
    /// Empty std.ba holder with both words zero.
    /// </summary>
    internal static unsafe std.ba* cbm(std.ba* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Returns the 32-bit word at byte offset 16 of std.ax, read as unsigned.
    /// </summary>
    internal static unsafe uint cbo(std.ax* i)
    {
        uint return_value;
        return_value = (uint)(*(int*)((nint)i + 16));
        return return_value;
    }

    /// <summary>
    /// Assignment from _Right into i. Nothing runs when both pointers are equal, so cjx is never
    /// applied to the object that ckb would then read from.
    /// </summary>
    internal static unsafe std.ax* cbr(std.ax* i, std.ax* _Right)
    {
        if (((nint)i) != ((nint)_Right))
        {
            // cjx(i, true, 0) runs on i before ckb, so ckb works on i only after that call.
            cjx(i, true, 0u);
            // Takes its input from _Right, which is guaranteed here to be a different object from
            // i.
            ckb(i, _Right);
        }
        // Returns i whether or not the body ran, so self-assignment still yields the same pointer.
        std.ax* return_value;
        return_value = i;
        return return_value;
    }

    /// <summary>
    /// Takes no action. i is neither read nor written.
    /// </summary>
    internal static unsafe void cbt(std.hn* i)
    {
    }

    /// <summary>
    /// Empty body: calling it has no effect.
    /// </summary>
    internal static unsafe void cbu(std.ho* i)
    {
    }

    /// <summary>
    /// Empty body.
    /// </summary>
    internal static unsafe void cbv(std.hr* i)
    {
    }

    /// <summary>
    /// Empty body: std.hs is left unchanged.
    /// </summary>
    internal static unsafe void cbw(std.hs* i)
    {
    }

    /// <summary>
    /// No effect on std.hv.
    /// </summary>
    internal static unsafe void cbx(std.hv* i)
    {
    }

    /// <summary>
    /// No effect on std.hw.
    /// </summary>
    internal static unsafe void cby(std.hw* i)
    {
    }

    /// <summary>
    /// Passes the second word of std.ib to bvg when that word is non-zero.
    /// </summary>
    internal static unsafe void cbz(std.ib* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ib as a PageProgram pointer.
    /// </summary>
    internal static unsafe common_information.PageProgram* cca(std.ib* i)
    {
        common_information.PageProgram* return_value;
        return_value = (common_information.PageProgram*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Clears both words of std.ib, so cbz on the result skips bvg.
    /// </summary>
    internal static unsafe std.ib* ccb(std.ib* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Returns the address of the limit word at offset 8, not its value. A write through the result
    /// changes the std.ic buffer itself.
    /// </summary>
    internal static unsafe std.cd** ccc(std.ic* i)
    {
        std.cd** return_value;
        return_value = (std.cd**)((nint)i + 8);
        return return_value;
    }

    /// <summary>
    /// Address of the end word at offset 4.
    /// </summary>
    internal static unsafe std.cd** ccd(std.ic* i)
    {
        std.cd** return_value;
        return_value = (std.cd**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the begin word at offset 0. This is the same address as i.
    /// </summary>
    internal static unsafe std.cd** cce(std.ic* i)
    {
        std.cd** return_value;
        return_value = (std.cd**)i;
        return return_value;
    }

    /// <summary>
    /// Same address as i, retyped as std.ie with no offset added.
    /// </summary>
    internal static unsafe std.ie* ccf(std.ic* i)
    {
        std.ie* return_value;
        return_value = (std.ie*)i;
        return return_value;
    }

    /// <summary>
    /// Zeroes begin, end and limit of std.ic.
    /// </summary>
    internal static unsafe std.ic* ccg(std.ic* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// bvg gets the second word of std.ih only if it is non-zero.
    /// </summary>
    internal static unsafe void cch(std.ih* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ih as a std.fj pointer.
    /// </summary>
    internal static unsafe std.fj* cci(std.ih* i)
    {
        std.fj* return_value;
        return_value = (std.fj*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Moves std.ih: the destination takes both words and the source is zeroed.
    /// </summary>
    internal static unsafe std.ih* ccj(std.ih* i, std.ih* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg is called for std.ii only with a non-zero second word.
    /// </summary>
    internal static unsafe void cck(std.ii* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ii as a BookAttribute pointer.
    /// </summary>
    internal static unsafe common_information.BookAttribute* ccl(std.ii* i)
    {
        common_information.BookAttribute* return_value;
        return_value = (common_information.BookAttribute*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.ii. _Right ends with both words zero.
    /// </summary>
    internal static unsafe std.ii* ccm(std.ii* i, std.ii* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Non-zero second word of std.ij goes to bvg.
    /// </summary>
    internal static unsafe void ccn(std.ij* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ij as a BookMeta pointer.
    /// </summary>
    internal static unsafe common_information.BookMeta* cco(std.ij* i)
    {
        common_information.BookMeta* return_value;
        return_value = (common_information.BookMeta*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.ij, clearing _Right afterwards.
    /// </summary>
    internal static unsafe std.ij* ccp(std.ij* i, std.ij* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Second word of std.ik passed to bvg when it is not 0.
    /// </summary>
    internal static unsafe void ccq(std.ik* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ik as a ProgramDetail pointer.
    /// </summary>
    internal static unsafe common_information.ProgramDetail* ccr(std.ik* i)
    {
        common_information.ProgramDetail* return_value;
        return_value = (common_information.ProgramDetail*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Two-argument ccs moves _Right into i. The one-argument overload below only zeroes.
    /// </summary>
    internal static unsafe std.ik* ccs(std.ik* i, std.ik* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Makes an empty std.ik, so ccq then makes no call.
    /// </summary>
    internal static unsafe std.ik* ccs(std.ik* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg receives std.il's second word only when it is non-zero.
    /// </summary>
    internal static unsafe void cct(std.il* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.il as a Program pointer.
    /// </summary>
    internal static unsafe common_information.Program* ccu(std.il* i)
    {
        common_information.Program* return_value;
        return_value = (common_information.Program*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.il: copy, then clear the source.
    /// </summary>
    internal static unsafe std.il* ccv(std.il* i, std.il* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty std.il with both words zero.
    /// </summary>
    internal static unsafe std.il* ccv(std.il* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.im, skipped when the second word is 0.
    /// </summary>
    internal static unsafe void ccw(std.im* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.im as an ItemDetail pointer.
    /// </summary>
    internal static unsafe common_information.ItemDetail* ccx(std.im* i)
    {
        common_information.ItemDetail* return_value;
        return_value = (common_information.ItemDetail*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.im, leaving _Right zeroed.
    /// </summary>
    internal static unsafe std.im* ccy(std.im* i, std.im* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Zeroes both words of std.im.
    /// </summary>
    internal static unsafe std.im* ccy(std.im* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Non-zero second word of std.io goes to bvg.
    /// </summary>
    internal static unsafe void ccz(std.io* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.io as an Item pointer.
    /// </summary>
    internal static unsafe common_information.Item* cda(std.io* i)
    {
        common_information.Item* return_value;
        return_value = (common_information.Item*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.io: i takes _Right's words and _Right becomes zero.
    /// </summary>
    internal static unsafe std.io* cdb(std.io* i, std.io* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty std.io.
    /// </summary>
    internal static unsafe std.io* cdb(std.io* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.ip, only with a non-zero second word.
    /// </summary>
    internal static unsafe void cdc(std.ip* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ip as a FileInformation pointer.
    /// </summary>
    internal static unsafe common_information.FileInformation* cdd(std.ip* i)
    {
        common_information.FileInformation* return_value;
        return_value = (common_information.FileInformation*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.ip with the source cleared.
    /// </summary>
    internal static unsafe std.ip* cde(std.ip* i, std.ip* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Zeroes std.ip.
    /// </summary>
    internal static unsafe std.ip* cde(std.ip* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.iq when the second word is not 0.
    /// </summary>
    internal static unsafe void cdf(std.iq* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.iq as a Price pointer.
    /// </summary>
    internal static unsafe common_information.Price* cdg(std.iq* i)
    {
        common_information.Price* return_value;
        return_value = (common_information.Price*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.iq, clearing _Right.
    /// </summary>
    internal static unsafe std.iq* cdh(std.iq* i, std.iq* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Zeroed std.iq.
    /// </summary>
    internal static unsafe std.iq* cdh(std.iq* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.ir, skipped on zero.
    /// </summary>
    internal static unsafe void cdi(std.ir* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ir as a Link pointer.
    /// </summary>
    internal static unsafe common_information.Link* cdj(std.ir* i)
    {
        common_information.Link* return_value;
        return_value = (common_information.Link*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Zeroes both words of std.ir.
    /// </summary>
    internal static unsafe std.ir* cdk(std.ir* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Address of the limit word at offset 8 of the std.it buffer.
    /// </summary>
    internal static unsafe std.bi** cdl(std.it* i)
    {
        std.bi** return_value;
        return_value = (std.bi**)((nint)i + 8);
        return return_value;
    }

    /// <summary>
    /// Address of the end word at offset 4.
    /// </summary>
    internal static unsafe std.bi** cdm(std.it* i)
    {
        std.bi** return_value;
        return_value = (std.bi**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the begin word, which is i itself.
    /// </summary>
    internal static unsafe std.bi** cdn(std.it* i)
    {
        std.bi** return_value;
        return_value = (std.bi**)i;
        return return_value;
    }

    /// <summary>
    /// i retyped as std.iu with no offset.
    /// </summary>
    internal static unsafe std.iu* cdo(std.it* i)
    {
        std.iu* return_value;
        return_value = (std.iu*)i;
        return return_value;
    }

    /// <summary>
    /// Empties std.it by zeroing begin, end and limit.
    /// </summary>
    internal static unsafe std.it* cdp(std.it* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.iw, only with a non-zero second word.
    /// </summary>
    internal static unsafe void cdq(std.iw* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.iw as a std.fp pointer, which is the buffer type caa and cab work on.
    /// </summary>
    internal static unsafe std.fp* cdr(std.iw* i)
    {
        std.fp* return_value;
        return_value = (std.fp*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.iw: copy both words, then zero _Right.
    /// </summary>
    internal static unsafe std.iw* cds(std.iw* i, std.iw* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.ix when its second word is non-zero.
    /// </summary>
    internal static unsafe void cdt(std.ix* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ix as a Thumbnail pointer, matching cac for std.bi.
    /// </summary>
    internal static unsafe common_information.Thumbnail* cdu(std.ix* i)
    {
        common_information.Thumbnail* return_value;
        return_value = (common_information.Thumbnail*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.ix, clearing the source.
    /// </summary>
    internal static unsafe std.ix* cdv(std.ix* i, std.ix* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.iy, skipped on a zero second word.
    /// </summary>
    internal static unsafe void cdw(std.iy* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.iy as an Author pointer. cbe relies on this shared layout when it passes
    /// std.bc as std.iy.
    /// </summary>
    internal static unsafe common_information.Author* cdx(std.iy* i)
    {
        common_information.Author* return_value;
        return_value = (common_information.Author*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.iy.
    /// </summary>
    internal static unsafe std.iy* cdy(std.iy* i, std.iy* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty std.iy.
    /// </summary>
    internal static unsafe std.iy* cdy(std.iy* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Address of the limit word at offset 8 of std.jk.
    /// </summary>
    internal static unsafe std.bg** cdz(std.jk* i)
    {
        std.bg** return_value;
        return_value = (std.bg**)((nint)i + 8);
        return return_value;
    }

    /// <summary>
    /// Address of the end word at offset 4. iry below returns the same address.
    /// </summary>
    internal static unsafe std.bg** cea(std.jk* i)
    {
        std.bg** return_value;
        return_value = (std.bg**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Same result as cea.
    /// </summary>
    internal static unsafe std.bg** iry(std.jk* i)
    {
        std.bg** return_value;
        return_value = (std.bg**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the begin word. irz returns the same address.
    /// </summary>
    internal static unsafe std.bg** ceb(std.jk* i)
    {
        std.bg** return_value;
        return_value = (std.bg**)i;
        return return_value;
    }

    /// <summary>
    /// Same result as ceb.
    /// </summary>
    internal static unsafe std.bg** irz(std.jk* i)
    {
        std.bg** return_value;
        return_value = (std.bg**)i;
        return return_value;
    }

    /// <summary>
    /// i retyped as std.jl.
    /// </summary>
    internal static unsafe std.jl* cec(std.jk* i)
    {
        std.jl* return_value;
        return_value = (std.jl*)i;
        return return_value;
    }

    /// <summary>
    /// Zeroes all three words of std.jk.
    /// </summary>
    internal static unsafe std.jk* ced(std.jk* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.jn when the second word is not 0.
    /// </summary>
    internal static unsafe void cee(std.jn* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.jn as a std.fq pointer, the buffer type that cak and caj use.
    /// </summary>
    internal static unsafe std.fq* cef(std.jn* i)
    {
        std.fq* return_value;
        return_value = (std.fq*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.jn, clearing _Right.
    /// </summary>
    internal static unsafe std.jn* ceg(std.jn* i, std.jn* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty std.jn.
    /// </summary>
    internal static unsafe std.jn* ceg(std.jn* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// std.jx is accessed through offsets 4 and 0 only. This returns the address of the word at 4.
    /// </summary>
    internal static unsafe std.ba** ceh(std.jx* i)
    {
        std.ba** return_value;
        return_value = (std.ba**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the word at offset 0. isb returns the same address.
    /// </summary>
    internal static unsafe std.ba** cei(std.jx* i)
    {
        std.ba** return_value;
        return_value = (std.ba**)i;
        return return_value;
    }

    /// <summary>
    /// Same result as cei.
    /// </summary>
    internal static unsafe std.ba** isb(std.jx* i)
    {
        std.ba** return_value;
        return_value = (std.ba**)i;
        return return_value;
    }

    /// <summary>
    /// bvg for std.jy, skipped on zero.
    /// </summary>
    internal static unsafe void cej(std.jy* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.jy as a std.fs pointer, the type cbi counts.
    /// </summary>
    internal static unsafe std.fs* cek(std.jy* i)
    {
        std.fs* return_value;
        return_value = (std.fs*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Address of the word at offset 4 of std.kf.
    /// </summary>
    internal static unsafe std.bk** cel(std.kf* i)
    {
        std.bk** return_value;
        return_value = (std.bk**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the word at offset 0. isc returns the same address.
    /// </summary>
    internal static unsafe std.bk** cem(std.kf* i)
    {
        std.bk** return_value;
        return_value = (std.bk**)i;
        return return_value;
    }

    internal static unsafe std.bk** isc(std.kf* i)
    {
        std.bk** return_value;
        return_value = (std.bk**)i;
        return return_value;
    }

    /// <summary>
    /// bvg for std.kg when the second word is non-zero.
    /// </summary>
    internal static unsafe void cen(std.kg* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.kg as a std.fi pointer.
    /// </summary>
    internal static unsafe std.fi* ceo(std.kg* i)
    {
        std.fi* return_value;
        return_value = (std.fi*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Address of the word at offset 4 of std.kh.
    /// </summary>
    internal static unsafe std.bz** ceq(std.kh* i)
    {
        std.bz** return_value;
        return_value = (std.bz**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of offset 0. isd returns the same address.
    /// </summary>
    internal static unsafe std.bz** cer(std.kh* i)
    {
        std.bz** return_value;
        return_value = (std.bz**)i;
        return return_value;
    }

    internal static unsafe std.bz** isd(std.kh* i)
    {
        std.bz** return_value;
        return_value = (std.bz**)i;
        return return_value;
    }

    /// <summary>
    /// bvg for std.ki, only with a non-zero second word.
    /// </summary>
    internal static unsafe void ces(std.ki* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ki as a std.fk pointer.
    /// </summary>
    internal static unsafe std.fk* cet(std.ki* i)
    {
        std.fk* return_value;
        return_value = (std.fk*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Zeroes std.ki.
    /// </summary>
    internal static unsafe std.ki* ceu(std.ki* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty body: none of the three arguments is read or written.
    /// </summary>
    internal static unsafe void cev(std.fj* i, std.cd* A_0, std.cd* A_1)
    {
    }

    /// <summary>
    /// True when _Ptr lies in [begin, end) of the std.fj buffer, using the same unsigned test as
    /// caa. For example, begin 0x1000 and end 0x1010 accept 0x1008 but reject 0x1010.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool cex(std.fj* i, std.cd* _Ptr)
    {
        int inRange;
        // The end word is compared first. An address at or past end gives false without reading
        // begin.
        if (!((nuint)((nint)_Ptr) >= (uint)(*(int*)((nint)i + 4))))
        {
            // Below begin also gives false.
            inRange = !((uint)(*(int*)((nint)i)) > (nuint)((nint)_Ptr)) ? 1 : 0;
        }
        else
        {
            inRange = 0;
        }
        // The int flag is narrowed to a byte before testing, and the return is marshalled as a
        // one-byte bool.
        return ((byte)inRange) != 0;
    }

    /// <summary>
    /// Stores _Parg in the iterator's single word and returns it. _Pvector is not used.
    /// </summary>
    internal static unsafe std.bx* cey(std.bx* i, std.bu* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)i = (int)_Parg;
        std.bx* return_value;
        return_value = i;
        return return_value;
    }

    /// <summary>
    /// Address of the limit word at offset 8 of std.kj.
    /// </summary>
    internal static unsafe std.bu** cez(std.kj* i)
    {
        std.bu** return_value;
        return_value = (std.bu**)((nint)i + 8);
        return return_value;
    }

    /// <summary>
    /// Address of the end word at offset 4. isf returns the same address.
    /// </summary>
    internal static unsafe std.bu** cfa(std.kj* i)
    {
        std.bu** return_value;
        return_value = (std.bu**)((nint)i + 4);
        return return_value;
    }

    internal static unsafe std.bu** isf(std.kj* i)
    {
        std.bu** return_value;
        return_value = (std.bu**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the begin word. isg returns the same address.
    /// </summary>
    internal static unsafe std.bu** cfb(std.kj* i)
    {
        std.bu** return_value;
        return_value = (std.bu**)i;
        return return_value;
    }

    internal static unsafe std.bu** isg(std.kj* i)
    {
        std.bu** return_value;
        return_value = (std.bu**)i;
        return return_value;
    }

    /// <summary>
    /// i retyped as std.kk. cfd below gives the same address as std.kl.
    /// </summary>
    internal static unsafe std.kk* cfc(std.kj* i)
    {
        std.kk* return_value;
        return_value = (std.kk*)i;
        return return_value;
    }

    internal static unsafe std.kl* cfd(std.kj* i)
    {
        std.kl* return_value;
        return_value = (std.kl*)i;
        return return_value;
    }

    /// <summary>
    /// Zeroes begin, end and limit of std.kj.
    /// </summary>
    internal static unsafe std.kj* cfe(std.kj* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.kn when the second word is not 0.
    /// </summary>
    internal static unsafe void cff(std.kn* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.kn as a std.fl pointer.
    /// </summary>
    internal static unsafe std.fl* cfg(std.kn* i)
    {
        std.fl* return_value;
        return_value = (std.fl*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.kn, clearing _Right.
    /// </summary>
    internal static unsafe std.kn* cfh(std.kn* i, std.kn* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty std.kn.
    /// </summary>
    internal static unsafe std.kn* cfh(std.kn* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.ko, skipped on zero. cbm passes std.ba holders under this type.
    /// </summary>
    internal static unsafe void cfi(std.ko* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ko as a Genre pointer, matching cbj.
    /// </summary>
    internal static unsafe common_information.Genre* cfj(std.ko* i)
    {
        common_information.Genre* return_value;
        return_value = (common_information.Genre*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.ko.
    /// </summary>
    internal static unsafe std.ko* cfk(std.ko* i, std.ko* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty std.ko.
    /// </summary>
    internal static unsafe std.ko* cfk(std.ko* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// Iterator over std.bq elements: stores _Parg and ignores _Pvector.
    /// </summary>
    internal static unsafe std.bt* cfm(std.bt* i, std.bq* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)i = (int)_Parg;
        std.bt* return_value;
        return_value = i;
        return return_value;
    }

    /// <summary>
    /// Address of the limit word at offset 8 of std.kp.
    /// </summary>
    internal static unsafe std.bq** cfn(std.kp* i)
    {
        std.bq** return_value;
        return_value = (std.bq**)((nint)i + 8);
        return return_value;
    }

    /// <summary>
    /// Address of the end word at offset 4. isk returns the same address.
    /// </summary>
    internal static unsafe std.bq** cfo(std.kp* i)
    {
        std.bq** return_value;
        return_value = (std.bq**)((nint)i + 4);
        return return_value;
    }

    internal static unsafe std.bq** isk(std.kp* i)
    {
        std.bq** return_value;
        return_value = (std.bq**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the begin word. isl returns the same address.
    /// </summary>
    internal static unsafe std.bq** cfp(std.kp* i)
    {
        std.bq** return_value;
        return_value = (std.bq**)i;
        return return_value;
    }

    internal static unsafe std.bq** isl(std.kp* i)
    {
        std.bq** return_value;
        return_value = (std.bq**)i;
        return return_value;
    }

    /// <summary>
    /// i retyped as std.kq. cfr gives the same address as std.kr.
    /// </summary>
    internal static unsafe std.kq* cfq(std.kp* i)
    {
        std.kq* return_value;
        return_value = (std.kq*)i;
        return return_value;
    }

    internal static unsafe std.kr* cfr(std.kp* i)
    {
        std.kr* return_value;
        return_value = (std.kr*)i;
        return return_value;
    }

    /// <summary>
    /// Zeroes all three words of std.kp.
    /// </summary>
    internal static unsafe std.kp* cfs(std.kp* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// Builds the same std.bf iterator that cax and cay fill, here from an explicit std.bc pointer.
    /// _Pvector is unused.
    /// </summary>
    internal static unsafe std.bf* cft(std.bf* i, std.bc* _Parg, std._Container_base0* _Pvector)
    {
        *(int*)i = (int)_Parg;
        std.bf* return_value;
        return_value = i;
        return return_value;
    }

    /// <summary>
    /// Address of the limit word at offset 8 of std.kt.
    /// </summary>
    internal static unsafe std.bc** cfu(std.kt* i)
    {
        std.bc** return_value;
        return_value = (std.bc**)((nint)i + 8);
        return return_value;
    }

    /// <summary>
    /// Address of the end word at offset 4. isp returns the same address.
    /// </summary>
    internal static unsafe std.bc** cfv(std.kt* i)
    {
        std.bc** return_value;
        return_value = (std.bc**)((nint)i + 4);
        return return_value;
    }

    internal static unsafe std.bc** isp(std.kt* i)
    {
        std.bc** return_value;
        return_value = (std.bc**)((nint)i + 4);
        return return_value;
    }

    /// <summary>
    /// Address of the begin word. isq returns the same address.
    /// </summary>
    internal static unsafe std.bc** cfw(std.kt* i)
    {
        std.bc** return_value;
        return_value = (std.bc**)i;
        return return_value;
    }

    internal static unsafe std.bc** isq(std.kt* i)
    {
        std.bc** return_value;
        return_value = (std.bc**)i;
        return return_value;
    }

    /// <summary>
    /// i retyped as std.ku. cfy gives the same address as std.kv.
    /// </summary>
    internal static unsafe std.ku* cfx(std.kt* i)
    {
        std.ku* return_value;
        return_value = (std.ku*)i;
        return return_value;
    }

    internal static unsafe std.kv* cfy(std.kt* i)
    {
        std.kv* return_value;
        return_value = (std.kv*)i;
        return return_value;
    }

    /// <summary>
    /// Zeroes begin, end and limit of std.kt.
    /// </summary>
    internal static unsafe std.kt* cfz(std.kt* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        *(int*)((nint)i + 8) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.kx, only with a non-zero second word.
    /// </summary>
    internal static unsafe void cga(std.kx* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.kx as a std.fm pointer.
    /// </summary>
    internal static unsafe std.fm* cgb(std.kx* i)
    {
        std.fm* return_value;
        return_value = (std.fm*)(*(int*)i);
        return return_value;
    }

    /// <summary>
    /// Transfer for std.kx: copy both words, then zero _Right.
    /// </summary>
    internal static unsafe std.kx* cgc(std.kx* i, std.kx* _Right)
    {
        *(int*)i = *(int*)_Right;
        *(int*)((nint)i + 4) = *(int*)((nint)_Right + 4);
        *(int*)_Right = 0;
        *(int*)((nint)_Right + 4) = 0;
        return i;
    }

    /// <summary>
    /// Empty std.kx.
    /// </summary>
    internal static unsafe std.kx* cgc(std.kx* i)
    {
        *(int*)i = 0;
        *(int*)((nint)i + 4) = 0;
        return i;
    }

    /// <summary>
    /// bvg for std.ky, skipped on zero. cap passes std.bg under this type to cxd.
    /// </summary>
    internal static unsafe void cgd(std.ky* i)
    {
        uint value;
        value = (uint)(*(int*)((nint)i + 4));
        if (value != 0)
        {
            bvg(value);
        }
    }

    /// <summary>
    /// First word of std.ky as a Publisher pointer, the same role that cam gives std.bg's first
    /// word.
    /// </summary>
    internal static unsafe common_information.Publisher* cge(std.ky* i)
    {
        common_information.Publisher* return_value;
        return_value = (common_information.Publisher*)(*(int*)i);
        return return_value;
    }
}
