/*
 * Opaque eight-byte block with no fields; only its size is declared.
 */
using System.Runtime.InteropServices;

namespace rapidjson
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct Document
    {
    }
}
