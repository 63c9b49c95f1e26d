using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Net;
using System.Xml.Serialization;
using System.Net.Sockets;
using xml;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Management;
using System.Threading;

namespace Communication
{
    public class Connection:MyConnection
    {
        public delegate void CallBackEventHandler(int functionID, string parm);
        public delegate void NotifyIcoShow(int type,int minSecond,string title,string showMsg,ToolTipIcon tt);
        public delegate void DelOneArguments(string obj);

        private CallBackEventHandler eventCallback;
        public event CallBackEventHandler EventHandler
        {
            add
            {
                CallBackEventHandler expected;
                CallBackEventHandler current = this.eventCallback;
                do
                {
                    expected = current;
                    CallBackEventHandler changed = (CallBackEventHandler)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange<CallBackEventHandler>(ref this.eventCallback, changed, expected);
                }
                while (current != expected);
            }
            remove
            {
                CallBackEventHandler expected;
                CallBackEventHandler current = this.eventCallback;
                do
                {
                    expected = current;
                    CallBackEventHandler changed = (CallBackEventHandler)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange<CallBackEventHandler>(ref this.eventCallback, changed, expected);
                }
                while (current != expected);
            }
        }

        MyThread ThreadHandler;
        MyThread ThreadBreak;
        MyThread ThreadRecv;

        static readonly string CLIENTXMLPATH;
        static readonly string USERSETTINGXMLPATH;

        ArrayList transactionTimeList;

        private System.Timers.Timer ReconnectTimer;

        private UserSetting _USERSETTING;
        public UserSetting USERSETTING
        {
            get
            {
                return _USERSETTING;
            }
            set
            {
                _USERSETTING = value;
            }
        }

        [DllImport("myzip.dll", EntryPoint = "zipfun")]
        public static extern int zipfun(string source_buf, int source_len, byte[] dest_buf);//压缩     source_buf-   压缩之前的内存起始地址source_len    -   压缩之前的数据长度 dest_buf      -   压缩之后的内存起始地址    

        [DllImport("myzip.dll", EntryPoint = "unzipfun")]
        public static extern int unzipfun(byte[] sourc_buf, int source_len, byte[] dest_buf, int max_len);//解压      sourc_buf     -   解压之前的内存起始地址source_len    -   解压之前的数据长度dest_buf      -   解压之后的内存起始地址max_len       -   允许解压之后的最大值    

        [DllImport("PWDKEY.dll", EntryPoint = "Encrypt")]
        public static extern int Encrypt(StringBuilder crc, StringBuilder dest);

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        static extern IntPtr GetClientHandle();

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern int SendMessageByString(int hWnd, int uMsg, int byteLen, int str);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        static extern int FindWindowHandle(string lpClassName, string lpWindowName);

        [DllImport("mycomm.dll", EntryPoint = "LinkCheck")]
        public static extern int LinkCheck(string ip, int port, int delay, string company);

        [DllImport("PWDKEY.dll", EntryPoint = "ChkSum")]
        public static extern int ChkSum(string source, StringBuilder crc, StringBuilder dest);

        static Connection()
        {
            CLIENTXMLPATH = System.Environment.CurrentDirectory.ToString() + @"\ClientSetting.xml";
            USERSETTINGXMLPATH = System.Environment.CurrentDirectory.ToString() + @"\Configuration.xml";
        }

        public Connection()
        {
            transactionTimeList = new ArrayList();
            XMLInitialize();
        }

        /// <summary>
        /// 加载xml文件并初始化相关变量
        /// </summary>
        /// <returns></returns>
        private bool XMLInitialize()
        {
            try
            {
                LinkFailedTimes = 0;
                ReconnectTimes = 0;
                NeedReconnect = false;
                socketHandler = new Dictionary<int, Socket>();
                CLIENTXML = new XML();
                INIConfig = new Communication.Iniconfig(System.Environment.CurrentDirectory + @"\MajorSetting.ini");
                PORT = int.Parse(CLIENTXML.readAttribute(CLIENTXMLPATH,
                    "//NetCommunication//NetPort", "Value", "DefaultValue"));
                LogRecord.ClearLog();
                ReconnectTimer = new System.Timers.Timer();
                ReconnectTimer.Interval = 10000;
                ReconnectTimer.Elapsed += new System.Timers.ElapsedEventHandler(Reconnect);
                if (getUserSetting())
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 取得配置文件中的内容
        /// </summary>
        /// <returns></returns>
        public bool getUserSetting()
        {
            try
            {
                XmlSerializer xmlAser = new XmlSerializer(typeof(UserSetting));
                using (FileStream fs = new FileStream(System.Environment.CurrentDirectory.ToString() + @"\Configuration.xml", FileMode.OpenOrCreate,
                    FileAccess.ReadWrite))
                {
                    USERSETTING = (UserSetting)xmlAser.Deserialize(fs);
                }
                return true;
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                return false;
            }
        }

        public bool StartLinkTest()
        {
            try
            {
                MyThread linkTestThread = new MyThread();
                linkTestThread.StartThread(this.LinkTest);
                return true;
            }
            catch (Exception E)
            {
                LogRecord.WriteLog(E.Message + "\r\n" + E.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// 心跳定时器：向服务器发送当前资金账号
        /// </summary>
        private void beatProc(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (INIConfig.ReadString("MajorSetting", "ActiveFundAccount", "").Trim() != "")
            {
                XML beatXml = new XML();
                beatXml.clear();
                beatXml.addNodeInMem("Message", INIConfig.ReadString("MajorSetting", "ActiveFundAccount", ""));
                EnqueueRequest(null, beatXml.doc().Length, 102, 1, beatXml.doc());
                beatXml = null;
            }
        }

        /// <summary>
        /// 连接服务器并启动本地监听和发送线程
        /// </summary>
        private bool ChannelInitialize()
        {
            if (_client == null)
            {
                _client = new MySocket(true, 30);
            }
            _client.IP = IPAddress.Parse(IPADDRESS);
            _client.PORT = PORT;
            _client.SOCKET = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                if (!_client.SOCKET.Connected)
                {
                    _client.SOCKET.Connect(new IPEndPoint(_client.IP, _client.PORT));
                }
                _server = new MySocket(false, 0);
                _server.IP = IPAddress.Parse("127.0.0.1");
                _server.PORT = Tools.GetFirstAvailablePort();
                USERSETTING.ListenerPort = _server.PORT;
                if (_server.PORT == -1)
                {
                    throw new Exception("没有可用的监听端口");
                }
                ListenerPORT = _server.PORT;
                XmlSerializer xmlAser = new XmlSerializer(typeof(UserSetting));
                using (FileStream fs = new FileStream(System.Environment.CurrentDirectory.ToString() + @"\Configuration.xml", FileMode.Create,
                    FileAccess.ReadWrite))
                {
                    xmlAser.Serialize(fs, USERSETTING);
                }
                _server.SOCKET = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _server.SOCKET.Bind(new IPEndPoint(_server.IP, _server.PORT));
                _server.SOCKET.Listen(30);
                ThreadRecv = new MyThread();
                ThreadRecv.ThreadWorkingFlag = true;
                ThreadRecv.StartThread(new ParameterizedThreadStart(this.ThreadRecv_Proc), _server.SOCKET);
                ThreadHandler = new MyThread();
                ThreadHandler.ThreadWorkingFlag = true;
                ThreadHandler.StartThread(new ThreadStart(this.ThreadHandler_Proc));
                return true;
            }
            catch (Exception e)
            {
                //连接服务器或打开本地监听失败：稍后重新连接
                LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                NeedReconnect = true;
                StartReconnectThread();
                return false;
            }
        }

        /// <summary>
        /// 启动链路测试线程，只测试可链接正常的IP中的一个
        /// </summary>
        private void LinkTest()
        {
            if (CLIENTXML == null)
            {
                return;
            }
            int count = Convert.ToInt32(CLIENTXML.readAttribute(CLIENTXMLPATH, "//NetConnection//DealServer", "Count", "DefaultValue"));
            int[] testResult = new int[count];
            for (int i = 1; i < count + 1; i++)
            {
                //链路测试，只是测试可以链接的ip中的一个，因为应用端的本地没有保留所有的ip和端口，并且进行链路测试
                IPADDRESS = CLIENTXML.readAttribute(CLIENTXMLPATH, "//NetConnection//DealIP", "Value" + i.ToString(), "DefaultValue" + i.ToString());
                PORT = Convert.ToInt32(CLIENTXML.readAttribute(CLIENTXMLPATH, "//NetConnection//NetPort", "Value", "DefaultValue"));
                testResult[i - 1] = Connection.LinkCheck(IPADDRESS, PORT, 2, "LinkTest");
            }
            //如果全部不通的话，就不能链接到服务器，否则是可以的
            LinkFailedTimes = 0;
            for (int i = 0; i < testResult.Length; i++)
            {
                if (testResult[i] < 0 || testResult[i] == 999999)
                {
                    LinkFailedTimes++;
                }
            }
            if (LinkFailedTimes == count)
            {
                NeedReconnect = true;
                StartReconnectThread();
                return;
            }
            ReconnectTimer.Stop();
            NeedReconnect = false;

            int finalConnectedID = 0;
            //快速筛选，找出延时最小的那一个并且选择通道构建链接
            int minDelay = 999999;
            for (int i = 1; i < testResult.Length + 1; i++)
            {
                //不通的通道（负数或999999）不参与比较
                if (testResult[i - 1] >= 0 && minDelay >= testResult[i - 1])
                {
                    finalConnectedID = i;
                    minDelay = testResult[i - 1];
                }
            }
            XML writeXml = new XML();
            //主线程开始构建链接
            if (!NeedReconnect)
            {
                StreamReader file = new StreamReader(System.Environment.CurrentDirectory.ToString() + @"\" + "LocalLog.LOG", Encoding.Default);
                string seq = DateTime.Now.ToString("yyyyMMddHHmmss");
                seq = seq + "~" + file.ReadToEnd().Replace("\r\n", "") + "!";
                file.Close();

                StringBuilder data = new StringBuilder();
                StringBuilder key2 = new StringBuilder();
                data.Length = 18;
                key2.Length = 13;
                ChkSum(seq, data, key2);
                License = key2.ToString();
                IPADDRESS = CLIENTXML.readAttribute(CLIENTXMLPATH, "//NetConnection//DealIP", "Value" + finalConnectedID.ToString(), "DefaultValue" + finalConnectedID.ToString());
                if (ChannelInitialize())
                {
                    eventCallback(110, "");
                    writeXml.xmlInit();
                    writeXml.createFileInMem();
                    writeXml.addNodeInMem("Message", ActiveFundAccount);
                    writeXml.addNodeInMem("License", License);
                    writeXml.addNodeInMem("LoginTime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    inQueue(null, writeXml.doc().Length, 100, 1, writeXml.doc());
                    Thread.Sleep(1000);
                    if (_client.SOCKET.Poll(1000 * 1000, SelectMode.SelectRead))
                    {
                        byte[] recvByte = new byte[Marshal.SizeOf(new PacketHeader())];
                        SocketError recvError;
                        int recvLen = _client.SOCKET.Receive(recvByte, 0, recvByte.Length, SocketFlags.None, out recvError);
                        if (recvLen > 0)
                        {
                            PacketHeader recvStruct = (PacketHeader)StructOperations.ByteToStruct(recvByte);
                            char[] _version = recvStruct.version;
                            int _msgLen1 = recvStruct.msglen1;
                            int _msgLen2 = recvStruct.msglen2;
                            int _functionId = recvStruct.function_id;
                            int _zipFlag = recvStruct.compress;
                            char[] _end = recvStruct.end;
                            if (Convert.ToByte(_version[0]) == 1 && Convert.ToByte(_end[0]) == 36 && _zipFlag == 1)
                            {
                                //msg长度是会变化的，需要重新计算
                                byte[] recvMsg = new byte[_msgLen2];
                                byte[] dataBuf = new byte[_msgLen2];
                                int recvBufLen = 0;
                                byte[] unzipMsg = new byte[_msgLen1];
                                while (recvBufLen < recvStruct.msglen2)
                                {
                                    try
                                    {
                                        Array.Clear(dataBuf, 0, dataBuf.Length);
                                        int recv = _client.SOCKET.Receive(dataBuf, 0, _msgLen2
                                          - recvBufLen, SocketFlags.None);
                                        if (recv == 0)
                                        {
                                            throw new SocketException((int)SocketError.ConnectionReset);
                                        }
                                        byte[] dataRecv = new byte[recv];
                                        for (int i = 0; i < recv; i++)
                                        {
                                            dataRecv[i] = dataBuf[i];
                                        }
                                        dataRecv.CopyTo(recvMsg, recvBufLen);
                                        recvBufLen = recvBufLen + recv;
                                    }
                                    catch (Exception e)
                                    {
                                        //登录应答没有收全：断开了，稍后重新连接
                                        LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                                        NeedReconnect = true;
                                        StartReconnectThread();
                                        return;
                                    }
                                }
                                dataBuf = null;
                                try
                                {
                                    try
                                    {
                                        Array.Clear(unzipMsg, 0, unzipMsg.Length);
                                        unzipfun(recvMsg, _msgLen2, unzipMsg, unzipMsg.Length);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    recvMsg = null;
                                    switch (_functionId)
                                    {
                                        case 100:
                                            if (ThreadBreak == null)
                                            {
                                                ThreadBreak = new MyThread();
                                            }
                                            ReconnectTimes = 0;
                                            ThreadBreak.ThreadWorkingFlag = true;
                                            ThreadBreak.StartThread(this.ThreadBreak_Proc);
                                            _client._heartBreak.Elapsed += new System.Timers.ElapsedEventHandler(beatProc);
                                            _client.StartTimer();
                                            writeXml.clear();
                                            writeXml.addNodeInMem("Message", ActiveFundAccount);
                                            inQueue(null, writeXml.doc().Length, 300, 1, writeXml.doc());
                                            if (USERSETTING.ReceiveMessages == 0)
                                            {
                                                return;
                                            }
                                            writeXml.clear();
                                            writeXml.addNodeInMem("Message", ActiveFundAccount);
                                            inQueue(null, writeXml.doc().Length, 200, 1, writeXml.doc());
                                            break;
                                    }

                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else
                        {
                            //登录应答没有收到：连接已断开，稍后重新连接
                            NeedReconnect = true;
                            StartReconnectThread();
                        }
                    }
                }
            }
        }
        
        public void StartReconnectThread()
        {
            if (!ReconnectTimer.Enabled)
            {
                ReconnectTimer.Start();
            }
        }

        public void Reconnect(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (NeedReconnect)
                {
                    if (_client != null && ThreadHandler != null && ThreadBreak != null && ThreadRecv != null)
                    {
                        eventCallback(111, "");
                        ReconnectTimer.Stop();
                        ThreadHandler.StopThread();
                        _client.ClearQueue();
                        ThreadRecv.StopThread();
                        _server.SOCKET.Close();//关闭本地监听，让接受线程退出
                        _client.StopTimer();//关闭定时器
                        _client._heartBreak.Elapsed -= new System.Timers.ElapsedEventHandler(beatProc);
                        ThreadBreak.StopThread();//停止接收服务器信息
                        _client.ClearQueue();
                        socketHandler.Clear();
                        Thread.Sleep(500);
                        try
                        {
                            _client.SOCKET.Shutdown(SocketShutdown.Both);
                        }
                        catch
                        { }
                        _client.SOCKET.Close();
                    }
                    StartLinkTest();
                }
            }
            catch (Exception E)
            {
                LogRecord.WriteLog(E.Message + "\r\n" + E.StackTrace);
                StartReconnectThread();
            }
        }

        private void CSend(byte[] dataBuf, int length, int functionId, Socket socket, byte[] header) //输入内容
        {
            try
            {
                byte[] data = new byte[header.Length + length];
                Array.Copy(header, data, header.Length);
                Array.Copy(dataBuf, 0, data, header.Length, length);
                socket.Send(data);
                data = null;
                dataBuf = null;
            }
            catch (Exception E)
            {
                LogRecord.WriteLog(E.Message + "\r\n" + E.StackTrace);
            }
        }

        private void AfterSend(string message, int functionId)
        {
        }

        private void SendPlain(string message, int functionId, byte[] packet)
        {
            try
            {
                _client.SOCKET.Send(packet);
                AfterSend(message, functionId);

            }
            catch (Exception E)
            {
                LogRecord.WriteLog(E.Message + "\r\n" + E.StackTrace);
            }
        }

        public void inQueue(Socket webSocket, int length1, int function_id, int boolEnc, string msg)
        {
            EnqueueRequest(webSocket, length1, function_id, boolEnc, msg);
        }

        private void EnqueueRequest(Socket socket, int length1, int function_id, int boolEnc, string msg)
        {
            if (!NeedReconnect)
            {
                QueueMember member = new QueueMember();
                member.WebSocket = socket;
                member.ReqMessage = length1 + "|" + function_id + "|" + boolEnc + "|" + msg;
                _client.Enqueue(member);
                member = null;
            }
        }

        private void ThreadBreak_Proc()
        {
            try
            {
                while (ThreadBreak.ThreadWorkingFlag)
                {
                    Recv();
                }
            }
            catch (Exception E)
            {
                LogRecord.WriteLog(E.Message + "\r\n" + E.StackTrace);
                NeedReconnect = true;
                eventCallback(111, "");
                StartReconnectThread();
            }
        }

        private void Recv()
        {
            if (_client.SOCKET.Poll(100*1000, SelectMode.SelectRead))
            {
                byte[] recvByte = new byte[Marshal.SizeOf(new PacketHeader())];
                int recvLen = _client.SOCKET.Receive(recvByte);
                if (recvLen > 0)
                {
                    PacketHeader recvStruct = (PacketHeader)StructOperations.ByteToStruct(recvByte);
                    char[] _version = recvStruct.version;
                    int _msgLen1 = recvStruct.msglen1;
                    int _msgLen2 = recvStruct.msglen2;
                    int _functionId = recvStruct.function_id;
                    int _zipFlag = recvStruct.compress;
                    int socketHandle = 0;
                    char[] reserved = recvStruct.reserved;
                    if (_functionId == 400)
                    {
                        reserved = recvStruct.reserved;
                        socketHandle = Int32.Parse(new string(reserved));
                    }
                    char[] _end = recvStruct.end;
                    if (Convert.ToByte(_version[0]) == 1 && Convert.ToByte(_end[0]) == 36 && _zipFlag == 1)
                    {
                        //msg长度是会变化的，需要重新计算
                        byte[] recvMsg = new byte[_msgLen2];
                        byte[] dataBuf = new byte[_msgLen2];
                        int recvBufLen = 0;
                        byte[] unzipMsg = new byte[_msgLen1];
                        while (recvBufLen < recvStruct.msglen2)
                        {
                            try
                            {
                                Array.Clear(dataBuf, 0, dataBuf.Length);
                                int recv = _client.SOCKET.Receive(dataBuf, 0, _msgLen2
                                  - recvBufLen, SocketFlags.None);
                                if (recv == 0)
                                {
                                    //服务器在报文中途关闭了连接
                                    throw new SocketException((int)SocketError.ConnectionReset);
                                }
                                byte[] dataRecv = new byte[recv];
                                for (int i = 0; i < recv; i++)
                                {
                                    dataRecv[i] = dataBuf[i];
                                }
                                dataRecv.CopyTo(recvMsg, recvBufLen);
                                recvBufLen = recvBufLen + recv;
                            }
                            catch (Exception e)
                            {
                                LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                                //按断线处理
                                throw;
                            }
                        }
                        dataBuf = null;
                        try
                        {
                            try
                            {
                                Array.Clear(unzipMsg, 0, unzipMsg.Length);
                                unzipfun(recvMsg, _msgLen2, unzipMsg, unzipMsg.Length);
                            }
                            catch (Exception)
                            {
                            }
                            recvMsg = null;
                            //处理数据
                            string message = "";
                            switch (_functionId)
                            {
                                case 100:
                                    break;
                                case 102:
                                    GC.Collect();
                                    break;
                                case 103:
                                    transactionTimeList.Add(DateTime.Now.Ticks);
                                    GC.Collect();
                                    break;
                                case 200:
                                    message = Encoding.Default.GetString(unzipMsg, 0, unzipMsg.Length);
                                    NotifyAll(message,200);
                                    unzipMsg = null;
                                    GC.Collect();
                                    break;
                                case 201:
                                    if (USERSETTING.ReceiveMessages == 0)
                                    {
                                        return;
                                    }
                                    message = Encoding.Default.GetString(unzipMsg, 0, unzipMsg.Length);
                                    NotifyAll(message,201);
                                    unzipMsg = null;
                                    GC.Collect();
                                    break;
                                case 300:
                                    XML fileList = new XML();
                                    fileList.clear();
                                    fileList.setdoc(Encoding.Default.GetString(unzipMsg, 0, unzipMsg.Length));
                                    if (fileList.readNode("", "Response", "Status") == "Success")
                                    {
                                        int fileCount = Convert.ToInt32(fileList.readNode("", "Response", "Count"));
                                        string field = fileList.readNode("", "Response", "Field");
                                        char[] separator = new char[1];
                                        separator[0] = ',';
                                        string[] delete_field = field.Split(separator);
                                        if (fileCount != 0)
                                        {
                                            for (int i = 1; i < fileCount + 1; i++)
                                            {
                                                if (!FileMatches(fileList.readNode("", "//Content" + i.ToString(), delete_field[0]).Trim(),
                                                    Convert.ToInt64(fileList.readNode("", "//Content" + i.ToString(), delete_field[1])),
                                                    fileList.readNode("", "//Content" + i.ToString(), delete_field[2])))
                                                {
                                                    StreamWriter localLog = new StreamWriter(System.Environment.CurrentDirectory + @"\LocalLog.LOG", true);
                                                    localLog.WriteLine(fileList.readNode("", "//Content" + i.ToString(), delete_field[0]).Trim() + @"~" + fileList.readNode("", "//Content" + i.ToString(), delete_field[2]).Trim());
                                                    localLog.Flush();
                                                    localLog.Close();
                                                }
                                            }
                                        }

                                        FileInfo localLogFile = new FileInfo(System.Environment.CurrentDirectory + @"\LocalLog.LOG");
                                        if (!localLogFile.Exists)
                                        {
                                            MessageBox.Show("请修改配置文件!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                            return;
                                        }
                                        StreamReader LogReader = new StreamReader(System.Environment.CurrentDirectory + @"\LocalLog.LOG");

                                        string line;

                                        //将本地日志文件中的内容添加到数组中去
                                        ArrayList LogFiles = new ArrayList();
                                        while ((line = LogReader.ReadLine()) != null)
                                        {

                                            LogFiles.Add(line);
                                        }
                                        LogReader.Close();

                                        eventCallback(900, "正在发送未处理的回报");
                                        XML request = new XML();

                                        //把本地存的所有的发送地址文件逐个在服务器端请求目录中生成文件
                                        for (int i = 0; i < LogFiles.Count; i++)
                                        {
                                            request.clear();
                                            request.addNodeInMem("Message", ActiveFundAccount);
                                            request.addNodeInMem("LocalSend", Convert.ToString(LogFiles[i]).Split('~')[0]);
                                            inQueue(null, request.doc().Length, 301, 1, request.doc());

                                        }
                                        delete_field = null;
                                    }
                                    unzipMsg = null;
                                    fileList = null;
                                    GC.Collect();
                                    break;
                                case 301:
                                    string receivedPath = GetReceivedFilePath((new string(reserved)).Replace("\0", ""));
                                    if (receivedPath == null)
                                    {
                                        unzipMsg = null;
                                        break;
                                    }
                                    FileStream fs = new FileStream(receivedPath, FileMode.Create);
                                    fs.Write(unzipMsg, 0, unzipMsg.Length);
                                    fs.Close();

                                    StreamReader LogReaderTemp = new StreamReader(@"LocalLog.LOG");
                                    string lineTemp;
                                    ArrayList LogFilesTemp = new ArrayList();
                                    while ((lineTemp = LogReaderTemp.ReadLine()) != null)
                                    {

                                        LogFilesTemp.Add(lineTemp);
                                    }
                                    LogReaderTemp.Close();

                                    //判断本地存入的文件数量和从服务器那边回来的文件数量是否相同
                                    if (Directory.GetFiles(System.Environment.CurrentDirectory + @"\ReceiveMessages\").Length == LogFilesTemp.Count)
                                    {
                                        eventCallback(300, "");
                                    }
                                    //读取每一个返回来的文件
                                    for (int i = 0; i < LogFilesTemp.Count; i++)
                                    {
                                        //传入的发送指令的服务器文件名与本地文件名进行对比，查找名字相同的文件
                                        if (Convert.ToString(LogFilesTemp[i]).IndexOf(new string(reserved).Replace("\0", "")) != -1)
                                        {
                                            //将本地日志转为数组，[0]中存服务器端文件名，[1]存储本地日志文件中记录的文件上传时间
                                            string[] split_time = Convert.ToString(LogFilesTemp[i]).Split(new Char[] { '~' });

                                            //对存储在本地文件中的时间进行截取，得到年月日时分秒格式的时间
                                            split_time[1] = split_time[1].Insert(4, "-");
                                            split_time[1] = split_time[1].Insert(7, "-");


                                            //把服务器返回文件的时间改为本地日志文件中的时间
                                            File.SetLastWriteTime(receivedPath, Convert.ToDateTime(split_time[1]));
                                            split_time = null;
                                            break;
                                        }
                                    }

                                    unzipMsg = null;
                                    GC.Collect();
                                    break;
                                case 400:
                                    if (socketHandle == 0)
                                    {
                                        break;
                                    }
                                    Socket sc = GetSocket(socketHandle);
                                    if (sc != null)
                                    {
                                        sc.Send(unzipMsg);
                                        sc.Close();
                                    }

                                    unzipMsg = null;
                                    GC.Collect();
                                    break;
                                case 500:
                                    if (USERSETTING.TransactionNotified == 0)
                                    {
                                        return;
                                    }
                                    XML transInfo = new XML();
                                    transInfo.clear();
                                    transInfo.setdoc(Encoding.Default.GetString(unzipMsg, 0, unzipMsg.Length));
                                    string pushMessage = "";
                                    if (transInfo.readNode("", "Response", "Status") == "Success")
                                    {
                                        string BussinesTypeCode = transInfo.readNode("", "Response", "TransactionType");
                                        char[] separator = new char[1];
                                        separator[0] = ',';
                                        string[] BussinessCodes = BussinesTypeCode.Split(separator);
                                        string transType = "", transStatus = "";

                                        if (transInfo.readNode("", "Response", BussinessCodes[5]) == "1")
                                        {
                                            transType = "证券买卖";
                                        }
                                        else if (transInfo.readNode("", "Response", BussinessCodes[5]) == "2")
                                        {
                                            transType = "基金认领";
                                        }
                                        else
                                        {
                                            transType = "银证转账";
                                        }
                                        if (transInfo.readNode("", "Response", BussinessCodes[7]) == "2")
                                        {
                                            transStatus = "废单";
                                        }
                                        else
                                        {
                                            transStatus = "成交";
                                        }
                                        pushMessage = pushMessage + "" + transInfo.readNode("", "Response", BussinessCodes[3]) + "<br > 证券名称：" + transInfo.readNode("", "Response", BussinessCodes[4]) + "<br> 交易类型：" + transType + "<br> 成交价格：" + transInfo.readNode("", "Response", BussinessCodes[8]) + "<br> 成交状态：" + transStatus + "<br>" + transInfo.readNode("", "Response", BussinessCodes[9]) + "<br>" + transInfo.readNode("", "Response", BussinessCodes[10]) + "<br />";
                                        BussinessCodes = null;
                                    }
                                    eventCallback(901, pushMessage);
                                    unzipMsg = null;
                                    transInfo = null;
                                    GC.Collect();
                                    break;
                                case 600:
                                    XML eraseInfo = new XML();
                                    eraseInfo.clear();
                                    eraseInfo.setdoc(Encoding.Default.GetString(unzipMsg, 0, unzipMsg.Length));
                                    if (eraseInfo.readNode("", "Response", "Status") == "Success")
                                    {
                                        string eraseAccount = eraseInfo.readNode("", "Response", "FundAccount");
                                        EraseNotifications(eraseAccount);
                                        eventCallback(600, eraseInfo.doc());
                                    }
                                    unzipMsg = null;
                                    eraseInfo = null;
                                    GC.Collect();
                                    break;
                            }

                        }
                        catch (Exception e)
                        {
                            LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                            StartReconnectThread();
                        }
                    }
                }
                else
                {
                    //服务器关闭了连接：按断线处理
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
            }
        }

        private void ThreadHandler_Proc()
        {
            while (ThreadHandler.ThreadWorkingFlag)
            {
                try
                {
                    if (_client.QueueCount() > 0)
                    {
                        QueueMember member = (QueueMember)_client.DeQueue();
                        //报文放在最后一段，其中的'|'不再分割
                        string[] StrBuffer = member.ReqMessage.Split(new char[] { '|' }, 4);

                        byte[] packing = new byte[Marshal.SizeOf(new PacketHeader())];
                        //不需要返回数据的交易直接发送
                        switch (StrBuffer[2])
                        {
                            case "0":
                                int MessageLen1 = StrBuffer[3].Length;
                                int MessageLen2 = StrBuffer[3].Length;
                                int function_id = Convert.ToInt32(StrBuffer[1]);
                                int _packFlag = 0;
                                IntPtr handle = member.WebSocket.Handle;
                                packing = StructOperations.creatStruct(MessageLen1, MessageLen2, function_id,
                                   'M', _packFlag,handle.ToInt32(), packing);

                                SendPlain(StrBuffer[3], Convert.ToInt32(StrBuffer[1]), packing);
                                break;
                            case "1":
                                byte[] compressed = new byte[Encoding.Default.GetBytes(StrBuffer[3]).Length + 100];
                                int compressedLength = Compress(StrBuffer[3], ref compressed);
                                //发送数据
                                if (compressedLength != -1)
                                {
                                    //_packFlag: 0    视为没有来源，默认返回给发送者
                                    //1    指定地址的明文包
                                    if (member.WebSocket == null)
                                    {
                                        packing = StructOperations.creatStruct(StrBuffer[3].Length, compressedLength, Convert.ToInt32(StrBuffer[1]),
                                           'M', 1, 0,  packing);
                                        CSend(compressed, compressedLength, Convert.ToInt32(StrBuffer[1]), _client.SOCKET, packing);
                                    }
                                    else
                                    {
                                        packing = StructOperations.creatStruct(StrBuffer[3].Length, compressedLength, Convert.ToInt32(StrBuffer[1]),
                                           'M', 1, member.WebSocket.Handle.ToInt32(),  packing);
                                        CSend(compressed, compressedLength, Convert.ToInt32(StrBuffer[1]), _client.SOCKET, packing);
                                    }
                                }
                                compressed = null;
                                break;
                        }
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                }
                catch (Exception e)
                {
                    LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                }
            }
        }

        private void ThreadRecv_Proc(object obj)
        {
            Socket listener = (Socket)obj;
            byte[] _recBuf = new byte[2048];
            XML request = new XML();
            request.xmlInit();
            while (ThreadRecv.ThreadWorkingFlag)
            {
                try
                {
                    Socket socket = listener.Accept();
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 60000);
                    socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 60000);
                    Array.Clear(_recBuf,0,2048);
                   
                    int n = socket.Receive(_recBuf);//接受数据
                    if (n < 1)
                    {
                        socket.Close();
                        continue;
                    }
                    if (Encoding.Default.GetString(_recBuf, 0, n).Contains("Content-Type: Destination"))
                    {
                        string FundAccount = Encoding.Default.GetString(_recBuf, 0, n).Replace("Content-Type: Destination", "");
                        request.clear();
                        request.addNodeInMem("Message", FundAccount);
                        ActiveFundAccount = FundAccount;
                        request.addNodeInMem("License", License);
                        EnqueueRequest(null, request.doc().Length, 100, 1, request.doc());
                        request.clear();
                        request.addNodeInMem("Message", FundAccount);
                        EnqueueRequest(null, request.doc().Length, 200, 1, request.doc());
                        socket.Close();
                    }
                    else if (GetClientHandle() == this.ClientHandle || Encoding.Default.GetString(_recBuf, 0, n).Contains("Content-Type: Transaction"))
                    {
                        try
                        {
                            bool skipBody = false;
                            if (Encoding.Default.GetString(_recBuf, 0, n).IndexOf("Content-Length") == -1)
                            {
                                skipBody = true;
                            }
                            else
                            {
                                char[] chars = Encoding.Default.GetString(_recBuf, 0, n).ToCharArray();
                                if (chars[chars.Length - 1] == '\n' && chars[chars.Length - 2] == '\r' && chars[chars.Length - 3] == '\n' && chars[chars.Length - 4] == '\r')
                                {
                                    skipBody = false;
                                }
                                else
                                {
                                    skipBody = true;
                                }
                                chars = null;
                            }
                            int ret = 0;
                            if (!skipBody)
                            {
                                ret = GetContentLength(Encoding.UTF8.GetString(_recBuf, 0, n));
                                if (ret > 0)
                                {
                                    byte[] body = new byte[ret];
                                    int recvBytes = 0;

                                    try
                                    {
                                        recvBytes = socket.Receive(body, ret, SocketFlags.None); //获取请求流剩余部分
                                    }
                                    catch (Exception e)
                                    {
                                        LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                                    }
                                    if (recvBytes > 0)
                                    {
                                        //请求头加正文超过缓冲区时先放大缓冲区
                                        if (n + ret > _recBuf.Length)
                                        {
                                            Array.Resize(ref _recBuf, n + ret);
                                        }
                                        body.CopyTo(_recBuf, n);
                                    }
                                    body = null;
                                }
                            }
                            request.clear();
                            request.addNodeInMem("Message", INIConfig.ReadString("MajorSetting", "ActiveFundAccount",""));
                            request.addNodeInMem("RequestMessage", Encoding.UTF8.GetString(_recBuf, 0, n + ret));
                            //将socket句柄存入字典，要在请求入队之前，应答才找得到它
                            lock (socketHandler)
                            {
                                socketHandler.Add(socket.Handle.ToInt32(), socket);
                            }
                            EnqueueRequest(socket, request.doc().Length, 400, 1, request.doc());
                        }
                        catch (Exception E)
                        {
                            LogRecord.WriteLog(E.Message + "\r\n" + E.StackTrace);
                        }
                    }
                    else
                    {
                        socket.Close();
                    }
                }
                catch (SocketException e)
                {
                    LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                }
            }
        }

        private string GetReceivedFilePath(string fileName)
        {
            string baseDir = Path.GetFullPath(System.Environment.CurrentDirectory + @"\ReceiveMessages\");
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            if (fullPath.Length <= baseDir.Length || !fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }

        private int GetContentLength(string str)
        {
            int nLength = 0;
            int nStart = 0;

            nStart = str.IndexOf("Content-Length");
            if (nStart != -1)
            {
                nStart += "Content-Length".Length + 1;
                int nEnd = str.IndexOf("\r\n", nStart);

                if (nEnd != -1)
                {
                    nLength = Convert.ToInt32(str.Substring(nStart, nEnd - nStart));
                    return nLength;
                }
            }
            return 0;
        }

        private bool FileMatches(string fileName, long length, string time)
        {
            fileName = GetReceivedFilePath(fileName);
            if (File.Exists(fileName))
            {
                FileInfo fileInfo = new FileInfo(fileName);
                if (fileInfo.Length == length)
                {
                    if (fileInfo.LastWriteTime.ToString("yyyyMMdd HH:mm:ss") == time)
                    {
                        fileInfo = null;
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// 获取Socket句柄为socketHandle的socket
        /// </summary>
        /// <param name="socketHandle">待获取的Socket的句柄</param>
        /// <returns>Socket</returns>
        private Socket GetSocket(int socketHandle)
        {
            if (socketHandler != null)
            {
                lock (socketHandler)
                {
                    foreach (KeyValuePair<int, Socket> items in socketHandler)
                    {
                        if (items.Key == socketHandle)
                        {
                            Socket temp = items.Value;
                            socketHandler.Remove(items.Key);
                            return temp;
                        }
                    }
                }
            }
            return null;
        }

        private void NotifyAll(string parms,int functionId)
        {
            if (parms.Trim().Length == 0)
            {
                return;
            }
            XML response = new XML();
            try
            {
                response.setdoc(parms);
            }
            catch
            { }
            StringBuilder encrypt = new StringBuilder();
            if (response.readNode("", "Response", "Status") == "Success")
            {
                INIConfig.WriteString("MajorSetting", "ActiveFundAccount", response.readNode("", "Response", "FundAccount"));
                if (functionId == 200)
                {
                    int count = Convert.ToInt32(response.readNode("", "Response", "Count"));
                    string fieldname = response.readNode("", "Response", "Field");
                    char[] separator = new char[1];
                    separator[0] = ',';
                    string[] fields = fieldname.Split(separator);//分割多个内容
                    EraseNotifications(response.readNode("", "Response", "FundAccount"));
                    try
                    {
                        if (INIConfig.ReadInteger(response.readNode("", "Response", "FundAccount"), "ID", -1) == -1)
                        {
                            INIConfig.WriteInteger(response.readNode("", "Response", "FundAccount"), "ID", 0);
                        }
                    }
                    catch (Exception)
                    {
                        INIConfig.WriteInteger(response.readNode("", "Response", "FundAccount"), "ID", 0);
                    }
                    encrypt = new StringBuilder();
                    for (int i = 1; i < count + 1; i++)
                    {
                        //数据加密
                        try
                        {
                            encrypt.Append("" + DateTime.Now.ToString()
                                + "~" + response.readNode("", "//Content" + i.ToString(), fields[0])
                                + "~" + response.readNode("", "//Content" + i.ToString(), fields[1])
                                + "~" + response.readNode("", "//Content" + i.ToString(), fields[2])
                                + "~" + response.readNode("", "//Content" + i.ToString(), fields[3])
                                + "~" + response.readNode("", "//Content" + i.ToString(), fields[4]));
                            if (response.readNode("", "//Content" + i.ToString(), fields[1]) == "1")
                            {
                                eventCallback(902, response.readNode("", "//Content" + i.ToString(), fields[3]) + "<br />" + response.readNode("", "//Content" + i.ToString(), fields[4]));
                            }
                            StringBuilder cipher = new StringBuilder(encrypt.Length + 5000);
                            cipher.Length = encrypt.Length + 5000;
                            Encrypt(encrypt, cipher);
                            INIConfig.WriteString(response.readNode("", "Response", "FundAccount"),
                                "ID" + Convert.ToString(INIConfig.ReadInteger(response.readNode("", "Response", "FundAccount"), "ID", -100) + 1),
                                cipher.ToString());
                            INIConfig.WriteInteger(response.readNode("", "Response", "FundAccount"), "ID",
                                INIConfig.ReadInteger(response.readNode("", "Response", "FundAccount"), "ID", 0) + 1);
                            encrypt.Remove(0, encrypt.Length);
                            cipher = null;
                        }
                        catch(Exception e)
                        {
                            LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                        }
                    }
                    fields = null;
                    if (response.readNode("", "Response", "FundAccount") != ActiveFundAccount)
                    {
                        eventCallback(2001, response.readNode("", "Response", "FundAccount"));
                    }
                }
                else if (functionId == 201)
                {
                    string fieldname = response.readNode("", "Response", "Field");
                    char[] separator = new char[1];
                    separator[0] = ',';
                    string[] fields = fieldname.Split(separator);
                    try
                    {
                        if (INIConfig.ReadInteger(response.readNode("", "Response", "FundAccount"), "ID", -1) == -1)
                        {
                            INIConfig.WriteInteger(response.readNode("", "Response", "FundAccount"), "ID", 0);
                        }
                    }
                    catch (Exception)
                    {
                        INIConfig.WriteInteger(response.readNode("", "Response", "FundAccount"), "ID", 0);
                    }
                    encrypt = new StringBuilder();
                    try
                    {
                        encrypt.Append("" + DateTime.Now.ToString()
                            + "~" + response.readNode("", "Response", fields[3])
                            + "~" + response.readNode("", "Response", fields[4])
                            + "~" + response.readNode("", "Response", fields[5])
                            + "~" + response.readNode("", "Response", fields[6])
                            + "~" + response.readNode("", "Response", fields[7]));
                        StringBuilder cipher = new StringBuilder(encrypt.Length + 5000);
                        cipher.Length = encrypt.Length + 5000;
                        Encrypt(encrypt, cipher);
                        INIConfig.WriteString(response.readNode("", "Response", "FundAccount"),
                            "ID" + Convert.ToString(INIConfig.ReadInteger(response.readNode("", "Response", "FundAccount"), "ID", -100) + 1),
                            cipher.ToString());
                        INIConfig.WriteInteger(response.readNode("", "Response", "FundAccount"), "ID",
                            INIConfig.ReadInteger(response.readNode("", "Response", "FundAccount"), "ID", 0) + 1);
                        encrypt.Remove(0, encrypt.Length);
                        cipher = null;
                        if (response.readNode("", "Response", "Notify") != "Success")
                        {
                            eventCallback(202, response.readNode("", "Response", fields[6]) + "~" + response.readNode("", "Response", fields[7]));
                        }
                        else
                        {
                            eventCallback(902, response.readNode("", "Response", fields[6]) + "<br />" + response.readNode("", "Response", fields[7]));
                        }
                    }
                    catch (Exception e)
                    {
                        LogRecord.WriteLog(e.Message + "\r\n" + e.StackTrace);
                    }
                    eventCallback(201, "");
                    fields = null;
                }
                if (eventCallback != null)
                {
                    eventCallback(100, response.readNode("", "Response", "FundAccount"));
                    eventCallback(200, "");
                }
            }
            response = null;
        }

        private void EraseNotifications(string fundAccount)
        {
            int tempNum = INIConfig.ReadInteger(fundAccount, "ID", -1);
            if (tempNum != -1)
            {
                for (int i = 1; i < tempNum + 1; i++)
                {
                    INIConfig.DeleteKey(fundAccount, "ID" + i.ToString());
                }
            }
            INIConfig.EraseSection(fundAccount);
        }
        private void comInitialize()
        {
            Thread ReconnectT = new Thread(LinkTest);
            ReconnectT.IsBackground = true;
            ReconnectT.Start();
        }
        /// <summary>
        /// 清空未发送的本地日志信息
        /// </summary>
        public void EraseFile(string fundaccount)
        {
            EraseNotifications(fundaccount);
            XML eraseXml = new XML();
            eraseXml.clear();
            eraseXml.addNodeInMem("Message", ActiveFundAccount);
            eraseXml.addNodeInMem("License", License);
            EnqueueRequest(null, eraseXml.doc().Length, 101, 1, eraseXml.doc());
        }

        private int Compress(string source, ref byte[] dest)
        {
            try
            {
                return zipfun(source, source.Length, dest);
            }
            catch(Exception)
            {
                return -1;
            }
        }

    }
}
