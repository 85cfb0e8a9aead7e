/*
 * Empty struct whose layout gives it a size of one byte and no fields.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 1)]
internal struct CharEqualsIgnoreCase
{
}
