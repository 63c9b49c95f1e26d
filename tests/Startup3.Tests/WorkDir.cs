using System;
using System.IO;
using Xunit;

//程序的路径在类型第一次使用时由工作目录确定，测试不能并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Startup3.Tests
{
    /// <summary>
    /// 所有测试共用的临时工作目录，带程序自己的数据文件
    /// </summary>
    static class WorkDir
    {
        public static readonly string Path;

        static WorkDir()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Startup3.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(System.IO.Path.Combine(Path, "ReceiveMessages"));
            foreach (string name in new[] { "ClientSetting.xml", "Configuration.xml", "LocalLog.LOG" })
            {
                File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), System.IO.Path.Combine(Path, name));
            }
            Environment.CurrentDirectory = Path;
        }

        public static void Enter()
        {
            Environment.CurrentDirectory = Path;
        }

        /// <summary>
        /// 把ClientSetting.xml中的服务器端口改为port，返回原来的内容
        /// </summary>
        public static string PointClientAt(int port)
        {
            string setting = System.IO.Path.Combine(Path, "ClientSetting.xml");
            string original = File.ReadAllText(setting);
            File.WriteAllText(setting, System.Text.RegularExpressions.Regex.Replace(original, "<Value DefaultValue=\"\\d+\"", "<Value DefaultValue=\"" + port + "\""));
            return original;
        }

        /// <summary>
        /// 读取窗体的私有字段
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// 关闭被测代码弹出的消息框
        /// </summary>
        public static System.Windows.Forms.Timer CloseDialogs()
        {
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
            closer.Interval = 200;
            closer.Tick += delegate
            {
                foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
                {
                    if (form.Modal)
                    {
                        form.Close();
                        break;
                    }
                }
            };
            closer.Start();
            return closer;
        }
    }
}
