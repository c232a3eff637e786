using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SimpleTap.Tests
{
    /// <summary>
    /// Folders the tests make. The registry is the run's own: .ci/run points HOME (Mono's
    /// HKEY_CURRENT_USER) and MONO_REGISTRY_PATH (HKEY_LOCAL_MACHINE) at a temp folder.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "simpletap-tests-" + Guid.NewGuid().ToString("N"));

        public static string NewFolder()
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Serves each request to handle from an HttpListener on a free port of 127.0.0.1 and
        /// returns its base address, ending in a slash.
        /// </summary>
        public static string StartListener(Action<HttpListenerContext> handle)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string baseUrl = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    handle(context);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return baseUrl;
        }
    }
}
