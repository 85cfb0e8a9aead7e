using System;
using System.Runtime.InteropServices;

namespace Belrelor
{
    // Watches the web server's status (Server.IWebServerStatus).
    internal sealed class ServerStatusWatcher
    {
        /// <summary>
        /// The status block is read afresh on every RequestCount, so later writes show up; it must
        /// stay allocated while watched.
        /// </summary>
        readonly IntPtr status;

        ServerStatusWatcher(IntPtr status)
        {
            this.status = status;
        }

        public static ServerStatusWatcher Create(IntPtr status)
        {
            return new ServerStatusWatcher(status);
        }

        // The requests the server has handled.
        public int RequestCount => Marshal.ReadInt32(status);
    }
}
