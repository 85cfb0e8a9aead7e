/*
 * Answers HTTP GET requests with JSON taken from a table of entity names and fields, which
 * Initialize sets and Shutdown clears. It also shows a window that polls the server's request
 * count. ReceiveRequest reads only the request line: "/" lists the names and "/name" gives that
 * entity's fields. Respond wraps each answer as a complete HTTP/1.1 response.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Belrelor;

namespace WebServices
{
    internal static class WebResponder
    {
        // The entities served, by name; null while the services are shut down.
        static volatile Dictionary<string, string[]> entities;

        public static void Initialize(Dictionary<string, string[]> entities)
        {
            WebResponder.entities = entities;
        }

        public static string ReceiveRequest(ManagedPWS pws, string request)
        {
            // Read once into a local, so a Shutdown on another thread cannot null the table
            // between the check and the lookup.
            Dictionary<string, string[]> served = entities;
            if (served == null)
            {
                return Respond("503 Service Unavailable", "");
            }
            // Only the first line counts, e.g. "GET /DealerOrder HTTP/1.1" splits into three parts
            // and gives the name "DealerOrder"; headers are never read.
            string[] requestLine = request.Split('\r', '\n')[0].Split(' ');
            if (requestLine.Length != 3 || requestLine[0] != "GET" || !requestLine[1].StartsWith("/") || !requestLine[2].StartsWith("HTTP/"))
            {
                return Respond("400 Bad Request", "");
            }
            string name = requestLine[1].Substring(1);
            var serializer = new JavaScriptSerializer();
            if (name.Length == 0)
            {
                return Respond("200 OK", serializer.Serialize(served.Keys));
            }
            return served.TryGetValue(name, out string[] fields) ? Respond("200 OK", serializer.Serialize(fields)) : Respond("404 Not Found", "");
        }

        static string Respond(string status, string body)
        {
            // Content-Length is the body's UTF-8 byte count, e.g. 15 for ["DealerOrder"] and 0 for
            // the empty error bodies.
            return $"HTTP/1.1 {status}\r\nContent-Type: application/json\r\nContent-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n\r\n{body}";
        }

        public static void Shutdown(ManagedPWS pws)
        {
            entities = null;
        }

        public static void ShowManagementDialog(ServerStatusWatcher watcher)
        {
            using (var dialog = new Form { Text = "Web server", ClientSize = new Size(260, 60) })
            using (var requests = new Label { AutoSize = true, Location = new Point(12, 20) })
            using (var refresh = new Timer { Interval = 1000 })
            {
                // Reread on each one-second tick, so the label follows the counter until the
                // dialog closes and the using blocks dispose the timer.
                void Show() => requests.Text = $"Requests handled: {watcher.RequestCount}";
                Show();
                refresh.Tick += (sender, e) => Show();
                dialog.Controls.Add(requests);
                refresh.Start();
                dialog.ShowDialog();
            }
        }
    }
}
