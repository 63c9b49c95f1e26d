using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Communication
{
    /// <summary>
    /// INI配置文件读写，Windows INI格式：[节]与 键=值 行，节名和键名不分大小写。
    /// 文件、节或键不存在时，读取返回默认值。
    /// </summary>
    public class Iniconfig
    {
        //多个线程读写同一个文件
        private static readonly object fileLock = new object();
        private string path;

        public Iniconfig(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// 读取字符串
        /// </summary>
        public string ReadString(string Section, string Key, string Default)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines();
                int index = FindKey(lines, Section, Key);
                if (index < 0)
                {
                    return Default;
                }
                return lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            }
        }

        /// <summary>
        /// 写入字符串，节或键不存在时新建
        /// </summary>
        public void WriteString(string Section, string Key, string Value)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines();
                int index = FindKey(lines, Section, Key);
                int start = FindSection(lines, Section);
                if (index >= 0)
                {
                    lines[index] = Key + "=" + Value;
                }
                else if (start >= 0)
                {
                    lines.Insert(SectionEnd(lines, start), Key + "=" + Value);
                }
                else
                {
                    lines.Add("[" + Section + "]");
                    lines.Add(Key + "=" + Value);
                }
                File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
            }
        }

        /// <summary>
        /// 读取整数
        /// </summary>
        public int ReadInteger(string Section, string Key, int Default)
        {
            string value = ReadString(Section, Key, "");
            if (value == "")
            {
                return Default;
            }
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// 写入整数
        /// </summary>
        public void WriteInteger(string Section, string Key, int Value)
        {
            WriteString(Section, Key, Value.ToString());
        }

        /// <summary>
        /// 删除键
        /// </summary>
        public void DeleteKey(string Section, string Key)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines();
                int index = FindKey(lines, Section, Key);
                if (index >= 0)
                {
                    lines.RemoveAt(index);
                    File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
                }
            }
        }

        /// <summary>
        /// 删除整个节
        /// </summary>
        public void EraseSection(string Section)
        {
            lock (fileLock)
            {
                List<string> lines = ReadLines();
                int start = FindSection(lines, Section);
                if (start >= 0)
                {
                    lines.RemoveRange(start, SectionEnd(lines, start) - start);
                    File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
                }
            }
        }

        private List<string> ReadLines()
        {
            if (!File.Exists(path))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(path, Encoding.Default));
        }

        private int FindSection(List<string> lines, string Section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]")
                    && string.Equals(line.Substring(1, line.Length - 2).Trim(), Section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        //节的结束位置：下一个节的开头或文件末尾
        private int SectionEnd(List<string> lines, int start)
        {
            int i = start + 1;
            while (i < lines.Count && !lines[i].Trim().StartsWith("["))
            {
                i++;
            }
            return i;
        }

        private int FindKey(List<string> lines, string Section, string Key)
        {
            int start = FindSection(lines, Section);
            if (start < 0)
            {
                return -1;
            }
            int end = SectionEnd(lines, start);
            for (int i = start + 1; i < end; i++)
            {
                int equal = lines[i].IndexOf('=');
                if (equal > 0 && string.Equals(lines[i].Substring(0, equal).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
