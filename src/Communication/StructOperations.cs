using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Communication
{
    public static class StructOperations
    {
        /// <summary>
        /// 為通訊做格式化的動作
        /// </summary>
        public static byte[] creatStruct(int msglen1, int msglen2, int function_id, char command_mode, int compress, int handle, byte[] scToByte)
        {
            PacketHeader sc = new PacketHeader();
            // Two slots are allocated, but only slot 0 is set below, so slot 1 stays '\0'.
            sc.command_mode = new char[2];
            sc.version = Encoding.ASCII.GetChars(new Byte[1] { 1 });
            sc.msglen1 = msglen1;
            sc.msglen2 = msglen2;
            sc.function_id = function_id;
            sc.command_mode[0] = command_mode;
            sc.compress = compress;
            // The handle is written as decimal text padded with spaces to 32 characters, so 57
            // becomes "57" followed by 30 spaces.
            sc.reserved = handle.ToString().PadRight(32, ' ').ToCharArray();
            sc.end = Encoding.ASCII.GetChars(new Byte[1] { 36 });
            // Only the caller's array is zeroed here. The header bytes come back in a new array,
            // so callers must use the return value.
            Array.Clear(scToByte, 0, scToByte.Length);
            scToByte = ScToByte(sc);
            return scToByte;
        }

        public static byte[] ScToByte(PacketHeader sC)
        {
            // The byte count follows PacketHeader's marshalled layout, not its managed size.
            int rawSize = Marshal.SizeOf(sC);
            byte[] rawDatas = new byte[rawSize];
            IntPtr pin = Marshal.AllocHGlobal(rawSize);
            try
            {
                Marshal.StructureToPtr(sC, pin, false);
                Marshal.Copy(pin, rawDatas, 0, rawSize);
                Marshal.FreeHGlobal(pin);
            }
            catch
            {
            }
            return rawDatas;
        }

        public static object ByteToStruct(byte[] recByte)
        {
            PacketHeader scStruct = new PacketHeader();
            int size = Marshal.SizeOf(scStruct);
            IntPtr intPtr = Marshal.AllocHGlobal(size);
            try
            {
                // Reads exactly the header size from the start of recByte. On any exception the
                // default PacketHeader is returned.
                Marshal.Copy(recByte, 0, intPtr, size);
                scStruct = (PacketHeader)Marshal.PtrToStructure(intPtr, scStruct.GetType());
            }
            catch
            {
            }
            finally
            {
                Marshal.FreeHGlobal(intPtr);
            }
            return scStruct;
        }
    }
}
