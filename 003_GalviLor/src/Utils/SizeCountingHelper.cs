/*
 * A static TCP listener accepts clients and reads length-prefixed UTF-8 JSON frames on one thread
 * per client. It deserializes each frame into SizeCountingData and passes it to DataReceived on a
 * fresh thread. It keeps its own static socket and thread lists, separate from GalviLor_Impl, and
 * listens on port 11211 by default. Start creates the listener and the accept loop, Receive runs
 * for each client, and Stop closes the listener, then every client, and clears the lists. Logging
 * happens only when LogSetting.IsOpen is true.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace GalviLor.Utils
{
    /// <summary>
    /// socket连接帮助类
    /// </summary>
    public class SizeCountingHelper
    {
        /// <summary>
        /// Every field is static: Start, Receive and Stop share them across the listen and client
        /// threads without any instance.
        /// </summary>
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// 线程集合
        /// </summary>
        private static List<Thread> _receiveThreadList = new List<Thread>();
        /// <summary>
        /// socket集合
        /// </summary>
        private static List<Socket> _socketList = new List<Socket>();

        /// <summary>
        /// IP
        /// </summary>
        private static string _ip = "127.0.0.1";
        /// <summary>
        /// 端口
        /// </summary>
        private static int _port = 11211;

        /// <summary>
        /// Socket服务端
        /// </summary>
        private static Socket _serverSocket = null;
        /// <summary>
        /// 主监听线程
        /// </summary>
        private static Thread _listenThread = null;
        /// <summary>
        /// true 启动 false 停止
        /// </summary>
        public static bool _status { get; set; }

        //状态改变
        public static Action<SizeCountingData> DataReceived { get; set; }
        //回调通知
        public static Action<bool> StatusChangeEvent { get; set; }
        /// <summary>
        /// 是否启动
        /// </summary>
        public static bool IsStarted => _status;
        /// <summary>
        /// 是否停止
        /// </summary>
        public static bool IsStoped => !_status;
        /// <summary>
        /// ip地址
        /// </summary>
        public static string IP { get => _ip; set => _ip = value; }
        /// <summary>
        /// 端口
        /// </summary>
        public static int Port { get => _port; set => _port = value; }

        /// <summary>
        /// 启动服务
        /// </summary>
        public static bool Start()
        {
            // Returns false with no side effects when already running; change IP or Port before
            // calling Start.
            if (_status) return false;
            // Parsed before the try, so a malformed IP throws straight to the caller.
            IPAddress address = IPAddress.Parse(IP);
            _serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                IPEndPoint endPoint = new IPEndPoint(address, Port);
                //绑定IP地址
                _serverSocket.Bind(endPoint);
                //设定最多10个排队连接请求
                _serverSocket.Listen(10);
                // The accept loop runs one iteration per connection until Accept throws with no
                // client.
                _listenThread = new Thread(new ThreadStart(delegate ()
                {
                    while (true)
                    {
                        Socket clientSocket = null;
                        try
                        {
                            /*阻塞直到只有连接进来*/
                            clientSocket = _serverSocket.Accept();
                            //发送
                            byte[] sendBuffer = Encoding.UTF8.GetBytes("服务端发送信息");
                            // The greeting body is sent before its 4-byte length, which uses the
                            // machine's byte order.
                            byte[] sendLength = BitConverter.GetBytes(sendBuffer.Length);
                            clientSocket.Send(sendBuffer);
                            clientSocket.Send(sendLength);

                            //接收
                            Thread receiveThread = new Thread(new ThreadStart(delegate ()
                            {
                                Receive(clientSocket);
                            }));
                            // Both lists change together under one lock, which is shared with
                            // Receive's cleanup and with Stop.
                            lock (_socketList)
                            {
                                _receiveThreadList.Add(receiveThread);
                                _socketList.Add(clientSocket);
                            }
                            // Started after registration, so its own cleanup can always find its
                            // entries.
                            receiveThread.Start();
                        }
                        catch (Exception)
                        {
                            // A null client means Accept failed, as it does when Stop closes the
                            // server socket, so the loop exits; other errors drop only that
                            // client.
                            if (clientSocket == null)
                                break;
                            clientSocket.Close();
                        }
                    }
                }));
                _listenThread.Start();
                // Set only once the listen thread is running; IsStarted and IsStoped read this
                // flag.
                _status = true;
                if (StatusChangeEvent != null)
                    StatusChangeEvent(true);
                if (LogSetting.IsOpen)
                {
                    _logger.Debug("监听服务已经启动");
                }

                return true;
            }
            catch (Exception ex)
            {
                if (LogSetting.IsOpen)
                {
                    _logger.Debug("监听异常:" + ex.Message);
                }
                // Releases anything created before the failure and raises
                // StatusChangeEvent(false).
                Stop();
                return false;
            }
        }

        /// <summary>
        /// 服务停止
        /// </summary>
        public static void Stop()
        {
            // 关闭与主监听Socket通信的线程及Socket连接
            /*-----------------*/
            try
            {
                // Closed first so the listen thread's Accept throws and its loop ends.
                if (_serverSocket != null)
                {
                    _serverSocket.Close();
                    _serverSocket.Dispose();
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Cleared even if Close threw, so the next Start builds a fresh socket.
                _serverSocket = null;
            }
            /*-----------------*/
            // 停止主监听线程
            /*-----------------*/
            try
            {
                if (_listenThread != null && _listenThread.IsAlive)
                {
                    _listenThread.Abort();
                }
            }
            catch (Exception)
            { }
            finally
            {
                _listenThread = null;
            }
            /*-----------------*/
            // 关闭每个点对点通讯的线程及通道
            /*-----------------*/
            Socket[] sockets;
            Thread[] threads;
            // The lists are snapshotted and cleared under the lock, then closed outside it.
            // Closing receive threads remove themselves under the same lock, which would otherwise
            // change the lists mid-iteration.
            lock (_socketList)
            {
                sockets = _socketList.ToArray();
                _socketList.Clear();
                threads = _receiveThreadList.ToArray();
                _receiveThreadList.Clear();
            }
            foreach (Socket socket in sockets)
            {
                try
                {
                    // Closing makes the client's blocked Receive throw, so its thread runs its own
                    // cleanup.
                    socket.Close();
                }
                catch (Exception)
                { }
            }
            foreach (Thread thread in threads)
            {
                try
                {
                    if (thread.IsAlive)
                    {
                        thread.Abort();
                    }
                }
                catch (Exception)
                { }
            }
            // Raised even if nothing was running, including after a failed Start.
            _status = false;
            if (StatusChangeEvent != null)
                StatusChangeEvent(false);
        }


        /// <summary>
        /// 接收方法
        /// </summary>
        /// <param name="socket"></param>
        private static void Receive(Socket socket)
        {
            if (LogSetting.IsOpen)
            {
                _logger.Debug("新客户端接入，开始接收数据");
            }
            try
            {
                while (true)
                {
                    // Frame layout: a 4-byte length header, then that many bytes of UTF-8 JSON.
                    byte[] receiveHeadLength = new byte[4];
                    // Loops until all 4 header bytes arrive, since one Receive may return fewer; a
                    // 0 return means the peer closed and becomes an exception that ends this
                    // client.
                    for (int headLength = 0, n; headLength < 4; headLength += n)
                    {
                        if ((n = socket.Receive(receiveHeadLength, headLength, 4 - headLength, SocketFlags.None)) == 0)
                            throw new SocketException((int)SocketError.ConnectionReset);
                    }
                    // Machine byte order: on little-endian hardware, bytes 2C 01 00 00 give 300.
                    int receiveLength = BitConverter.ToInt32(receiveHeadLength, 0);//接收总长度
                    if (LogSetting.IsOpen)
                    {
                        _logger.Debug("数据长度:" + receiveLength);
                    }
                    //***************************************************   2：通过数据长度处理TCP 粘包问题  ***************************************************
                    MemoryStream ms = new MemoryStream();
                    // A zero or negative length skips the body, and the resulting empty string
                    // fails to deserialize below.
                    while (receiveLength > 0)
                    {
                        // Caps each read at the remaining length so the next frame's bytes stay
                        // queued; a 10000-byte body takes at least two reads, of 8192 and 1808
                        // bytes.
                        byte[] buffer = new byte[Math.Min(receiveLength, 8192)];
                        int readLength = socket.Receive(buffer);//接收数据流的长度
                        if (readLength == 0)
                            throw new SocketException((int)SocketError.ConnectionReset);
                        ms.Write(buffer, 0, readLength);
                        receiveLength -= readLength;
                    }
                    byte[] bytesData = ms.ToArray();
                    string streamData = Encoding.UTF8.GetString(bytesData, 0, bytesData.Length);
                    if (LogSetting.IsOpen)
                    {
                        _logger.Debug("接收客户端数据:" + streamData);
                    }
                    // Without a handler, frames are still read and discarded, which keeps the
                    // stream on frame boundaries.
                    if (DataReceived != null)
                    {
                        try
                        {
                            if (LogSetting.IsOpen)
                            {
                                // When logging is on, the payload is deserialized once for this
                                // line and again below; the ?. keeps a null result from throwing.
                                _logger.Debug("转viewModel:" + Deserialize<SizeCountingData>(streamData)?.ToString());
                            }
                            // Invalid JSON throws here and lands in the catch below, which skips
                            // only this frame and keeps the connection open.
                            SizeCountingData sizeCountingData = Deserialize<SizeCountingData>(streamData);
                            // The handler runs on its own thread so reading resumes at once;
                            // exceptions it throws fall outside this try.
                            new Thread(delegate ()
                            {
                                DataReceived(sizeCountingData);
                            }).Start();
                        }
                        catch (Exception ex)
                        {
                            if (LogSetting.IsOpen)
                            {
                                _logger.Info(ex.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any socket error or peer close ends this client here.
                if (LogSetting.IsOpen)
                {
                    _logger.Debug("释放当前客户端连接异常信息：" + ex.Message);
                }
                //释放当前客户端上占用的Socket资源
                try
                {
                    socket.Close();
                }
                catch (Exception)
                {
                }
                // Removes this client's entries; after Stop has cleared the lists, Remove simply
                // finds nothing.
                lock (_socketList)
                {
                    _socketList.Remove(socket);
                    _receiveThreadList.Remove(Thread.CurrentThread);
                }
            }
        }

        /// <summary>
        /// json反序列化
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T Deserialize<T>(string json)
        {
            // The date format applies only to DateTime members of T, and SizeCountingData has
            // none.
            var settings = new DataContractJsonSerializerSettings() { DateTimeFormat = new DateTimeFormat("yyyy-MM-dd HH:mm:ss") };
            // Since T carries no DataContract attributes, public properties map to JSON keys by
            // exact name, such as Barcode and Weight; missing keys leave properties at their
            // defaults, which is null for the decimals.
            var ser = new DataContractJsonSerializer(typeof(T), settings);
            var ms = new MemoryStream(Encoding.UTF8.GetBytes(json));
            // Malformed JSON or a value of the wrong type throws from ReadObject to the caller.
            var obj = (T)ser.ReadObject(ms);
            ms.Close();
            return obj;
        }
    }
}
