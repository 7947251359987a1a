/* Stand-in for a serial port's modem lines: an LD_PRELOAD library for Mono's SerialPort.
 * Mono's SerialPort.Open reads and sets the modem lines (TIOCMGET/TIOCMSET, also TIOCMBIS/
 * TIOCMBIC), which a pty refuses with ENOTTY; on a tty that refuses them this answers them
 * from one word per process. Every other ioctl goes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int modem = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    void *arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && isatty(fd)) {
        int *bits = arg;
        switch (request) {
        case TIOCMGET: *bits = modem; return 0;
        case TIOCMSET: modem = *bits; return 0;
        case TIOCMBIS: modem |= *bits; return 0;
        case TIOCMBIC: modem &= ~*bits; return 0;
        }
        errno = ENOTTY;
    }
    return result;
}
