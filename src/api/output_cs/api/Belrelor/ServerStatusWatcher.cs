using System;

namespace Belrelor
{
    internal sealed class ServerStatusWatcher
    {
        public static ServerStatusWatcher Create(IntPtr status)
        {
            throw new NotImplementedException();
        }
    }
}
