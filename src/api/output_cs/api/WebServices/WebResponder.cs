using System;
using System.Collections.Generic;
using Belrelor;

namespace WebServices
{
    internal static class WebResponder
    {
        public static void Initialize(Dictionary<string, string[]> entities)
        {
            throw new NotImplementedException();
        }

        public static string ReceiveRequest(ManagedPWS pws, string request)
        {
            throw new NotImplementedException();
        }

        public static void Shutdown(ManagedPWS pws)
        {
            throw new NotImplementedException();
        }

        public static void ShowManagementDialog(ServerStatusWatcher watcher)
        {
            throw new NotImplementedException();
        }
    }
}
