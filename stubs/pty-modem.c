/* Stand-in for the serial cable: a pseudo-terminal has no modem-control lines, so the kernel
 * refuses TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC on it and Mono's SerialPort cannot open it.
 * Loaded with LD_PRELOAD, this lets those four ioctls succeed where the kernel refuses them, with
 * no line raised for TIOCMGET. Every other ioctl goes to the C library as it is. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*prawdziwy)(int, unsigned long, ...);
    va_list argumenty;
    void *argument;
    int wynik;

    va_start(argumenty, request);
    argument = va_arg(argumenty, void *);
    va_end(argumenty);
    if (!prawdziwy)
        prawdziwy = (int (*)(int, unsigned long, ...)) dlsym(RTLD_NEXT, "ioctl");
    wynik = prawdziwy(fd, request, argument);
    if (wynik == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *) argument = 0;
        return 0;
    }
    return wynik;
}
