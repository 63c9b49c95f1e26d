/* 替身（stand-in）：user32.dll 中程序调用的两个函数。
 * RegisterWindowMessage（windows.exitW）给每个不同的名称一个从 0xC000 起的编号，同名得同号；
 * GetForegroundWindow（Communication.Connection）在这里没有窗口系统可问，返回 0。 */
#include <stdlib.h>
#include <string.h>

static char **names;
static int count;

int RegisterWindowMessage(const char *name)
{
    int i;
    for (i = 0; i < count; i++)
        if (strcmp(names[i], name) == 0)
            return 0xC000 + i;
    names = realloc(names, (count + 1) * sizeof(char *));
    names[count] = strdup(name);
    return 0xC000 + count++;
}

void *GetForegroundWindow(void)
{
    return 0;
}
