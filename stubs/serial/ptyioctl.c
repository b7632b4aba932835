/*
 * Stand-in for a serial port's modem-control lines, for the pty that stands in for COM7 here.
 * Mono's SerialPort.Open sets DTR and RTS with ioctl, which a pty refuses with ENOTTY. Loaded
 * with LD_PRELOAD, this answers 0 for TIOCMBIS, TIOCMBIC, TIOCMGET and TIOCMSET when the real
 * ioctl fails that way, and passes every other call through.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list args;
	va_start(args, request);
	void *argument = va_arg(args, void *);
	va_end(args);
	if (real_ioctl == NULL)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	int result = real_ioctl(fd, request, argument);
	if (result == -1 && errno == ENOTTY && (request == TIOCMBIS || request == TIOCMBIC
		|| request == TIOCMGET || request == TIOCMSET))
		return 0;
	return result;
}
