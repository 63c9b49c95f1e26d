using System;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace Communication
{
    /// <summary>
    /// 日志记录
    /// </summary>
    public static class LogRecord
    {

        /// <summary>
        /// 清空日誌
        /// </summary>
        public static bool ClearLog()
        {
            try
            {
                // The file is deleted only when the log directory already exists. CreateDirectory
                // does nothing on an existing directory.
                if (Directory.Exists(Environment.CurrentDirectory + GetInfo._LogDirectory))
                {
                    Directory.CreateDirectory(Environment.CurrentDirectory + GetInfo._LogDirectory);
                    if (File.Exists(Environment.CurrentDirectory + GetInfo._LogFile))
                    {
                        System.IO.File.Delete(Environment.CurrentDirectory + GetInfo._LogFile); //刪除文件
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // WriteLog catches every exception itself, so ClearLog never throws.
                WriteLog(e.Message + GetInfo._Enter + e.StackTrace);  //保存日誌
                return false;
            }
        }

        /// <summary>
        /// 寫入日誌
        /// </summary>
        public static bool WriteLog(String log)
        {
            try
            {
                if (!Directory.Exists(Environment.CurrentDirectory + GetInfo._LogDirectory))
                {
                    Directory.CreateDirectory(Environment.CurrentDirectory + GetInfo._LogDirectory);
                    // The file is pre-created only together with a missing directory. AppendText
                    // creates it in the other cases.
                    if (!File.Exists(Environment.CurrentDirectory + GetInfo._LogFile))
                    {
                        System.IO.File.Create(Environment.CurrentDirectory + GetInfo._LogFile).Close();
                    }
                }
                using (StreamWriter sw = File.AppendText(Environment.CurrentDirectory + GetInfo._LogFile))
                {
                    // Each entry is three lines: local timestamp, message, blank separator.
                    sw.WriteLine(System.DateTime.Now.ToString());
                    sw.WriteLine(log);
                    sw.WriteLine();
                    sw.Flush();
                    sw.Close();
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 壓縮
        /// </summary>
        /// <param name="source">要壓過的字符串</param>
        /// <returns> 壓過的字符串 </returns>
        // ReSharper disable once InconsistentNaming
        public static String Compress(String source)
        {
            // 4096 characters become 8192 bytes in UTF-16 before deflation.
            if (source == null || source.Length > 4096)
                throw new System.ArgumentException(GetInfo._CompressError);
            var encoding = Encoding.Unicode;
            byte[] int_array = encoding.GetBytes(source);
            MemoryStream ms = new MemoryStream();
            // leaveOpen keeps ms open after dfs.Close writes the final block, so ToArray gets the
            // complete output.
            DeflateStream dfs = new DeflateStream(ms, CompressionMode.Compress, true);
            dfs.Write(int_array, 0, int_array.Length);
            dfs.Close();
            int_array = ms.ToArray();
            ms.Close();
            var result = Convert.ToBase64String(int_array);
            return result;
        }

        /// <summary>
        /// 解壓縮
        /// </summary>
        /// <param name="source">要解壓縮的字符串</param>
        /// <returns> 解壓縮的字符串 </returns>
        // ReSharper disable once InconsistentNaming
        public static String DeCompress(String source)
        {
            byte[] int_array = Convert.FromBase64String(source);
            MemoryStream ms = new MemoryStream();
            //出現block length出錯，才知道原來要把byte array放進去，position必須為0才可以
            ms.Write(int_array, 0, int_array.Length);
            //need set position, 不然ReadByte() always -1
            ms.Position = 0;
            DeflateStream dfs = new DeflateStream(ms, CompressionMode.Decompress);
            dfs.Flush();
            // Reads to the end of the stream, so the whole text comes back however long it is.
            MemoryStream int_array_new = new MemoryStream();
            dfs.CopyTo(int_array_new);
            dfs.Close();
            return Encoding.Unicode.GetString(int_array_new.ToArray());
        }
    }
}
