/* 替身（stand-in）：myzip.dll 的压缩与解压，供 Communication.Connection 收发报文调用。
 * 用 Debian 的 zlib 实现。 */
#include <zlib.h>

/* 压缩 source_buf 的 source_len 个字节到 dest_buf，返回压缩后的长度，失败返回 -1。
 * 调用方给的 dest_buf 比源数据多 100 字节。 */
int zipfun(const char *source_buf, int source_len, unsigned char *dest_buf)
{
    uLongf dest_len = compressBound((uLong)source_len);
    if (source_len < 0 || compress(dest_buf, &dest_len, (const Bytef *)source_buf, (uLong)source_len) != Z_OK)
        return -1;
    return (int)dest_len;
}

/* 解压 sourc_buf 的 source_len 个字节到 dest_buf，最多写 max_len 个字节，
 * 返回解压后的长度，失败返回 -1。 */
int unzipfun(const unsigned char *sourc_buf, int source_len, unsigned char *dest_buf, int max_len)
{
    uLongf dest_len = (uLongf)max_len;
    if (source_len < 0 || max_len < 0 || uncompress(dest_buf, &dest_len, sourc_buf, (uLong)source_len) != Z_OK)
        return -1;
    return (int)dest_len;
}
