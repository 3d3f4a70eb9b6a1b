/*
 * Manages raw 32-bit memory layouts: two-word records (an object pointer in word 0 and a
 * _Ref_count_base word in word 1), three-word buffers of such records (start, end, capacity end),
 * and heap objects owned through them. Setters such as dcp and dmb replace a record's pair after
 * passing its old nonzero word 1 to bvg. Range walkers and the dlo–dlv group pass every record's
 * nonzero word 1 to bvg; dlo–dlv then pass the buffer storage to bul and zero the three words.
 * Move helpers copy a pair and zero the source, so later walks skip it. Destroy helpers run a
 * per-type cleanup, then call delete with a fixed size, either when bit 0 of a flag is set or when
 * a pointer read from word 3 of a holder is non-null.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using std;
using common_information;

internal partial class Module1
{
    /// <summary>
    /// Replaces the pair at i. Word 1 is read first and, when nonzero, handed to bvg. Then
    /// _Other_rep goes into word 1 and _Other_ptr into word 0. Reading before writing matters
    /// because the old word would otherwise be lost. If _Other_rep equals the current word 1, bvg
    /// still receives it before it is stored again.
    /// </summary>
    internal static unsafe void dcp(lh* i, fo* _Other_ptr, _Ref_count_base* _Other_rep)
    {
        // Word 1 is read as a plain uint while the same slot is written as a pointer, so the
        // layout assumes 4-byte pointers. Zero means there is no control word, and bvg is skipped.
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Other_rep;
        *((fo**)i + 0) = _Other_ptr;

        return;
    }

    /// <summary>
    /// Returns its argument without reading or writing memory, like the other one-line
    /// pointer-returning helpers in this file.
    /// </summary>
    internal static unsafe nr* dcq(nr* i)
    {
        return i;
    }

    /// <summary>
    /// Same replace sequence as dcp for a pair whose word 0 holds an ay pointer: the old word 1
    /// goes to bvg if nonzero, then the new control word and the new object pointer are stored.
    /// </summary>
    internal static unsafe void dcr(ll* i, ay* _Other_ptr, _Ref_count_base* _Other_rep)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Other_rep;
        *((ay**)i + 0) = _Other_ptr;

        return;
    }

    internal static unsafe ng* dcs(ng* i)
    {
        return i;
    }

    internal static unsafe nt* dct(nt* i)
    {
        return i;
    }

    internal static unsafe nn* dcu(nn* i)
    {
        return i;
    }

    internal static unsafe np* dcv(np* i)
    {
        return i;
    }

    internal static unsafe nf* dcw(nf* i)
    {
        return i;
    }

    internal static unsafe hv._Bxty* dcx(hv._Bxty* i)
    {
        return i;
    }

    internal static unsafe hw._Bxty* dcy(hw._Bxty* i)
    {
        return i;
    }

    /// <summary>
    /// Orders two records by their first 32-bit int; the sign of the result gives the order.
    /// Example: first ints 7 and 3 give 4 (left is greater), 3 and 7 give -4, and equal values give
    /// 0.
    /// </summary>
    internal static unsafe int dcz(cp* i, cp* _Right)
    {
        return *((int*)i + 0) - *((int*)_Right + 0);
    }

    /// <summary>
    /// Same comparison as dcz with a cm on the left. Only the first int of each side is read, so
    /// both types must keep the key at offset 0.
    /// </summary>
    internal static unsafe int dda(cm* i, cp* _Right)
    {
        return *((int*)i + 0) - *((int*)_Right + 0);
    }

    /// <summary>
    /// Moves a two-int pair from i into _Ptr and zeroes both ints of i. Because the source's second
    /// word becomes zero, later walks over the source skip it and do not pass the same control word
    /// to bvg again.
    /// </summary>
    internal static unsafe void dee(nl* _Al, cd* _Ptr, cd* i)
    {
        // With a null destination, nothing is copied and the source keeps its values.
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    /// <summary>
    /// Same pair move as dee for bu records, the element type that dlp and dfj walk and that dmr
    /// fills.
    /// </summary>
    internal static unsafe void def(nb* _Al, bu* _Ptr, bu* i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    /// <summary>
    /// Pair move for bq records, the elements walked by dlq and dfl and filled by dmq.
    /// </summary>
    internal static unsafe void deg(nd* _Al, bq* _Ptr, bq* i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    /// <summary>
    /// Pair move for bo records, walked by dlr and dfz and filled by dmn.
    /// </summary>
    internal static unsafe void deh(nr* _Al, bo* _Ptr, bo* i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    internal static unsafe lj* dej(lj* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Zeroes the first three 32-bit words of i and returns i. This is the all-zero three-word
    /// state that dlo through dlv also leave behind.
    /// </summary>
    internal static unsafe mi* dek(mi* i, _One_then_variadic_args_t __unnamed000, lj* _Val1)
    {
        *((int*)i + 0) = 0;
        *((int*)i + 1) = 0;
        *((int*)i + 2) = 0;
        return i;
    }

    /// <summary>
    /// Pair move for bm records, walked by dls and dga and filled by dmm.
    /// </summary>
    internal static unsafe void del(nt* _Al, bm* _Ptr, bm* i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    /// <summary>
    /// Pair move for bi records, walked by dlt and dgb and filled by dmk.
    /// </summary>
    internal static unsafe void dem(nn* _Al, bi* _Ptr, bi* i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    /// <summary>
    /// Pair move for bg records, walked by dlu and dgc and filled by dmb.
    /// </summary>
    internal static unsafe void den(np* _Al, bg* _Ptr, bg* i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    /// <summary>
    /// Pair move for bc records, walked by dlv and dfu and filled by dmg.
    /// </summary>
    internal static unsafe void deo(nf* _Al, bc* _Ptr, bc* i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
            *((int*)_Ptr + 1) = *((int*)i + 1);
            *((int*)i + 0) = 0;
            *((int*)i + 1) = 0;
        }

        return;
    }

    /// <summary>
    /// Returns true for every pair of arguments, without reading either one.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dep(lm* _Left, lm* _Right)
    {
        return true;
    }

    internal static unsafe lm* deq(lm* _Arg)
    {
        return _Arg;
    }

    internal static unsafe mr* dev(mr* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns at once without touching either range.
    /// </summary>
    internal static unsafe void cyf(lm* _Left, lm* _Right, cg __unnamed002)
    {
        return;
    }

    internal static unsafe void dew(ms* _Al, char** _Ptr)
    {
        return;
    }

    internal static unsafe mo* dex(mo* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void dez(mr* _Al, sbyte** _Ptr)
    {
        return;
    }

    internal static unsafe sbyte** dfa(sbyte** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies one 32-bit word from i into _Ptr when _Ptr is non-null. Unlike the pair moves, the
    /// source word is not cleared.
    /// </summary>
    internal static unsafe void dfb(mr* _Al, sbyte** _Ptr, sbyte** i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
        }

        return;
    }

    internal static unsafe _Ref_count_base** dfc(_Ref_count_base** _Arg)
    {
        return _Arg;
    }

    internal static unsafe fl** dfe(fl** _Arg)
    {
        return _Arg;
    }

    internal static unsafe Genre** dff(Genre** _Arg)
    {
        return _Arg;
    }

    internal static unsafe fm** dfg(fm** _Arg)
    {
        return _Arg;
    }

    internal static unsafe Publisher** dfh(Publisher** _Arg)
    {
        return _Arg;
    }

    internal static unsafe fr** dfi(fr** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Visits each eight-byte record in [_First, _Last) and passes its nonzero second word to bvg;
    /// word 0 is never read. Equal pointers mean an empty range, and nothing happens.
    /// </summary>
    internal static unsafe void dfj(bu* _First, bu* _Last, kl* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            // The cursor starts at the second word of the first record, so every read lands on the
            // control word rather than the object pointer.
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                // Steps two words, one record. The loop ends when the word before the cursor,
                // which is the start of the next record, equals _Last. Example: _First at 100 and
                // _Last at 116 reads 104, then 112; the cursor then reaches 120, and 116 equals
                // _Last, so two records are visited. The distance must be a multiple of 8 for the
                // test to match.
                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    internal static unsafe fn** dfk(fn** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same record walk as dfj, over bq records.
    /// </summary>
    internal static unsafe void dfl(bq* _First, bq* _Last, kr* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    internal static unsafe fo** dfm(fo** _Arg)
    {
        return _Arg;
    }

    internal static unsafe ay** dfo(ay** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same record walk as dfj, over bc records.
    /// </summary>
    internal static unsafe void dfu(bc* _First, bc* _Last, kv* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    internal static unsafe ms* dfv(ms* _Arg)
    {
        return _Arg;
    }

    internal static unsafe char** dfw(char** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same single-word copy as dfb for char slots; the source is left as it was.
    /// </summary>
    internal static unsafe void dfx(ms* _Al, char** _Ptr, char** i)
    {
        if (_Ptr != default)
        {
            *((int*)_Ptr + 0) = *((int*)i + 0);
        }

        return;
    }

    /// <summary>
    /// Same record walk as dfj, over cd records.
    /// </summary>
    internal static unsafe void dfy(cd* _First, cd* _Last, ie* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    /// <summary>
    /// Same record walk as dfj, over bo records.
    /// </summary>
    internal static unsafe void dfz(bo* _First, bo* _Last, lb* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    /// <summary>
    /// Same record walk as dfj, over bm records.
    /// </summary>
    internal static unsafe void dga(bm* _First, bm* _Last, lf* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    /// <summary>
    /// Same record walk as dfj, over bi records.
    /// </summary>
    internal static unsafe void dgb(bi* _First, bi* _Last, iu* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    /// <summary>
    /// Same record walk as dfj, over bg records.
    /// </summary>
    internal static unsafe void dgc(bg* _First, bg* _Last, jl* _Al, cr __unnamed003)
    {
        if (_First != _Last)
        {
            var i = (uint*)((int*)_First + 1);
            do
            {
                var n = *((int*)i + 0);
                if (n != 0)
                {
                    bvg((uint)n);
                }

                i = (uint*)((int*)i + 2);
            }
            while (((int*)i - 1) != (int*)_Last);
        }

        return;
    }

    internal static unsafe fl* dgd(fl* _Val)
    {
        return _Val;
    }

    internal static unsafe fm* dge(fm* _Val)
    {
        return _Val;
    }

    internal static unsafe fr* dgf(fr* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Runs cii on i. When bit 0 of A_0 is set, it then calls delete(i, 12). It returns i in both
    /// cases. Example: A_0 = 1 or 3 cleans up and deletes, while A_0 = 0 or 2 only cleans up.
    /// </summary>
    internal static unsafe void* dgg(ay* i, uint A_0)
    {
        cii(i);

        // Only bit 0 is tested; the higher bits of A_0 have no effect.
        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern with dls, which empties the three-word buffer at i. The size 12 passed to
    /// delete matches those three 32-bit words.
    /// </summary>
    internal static unsafe void* dgh(fo* i, uint A_0)
    {
        dls(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern, emptying the buffer with dlr.
    /// </summary>
    internal static unsafe void* dgi(fn* i, uint A_0)
    {
        dlr(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern, emptying the buffer with dlv.
    /// </summary>
    internal static unsafe void* dgj(fr* i, uint A_0)
    {
        dlv(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern, emptying the buffer with dlq.
    /// </summary>
    internal static unsafe void* dgk(fm* i, uint A_0)
    {
        dlq(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern, emptying the buffer with dlp.
    /// </summary>
    internal static unsafe void* dgl(fl* i, uint A_0)
    {
        dlp(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern, emptying the buffer with dlu.
    /// </summary>
    internal static unsafe void* dgm(fq* i, uint A_0)
    {
        dlu(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Runs bwf on the Thumbnail, then calls delete with size 136 when bit 0 of A_0 is set.
    /// </summary>
    internal static unsafe void* dgn(Thumbnail* i, uint A_0)
    {
        bwf(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 136);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern, emptying the buffer with dlt.
    /// </summary>
    internal static unsafe void* dgo(fp* i, uint A_0)
    {
        dlt(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Runs dgy on the Price, then calls delete with size 256 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgp(Price* i, uint A_0)
    {
        dgy(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 256);
        }

        return i;
    }

    /// <summary>
    /// Runs dgz on the FileInformation, then calls delete with size 96 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgq(FileInformation* i, uint A_0)
    {
        dgz(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 96);
        }

        return i;
    }

    /// <summary>
    /// Runs bvz on the Item, then calls delete with size 96 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgr(Item* i, uint A_0)
    {
        bvz(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 96);
        }

        return i;
    }

    /// <summary>
    /// Runs dha on the ItemDetail, then calls delete with size 264 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgs(ItemDetail* i, uint A_0)
    {
        dha(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 264);
        }

        return i;
    }

    /// <summary>
    /// Runs bwc on the Program, then calls delete with size 256 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgt(Program* i, uint A_0)
    {
        bwc(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 256);
        }

        return i;
    }

    /// <summary>
    /// Runs bwg on the ProgramDetail, then calls delete with size 552 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgu(ProgramDetail* i, uint A_0)
    {
        bwg(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 552);
        }

        return i;
    }

    /// <summary>
    /// Runs dhb on the BookMeta, then calls delete with size 424 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgv(BookMeta* i, uint A_0)
    {
        dhb(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 424);
        }

        return i;
    }

    /// <summary>
    /// Runs dhc on the BookAttribute, then calls delete with size 104 when bit 0 is set.
    /// </summary>
    internal static unsafe void* dgw(BookAttribute* i, uint A_0)
    {
        dhc(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 104);
        }

        return i;
    }

    /// <summary>
    /// Same flag pattern, emptying the buffer with dlo.
    /// </summary>
    internal static unsafe void* dgx(fj* i, uint A_0)
    {
        dlo(i);

        if ((A_0 & 1) != default)
        {
            delete(i, 12);
        }

        return i;
    }

    /// <summary>
    /// Reads the fj pointer stored in word 3 of i (byte offset 12 with 4-byte slots). If it is
    /// non-null, the buffer is emptied with dlo and then delete is called with 12, the same steps
    /// dgx takes when bit 0 is set. A null slot does nothing.
    /// </summary>
    internal static unsafe void dhe(qt* i)
    {
        var n = *((fj**)i + 3);
        if (n != default)
        {
            dlo(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for a BookAttribute in word 3: dhc runs first, then delete is called with 104.
    /// </summary>
    internal static unsafe void dhh(qu* i)
    {
        var n = *((BookAttribute**)i + 3);
        if (n != default)
        {
            dhc(n);
            delete(n, 104);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for a BookMeta in word 3: dhb, then delete with 424.
    /// </summary>
    internal static unsafe void dhk(qv* i)
    {
        var n = *((BookMeta**)i + 3);
        if (n != default)
        {
            dhb(n);
            delete(n, 424);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for a ProgramDetail in word 3: bwg, then delete with 552.
    /// </summary>
    internal static unsafe void dhn(qw* i)
    {
        var n = *((ProgramDetail**)i + 3);
        if (n != default)
        {
            bwg(n);
            delete(n, 552);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for a Program in word 3: bwc, then delete with 256.
    /// </summary>
    internal static unsafe void dhq(qx* i)
    {
        var n = *((Program**)i + 3);
        if (n != default)
        {
            bwc(n);
            delete(n, 256);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an ItemDetail in word 3: dha, then delete with 264.
    /// </summary>
    internal static unsafe void dht(qy* i)
    {
        var n = *((ItemDetail**)i + 3);
        if (n != default)
        {
            dha(n);
            delete(n, 264);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an Item in word 3: bvz, then delete with 96.
    /// </summary>
    internal static unsafe void dhw(qz* i)
    {
        var n = *((Item**)i + 3);
        if (n != default)
        {
            bvz(n);
            delete(n, 96);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for a FileInformation in word 3: dgz, then delete with 96.
    /// </summary>
    internal static unsafe void dhz(ra* i)
    {
        var n = *((FileInformation**)i + 3);
        if (n != default)
        {
            dgz(n);
            delete(n, 96);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for a Price in word 3: dgy, then delete with 256.
    /// </summary>
    internal static unsafe void dic(rb* i)
    {
        var n = *((Price**)i + 3);
        if (n != default)
        {
            dgy(n);
            delete(n, 256);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an fp in word 3: dlt, then delete with 12.
    /// </summary>
    internal static unsafe void dif(rc* i)
    {
        var n = *((fp**)i + 3);
        if (n != default)
        {
            dlt(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for a Thumbnail in word 3: bwf, then delete with 136.
    /// </summary>
    internal static unsafe void dii(rd* i)
    {
        var n = *((Thumbnail**)i + 3);
        if (n != default)
        {
            bwf(n);
            delete(n, 136);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an fq in word 3: dlu, then delete with 12.
    /// </summary>
    internal static unsafe void dir(rm* i)
    {
        var n = *((fq**)i + 3);
        if (n != default)
        {
            dlu(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an fl in word 3: dlp, then delete with 12.
    /// </summary>
    internal static unsafe void diu(sa* i)
    {
        var n = *((fl**)i + 3);
        if (n != default)
        {
            dlp(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an fm in word 3: dlq, then delete with 12.
    /// </summary>
    internal static unsafe void dix(sb* i)
    {
        var n = *((fm**)i + 3);
        if (n != default)
        {
            dlq(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an fr in word 3: dlv, then delete with 12.
    /// </summary>
    internal static unsafe void djd(sd* i)
    {
        var n = *((fr**)i + 3);
        if (n != default)
        {
            dlv(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an fn in word 3: dlr, then delete with 12.
    /// </summary>
    internal static unsafe void djg(se* i)
    {
        var n = *((fn**)i + 3);
        if (n != default)
        {
            dlr(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an fo in word 3: dls, then delete with 12.
    /// </summary>
    internal static unsafe void djj(sf* i)
    {
        var n = *((fo**)i + 3);
        if (n != default)
        {
            dls(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Same as dhe for an ay in word 3: cii, then delete with 12.
    /// </summary>
    internal static unsafe void djm(sg* i)
    {
        var n = *((ay**)i + 3);
        if (n != default)
        {
            cii(n);
            delete(n, 12);
        }

        return;
    }

    /// <summary>
    /// Empties the buffer at i through dlo without deleting i itself, unlike dgx with bit 0 set.
    /// </summary>
    internal static unsafe void djo(fj* i)
    {
        dlo(i);
        return;
    }

    internal static unsafe void djp(fl* i)
    {
        dlp(i);
        return;
    }

    internal static unsafe void djq(fm* i)
    {
        dlq(i);
        return;
    }

    internal static unsafe void djr(fn* i)
    {
        dlr(i);
        return;
    }

    /// <summary>
    /// Leaves i as it is and returns it; nothing is read from _Right.
    /// </summary>
    internal static unsafe lj* dbj(lj* i, lj* _Right)
    {
        return i;
    }

    internal static unsafe void djs(fo* i)
    {
        dls(i);
        return;
    }

    internal static unsafe void djt(fp* i)
    {
        dlt(i);
        return;
    }

    internal static unsafe void dju(fq* i)
    {
        dlu(i);
        return;
    }

    internal static unsafe void djv(fr* i)
    {
        dlv(i);
        return;
    }

    internal static unsafe mo* djw(mo* i, mo* _Right)
    {
        return i;
    }

    internal static unsafe lm* djx(lm* i, lm* _Right)
    {
        return i;
    }

    internal static unsafe lm* dbu(lm* i, lm* _Right)
    {
        return i;
    }

    /// <summary>
    /// Empties a three-word buffer: word 0 holds the start, word 1 the end and word 2 the capacity
    /// end, with eight-byte records. When the start is non-null, every record's nonzero second word
    /// goes to bvg. The start, the capacity in records and 8 are then passed to bul, and all three
    /// words are zeroed. Zeroing means a second call sees a null start and does nothing.
    /// </summary>
    internal static unsafe void dlo(fj* i)
    {
        // A zero start marks a buffer that holds no storage, so the whole body is skipped.
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (cd*)p;
            var x = *((cd**)i + 1);
            // When start equals end, the walk is skipped, but the storage is still passed to bul.
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (cd*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            // The count uses the capacity end, not the end, so bul receives the whole reservation.
            // Example: start 4096, end 4112 and capacity end 4128 visit two records, and bul gets
            // (4128 - 4096) / 8 = 4.
            bul(p, (uint)(*((uint*)i + 2) - p) / (uint)8, 8);
            *((fq**)i + 0) = default;
            *((cd**)i + 1) = default;
            *((cd**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// Same emptying sequence as dlo for bu records; dfj walks these records over an explicit
    /// range.
    /// </summary>
    internal static unsafe void dlp(fl* i)
    {
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (bu*)p;
            var x = *((bu**)i + 1);
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (bu*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            bul(p, ((*((uint*)i + 2) - p) / (uint)8), 8);
            *((fq**)i + 0) = default;
            *((bu**)i + 1) = default;
            *((bu**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// Same emptying sequence as dlo for bq records.
    /// </summary>
    internal static unsafe void dlq(fm* i)
    {
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (bq*)p;
            var x = *((bq**)i + 1);
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (bq*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            bul(p, ((*((uint*)i + 2) - p) / (uint)8), 8);
            *((fq**)i + 0) = default;
            *((bq**)i + 1) = default;
            *((bq**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// Same emptying sequence as dlo for bo records.
    /// </summary>
    internal static unsafe void dlr(fn* i)
    {
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (bo*)p;
            var x = *((bo**)i + 1);
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (bo*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            bul(p, ((*((uint*)i + 2) - p) / (uint)8), 8);
            *((fq**)i + 0) = default;
            *((bo**)i + 1) = default;
            *((bo**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// This two-argument dcs returns i unchanged and reads nothing from A_0.
    /// </summary>
    [SpecialName]
    internal static unsafe ng* dcs(ng* i, ng* A_0)
    {
        return i;
    }

    /// <summary>
    /// Same emptying sequence as dlo for bm records.
    /// </summary>
    internal static unsafe void dls(fo* i)
    {
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (bm*)p;
            var x = *((bm**)i + 1);
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (bm*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            bul(p, ((*((uint*)i + 2) - p) / (uint)8), 8);
            *((fq**)i + 0) = default;
            *((bm**)i + 1) = default;
            *((bm**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// Same emptying sequence as dlo for bi records.
    /// </summary>
    internal static unsafe void dlt(fp* i)
    {
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (bi*)p;
            var x = *((bi**)i + 1);
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (bi*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            bul(p, ((*((uint*)i + 2) - p) / (uint)8), 8);
            *((fq**)i + 0) = default;
            *((bi**)i + 1) = default;
            *((bi**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// Same emptying sequence as dlo for bg records.
    /// </summary>
    internal static unsafe void dlu(fq* i)
    {
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (bg*)p;
            var x = *((bg**)i + 1);
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (bg*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            bul(p, ((*((uint*)i + 2) - p) / (uint)8), 8);
            *((fq**)i + 0) = default;
            *((bg**)i + 1) = default;
            *((bg**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// Same emptying sequence as dlo for bc records.
    /// </summary>
    internal static unsafe void dlv(fr* i)
    {
        var p = *((uint*)i + 0);
        if (p != default)
        {
            var n = (bc*)p;
            var x = *((bc**)i + 1);
            if (n != x)
            {
                do
                {
                    var t = *((uint*)n + 1);
                    if (t != default)
                    {
                        bvg(t);
                    }

                    n = (bc*)((int*)n + 2);
                }
                while (n != x);
            }

            p = *((uint*)i + 0);
            bul(p, ((*((uint*)i + 2) - p) / (uint)8), 8);
            *((fq**)i + 0) = default;
            *((bc**)i + 1) = default;
            *((bc**)i + 2) = default;
        }

        return;
    }

    /// <summary>
    /// Returns true for any two arguments, without reading them.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dlw(mr* A_0, mr* A_1)
    {
        return true;
    }

    /// <summary>
    /// Replaces the pair at i with _Px and _Rx after handing the old nonzero word 1 to bvg, as dcp
    /// does; the new control word is stored before the object pointer.
    /// </summary>
    internal static unsafe void dlx(az* i, ay* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((ay**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Same replace sequence as dlx for a pair holding an fo pointer.
    /// </summary>
    internal static unsafe void dly(bn* i, fo* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((fo**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Same replace sequence as dlx for a pair holding an fn pointer.
    /// </summary>
    internal static unsafe void dlz(bp* i, fn* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((fn**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Same replace sequence as dlx for a pair holding an fr pointer.
    /// </summary>
    internal static unsafe void dma(bd* i, fr* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((fr**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Fills a bg record, the element type that dlu, dgc and den handle. The old word 1 goes to bvg
    /// when nonzero, then _Rx is stored in word 1 and the Publisher pointer in word 0. The word
    /// stored here is what dlu later passes to bvg.
    /// </summary>
    internal static unsafe void dmb(bg* i, Publisher* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((Publisher**)i + 0) = _Px;
        return;
    }

    /// <summary>
    /// Same replace sequence as dlx for a pair holding an fm pointer.
    /// </summary>
    internal static unsafe void dmc(br* i, fm* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((fm**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Same replace sequence as dlx for a pair holding an fl pointer.
    /// </summary>
    internal static unsafe void dmd(bv* i, fl* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((fl**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Same replace sequence as dlx for a pair holding an fq pointer.
    /// </summary>
    internal static unsafe void dme(bh* i, fq* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((fq**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Same replace sequence for a ba record holding a Genre pointer.
    /// </summary>
    internal static unsafe void dmf(ba* i, Genre* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((Genre**)i + 0) = _Px;
        return;
    }

    /// <summary>
    /// Fills a bc record, the element type of dlv and dfu, with an Author pointer and _Rx, after
    /// passing the old nonzero word 1 to bvg.
    /// </summary>
    internal static unsafe void dmg(bc* i, Author* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((Author**)i + 0) = _Px;
        return;
    }

    /// <summary>
    /// Returns i unchanged; A_0 is not read.
    /// </summary>
    internal static unsafe _Any_tag* dmj(_Any_tag* i, output_iterator_tag* A_0)
    {
        return i;
    }

    /// <summary>
    /// Fills a bi record, walked by dlt and dgb, with a Thumbnail pointer and _Rx after releasing
    /// the old word 1 through bvg.
    /// </summary>
    internal static unsafe void dmk(bi* i, Thumbnail* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((Thumbnail**)i + 0) = _Px;
        return;
    }

    /// <summary>
    /// Same replace sequence as dlx for a pair holding an fp pointer.
    /// </summary>
    internal static unsafe void dml(bj* i, fp* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((fp**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Fills a bm record, walked by dls and dga, with a Price pointer and _Rx after passing the old
    /// nonzero word 1 to bvg.
    /// </summary>
    internal static unsafe void dmm(bm* i, Price* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((Price**)i + 0) = _Px;
        return;
    }

    /// <summary>
    /// Fills a bo record, walked by dlr and dfz, with a FileInformation pointer and _Rx, in the
    /// same order.
    /// </summary>
    internal static unsafe void dmn(bo* i, FileInformation* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((FileInformation**)i + 0) = _Px;
        return;
    }

    /// <summary>
    /// Fills a bq record, walked by dlq and dfl, with an Item pointer and _Rx, in the same order.
    /// </summary>
    internal static unsafe void dmq(bq* i, Item* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((Item**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Fills a bu record, walked by dlp and dfj, with an ItemDetail pointer and _Rx, in the same
    /// order.
    /// </summary>
    internal static unsafe void dmr(bu* i, ItemDetail* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((ItemDetail**)i + 0) = _Px;

        return;
    }

    /// <summary>
    /// Same replace sequence for a bz record holding a Program pointer.
    /// </summary>
    internal static unsafe void dmu(bz* i, Program* _Px, _Ref_count_base* _Rx)
    {
        var n = *((uint*)i + 1);
        if (n != 0)
        {
            bvg(n);
        }

        *((_Ref_count_base**)i + 1) = _Rx;
        *((Program**)i + 0) = _Px;

        return;
    }
}
