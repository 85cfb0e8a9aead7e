/*
 * Opaque 24-byte block matching the std::string image that the tests' StdString builds.
 */
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct basic_string
    {
    }
}
