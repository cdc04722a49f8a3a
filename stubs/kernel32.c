/*
 * Stand-in for the Windows serial API of kernel32.dll, for Linux machines.
 *
 * Taldeto.Native.Win32's desktop wrappers DllImport "kernel32.dll"; built as libkernel32.so and
 * laid beside Taldeto.dll, Mono finds this library instead. Only the entry points those wrappers
 * call are here, mapped onto a Linux tty: a handle is the file descriptor, the DCB goes to and
 * from termios, the COMMTIMEOUTS are kept per handle and honoured by ReadFile as Windows defines
 * them. SetCommBreak and ClearCommBreak stay Windows CE only and are not provided.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <poll.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>
#include <sys/ioctl.h>
#include <linux/serial.h>
#include <stdint.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WORD;
typedef uint8_t BYTE;

#define MAXDWORD 0xffffffffu
#define MAX_HANDLES 1024
#define QUEUE_SIZE 4096

/* The layouts of Win32.cs: Dcb, ComTimeouts, ComStatus and ComProperties. */
typedef struct {
    DWORD DCBlength, BaudRate, Flags;
    WORD wReserved, XonLim, XoffLim;
    BYTE ByteSize, Parity, StopBits, XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
    WORD wReserved1;
} DCB;

typedef struct {
    DWORD ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant;
    DWORD WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant;
} COMMTIMEOUTS;

typedef struct {
    DWORD Flags, cbInQue, cbOutQue;
} COMSTAT;

typedef struct {
    WORD wPacketLength, wPacketVersion;
    DWORD dwServiceMask, dwReserved1, dwMaxTxQueue, dwMaxRxQueue, dwMaxBaud, dwProvSubType,
          dwProvCapabilities, dwSettableParams, dwSettableBaud;
    WORD wSettableData, wSettableStopParity;
    DWORD dwCurrentTxQueue, dwCurrentRxQueue, dwProvSpec1, dwProvSpec2;
    char wcProvChar;
} COMMPROP;

/* DCB flag bits */
#define F_PARITY 0x2
#define F_OUTX_CTS_FLOW 0x4
#define F_OUTX 0x100
#define F_INX 0x200

static COMMTIMEOUTS timeouts[MAX_HANDLES];
static struct serial_icounter_struct counts[MAX_HANDLES];

static const struct { DWORD baud; speed_t speed; } bauds[] = {
    {110, B110}, {300, B300}, {600, B600}, {1200, B1200}, {2400, B2400}, {4800, B4800},
    {9600, B9600}, {19200, B19200}, {38400, B38400}, {57600, B57600}, {115200, B115200},
    {230400, B230400}, {460800, B460800}, {921600, B921600},
};
#define NBAUDS (sizeof bauds / sizeof bauds[0])

static int valid(int h)
{
    if (h >= 0 && h < MAX_HANDLES)
        return 1;
    errno = EBADF;
    return 0;
}

int CreateFile(const char *name, DWORD access, int share, int security, int disposition,
               int flags, int template)
{
    if (strncmp(name, "\\\\.\\", 4) == 0)
        name += 4;
    int fd = open(name, O_RDWR | O_NOCTTY);
    if (fd < 0)
        return -1;
    if (fd >= MAX_HANDLES) {
        close(fd);
        errno = EMFILE;
        return -1;
    }
    memset(&timeouts[fd], 0, sizeof timeouts[fd]);
    memset(&counts[fd], 0, sizeof counts[fd]);
    ioctl(fd, TIOCGICOUNT, &counts[fd]);
    return fd;
}

BOOL CloseHandle(int h)
{
    return valid(h) && close(h) == 0;
}

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

/*
 * COMMTIMEOUTS as Windows reads them: interval MAXDWORD with both totals 0 returns at once with
 * what is buffered; interval and multiplier MAXDWORD with a constant waits up to the constant for
 * a first byte, then returns what is there; otherwise the total is multiplier * length + constant
 * (none when both are 0) and the interval bounds the gap between bytes (none when 0).
 */
BOOL ReadFile(int h, BYTE *bytes, int length, int *bytesRead, int overlapped)
{
    if (!valid(h))
        return 0;
    COMMTIMEOUTS t = timeouts[h];
    int immediate = t.ReadIntervalTimeout == MAXDWORD && t.ReadTotalTimeoutMultiplier == 0
                    && t.ReadTotalTimeoutConstant == 0;
    int firstByte = t.ReadIntervalTimeout == MAXDWORD && t.ReadTotalTimeoutMultiplier == MAXDWORD;
    long long total = firstByte ? t.ReadTotalTimeoutConstant
                                : (long long)t.ReadTotalTimeoutMultiplier * length + t.ReadTotalTimeoutConstant;
    long long deadline = now_ms() + total;

    *bytesRead = 0;
    while (*bytesRead < length) {
        long long wait = -1;
        if (immediate || (firstByte && *bytesRead > 0))
            wait = 0;
        else {
            if (total > 0) {
                wait = deadline - now_ms();
                if (wait < 0)
                    wait = 0;
            }
            if (*bytesRead > 0 && t.ReadIntervalTimeout != 0 && (wait < 0 || t.ReadIntervalTimeout < wait))
                wait = t.ReadIntervalTimeout;
        }
        struct pollfd p = { h, POLLIN, 0 };
        int ms = wait > INT_MAX ? INT_MAX : (int)wait;
        int ready = poll(&p, 1, ms);
        if (ready < 0 && errno == EINTR)
            continue;
        if (ready < 0)
            return 0;
        if (ready == 0 && wait > ms)
            continue;
        if (ready == 0)
            break;
        ssize_t n = read(h, bytes + *bytesRead, length - *bytesRead);
        if (n < 0 && (errno == EINTR || errno == EAGAIN))
            continue;
        if (n <= 0)
            return n == 0;
        *bytesRead += n;
    }
    return 1;
}

BOOL WriteFile(int h, const BYTE *bytes, int length, int *bytesWritten, int overlapped)
{
    if (!valid(h))
        return 0;
    *bytesWritten = 0;
    while (*bytesWritten < length) {
        ssize_t n = write(h, bytes + *bytesWritten, length - *bytesWritten);
        if (n < 0 && (errno == EINTR || errno == EAGAIN))
            continue;
        if (n < 0)
            return 0;
        *bytesWritten += n;
    }
    return 1;
}

BOOL GetCommState(int h, DCB *dcb)
{
    struct termios tio;
    if (!valid(h) || tcgetattr(h, &tio) != 0)
        return 0;
    speed_t speed = cfgetospeed(&tio);
    for (size_t i = 0; i < NBAUDS; i++)
        if (bauds[i].speed == speed)
            dcb->BaudRate = bauds[i].baud;
    switch (tio.c_cflag & CSIZE) {
    case CS5: dcb->ByteSize = 5; break;
    case CS6: dcb->ByteSize = 6; break;
    case CS7: dcb->ByteSize = 7; break;
    default: dcb->ByteSize = 8; break;
    }
    if (!(tio.c_cflag & PARENB))
        dcb->Parity = 0;
    else if (tio.c_cflag & CMSPAR)
        dcb->Parity = (tio.c_cflag & PARODD) ? 3 : 4;
    else
        dcb->Parity = (tio.c_cflag & PARODD) ? 1 : 2;
    dcb->StopBits = (tio.c_cflag & CSTOPB) ? 2 : 0;
    dcb->Flags &= ~(F_PARITY | F_OUTX_CTS_FLOW | F_OUTX | F_INX);
    dcb->Flags |= 1 | ((tio.c_iflag & INPCK) ? F_PARITY : 0) | ((tio.c_cflag & CRTSCTS) ? F_OUTX_CTS_FLOW : 0)
                  | ((tio.c_iflag & IXON) ? F_OUTX : 0) | ((tio.c_iflag & IXOFF) ? F_INX : 0);
    dcb->XonChar = tio.c_cc[VSTART];
    dcb->XoffChar = tio.c_cc[VSTOP];
    return 1;
}

BOOL SetCommState(int h, DCB *dcb)
{
    static const tcflag_t sizes[] = { CS5, CS6, CS7, CS8 };
    static const tcflag_t parities[] = { 0, PARENB | PARODD, PARENB, PARENB | PARODD | CMSPAR, PARENB | CMSPAR };
    struct termios tio;
    size_t i = 0;
    if (!valid(h) || tcgetattr(h, &tio) != 0)
        return 0;
    while (i < NBAUDS && bauds[i].baud != dcb->BaudRate)
        i++;
    if (i == NBAUDS || dcb->ByteSize < 5 || dcb->ByteSize > 8 || dcb->Parity > 4 || dcb->StopBits > 2) {
        errno = EINVAL;
        return 0;
    }
    cfmakeraw(&tio);
    cfsetspeed(&tio, bauds[i].speed);
    tio.c_cflag &= ~(CSIZE | PARENB | PARODD | CMSPAR | CSTOPB | CRTSCTS);
    tio.c_cflag |= CLOCAL | CREAD | sizes[dcb->ByteSize - 5] | parities[dcb->Parity]
                   | (dcb->StopBits ? CSTOPB : 0) | ((dcb->Flags & F_OUTX_CTS_FLOW) ? CRTSCTS : 0);
    tio.c_iflag &= ~(INPCK | IXON | IXOFF);
    tio.c_iflag |= ((dcb->Flags & F_PARITY) ? INPCK : 0) | ((dcb->Flags & F_OUTX) ? IXON : 0)
                   | ((dcb->Flags & F_INX) ? IXOFF : 0);
    if (dcb->XonChar != dcb->XoffChar) {
        tio.c_cc[VSTART] = dcb->XonChar;
        tio.c_cc[VSTOP] = dcb->XoffChar;
    }
    tio.c_cc[VMIN] = 1;
    tio.c_cc[VTIME] = 0;
    return tcsetattr(h, TCSANOW, &tio) == 0;
}

BOOL GetCommTimeouts(int h, COMMTIMEOUTS *t)
{
    if (!valid(h))
        return 0;
    *t = timeouts[h];
    return 1;
}

BOOL SetCommTimeouts(int h, COMMTIMEOUTS *t)
{
    if (!valid(h))
        return 0;
    timeouts[h] = *t;
    return 1;
}

BOOL GetCommProperties(int h, COMMPROP *p)
{
    if (!valid(h))
        return 0;
    p->wPacketLength = sizeof *p;
    p->dwMaxTxQueue = p->dwMaxRxQueue = p->dwCurrentTxQueue = p->dwCurrentRxQueue = QUEUE_SIZE;
    p->dwMaxBaud = bauds[NBAUDS - 1].baud;
    return 1;
}

BOOL SetupComm(int h, int inQueue, int outQueue)
{
    return valid(h);
}

BOOL PurgeComm(int h, int flags)
{
    if (!valid(h))
        return 0;
    if ((flags & 0x8) && tcflush(h, TCIFLUSH) != 0)     /* PURGE_RXCLEAR */
        return 0;
    if ((flags & 0x4) && tcflush(h, TCOFLUSH) != 0)     /* PURGE_TXCLEAR */
        return 0;
    return 1;
}

/* Returns once everything written has left the tty. */
BOOL FlushFileBuffers(int h)
{
    return valid(h) && tcdrain(h) == 0;
}

/* The errors are what the driver counted since the last call; a tty that counts none has none. */
BOOL ClearCommError(int h, int *errors, COMSTAT *stat)
{
    struct serial_icounter_struct c;
    int in = 0, out = 0;
    if (!valid(h))
        return 0;
    *errors = 0;
    if (ioctl(h, TIOCGICOUNT, &c) == 0) {
        struct serial_icounter_struct *last = &counts[h];
        *errors = (c.buf_overrun != last->buf_overrun ? 0x01 : 0) | (c.overrun != last->overrun ? 0x02 : 0)
                  | (c.parity != last->parity ? 0x04 : 0) | (c.frame != last->frame ? 0x08 : 0)
                  | (c.brk != last->brk ? 0x10 : 0);
        *last = c;
    }
    if (stat) {
        if (ioctl(h, FIONREAD, &in) != 0 || ioctl(h, TIOCOUTQ, &out) != 0)
            return 0;
        stat->Flags = 0;
        stat->cbInQue = in;
        stat->cbOutQue = out;
    }
    return 1;
}

BOOL EscapeCommFunction(int h, int func)
{
    int line = (func == 3 || func == 4) ? TIOCM_RTS : TIOCM_DTR;
    if (!valid(h))
        return 0;
    switch (func) {
    case 3: case 5:                                     /* SETRTS, SETDTR */
        return ioctl(h, TIOCMBIS, &line) == 0;
    case 4: case 6:                                     /* CLRRTS, CLRDTR */
        return ioctl(h, TIOCMBIC, &line) == 0;
    }
    errno = EINVAL;
    return 0;
}

BOOL GetCommModemStatus(int h, int *status)
{
    int lines;
    if (!valid(h) || ioctl(h, TIOCMGET, &lines) != 0)
        return 0;
    *status = ((lines & TIOCM_CTS) ? 0x10 : 0) | ((lines & TIOCM_DSR) ? 0x20 : 0)
              | ((lines & TIOCM_RNG) ? 0x40 : 0) | ((lines & TIOCM_CAR) ? 0x80 : 0);
    return 1;
}
