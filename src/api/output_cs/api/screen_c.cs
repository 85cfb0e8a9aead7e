/*
 * Opaque block of 37692 bytes that CreateRequestPws copies whole; the tests read ints up to offset
 * 37688.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 37692)]
internal struct screen_c
{
}
