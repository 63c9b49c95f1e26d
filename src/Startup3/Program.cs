using System;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
namespace Startup3
{
    static class Program
    {

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool AllocConsole();

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        /// <summary>
        /// 主程序入口
        /// </summary>
        
        [STAThread]
        static void Main()
        {
            // Index 0 holds the executable path, so a length of 2 means exactly one user argument.
            // Any other count skips everything and the process ends.
            string[] args = Environment.GetCommandLineArgs();
            #region 额外参数开发调用传入参数
            if (args.Length == 2)
            {
                #endregion
                #region 是否存在第二次实例
            bool instanceCountOne = false;
            // The mutex is named after the process name and requested as initially owned.
            // instanceCountOne is false when another process already holds that name.
            System.Threading.Mutex mutex = new System.Threading.Mutex(true, Process.GetCurrentProcess().ProcessName, out instanceCountOne);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            //判断是否已经启动了一个相同的实例
            if (!instanceCountOne)
            {
                MessageBox.Show("已经启动了一个实例", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(1);
                return;
            }
            #endregion

            #region 程序异常处理
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
#endregion
                // Every "port=" anywhere in the argument is removed. For example, "port=8080"
                // becomes "8080".
                Application.Run(new windows.windowsI(args[1].Replace("port=", "")));
                // Keeps the mutex reachable until Run returns, so the single-instance name stays
                // held while the window is open.
                GC.KeepAlive(mutex);
            }
             catch (Exception ex)
            {
                Communication.LogRecord.WriteLog(ex.Message+ "\r\n StackTrace:" + ex.StackTrace);
                Environment.Exit(1);

            }
            }
        }
        /// <summary>
        /// 异常
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            string errorMsg = string.Format("程序出现异常：\r\n{0}", e.Exception.Message);
            errorMsg += Environment.NewLine;
            // Exceptions on the UI thread are routed here and logged. The message loop keeps
            // running afterwards.
            Communication.LogRecord.WriteLog(e.Exception.Message + "\r\n StackTrace:" + e.Exception.StackTrace);
        }
    }
}
