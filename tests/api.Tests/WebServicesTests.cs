/*
 * Drives HandleManaged over a real loopback socket. Request accepts its own connection and passes
 * the server socket's handle with a NUL-terminated request. It then closes the server side, so
 * ReadToEnd on the client returns the whole response. The tests cover the entity list from
 * initializeServices, one entity's fields, 404 and 400, and 503 after ShutdownManaged until
 * initializeServices runs again.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

public unsafe class WebServicesTests
{
    // Hands the request to HandleManaged with the server side of a loopback connection, and
    // returns what the client side received.
    static string Request(string request)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        using (var client = new TcpClient())
        {
            client.Connect((IPEndPoint)listener.LocalEndpoint);
            using (Socket server = listener.AcceptSocket())
            {
                fixed (byte* text = Encoding.ASCII.GetBytes(request + "\0"))
                {
                    Module1.HandleManaged(null, (uint)server.Handle.ToInt32(), text);
                }
            }
            listener.Stop();
            return new StreamReader(client.GetStream()).ReadToEnd();
        }
    }

    [Fact]
    public void AnswersRequestsForTheConfiguredEntities()
    {
        Module1.initializeServices();
        string entities = Request("GET / HTTP/1.1\r\nHost: localhost\r\n\r\n");
        Assert.StartsWith("HTTP/1.1 200 OK\r\n", entities);
        // 15 is the 11 letters of DealerOrder plus two quotes and two brackets.
        Assert.Contains("Content-Length: 15\r\n", entities);
        Assert.EndsWith("\r\n\r\n[\"DealerOrder\"]", entities);
        Assert.EndsWith("\r\n\r\n[\"OrderNum\",\"ShipTo\"]", Request("GET /DealerOrder HTTP/1.1\r\n\r\n"));
        Assert.StartsWith("HTTP/1.1 404 Not Found\r\n", Request("GET /Nothing HTTP/1.1\r\n\r\n"));
        // "hello" is a one-word request line, so the three-part check fails with 400.
        Assert.StartsWith("HTTP/1.1 400 Bad Request\r\n", Request("hello\r\n\r\n"));
    }

    [Fact]
    public void ShutdownStopsAnsweringUntilStartedAgain()
    {
        Module1.initializeServices();
        Module1.ShutdownManaged(null);
        Assert.StartsWith("HTTP/1.1 503 Service Unavailable\r\n", Request("GET / HTTP/1.1\r\n\r\n"));
        Module1.initializeServices();
        Assert.StartsWith("HTTP/1.1 200 OK\r\n", Request("GET / HTTP/1.1\r\n\r\n"));
    }
}
