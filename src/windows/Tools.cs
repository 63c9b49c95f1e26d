using System;
using System.Net.Sockets;
using System.Management;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using Communication;
namespace windows
{
    /// <summary>
    /// Every path below is built once from Environment.CurrentDirectory when this type is first
    /// used, so a later change of working directory does not move them.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// 当前路径
        /// </summary>
        public static readonly string WORKDIRECTORY =  Environment.CurrentDirectory.ToString();
        /// <summary>
        /// 升级路径
        /// </summary>
        public static readonly string UPDATEDIRECTTORY = Environment.CurrentDirectory.ToString() + "\\update";
        /// <summary>
        /// 基金帐号路径
        /// </summary>
        public static readonly string FUNDACCOUNTDIRECTTORY = Environment.CurrentDirectory.ToString() + "\\plistener";
        /// <summary>
        /// 客户端持久化文件路径
        /// </summary>
        public static readonly string ClientXML = Environment.CurrentDirectory.ToString() + "\\client.xml";
        /// <summary>
        /// log路径
        /// </summary>
        public static readonly string LOGDIRECTORY = Environment.CurrentDirectory.ToString() + "\\LogRecord";
        /// <summary>
        /// log文件
        /// </summary>
        public static readonly string LOGFILE = Environment.CurrentDirectory.ToString() + "\\LogRecord\\logfile.txt";
        /// <summary>
        /// Init文件路径
        /// </summary>
        public static readonly Iniconfig ini=new Iniconfig(FUNDACCOUNTDIRECTTORY +"\\Init.ini");
        /// <summary>
        /// 检查正确时的Icon
        /// </summary>
        public static Icon _OKIcon = windows.Properties.Resources.OK;
        /// <summary>
        ///检查错误时的Icon
        /// </summary>
        public static Icon _FailedIcon = windows.Properties.Resources.Failed;
        /// <summary>
        /// 托盘程序操作工具个性化配置
        /// </summary>
        public static Communication.UserSetting USERSETTING;
        /// <summary>
        /// 获取用户个性化配置文件
        /// </summary>
        /// <param name="com">Connection实例</param>
        public static bool GetUSERSETTING(Connection com)
        {
            // A null connection or a null USERSETTING leaves the previous static value as it was
            // and still returns true; false comes only from an exception, which is logged.
            try
            {
                //这里判断是否为空，不为空这把配置重新写入用户级别常量
                if(com!=null&& com.USERSETTING!=null)
                {
                    USERSETTING = com.USERSETTING;
                }
                return true;
            }
            catch (Exception e)
            {
                LogRecord.WriteLog(e.Message+ "\r\n StackTrace:"+e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// These three calls walk and delete cache groups. clearCookies uses only
        /// FindFirstUrlCacheGroup, as an early exit test.
        /// </summary>
        [DllImport("wininet", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindFirstUrlCacheGroup(int dwFlags, int dwFilter,
IntPtr lpSearchCondition, int dwSearchCondition,
ref long lpGroupId, IntPtr lpReserved);
        [DllImport("wininet", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool FindNextUrlCacheGroup(IntPtr hFind,
ref long lpGroupId, IntPtr lpReserved);
        [DllImport("wininet", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool DeleteUrlCacheGroup(long GroupId,
int dwFlags, IntPtr lpReserved);
        //关闭缓存组或缓存条目的查找句柄
        [DllImport("wininet", SetLastError = true)]
        public static extern bool FindCloseUrlCache(IntPtr hEnumHandle);

        #region -- 删除浏览器历史纪律等 Dll声明 --
        //找到指定的url缓存条目
        [DllImport("wininet", EntryPoint = "FindFirstUrlCacheEntryA", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindFirstUrlCacheEntry(
 [MarshalAs(UnmanagedType.LPTStr)] string lpszUrlSearchPattern,
 IntPtr lpFirstCacheEntryInfo,
 ref int lpdwFirstCacheEntryInfoBufferSize);

        // 查找下一个匹配特定模式的url缓存条目
        [DllImport("wininet", EntryPoint = "FindNextUrlCacheEntryA", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool FindNextUrlCacheEntry(IntPtr hFind,
    IntPtr lpNextCacheEntryInfo,
    ref int lpdwNextCacheEntryInfoBufferSize);

        //清除指定的url的缓存条目
        [DllImport("wininet", EntryPoint = "DeleteUrlCacheEntryA", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool DeleteUrlCacheEntry(IntPtr lpszUrlName);

        #endregion

        #region
        /// <summary>
        /// 清除url缓存的记录结构体
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct INTERNET_CACHE_ENTRY_INFOA
        {
            /// <summary>
            /// Sequential layout puts each IntPtr at its natural alignment, so the struct matches
            /// wininet's for 4-byte and 8-byte pointers alike.
            /// </summary>
            public UInt32 dwStructSize;
            public IntPtr lpszSourceUrlName;
            public IntPtr lpszLocalFileName;
            public uint CacheEntryType;
            public UInt32 dwUseCount;
            public UInt32 dwHitRate;
            public UInt32 dwSizeLow;
            public UInt32 dwSizeHigh;
            public System.Runtime.InteropServices.FILETIME LastModifiedTime;
            public System.Runtime.InteropServices.FILETIME ExpireTime;
            public System.Runtime.InteropServices.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.FILETIME LastSyncTime;
            public IntPtr lpHeaderInfo;
            public uint dwHeaderInfoSize;
            public IntPtr lpszFileExtension;
            public uint dwReserved;
            /// <summary>
            /// The same union slot as dwReserved, so reading or writing either is the other.
            /// </summary>
            public uint dwExemptDelta
            {
                get { return dwReserved; }
                set { dwReserved = value; }
            }
        }
        #endregion


        #region
        public static string IP
        {
            get { return _IP; }
            set { _IP = value; }
        }
        private static string _IP;
       
        /// <summary>
        /// 这是清除IE历史记录和缓存 
        /// </summary>
        public static void clearCookies(object sender, EventArgs e)
        {
            // The (sender, EventArgs) signature lets this be attached directly as a menu or button
            // click handler.
            long GroupId = 0; int cacheEntryInfoBufferSize = 0; int cacheEntryInfoBufferSizeInitial = 0;
            IntPtr pointer = IntPtr.Zero; IntPtr Enumpointer = IntPtr.Zero;
            bool Next;
            Enumpointer = FindFirstUrlCacheGroup(0, 0, IntPtr.Zero, 0, ref GroupId, IntPtr.Zero);

            // 259 is ERROR_NO_MORE_ITEMS. Here it returns when the group search gives a handle
            // while reporting that code.
            if (Enumpointer != IntPtr.Zero && 259 == Marshal.GetLastWin32Error())
            {

                return;
            }

            FindCloseUrlCache(Enumpointer);
            // This first call passes no buffer, only to learn the needed size, which comes back
            // through cacheEntryInfoBufferSize.
            Enumpointer = FindFirstUrlCacheEntry(null, IntPtr.Zero, ref cacheEntryInfoBufferSize);

            if (Enumpointer == IntPtr.Zero && 259 == Marshal.GetLastWin32Error())
            {
                return;
            }
            // The size argument is in/out and each call overwrites it, so the last allocated size
            // is kept here and restored on every pass.
            cacheEntryInfoBufferSizeInitial = cacheEntryInfoBufferSize;
            pointer = Marshal.AllocHGlobal(cacheEntryInfoBufferSizeInitial);

            Enumpointer = FindFirstUrlCacheEntry(null, pointer, ref cacheEntryInfoBufferSize);
            do
            {

                INTERNET_CACHE_ENTRY_INFOA internetCacheEntry = (INTERNET_CACHE_ENTRY_INFOA)Marshal.PtrToStructure(pointer, typeof(INTERNET_CACHE_ENTRY_INFOA));
                cacheEntryInfoBufferSize = cacheEntryInfoBufferSizeInitial;
                // The loop ends on 259 from the enumeration calls, or on any other failure.
                Next = DeleteUrlCacheEntry(internetCacheEntry.lpszSourceUrlName);
                if (!Next)
                    Next = FindNextUrlCacheEntry(Enumpointer, pointer, ref cacheEntryInfoBufferSize);
                if (!Next && 259 == Marshal.GetLastWin32Error())
                    break;
                if (!Next)
                {
                    // When an entry needs more room than the current buffer, the buffer grows to
                    // the reported size and the fetch is retried. ReAllocHGlobal may move the
                    // block, so pointer is reassigned.
                    if (cacheEntryInfoBufferSize > cacheEntryInfoBufferSizeInitial)
                    {
                        cacheEntryInfoBufferSizeInitial = cacheEntryInfoBufferSize;
                        pointer = Marshal.ReAllocHGlobal(pointer, (IntPtr)cacheEntryInfoBufferSizeInitial);
                        Next = FindNextUrlCacheEntry(Enumpointer, pointer, ref cacheEntryInfoBufferSize);
                    }
                    else
                        break;
                }
            } while (true);
            // Reached only through the breaks: no more items, or an error other than a buffer that
            // must grow.
            FindCloseUrlCache(Enumpointer);
            Marshal.FreeHGlobal(pointer);
            MessageBox.Show("Settings.xml");
        }
        #endregion
    }
}
