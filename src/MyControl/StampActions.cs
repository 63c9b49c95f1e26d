using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Net.Mime;
using System.Windows.Forms;
using Microsoft.CSharp;

namespace MyControl
{
    /// <summary>
    /// Values are separate bits, so options combine with bitwise OR.
    /// </summary>
    public enum StampActions
    {
        EditedBy = 1,
        DateTime = 2,
        Custom = 4
    }
}
