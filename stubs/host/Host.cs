// Stand-in for the ERP web server that loads api: it calls Module1's functions as that server
// does, and serves HTTP on 127.0.0.1.
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

internal static unsafe class Host
{
    static WebApp.App* app;
    static screen_c* webPws;
    static Server.IWebServerStatus* status;

    [STAThread]
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        Module1.initializeServices();
        app = (WebApp.App*)Marshal.AllocHGlobal(sizeof(WebApp.App));
        *app = default;
        webPws = Module1.CreatePWS(null);
        status = (Server.IWebServerStatus*)Marshal.AllocHGlobal(sizeof(Server.IWebServerStatus));
        *status = default;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() => Serve(listener)) { IsBackground = true }.Start();
        Console.WriteLine($"listening on http://127.0.0.1:{port}/");
        string command;
        while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
        {
            string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "salesorders")
            {
                PrintSalesOrders(ulong.Parse(words[1]));
            }
            else if (words.Length == 1 && words[0] == "manage")
            {
                Module1.ShowManagementDialog(status);
            }
        }
        Module1.ShutdownManaged(webPws);
        Module1.DestroyApp(app);
        Console.WriteLine("stopped");
    }

    static void PrintSalesOrders(ulong dealer)
    {
        WebApp.SalesOrderList list = default;
        if (!Module1.ListSalesOrders(null, dealer, &list))
        {
            Console.WriteLine($"no sales orders for dealer {dealer}");
            return;
        }
        int count = *(int*)&list;
        ulong* orders = *(ulong**)((byte*)&list + 8);
        var line = new StringBuilder();
        for (int i = 0; i < count; i++)
        {
            line.Append(i > 0 ? " " : "").Append(orders[i]);
        }
        Console.WriteLine(line);
        Module1.free(orders);
    }

    static void Serve(TcpListener listener)
    {
        while (true)
        {
            using (Socket connection = listener.AcceptSocket())
            {
                var request = new byte[65536];
                int length = 0, read;
                while ((read = connection.Receive(request, length, request.Length - 1 - length, SocketFlags.None)) > 0
                    && Encoding.ASCII.GetString(request, 0, length += read).IndexOf("\r\n\r\n") < 0)
                {
                }
                screen_c* requestPws = Module1.CreateRequestPws(app, webPws);
                fixed (byte* text = request)
                {
                    Module1.HandleManaged(requestPws, (uint)connection.Handle.ToInt32(), text);
                }
                Module1.free(requestPws);
                Interlocked.Increment(ref *(int*)status);
            }
        }
    }
}
