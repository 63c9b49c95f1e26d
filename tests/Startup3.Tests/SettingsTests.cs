using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Communication;
using Xunit;

namespace Startup3.Tests
{
    public class SettingsTests
    {
        public SettingsTests()
        {
            WorkDir.Enter();
        }

        [Fact]
        public void BasicSaveWritesFlagsToConfigurationAndKeepsPort()
        {
            string file = Path.Combine(WorkDir.Path, "Configuration.xml");
            string original = File.ReadAllText(file);
            int port = ((UserSetting)new XmlSerializer(typeof(UserSetting)).Deserialize(new StringReader(original))).ListenerPort;
            try
            {
                using (windows.SystemSetting setting = new windows.SystemSetting())
                {
                    setting.Show();
                    Application.DoEvents();
                    TreeView tree = WorkDir.Field<TreeView>(setting, "settingsTreeView");
                    Assert.True(WorkDir.Field<CheckBox>(setting, "alwaysTopCheckBox").Checked);
                    Assert.False(WorkDir.Field<CheckBox>(setting, "startHideCheckBox").Checked);
                    Click(setting, tree.Nodes[0].Nodes[0]);
                    WorkDir.Field<CheckBox>(setting, "alwaysTopCheckBox").Checked = false;
                    Timer closer = WorkDir.CloseDialogs();
                    WorkDir.Field<Button>(setting, "basicSaveButton").PerformClick();
                    closer.Stop();
                }
                UserSetting saved;
                using (FileStream fs = File.OpenRead(file))
                {
                    saved = (UserSetting)new XmlSerializer(typeof(UserSetting)).Deserialize(fs);
                }
                Assert.Equal(0, saved.AlwaysTop);
                Assert.Equal(0, saved.StartHide);
                Assert.Equal(1, saved.ExitWhenClose);
                Assert.Equal(port, saved.ListenerPort);
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }

        [Fact]
        public void AdvancedPageSavesImagesAndKeepsFlags()
        {
            string file = Path.Combine(WorkDir.Path, "Configuration.xml");
            string original = File.ReadAllText(file);
            try
            {
                using (windows.SystemSetting setting = new windows.SystemSetting())
                {
                    setting.Show();
                    Application.DoEvents();
                    TreeNode advanced = WorkDir.Field<TreeView>(setting, "settingsTreeView").Nodes[0].Nodes[1];
                    Assert.Equal("高级设置", advanced.Text);
                    Click(setting, advanced);
                    Assert.True(WorkDir.Field<Panel>(setting, "advancedPanel").Visible);
                    Assert.False(WorkDir.Field<Panel>(setting, "basicPanel").Visible);
                    WorkDir.Field<TextBox>(setting, "mainBackgroundTextBox").Text = "/tmp/bg1.png";
                    Timer closer = WorkDir.CloseDialogs();
                    WorkDir.Field<Button>(setting, "advancedSaveButton").PerformClick();
                    closer.Stop();
                }
                Assert.Contains("<ExitWithSoftware>1</ExitWithSoftware>", File.ReadAllText(file));
                using (windows.SystemSetting setting = new windows.SystemSetting())
                {
                    setting.Show();
                    Application.DoEvents();
                    Assert.Equal("/tmp/bg1.png", WorkDir.Field<TextBox>(setting, "mainBackgroundTextBox").Text);
                }
                //没有配置文件时也能打开
                File.Delete(file);
                using (windows.SystemSetting setting = new windows.SystemSetting())
                {
                    setting.Show();
                    Application.DoEvents();
                    Assert.False(WorkDir.Field<CheckBox>(setting, "alwaysTopCheckBox").Checked);
                }
            }
            finally
            {
                File.WriteAllText(file, original);
            }
        }

        private static void Click(windows.SystemSetting setting, TreeNode node)
        {
            typeof(windows.SystemSetting).GetMethod("SettingsTreeView_NodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(setting, new object[] { null, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
        }
    }
}
