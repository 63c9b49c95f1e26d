using System;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using System.Management;
using System.ComponentModel;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;

namespace Communication
{
  /// <summary>
  /// A holder of nested interfaces only. Implementers refer to them as MyInterface.FileOperations
  /// and so on.
  /// </summary>
  public  class MyInterface
    {
        /// <summary>
        /// 文件操作
        /// 
        /// </summary>
        public interface FileOperations
        {
            /// <summary>
            /// 验证是否存在文件
            /// </summary>
           bool CheckFile();
            /// <summary>
            /// 文件写入
            /// </summary>
            bool WriteFile();
            /// <summary>
            /// 清除文件
            /// </summary>
            bool EraseFile();
        }
        /// <summary>
        /// 队列操作
        /// 
        /// </summary>
        public interface QueueOperations
        {
            /// <summary>
            /// Return values signal success. DeQueue and QueueCount carry no stated behaviour for
            /// an empty queue.
            /// </summary>
            bool Enqueue(object obj);
            object DeQueue();
            int QueueCount();
        }
        /// <summary>
        /// Socket操作
        /// 
        /// </summary>
        public interface SocketOperations
        {
            /// <summary>
            /// 添加到消息队列
            /// 
            /// </summary>
            bool AddToTheQueue();
            /// <summary>
            /// 清除资源
            /// 
            /// </summary>
            bool ClearResources();
            /// <summary>
            /// 启动计时器
            /// 
            /// </summary>
            bool StartTimer();
            /// <summary>
            /// 停止计时器
            /// 
            /// </summary>
            bool StopTimer();
            /// <summary>
            /// Socket连接
            /// 
            /// </summary>
            bool SocketConnect();
            /// <summary>
            /// 监听
            /// 
            /// </summary>
            bool SocketListen();
            /// <summary>
            /// Socket重新连接
            /// 
            /// </summary>
            bool SocketReconnect();
            /// <summary>
            /// 发送字节
            /// 
            /// </summary>
            bool SocketSendBytes();
        }
        /// <summary>
        ///线程操作
        /// 
        /// </summary>
        public interface ThreadOperations
        {
            /// <summary>
            /// 启动线程
            /// 
            /// </summary>
            /// <param name="Method">线程方法</param>
            bool StartThread(ThreadStart Method);
            /// <summary>
            /// 停止线程
            /// 
            /// </summary>
            bool StopThread();
        }
    }
  /// <summary>
  /// 服务器对客户端的基础属性
  /// </summary>
  public class BaseConnection : MyInterface.FileOperations
  {
      /// <summary>
      /// 客户端SOCKET
      /// </summary>
      private MySocket _client1 = null;

      /// <summary>
      /// 客户端SOCKET
      /// </summary>
      public MySocket _client
      {
          // A plain wrapper with no validation. Both sockets start null until assigned, so callers
          // must check before use.
          get { return _client1; }
          set { _client1 = value; }
      }

      /// <summary>
      /// SOCKET服务器
      /// </summary>
      private MySocket _server1 = null;

      /// <summary>
      /// SOCKET服务器
      /// </summary>
      public MySocket _server
      {
          get { return _server1; }
          set { _server1 = value; }
      }
                                          
      /// <summary>
      /// 活动交易账户
      /// </summary>
      private string _ACTIVEFUNDACCOUNT1;
      /// <summary>
      /// 活动交易账户
      /// </summary>
      public string ActiveFundAccount
      {
          get { return _ACTIVEFUNDACCOUNT1; }
          set { _ACTIVEFUNDACCOUNT1 = value; }
      }
      /// <summary>
      /// 跨进程挂载句柄
      /// </summary>
      private IntPtr _CLIENTHANDLE1;
      /// <summary>
      /// 跨进程挂载句柄
      /// </summary>
      public IntPtr ClientHandle
      {
          // No validation is done. An unset handle is IntPtr.Zero.
          get { return _CLIENTHANDLE1; }
          set { _CLIENTHANDLE1 = value; }
      }

      /// <summary>
      /// 服务器IP
      /// </summary>
      private string _IPADDRESS1;

      /// <summary>
      /// 服务器IP
      /// </summary>
      public string IPADDRESS
      {
          get { return _IPADDRESS1; }
          set { _IPADDRESS1 = value; }
      }

      /// <summary>
      /// 授权
      /// </summary>
      private string _LICENSE1;

      /// <summary>
      /// 授权
      /// </summary>
      public string License
      {
          get { return _LICENSE1; }
          set { _LICENSE1 = value; }
      }

      /// <summary>
      /// 服务器端口
      /// </summary>
      private int _PORT1;

      /// <summary>
      /// 服务器端口
      /// </summary>
      public int PORT
      {
          // Any int is accepted without a range check, including 0, negatives and values above
          // 65535. The same holds for ListenerPORT.
          get { return _PORT1; }
          set { _PORT1 = value; }
      }

      /// <summary>
      /// 监听端口
      /// </summary>
      private int _LISTENERPORT1;

      /// <summary>
      /// 监听端口
      /// </summary>
      public int ListenerPORT
      {
          get { return _LISTENERPORT1; }
          set { _LISTENERPORT1 = value; }
      }

      /// <summary>
      /// All three FileOperations members throw NotSupportedException. Calling them through the
      /// interface on a BaseConnection always fails unless a derived class hides them.
      /// </summary>
      public bool CheckFile()
      {
          throw new NotSupportedException();
      }

      public bool WriteFile()
      {
          throw new NotSupportedException();
      }

      public bool EraseFile()
      {
          throw new NotSupportedException();
      }
  }
}
