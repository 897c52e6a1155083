/* STAND-IN for the modem lines of a real serial port. Mono sets DTR and RTS with ioctls that a
 * pseudo terminal refuses ("Inappropriate ioctl for device"); preloaded with LD_PRELOAD, this
 * library lets TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed on a pty, keeping the line
 * states per process, so the program can open the instrument stand-in's end as a serial port. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines = TIOCM_DSR | TIOCM_CTS | TIOCM_CD;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *) = 0;
    va_list ap;
    void *arg;
    int res;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    res = real_ioctl(fd, request, arg);
    if (res < 0 && (errno == ENOTTY || errno == EINVAL) && arg) {
        switch (request) {
        case TIOCMGET: *(int *)arg = lines; return 0;
        case TIOCMSET: lines = *(int *)arg; return 0;
        case TIOCMBIS: lines |= *(int *)arg; return 0;
        case TIOCMBIC: lines &= ~*(int *)arg; return 0;
        }
    }
    return res;
}
