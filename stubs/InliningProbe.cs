// 替身（stand-in）：混淆器留下的内联探针 Startup.InliningProbe。
// 没有人读取它的结果，这里立即返回，什么也不做。
namespace Startup
{
    public static class InliningProbe
    {
        public static void Probe()
        {
        }
    }
}
