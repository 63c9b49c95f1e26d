using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Communication;
using Xunit;

namespace Startup3.Tests
{
    /// <summary>
    /// 一个Connection和进程内的交易服务器替身；Connection先启动，服务器后启动，检验重连
    /// </summary>
    public class LinkFixture
    {
        public readonly Connection Com;
        public readonly DealServer.DealServer Server;
        public readonly string Data;
        public readonly int Port;
        public readonly bool LinkedBeforeServer;
        public readonly TimeSpan ConnectedAfter;
        public readonly string LoginActiveAccount;
        private readonly List<KeyValuePair<int, string>> callbacks = new List<KeyValuePair<int, string>>();

        public LinkFixture()
        {
            WorkDir.Enter();
            int port = Port = FreePort();
            string setting = Path.Combine(WorkDir.Path, "ClientSetting.xml");
            File.WriteAllText(setting, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClientSetting.xml")).Replace("9000", port.ToString()));
            Data = Path.Combine(WorkDir.Path, "deal-data");
            Directory.CreateDirectory(Path.Combine(Data, "A001", "files"));
            Directory.CreateDirectory(Path.Combine(Data, "A002"));
            Directory.CreateDirectory(Path.Combine(Data, "A003"));
            File.WriteAllText(Path.Combine(Data, "A001", "messages.txt"), "2026-12-14 09:00:00\t1\t开盘提醒\t今日九点半开盘\n2026-12-14 09:10:00\t0\t公告\t系统维护\n2026-12-14 09:20:00\t0\t资讯\t行情快讯\n");
            File.WriteAllText(Path.Combine(Data, "A002", "messages.txt"), "2026-12-14 10:00:00\t0\t账户二\t普通消息\n");
            File.WriteAllText(Path.Combine(Data, "A003", "messages.txt"), "2026-12-14 11:00:00\t0\t账户三\t待清除\n");
            File.WriteAllText(Path.Combine(Data, "A001", "files", "statement.txt"), "对账单");
            File.WriteAllText(Path.Combine(Data, "A001", "files", "notice.txt"), "notice");
            File.SetLastWriteTime(Path.Combine(Data, "A001", "files", "statement.txt"), new DateTime(2026, 12, 1, 8, 30, 15));
            File.SetLastWriteTime(Path.Combine(Data, "A001", "files", "notice.txt"), new DateTime(2026, 11, 20, 17, 45, 0));

            Com = new Connection();
            Com.EventHandler += delegate (int id, string parm)
            {
                lock (callbacks)
                {
                    callbacks.Add(new KeyValuePair<int, string>(id, parm));
                }
            };
            Com.StartLinkTest();
            Thread.Sleep(3000);
            LinkedBeforeServer = Mark() > 0;
            Server = new DealServer.DealServer(Data);
            Stopwatch watch = Stopwatch.StartNew();
            Server.Start(port);
            Wait(0, 110, "", 30);
            ConnectedAfter = watch.Elapsed;
            Wait(0, 300, "", 15);
            Wait(0, 200, "", 15);
            LoginActiveAccount = Com.INIConfig.ReadString("MajorSetting", "ActiveFundAccount", "");
        }

        public int Mark()
        {
            lock (callbacks)
            {
                return callbacks.Count;
            }
        }

        public List<KeyValuePair<int, string>> Callbacks(int from)
        {
            lock (callbacks)
            {
                return callbacks.Skip(from).ToList();
            }
        }

        /// <summary>
        /// 等待from之后第一个编号为id、参数含text的回调
        /// </summary>
        public string Wait(int from, int id, string text, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                foreach (KeyValuePair<int, string> callback in Callbacks(from))
                {
                    if (callback.Key == id && callback.Value.Contains(text))
                    {
                        return callback.Value;
                    }
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("no callback " + id + " " + text);
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    public class ConnectionTests : IClassFixture<LinkFixture>
    {
        private readonly LinkFixture link;

        public ConnectionTests(LinkFixture link)
        {
            this.link = link;
            WorkDir.Enter();
        }

        [Fact]
        public void ReconnectsSoonAfterServerStarts()
        {
            Assert.False(link.LinkedBeforeServer);
            Assert.True(link.ConnectedAfter.TotalSeconds < 25, link.ConnectedAfter.ToString());
        }

        [Fact]
        public void LogsInAgainAfterServerRestarts()
        {
            for (int round = 0; round < 2; round++)
            {
                int mark = link.Mark();
                if (round == 1)
                {
                    //第二轮：服务器只发出报头就关闭，正文中途断开
                    link.Server.Broadcast(StructOperations.creatStruct(64, 64, 201, 'M', 1, 0, new byte[Marshal.SizeOf(typeof(PacketHeader))]));
                }
                link.Server.Stop();
                link.Wait(mark, 111, "", 10);
                link.Server.Start(link.Port);
                link.Wait(mark, 110, "", 25);
                link.Wait(mark, 300, "", 15);
                link.Wait(mark, 200, "", 15);
            }
        }

        [Fact]
        public void LoginRetriesAfterFailedListenerOrBrokenReply()
        {
            //假服务器；客户端要用的本地监听端口先被占用（只绑定不监听），打开监听失败
            int port = LinkFixture.FreePort();
            string original = WorkDir.PointClientAt(port);
            string configuration = File.ReadAllText(Path.Combine(WorkDir.Path, "Configuration.xml"));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Socket blocker = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            blocker.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, false);
            blocker.Bind(new IPEndPoint(IPAddress.Loopback, Communication.Tools.GetFirstAvailablePort()));
            Connection com = new Connection();
            com.EventHandler += delegate { };
            com.StartLinkTest();
            Accept(listener, 10, 1).Close();
            Accept(listener, 10, 2).Close();
            blocker.Close();
            //10秒后重连：登录应答只有报头就断开
            Accept(listener, 20, 3).Close();
            using (Socket login = Accept(listener, 10, 4))
            {
                byte[] head = new byte[Marshal.SizeOf(typeof(PacketHeader))];
                login.ReceiveTimeout = 10000;
                login.Receive(head);
                login.Receive(new byte[4096]);
                login.Send(StructOperations.creatStruct(64, 64, 100, 'M', 1, 0, new byte[head.Length]));
            }
            //10秒后再次重连；这次不应答，客户端不再重连
            Accept(listener, 20, 5).Close();
            using (Accept(listener, 10, 6))
            {
                Thread.Sleep(3000);
            }
            listener.Stop();
            WorkDir.Field<System.Timers.Timer>(com, "ReconnectTimer").Stop();
            File.WriteAllText(Path.Combine(WorkDir.Path, "ClientSetting.xml"), original);
            File.WriteAllText(Path.Combine(WorkDir.Path, "Configuration.xml"), configuration);
        }

        private static Socket Accept(TcpListener listener, int seconds, int number)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!listener.Pending())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "no connection " + number);
                Thread.Sleep(20);
            }
            return listener.AcceptSocket();
        }

        [Fact]
        public void LoginOpensListenerAndWritesItsPort()
        {
            Assert.Contains(link.Callbacks(0), c => c.Key == 110);
            Assert.Equal(12, link.Com.License.Length);
            Assert.True(link.Com.ListenerPORT >= 8080);
            Assert.Contains("<ListenerPort>" + link.Com.ListenerPORT + "</ListenerPort>", File.ReadAllText(Path.Combine(WorkDir.Path, "Configuration.xml")));
            using (TcpClient browser = new TcpClient("127.0.0.1", link.Com.ListenerPORT))
            {
                Assert.True(browser.Connected);
            }
        }

        [Fact]
        public void MessagesAreStoredEncipheredWithBalloonForFlagged()
        {
            Iniconfig ini = link.Com.INIConfig;
            Assert.Equal("A001", link.LoginActiveAccount);
            Assert.Equal(3, ini.ReadInteger("A001", "ID", -1));
            for (int i = 1; i <= 3; i++)
            {
                string stored = ini.ReadString("A001", "ID" + i, "");
                Assert.NotEqual("", stored);
                Assert.DoesNotContain("提醒", stored);
                Assert.DoesNotContain("2026", stored);
                Assert.DoesNotContain("\0", stored);
            }
            List<KeyValuePair<int, string>> callbacks = link.Callbacks(0);
            Assert.Contains(callbacks, c => c.Key == 902 && c.Value == "开盘提醒<br />今日九点半开盘");
            Assert.DoesNotContain(callbacks, c => c.Key == 902 && c.Value.Contains("公告"));
            Assert.Contains(callbacks, c => c.Key == 2001 && c.Value == "A001");
            Assert.Contains(callbacks, c => c.Key == 100 && c.Value == "A001");
        }

        [Fact]
        public void PushedMessagesAreStoredAsNextId()
        {
            Iniconfig ini = link.Com.INIConfig;
            int before = Math.Max(ini.ReadInteger("A002", "ID", 0), 0);
            int mark = link.Mark();
            link.Server.Command("msg A002 1 推送 需要弹出");
            Assert.Equal("推送<br />需要弹出", link.Wait(mark, 902, "推送", 10));
            link.Wait(mark, 201, "", 10);
            mark = link.Mark();
            link.Server.Command("msg A002 0 推送二 不弹出");
            Assert.Equal("推送二~不弹出", link.Wait(mark, 202, "", 10));
            link.Wait(mark, 201, "", 10);
            Assert.Equal(before + 2, ini.ReadInteger("A002", "ID", -1));
            Assert.NotEqual("", ini.ReadString("A002", "ID" + (before + 2), ""));
        }

        [Fact]
        public void FilesArriveWithServerTimes()
        {
            string received = Path.Combine(WorkDir.Path, "ReceiveMessages");
            Assert.Equal("对账单", File.ReadAllText(Path.Combine(received, "statement.txt")));
            Assert.Equal(new DateTime(2026, 12, 1, 8, 30, 15), File.GetLastWriteTime(Path.Combine(received, "statement.txt")));
            Assert.Equal(new DateTime(2026, 11, 20, 17, 45, 0), File.GetLastWriteTime(Path.Combine(received, "notice.txt")));
            Assert.Equal(2, File.ReadAllLines(Path.Combine(WorkDir.Path, "LocalLog.LOG")).Length);
            Assert.Contains(link.Callbacks(0), c => c.Key == 300);
            //同样的文件清单再来一次：已收到的文件不再记入LocalLog.LOG，数量仍然相符
            string list = "<Response><Status>Success</Status><Count>2</Count><Field>Name,Size,Time</Field>"
                + "<Content1><Name>notice.txt</Name><Size>6</Size><Time>20261120 17:45:00</Time></Content1>"
                + "<Content2><Name>statement.txt</Name><Size>9</Size><Time>20261201 08:30:15</Time></Content2></Response>";
            int mark = link.Mark();
            link.Server.Broadcast(300, list);
            link.Wait(mark, 300, "", 10);
            Assert.Equal(2, File.ReadAllLines(Path.Combine(WorkDir.Path, "LocalLog.LOG")).Length);
            //较短的新文件覆盖较长的旧文件
            File.WriteAllText(Path.Combine(received, "notice.txt"), "notice, an older and longer text");
            mark = link.Mark();
            link.Server.Broadcast(DealServer.DealServer.Packet(301, 0, "notice.txt", "notice"));
            link.Wait(mark, 300, "", 10);
            Assert.Equal("notice", File.ReadAllText(Path.Combine(received, "notice.txt")));
        }

        [Fact]
        public void BrowserBridgeSwitchesAccountAndRelaysTransaction()
        {
            int mark = link.Mark();
            //切换账号的通知没有应答，本地连接随即关闭
            Assert.Equal("", Browser("Content-Type: DestinationA002", true));
            link.Wait(mark, 100, "A002", 10);
            Assert.Equal("A002", link.Com.INIConfig.ReadString("MajorSetting", "ActiveFundAccount", ""));
            string answer = Browser("POST /order HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Type: Transaction\r\nContent-Length: 18\r\n\r\ncode=600000|600001", true);
            Assert.StartsWith("HTTP/1.1 200 OK", answer);
            Assert.Contains("account: A002", answer);
            Assert.Contains("request: POST /order HTTP/1.1", answer);
            Assert.Contains("body: code=600000|600001\r\n", answer);
            //请求头先到，超过2048字节的正文随后到
            string body = "code=" + new string('7', 3000);
            answer = Browser("POST /order HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Type: Transaction\r\nContent-Length: 3005\r\n\r\n", true, body);
            Assert.Contains("body: " + body + "\r\n", answer);
        }

        [Fact]
        public void TransactionNoticesShowBalloon()
        {
            int mark = link.Mark();
            link.Server.Command("deal A001 浦发银行 1 2 10.25 1000");
            string text = link.Wait(mark, 901, "浦发银行", 10);
            Assert.Contains("证券名称：浦发银行", text);
            Assert.Contains("交易类型：证券买卖", text);
            Assert.Contains("成交价格：10.25", text);
            Assert.Contains("成交状态：废单", text);
            Assert.Contains("成交数量：1000", text);
            link.Server.Command("deal A001 工商银行 3 1 5.10 200");
            text = link.Wait(mark, 901, "工商银行", 10);
            Assert.Contains("交易类型：银证转账", text);
            Assert.Contains("成交状态：成交", text);
        }

        [Fact]
        public void EraseClearsStoredMessagesHereAndOnServer()
        {
            int mark = link.Mark();
            Browser("Content-Type: DestinationA003", false);
            link.Wait(mark, 100, "A003", 10);
            Assert.Equal(1, link.Com.INIConfig.ReadInteger("A003", "ID", -1));
            mark = link.Mark();
            link.Com.EraseFile("A003");
            Assert.Equal(-1, link.Com.INIConfig.ReadInteger("A003", "ID", -1));
            Assert.Contains("<FundAccount>A003</FundAccount>", link.Wait(mark, 600, "", 10));
            Assert.False(File.Exists(Path.Combine(link.Data, "A003", "messages.txt")));
        }

        [Fact]
        public void RecvDropsPacketsWithBadHeaders()
        {
            int reserved = (int)Marshal.OffsetOf(typeof(PacketHeader), "reserved");
            int end = (int)Marshal.OffsetOf(typeof(PacketHeader), "end");
            for (int bad = 0; bad < 3; bad++)
            {
                //没有正文的301：若被处理，会在ReceiveMessages中写出空文件
                byte[] head = StructOperations.creatStruct(0, 0, 301, 'M', bad == 2 ? 0 : 1, 0, new byte[Marshal.SizeOf(typeof(PacketHeader))]);
                Array.Clear(head, reserved, 32);
                Encoding.ASCII.GetBytes("bad" + bad + ".txt").CopyTo(head, reserved);
                if (bad == 0) head[0] = 2;
                if (bad == 1) head[end] = (byte)'#';
                link.Server.Broadcast(head);
            }
            int mark = link.Mark();
            link.Server.Command("deal A001 同步检查 1 1 1.00 1");
            link.Wait(mark, 901, "同步检查", 10);
            Assert.Empty(Directory.GetFiles(Path.Combine(WorkDir.Path, "ReceiveMessages"), "bad*"));
        }

        /// <summary>
        /// 浏览器一侧：发送请求，需要时读到连接关闭
        /// </summary>
        private string Browser(string request, bool readAnswer, string later = null)
        {
            using (TcpClient browser = new TcpClient("127.0.0.1", link.Com.ListenerPORT))
            {
                NetworkStream stream = browser.GetStream();
                byte[] bytes = Encoding.UTF8.GetBytes(request);
                stream.Write(bytes, 0, bytes.Length);
                if (later != null)
                {
                    Thread.Sleep(300);
                    bytes = Encoding.UTF8.GetBytes(later);
                    stream.Write(bytes, 0, bytes.Length);
                }
                if (!readAnswer)
                {
                    return "";
                }
                stream.ReadTimeout = 10000;
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }
    }
}
