using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Startup3.Tests
{
    public class StandInTests
    {
        public StandInTests()
        {
            WorkDir.Enter();
        }

        [Fact]
        public void TcpTestMeasuresLocalHostAndRefusesUnsafeHost()
        {
            MyControl.MyTCPTest test = new MyControl.MyTCPTest();
            test.Destion = "127.0.0.1";
            Assert.True(test.getDestionReturn() > 0);
            test.Destion = "127.0.0.1; ls";
            Assert.Equal(0.0f, test.getDestionReturn());
        }

        [Fact]
        public void ExitDialogOkExitsAndCancelHides()
        {
            int exits = 0;
            using (windows.exitW dialog = new windows.exitW(delegate { exits++; }, 1))
            {
                dialog.Show();
                Application.DoEvents();
                WorkDir.Field<Button>(dialog, "buttonOk").PerformClick();
                Assert.Equal(1, exits);
                Assert.True(dialog.Visible);
                WorkDir.Field<Button>(dialog, "buttonCancel").PerformClick();
                Assert.False(dialog.Visible);
                Assert.Equal(1, exits);
            }
        }

        [Fact]
        public void ClearCookiesEmptiesCacheFolder()
        {
            string cache = Path.Combine(WorkDir.Path, "urlcache");
            Directory.CreateDirectory(cache);
            foreach (string name in new[] { "a.txt", "cookie-long-name-" + new string('x', 120) + ".txt", "c" })
            {
                File.WriteAllText(Path.Combine(cache, name), name);
            }
            Environment.SetEnvironmentVariable("WININET_CACHE", cache);
            Timer closer = WorkDir.CloseDialogs();
            windows.Tools.clearCookies(null, EventArgs.Empty);
            closer.Stop();
            Assert.Empty(Directory.GetFiles(cache));
        }
    }
}
