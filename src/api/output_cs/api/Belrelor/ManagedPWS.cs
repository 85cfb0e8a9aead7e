/*
 * Immutable holder of a native pointer and a flag telling whether it is owned.
 */
using System;

namespace Belrelor
{
    internal sealed class ManagedPWS
    {
        public ManagedPWS(IntPtr pws, bool ownsPws)
        {
            Pws = pws;
            OwnsPws = ownsPws;
        }

        public IntPtr Pws { get; }

        public bool OwnsPws { get; }
    }
}
