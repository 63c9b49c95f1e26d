using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace windows
{
    //windows 关闭窗体 弹出信息操作表单
    public class exitW : Form    
    {
        private exitW.DelExit deExit;

        private int QueryCancelAutoPlay;

        private int TaskbarCreated;

        private int WM_QueryEndSession;

        private System.ComponentModel.IContainer components;

        private PictureBox pictureBox1;

        private Label labelInfo;

        private Button buttonOk;

        private Button buttonCancel;

        private int _exitWithSoftware;

        [DllImport("user32", EntryPoint = "RegisterWindowMessage")]
        internal static extern int RegisterWindowMessage(string msg);       //全局函数,注册消息    

        /// <summary>
        /// de is called without a null check from the OK button and from the system-signal path, so
        /// it must not be null.
        /// </summary>
        public exitW(DelExit de, int exitWithSoftware)       
        {
            this.InitializeComponent();            
            this.StartPosition = FormStartPosition.CenterScreen;            
            this.deExit = de;
            this._exitWithSoftware = exitWithSoftware;
        }

        private void exitW_Load(object sender, EventArgs e)
        {
            // The name includes the working directory with backslashes turned into spaces, so
            // instances started from different folders get different message ids.
            this.QueryCancelAutoPlay = exitW.RegisterWindowMessage((Environment.CurrentDirectory.ToString() + 
                Resources2.StringTable.haXKbMWYet(1512)).Replace('\\', ' '));
            this.TaskbarCreated = exitW.RegisterWindowMessage(Resources2.StringTable.haXKbMWYet(1540));
            this.WM_QueryEndSession = exitW.RegisterWindowMessage(Resources2.StringTable.haXKbMWYet(1574));                 
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == this.QueryCancelAutoPlay || m.Msg == this.TaskbarCreated || m.Msg == this.WM_QueryEndSession)
            {
                // For the end-session message only WParam 257 goes on; any other value is dropped
                // without reaching base.WndProc.
                if (m.Msg == this.WM_QueryEndSession && m.WParam != (IntPtr)257)
                {
                    return;
                }
                // With 0 the signal is swallowed; any other value closes the program.
                if (this._exitWithSoftware == 0)
                {
                    return;
                }
                this.deExit(null, null);                
            }
            base.WndProc(ref m);            
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel only hides the form, so it stays alive and can be shown again.
            base.Visible = false;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.deExit(null, null);        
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(exitW));
            this.pictureBox1 = new PictureBox();
            this.labelInfo = new Label();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.pictureBox1.Image = ((Image)resources.GetObject(Resources2.StringTable.haXKbMWYet(1606)));
            this.pictureBox1.Location = new Point(12, 9);
            this.pictureBox1.Name = Resources2.StringTable.haXKbMWYet(1012);
            this.pictureBox1.Size = new Size(49, 50);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            this.labelInfo.AutoSize = true;
            this.labelInfo.Font = new Font(Resources2.StringTable.haXKbMWYet(940), 12f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labelInfo.Location = new Point(73, 24);
            this.labelInfo.Name = Resources2.StringTable.haXKbMWYet(948);
            this.labelInfo.Size = new Size(248, 16);
            this.labelInfo.TabIndex = 2;
            this.labelInfo.Text = Resources2.StringTable.haXKbMWYet(1644);
            this.buttonCancel.Location = new Point(91, 62);
            this.buttonCancel.Name = Resources2.StringTable.haXKbMWYet(1678);
            this.buttonCancel.Size = new Size(43, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = Resources2.StringTable.haXKbMWYet(1696);
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += this.buttonCancel_Click;
            this.buttonOk.Location = new Point(197, 62);
            this.buttonOk.Name = Resources2.StringTable.haXKbMWYet(1702);
            this.buttonOk.Size = new Size(43, 23);
            this.buttonOk.TabIndex = 6;
            this.buttonOk.Text = Resources2.StringTable.haXKbMWYet(1720);
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += this.buttonOk_Click;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(318, 97);
            base.Controls.Add(this.buttonOk);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.labelInfo);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = Resources2.StringTable.haXKbMWYet(1726);
            this.Text = Resources2.StringTable.haXKbMWYet(1740);
            base.Load += this.exitW_Load;
            ((System.ComponentModel.ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }  

        public delegate void DelExit(object obj, EventArgs e);
    }
}
