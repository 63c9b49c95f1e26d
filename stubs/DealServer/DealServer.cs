// 替身（stand-in）：交易服务器。真实的服务器不可得，这个小程序代替它：
// 在 127.0.0.1 的指定端口上监听，用程序自己的 StructOperations/PacketHeader 和
// Connection.zipfun/unzipfun 收发报文，按请求和数据文件夹作答。
// 数据文件夹：每个资金账号一个子文件夹，
//   messages.txt  每行一条消息：时间<TAB>弹出标志0/1<TAB>标题<TAB>内容
//   files\        同步给客户端的文件（按文本发送）
// 控制台每行一条推送命令（用法：DealServer.exe 端口 数据文件夹）：
//   msg 账号 弹出0/1 标题 内容                      新消息（201），并记入该账号的消息
//   deal 账号 证券名称 类型1/2/3 状态1/2 价格 数量    成交回报（500）
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Communication;
using xml;

namespace DealServer
{
    public class DealServer
    {
        //一个客户端连接和它当前的资金账号
        private class Session
        {
            public Socket Socket;
            public string Account;
        }

        private static readonly string MessageFields = "Time,Popup,Index,Title,Text";
        private static readonly string PushFields = "MsgID,Account,Index,Time,Popup,Type,Title,Text";
        private static readonly string DealFields = "SerialNo,Account,Time,Title,SecurityName,BusinessType,SecurityCode,DealStatus,Price,Amount,Remark";

        private readonly string dataFolder;
        private readonly List<Session> sessions = new List<Session>();
        private TcpListener listener;

        public DealServer(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public static void Main(string[] args)
        {
            DealServer server = new DealServer(args[1]);
            server.Start(int.Parse(args[0]));
            Console.WriteLine("交易服务器替身：127.0.0.1:{0}，数据 {1}", args[0], args[1]);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                server.Command(line);
            }
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (sessions)
            {
                foreach (Session s in sessions)
                {
                    s.Socket.Close();
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    Session session = new Session();
                    session.Socket = listener.AcceptSocket();
                    lock (sessions)
                    {
                        sessions.Add(session);
                    }
                    Thread serve = new Thread(() => Serve(session));
                    serve.IsBackground = true;
                    serve.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        private void Serve(Session session)
        {
            try
            {
                byte[] head;
                while ((head = ReadExactly(session.Socket, Marshal.SizeOf(typeof(PacketHeader)))) != null)
                {
                    PacketHeader header = (PacketHeader)StructOperations.ByteToStruct(head);
                    byte[] zipped = ReadExactly(session.Socket, header.msglen2);
                    byte[] plain = new byte[header.msglen1];
                    int length = Connection.unzipfun(zipped, zipped.Length, plain, plain.Length);
                    XML request = new XML();
                    request.setdoc(Encoding.UTF8.GetString(plain, 0, Math.Max(length, 0)));
                    Console.WriteLine("<- {0} {1}", header.function_id, request.doc());
                    Answer(session, header, request);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("连接结束：" + e.Message);
            }
            lock (sessions)
            {
                sessions.Remove(session);
            }
            session.Socket.Close();
        }

        private void Answer(Session session, PacketHeader header, XML request)
        {
            string message = request.readNode("", "Data", "Message");
            if (message != "" && message != "Node not Found")
            {
                session.Account = message;
            }
            if (session.Account == null)
            {
                //没有指定账号时用数据文件夹中的第一个账号
                session.Account = Directory.GetDirectories(dataFolder).Select(Path.GetFileName).OrderBy(n => n).FirstOrDefault() ?? "";
            }
            string account = session.Account;
            switch (header.function_id)
            {
                case 100:
                case 102:
                    Send(session, header.function_id, 0, null, Response(account).doc());
                    break;
                case 200:
                    Send(session, 200, 0, null, Messages(account).doc());
                    break;
                case 300:
                    Send(session, 300, 0, null, FileList(account).doc());
                    break;
                case 301:
                    string name = request.readNode("", "Data", "LocalSend");
                    Send(session, 301, 0, name, File.ReadAllText(Path.Combine(dataFolder, account, "files", Path.GetFileName(name))));
                    break;
                case 400:
                    int handle = int.Parse(new string(header.reserved).Trim());
                    Send(session, 400, handle, null, HttpAnswer(account, request.readNode("", "Data", "RequestMessage")));
                    break;
                case 101:
                    File.Delete(Path.Combine(dataFolder, account, "messages.txt"));
                    Send(session, 600, 0, null, Response(account).doc());
                    break;
            }
        }

        /// <summary>
        /// 控制台推送命令
        /// </summary>
        public void Command(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length >= 5 && words[0] == "msg")
            {
                string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string text = string.Join(" ", words, 4, words.Length - 4);
                Directory.CreateDirectory(Path.Combine(dataFolder, words[1]));
                File.AppendAllText(Path.Combine(dataFolder, words[1], "messages.txt"), time + "\t" + words[2] + "\t" + words[3] + "\t" + text + "\n");
                XML push = Response(words[1]);
                push.addNodeInMem("Field", PushFields);
                string[] values = { DateTime.Now.Ticks.ToString(), words[1], ReadMessages(words[1]).Count.ToString(), time, words[2], "1", words[3], text };
                string[] names = PushFields.Split(',');
                for (int i = 0; i < names.Length; i++)
                {
                    push.addNodeInMem(names[i], values[i]);
                }
                push.addNodeInMem("Notify", words[2] == "1" ? "Success" : "None");
                Broadcast(201, push.doc());
            }
            else if (words.Length >= 7 && words[0] == "deal")
            {
                XML deal = Response(words[1]);
                deal.addNodeInMem("TransactionType", DealFields);
                string[] values = { DateTime.Now.Ticks.ToString(), words[1], DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "资金账号" + words[1] + "的成交回报",
                    words[2], words[3], "", words[4], words[5], "成交数量：" + words[6], "时间：" + DateTime.Now.ToString("HH:mm:ss") };
                string[] names = DealFields.Split(',');
                for (int i = 0; i < names.Length; i++)
                {
                    deal.addNodeInMem(names[i], values[i]);
                }
                Broadcast(500, deal.doc());
            }
            else
            {
                Console.WriteLine("用法：msg 账号 弹出0/1 标题 内容 | deal 账号 证券名称 类型1/2/3 状态1/2 价格 数量");
            }
        }

        /// <summary>
        /// 发给所有连接的客户端
        /// </summary>
        public void Broadcast(byte[] packet)
        {
            lock (sessions)
            {
                foreach (Session s in sessions)
                {
                    lock (s)
                    {
                        s.Socket.Send(packet);
                    }
                }
            }
        }

        public void Broadcast(int functionId, string message)
        {
            Broadcast(Packet(functionId, 0, null, message));
        }

        private void Send(Session session, int functionId, int handle, string name, string message)
        {
            byte[] packet = Packet(functionId, handle, name, message);
            lock (session)
            {
                session.Socket.Send(packet);
            }
            Console.WriteLine("-> {0} {1}", functionId, message.Length > 200 ? message.Substring(0, 200) + "…" : message);
        }

        /// <summary>
        /// 报头加压缩后的报文；name不为空时放在reserved中（301的文件名）
        /// </summary>
        public static byte[] Packet(int functionId, int handle, string name, string message)
        {
            int length = Encoding.UTF8.GetByteCount(message);
            byte[] zipped = new byte[length + 100];
            int zippedLength = Connection.zipfun(message, length, zipped);
            byte[] head = StructOperations.creatStruct(length, zippedLength, functionId, 'M', 1, handle, new byte[Marshal.SizeOf(typeof(PacketHeader))]);
            if (name != null)
            {
                int offset = (int)Marshal.OffsetOf(typeof(PacketHeader), "reserved");
                Array.Clear(head, offset, 32);
                Encoding.UTF8.GetBytes(name, 0, name.Length, head, offset);
            }
            byte[] packet = new byte[head.Length + zippedLength];
            head.CopyTo(packet, 0);
            Array.Copy(zipped, 0, packet, head.Length, zippedLength);
            return packet;
        }

        private static XML Response(string account)
        {
            XML response = new XML();
            response.setdoc("<Response/>");
            response.addNodeInMem("Status", "Success");
            response.addNodeInMem("FundAccount", account);
            return response;
        }

        private List<string[]> ReadMessages(string account)
        {
            string file = Path.Combine(dataFolder, account, "messages.txt");
            if (!File.Exists(file))
            {
                return new List<string[]>();
            }
            return File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => l.Split('\t')).ToList();
        }

        private XML Messages(string account)
        {
            List<string[]> messages = ReadMessages(account);
            XML response = Response(account);
            response.addNodeInMem("Count", messages.Count.ToString());
            response.addNodeInMem("Field", MessageFields);
            string[] names = MessageFields.Split(',');
            for (int i = 0; i < messages.Count; i++)
            {
                string item = "Content" + (i + 1);
                string[] values = { messages[i][0], messages[i][1], (i + 1).ToString(), messages[i][2], messages[i][3] };
                response.addNodeInMem(item, "");
                for (int j = 0; j < names.Length; j++)
                {
                    response.addNodeInMem("//" + item, names[j], values[j]);
                }
            }
            return response;
        }

        private XML FileList(string account)
        {
            string folder = Path.Combine(dataFolder, account, "files");
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).ToArray() : new string[0];
            XML response = Response(account);
            response.addNodeInMem("Count", files.Length.ToString());
            response.addNodeInMem("Field", "Name,Size,Time");
            for (int i = 0; i < files.Length; i++)
            {
                string item = "Content" + (i + 1);
                FileInfo info = new FileInfo(files[i]);
                response.addNodeInMem(item, "");
                response.addNodeInMem("//" + item, "Name", info.Name);
                response.addNodeInMem("//" + item, "Size", info.Length.ToString());
                response.addNodeInMem("//" + item, "Time", info.LastWriteTime.ToString("yyyyMMdd HH:mm:ss"));
            }
            return response;
        }

        /// <summary>
        /// 由浏览器的请求做出HTTP应答：回显请求行和正文
        /// </summary>
        private static string HttpAnswer(string account, string request)
        {
            int split = request.IndexOf("\r\n\r\n");
            string requestLine = request.Split(new[] { "\r\n" }, StringSplitOptions.None)[0];
            string body = "account: " + account + "\r\nrequest: " + requestLine + "\r\nbody: " + (split < 0 ? "" : request.Substring(split + 4)) + "\r\n";
            return "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body)
                + "\r\nConnection: close\r\n\r\n" + body;
        }

        private static byte[] ReadExactly(Socket socket, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = socket.Receive(buffer, read, count - read, SocketFlags.None);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return buffer;
        }
    }
}
