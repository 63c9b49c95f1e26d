using System;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using Communication;

namespace windows {
    public class SystemSetting : Form {
        private int listenerPort;
        private static readonly string certificatePath;
        private System.ComponentModel.IContainer components;
        private Panel mainPanel;
        private Panel navigationPanel;
        private TreeView settingsTreeView;
        private Panel basicPanel;
        private GroupBox generalGroupBox;
        private GroupBox interfaceGroupBox;
        private CheckBox alwaysTopCheckBox;
        private CheckBox exitWhenCloseCheckBox;
        private CheckBox receiveMessagesCheckBox;
        private CheckBox transactionNotifiedCheckBox;
        private Button basicSaveButton;
        private Button basicExitButton;
        private Panel advancedPanel;
        private Button advancedRestoreButton;
        private Button advancedSaveButton;
        private GroupBox backgroundGroupBox;
        private Label mainBackgroundLabel;
        private Button qrCodeBackgroundButton;
        private TextBox qrCodeBackgroundTextBox;
        private Label qrCodeBackgroundLabel;
        private Button businessCardButton;
        private TextBox businessCardTextBox;
        private Label businessCardLabel;
        private Button mainBackgroundButton;
        private TextBox mainBackgroundTextBox;
        private CheckBox startHideCheckBox;
        private CheckBox exitWithSoftwareCheckBox;

        public SystemSetting() {
            InitializeComponent();

        }

        /// <summary>
        /// Pages are chosen by node text, so a renamed or translated node silently does nothing.
        /// </summary>
        private void SettingsTreeView_NodeMouseClick(object c, TreeNodeMouseClickEventArgs e) {
            if(e.Node.Text == "系统设置") {
                basicPanel.Visible = false;
                advancedPanel.Visible = false;
            }
            if(e.Node.Text == "基本设置") {
                basicPanel.Visible = true;
                advancedPanel.Visible = false;
            }
            if(e.Node.Text == "高级设置") {
                basicPanel.Visible = false;
                advancedPanel.Visible = true;
            }
        }

        /// <summary>
        /// Both panels start hidden, so the right side stays empty until a page node is clicked.
        /// </summary>
        private void SystemSetting_Load(object c, EventArgs e) {
            basicPanel.Visible = false;
            advancedPanel.Visible = false;
            basicPanel.Parent = mainPanel;
            advancedPanel.Parent = mainPanel;
            basicPanel.Dock = DockStyle.Fill;
            advancedPanel.Dock = DockStyle.Fill;
            // These node texts must match the strings compared in SettingsTreeView_NodeMouseClick,
            // or clicks stop switching panels.
            TreeNode node = new TreeNode("系统设置");
            TreeNode node2 = new TreeNode("基本设置");
            TreeNode node3 = new TreeNode("高级设置");
            settingsTreeView.SelectedNode = null;
            node.Nodes.Add(node2);
            node.Nodes.Add(node3);
            settingsTreeView.Nodes.Add(node);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserSetting));
            // The path is relative to the working directory, not the executable's folder, so
            // launching from elsewhere reads a different file.
            using(FileStream fs = new FileStream(Environment.CurrentDirectory.ToString() + "\\Configuration.xml", FileMode.OpenOrCreate, FileAccess.ReadWrite)) {
                UserSetting o = new UserSetting();
                // 首次运行时文件是刚建的空文件，沿用新建的UserSetting
                if(fs.Length > 0) {
                    o = (UserSetting)xmlSerializer.Deserialize(fs);
                }
                // Only 1 and 0 are mapped. Any other stored value leaves the box at its designer
                // default, which is checked.
                if(o.StartHide == 1) {
                    startHideCheckBox.Checked = true;

                }
                if(o.StartHide == 0) {
                    startHideCheckBox.Checked = false;
                }
                if(o.TransactionNotified == 1) {
                    transactionNotifiedCheckBox.Checked = true;
                }
                if(o.TransactionNotified == 0) {
                    transactionNotifiedCheckBox.Checked = false;
                }
                if(o.ReceiveMessages == 1) {
                    receiveMessagesCheckBox.Checked = true;
                }
                if(o.ReceiveMessages == 0) {
                    receiveMessagesCheckBox.Checked = false;
                }
                if(o.AlwaysTop == 1) {
                    alwaysTopCheckBox.Checked = true;
                }
                if(o.AlwaysTop == 0) {
                    alwaysTopCheckBox.Checked = false;
                }
                if(o.ExitWithSoftware == 1) {
                    exitWithSoftwareCheckBox.Checked = true;
                }
                if(o.ExitWithSoftware == 0) {
                    exitWithSoftwareCheckBox.Checked = false;
                }
                if(o.ExitWhenClose == 1) {
                    exitWhenCloseCheckBox.Checked = true;
                }
                if(o.ExitWhenClose == 0) {
                    exitWhenCloseCheckBox.Checked = false;
                }
                // The port has no control on this form. It is kept so the save handlers can write
                // it back, because they build a fresh UserSetting.
                listenerPort = o.ListenerPort;
                mainBackgroundTextBox.Text = o.MainBackground;
                businessCardTextBox.Text = o.BusinessCard;
                qrCodeBackgroundTextBox.Text = o.QrCodeBackground;
            }
        }

        private void BasicSaveButton_Click(object c, EventArgs e) {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserSetting));
            // FileMode.Create truncates the file, so shorter XML does not leave old bytes after
            // the new root element.
            using(FileStream fs = new FileStream(Environment.CurrentDirectory.ToString() + "\\Configuration.xml", FileMode.Create, FileAccess.ReadWrite)) {

                UserSetting u = new UserSetting();
                if(startHideCheckBox.Checked == true) {
                    u.StartHide = 1;

                }
                if(startHideCheckBox.Checked == false) {
                    u.StartHide = 0;
                }
                if(transactionNotifiedCheckBox.Checked == true) {
                    u.TransactionNotified = 1;
                }
                if(transactionNotifiedCheckBox.Checked == false) {
                    u.TransactionNotified = 0;
                }
                if(receiveMessagesCheckBox.Checked == true) {
                    u.ReceiveMessages = 1;
                }
                if(receiveMessagesCheckBox.Checked == false) {
                    u.ReceiveMessages = 0;
                }
                if(alwaysTopCheckBox.Checked == true) {
                    u.AlwaysTop = 1;
                }
                if(alwaysTopCheckBox.Checked == false) {
                    u.AlwaysTop = 0;
                }
                if(exitWithSoftwareCheckBox.Checked == true) {
                    u.ExitWithSoftware = 1;
                }
                if(exitWithSoftwareCheckBox.Checked == false) {
                    u.ExitWithSoftware = 0;
                }
                if(exitWhenCloseCheckBox.Checked == true) {
                    u.ExitWhenClose = 1;
                }
                if(exitWhenCloseCheckBox.Checked == false) {
                    u.ExitWhenClose = 0;
                }
                // Carries the port loaded in SystemSetting_Load through unchanged. Without it the
                // saved file would hold the default 0.
                u.ListenerPort = listenerPort;
                u.MainBackground = mainBackgroundTextBox.Text;
                u.BusinessCard = businessCardTextBox.Text;
                u.QrCodeBackground = qrCodeBackgroundTextBox.Text;
                xmlSerializer.Serialize(fs, u);
                // The message box appears inside the using block, so the stream stays open and
                // unflushed until the user dismisses it.
                MessageBox.Show("修改系统基本设置成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            Close();
        }

        private void BasicExitButton_Click(object c, EventArgs e) {
            Close();
        }

        private void MainBackgroundButton_Click(object c, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Environment.CurrentDirectory.ToString() + "\\Images\\Users";
            openFileDialog.Filter = "图像文件(*.png,*.jpg,*.bmp,*.ico)|*.png;*.jpg;*.bmp;*.ico";
            // Puts the process working directory back after the dialog. Every path in this form is
            // built from Environment.CurrentDirectory, so a changed directory would redirect later
            // reads and writes.
            openFileDialog.RestoreDirectory = true;
            if(openFileDialog.ShowDialog() == DialogResult.OK) {
                mainBackgroundTextBox.Text = openFileDialog.FileName;
                // Moves the caret to the end so the file name, not the drive, shows in the narrow
                // read-only box.
                mainBackgroundTextBox.SelectionStart = mainBackgroundTextBox.Text.Length;
            }
        }

        private void BusinessCardButton_Click(object c, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Environment.CurrentDirectory.ToString() + "\\Images\\Users";
            openFileDialog.Filter = "图像文件(*.png,*.jpg,*.bmp,*.ico)|*.png;*.jpg;*.bmp;*.ico";
            openFileDialog.RestoreDirectory = true;
            if(openFileDialog.ShowDialog() == DialogResult.OK) {
                businessCardTextBox.Text = openFileDialog.FileName;
                businessCardTextBox.SelectionStart = businessCardTextBox.Text.Length;
            }
        }

        private void QrCodeBackgroundButton_Click(object c, EventArgs e) {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Environment.CurrentDirectory.ToString() + "\\Images\\Users";
            openFileDialog.Filter = "图像文件(*.png,*.jpg,*.bmp,*.ico)|*.png;*.jpg;*.bmp;*.ico";
            openFileDialog.RestoreDirectory = true;
            if(openFileDialog.ShowDialog() == DialogResult.OK) {
                qrCodeBackgroundTextBox.Text = openFileDialog.FileName;
                qrCodeBackgroundTextBox.SelectionStart = qrCodeBackgroundTextBox.Text.Length;
            }
        }

        private void AdvancedSaveButton_Click(object c, EventArgs e) {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserSetting));
            // Truncates and rewrites the same file as the basic page. Any field not assigned below
            // is written with its UserSetting default.
            using(FileStream fs = new FileStream(Environment.CurrentDirectory.ToString() + "\\Configuration.xml", FileMode.Create, FileAccess.ReadWrite)) {

                UserSetting u = new UserSetting();
                if(startHideCheckBox.Checked == true) {
                    u.StartHide = 1;

                }
                if(startHideCheckBox.Checked == false) {
                    u.StartHide = 0;
                }
                if(transactionNotifiedCheckBox.Checked == true) {
                    u.TransactionNotified = 1;
                }
                if(transactionNotifiedCheckBox.Checked == false) {
                    u.TransactionNotified = 0;
                }
                if(receiveMessagesCheckBox.Checked == true) {
                    u.ReceiveMessages = 1;
                }
                if(receiveMessagesCheckBox.Checked == false) {
                    u.ReceiveMessages = 0;
                }
                if(alwaysTopCheckBox.Checked == true) {
                    u.AlwaysTop = 1;
                }
                if(alwaysTopCheckBox.Checked == false) {
                    u.AlwaysTop = 0;
                }
                if(exitWithSoftwareCheckBox.Checked == true) {
                    u.ExitWithSoftware = 1;
                }
                if(exitWithSoftwareCheckBox.Checked == false) {
                    u.ExitWithSoftware = 0;
                }
                if(exitWhenCloseCheckBox.Checked == true) {
                    u.ExitWhenClose = 1;
                }
                if(exitWhenCloseCheckBox.Checked == false) {
                    u.ExitWhenClose = 0;
                }
                // Preserved for the same reason as in BasicSaveButton_Click.
                u.ListenerPort = listenerPort;
                u.MainBackground = mainBackgroundTextBox.Text;
                u.BusinessCard = businessCardTextBox.Text;
                u.QrCodeBackground = qrCodeBackgroundTextBox.Text;
                xmlSerializer.Serialize(fs, u);
                MessageBox.Show("修改系统基本设置成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            Close();
        }

        private void AdvancedRestoreButton_Click(object c, EventArgs e) {
            Close();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager r = new System.ComponentModel.ComponentResourceManager(typeof(SystemSetting));
            this.mainPanel = new System.Windows.Forms.Panel();
            this.basicPanel = new System.Windows.Forms.Panel();
            this.basicExitButton = new System.Windows.Forms.Button();
            this.basicSaveButton = new System.Windows.Forms.Button();
            this.interfaceGroupBox = new System.Windows.Forms.GroupBox();
            this.exitWithSoftwareCheckBox = new System.Windows.Forms.CheckBox();
            this.alwaysTopCheckBox = new System.Windows.Forms.CheckBox();
            this.exitWhenCloseCheckBox = new System.Windows.Forms.CheckBox();
            this.generalGroupBox = new System.Windows.Forms.GroupBox();
            this.startHideCheckBox = new System.Windows.Forms.CheckBox();
            this.receiveMessagesCheckBox = new System.Windows.Forms.CheckBox();
            this.transactionNotifiedCheckBox = new System.Windows.Forms.CheckBox();
            this.advancedPanel = new System.Windows.Forms.Panel();
            this.backgroundGroupBox = new System.Windows.Forms.GroupBox();
            this.qrCodeBackgroundButton = new System.Windows.Forms.Button();
            this.qrCodeBackgroundTextBox = new System.Windows.Forms.TextBox();
            this.qrCodeBackgroundLabel = new System.Windows.Forms.Label();
            this.businessCardButton = new System.Windows.Forms.Button();
            this.businessCardTextBox = new System.Windows.Forms.TextBox();
            this.businessCardLabel = new System.Windows.Forms.Label();
            this.mainBackgroundButton = new System.Windows.Forms.Button();
            this.mainBackgroundTextBox = new System.Windows.Forms.TextBox();
            this.mainBackgroundLabel = new System.Windows.Forms.Label();
            this.advancedRestoreButton = new System.Windows.Forms.Button();
            this.advancedSaveButton = new System.Windows.Forms.Button();
            this.navigationPanel = new System.Windows.Forms.Panel();
            this.settingsTreeView = new System.Windows.Forms.TreeView();
            this.mainPanel.SuspendLayout();
            this.basicPanel.SuspendLayout();
            this.interfaceGroupBox.SuspendLayout();
            this.generalGroupBox.SuspendLayout();
            this.advancedPanel.SuspendLayout();
            this.backgroundGroupBox.SuspendLayout();
            this.navigationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.mainPanel.Controls.Add(this.basicPanel);
            this.mainPanel.Controls.Add(this.advancedPanel);
            this.mainPanel.Controls.Add(this.navigationPanel);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(407, 303);
            this.mainPanel.TabIndex = 0;
            // 
            // basicPanel
            // 
            this.basicPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(215)))), ((int)(((byte)(255)))));
            this.basicPanel.Controls.Add(this.basicExitButton);
            this.basicPanel.Controls.Add(this.basicSaveButton);
            this.basicPanel.Controls.Add(this.interfaceGroupBox);
            this.basicPanel.Controls.Add(this.generalGroupBox);
            this.basicPanel.Location = new System.Drawing.Point(149, 2);
            this.basicPanel.Name = "basicPanel";
            this.basicPanel.Size = new System.Drawing.Size(254, 276);
            this.basicPanel.TabIndex = 1;
            // 
            // basicExitButton
            // 
            this.basicExitButton.BackColor = System.Drawing.Color.Transparent;
            this.basicExitButton.Location = new System.Drawing.Point(184, 247);
            this.basicExitButton.Name = "basicExitButton";
            this.basicExitButton.Size = new System.Drawing.Size(54, 23);
            this.basicExitButton.TabIndex = 3;
            this.basicExitButton.Text = "退出";
            this.basicExitButton.UseVisualStyleBackColor = false;
            this.basicExitButton.Click += new System.EventHandler(this.BasicExitButton_Click);
            // 
            // basicSaveButton
            // 
            this.basicSaveButton.BackColor = System.Drawing.Color.Transparent;
            this.basicSaveButton.Location = new System.Drawing.Point(100, 247);
            this.basicSaveButton.Name = "basicSaveButton";
            this.basicSaveButton.Size = new System.Drawing.Size(54, 23);
            this.basicSaveButton.TabIndex = 2;
            this.basicSaveButton.Text = "保存";
            this.basicSaveButton.UseVisualStyleBackColor = false;
            this.basicSaveButton.Click += new System.EventHandler(this.BasicSaveButton_Click);
            // 
            // interfaceGroupBox
            // 
            this.interfaceGroupBox.Controls.Add(this.exitWithSoftwareCheckBox);
            this.interfaceGroupBox.Controls.Add(this.alwaysTopCheckBox);
            this.interfaceGroupBox.Controls.Add(this.exitWhenCloseCheckBox);
            this.interfaceGroupBox.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.interfaceGroupBox.Location = new System.Drawing.Point(10, 133);
            this.interfaceGroupBox.Name = "interfaceGroupBox";
            this.interfaceGroupBox.Size = new System.Drawing.Size(231, 107);
            this.interfaceGroupBox.TabIndex = 1;
            this.interfaceGroupBox.TabStop = false;
            this.interfaceGroupBox.Text = "界面设置";
            // 
            // exitWithSoftwareCheckBox
            // 
            this.exitWithSoftwareCheckBox.AutoSize = true;
            this.exitWithSoftwareCheckBox.Checked = true;
            this.exitWithSoftwareCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.exitWithSoftwareCheckBox.Location = new System.Drawing.Point(20, 49);
            this.exitWithSoftwareCheckBox.Name = "exitWithSoftwareCheckBox";
            this.exitWithSoftwareCheckBox.Size = new System.Drawing.Size(124, 20);
            this.exitWithSoftwareCheckBox.TabIndex = 3;
            this.exitWithSoftwareCheckBox.Text = "退出本程序一并退出";
            this.exitWithSoftwareCheckBox.UseVisualStyleBackColor = true;
            // 
            // alwaysTopCheckBox
            // 
            this.alwaysTopCheckBox.AutoSize = true;
            this.alwaysTopCheckBox.Checked = true;
            this.alwaysTopCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.alwaysTopCheckBox.Location = new System.Drawing.Point(20, 21);
            this.alwaysTopCheckBox.Name = "alwaysTopCheckBox";
            this.alwaysTopCheckBox.Size = new System.Drawing.Size(82, 20);
            this.alwaysTopCheckBox.TabIndex = 2;
            this.alwaysTopCheckBox.Text = "程序置顶";
            this.alwaysTopCheckBox.UseVisualStyleBackColor = true;
            // 
            // exitWhenCloseCheckBox
            // 
            this.exitWhenCloseCheckBox.AutoSize = true;
            this.exitWhenCloseCheckBox.Checked = true;
            this.exitWhenCloseCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.exitWhenCloseCheckBox.Location = new System.Drawing.Point(20, 79);
            this.exitWhenCloseCheckBox.Name = "exitWhenCloseCheckBox";
            this.exitWhenCloseCheckBox.Size = new System.Drawing.Size(208, 20);
            this.exitWhenCloseCheckBox.TabIndex = 0;
            this.exitWhenCloseCheckBox.Text = "关闭主窗体时最小化到托盘";
            this.exitWhenCloseCheckBox.UseVisualStyleBackColor = true;
            // 
            // generalGroupBox
            // 
            this.generalGroupBox.Controls.Add(this.startHideCheckBox);
            this.generalGroupBox.Controls.Add(this.receiveMessagesCheckBox);
            this.generalGroupBox.Controls.Add(this.transactionNotifiedCheckBox);
            this.generalGroupBox.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.generalGroupBox.Location = new System.Drawing.Point(10, 14);
            this.generalGroupBox.Name = "generalGroupBox";
            this.generalGroupBox.Size = new System.Drawing.Size(231, 113);
            this.generalGroupBox.TabIndex = 0;
            this.generalGroupBox.TabStop = false;
            this.generalGroupBox.Text = "常规设置";
            // 
            // startHideCheckBox
            // 
            this.startHideCheckBox.AutoSize = true;
            this.startHideCheckBox.Checked = true;
            this.startHideCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.startHideCheckBox.Location = new System.Drawing.Point(20, 20);
            this.startHideCheckBox.Name = "startHideCheckBox";
            this.startHideCheckBox.Size = new System.Drawing.Size(124, 20);
            this.startHideCheckBox.TabIndex = 3;
            this.startHideCheckBox.Text = "启动时隐藏主窗体";
            this.startHideCheckBox.UseVisualStyleBackColor = true;
            // 
            // receiveMessagesCheckBox
            // 
            this.receiveMessagesCheckBox.AutoSize = true;
            this.receiveMessagesCheckBox.Checked = true;
            this.receiveMessagesCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.receiveMessagesCheckBox.Location = new System.Drawing.Point(20, 83);
            this.receiveMessagesCheckBox.Name = "receiveMessagesCheckBox";
            this.receiveMessagesCheckBox.Size = new System.Drawing.Size(110, 20);
            this.receiveMessagesCheckBox.TabIndex = 2;
            this.receiveMessagesCheckBox.Text = "自动接受有线";
            this.receiveMessagesCheckBox.UseVisualStyleBackColor = true;
            // 
            // transactionNotifiedCheckBox
            // 
            this.transactionNotifiedCheckBox.AutoSize = true;
            this.transactionNotifiedCheckBox.Checked = true;
            this.transactionNotifiedCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.transactionNotifiedCheckBox.Location = new System.Drawing.Point(20, 52);
            this.transactionNotifiedCheckBox.Name = "transactionNotifiedCheckBox";
            this.transactionNotifiedCheckBox.Size = new System.Drawing.Size(110, 20);
            this.transactionNotifiedCheckBox.TabIndex = 1;
            this.transactionNotifiedCheckBox.Text = "发送状态通知";
            this.transactionNotifiedCheckBox.UseVisualStyleBackColor = true;
            // 
            // advancedPanel
            // 
            this.advancedPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(215)))), ((int)(((byte)(255)))));
            this.advancedPanel.Controls.Add(this.backgroundGroupBox);
            this.advancedPanel.Controls.Add(this.advancedRestoreButton);
            this.advancedPanel.Controls.Add(this.advancedSaveButton);
            this.advancedPanel.Location = new System.Drawing.Point(148, 0);
            this.advancedPanel.Name = "advancedPanel";
            this.advancedPanel.Size = new System.Drawing.Size(254, 276);
            this.advancedPanel.TabIndex = 4;
            // 
            // backgroundGroupBox
            // 
            this.backgroundGroupBox.Controls.Add(this.qrCodeBackgroundButton);
            this.backgroundGroupBox.Controls.Add(this.qrCodeBackgroundTextBox);
            this.backgroundGroupBox.Controls.Add(this.qrCodeBackgroundLabel);
            this.backgroundGroupBox.Controls.Add(this.businessCardButton);
            this.backgroundGroupBox.Controls.Add(this.businessCardTextBox);
            this.backgroundGroupBox.Controls.Add(this.businessCardLabel);
            this.backgroundGroupBox.Controls.Add(this.mainBackgroundButton);
            this.backgroundGroupBox.Controls.Add(this.mainBackgroundTextBox);
            this.backgroundGroupBox.Controls.Add(this.mainBackgroundLabel);
            this.backgroundGroupBox.Location = new System.Drawing.Point(4, 10);
            this.backgroundGroupBox.Name = "backgroundGroupBox";
            this.backgroundGroupBox.Size = new System.Drawing.Size(231, 208);
            this.backgroundGroupBox.TabIndex = 0;
            this.backgroundGroupBox.TabStop = false;
            this.backgroundGroupBox.Text = "背景设置";
            // 
            // qrCodeBackgroundButton
            // 
            this.qrCodeBackgroundButton.Location = new System.Drawing.Point(203, 167);
            this.qrCodeBackgroundButton.Name = "qrCodeBackgroundButton";
            this.qrCodeBackgroundButton.Size = new System.Drawing.Size(25, 23);
            this.qrCodeBackgroundButton.TabIndex = 8;
            this.qrCodeBackgroundButton.Text = "...";
            this.qrCodeBackgroundButton.UseVisualStyleBackColor = true;
            this.qrCodeBackgroundButton.Click += new System.EventHandler(this.QrCodeBackgroundButton_Click);
            // 
            // qrCodeBackgroundTextBox
            // 
            this.qrCodeBackgroundTextBox.Location = new System.Drawing.Point(10, 168);
            this.qrCodeBackgroundTextBox.Name = "qrCodeBackgroundTextBox";
            this.qrCodeBackgroundTextBox.ReadOnly = true;
            this.qrCodeBackgroundTextBox.Size = new System.Drawing.Size(190, 21);
            this.qrCodeBackgroundTextBox.TabIndex = 7;
            // 
            // qrCodeBackgroundLabel
            // 
            this.qrCodeBackgroundLabel.AutoSize = true;
            this.qrCodeBackgroundLabel.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.qrCodeBackgroundLabel.Location = new System.Drawing.Point(7, 151);
            this.qrCodeBackgroundLabel.Name = "qrCodeBackgroundLabel";
            this.qrCodeBackgroundLabel.Size = new System.Drawing.Size(77, 14);
            this.qrCodeBackgroundLabel.TabIndex = 6;
            this.qrCodeBackgroundLabel.Text = "二维码背景";
            // 
            // businessCardButton
            // 
            this.businessCardButton.Location = new System.Drawing.Point(203, 111);
            this.businessCardButton.Name = "businessCardButton";
            this.businessCardButton.Size = new System.Drawing.Size(25, 23);
            this.businessCardButton.TabIndex = 5;
            this.businessCardButton.Text = "...";
            this.businessCardButton.UseVisualStyleBackColor = true;
            this.businessCardButton.Click += new System.EventHandler(this.BusinessCardButton_Click);
            // 
            // businessCardTextBox
            // 
            this.businessCardTextBox.Location = new System.Drawing.Point(10, 112);
            this.businessCardTextBox.Name = "businessCardTextBox";
            this.businessCardTextBox.ReadOnly = true;
            this.businessCardTextBox.Size = new System.Drawing.Size(190, 21);
            this.businessCardTextBox.TabIndex = 4;
            // 
            // businessCardLabel
            // 
            this.businessCardLabel.AutoSize = true;
            this.businessCardLabel.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.businessCardLabel.Location = new System.Drawing.Point(7, 95);
            this.businessCardLabel.Name = "businessCardLabel";
            this.businessCardLabel.Size = new System.Drawing.Size(77, 14);
            this.businessCardLabel.TabIndex = 3;
            this.businessCardLabel.Text = "本机的名片";
            // 
            // mainBackgroundButton
            // 
            this.mainBackgroundButton.Location = new System.Drawing.Point(203, 50);
            this.mainBackgroundButton.Name = "mainBackgroundButton";
            this.mainBackgroundButton.Size = new System.Drawing.Size(25, 23);
            this.mainBackgroundButton.TabIndex = 2;
            this.mainBackgroundButton.Text = "...";
            this.mainBackgroundButton.UseVisualStyleBackColor = true;
            this.mainBackgroundButton.Click += new System.EventHandler(this.MainBackgroundButton_Click);
            // 
            // mainBackgroundTextBox
            // 
            this.mainBackgroundTextBox.Location = new System.Drawing.Point(10, 51);
            this.mainBackgroundTextBox.Name = "mainBackgroundTextBox";
            this.mainBackgroundTextBox.ReadOnly = true;
            this.mainBackgroundTextBox.Size = new System.Drawing.Size(190, 21);
            this.mainBackgroundTextBox.TabIndex = 1;
            // 
            // mainBackgroundLabel
            // 
            this.mainBackgroundLabel.AutoSize = true;
            this.mainBackgroundLabel.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mainBackgroundLabel.Location = new System.Drawing.Point(7, 34);
            this.mainBackgroundLabel.Name = "mainBackgroundLabel";
            this.mainBackgroundLabel.Size = new System.Drawing.Size(49, 14);
            this.mainBackgroundLabel.TabIndex = 0;
            this.mainBackgroundLabel.Text = "主体背景";
            // 
            // advancedRestoreButton
            // 
            this.advancedRestoreButton.BackColor = System.Drawing.Color.Transparent;
            this.advancedRestoreButton.Location = new System.Drawing.Point(184, 235);
            this.advancedRestoreButton.Name = "advancedRestoreButton";
            this.advancedRestoreButton.Size = new System.Drawing.Size(54, 23);
            this.advancedRestoreButton.TabIndex = 4;
            this.advancedRestoreButton.Text = "还原";
            this.advancedRestoreButton.UseVisualStyleBackColor = false;
            this.advancedRestoreButton.Click += new System.EventHandler(this.AdvancedRestoreButton_Click);
            // 
            // advancedSaveButton
            // 
            this.advancedSaveButton.BackColor = System.Drawing.Color.Transparent;
            this.advancedSaveButton.Location = new System.Drawing.Point(100, 235);
            this.advancedSaveButton.Name = "advancedSaveButton";
            this.advancedSaveButton.Size = new System.Drawing.Size(54, 23);
            this.advancedSaveButton.TabIndex = 3;
            this.advancedSaveButton.Text = "保存";
            this.advancedSaveButton.UseVisualStyleBackColor = false;
            this.advancedSaveButton.Click += new System.EventHandler(this.AdvancedSaveButton_Click);
            // 
            // navigationPanel
            // 
            this.navigationPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(208)))), ((int)(((byte)(255)))));
            this.navigationPanel.Controls.Add(this.settingsTreeView);
            this.navigationPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.navigationPanel.Location = new System.Drawing.Point(0, 0);
            this.navigationPanel.Name = "navigationPanel";
            this.navigationPanel.Size = new System.Drawing.Size(147, 303);
            this.navigationPanel.TabIndex = 0;
            // 
            // settingsTreeView
            // 
            this.settingsTreeView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(218)))), ((int)(((byte)(255)))));
            this.settingsTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.settingsTreeView.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.settingsTreeView.Location = new System.Drawing.Point(0, 0);
            this.settingsTreeView.Name = "settingsTreeView";
            this.settingsTreeView.Size = new System.Drawing.Size(147, 303);
            this.settingsTreeView.TabIndex = 0;
            this.settingsTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.SettingsTreeView_NodeMouseClick);
            // 
            // SystemSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(407, 303);
            this.Controls.Add(this.mainPanel);
            this.Icon = ((System.Drawing.Icon)(r.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemSetting";
            this.Text = "系统设置";
            this.Load += new System.EventHandler(this.SystemSetting_Load);
            this.mainPanel.ResumeLayout(false);
            this.basicPanel.ResumeLayout(false);
            this.interfaceGroupBox.ResumeLayout(false);
            this.interfaceGroupBox.PerformLayout();
            this.generalGroupBox.ResumeLayout(false);
            this.generalGroupBox.PerformLayout();
            this.advancedPanel.ResumeLayout(false);
            this.backgroundGroupBox.ResumeLayout(false);
            this.backgroundGroupBox.PerformLayout();
            this.navigationPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Fixed once, when the type is first used, from the working directory at that moment.
        /// Later changes to the directory do not move it.
        /// </summary>
        static SystemSetting() {
            certificatePath = Environment.CurrentDirectory.ToString() + "\\Data\\certificate.png";
        }
    }
}
