/* 替身（stand-in）：wininet.dll 的浏览器 URL 缓存，供 windows.Tools.clearCookies（托盘的“清除缓存”）调用。
 * 缓存条目就是环境变量 WININET_CACHE 所指文件夹中的文件；没有缓存组。
 * 条目信息按 wininet 的 INTERNET_CACHE_ENTRY_INFOA 填写（指针按本机宽度对齐），
 * lpszSourceUrlName 指向条目路径，路径存放在结构之后。FindCloseUrlCache 释放查找句柄。
 * 结果通过 errno 报告（Mono 把它交给 Marshal.GetLastWin32Error）：
 * 122 缓冲区太小，259 没有更多条目，成功为 0。 */
#include <dirent.h>
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259

struct entry_info {
    unsigned int dwStructSize;
    char *lpszSourceUrlName;
    char *lpszLocalFileName;
    unsigned int CacheEntryType, dwUseCount, dwHitRate, dwSizeLow, dwSizeHigh;
    unsigned int LastModifiedTime[2], ExpireTime[2], LastAccessTime[2], LastSyncTime[2];
    char *lpHeaderInfo;
    unsigned int dwHeaderInfoSize;
    char *lpszFileExtension;
    unsigned int dwReserved;
};
#define ENTRY_SIZE ((int)sizeof(struct entry_info))

struct cache_find {
    char **paths;
    int count;
    int next;
};

void *FindFirstUrlCacheGroup(int flags, int filter, void *condition, int condition_size, long long *group_id, void *reserved)
{
    errno = ERROR_NO_MORE_ITEMS;
    return NULL;
}

/* 把第 find->next 个条目写进 info，成功后前进一个 */
static int fill_entry(struct cache_find *find, void *info, int *size)
{
    const char *path;
    char *text;
    int needed;
    if (find->next >= find->count) {
        errno = ERROR_NO_MORE_ITEMS;
        return 0;
    }
    path = find->paths[find->next];
    needed = ENTRY_SIZE + (int)strlen(path) + 1;
    if (info == NULL || *size < needed) {
        *size = needed;
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    memset(info, 0, ENTRY_SIZE);
    ((struct entry_info *)info)->dwStructSize = ENTRY_SIZE;
    text = (char *)info + ENTRY_SIZE;
    strcpy(text, path);
    ((struct entry_info *)info)->lpszSourceUrlName = text;
    *size = needed;
    find->next++;
    errno = 0;
    return 1;
}

int FindCloseUrlCache(void *handle)
{
    struct cache_find *find = handle;
    if (find == NULL) {
        errno = 6; /* ERROR_INVALID_HANDLE */
        return 0;
    }
    while (find->count > 0)
        free(find->paths[--find->count]);
    free(find->paths);
    free(find);
    errno = 0;
    return 1;
}

void *FindFirstUrlCacheEntryA(const char *pattern, void *info, int *size)
{
    struct cache_find *find = calloc(1, sizeof(struct cache_find));
    const char *folder = getenv("WININET_CACHE");
    DIR *dir = folder ? opendir(folder) : NULL;
    struct dirent *item;
    struct stat st;
    char path[4096];
    while (dir && (item = readdir(dir)) != NULL) {
        snprintf(path, sizeof(path), "%s/%s", folder, item->d_name);
        if (stat(path, &st) == 0 && S_ISREG(st.st_mode)) {
            find->paths = realloc(find->paths, (find->count + 1) * sizeof(char *));
            find->paths[find->count++] = strdup(path);
        }
    }
    if (dir)
        closedir(dir);
    if (fill_entry(find, info, size))
        return find;
    {
        int error = errno;
        FindCloseUrlCache(find);
        errno = error;
    }
    return NULL;
}

int FindNextUrlCacheEntryA(void *handle, void *info, int *size)
{
    return fill_entry((struct cache_find *)handle, info, size);
}

int DeleteUrlCacheEntryA(const char *url)
{
    if (url == NULL || unlink(url) != 0) {
        errno = ENOENT;
        return 0;
    }
    errno = 0;
    return 1;
}
