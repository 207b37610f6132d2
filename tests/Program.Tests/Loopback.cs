using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Program.Tests
{
    /// <summary>
    /// Free ports on 127.0.0.1 and the device's side of the listeners' frames.
    /// </summary>
    static class Loopback
    {
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static byte[] Frame(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            var frame = new byte[4 + data.Length];
            BitConverter.GetBytes(data.Length).CopyTo(frame, 0);
            data.CopyTo(frame, 4);
            return frame;
        }

        /// <summary>
        /// Connects as the device and reads the listener's greeting.
        /// </summary>
        public static NetworkStream ConnectDevice(int port)
        {
            var stream = new TcpClient("127.0.0.1", port).GetStream();
            stream.ReadTimeout = 5000;
            Read(stream, Encoding.UTF8.GetByteCount("服务端发送信息") + 4);
            return stream;
        }

        /// <summary>
        /// Connects and at once leaves with a reset, before the listener can greet.
        /// </summary>
        public static void Reset(int port)
        {
            var client = new TcpClient("127.0.0.1", port);
            client.LingerState = new LingerOption(true, 0);
            client.Close();
        }

        public static byte[] Read(NetworkStream stream, int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n == 0)
                {
                    throw new InvalidOperationException("closed");
                }
                read += n;
            }
            return data;
        }
    }

    /// <summary>
    /// The backend on a free port: answers one request with the reply; Request gives that
    /// request's Authorization header, path and body.
    /// </summary>
    sealed class Backend : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public Backend(string reply)
        {
            Url = "http://127.0.0.1:" + Loopback.FreePort();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Request = Task.Run(() =>
            {
                var context = _listener.GetContext();
                string request;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    request = context.Request.Headers["Authorization"] + " " + context.Request.Url.AbsolutePath + " " + reader.ReadToEnd();
                }
                byte[] data = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
                return request;
            });
        }

        public string Url { get; }

        public Task<string> Request { get; }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
