using System.Xml.Serialization;

namespace MyControl
{
    /// <summary>
    /// Standard sender-plus-args signature for custom spin-button painting.
    /// </summary>
    public delegate void UpDownButtonPaintEventHandler(object sender, UpDownButtonPaintEventArgs e);
}
