using System;
using System.Net.NetworkInformation;
using System.Management;

namespace windows
{
    /// <summary>
    /// windowsData 前台信息实体
    /// </summary>
    [Serializable()]
    public class windowsData
    {
        /// <summary>
        /// Because the class is [Serializable], these field names form the binary-serialized
        /// layout, so renaming or retyping one stops earlier saved data from loading.
        /// </summary>
        private int _Top;
        private int _Left;
        private string _MAC;
        private string _Current_User;
        private string _OS_Version;
        private string _DotNET_Version;

        private string _iEVersion;

        /// <summary>
        /// Every string field starts as an empty string, so a new instance returns "" rather than
        /// null until a caller assigns null. Top and Left start at 0.
        /// </summary>
        public windowsData()
        {
            _MAC = "";
            _Current_User = "";
            _OS_Version = "";
            _DotNET_Version = "";
            _iEVersion = "";
        }

        /// <summary>
        /// 窗体距离顶部距离top
        /// </summary>
        public int Top
        {
            get
            {
                return _Top;
            }
            // Any int is stored, including negative values, with no bounds check.
            set
            {
                _Top = value;
            }
        }

        /// <summary>
        /// 窗体距离left距离
        /// </summary>
        public int Left
        {
            get
            {
                return _Left;
            }
            set
            {
                _Left = value;
            }
        }

        /// <summary>
        /// 机器标识
        /// </summary>
        public string MAC
        {
            get
            {
                return _MAC;
            }
            set
            {
                _MAC = value;
            }
        }

        public string Current_User
        {
            get
            {
                return _Current_User;
            }
            set
            {
                _Current_User = value;
            }
        }

        /// <summary>
        /// 系统版本
        /// </summary>
        public string OS_Version
        {
            get
            {
                return _OS_Version;
            }
            set
            {
                _OS_Version = value;
            }
        }

        /// <summary>
        /// .NET版本
        /// </summary>
        public string DotNET_Version
        {
            get
            {
                return _DotNET_Version;
            }
            set
            {
                _DotNET_Version = value;
            }
        }

        public string IEVersion
        {
            get
            {
                return _iEVersion;
            }
            set
            {
                _iEVersion = value;
            }
        }

    }
}
