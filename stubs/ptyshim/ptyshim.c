/* Stand-in for a real serial line's modem-control lines: an LD_PRELOAD shim that lets Mono's
 * SerialPort open a pseudo-terminal. A pty has no modem lines, so the TIOCM* ioctls that Mono
 * issues fail; this shim answers them with success (no lines set) and passes every other call on.
 * Build: gcc -shared -fPIC -o libptyshim.so ptyshim.c -ldl
 * Use:   LD_PRELOAD=/path/libptyshim.so mono Program.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc < 0 && (errno == EINVAL || errno == ENOTTY || errno == EIO)) {
        switch (request) {
        case TIOCMGET:
            if (arg)
                *(int *)arg = 0;
            /* fall through */
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
        case TIOCGSERIAL:
        case TIOCSSERIAL:
            errno = 0;
            return 0;
        }
    }
    return rc;
}
