/* 替身（stand-in）：mycomm.dll 的链路测试 LinkCheck，供 Communication.Connection 调用。
 * 打开到 ip:port 的 TCP 连接，最多等待 delay 秒，返回所用的毫秒数；
 * 在这段时间内连不上则返回 999999。 */
#include <arpa/inet.h>
#include <errno.h>
#include <fcntl.h>
#include <netinet/in.h>
#include <sys/select.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

static long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000L + ts.tv_nsec / 1000000L;
}

int LinkCheck(const char *ip, int port, int delay, const char *company)
{
    struct sockaddr_in addr = {0};
    int fd, err = 0, ok;
    socklen_t len = sizeof(err);
    fd_set set;
    struct timeval tv = {delay, 0};
    long start = now_ms();
    (void)company;

    addr.sin_family = AF_INET;
    addr.sin_port = htons((unsigned short)port);
    if (inet_pton(AF_INET, ip, &addr.sin_addr) != 1)
        return 999999;
    fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0)
        return 999999;
    fcntl(fd, F_SETFL, fcntl(fd, F_GETFL) | O_NONBLOCK);
    ok = connect(fd, (struct sockaddr *)&addr, sizeof(addr)) == 0;
    if (!ok && errno == EINPROGRESS) {
        FD_ZERO(&set);
        FD_SET(fd, &set);
        ok = select(fd + 1, NULL, &set, NULL, &tv) == 1
             && getsockopt(fd, SOL_SOCKET, SO_ERROR, &err, &len) == 0 && err == 0;
    }
    close(fd);
    return ok ? (int)(now_ms() - start) : 999999;
}
