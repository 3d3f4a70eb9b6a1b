// Stand-in for the native core under 013_InfoGarbeLia (Info.GarbeLia): declarations only, of the native
// types and functions that the decompiled helper code Module1*.cs names, so that it compiles. None of them has
// behaviour of its own (the types are empty, the functions are imported from the absent native core, not
// ported); no wrapper calls this code.
using System.Runtime.InteropServices;
using System.Security;

namespace library_information {
	internal struct DownloadInformation { }
}
namespace picojson {
	/// <summary>
	/// picojson's value holds a type tag and a storage union, but this struct is empty (one byte in
	/// C#), so only pointers to it have any use here.
	/// </summary>
	internal struct value { }
}
namespace synchronizer {
	internal struct SyncCallbackCLI { }
}
namespace std {
	internal struct _Any_tag { }
	internal struct _Container_base0 { }
	internal struct _Nil { }
	/// <summary>
	/// The standard library's _Ref_count_base carries its use and weak counts and a vtable, but
	/// this struct has no fields, so code here can pass pointers to it without reading or sizing
	/// it.
	/// </summary>
	internal struct _Ref_count_base { }
	internal struct _Zero_then_variadic_args_t { }
	internal struct aaa { }
	internal struct aab { }
	internal struct aac { }
	internal struct aad { }
	internal struct aae { }
	internal struct aaf { }
	internal struct aag { }
	internal struct aah { }
	internal struct aai { internal enum _Initfl { _Openfl = 1 } }
	internal struct aaj { }
	internal struct aak { }
	internal struct aal { }
	internal struct aam { }
	internal struct aan { }
	internal struct aao { }
	internal struct aap { }
	internal struct aar { }
	internal struct aas { }
	internal struct aat { }
	internal struct aau { }
	internal struct aav { }
	internal struct aaw { }
	internal struct aax { }
	internal struct aay { }
	internal struct aaz { }
	internal struct aba { }
	internal struct abb { }
	internal struct abc { }
	internal struct abd { }
	internal struct abe { }
	internal struct ax { }
	internal struct ay { }
	internal struct az { }
	internal struct ba { }
	internal struct bb { }
	internal struct bc { }
	internal struct bd { }
	internal struct be { }
	internal struct bf { }
	internal struct bg { }
	internal struct bh { }
	internal struct bi { }
	internal struct bj { }
	internal struct bk { }
	internal struct bl { }
	internal struct bm { }
	internal struct bn { }
	internal struct bo { }
	internal struct bp { }
	internal struct bq { }
	internal struct br { }
	internal struct bs { }
	internal struct bt { }
	internal struct bu { }
	internal struct bv { }
	internal struct bw { }
	internal struct bx { }
	internal struct bz { }
	internal struct ca { }
	internal struct cb { }
	internal struct cc { }
	internal struct cd { }
	internal struct ce { }
	internal struct cf { }
	internal struct cg { }
	/// <summary>
	/// codecvt_base in the standard library derives from locale::facet and so has a reference count
	/// and a vtable, but this declaration is empty and gives only a type name for the pointer that
	/// hlp takes.
	/// </summary>
	internal struct codecvt_base { }
	internal struct cq { }
	internal struct el { }
	internal struct fi { }
	internal struct fj { }
	internal struct fk { }
	internal struct fl { }
	internal struct fm { }
	internal struct fn { }
	internal struct fo { }
	internal struct fp { }
	internal struct fq { }
	internal struct fr { }
	internal struct fs { }
	internal struct fy { }
	internal struct gm { }
	internal struct hf { }
	internal struct hg { }
	internal struct hn { }
	internal struct ho { }
	internal struct hr { }
	internal struct hs { }
	internal struct hv { internal struct _Bxty { } }
	internal struct hw { internal struct _Bxty { } }
	internal struct ib { }
	internal struct ic { }
	internal struct ie { }
	internal struct ih { }
	internal struct ii { }
	internal struct ij { }
	internal struct ik { }
	internal struct il { }
	internal struct im { }
	internal struct io { }
	internal struct ip { }
	internal struct iq { }
	internal struct ir { }
	internal struct it { }
	internal struct iu { }
	internal struct iw { }
	internal struct ix { }
	internal struct iy { }
	internal struct jd { }
	internal struct jk { }
	internal struct jl { }
	internal struct jn { }
	internal struct jx { }
	internal struct jy { }
	internal struct kf { }
	internal struct kg { }
	internal struct kh { }
	internal struct ki { }
	internal struct kj { }
	internal struct kk { }
	internal struct kl { }
	internal struct kn { }
	internal struct ko { }
	internal struct kp { }
	internal struct kq { }
	internal struct kr { }
	internal struct kt { }
	internal struct ku { }
	internal struct kv { }
	internal struct kx { }
	internal struct ky { }
	internal struct kz { }
	internal struct lb { }
	internal struct ld { }
	internal struct lf { }
	internal struct li { }
	internal struct lj { }
	internal struct lm { }
	internal struct lo { }
	/// <summary>
	/// std::locale holds a pointer to its implementation, but this struct is empty, so a std.locale
	/// value made in C# would not match the native layout; eih takes only a pointer to one.
	/// </summary>
	internal struct locale { }
	internal struct lp { }
	internal struct lq { }
	internal struct lr { }
	internal struct ls { }
	internal struct lt { }
	internal struct lu { }
	internal struct ly { }
	internal struct ma { }
	internal struct mc { }
	internal struct me { }
	internal struct mf { }
	internal struct mg { }
	internal struct mh { }
	internal struct mi { }
	internal struct mj { }
	internal struct mo { }
	internal struct mr { }
	internal struct ms { }
	internal struct nb { }
	internal struct nd { }
	internal struct nf { }
	internal struct nl { }
	internal struct nn { }
	internal struct np { }
	internal struct nr { }
	internal struct nt { }
	internal struct yr { }
	internal struct ys { }
	internal struct zh { }
	internal struct zi { }
	internal struct zj { }
	internal struct zo { }
	internal struct zp { }
	internal struct zq { }
	internal struct zr { }
	internal struct zs { }
	internal struct zu { }
	internal struct zv { }
	internal struct zw { }
	internal struct zx { }
	internal struct zy { }
	internal struct zz { }
}
namespace common_information {
	internal struct Author { }
	internal struct BookAttribute { }
	internal struct BookMeta { }
	internal struct FileInformation { }
	internal struct Genre { }
	internal struct Item { }
	internal struct ItemDetail { }
	internal struct Link { }
	internal struct PageProgram { }
	internal struct Price { }
	internal struct Program { }
	internal struct ProgramDetail { }
	internal struct Publisher { }
	internal struct Thumbnail { }
}
internal struct BackgroundInformation { }
internal struct BmsBookshelf { }
internal struct BmsShelf { }
internal struct CDatabase { }
internal struct CDatabaseSync { }
internal struct DBBase { }
internal struct License { }
internal struct PresetSmartBookShelf { }
internal struct SMART_SEARCH_CONDITION { }
internal struct SmartSearchCondition { }
internal struct SmartSearchConditionDetail { }
internal struct SyncTask { }
/// <summary>
/// The standard library declares _One_then_variadic_args_t inside std, but this one is in the
/// global namespace, unlike its partner _Zero_then_variadic_args_t above, which is under std.
/// </summary>
internal struct _One_then_variadic_args_t { }
/// <summary>
/// In the C runtime, _iobuf is the FILE structure and is not empty, but here it has no fields, so a
/// _iobuf pointer can only be handed on to the imports below and never read.
/// </summary>
internal struct _iobuf { }
internal struct abf { }
internal struct abt { }
internal struct abw { }
internal struct aby { }
internal struct acu { }
internal struct acv { }
internal struct acw { }
internal struct acx { internal struct _Copy_tag { } }
internal struct ada { }
internal struct adf { }
internal struct adh { }
internal struct adi { }
internal struct adk { }
internal struct adl { }
internal struct adm { }
internal struct adn { }
internal struct ado { }
internal struct adp { }
internal struct adr { }
internal struct ads { }
internal struct adt { }
internal struct adv { }
internal struct adw { }
internal struct ady { }
internal struct adz { }
internal struct afb { }
internal struct afd { }
internal struct aff { }
internal struct afi { }
internal struct afj { }
internal struct afk { }
internal struct afl { }
internal struct afm { }
internal struct cm { }
internal struct cp { }
internal struct cr { }
internal struct ez { }
internal struct fa { }
internal struct fb { }
internal struct lh { }
internal struct ll { }
internal struct ng { }
/// <summary>
/// The standard library's output_iterator_tag lives in std, but this one is declared in the global
/// namespace.
/// </summary>
internal struct output_iterator_tag { }
internal struct qt { }
internal struct qu { }
internal struct qv { }
internal struct qw { }
internal struct qx { }
internal struct qy { }
internal struct qz { }
internal struct ra { }
internal struct rb { }
internal struct rc { }
internal struct rd { }
internal struct rm { }
internal struct sa { }
internal struct sb { }
internal struct sd { }
internal struct se { }
internal struct sf { }
internal struct sg { }

internal struct afr { }
internal struct jw { }
internal struct SyncCallback { }

internal partial class Module1
{
	private const string Native = "Info.GarbeLia.Native.dll";

	internal static int aza;

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void hky(CDatabase* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static extern unsafe bool dtu(DBBase* p0, bool p1);

	/// <summary>
	/// _lock_file, _unlock_file, fgetc, fputc, memmove, setvbuf and ungetc are C runtime functions,
	/// but every import in this class, these included, is looked up in Native rather than in the C
	/// runtime's own DLL, so each call binds only if Native exports that name.
	/// </summary>
	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _lock_file(_iobuf* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _unlock_file(_iobuf* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void* buk(uint p0, uint p1, bool p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bul(void* p0, uint p1, long p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bul(long p0, uint p1, long p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bvg(uint p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bvz(common_information.Item* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bwc(common_information.Program* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bwf(common_information.Thumbnail* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void bwg(common_information.ProgramDetail* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void byc(std.bu* p0, int p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void byr(std.bq* p0, int p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cgn(std.fl* p0, uint p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void che(std.fm* p0, uint p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cii(std.ay* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cis(std.fp* p0, uint p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ciw(std.fq* p0, uint p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cjd(std.fr* p0, uint p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cju(std.fy* p0, bool p1, uint p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cjx(std.ax* p0, bool p1, uint p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ckb(std.ax* p0, std.ax* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe bool cog(std.fy* p0, uint p1, bool p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.fy* coj(std.fy* p0, char* p1, uint p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cvj(std.im* p0, std.im* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cvr(std.io* p0, std.io* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cxd(std.ky* p0, std.ky* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cxf(std.kz* p0, std.kz* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cxl(std.iy* p0, std.iy* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void cxn(std.ko* p0, std.ko* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ddz(std.il* p0, std.ik* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dea(std.cb* p0, common_information.ProgramDetail* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void deb(std.cc* p0, common_information.BookMeta* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dec(std.cd* p0, common_information.BookAttribute* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ded(std.ce* p0, std.fj* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bu* des(std.bu* p0, std.bu* p1, std.bu* p2, std.kl* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bq* det(std.bq* p0, std.bq* p1, std.bq* p2, std.kr* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bc* deu(std.bc* p0, std.bc* p1, std.bc* p2, std.kv* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.cd* dfd(std.cd* p0, std.cd* p1, std.cd* p2, std.ie* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bo* dfn(std.bo* p0, std.bo* p1, std.bo* p2, std.lb* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.ax* dfp(std.ax* p0, std.ax* p1, std.ax* p2, std.lj* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bm* dfr(std.bm* p0, std.bm* p1, std.bm* p2, std.lf* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bi* dfs(std.bi* p0, std.bi* p1, std.bi* p2, std.iu* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.bg* dft(std.bg* p0, std.bg* p1, std.bg* p2, std.jl* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dgy(common_information.Price* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dgz(common_information.FileInformation* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dha(common_information.ItemDetail* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dhb(common_information.BookMeta* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dhc(common_information.BookAttribute* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dtd(std.ih* p0, std.ih* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dte(std.ii* p0, std.ii* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dtf(std.ij* p0, std.ij* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dtg(std.iw* p0, std.iw* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dth(std.ix* p0, std.ix* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dyo(std.zu* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dyq(std.zv* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void dzm(std.aak* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ebn(std.aah* p0, uint p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ecf(std.aai* p0, _iobuf* p1, std.aai._Initfl p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int efu(std.aas* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int egh(std.aax* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void eht(std.aaj* p0, std.aaj* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ehu(std.abc* p0, std.abc* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void ehv(std.aam* p0, std.aam* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void eic(std.aar* p0, std.aar* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe std.gm* eih(std.locale* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void enu(ng* p0, std.ax* p1, std.ax* p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void enx(picojson.value* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void eob(picojson.value* p0, picojson.value* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe uint eqw(ado* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void erh(ada* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void erq(adk* p0, adk* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe picojson.value* esp(acv p0, acv p1, picojson.value* p2, adp* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe adl* etv(ado* p0, adh* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void eui(adh* p0, adh* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void eyb(afk* p0, uint p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void fbb(afr* p0, afr* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void fbh(jw* p0, jw* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fgetc(_iobuf* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fputc(int p0, _iobuf* p1);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void hkn(CDatabase* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void hkp(CDatabaseSync* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe bool hlp(std.codecvt_base* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void hlw(std.hf* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void hlz(std.hf* p0, sbyte* p1, sbyte* p2, sbyte* p3);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int hma(std.hf* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* hmc(std.hf* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe sbyte* hmd(std.hf* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void hmh(std.hg* p0);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void hml(std.hf* p0);

	/// <summary>
	/// The C memmove takes untyped pointers and a size_t count and returns its destination, but
	/// this import takes std.fy pointers and a uint count and returns nothing.
	/// </summary>
	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void memmove(std.fy* p0, std.fy* p1, uint p2);

	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int setvbuf(_iobuf* p0, sbyte* p1, int p2, uint p3);

	/// <summary>
	/// The C ungetc takes the character as an int, which lets it carry EOF, but this declaration
	/// passes it as a byte.
	/// </summary>
	[DllImport(Native), SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int ungetc(byte p0, _iobuf* p1);
}
