using System.Xml.Serialization;

namespace MyControl
{
    /// <summary>
    /// Standard sender-plus-args signature for custom spin-button painting.
    /// </summary>
    public delegate void UpDownButtonPaintEventHandler(object sender, UpDownButtonPaintEventArgs e);
}

namespace MyControl
{
    /// <summary>
    /// 微调按钮绘制事件参数
    /// </summary>
    public class UpDownButtonPaintEventArgs : System.EventArgs
    {
    }
}
