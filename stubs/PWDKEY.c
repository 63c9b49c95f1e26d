/* 替身（stand-in）：PWDKEY.dll 的校验与加密，供 Communication.Connection 调用。
 * 结果只取决于输入；Encrypt 写出的是密文的十六进制，不含明文。 */
#include <stdio.h>
#include <string.h>

/* 64 位 FNV-1a 散列 */
static unsigned long long fnv1a(const char *text)
{
    unsigned long long hash = 1469598103934665603ULL;
    for (; *text; text++) {
        hash ^= (unsigned char)*text;
        hash *= 1099511628211ULL;
    }
    return hash;
}

/* crc 得到 source 的 16 位十六进制校验值（调用方给 18 个字符），
 * dest 得到由校验值导出的 12 个字符的密钥（调用方给 13 个字符）。 */
int ChkSum(const char *source, char *crc, char *dest)
{
    static const char digits[] = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    unsigned long long key;
    int i;
    sprintf(crc, "%016llX", fnv1a(source));
    key = fnv1a(crc);
    for (i = 0; i < 12; i++) {
        dest[i] = digits[key % 36];
        key = key / 36 ^ (key * 6364136223846793005ULL);
    }
    dest[12] = '\0';
    return 0;
}

/* 把 crc 中的文本与一条伪随机密钥流异或后，以十六进制写入 dest（调用方给文本长度 + 5000 个字符）。 */
int Encrypt(const char *crc, char *dest)
{
    unsigned long long state = 0x5DEECE66DULL;
    size_t i, len = strlen(crc);
    for (i = 0; i < len; i++) {
        state = state * 6364136223846793005ULL + 1442695040888963407ULL;
        sprintf(dest + 2 * i, "%02X", (unsigned char)crc[i] ^ (unsigned char)(state >> 56));
    }
    dest[2 * len] = '\0';
    return (int)(2 * len);
}
