using System.Management;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace RalreRio
{
    /// <summary>
    /// None is the zero value, so an unassigned field of this type means no arrow.
    /// </summary>
    public enum ThumbArrowDirection
    {
        None,
        Left,
        Right,
        Up,
        Down,
        LeftRight,
        UpDown
    }

    public enum ControlState
    {
        Normal,
        Hover,
        Pressed,
        Focused,
    }

    public enum CollapsePanel
    {
        None,
        Panel1,
        Panel2
    }

    public enum RoundStyle
    {
        None,
        All,
        Left,
        Right,
        Top,
        Bottom,
        BottomLeft,
        BottomRight
    }
}
