namespace Communication
{
    /// <summary>
    /// 日志记录用到的路径和文本，路径是工作目录的后缀，与windows.Tools的LOGDIRECTORY、LOGFILE相同
    /// </summary>
    internal static class GetInfo
    {
        /// <summary>
        /// 日志目录
        /// </summary>
        public static readonly string _LogDirectory = "\\LogRecord";
        /// <summary>
        /// 日志文件
        /// </summary>
        public static readonly string _LogFile = "\\LogRecord\\logfile.txt";
        /// <summary>
        /// 消息与堆栈之间的换行
        /// </summary>
        public static readonly string _Enter = "\r\n";
        /// <summary>
        /// 压缩参数错误
        /// </summary>
        public static readonly string _CompressError = "要压缩的字符串不能为空，且不能超过4096个字符";
    }
}
