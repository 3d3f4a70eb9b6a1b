/*
 * Provides the low-level building blocks for records handled through raw pointers, treating each
 * record as a run of 32-bit words. Constructors zero two or three words and may then pass the
 * fresh record and a source pointer on to a filler routine. Mover helpers copy a two-word pair
 * into a slot and zero the source. Swap helpers exchange two pointer variables. Range walkers pass
 * every nonzero second word of each 8-byte element to bvg. Setters pass the old word at offset 4
 * to bvg before storing a new pointer pair. Many remaining members return their argument
 * unchanged, so callers can go through them without any effect on the data.
 */
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// Returns true when the first 32-bit word of _Right is zero; the first parameter is never
    /// read, so only _Right decides the result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cuh (void* __unnamed000, std.ca* _Right) => 0 == *(int*)_Right;

    /// <summary>
    /// Clears both 32-bit words of i before handing it to ddz, so ddz starts from an empty pair,
    /// not stale memory; it returns the same pointer i so the call can be chained.
    /// </summary>
    internal static unsafe std.bz* cui (std.bz* i, std.cb* _Other) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        // The casts only reinterpret i and _Other as the pointer types ddz takes; the bytes are
        // not changed. *&i is just i.
        ddz ((std.il*)*&i, (std.ik*)*&_Other);
        return i;
    }

    /// <summary>
    /// Follows the same pattern as cui: the two words of i are zeroed, then dea fills i from _Px,
    /// and i is returned. If dea leaves i alone, the caller gets a pair of zeros.
    /// </summary>
    internal static unsafe std.cb* cuj (std.cb* i, common_information.ProgramDetail* _Px) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        dea (*&i, *&_Px);
        return i;
    }

    /// <summary>
    /// Zeroes the two words of i, then lets deb fill them from _Px; it returns i itself, not a
    /// copy.
    /// </summary>
    internal static unsafe std.cc* cuk (std.cc* i, common_information.BookMeta* _Px) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        deb (*&i, *&_Px);
        return i;
    }

    /// <summary>
    /// Zeroes the two words of i, then passes i and _Px to dec and returns i. The zeroing must come
    /// first, so dec never sees leftover contents.
    /// </summary>
    internal static unsafe std.cd* cul (std.cd* i, common_information.BookAttribute* _Px) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        dec (*&i, *&_Px);
        return i;
    }

    /// <summary>
    /// Zeroes the two words of i, then hands i and _Px to ded. The same pointer that came in is
    /// returned.
    /// </summary>
    internal static unsafe std.ce* cum (std.ce* i, std.fj* _Px) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        ded (*&i, *&_Px);
        return i;
    }

    /// <summary>
    /// Tests only the first 32-bit word of _Left against zero; the second parameter is ignored. A
    /// pair with a zero first word and a nonzero second word still counts as true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cun (std.cf* _Left, void* __unnamed001) => *(int*)_Left == 0;

    /// <summary>
    /// Returns _Arg unchanged. Callers can pass through it with no effect on the pointer or the
    /// data it points to.
    /// </summary>
    internal static unsafe std.ce* cuq (std.ce* _Arg) {
        return _Arg;
    }

    internal static unsafe std.cd* cur (std.cd* _Val) {
        return _Val;
    }

    internal static unsafe std.cd* cus (std.cd* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.cd* cut (std.cd* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves a two-word pair from n into the slot _Ptr, then zeroes n so the pair is held by one
    /// place only. Example: with n = {7, 9}, _Ptr ends as {7, 9} and n as {0, 0}. With a null _Ptr
    /// nothing is copied and n keeps its words. i is never read.
    /// </summary>
    internal static unsafe void cuu (std.ie* i, std.cd* _Ptr, std.cd* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.cd* cuv (std.cd* _Arg) {
        return _Arg;
    }

    internal static unsafe std.cc* cuw (std.cc* _Arg) {
        return _Arg;
    }

    internal static unsafe std.cb* cux (std.cb* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bz* cva (std.bz* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bv* cvc (std.bv* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bu* cve (std.bu* _Val) {
        return _Val;
    }

    internal static unsafe std.bu* cvf (std.bu* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.bu* cvg (std.bu* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Uses the same move as cuu on another element type: both words are copied from n into _Ptr,
    /// then n is cleared. A null _Ptr skips both steps, so n is not cleared either.
    /// </summary>
    internal static unsafe void cvh (std.kl* i, std.bu* _Ptr, std.bu* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.bu* cvi (std.bu* _Arg) {
        return _Arg;
    }

    internal static unsafe std.br* cvk (std.br* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bq* cvm (std.bq* _Val) {
        return _Val;
    }

    internal static unsafe std.bq* cvn (std.bq* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.bq* cvo (std.bq* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves the two words of n into _Ptr, then zeroes n. The order matters: zeroing first would
    /// copy zeros. The i argument is unused.
    /// </summary>
    internal static unsafe void cvp (std.kr* i, std.bq* _Ptr, std.bq* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.bq* cvq (std.bq* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bp* cvs (std.bp* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bo* cvu (std.bo* _Val) {
        return _Val;
    }

    internal static unsafe std.bo* cvv (std.bo* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.bo* cvw (std.bo* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Copies the pair from n into _Ptr and clears n when _Ptr is non-null. If _Ptr and n were the
    /// same address, the pair would end as zeros.
    /// </summary>
    internal static unsafe void cvx (std.lb* i, std.bo* _Ptr, std.bo* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.bo* cvy (std.bo* _Arg) {
        return _Arg;
    }

    internal static unsafe std.az* cwa (std.az* _Arg) {
        return _Arg;
    }

    internal static unsafe std.ax* cwc (std.ax* _Val) {
        return _Val;
    }

    internal static unsafe std.ax* cwd (std.ax* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.ax* cwe (std.ax* _Arg) {
        return _Arg;
    }

    internal static unsafe std.lj* cwg (std.lj* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Zeroes three consecutive 32-bit words at i and returns i; _Al is accepted but never read.
    /// </summary>
    internal static unsafe std.li* cwh (std.li* i, std.lj* _Al) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.ay* cwi (std.ay* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bn* cwj (std.bn* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bm* cwl (std.bm* _Val) {
        return _Val;
    }

    internal static unsafe std.bm* cwm (std.bm* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.bm* cwn (std.bm* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Uses the two-word move again: _Ptr receives the words of n and n is zeroed, only when _Ptr
    /// is not null.
    /// </summary>
    internal static unsafe void cwo (std.lf* i, std.bm* _Ptr, std.bm* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.bm* cwp (std.bm* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bj* cwr (std.bj* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bi* cws (std.bi* _Val) {
        return _Val;
    }

    internal static unsafe std.bi* cwt (std.bi* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.bi* cwu (std.bi* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves the pair from n into _Ptr and resets n to {0, 0}; with a null _Ptr both stay as they
    /// were.
    /// </summary>
    internal static unsafe void cwv (std.iu* i, std.bi* _Ptr, std.bi* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.bi* cww (std.bi* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bh* cwx (std.bh* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bg* cwy (std.bg* _Val) {
        return _Val;
    }

    internal static unsafe std.bg* cwz (std.bg* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.bg* cxa (std.bg* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Copies both words of n into _Ptr, then zeroes n; i is not read.
    /// </summary>
    internal static unsafe void cxb (std.jl* i, std.bg* _Ptr, std.bg* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.bg* cxc (std.bg* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bd* cxe (std.bd* _Arg) {
        return _Arg;
    }

    internal static unsafe std.bc* cxg (std.bc* _Val) {
        return _Val;
    }

    internal static unsafe std.bc* cxh (std.bc* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.bc* cxi (std.bc* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Moves the two-word pair from n to _Ptr and clears n, unless _Ptr is null.
    /// </summary>
    internal static unsafe void cxj (std.kv* i, std.bc* _Ptr, std.bc* n) {
        if (_Ptr != null) {
            *(int*)_Ptr = *(int*)n;
            *((int*)_Ptr + 1) = *((int*)n + 1);
            *(int*)n = 0;
            *((int*)n + 1) = 0;
        }
    }

    internal static unsafe std.bc* cxk (std.bc* _Arg) {
        return _Arg;
    }

    internal static unsafe std.ba* cxm (std.ba* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Returns false for every pair of arguments; neither pointer is read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cxo (std.lm* _Left, std.lm* _Right) => false;

    internal static unsafe std.lm* cxq (std.lm* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Zeroes three 32-bit words at i and returns i. The A_0 tag value only picks this overload; it
    /// is not read.
    /// </summary>
    internal static unsafe std.lp* cxs (std.lp* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.lr* cxt (std.lr* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.lt* cxu (std.lt* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.ly* cxv (std.ly* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.ma* cxw (std.ma* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.mc* cxx (std.mc* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    /// <summary>
    /// Reorders the arguments for des: the range and target come first, and i is cast and passed
    /// last. The result of des is returned as is.
    /// </summary>
    internal static unsafe std.bu* cxy (std.fl* i, std.bu* _First, std.bu* _Last, std.bu* _Ptr) => des (_First, _Last, _Ptr, (std.kl*)i);

    internal static unsafe std.me* cxz (std.me* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    /// <summary>
    /// Forwards to det with _First, _Last and _Ptr first and i, cast, as the last argument, and
    /// returns what det returns.
    /// </summary>
    internal static unsafe std.bq* cya (std.fm* i, std.bq* _First, std.bq* _Last, std.bq* _Ptr) => det (_First, _Last, _Ptr, (std.kr*)i);

    internal static unsafe std.mg* cyb (std.mg* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.mi* cyc (std.mi* i, std._Zero_then_variadic_args_t A_0) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    /// <summary>
    /// Passes the range and target pointer to deu together with i cast to the type deu takes, and
    /// returns the result of deu.
    /// </summary>
    internal static unsafe std.bc* cyd (std.fr* i, std.bc* _First, std.bc* _Last, std.bc* _Ptr) => deu (_First, _Last, _Ptr, (std.kv*)i);

    /// <summary>
    /// Returns i without touching it or reading _Right.
    /// </summary>
    internal static unsafe std.lm* cye (std.lm* i, std.mr* _Right) {
        return i;
    }

    /// <summary>
    /// Has an empty body: calling it changes neither _Left nor _Right.
    /// </summary>
    internal static unsafe void cyf (std.lm* _Left, std.lm* _Right) {
    }

    internal static unsafe char** cyh (char** _Val) {
        return _Val;
    }

    internal static unsafe void cyi (std.mo* i, char** _Ptr) {
    }

    internal static unsafe char* cyj (char* _Ptr) {
        return _Ptr;
    }

    internal static unsafe std.mo* cyk (std.mo* _Arg) {
        return _Arg;
    }

    internal static unsafe sbyte** cym (sbyte** _Val) {
        return _Val;
    }

    internal static unsafe void cyn (std.lm* i, sbyte** _Ptr) {
    }

    internal static unsafe sbyte* cyo (sbyte* _Ptr) {
        return _Ptr;
    }

    /// <summary>
    /// Copies one pointer value from n into the slot _Ptr when _Ptr is non-null. Unlike the
    /// two-word movers, it does not clear n, so both slots then hold the same pointer.
    /// </summary>
    internal static unsafe void cyp (std.lm* i, sbyte** _Ptr, sbyte** n) {
        if (_Ptr != null) {
            *_Ptr = *n;
        }
    }

    /// <summary>
    /// Swaps the two pointer variables through a temporary. Example: with *_Left = A and *_Right =
    /// B, the result is *_Left = B and *_Right = A. Only the pointers move; the objects they point
    /// to are not touched.
    /// </summary>
    internal static unsafe void cyq (std._Ref_count_base** _Left, std._Ref_count_base** _Right) {
        std._Ref_count_base* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Forwards the range [_First, _Last) and the target _Ptr to dfd, with i cast as the last
    /// argument, and returns its result.
    /// </summary>
    internal static unsafe std.cd* cyr (std.fj* i, std.cd* _First, std.cd* _Last, std.cd* _Ptr) => dfd (_First, _Last, _Ptr, (std.ie*)i);

    /// <summary>
    /// Exchanges the two stored pointers with a temporary; calling it twice with the same arguments
    /// restores both.
    /// </summary>
    internal static unsafe void cys (std.fl** _Left, std.fl** _Right) {
        std.fl* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    internal static unsafe void cyt (common_information.Genre** _Left, common_information.Genre** _Right) {
        common_information.Genre* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    internal static unsafe void cyu (std.fm** _Left, std.fm** _Right) {
        std.fm* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    internal static unsafe void cyv (common_information.Publisher** _Left, common_information.Publisher** _Right) {
        common_information.Publisher* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    internal static unsafe void cyw (std.fr** _Left, std.fr** _Right) {
        std.fr* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Walks the range [_First, _Last) in 8-byte elements and passes each nonzero word at offset 4
    /// of an element to bvg; the elements are not otherwise changed. Example: _First = 0x100, _Last
    /// = 0x110 reads words at 0x104 and 0x10C, then stops when _Udst reaches 0x114, since 0x114 - 4
    /// equals _Last. The range length must be a whole number of 8-byte steps, or the loop's end
    /// test is never met. An empty range does nothing.
    /// </summary>
    internal static unsafe void cyx (std.bu* _First, std.bu* _Last, std.kl* _Al) {
        if (_First != _Last) {
            std.bu* _Udst = (std.bu*)((byte*)_First + 4);
            do {
                // A zero word is skipped, so an element with an empty second slot does not reach
                // bvg.
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.bu*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    internal static unsafe void cyy (std.fn** _Left, std.fn** _Right) {
        std.fn* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Does the same walk as cyx over 8-byte elements: each nonzero word at offset 4 goes to bvg,
    /// and the loop ends once the cursor minus 4 equals _Last.
    /// </summary>
    internal static unsafe void cyz (std.bq* _First, std.bq* _Last, std.kr* _Al) {
        if (_First != _Last) {
            std.bq* _Udst = (std.bq*)((byte*)_First + 4);
            do {
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.bq*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    internal static unsafe void cza (std.fo** _Left, std.fo** _Right) {
        std.fo* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Passes _First, _Last and _Ptr to dfn with i cast last, and returns the pointer dfn gives
    /// back.
    /// </summary>
    internal static unsafe std.bo* czb (std.fn* i, std.bo* _First, std.bo* _Last, std.bo* _Ptr) => dfn (_First, _Last, _Ptr, (std.lb*)i);

    internal static unsafe void czc (std.ay** _Left, std.ay** _Right) {
        std.ay* _Tmp = *_Left;
        *_Left = *_Right;
        *_Right = _Tmp;
    }

    /// <summary>
    /// Forwards the range and target to dfp with i cast, and returns its result.
    /// </summary>
    internal static unsafe std.ax* czd (std.ay* i, std.ax* _First, std.ax* _Last, std.ax* _Ptr) => dfp (_First, _Last, _Ptr, (std.lj*)i);

    internal static unsafe std.bm* czf (std.fo* i, std.bm* _First, std.bm* _Last, std.bm* _Ptr) => dfr (_First, _Last, _Ptr, (std.lf*)i);

    internal static unsafe std.bi* czg (std.fp* i, std.bi* _First, std.bi* _Last, std.bi* _Ptr) => dfs (_First, _Last, _Ptr, (std.iu*)i);

    internal static unsafe std.bg* czh (std.fq* i, std.bg* _First, std.bg* _Last, std.bg* _Ptr) => dft (_First, _Last, _Ptr, (std.jl*)i);

    /// <summary>
    /// Passes the nonzero second word of every 8-byte element in [_First, _Last) to bvg. Equal
    /// bounds skip the loop entirely, because the do-while body would otherwise run once.
    /// </summary>
    internal static unsafe void czi (std.bc* _First, std.bc* _Last, std.kv* _Al) {
        if (_First != _Last) {
            std.bc* _Udst = (std.bc*)((byte*)_First + 4);
            do {
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.bc*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    /// <summary>
    /// Returns i without using _Right.
    /// </summary>
    internal static unsafe std.mo* czj (std.mo* i, std.ms* _Right) {
        return i;
    }

    /// <summary>
    /// Stores the pointer held in n into the slot _Ptr if _Ptr is not null; n keeps its value.
    /// </summary>
    internal static unsafe void czk (std.mo* i, char** _Ptr, char** n) {
        if (_Ptr != null) {
            *_Ptr = *n;
        }
    }

    internal static unsafe sbyte* czl (sbyte* _Val) {
        return _Val;
    }

    /// <summary>
    /// Runs the 8-byte element walk: nonzero words at offset 4 go to bvg in order from _First up to
    /// _Last; the _Al argument is not used.
    /// </summary>
    internal static unsafe void czm (std.cd* _First, std.cd* _Last, std.ie* _Al) {
        if (_First != _Last) {
            std.cd* _Udst = (std.cd*)((byte*)_First + 4);
            do {
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.cd*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    /// <summary>
    /// Passes each nonzero second word of the 8-byte elements to bvg, from _First up to _Last; the
    /// range must span a whole number of elements.
    /// </summary>
    internal static unsafe void czn (std.bo* _First, std.bo* _Last, std.lb* _Al) {
        if (_First != _Last) {
            std.bo* _Udst = (std.bo*)((byte*)_First + 4);
            do {
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.bo*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    /// <summary>
    /// Walks [_First, _Last) with an 8-byte stride, and each nonzero word at offset 4 is passed to
    /// bvg.
    /// </summary>
    internal static unsafe void czo (std.bm* _First, std.bm* _Last, std.lf* _Al) {
        if (_First != _Last) {
            std.bm* _Udst = (std.bm*)((byte*)_First + 4);
            do {
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.bm*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    /// <summary>
    /// Hands every nonzero second word in the range to bvg; zero words are skipped.
    /// </summary>
    internal static unsafe void czp (std.bi* _First, std.bi* _Last, std.iu* _Al) {
        if (_First != _Last) {
            std.bi* _Udst = (std.bi*)((byte*)_First + 4);
            do {
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.bi*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    /// <summary>
    /// Steps through the range by 8 bytes, passing each nonzero word at offset 4 to bvg; the first
    /// word of each element is never read.
    /// </summary>
    internal static unsafe void czq (std.bg* _First, std.bg* _Last, std.jl* _Al) {
        if (_First != _Last) {
            std.bg* _Udst = (std.bg*)((byte*)_First + 4);
            do {
                uint _Pc = *(uint*)_Udst;
                if (_Pc != 0) {
                    bvg (_Pc);
                }
                _Udst = (std.bg*)((byte*)_Udst + 8);
            } while ((byte*)_Udst - 4 != (byte*)_Last);
        }
    }

    /// <summary>
    /// Zeroes three 32-bit words at i and returns i; it takes no other input.
    /// </summary>
    internal static unsafe std.lq* czt (std.lq* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.ie* czu (std.ie* i) {
        return i;
    }

    /// <summary>
    /// Zeroes the two words at i and returns the same pointer.
    /// </summary>
    internal static unsafe std.ih* ccj (std.ih* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        return i;
    }

    internal static unsafe std.ii* ccm (std.ii* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        return i;
    }

    internal static unsafe std.ij* ccp (std.ij* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        return i;
    }

    /// <summary>
    /// Writes _Cont into the first pointer-sized slot of i and leaves any later bytes of i as they
    /// were.
    /// </summary>
    internal static unsafe std.bw* czx (std.bw* i, std.fl* _Cont) {
        *(std.fl**)i = _Cont;
        return i;
    }

    internal static unsafe std.bs* czz (std.bs* i, std.fm* _Cont) {
        *(std.fm**)i = _Cont;
        return i;
    }

    /// <summary>
    /// Clears three 32-bit words at i and returns i.
    /// </summary>
    internal static unsafe std.ls* dae (std.ls* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.iu* daf (std.iu* i) {
        return i;
    }

    internal static unsafe std.iw* cds (std.iw* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        return i;
    }

    internal static unsafe std.ix* cdv (std.ix* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        return i;
    }

    /// <summary>
    /// Stores _Cont as the first word of i; nothing else in i is changed.
    /// </summary>
    internal static unsafe std.be* dag (std.be* i, std.fr* _Cont) {
        *(std.fr**)i = _Cont;
        return i;
    }

    internal static unsafe std.lu* dai (std.lu* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.jl* daj (std.jl* i) {
        return i;
    }

    /// <summary>
    /// Reads the first word of i as a pointer and returns it; i must not be null.
    /// </summary>
    internal static unsafe std.fi* dak (std.bl* i) {
        return *(std.fi**)i;
    }

    /// <summary>
    /// Returns the pointer stored in the first word of i, read as a PageProgram pointer.
    /// </summary>
    internal static unsafe common_information.PageProgram* dal (std.cf* i) {
        return *(common_information.PageProgram**)i;
    }

    internal static unsafe std.kk* dan (std.kk* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.kl* dao (std.kl* i) {
        return i;
    }

    /// <summary>
    /// Reads the pointer held at offset 0 of i.
    /// </summary>
    internal static unsafe std.fk* dar (std.ca* i) {
        return *(std.fk**)i;
    }

    internal static unsafe std.kq* das (std.kq* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.kr* dat (std.kr* i) {
        return i;
    }

    internal static unsafe std.ku* dau (std.ku* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.kv* dav (std.kv* i) {
        return i;
    }

    /// <summary>
    /// Returns the first word of i taken as a pointer.
    /// </summary>
    internal static unsafe std.fl* daz (std.bv* i) {
        return *(std.fl**)i;
    }

    internal static unsafe std.mf* dba (std.mf* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.lb* dbb (std.lb* i) {
        return i;
    }

    internal static unsafe std.fm* dbd (std.br* i) {
        return *(std.fm**)i;
    }

    internal static unsafe std.mh* dbe (std.mh* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.lf* dbf (std.lf* i) {
        return i;
    }

    internal static unsafe std.fn* dbh (std.bp* i) {
        return *(std.fn**)i;
    }

    internal static unsafe std.mj* dbi (std.mj* i) {
        *(int*)i = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    internal static unsafe std.lj* dbj (std.lj* i) {
        return i;
    }

    internal static unsafe std.ay* dbl (std.az* i) {
        return *(std.ay**)i;
    }

    internal static unsafe std.fo* dbm (std.bn* i) {
        return *(std.fo**)i;
    }

    internal static unsafe std.fq* dbn (std.bh* i) {
        return *(std.fq**)i;
    }

    /// <summary>
    /// Reads the Publisher pointer stored at the start of i; it does not check whether that pointer
    /// is null.
    /// </summary>
    internal static unsafe common_information.Publisher* dbo (std.bg* i) {
        return *(common_information.Publisher**)i;
    }

    internal static unsafe std.fr* dbp (std.bd* i) {
        return *(std.fr**)i;
    }

    internal static unsafe std.fs* dbq (std.bb* i) {
        return *(std.fs**)i;
    }

    /// <summary>
    /// Returns the Genre pointer held in the first word of i.
    /// </summary>
    internal static unsafe common_information.Genre* dbr (std.ba* i) {
        return *(common_information.Genre**)i;
    }

    internal static unsafe std.lm* dbu (std.lm* i) {
        return i;
    }

    internal static unsafe std.mr* cri (std.mr* i) {
        return i;
    }

    /// <summary>
    /// Replaces the pointer pair in i: word 0 holds the object pointer and word 4 the count
    /// pointer. The old count pointer is read first and passed to bvg if nonzero, and only then are
    /// both words overwritten; reversing this order would lose the old value. The layout takes
    /// pointers as 4 bytes, which is why offset 4 is used and the value is passed to bvg as a uint.
    /// </summary>
    internal static unsafe void dbw (std.ib* i, common_information.PageProgram* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.PageProgram**)i = _Other_ptr;
    }

    /// <summary>
    /// Uses the same replace step as dbw: a nonzero old word at offset 4 goes to bvg, then
    /// _Other_rep and _Other_ptr are stored. A null old word is skipped.
    /// </summary>
    internal static unsafe void dbx (std.ik* i, common_information.ProgramDetail* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.ProgramDetail**)i = _Other_ptr;
    }

    /// <summary>
    /// Passes the previous count pointer at offset 4 to bvg if it is set, then writes the new count
    /// pointer and the new Program pointer into i.
    /// </summary>
    internal static unsafe void dby (std.il* i, common_information.Program* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.Program**)i = _Other_ptr;
    }

    /// <summary>
    /// Replaces both words of i; the old word at offset 4 is handed to bvg first unless it is zero.
    /// </summary>
    internal static unsafe void dbz (std.im* i, common_information.ItemDetail* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.ItemDetail**)i = _Other_ptr;
    }

    /// <summary>
    /// Passes the old nonzero word at offset 4 to bvg, then stores _Other_rep there and _Other_ptr
    /// at offset 0.
    /// </summary>
    internal static unsafe void dca (std.io* i, common_information.Item* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.Item**)i = _Other_ptr;
    }

    /// <summary>
    /// Has the same two-word replace as dbw, here for a FileInformation pointer.
    /// </summary>
    internal static unsafe void dcb (std.ip* i, common_information.FileInformation* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.FileInformation**)i = _Other_ptr;
    }

    /// <summary>
    /// Hands the old count pointer to bvg when set, then installs the new pair.
    /// </summary>
    internal static unsafe void dcc (std.iq* i, common_information.Price* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.Price**)i = _Other_ptr;
    }

    /// <summary>
    /// Replaces the pair in i for a Link pointer, after passing any previous word at offset 4 to
    /// bvg.
    /// </summary>
    internal static unsafe void dcd (std.ir* i, common_information.Link* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.Link**)i = _Other_ptr;
    }

    /// <summary>
    /// Works like dbw: the old count word goes to bvg if nonzero, then the Author pointer and its
    /// count pointer are stored.
    /// </summary>
    internal static unsafe void dce (std.iy* i, common_information.Author* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.Author**)i = _Other_ptr;
    }

    /// <summary>
    /// Stores a new pointer pair in i; a nonzero previous word at offset 4 is first passed to bvg.
    /// </summary>
    internal static unsafe void dcf (std.ki* i, std.fk* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(std.fk**)i = _Other_ptr;
    }

    internal static unsafe std.nl* dcg (std.nl* i) {
        return i;
    }

    /// <summary>
    /// Passes the old second word to bvg when it is nonzero, then writes _Other_rep and _Other_ptr
    /// into i.
    /// </summary>
    internal static unsafe void dch (std.kn* i, std.fl* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(std.fl**)i = _Other_ptr;
    }

    /// <summary>
    /// Replaces the Genre pointer pair in i after handing the old nonzero count word to bvg.
    /// </summary>
    internal static unsafe void dci (std.ko* i, common_information.Genre* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.Genre**)i = _Other_ptr;
    }

    /// <summary>
    /// Uses the two-word replace: bvg first receives the old word at offset 4 if set, then both
    /// words are overwritten.
    /// </summary>
    internal static unsafe void dcj (std.kx* i, std.fm* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(std.fm**)i = _Other_ptr;
    }

    /// <summary>
    /// Stores the new Publisher pointer and count pointer once any previous count word has gone to
    /// bvg.
    /// </summary>
    internal static unsafe void dck (std.ky* i, common_information.Publisher* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(common_information.Publisher**)i = _Other_ptr;
    }

    /// <summary>
    /// Passes the old word at offset 4 to bvg when nonzero, then writes the new pair.
    /// </summary>
    internal static unsafe void dcl (std.kz* i, std.fr* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(std.fr**)i = _Other_ptr;
    }

    internal static unsafe std.nb* dcm (std.nb* i) {
        return i;
    }

    /// <summary>
    /// Finishes the replace helpers: the old count word goes to bvg first, then the new count
    /// pointer and object pointer are written into i.
    /// </summary>
    internal static unsafe void dcn (std.ld* i, std.fn* _Other_ptr, std._Ref_count_base* _Other_rep) {
        var _Ptr_rep_copy = (void**)((byte*)i + 4);
        void* _Old_rep = *_Ptr_rep_copy;
        if (_Old_rep != null) {
            bvg ((uint)_Old_rep);
        }
        *(std._Ref_count_base**)_Ptr_rep_copy = _Other_rep;
        *(std.fn**)i = _Other_ptr;
    }

    /// <summary>
    /// Returns i unchanged.
    /// </summary>
    internal static unsafe std.nd* dco (std.nd* i) {
        return i;
    }
}
