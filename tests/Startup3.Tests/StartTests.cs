using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Communication;
using Xunit;

namespace Startup3.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            WorkDir.Enter();
        }

        [Fact]
        public void IniGivesDefaultsAndWritesReadsDeletesErases()
        {
            string file = Path.Combine(WorkDir.Path, "ini-test.ini");
            Iniconfig ini = new Iniconfig(file);
            Assert.Equal("无", ini.ReadString("A", "k", "无"));
            Assert.Equal(-1, ini.ReadInteger("A", "k", -1));
            ini.WriteString("A", "k", "v");
            ini.WriteInteger("B", "ID", 3);
            ini.WriteString("A", "k2", "x=y");
            Assert.Equal("无", ini.ReadString("C", "k", "无"));
            Assert.Equal("无", ini.ReadString("A", "x", "无"));
            Assert.Equal("v", ini.ReadString("a", "K", ""));
            Assert.Equal("x=y", ini.ReadString("A", "k2", ""));
            Assert.Equal(3, ini.ReadInteger("B", "ID", -1));
            ini.WriteString("A", "k", "w");
            Assert.Equal("w", ini.ReadString("A", "k", ""));
            ini.DeleteKey("A", "k");
            Assert.Equal("无", ini.ReadString("A", "k", "无"));
            Assert.Equal("x=y", ini.ReadString("A", "k2", ""));
            ini.EraseSection("A");
            Assert.Equal("无", ini.ReadString("A", "k2", "无"));
            Assert.Equal(new[] { "[B]", "ID=3" }, File.ReadAllLines(file));
        }

        [Fact]
        public void LogIsWrittenAndCleared()
        {
            string file = Path.Combine(WorkDir.Path, "LogRecord", "logfile.txt");
            Assert.True(LogRecord.WriteLog("日志测试"));
            Assert.Contains("日志测试", File.ReadAllText(file));
            Assert.True(LogRecord.ClearLog());
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void CompressRoundTripsAndRejectsNullOrLongText()
        {
            string text = "资金账号 A001 的消息";
            Assert.Equal(text, LogRecord.DeCompress(LogRecord.Compress(text)));
            string longest = string.Concat(Enumerable.Range(0, 4096).Select(i => (char)('一' + i)));
            Assert.Equal(longest, LogRecord.DeCompress(LogRecord.Compress(longest)));
            Assert.Throws<System.ArgumentException>(() => LogRecord.Compress(null));
            Assert.Throws<System.ArgumentException>(() => LogRecord.Compress(new string('a', 4097)));
        }

        [Fact]
        public void MainWindowStartsWithCalendar()
        {
            string log = Path.Combine(WorkDir.Path, "LogRecord", "logfile.txt");
            LogRecord.ClearLog();
            //主窗体的连接找不到服务器，停掉它的重连，免得连上其他测试的服务器
            string setting = Path.Combine(WorkDir.Path, "ClientSetting.xml");
            string original = WorkDir.PointClientAt(LinkFixture.FreePort());
            using (windows.windowsI window = new windows.windowsI("8080"))
            {
                System.Timers.Timer reconnect = WorkDir.Field<System.Timers.Timer>(WorkDir.Field<Connection>(window, "com"), "ReconnectTimer");
                for (int i = 0; i < 100 && !reconnect.Enabled; i++)
                {
                    System.Threading.Thread.Sleep(50);
                }
                Assert.True(reconnect.Enabled);
                reconnect.Stop();
                File.WriteAllText(setting, original);
                window.Show();
                Application.DoEvents();
                MyControl.VistaCalendar calendar = window.Controls.OfType<MyControl.VistaCalendar>().Single();
                Assert.True(calendar.Visible);
                Assert.Contains("8080", window.Text);
                //日历的背景图画在控件中央
                using (Bitmap shot = new Bitmap(calendar.Width, calendar.Height))
                {
                    calendar.DrawToBitmap(shot, new Rectangle(0, 0, shot.Width, shot.Height));
                    Color middle = shot.GetPixel(shot.Width / 2, 5 + (shot.Height - 135) / 2);
                    Assert.True(middle.B > middle.R, middle.ToString());
                }
                Assert.False(File.Exists(log));
                window.Dispose();
                //日历释放后定时器停止，背景图也已释放
                Assert.False(WorkDir.Field<Timer>(calendar, "timertick").Enabled);
                Assert.Throws<System.ArgumentException>(() => calendar.res.Width);
            }
        }

        [Fact]
        public void ClosedMainWindowTakesNoCallbacks()
        {
            //主窗体连上自己的服务器替身（数据中没有账号），关闭主窗体时退出而不是隐藏
            string setting = Path.Combine(WorkDir.Path, "ClientSetting.xml");
            string configuration = Path.Combine(WorkDir.Path, "Configuration.xml");
            int port = LinkFixture.FreePort();
            string originalSetting = WorkDir.PointClientAt(port);
            string originalConfiguration = File.ReadAllText(configuration);
            File.WriteAllText(configuration, originalConfiguration.Replace("<ExitWhenClose>1<", "<ExitWhenClose>0<"));
            string data = Path.Combine(WorkDir.Path, "window-data");
            Directory.CreateDirectory(data);
            DealServer.DealServer server = new DealServer.DealServer(data);
            server.Start(port);
            System.Collections.Concurrent.ConcurrentQueue<int> callbacks = new System.Collections.Concurrent.ConcurrentQueue<int>();
            windows.windowsI window = new windows.windowsI("8080");
            Connection com = WorkDir.Field<Connection>(window, "com");
            com.EventHandler += delegate (int id, string parm) { callbacks.Enqueue(id); };
            WaitFor(() => callbacks.Contains(200));
            File.WriteAllText(setting, originalSetting);
            File.WriteAllText(configuration, originalConfiguration);
            window.Show();
            Application.DoEvents();
            window.Close();
            Application.DoEvents();
            Assert.False(window.IsHandleCreated);
            //窗体没有句柄之后，连接的断线回调不再进入窗体
            WorkDir.Field<Connection.CallBackEventHandler>(com, "eventCallback")(111, "");
            server.Stop();
            WaitFor(() => callbacks.Count(id => id == 111) == 2);
            System.Timers.Timer reconnect = WorkDir.Field<System.Timers.Timer>(com, "ReconnectTimer");
            WaitFor(() => reconnect.Enabled);
            reconnect.Stop();
        }

        private static void WaitFor(System.Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(done());
        }
    }
}
