// Stand-in for the scanning and weighing device that GalviLor listens to.
// Usage: mono ScaleDevice.exe [port] (default 1078). It connects to 127.0.0.1:port, prints each
// message the listener sends (the message, then its 4-byte length), and sends each line typed as
// one frame: a 4-byte little-endian length, then the UTF-8 bytes.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ScaleDevice
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1078;
            var client = new TcpClient("127.0.0.1", port);
            var stream = client.GetStream();
            new Thread(() =>
            {
                var received = new List<byte>();
                var buffer = new byte[8192];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    received.AddRange(new ArraySegment<byte>(buffer, 0, count));
                    // A message of n bytes is followed by n as 4 bytes; text holds no zero bytes.
                    for (int n = 0; n + 4 <= received.Count; n++)
                    {
                        if (BitConverter.ToInt32(received.GetRange(n, 4).ToArray(), 0) == n)
                        {
                            Console.WriteLine("received: " + Encoding.UTF8.GetString(received.GetRange(0, n).ToArray()));
                            received.RemoveRange(0, n + 4);
                            n = -1;
                        }
                    }
                }
            }) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(line);
                stream.Write(BitConverter.GetBytes(data.Length), 0, 4);
                stream.Write(data, 0, data.Length);
            }
            client.Close();
        }
    }
}
