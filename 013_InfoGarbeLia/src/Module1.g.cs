internal partial class Module1
{
    internal static unsafe void dmv(std.cb* self, common_information.ProgramDetail* _Px, std._Ref_count_base* _Rx)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Rx;
        *(int*)self = (int)_Px;
    }


    internal static unsafe void dmw(std.cc* self, common_information.BookMeta* _Px, std._Ref_count_base* _Rx)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Rx;
        *(int*)self = (int)_Px;
    }


    internal static unsafe void dmx(std.cd* self, common_information.BookAttribute* _Px, std._Ref_count_base* _Rx)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Rx;
        *(int*)self = (int)_Px;
    }


    internal static unsafe void dmy(std.ce* self, std.fj* _Px, std._Ref_count_base* _Rx)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Rx;
        *(int*)self = (int)_Px;
    }


    internal static unsafe void dmz(std.nl* self, std.cd* _Ptr, std.cd* source)
    {
        if (_Ptr != (std.cd*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe void dna(std.nb* self, std.bu* _Ptr, std.bu* source)
    {
        if (_Ptr != (std.bu*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe void dnb(std.nd* self, std.bq* _Ptr, std.bq* source)
    {
        if (_Ptr != (std.bq*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe void dnc(std.nr* self, std.bo* _Ptr, std.bo* source)
    {
        if (_Ptr != (std.bo*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe void dne(std.nt* self, std.bm* _Ptr, std.bm* source)
    {
        if (_Ptr != (std.bm*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe void dnf(std.nn* self, std.bi* _Ptr, std.bi* source)
    {
        if (_Ptr != (std.bi*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe void dng(std.np* self, std.bg* _Ptr, std.bg* source)
    {
        if (_Ptr != (std.bg*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe void dnh(std.nf* self, std.bc* _Ptr, std.bc* source)
    {
        if (_Ptr != (std.bc*)0u)
        {
            *(int*)_Ptr = *(int*)source;
            *(int*)((int)_Ptr + 4) = *(int*)((int)source + 4);
            *(int*)source = 0;
            *(int*)((int)source + 4) = 0;
        }
    }


    internal static unsafe std.bu* dni(std.bu* _Src)
    {
        return _Src;
    }


    internal static unsafe std.bu** dnk(std.bu** _Dest, std.bu* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe std.bq* dnl(std.bq* _Src)
    {
        return _Src;
    }


    internal static unsafe std.bq** dnn(std.bq** _Dest, std.bq* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe std.bc* dno(std.bc* _Src)
    {
        return _Src;
    }


    internal static unsafe std.bc** dnq(std.bc** _Dest, std.bc* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe void dnr(std.ms* self, char** _Ptr)
    {
    }

    internal static unsafe void dns(std.mr* self, sbyte** _Ptr)
    {
    }

    internal static unsafe void dnt(std.mr* self, sbyte** _Ptr, sbyte** source)
    {
        if (_Ptr != (sbyte**)0u)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.cd* dnu(std.cd* _Src)
    {
        return _Src;
    }


    internal static unsafe std.cd** dnw(std.cd** _Dest, std.cd* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe void dnx(std.kl* self, std.bu* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dny(std.kr* self, std.bq* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe std.bo* dnz(std.bo* _Src)
    {
        return _Src;
    }


    internal static unsafe std.bo** dob(std.bo** _Dest, std.bo* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe std.ax* doc(std.ax* _Src)
    {
        return _Src;
    }


    internal static unsafe std.ax** doe(std.ax** _Dest, std.ax* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe std.bm* dog(std.bm* _Src)
    {
        return _Src;
    }


    internal static unsafe std.bm** doi(std.bm** _Dest, std.bm* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe std.bi* doj(std.bi* _Src)
    {
        return _Src;
    }


    internal static unsafe std.bi** dol(std.bi** _Dest, std.bi* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe std.bg* dom(std.bg* _Src)
    {
        return _Src;
    }


    internal static unsafe std.bg** doo(std.bg** _Dest, std.bg* _Src)
    {
        *(int*)_Dest = (int)_Src;
        return _Dest;
    }


    internal static unsafe void dop(std.kv* self, std.bc* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void doq(std.ms* self, char** _Ptr, char** source)
    {
        if (_Ptr != (char**)0u)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }


    internal static unsafe void dor(std.ie* self, std.cd* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dos(std.lb* self, std.bo* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dot(std.lf* self, std.bm* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dou(std.iu* self, std.bi* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dov(std.jl* self, std.bg* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dow(std.ih* self, std.fj* _Other_ptr, std._Ref_count_base* _Other_rep)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Other_rep;
        *(int*)self = (int)_Other_ptr;
    }


    internal static unsafe void dox(std.ii* self, common_information.BookAttribute* _Other_ptr, std._Ref_count_base* _Other_rep)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Other_rep;
        *(int*)self = (int)_Other_ptr;
    }


    internal static unsafe void doy(std.ij* self, common_information.BookMeta* _Other_ptr, std._Ref_count_base* _Other_rep)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Other_rep;
        *(int*)self = (int)_Other_ptr;
    }


    internal static unsafe void doz(std.iw* self, std.fp* _Other_ptr, std._Ref_count_base* _Other_rep)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Other_rep;
        *(int*)self = (int)_Other_ptr;
    }


    internal static unsafe void dpa(std.ix* self, common_information.Thumbnail* _Other_ptr, std._Ref_count_base* _Other_rep)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Other_rep;
        *(int*)self = (int)_Other_ptr;
    }


    internal static unsafe void dpb(std.jn* self, std.fq* _Other_ptr, std._Ref_count_base* _Other_rep)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        *(int*)((int)self + 4) = (int)_Other_rep;
        *(int*)self = (int)_Other_ptr;
    }


    internal static unsafe std.bu* dpc(std.bx* self)
    {
        return (std.bu*)(*(int*)self);
    }


    internal static unsafe std.bq* dpd(std.bt* self)
    {
        return (std.bq*)(*(int*)self);
    }


    internal static unsafe std.bc* dpe(std.bf* self)
    {
        return (std.bc*)(*(int*)self);
    }


    internal static unsafe std._Any_tag* dpq(std._Any_tag* self, std.cg* tag)
    {
        return self;
    }


    internal static unsafe void dpx(std.nb* _Al, std.bu* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dpy(std.nd* _Al, std.bq* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dqk(std.nf* _Al, std.bc* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dql(std.nl* _Al, std.cd* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dqm(std.nr* _Al, std.bo* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dqn(std.nt* _Al, std.bm* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dqo(std.nn* _Al, std.bi* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dqp(std.np* _Al, std.bg* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe std.ax* dqt(std.ax* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void dra(std.nb* self, std.bu* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void drb(std.nd* self, std.bq* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void drd(std.nf* self, std.bc* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dre(std.nl* self, std.cd* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void drf(std.nr* self, std.bo* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void drg(std.nt* self, std.bm* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void drh(std.nn* self, std.bi* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void dri(std.np* self, std.bg* _Ptr)
    {
        uint rep = (uint)(*(int*)((int)_Ptr + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
    }


    internal static unsafe void* drj(std.bu* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe void* drk(std.bq* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe void* drm(std.bc* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe void* drn(std.cd* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe void* dro(std.bo* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe void* drp(std.bm* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe void* drq(std.bi* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe void* drr(std.bg* self, uint flags)
    {
        uint rep = (uint)(*(int*)((int)self + 4));
        if (rep != 0u)
        {
            bvg(rep);
        }
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 8u);
        }
        return (void*)self;
    }


    internal static unsafe std.bw* drs(std.bw* self)
    {
        return self;
    }


    internal static unsafe std.bw* drt(std.bw* self)
    {
        return self;
    }


    internal static unsafe std.bw* dru(std.bw* self, std.bu* _Val)
    {
        iqu((std.fl*)(*(int*)self), _Val);
        return self;
    }


    internal static unsafe std.bs* drv(std.bs* self)
    {
        return self;
    }


    internal static unsafe std.bs* drw(std.bs* self)
    {
        return self;
    }


    internal static unsafe std.bs* drx(std.bs* self, std.bq* _Val)
    {
        iqx((std.fm*)(*(int*)self), _Val);
        return self;
    }


    internal static unsafe std.be* dry(std.be* self)
    {
        return self;
    }


    internal static unsafe std.be* drz(std.be* self)
    {
        return self;
    }


    internal static unsafe std.be* dsa(std.be* self, std.bc* _Val)
    {
        irk((std.fr*)(*(int*)self), _Val);
        return self;
    }

    internal static unsafe void iqu(std.fl* self, std.bu* _Val)
    {
        std.bu* slot;
        uint last = (uint)(*(int*)((int)self + 4));
        std.bu* target;
        int inside;
        if ((uint)_Val >= last || (uint)(*(int*)self) > (uint)_Val)
        {
            inside = 0;
        }
        else
        {
            inside = 1;
        }
        if ((byte)inside != 0)
        {
            uint index = (uint)(((int)_Val - *(int*)self) >> 3);
            if (last == (uint)(*(int*)((int)self + 8)))
            {
                cgn(self, 1u);
            }
            target = (std.bu*)(*(int*)((int)self + 4));
            if (target != (std.bu*)0u)
            {
                byc(target, (int)(index * 8u) + *(int*)self);
            }
            *(int*)((int)self + 4) = *(int*)((int)self + 4) + 8;
        }
        else
        {
            if (last == (uint)(*(int*)((int)self + 8)))
            {
                cgn(self, 1u);
            }
            slot = (std.bu*)(*(int*)((int)self + 4));
            if (slot != (std.bu*)0u)
            {
                *(int*)slot = 0;
                *(int*)((int)slot + 4) = 0;
                cvj((std.im*)slot, (std.im*)_Val);
            }
            *(int*)((int)self + 4) = *(int*)((int)self + 4) + 8;
        }
    }


    internal static unsafe void iqx(std.fm* self, std.bq* _Val)
    {
        std.bq* slot;
        uint last = (uint)(*(int*)((int)self + 4));
        std.bq* target;
        int inside;
        if ((uint)_Val >= last || (uint)(*(int*)self) > (uint)_Val)
        {
            inside = 0;
        }
        else
        {
            inside = 1;
        }
        if ((byte)inside != 0)
        {
            uint index = (uint)(((int)_Val - *(int*)self) >> 3);
            if (last == (uint)(*(int*)((int)self + 8)))
            {
                che(self, 1u);
            }
            target = (std.bq*)(*(int*)((int)self + 4));
            if (target != (std.bq*)0u)
            {
                byr(target, (int)(index * 8u) + *(int*)self);
            }
            *(int*)((int)self + 4) = *(int*)((int)self + 4) + 8;
        }
        else
        {
            if (last == (uint)(*(int*)((int)self + 8)))
            {
                che(self, 1u);
            }
            slot = (std.bq*)(*(int*)((int)self + 4));
            if (slot != (std.bq*)0u)
            {
                *(int*)slot = 0;
                *(int*)((int)slot + 4) = 0;
                cvr((std.io*)slot, (std.io*)_Val);
            }
            *(int*)((int)self + 4) = *(int*)((int)self + 4) + 8;
        }
    }


    internal static unsafe void irk(std.fr* self, std.bc* _Val)
    {
        std.bc* slot;
        uint last = (uint)(*(int*)((int)self + 4));
        std.bc* target;
        int inside;
        if ((uint)_Val >= last || (uint)(*(int*)self) > (uint)_Val)
        {
            inside = 0;
        }
        else
        {
            inside = 1;
        }
        if ((byte)inside != 0)
        {
            uint index = (uint)(((int)_Val - *(int*)self) >> 3);
            if (last == (uint)(*(int*)((int)self + 8)))
            {
                cjd(self, 1u);
            }
            target = (std.bc*)(*(int*)((int)self + 4));
            if (target != (std.bc*)0u)
            {
                cbe(target, (std.bc*)((int)(index * 8u) + *(int*)self));
            }
            *(int*)((int)self + 4) = *(int*)((int)self + 4) + 8;
        }
        else
        {
            if (last == (uint)(*(int*)((int)self + 8)))
            {
                cjd(self, 1u);
            }
            slot = (std.bc*)(*(int*)((int)self + 4));
            if (slot != (std.bc*)0u)
            {
                *(int*)slot = 0;
                *(int*)((int)slot + 4) = 0;
                cxl((std.iy*)slot, (std.iy*)_Val);
            }
            *(int*)((int)self + 4) = *(int*)((int)self + 4) + 8;
        }
    }


    internal static unsafe std.bu* dsb(std.bu* _Val)
    {
        return _Val;
    }


    internal static unsafe void dsc(std.kl* self, std.bu* _Ptr, std.bu* source)
    {
        if (_Ptr != (std.bu*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvj((std.im*)_Ptr, (std.im*)source);
        }
    }


    internal static unsafe void dsd(std.kl* self, std.bu* _Ptr, std.bu* source)
    {
        if (_Ptr != (std.bu*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvj((std.im*)_Ptr, (std.im*)source);
        }
    }


    internal static unsafe std.bq* dse(std.bq* _Val)
    {
        return _Val;
    }


    internal static unsafe void dsf(std.kr* self, std.bq* _Ptr, std.bq* source)
    {
        if (_Ptr != (std.bq*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvr((std.io*)_Ptr, (std.io*)source);
        }
    }


    internal static unsafe void dsg(std.kr* self, std.bq* _Ptr, std.bq* source)
    {
        if (_Ptr != (std.bq*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvr((std.io*)_Ptr, (std.io*)source);
        }
    }


    internal static unsafe std.bc* dsh(std.bc* _Val)
    {
        return _Val;
    }


    internal static unsafe void dsi(std.kv* self, std.bc* _Ptr, std.bc* source)
    {
        if (_Ptr != (std.bc*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cxl((std.iy*)_Ptr, (std.iy*)source);
        }
    }


    internal static unsafe void dsj(std.kv* self, std.bc* _Ptr, std.bc* source)
    {
        if (_Ptr != (std.bc*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cxl((std.iy*)_Ptr, (std.iy*)source);
        }
    }


    internal static unsafe std.bu* dsk(std.bu* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void dsl(std.nb* _Al, std.bu* _Ptr, std.bu* source)
    {
        if (_Ptr != (std.bu*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvj((std.im*)_Ptr, (std.im*)source);
        }
    }


    internal static unsafe std.bu* dsm(std.bu* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void dsn(std.nb* _Al, std.bu* _Ptr, std.bu* source)
    {
        if (_Ptr != (std.bu*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvj((std.im*)_Ptr, (std.im*)source);
        }
    }


    internal static unsafe std.bq* dso(std.bq* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void dsp(std.nd* _Al, std.bq* _Ptr, std.bq* source)
    {
        if (_Ptr != (std.bq*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvr((std.io*)_Ptr, (std.io*)source);
        }
    }


    internal static unsafe std.bq* dsq(std.bq* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void dsr(std.nd* _Al, std.bq* _Ptr, std.bq* source)
    {
        if (_Ptr != (std.bq*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvr((std.io*)_Ptr, (std.io*)source);
        }
    }


    internal static unsafe std.bc* dss(std.bc* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void dst(std.nf* _Al, std.bc* _Ptr, std.bc* source)
    {
        if (_Ptr != (std.bc*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cxl((std.iy*)_Ptr, (std.iy*)source);
        }
    }


    internal static unsafe std.bc* dsu(std.bc* _Arg)
    {
        return _Arg;
    }


    internal static unsafe void dsv(std.nf* _Al, std.bc* _Ptr, std.bc* source)
    {
        if (_Ptr != (std.bc*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cxl((std.iy*)_Ptr, (std.iy*)source);
        }
    }


    internal static unsafe void dsw(std.nb* self, std.bu* _Ptr, std.bu* source)
    {
        if (_Ptr != (std.bu*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvj((std.im*)_Ptr, (std.im*)source);
        }
    }


    internal static unsafe void dsx(std.nb* self, std.bu* _Ptr, std.bu* source)
    {
        if (_Ptr != (std.bu*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvj((std.im*)_Ptr, (std.im*)source);
        }
    }


    internal static unsafe void dsy(std.nd* self, std.bq* _Ptr, std.bq* source)
    {
        if (_Ptr != (std.bq*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvr((std.io*)_Ptr, (std.io*)source);
        }
    }


    internal static unsafe void dsz(std.nd* self, std.bq* _Ptr, std.bq* source)
    {
        if (_Ptr != (std.bq*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cvr((std.io*)_Ptr, (std.io*)source);
        }
    }


    internal static unsafe void dta(std.nf* self, std.bc* _Ptr, std.bc* source)
    {
        if (_Ptr != (std.bc*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cxl((std.iy*)_Ptr, (std.iy*)source);
        }
    }


    internal static unsafe void dtb(std.nf* self, std.bc* _Ptr, std.bc* source)
    {
        if (_Ptr != (std.bc*)0u)
        {
            *(int*)_Ptr = 0;
            *(int*)((int)_Ptr + 4) = 0;
            cxl((std.iy*)_Ptr, (std.iy*)source);
        }
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.ce* bwu(std.ce* self, std.ce* _Other)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        dtd((std.ih*)self, (std.ih*)_Other);
        return self;
    }


    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.cd* bwz(std.cd* self, std.cd* _Other)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        dte((std.ii*)self, (std.ii*)_Other);
        return self;
    }


    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.cc* bxc(std.cc* self, std.cc* _Other)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        dtf((std.ij*)self, (std.ij*)_Other);
        return self;
    }


    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.bj* bzz(std.bj* self, std.bj* _Other)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        dtg((std.iw*)self, (std.iw*)_Other);
        return self;
    }


    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static unsafe std.bi* cae(std.bi* self, std.bi* _Other)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        dth((std.ix*)self, (std.ix*)_Other);
        return self;
    }


    internal static unsafe void* dtn(CDatabase* self, uint flags)
    {
        hkn(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 12u);
        }
        return (void*)self;
    }


    internal static unsafe void dts(DBBase* self)
    {
    }


    internal static unsafe void dtt(DBBase* self)
    {
        aza = aza - 1;
        if (aza <= 0)
        {
            aza = 0;
            uint handle = (uint)(*(int*)((int)self + 4));
            if (handle != 0u)
            {
                hky((CDatabase*)handle);
                CDatabase* database = (CDatabase*)(*(int*)((int)self + 4));
                if (database != (CDatabase*)0u)
                {
                    hkn(database);
                    delete((void*)database, 12u);
                }
                *(int*)((int)self + 4) = 0;
            }
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dtu(DBBase* self)
    {
    	return dtu(self, true);
    }


    internal static unsafe void* dtv(CDatabaseSync* self, uint flags)
    {
        hkp(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 12u);
        }
        return (void*)self;
    }


    internal static unsafe void dtw(DBBase* self)
    {
        aza = 0;
        hky((CDatabase*)(*(int*)((int)self + 4)));
        CDatabase* database = (CDatabase*)(*(int*)((int)self + 4));
        if (database != (CDatabase*)0u)
        {
            hkn(database);
            delete((void*)database, 12u);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dtx(DBBase* self)
    {
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dty(std.yr* self, std.yr* _Right)
    {
        return (byte)((int)(byte)(*(int*)self == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }


    internal static unsafe std.ax* dua(std.ys* self)
    {
        return (std.ax*)(*(int*)self);
    }


    internal static unsafe std.ys* dub(std.ay* self, std.ys* result)
    {
        *(int*)result = *(int*)((int)self + 4);
        return result;
    }


    internal static unsafe std.ys* duc(std.ay* self, std.ys* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dud(std.yr* self, std.yr* _Right)
    {
        return (byte)((byte)(*(int*)self == *(int*)_Right ? 1 : 0) != 0 ? 1 : 0) != 0;
    }


    internal static unsafe std.ax* due(std.yr* self)
    {
        return (std.ax*)(*(int*)self);
    }


    internal static unsafe std.ys* dtz(std.ys* self)
    {
        *(int*)self = *(int*)self + 24;
        return self;
    }

}
