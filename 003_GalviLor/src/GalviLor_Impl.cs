/*
 * Runs a TCP listener that accepts clients, reads length-prefixed UTF-8 JSON frames from each
 * client on its own thread, and turns each frame into ScanWeightData for a callback. All state is
 * static, so every instance shares one listener, one client list and one pair of callbacks. Start
 * stores the callback and calls StartService. The listen thread accepts each client, greets it and
 * spawns a Receive thread for it. Stop closes the listener first so the blocked Accept fails and
 * the loop ends, then closes and aborts every client. Send replies through the first client in the
 * list.
 */
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace GalviLor
{
    /// <summary>
    /// Exported through MEF under the ScanWeight contract, so a composition container can find it
    /// among other implementations.
    /// </summary>
    [Export(typeof(ScanWeight))]
    public class GalviLor_Impl : ScanWeight
    {
        /// <summary>
        /// The static fields below are shared by every instance and by the listen and receive
        /// threads.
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
        private static int _port = 1078;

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
        public static Action<ScanWeightData> DataReceived { get; set; }
        //回调通知
        public static Action<bool> StatusChangeEvent { get; set; }
        /// <summary>
        /// ip地址
        /// </summary>
        public string IP { get => _ip; set => _ip = value; }
        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get => _port; set => _port = value; }

        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="dataReceived"></param>
        public void Start(Action<ScanWeightData> dataReceived)
        {
            // Assigned before starting, so frames from the first client already reach this
            // handler; it replaces any handler set by an earlier call.
            DataReceived = dataReceived;
            // The boolean result is ignored here; a failed start shows only in the log and in the
            // StatusChangeEvent(false) that Stop raises.
            this.StartService();
        }

        /// <summary>
        /// 启动服务
        /// </summary>
        public bool StartService()
        {
            // A second start while running does nothing and returns false; only Stop clears
            // _status.
            if (_status) return false;
            // The parse sits outside the try, so an unparseable _ip throws to the caller without
            // Stop running.
            IPAddress address = IPAddress.Parse(_ip);
            _serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                // If Bind fails, for example because the port is taken, the catch runs Stop so the
                // half-built socket is released.
                IPEndPoint endPoint = new IPEndPoint(address, _port);
                //绑定IP地址
                _serverSocket.Bind(endPoint);
                //设定最多10个排队连接请求
                _serverSocket.Listen(10);
                _listenThread = new Thread(new ThreadStart(delegate ()
                {
                    while (true)
                    {
                        // Stays null until Accept returns, which lets the catch tell a failed
                        // Accept apart from a failure after it.
                        Socket clientSocket = null;
                        try
                        {
                            /*阻塞直到只有连接进来*/
                            clientSocket = _serverSocket.Accept();
                            //发送
                            byte[] sendBuffer = Encoding.UTF8.GetBytes("服务端发送信息");
                            // The 4-byte length uses the machine's byte order, and the greeting
                            // body goes out before its length.
                            byte[] sendLength = BitConverter.GetBytes(sendBuffer.Length);
                            clientSocket.Send(sendBuffer);
                            clientSocket.Send(sendLength);
                            // Each client gets its own receive thread, so a silent client blocks
                            // only that thread.
                            Thread receiveThread = new Thread(new ThreadStart(delegate ()
                            {
                                Receive(clientSocket);
                            }));
                            // One lock guards both lists here, in Receive's cleanup and in Stop,
                            // keeping sockets and threads paired.
                            lock (_socketList)
                            {
                                _receiveThreadList.Add(receiveThread);
                                _socketList.Add(clientSocket);
                            }
                            // Because the thread starts after registration, a receive thread that
                            // ends at once still finds its entries to remove.
                            receiveThread.Start();
                        }
                        catch (Exception)
                        {
                            // A null client means Accept itself threw, as it does when Stop closes
                            // the server socket, so the loop ends. Any other failure drops only
                            // that client, and accepting continues.
                            if (clientSocket == null)
                                break;
                            clientSocket.Close();
                        }
                    }
                }));
                _listenThread.Start();
                // Set only after the listen thread runs, so a failed bind leaves it false.
                _status = true;
                if (StatusChangeEvent != null)
                    StatusChangeEvent(true);
                _logger.Debug($"监听服务已经启动,ip:{_ip} port:{_port}");
                return true;
            }
            catch (Exception ex)
            {
                _logger.Debug("监听异常:" + ex.Message);
                // Stop releases whatever was created and raises StatusChangeEvent(false).
                Stop();
                return false;
            }
        }

        /// <summary>
        ///    接收方法
        /// </summary>
        /// <param name="socket"></param>
        private void Receive(Socket socket)
        {
            _logger.Debug("开始接收数据");
            try
            {
                while (true)
                {
                    // Each frame is a 4-byte length header followed by that many body bytes.
                    byte[] receiveHeadLength = new byte[4];
                    // One Receive may return fewer bytes than asked, so this loop reads until all
                    // 4 header bytes are in. A 0 return means the peer closed, and it becomes an
                    // exception that ends this client.
                    for (int headLength = 0, n; headLength < 4; headLength += n)
                    {
                        if ((n = socket.Receive(receiveHeadLength, headLength, 4 - headLength, SocketFlags.None)) == 0)
                            throw new SocketException((int)SocketError.ConnectionReset);
                    }
                    // Decoded in the machine's byte order: on little-endian hardware, bytes 10 00
                    // 00 00 give 16.
                    int receiveLength = BitConverter.ToInt32(receiveHeadLength, 0);//接收总长度
                    _logger.Debug("数据长度:" + receiveLength);
                    //***************************************************   2：通过数据长度处理TCP 粘包问题  ***************************************************
                    MemoryStream ms = new MemoryStream();
                    // A zero or negative length skips the body, and the resulting empty string
                    // fails JSON parsing below.
                    while (receiveLength > 0)
                    {
                        // Each read asks for no more than the remaining length, so the next
                        // frame's bytes stay queued. A 20000-byte body is read in chunks of at
                        // most 8192, 8192 and 3616 bytes, or smaller ones if Receive returns less.
                        byte[] buffer = new byte[Math.Min(receiveLength, 8192)];
                        int readLength = socket.Receive(buffer);//接收数据流的长度
                        if (readLength == 0)
                            throw new SocketException((int)SocketError.ConnectionReset);
                        ms.Write(buffer, 0, readLength);
                        receiveLength -= readLength;
                    }
                    byte[] bytesData = ms.ToArray();
                    string streamData = Encoding.UTF8.GetString(bytesData, 0, bytesData.Length);
                    // With no handler set, frames are still read in full and dropped, which keeps
                    // the stream aligned on frame boundaries.
                    if (DataReceived != null)
                    {
                        try
                        {
                            // Keys must match as written. A missing packageNo or ImageFile makes
                            // ToString throw on null, while a missing numeric key converts to 0.
                            JObject sizeCountingData = JObject.Parse(streamData); //转成JObject数据类型
                            // Math.Ceiling rounds each measure up to a whole number: 12.1 becomes
                            // 13, and 12.0 stays 12.
                            ScanWeightData scanWeightData = new ScanWeightData()
                            {
                                Height = Math.Ceiling(Convert.ToDecimal(sizeCountingData["packageHeight"])),
                                Width = Math.Ceiling(Convert.ToDecimal(sizeCountingData["packageWidth"])),
                                Length = Math.Ceiling(Convert.ToDecimal(sizeCountingData["packageLength"])),
                                Barcode = sizeCountingData["packageNo"].ToString(),
                                Image = sizeCountingData["ImageFile"].ToString(),
                                Weight = Math.Ceiling(Convert.ToDecimal(sizeCountingData["packageWeight"]))
                            };
                            // The handler runs on a thread of its own, so this loop goes straight
                            // back to reading; exceptions the handler throws fall outside this
                            // try.
                            new Thread(delegate ()
                            {
                                DataReceived(scanWeightData);
                            }).Start();
                        }
                        catch (Exception ex)
                        {
                            // A bad payload skips only that frame, and the connection stays open.
                            // The message box blocks this client's thread until it is dismissed.
                            _logger.Info("接收数据报错:" + ex.Message);
                            MessageBox.Show("接收数据报错,请联系技术人员处理");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached on any socket error or peer close, and it ends this client's loop.
                _logger.Debug("异常信息：" + ex.Message);
                //释放当前客户端上占用的Socket资源
                try
                {
                    socket.Close();
                    _logger.Debug("关闭Socket 连接和释放所有关联资源。");
                }
                catch (Exception)
                {
                }
                // Removes this client's entries; if Stop has already cleared the lists, Remove
                // simply finds nothing.
                lock (_socketList)
                {
                    _socketList.Remove(socket);
                    _receiveThreadList.Remove(Thread.CurrentThread);
                }
            }
        }

        /// <summary>
        /// 停止服务
        /// </summary>
        public void Stop()
        {
            // 关闭与主监听Socket通信的线程及Socket连接
            /*-----------------*/
            try
            {
                // Closing the listener first makes the blocked Accept throw with a null client,
                // which ends the listen loop.
                if (_serverSocket != null)
                {
                    _serverSocket.Close();
                    _serverSocket.Dispose();
                    _logger.Debug("释放Socket 类的当前实例所使用的所有资源。");
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Cleared even if Close threw, so a later start builds a new socket.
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
                    _logger.Debug("终止主监听线程线程");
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
            // The lists are copied and cleared under the lock, then closed outside it. Receive
            // threads remove themselves under this lock when their socket closes, so iterating the
            // live lists would collide with those removals.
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
                    // Closing the socket makes that client's blocked Receive throw, which sends
                    // its thread into its cleanup path.
                    socket.Close();
                }
                catch (Exception)
                { }
            }
            foreach (Thread thread in threads)
            {
                try
                {
                    if (thread != null && thread.IsAlive)
                    {
                        thread.Abort();
                        _logger.Debug("所有双方通信线程");
                    }
                }
                catch (Exception)
                { }
            }
            // Runs even when nothing was started, so a failed StartService also reports
            // StatusChangeEvent(false).
            _status = false;
            if (StatusChangeEvent != null)
                StatusChangeEvent(false);
        }

        /// <summary>
        /// 发送下位机
        /// </summary>
        /// <param name="isSuccess"></param>
        public void Send(string isSuccess)
        {
            try
            {
                // Only the first registered client, the oldest connection still in the list, gets
                // the reply; with no clients connected, nothing is sent.
                if (_socketList.Count > 0)
                {
                    _logger.Debug("发送信息给客户端" + isSuccess);
                    byte[] sendBuffer = Encoding.UTF8.GetBytes(isSuccess);
                    // Uses the same body-then-length order and byte order as the greeting sent on
                    // accept.
                    byte[] sendLength = BitConverter.GetBytes(sendBuffer.Length);
                    _socketList[0].Send(sendBuffer);
                    _socketList[0].Send(sendLength);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, and the caller gets no signal.
                _logger.Debug("发送给客户端信息失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 扫描名称
        /// </summary>
        public string Name { get; } = "恒达通_体积";
    }
}
