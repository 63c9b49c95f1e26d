// 替身（stand-in）：代码中被隐藏的字符串表 Resources2.StringTable。
// 真实的字符串不可得，这里不解码任何内容：每次调用都返回编号本身，补零到 12 位
// （6400 得到 "000000006400"），使按位取字、当作日期格式再转成数字的调用方都能运行。
namespace Resources2
{
    public static class StringTable
    {
        public static string haXKbMWYet(int id)
        {
            return id.ToString("D12");
        }

        public static string GetString(int id)
        {
            return haXKbMWYet(id);
        }
    }
}
