using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Communication;

namespace windows
{
    //windows 主窗体：托盘图标、日历，连接服务器
    public class windowsI : Form
    {
        private System.ComponentModel.IContainer components;

        private NotifyIcon notifyIcon;

        private ContextMenuStrip notifyMenu;

        private ToolStripMenuItem settingMenuItem;

        private ToolStripMenuItem clearCacheMenuItem;

        private ToolStripMenuItem exitMenuItem;

        private MyControl.VistaCalendar vistaCalendar;

        private Connection com;

        //启动时隐藏主窗体，只在第一次显示时生效
        private bool startHidden;

        //由退出窗体确认退出，关闭时不再隐藏到托盘
        private bool exiting;

        //主窗体真正关闭后不再处理连接的回调
        private bool closed;

        public windowsI(string port)
        {
            this.InitializeComponent();
            this.Text = "消息中心 " + port;
            this.LoadWindowsData();
            //回调来自工作线程，先创建句柄才能BeginInvoke
            this.CreateHandle();
            com = new Connection();
            com.EventHandler += new Connection.CallBackEventHandler(this.com_EventHandler);
            Tools.GetUSERSETTING(com);
            this.ApplySetting();
            startHidden = Tools.USERSETTING != null && Tools.USERSETTING.StartHide == 1;
            com.StartLinkTest();
        }

        /// <summary>
        /// 应用用户个性化配置
        /// </summary>
        private void ApplySetting()
        {
            if (Tools.USERSETTING == null)
            {
                return;
            }
            this.TopMost = Tools.USERSETTING.AlwaysTop == 1;
        }

        protected override void SetVisibleCore(bool value)
        {
            if (startHidden)
            {
                startHidden = false;
                value = false;
            }
            base.SetVisibleCore(value);
        }

        /// <summary>
        /// Connection的回调，在工作线程上调用
        /// </summary>
        private void com_EventHandler(int functionID, string parm)
        {
            if (closed)
            {
                return;
            }
            switch (functionID)
            {
                case 110:
                case 111:
                    this.BeginInvoke(new Connection.DelOneArguments(this.ShowLinkState), functionID.ToString());
                    break;
                case 900:
                case 901:
                case 902:
                case 202:
                    this.BeginInvoke(new Connection.NotifyIcoShow(this.ShowBalloon), functionID, 5000, "消息提醒", parm, ToolTipIcon.Info);
                    break;
            }
        }

        /// <summary>
        /// 110 已连接，111 连接断开
        /// </summary>
        private void ShowLinkState(string functionID)
        {
            notifyIcon.Icon = functionID == "110" ? Tools._OKIcon : Tools._FailedIcon;
        }

        private void ShowBalloon(int type, int minSecond, string title, string showMsg, ToolTipIcon tt)
        {
            notifyIcon.ShowBalloonTip(minSecond, title, showMsg, tt);
        }

        private void notifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Activate();
        }

        private void settingMenuItem_Click(object sender, EventArgs e)
        {
            using (SystemSetting setting = new SystemSetting())
            {
                setting.ShowDialog();
            }
            com.getUserSetting();
            Tools.GetUSERSETTING(com);
            this.ApplySetting();
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            exitW exitForm = new exitW(new exitW.DelExit(this.ExitProgram), Tools.USERSETTING == null ? 0 : Tools.USERSETTING.ExitWithSoftware);
            exitForm.Show();
        }

        /// <summary>
        /// 退出程序：移除托盘图标
        /// </summary>
        private void ExitProgram(object obj, EventArgs e)
        {
            exiting = true;
            notifyIcon.Visible = false;
            Application.Exit();
        }

        private void windowsI_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.SaveWindowsData();
            //关闭主窗体时最小化到托盘
            if (!exiting && e.CloseReason == CloseReason.UserClosing && Tools.USERSETTING != null && Tools.USERSETTING.ExitWhenClose == 1)
            {
                e.Cancel = true;
                this.Hide();
                return;
            }
            closed = true;
            notifyIcon.Visible = false;
        }

        /// <summary>
        /// 读取上次保存的窗体位置
        /// </summary>
        private void LoadWindowsData()
        {
            if (!File.Exists(Tools.ClientXML))
            {
                return;
            }
            try
            {
                XmlSerializer xmlAser = new XmlSerializer(typeof(windowsData));
                using (FileStream fs = new FileStream(Tools.ClientXML, FileMode.Open, FileAccess.Read))
                {
                    windowsData data = (windowsData)xmlAser.Deserialize(fs);
                    this.StartPosition = FormStartPosition.Manual;
                    this.Location = new Point(data.Left, data.Top);
                }
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + "\r\n StackTrace:" + e.StackTrace);
            }
        }

        /// <summary>
        /// 保存窗体位置和本机信息
        /// </summary>
        private void SaveWindowsData()
        {
            try
            {
                SystemInfo info = new SystemInfo();
                windowsData data = new windowsData();
                data.Top = this.Top;
                data.Left = this.Left;
                data.Current_User = info.GetUserName();
                data.OS_Version = info.GetOsVersion();
                data.DotNET_Version = info.GetRuntimeVersion();
                XmlSerializer xmlAser = new XmlSerializer(typeof(windowsData));
                using (FileStream fs = new FileStream(Tools.ClientXML, FileMode.Create, FileAccess.ReadWrite))
                {
                    xmlAser.Serialize(fs, data);
                }
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message + "\r\n StackTrace:" + e.StackTrace);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.notifyIcon = new NotifyIcon(this.components);
            this.notifyMenu = new ContextMenuStrip(this.components);
            this.settingMenuItem = new ToolStripMenuItem();
            this.clearCacheMenuItem = new ToolStripMenuItem();
            this.exitMenuItem = new ToolStripMenuItem();
            this.vistaCalendar = new MyControl.VistaCalendar();
            this.notifyMenu.SuspendLayout();
            base.SuspendLayout();
            this.notifyIcon.ContextMenuStrip = this.notifyMenu;
            this.notifyIcon.Icon = Tools._FailedIcon;
            this.notifyIcon.Text = Date.GetWeek() + " " + Date.ChineseDate();
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseDoubleClick += this.notifyIcon_MouseDoubleClick;
            this.notifyMenu.Items.AddRange(new ToolStripItem[] { this.settingMenuItem, this.clearCacheMenuItem, this.exitMenuItem });
            this.notifyMenu.Name = "notifyMenu";
            this.notifyMenu.Size = new Size(125, 70);
            this.settingMenuItem.Name = "settingMenuItem";
            this.settingMenuItem.Size = new Size(124, 22);
            this.settingMenuItem.Text = "系统设置";
            this.settingMenuItem.Click += this.settingMenuItem_Click;
            this.clearCacheMenuItem.Name = "clearCacheMenuItem";
            this.clearCacheMenuItem.Size = new Size(124, 22);
            this.clearCacheMenuItem.Text = "清除缓存";
            this.clearCacheMenuItem.Click += Tools.clearCookies;
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new Size(124, 22);
            this.exitMenuItem.Text = "退出";
            this.exitMenuItem.Click += this.exitMenuItem_Click;
            this.vistaCalendar.Dock = DockStyle.Fill;
            this.vistaCalendar.Location = new Point(0, 0);
            this.vistaCalendar.Name = "vistaCalendar";
            this.vistaCalendar.Size = new Size(160, 135);
            this.vistaCalendar.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(160, 135);
            base.Controls.Add(this.vistaCalendar);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "windowsI";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            base.FormClosing += this.windowsI_FormClosing;
            this.notifyMenu.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
