using System;
using System.Collections;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Timer = System.Timers.Timer;
namespace Communication
{
    /// <summary>
    /// Fixed-size window with a single label; SetText changes only the caption.
    /// </summary>
    public class MsgBox : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        public MsgBox()
        {
            InitializeComponent();
        }
        public void SetText(string title, string msg)
        {
            this.Text = title;
        }
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit Dispose, not from the finalizer.
            if ((disposing && components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            //label1
            //
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font(Resources2.StringTable.haXKbMWYet(940), 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)(134));
            this.label1.Location = new System.Drawing.Point(35, 25);
            this.label1.Name = Resources2.StringTable.haXKbMWYet(948);
            this.label1.Size = new System.Drawing.Size(69, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = Resources2.StringTable.haXKbMWYet(948);
            //
            //MsgBox
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 12.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(326, 176);
            this.Controls.Add(this.label1);
            this.Name = Resources2.StringTable.haXKbMWYet(3282);
            this.Text = Resources2.StringTable.haXKbMWYet(3282);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    /// <summary>
    /// 客户端通信参数
    /// </summary>
    [global::System.Serializable()]
    public class ClientLinkInfo
    {
        /// <summary>
        /// Serialized by field name; renaming this field breaks stored data.
        /// </summary>
        private int _LineNumber;
        public int LineNumber
        {
            get { return _LineNumber; }
            set { _LineNumber = value; }
        }

        public ClientLinkInfo()
        {
        }
    }
    /// <summary>
    /// 系统参数
    /// </summary>
    [global::System.Serializable()]
    public class UserSetting
    {
        /// <summary>
        /// With [Serializable], the formatter writes private fields by name, so renaming them
        /// breaks reading previously saved settings.
        /// </summary>
        private int _StartHide;
        private int _TransactionNotified;
        private int _ReceiveMessages;
        private int _AlwaysTop;
        private int _ExitWithSoftware;
        private int _ExitWhenClose;
        private int _ListenerPort;
        private string _MainBackground;
        private string _BusinessCard;
        private string _QrCodeBackground;

        public int StartHide
        {
            get { return _StartHide; }
            set { _StartHide = value; }
        }

        public int TransactionNotified
        {
            get { return _TransactionNotified; }
            set { _TransactionNotified = value; }
        }

        public int ReceiveMessages
        {
            get { return _ReceiveMessages; }
            set { _ReceiveMessages = value; }
        }

        public int AlwaysTop
        {
            get { return _AlwaysTop; }
            set { _AlwaysTop = value; }
        }

        public int ExitWithSoftware
        {
            get { return _ExitWithSoftware; }
            set { _ExitWithSoftware = value; }
        }

        public int ExitWhenClose
        {
            get { return _ExitWhenClose; }
            set { _ExitWhenClose = value; }
        }

        public int ListenerPort
        {
            get { return _ListenerPort; }
            set { _ListenerPort = value; }
        }

        /// <summary>
        /// 高级设置中选择的背景图像路径
        /// </summary>
        public string MainBackground
        {
            get { return _MainBackground; }
            set { _MainBackground = value; }
        }

        public string BusinessCard
        {
            get { return _BusinessCard; }
            set { _BusinessCard = value; }
        }

        public string QrCodeBackground
        {
            get { return _QrCodeBackground; }
            set { _QrCodeBackground = value; }
        }

        public UserSetting()
        {
        }
    }
    /// <summary>
    /// 工具
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// 获得一个可用端口
        /// </summary>
        /// <returns>小于65535的int整型值，如果返回-1则需要查看原因</returns>
        public static int GetFirstAvailablePort()
        {
            int MAX_PORT = 65535;
            int BEGIN_PORT = 8080;
            // Candidates run from 8080 through 65534, so 65535 itself is never tried; -1 means
            // every candidate was in use.
            for (int i = BEGIN_PORT; i < MAX_PORT; i++)
            {
                if (PortIsAvailable(i))
                    return i;
            }
            return -1;
        }
        #region 内部帮助函数

        /// <summary>
        /// Collects TCP listeners, UDP listeners and the local end of TCP connections on every
        /// address, so a port busy on any interface or protocol counts as taken. Duplicates are
        /// kept.
        /// </summary>
        private static System.Collections.IList getAllActivePorts()
        {
            IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] tcpListeners = ipProperties.GetActiveTcpListeners();
            IPEndPoint[] udpListeners = ipProperties.GetActiveUdpListeners();
            TcpConnectionInformation[] tcpConnections = ipProperties.GetActiveTcpConnections();

            System.Collections.IList allPorts = new System.Collections.ArrayList();
            foreach (IPEndPoint ep in tcpListeners)
            {
                allPorts.Add(ep.Port);
            }
            foreach (IPEndPoint ep in udpListeners)
            {
                allPorts.Add(ep.Port);
            }
            foreach (TcpConnectionInformation conn in tcpConnections)
            {
                allPorts.Add(conn.LocalEndPoint.Port);
            }
            return allPorts;
        }

        private static bool PortIsAvailable(int port)
        {
            bool portIsAvailable = true;
            // The OS tables are re-read for every candidate port, so each step of the scan costs a
            // full query.
            System.Collections.IList activePorts = getAllActivePorts();
            // The ArrayList holds boxed ints, which this loop unboxes.
            foreach (int p in activePorts)
            {
                if (p == port)
                {
                    portIsAvailable = false;
                    break;
                }
            }
            return portIsAvailable;
        }
        #endregion
    }
    /// <summary>
    /// 线程操作类
    /// </summary>
    public class MyThread : MyInterface.ThreadOperations
    {
        //线程体
        private System.Threading.Thread thread;
        //线程运行标志
        private bool _ThreadWorkingFlag;
        public bool ThreadWorkingFlag
        {
            get
            {
                return _ThreadWorkingFlag;
            }
            set
            {
                _ThreadWorkingFlag = value;
            }
        }
        /// <summary>
        /// 带参数的线程 开启方法
        /// </summary>
        public bool StartThread(System.Threading.ParameterizedThreadStart Method, object obj)
        {
            try
            {
                // Each start replaces the held reference, so StopThread only reaches the most
                // recently started thread.
                thread = new Thread(Method);
                // A background thread does not keep the process alive once the foreground threads,
                // such as the UI thread, have exited.
                thread.IsBackground = true;
                thread.Start(obj);
                return true;
            }
            catch (Exception e)
            {
                // Failures to create or start the thread are logged and reported as false instead
                // of being thrown.
                LogRecord.WriteLog(e.Message + Resources2.StringTable.haXKbMWYet(458) + e.StackTrace);
                return false;
            }

        }
        /// <summary>
        /// 无参数线程的开启方法
        /// </summary>
        public bool StartThread(System.Threading.ThreadStart Method)
        {

            try
            {
                thread = new System.Threading.Thread(Method);
                thread.IsBackground = true;
                thread.Start();
                return true;
            }
            catch (System.Exception ex)
            {
                LogRecord.WriteLog(ex.Message + Resources2.StringTable.haXKbMWYet(458) + ex.StackTrace);
                return false;
            }

        }

        //关闭线程
        public bool StopThread()
        {
            // Only clears ThreadWorkingFlag, so the thread body must poll the flag to exit.
            // Nothing here sets it to true; the body or caller does that. Returns true even when
            // the thread has already ended, and false only when no thread was ever started.
            if (thread != null)
            {
                if (thread.IsAlive)
                    ThreadWorkingFlag = false;
                return true;
            }
            else
            {
                return false;
            }
        }
        //构造方法        
        public MyThread()
        {
        }
    }
    /// <summary>
    /// 发送队列成员
    /// </summary>
    public class QueueMember
    {
        /// <summary>
        /// One pending send: the socket to write to and the text to send.
        /// </summary>
        private System.Net.Sockets.Socket _WebSocket;
        /// <summary>
        /// 返回客户端Socket对象
        /// </summary>
        public System.Net.Sockets.Socket WebSocket
        {
            get { return _WebSocket; }
            set { _WebSocket = value; }
        }

        private string _ReqMessage;
        public string ReqMessage
        {
            get { return _ReqMessage; }
            set { _ReqMessage = value; }
        }
        public QueueMember()
        {
        }
    }
    /// <summary>
    /// 网络操作类
    /// </summary>
    public class MySocket : MyInterface.SocketOperations, MyInterface.QueueOperations
    {
        //用于存取队列
        private System.Collections.Queue que;
        /// <summary>
        /// 用于发送心跳
        /// </summary>
        public Timer _heartBreak;
        //用于判断是否需要发送心跳数据包
        private bool _HasATimerToSendHeartBreak;
        public bool HasATimerToSendHeartBreak
        {
            get
            {
                return _HasATimerToSendHeartBreak;
            }
            set
            {
                _HasATimerToSendHeartBreak = value;
            }
        }
        //用于定位
        private System.Net.IPAddress _IP;
        public System.Net.IPAddress IP
        {
            get
            {
                return _IP;
            }
            set
            {
                _IP = value;
            }
        }
        //用于定位
        private int _PORT;
        public int PORT
        {
            get
            {
                return _PORT;
            }
            set
            {
                _PORT = value;
            }
        }
        //Socket类
        private Socket _SOCKET;
        public System.Net.Sockets.Socket SOCKET
        {
            get
            {
                return _SOCKET;
            }
            set
            {
                _SOCKET = value;
            }
        }
        /// <summary>
        /// 将一个对象插入到队列中
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>
        /// true 为 无错误
        /// false 为 内部错误
        /// </returns>
        public bool Enqueue(object obj)
        {
            try
            {
                if (que == null)
                {
                    que = new System.Collections.Queue();
                }
                que.Enqueue(obj);
                return true;
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + Resources2.StringTable.haXKbMWYet(458) + e.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 将队列中的下一项取出
        /// </summary>
        /// <returns>下一对象</returns>
        public object DeQueue()
        {
            try
            {
                // Queue.Dequeue throws InvalidOperationException on an empty queue; that is caught
                // below, so null means either empty or a null item was enqueued.
                if (que == null)
                    return null;
                return que.Dequeue();
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + Resources2.StringTable.haXKbMWYet(458) + e.StackTrace);
                return null;
            }
        }
        /// <summary>
        /// 取队列长度
        /// </summary>
        public int QueueCount()
        {
            // Both constructors create the queue, so -1 only appears if no queue exists, and 0
            // means empty.
            if (que != null)
            {
                return que.Count;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 将队列清空
        /// </summary>
        public bool ClearQueue()
        {
            try
            {
                if (que != null)
                {
                    que.Clear();
                    return true;
                }
                return true;
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + Resources2.StringTable.haXKbMWYet(458) + e.StackTrace);
                return false;
            }

        }
        public bool StartTimer()
        {
            try
            {
                // Returns true also when there is no timer or it is already running; false only
                // when enabling throws.
                if (_heartBreak != null && _heartBreak.Enabled == false)
                {
                    _heartBreak.Enabled = true;
                    return true;
                }
                return true;
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + Resources2.StringTable.haXKbMWYet(458) + e.StackTrace);
                return false;
            }

        }
        public bool StopTimer()
        {
            try
            {
                if (_heartBreak != null && _heartBreak.Enabled == true)
                {
                    _heartBreak.Enabled = false;
                    return true;
                }
                return true;
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + Resources2.StringTable.haXKbMWYet(458) + e.StackTrace);
                return false;
            }
        }
        public bool AddToTheQueue()
        {
            throw new NotSupportedException();
        }
        public bool ClearResources()
        {
            throw new NotSupportedException();
        }
        public bool SocketConnect()
        {
            throw new NotSupportedException();
        }
        public bool SocketListen()
        {
            throw new NotSupportedException();
        }
        public bool SocketReconnect()
        {
            throw new NotSupportedException();
        }
        public bool SocketSendBytes()
        {
            throw new NotSupportedException();
        }
        public MySocket()
        {
            this.HasATimerToSendHeartBreak = false;
            que = new System.Collections.Queue();
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        public MySocket(bool HasATimerToSendHeartBreak, int seconds)
        {
            // The flag becomes true only when the timer is actually created, so a true flag means
            // _heartBreak was set here.
            this.HasATimerToSendHeartBreak = false;
            que = new System.Collections.Queue();
            if (HasATimerToSendHeartBreak)
            {
                this.HasATimerToSendHeartBreak = true;
                // The timer starts disabled and nothing here attaches an Elapsed handler;
                // StartTimer enables it.
                _heartBreak = new System.Timers.Timer();
                // Interval is in milliseconds, e.g. 30 seconds gives 30000. Zero or negative
                // seconds make the setter throw ArgumentException, and seconds above 2147483
                // overflow int.
                _heartBreak.Interval = (seconds * 1000);
            }
        }
    }
}
