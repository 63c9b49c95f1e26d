using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace NetworkProbe
{
    internal class ProbeRunner
    {
        /// <summary>
        /// Allows only letters, digits, '.', ':', '%' and '-', so the host cannot bring spaces or
        /// cmd operators into the command line.
        /// </summary>
        private static readonly Regex SafeHostPattern = new Regex(@"^[A-Za-z0-9.:%\-]*$");

        /// <summary>
        /// 执行CMD命令
        /// </summary>
        /// <param name="cmd">要执行的命令</param>
        /// <param name="key">用于换算结果的数据量</param>
        private static float ExecuteCMD(string cmd, int key)
        {
            //初始化cmd
            Process process = new Process();
            process.StartInfo.Arguments = "/c " + cmd;
            process.StartInfo.UseShellExecute = false;
            //不创建窗口
            process.StartInfo.CreateNoWindow = true;
            //程序所在的位置和名称
            process.StartInfo.FileName = "cmd.exe";
            //重定向输入和输出
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.Start();  //启动程序

            //执行cmd命令  
            //获取命令执行返回的信息
            string cmdreturn = process.StandardOutput.ReadToEnd();
            // The output is read to the end before closing, so the whole ping summary is available
            // to parse.
            process.Close();
            return getDetailfromPingTestReturn(cmdreturn, key);
        }

        /// <summary>
        /// 从ping命令的返回值中取到其平均值,并把它转换成每秒KB数的值 
        /// </summary>
        /// <param name="cmdreturn">Ping返回的结果</param>
        /// <param name="key">用于换算结果的数据量</param>
        private static float getDetailfromPingTestReturn(string cmdreturn, int key)
        {
            // No output at all reports a rate of 0.
            if(cmdreturn.Length<1)
                return 0.0f;

            Regex regex = new Regex(@"Minimum = (?<min>\d+)ms, Maximum = (?<max>\d+)ms, Average = (?<avg>\d+)ms",
                RegexOptions.IgnoreCase | RegexOptions.Multiline);

            MatchCollection matches = regex.Matches(cmdreturn);

            // Output without the summary line, as when no reply arrived, gives 0.
            if (matches == null || matches.Count < 1 || matches[0].Groups == null)
                return 0.0f;

            int average;
            if (!int.TryParse(matches[0].Groups["avg"].Value, out average))
                return 0.0f;

            // A zero time would divide by zero, so it is reported as 1024.
            if (average <= 0)
                return 1024.0f;

            // KB per second is key bytes over average ms, times 1000, over 1024; key 512 and average 20
            // give 25.
            return (float)key / ((float)average) * 1000.0f / 1024.0f;
        }

        private static bool IsSafeHost(string destion)
        {
            return destion == null || SafeHostPattern.IsMatch(destion);
        }

        public static float MeasureHost(string destion)
        {
            if (!IsSafeHost(destion))
                return 0.0f;
            return ExecuteCMD(string.Format("ping -l {1} -n {2} -w {3} {0}", destion, 512, 2, 100), 512);
        }

        public static float MeasureWithOptions(string destion, int MsgCount, int timeout, int MSGsize)
        {
            if (!IsSafeHost(destion))
                return 0.0f;
            return ExecuteCMD(string.Format("ping -l {1} -n {2} -w {3} {0}", destion, MSGsize, MsgCount, timeout), MSGsize);
        }

    }
}
