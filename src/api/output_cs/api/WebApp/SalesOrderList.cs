/*
 * Sixteen opaque bytes: an int count at offset 0 and, at 8, an array of ulong orders that the
 * caller frees.
 */
using System.Runtime.InteropServices;

namespace WebApp
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct SalesOrderList
    {
    }
}
