using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using MyControl;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Communication
{
    /// <summary>
    /// Field order and SizeConst values fix the marshaled layout; reordering fields or changing
    /// sizes shifts every later offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8), Serializable]
    public struct PacketHeader
    {
        /// <summary>
        /// Each array stays null until assigned and must match its SizeConst length before
        /// marshaling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] version;

        public int msglen1;

        public int msglen2;

        public int function_id;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public char[] command_mode;

        public int compress;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] reserved;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public char[] end;
    }
}
