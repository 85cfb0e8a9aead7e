/*
 * Four opaque bytes whose int is the request count the host increments and ServerStatusWatcher
 * reads.
 */
using System.Runtime.InteropServices;

namespace Server
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct IWebServerStatus
    {
    }
}
