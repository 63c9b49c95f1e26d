using System;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExample
{
    //控件库示例：水印文本框、号码文本框和网络测速
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new MyControl.StartupInitializer();
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "控件示例";
            form.ClientSize = new Size(260, 130);
            MyControl.MyTextBoxWater hostBox = new MyControl.MyTextBoxWater();
            hostBox.EmptyTextTip = "请输入测速主机";
            hostBox.Location = new Point(20, 15);
            hostBox.Width = 220;
            MyControl.MyTextBoxWaterNumber numberBox = new MyControl.MyTextBoxWaterNumber();
            numberBox.EmptyTextTip = "请输入手机号码";
            numberBox.Location = new Point(20, 50);
            numberBox.Width = 220;
            Button testButton = new Button();
            testButton.Text = "测速";
            testButton.Location = new Point(20, 88);
            testButton.Click += delegate
            {
                MyControl.MyTCPTest test = new MyControl.MyTCPTest();
                test.Destion = hostBox.Text;
                float rate = test.getDestionReturn();
                Communication.MsgBox box = new Communication.MsgBox();
                box.SetText("速率 " + rate.ToString("0.00") + " KB/s", rate.ToString());
                box.Show();
            };
            form.Controls.Add(hostBox);
            form.Controls.Add(numberBox);
            form.Controls.Add(testButton);
            //先把焦点交给按钮，空的文本框才显示提示
            form.Shown += delegate { testButton.Focus(); };
            Application.Run(form);
        }
    }
}
