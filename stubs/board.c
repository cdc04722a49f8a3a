/*
 * Stand-in board for the AIDI and CGOS board libraries (Aidi.dll, Cgos.dll), which need the
 * vendors' hardware. Built twice: with -DAIDI into libAidi.so and with -DCGOS into libCgos.so,
 * laid beside the plug-in that imports it.
 *
 * It simulates one CPU board, named BOARD_NAME, with three I2C controllers, in index order an SMBus
 * (instance 0), a primary bus (instance 0) and one of unknown type, and one CPU fan (unit 0) that
 * turns at 3000 rpm and is in alarm. Each device on a bus is 256 bytes of memory,
 * keyed by its 7-bit address (the 8-bit address shifted right once). A plain write stores from
 * offset 0 and a plain read returns from offset 0; a register write or read touches the one byte
 * at the register index; a combined transfer writes, then reads. Only the entry points the
 * plug-ins reach are here.
 */
#include <stdint.h>
#include <string.h>

#ifdef AIDI
#define API(name) Aidi##name
typedef const char *board_class;
#define IS_CPU(c) ((c) != NULL && strcmp((c), "CPU") == 0)
#else
#define API(name) Cgos##name
typedef uint32_t board_class;
#define IS_CPU(c) ((c) == 1)
#endif

typedef int BOOL;

#define HANDLE 1
#define BUSES 3
#define DEVICE_SIZE 256
#define BOARD_NAME "CPU-STANDIN"
#define FAN_RPM 3000
#define FAN_ACTIVE_ALARM 3

static const uint32_t types[BUSES] = { 0x20000, 0x10000, 0 };
static uint8_t memory[BUSES][128][DEVICE_SIZE];
static int open_count;

BOOL API(LibInitialize)(void) { return 1; }
BOOL API(LibInstall)(int install) { return 1; }
BOOL API(LibUninitialize)(void) { return 1; }

uint32_t API(BoardCount)(board_class c, uint32_t flags)
{
    return IS_CPU(c) ? 1 : 0;
}

BOOL API(BoardOpen)(board_class c, uint32_t num, uint32_t flags, uint32_t *handle)
{
    if (!IS_CPU(c) || num != 0)
        return 0;
    open_count++;
    *handle = HANDLE;
    return 1;
}

BOOL API(BoardOpenByName)(const char *name, uint32_t *handle)
{
    if (name == NULL || strcmp(name, BOARD_NAME) != 0)
        return 0;
    open_count++;
    *handle = HANDLE;
    return 1;
}

/* The name and its NUL must fit the size the caller gives. */
BOOL API(BoardGetName)(uint32_t h, char *name, uint32_t size)
{
    if (h != HANDLE || open_count == 0 || size < sizeof BOARD_NAME)
        return 0;
    memcpy(name, BOARD_NAME, sizeof BOARD_NAME);
    return 1;
}

BOOL API(FanGetCurrent)(uint32_t h, uint32_t unit, uint32_t *setting, uint32_t *status)
{
    if (h != HANDLE || open_count == 0 || unit != 0)
        return 0;
    *setting = FAN_RPM;
    *status = FAN_ACTIVE_ALARM;
    return 1;
}

BOOL API(BoardClose)(uint32_t h)
{
    if (h != HANDLE || open_count == 0)
        return 0;
    open_count--;
    return 1;
}

uint32_t API(I2CCount)(uint32_t h)
{
    return (h == HANDLE && open_count) ? BUSES : 0;
}

uint32_t API(I2CType)(uint32_t h, uint32_t bus)
{
    return (h == HANDLE && open_count && bus < BUSES) ? types[bus] : 0;
}

/* The device memory addressed by an open handle, bus and 8-bit address, or NULL. */
static uint8_t *device(uint32_t h, uint32_t bus, uint8_t addr)
{
    return (h == HANDLE && open_count && bus < BUSES) ? memory[bus][addr >> 1] : NULL;
}

BOOL API(I2CRead)(uint32_t h, uint32_t bus, uint8_t addr, uint8_t *bytes, uint32_t len)
{
    uint8_t *mem = device(h, bus, addr);
    if (mem == NULL || len > DEVICE_SIZE)
        return 0;
    memcpy(bytes, mem, len);
    return 1;
}

BOOL API(I2CWrite)(uint32_t h, uint32_t bus, uint8_t addr, const uint8_t *bytes, uint32_t len)
{
    uint8_t *mem = device(h, bus, addr);
    if (mem == NULL || len > DEVICE_SIZE)
        return 0;
    memcpy(mem, bytes, len);
    return 1;
}

BOOL API(I2CReadRegister)(uint32_t h, uint32_t bus, uint8_t addr, uint16_t reg, uint8_t *data)
{
    uint8_t *mem = device(h, bus, addr);
    if (mem == NULL || reg >= DEVICE_SIZE)
        return 0;
    *data = mem[reg];
    return 1;
}

BOOL API(I2CWriteRegister)(uint32_t h, uint32_t bus, uint8_t addr, uint16_t reg, uint8_t data)
{
    uint8_t *mem = device(h, bus, addr);
    if (mem == NULL || reg >= DEVICE_SIZE)
        return 0;
    mem[reg] = data;
    return 1;
}

BOOL API(I2CWriteReadCombined)(uint32_t h, uint32_t bus, uint8_t addr, const uint8_t *out,
                               uint32_t outLen, uint8_t *in, uint32_t inLen)
{
    return API(I2CWrite)(h, bus, addr, out, outLen) && API(I2CRead)(h, bus, addr, in, inLen);
}
