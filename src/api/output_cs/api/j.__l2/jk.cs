using System.Runtime.InteropServices;

namespace j.__l2
{
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct jk
    {
    }
}
