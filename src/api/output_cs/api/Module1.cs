/*
 * Connects a native server library to managed web services: it declares the native entry points it
 * calls through P/Invoke and adds helpers that read and write native memory at fixed offsets.
 * Sales orders are listed by filling a temporary native record, asking the dealer routine to
 * populate it, then copying the record's order numbers into a malloc'd array that the caller owns.
 * HandleManaged passes a request's text to the managed responder and sends the reply back over the
 * socket, while CreateRequestPws prepares per-request screen state. At startup, initializeServices
 * must load the app settings into the static configInfo before GatherEntityData reads them, and
 * MakeValidName turns each key and comma-separated field into an identifier-style name.
 */
using std;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Server;
using WebApp;

internal partial class Module1
{
    /// <summary>
    /// Memory from malloc is released with the matching free declared below; FillSalesOrderList
    /// hands such a block to its caller, so that block has to go back through this free and not
    /// through a managed allocator.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libc", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* malloc(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern global_struct* SDE_get_global();

    /// <summary>
    /// The U1 return attribute marshals the native result as a single byte, so any nonzero byte
    /// reads as true; the other bool imports here use the same convention.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool GetPriv(byte* p0, byte* p1, ModsPrivs* p2);

    /// <summary>
    /// CreateRequestPws calls this with the screen it has just built and adjusted.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void PutPWS(screen_c* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* incdoc(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* make_alphaname(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern tracer* trace_setup(ushort p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ushort DatabaseIsSeedCompany();

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern short cmpb(byte* p0, byte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* sumin(ushort p0, ulong p1, uint p2, byte* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool dealer_list_endusers(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ushort get_thread_dbcur();

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong rcwrt(ushort p0, MMD_struct* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool dealer_add_line_items(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool dealer_list_all(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ushort fdlin(MMD_struct* p0, short p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* fdput(MMD_struct* p0, short p1, ushort p2, void* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ushort CheckFlagString(byte* p0, byte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool dealer_update_salesorder(MMD_struct* p0);

    /// <summary>
    /// Releases blocks from malloc; DestroyDocument passes the buffer pointer stored at a
    /// document's start, and a null pointer, as left there after a first call, does nothing in
    /// free.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libc", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void free(void* p0);

    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool dealer_list_salesorders(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _stricmp(sbyte* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern short cmpbn(byte* p0, byte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern long _atoi64(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void fdcount(MMD_struct* p0, uint* p1, ushort* p2, ushort* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int strtol(sbyte* p0, sbyte** p1, int p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern double sbtof(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool dealer_finalize_salesorder(ulong p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern MMD_struct* rcalc(ushort p0, ushort p1);

    /// <summary>
    /// Returns the screen that CreateRequestPws changes at fixed offsets before handing it to
    /// PutPWS.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern screen_c* CreatePWS(screen_c* p0);

    /// <summary>
    /// makeString and makeDADString use this result as the character count for new string, so a
    /// zero result makes them return an empty string.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint len(byte* p0);

    /// <summary>
    /// ListSalesOrders calls this on both its success and failure paths for the record it got from
    /// rctmp, after FillSalesOrderList has copied what it needs.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ushort fremod(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int* _errno();

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern MMD_struct* rcred(ushort p0, ulong p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* fdget(MMD_struct* p0, short p1, ushort p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong ixbest(ushort p0, MMD_struct* p1, byte* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern ushort sum_date();

    /// <summary>
    /// FillSalesOrderList reads one order number per line at index 2 through this.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong rlget(MMD_struct* p0, ushort p1, ushort p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* fdsub(byte* p0, short p1, short p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern MMD_struct* rcredl(ushort p0, ulong p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern MMD_struct* rcredf(ushort p0, ulong p1, ushort p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void GetPWS(screen_c** p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int AddLotsToWebSalesorder(ulong p0, MMD_struct* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern short cmpbcn(byte* p0, byte* p1, ushort p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern uint GetLastError();

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* nulls(void* p0, ushort p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* replace(byte* p0, byte p1, byte p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool dealer_get_salesorder(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* stodt2000(ushort p0, byte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong rcwrtd(ushort p0, MMD_struct* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int send(uint p0, sbyte* p1, int p2, int p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool web_list_shipto(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* realloc(void* p0, uint p1);

    /// <summary>
    /// Its result is the count that FillSalesOrderList loops over and stores; being a ushort, it is
    /// at most 65535.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ushort rllin(MMD_struct* p0, ushort p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong ixexac(ushort p0, MMD_struct* p1, byte* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern short cmpbc(byte* p0, byte* p1, ushort p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool dealer_void_salesorder(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* cpc(byte* p0, byte* p1, ushort p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool DestroyPWS(screen_c* p0, screen_c* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ushort PutModscreenCounter(ushort p0, byte* p1, byte* p2, ushort p3, byte* p4, byte* p5);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void OutInfoLog(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* get_pref(MMD_struct* p0, short p1, byte* p2, byte* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint lenn(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int dealer_create_salesorder2(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void OutputDebugStringA(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void outprobe(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* GetModscreenCounter(ushort p0, byte* p1, byte* p2, ushort p3, byte* p4, byte* p5);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* memmove(void* p0, void* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int stricmp(sbyte* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint srhc(byte* p0, byte p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern short sbtos(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* ucs(byte* p0);

    /// <summary>
    /// Returns the temporary record that ListSalesOrders fills and later passes to fremod.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern MMD_struct* rctmp();

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong ixstep(ushort p0, MMD_struct* p1, byte* p2, short p3);

    /// <summary>
    /// ListSalesOrders writes its single input value with this before calling
    /// dealer_list_salesorders.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong rlput(MMD_struct* p0, ushort p1, ushort p2, ulong p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _itoa_s(int p0, sbyte* p1, uint p2, int p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* cpbuf(byte* p0, byte* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* rmvnnm(byte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void AddEnduserShipto(MMD_struct* p0, ushort p1, ulong* p2, ulong p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ulong rladdb(MMD_struct* p0, ushort p1, ushort p2, ulong p3);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void LookupEnduserShipto(MMD_struct* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern ushort rldel(MMD_struct* p0, ushort p1, ushort p2);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern double atof(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern double FromLotUOMf(double* p0, sbyte* p1, double* p2, ulong p3, MMD_struct* p4, sbyte* p5);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern byte* GetSeg(byte* p0, ushort p1, byte p2, byte* p3, ushort p4);

    /// <summary>
    /// RangeEqualsIgnoreCase folds each byte pair through this, so case folding follows the C
    /// runtime's current locale.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("libc", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern int tolower(int p0);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint srhsn(byte* p0, byte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void get_lot_committedf(ulong p0, MMD_struct* p1, double* p2, double* p3, sbyte* p4, sbyte* p5, sbyte* p6, double* p7, sbyte* p8, double* p9, double* p10, double* p11, byte* p12);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* strtok_s(sbyte* p0, sbyte* p1, sbyte** p2);

    /// <summary>
    /// HandleManaged passes a null-terminated ANSI copy of the responder's reply, and the buffer is
    /// freed right after this returns, so the pointer is valid only during this call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("sde")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig), SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void send_response(uint p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, ExactSpelling = false, CallingConvention = CallingConvention.StdCall), MethodImpl(MethodImplOptions.Unmanaged), SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    /// <summary>
    /// Returns true and fills salesOrderList only when dealer_list_salesorders succeeds; on failure
    /// salesOrderList is left untouched. The temporary record is released in both branches, so
    /// nothing may point into it after return, while the order array written into salesOrderList is
    /// a separate malloc block owned by the caller.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ListSalesOrders(SalesOrdersService* service, ulong nameDMA, SalesOrderList* salesOrderList)
    {
        // A fresh temporary record carries the request in and the results out.
        MMD_struct* ptr = rctmp();
        rlput(ptr, 1, 0, nameDMA);
        bool result;
        if (dealer_list_salesorders(ptr))
        {
            // This must run before fremod, because it reads the order numbers straight out of the
            // record.
            FillSalesOrderList(service, salesOrderList, ptr);
            fremod(ptr);
            result = true;
        }
        else
        {
            fremod(ptr);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Releases the document embedded 8 bytes into App by freeing its buffer pointer; the App
    /// memory itself is not freed here.
    /// </summary>
    internal unsafe static void DestroyApp(App* app)
    {
        DestroyDocument((rapidjson.Document*)((nint)app + 8));
    }

    /// <summary>
    /// Builds a per-request screen from web_pws, increments a 16-bit counter and sets a bit in each
    /// of two flag words at fixed offsets, then passes the screen to PutPWS and returns it to the
    /// caller.
    /// </summary>
    internal unsafe static screen_c* CreateRequestPws(App* app, screen_c* web_pws)
    {
        screen_c* ptr = CreatePWS(web_pws);
        *(short*)((nint)ptr + 106) += 1;
        *(int*)((nint)ptr + 35968) |= 1;
        *(int*)((nint)ptr + 37688) |= 4;
        // PutPWS runs after the field changes, so it receives the screen with the counter already
        // incremented and the flag bits already set.
        PutPWS(ptr);
        return ptr;
    }

    /// <summary>
    /// Maps a label to a PascalCase identifier. Spaces, '-', '\\' and '/' become '_', '#' becomes
    /// Num and '%' becomes Percent; the text is then lowercased, title-cased with '_' acting as a
    /// word break, and stripped of underscores. For example, "Order #" becomes "Order_Num", then
    /// "order_num", then "Order_Num", and finally "OrderNum".
    /// </summary>
    internal static string MakeValidName(string propName)
    {
        string result;
        // Null and empty input both give "", not the "_" that the final branch would produce for
        // an empty name.
        if (string.IsNullOrEmpty(propName))
        {
            result = "";
        }
        else
        {
            string text = propName.Replace(' ', '_');
            // '#' and '%' are replaced before lowercasing, so Num and Percent get their capital
            // from ToTitleCase like any other word.
            string withNum = text.Replace("#", "Num").Replace('-', '_');
            string cleaned = withNum.Replace("%", "Percent").Replace('\\', '_').Replace('/', '_');
            // The invariant culture keeps title-casing independent of the machine's locale.
            TextInfo textInfo = CultureInfo.InvariantCulture.TextInfo;
            string lower = cleaned.ToLower();
            // ToTitleCase treats '_' as a word break, so each segment gets its own capital, and
            // those capitals are what remain once the underscores are removed on the next line.
            string titled = textInfo.ToTitleCase(lower);
            string name = titled.Replace("_", "");
            // A name that is empty or starts with a non-letter gets a leading '_', so "2" gives
            // "_2", and input made only of separators, such as "___", collapses to "" and gives
            // "_".
            if (name.Length > 0 && char.IsLetter(name[0]))
            {
                result = name;
            }
            else
            {
                result = "_" + name;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads len(data) bytes from a native string and normalizes them with MakeValidName; a null
    /// pointer or a zero length gives "" without calling MakeValidName.
    /// </summary>
    internal unsafe static string makeString(byte* data)
    {
        string result;
        if (data != null)
        {
            uint length = len(data);
            if (length > 0U)
            {
                result = MakeValidName(new string((sbyte*)data, 0, (int)length));
                return result;
            }
        }
        result = "";
        return result;
    }

    /// <summary>
    /// Like makeString, but keeps the original case and underscores. The leading '_' is decided on
    /// the raw text before any replacement, then the same character substitutions as MakeValidName
    /// are applied, so "#Qty" becomes "_#Qty" and then "_NumQty", while "Due Date" becomes
    /// "Due_Date".
    /// </summary>
    internal unsafe static string makeDADString(byte* data)
    {
        string result;
        if (data != null)
        {
            uint length = len(data);
            if (length > 0U)
            {
                string text = new string((sbyte*)data, 0, (int)length);
                string prefixed;
                // Because this check runs before the replacements, a leading space or '#' still
                // triggers the prefix, so " a" ends up as "__a".
                if (!char.IsLetter(text[0]) && text[0] != '_')
                {
                    prefixed = "_" + text;
                }
                else
                {
                    prefixed = text;
                }
                string spaced = prefixed.Replace(' ', '_');
                string withNum = spaced.Replace("#", "Num").Replace('-', '_');
                result = withNum.Replace("%", "Percent").Replace('\\', '_').Replace('/', '_');
                return result;
            }
        }
        result = "";
        return result;
    }

    /// <summary>
    /// GetConfigInfo must run first, because GatherEntityData reads the static configInfo, which
    /// stays null until then.
    /// </summary>
    internal static void initializeServices()
    {
        GetConfigInfo();
        WebServices.WebResponder.Initialize(GatherEntityData());
    }

    internal static void ExportRecordCode()
    {
    }

    /// <summary>
    /// Wraps the native status pointer in an IntPtr-based watcher and hands it to the managed
    /// responder's dialog.
    /// </summary>
    internal unsafe static void ShowManagementDialog(IWebServerStatus* serverStatus)
    {
        WebServices.WebResponder.ShowManagementDialog(Belrelor.ServerStatusWatcher.Create(new IntPtr(serverStatus)));
    }

    /// <summary>
    /// Compares two native strings without regard to case by reading their memory layout directly
    /// rather than calling any string method; the lengths are compared before any characters.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsIgnoreCase(basic_string* left, basic_string* right)
    {
        uint rightCapacity = (uint)(*(int*)((nint)right + 20));
        sbyte* rightData = (sbyte*)right;
        // Capacity 16 or more means the characters live in a separate buffer whose address is the
        // first field; below 16 they are stored inside the object itself. For example, a
        // 3-character string with capacity 15 is read inline, while a 40-character one with
        // capacity 47 is read through its pointer.
        if (rightCapacity >= 16u)
        {
            rightData = *(sbyte**)right;
        }
        // The end pointer is the data start plus the 32-bit size stored at offset 16.
        sbyte* rightEnd = rightData + *(int*)((nint)right + 16);
        uint leftCapacity = (uint)(*(int*)((nint)left + 20));
        sbyte* leftData = (sbyte*)left;
        if (leftCapacity >= 16u)
        {
            leftData = *(sbyte**)left;
        }
        sbyte* leftEnd = leftData + *(int*)((nint)left + 16);
        bool result;
        // Unequal lengths return false at once, which also keeps RangeEqualsIgnoreCase from
        // reading past the end of the right string, since that method walks only the left range.
        if (leftEnd - leftData != rightEnd - rightData)
        {
            result = false;
        }
        else
        {
            CharEqualsIgnoreCase pred = default;
            result = RangeEqualsIgnoreCase(leftData, leftEnd, rightData, pred);
        }
        return result;
    }

    /// <summary>
    /// Walks [first1, last1) and reads the byte of the second range at the same distance from
    /// first2, comparing each pair through the C tolower. An empty first range returns true, and
    /// the first mismatch returns false; the caller must make sure the second range is at least as
    /// long as the first.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool RangeEqualsIgnoreCase(sbyte* first1, sbyte* last1, sbyte* first2, CharEqualsIgnoreCase pred)
    {
        sbyte* current = first1;
        if (first1 != last1)
        {
            // Storing the distance between the two ranges lets a single pointer drive both: with
            // first2 100 bytes past first1, each step compares the byte at current with the byte
            // at current plus 100.
            int offset = (int)(first2 - first1);
            do
            {
                sbyte other = *(current + offset);
                sbyte own = *current;
                if (tolower(own) != tolower(other))
                {
                    return false;
                }
                current++;
            }
            while (current != last1);
        }
        return true;
    }

    /// <summary>
    /// Converts the null-terminated request to a managed string, lets the responder produce the
    /// reply, then copies the reply into an unmanaged ANSI buffer for send_response on the given
    /// socket.
    /// </summary>
    internal unsafe static void HandleManaged(screen_c* PWS, uint socket, byte* request)
    {
        string response = WebServices.WebResponder.ReceiveRequest(new Belrelor.ManagedPWS(new IntPtr(PWS), false), new string((sbyte*)request));
        IntPtr buffer = IntPtr.Zero;
        // The buffer is freed in finally even if sending throws, and because it starts as zero,
        // the check skips freeing when StringToHGlobalAnsi never completed.
        try
        {
            buffer = Marshal.StringToHGlobalAnsi(response);
            send_response(socket, (sbyte*)buffer);
        }
        finally
        {
            if (buffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }

    /// <summary>
    /// Wraps the screen pointer the same way HandleManaged does and passes it to the responder's
    /// shutdown.
    /// </summary>
    internal unsafe static void ShutdownManaged(screen_c* PWS)
    {
        WebServices.WebResponder.Shutdown(new Belrelor.ManagedPWS(new IntPtr(PWS), false));
    }

    /// <summary>
    /// Copies every entry at index 2 of the record into a new malloc block, then stores the count
    /// as an int at offset 0 of salesOrderList and the block pointer at offset 8. The record is
    /// only read, so the caller still has to release it, while the block outlives the record and
    /// must be released with free. With three entries, the block holds 24 bytes and the stored
    /// count is 3.
    /// </summary>
    internal unsafe static void FillSalesOrderList(SalesOrdersService* service, SalesOrderList* salesOrderList, MMD_struct* record)
    {
        ushort count = rllin(record, 2);
        // count is promoted to int before the multiply, so even 65535 entries give 524280 bytes,
        // which fits the uint size without overflow.
        ulong* orders = (ulong*)malloc((uint)(count * sizeof(ulong)));
        for (ushort line = 0; line < count; line++)
        {
            orders[line] = rlget(record, 2, line);
        }
        *(int*)salesOrderList = count;
        *(ulong**)((nint)salesOrderList + 8) = orders;
    }

    /// <summary>
    /// Frees the buffer whose pointer sits in the document's first field and then nulls that field,
    /// so a repeated call passes null to free, which does nothing.
    /// </summary>
    internal unsafe static void DestroyDocument(rapidjson.Document* document)
    {
        free(*(void**)document);
        *(void**)document = null;
    }

    /// <summary>
    /// Shared static state: GetConfigInfo sets it and GatherEntityData reads it, and it stays null
    /// until GetConfigInfo has run.
    /// </summary>
    internal static NameValueCollection configInfo;

    internal static void GetConfigInfo()
    {
        // GatherEntityData treats each key in this collection as an entity name and each value as
        // a comma-separated field list.
        configInfo = ConfigurationManager.AppSettings;
    }

    /// <summary>
    /// Turns each app setting into an entity entry: the key, passed through MakeValidName, becomes
    /// the dictionary key, and the value, split on commas and trimmed, becomes the normalized field
    /// list. A key "Sales Order" with value "Order #, Due-Date" yields "SalesOrder" mapped to
    /// "OrderNum" and "DueDate". An empty value yields a one-element array holding "".
    /// </summary>
    internal static Dictionary<string, string[]> GatherEntityData()
    {
        var entities = new Dictionary<string, string[]>();
        foreach (string entity in configInfo.AllKeys)
        {
            // Assigning through the indexer rather than Add lets a later key that normalizes to
            // the same name replace the earlier entry instead of throwing.
            entities[MakeValidName(entity)] = Array.ConvertAll(configInfo[entity].Split(','), field => MakeValidName(field.Trim()));
        }
        return entities;
    }
}
