/*
 * Stand-in for the printer's native SDK (BeldaRel.dll) that the BeldaRel part wraps, written from
 * BeldaRel/NativeMethods.cs and the part's structures and status codes. Built by gcc as
 * BeldaRel.dll.so. No printer is driven: each open printer is a simulated one with an encoder
 * unit and a magnetic encoder, and the Setting_ calls keep their values per DEVMODE handle.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

enum
{
    SUCCESS = 0, INVALID_PARAMETER = 10, OUT_OF_RESOURCES = 11, SDK_INIT_FAILED = 20,
    PRINTER_NOT_FOUND = 31, PRINTER_NOT_READY = 34, MAG_TRACK_NOT_AVAILABLE = 40, INVALID_DEVMODE = 52,
    INVALID_CARD_SIDE = 53, DATA_TRUNCATED = 56
};

/* ObvabexConstant.printerstatus and encoderposition values. */
enum { READY = 1, POSITION_NONE = 0, POSITION_PICKUP = 1, POSITION_ENCODER = 3, POSITION_HEAD1 = 4,
       POSITION_STACKER = 7, POSITION_REJECT = 8, MEMORY_CLEAR_READY_ENABLE = 1 | 2 | 64, CARD_HOLD = 4,
       ENCODER_MAGNETIC = 4 };

/* Capability bits: ISO, JIS and HiCo magnetic encoding, IC encoding in both areas, one heat roller,
 * stacker, flip and turn, option box, YMC, K and overlay ribbons, retransfer. */
#define HARDWARE (0x1000077Fu | 0x00070000u)
#define MAX_HANDLES 1024
#define TRACK_SIZE 128
#define MAX_VALUES 256

typedef struct
{
    uint8_t printer, intrface, position, ribbon, memA, memB, unit, encoderPosition, senseKey;
    int16_t senseCode;
    uint8_t replaceUnit;
    uint32_t cardID_Encoder, cardID_MemA, cardID_MemB;
} PRINTERSTATUS;

_Static_assert(sizeof(PRINTERSTATUS) == 28, "BELDAREL_PRINTERSTATUS layout");

typedef struct { int32_t left, top, right, bottom; } RECT;

typedef struct
{
    int open;
    uint8_t position, encoderPosition;
    uint32_t card, cards;
    int track_length[6];
    uint8_t tracks[6][TRACK_SIZE];
} PRINTER;

typedef struct
{
    intptr_t devmode;
    int field, side;
    uint32_t number;
    uint16_t text[256];
    RECT rect;
} VALUE;

static int sdk_open[MAX_HANDLES], sdk_count;
static PRINTER *printers[MAX_HANDLES];
static int printer_count;
static VALUE values[MAX_VALUES];
static int value_count;

static int sdk_ok(intptr_t h)
{
    return h > 0 && h <= MAX_HANDLES && sdk_open[h - 1];
}

static PRINTER *find_printer(intptr_t h)
{
    return h > 0 && h <= MAX_HANDLES && printers[h - 1] && printers[h - 1]->open ? printers[h - 1] : NULL;
}

#define PRINTER_OR_FAIL(h) PRINTER *p = find_printer(h); if (!p) return INVALID_PARAMETER

int BeldaRel_Initialize(intptr_t *pSDK)
{
    int i;

    if (!pSDK)
        return INVALID_PARAMETER;
    i = __atomic_fetch_add(&sdk_count, 1, __ATOMIC_SEQ_CST);
    if (i >= MAX_HANDLES)
        return OUT_OF_RESOURCES;
    sdk_open[i] = 1;
    *pSDK = i + 1;
    return SUCCESS;
}

int BeldaRel_Uninitialize(intptr_t hSDK)
{
    if (!sdk_ok(hSDK))
        return SDK_INIT_FAILED;
    sdk_open[hSDK - 1] = 0;
    return SUCCESS;
}

int BeldaRel_GetVersion(intptr_t hSDK, uint16_t *version)
{
    if (!sdk_ok(hSDK))
        return SDK_INIT_FAILED;
    if (!version)
        return INVALID_PARAMETER;
    *version = 0x0100;
    return SUCCESS;
}

/* "COM1:" to "COM10:" or "LPT1:" to "LPT10:". */
static int numbered_port(const uint16_t *port, char a, char b, char c)
{
    int n = 0, digits = 0;

    if (port[0] != a || port[1] != b || port[2] != c)
        return 0;
    for (port += 3; *port >= '0' && *port <= '9' && digits < 3; port++, digits++)
        n = n * 10 + (*port - '0');
    return digits && port[0] == ':' && port[1] == 0 && n >= 1 && n <= 10 && !(digits > 1 && port[-digits] == '0');
}

int BeldaRel_Printer_OpenW(intptr_t hSDK, const uint16_t *printerName, const uint16_t *portName, intptr_t *phPrinter)
{
    PRINTER *p;
    int i;

    if (!sdk_ok(hSDK))
        return SDK_INIT_FAILED;
    if (!phPrinter)
        return INVALID_PARAMETER;
    *phPrinter = 0;
    if (!printerName || !printerName[0])
        return PRINTER_NOT_FOUND;
    if (!portName || !(numbered_port(portName, 'C', 'O', 'M') || numbered_port(portName, 'L', 'P', 'T')
                       || (portName[0] == 'U' && portName[1] == 'S' && portName[2] == 'B' && portName[3] == '#')))
        return INVALID_PARAMETER;
    i = __atomic_fetch_add(&printer_count, 1, __ATOMIC_SEQ_CST);
    if (i >= MAX_HANDLES || !(p = calloc(1, sizeof *p)))
        return OUT_OF_RESOURCES;
    p->open = 1;
    p->position = POSITION_PICKUP;
    printers[i] = p;
    *phPrinter = i + 1;
    return SUCCESS;
}

int BeldaRel_Printer_Close(intptr_t hPrinter)
{
    PRINTER_OR_FAIL(hPrinter);
    p->open = 0;
    return SUCCESS;
}

int BeldaRel_Printer_GetHardware(intptr_t hPrinter, uint32_t *hardware)
{
    PRINTER_OR_FAIL(hPrinter);
    if (!hardware)
        return INVALID_PARAMETER;
    *hardware = HARDWARE;
    return SUCCESS;
}

int BeldaRel_Printer_GetFirmware(intptr_t hPrinter, uint16_t *base, uint16_t *main, uint16_t *encoder, uint16_t *heatRoller)
{
    PRINTER_OR_FAIL(hPrinter);
    if (!base || !main || !encoder || !heatRoller)
        return INVALID_PARAMETER;
    *base = 0x0102;
    *main = 0x0210;
    *encoder = 0x0105;
    *heatRoller = 0x0101;
    return SUCCESS;
}

int BeldaRel_Printer_GetStatus(intptr_t hPrinter, PRINTERSTATUS *status)
{
    PRINTER_OR_FAIL(hPrinter);
    if (!status)
        return INVALID_PARAMETER;
    memset(status, 0, sizeof *status);
    status->printer = READY;
    status->intrface = READY;
    status->position = p->position;
    status->ribbon = 1;
    status->memA = status->memB = MEMORY_CLEAR_READY_ENABLE;
    status->unit = p->encoderPosition || p->position == POSITION_HEAD1 ? CARD_HOLD : 0;
    status->encoderPosition = p->encoderPosition;
    status->cardID_Encoder = p->encoderPosition ? p->card : 0;
    return SUCCESS;
}

/* A card already in the encoder unit moves to the area asked for; else a new card is picked. */
int BeldaRel_Encoder_Transfer(intptr_t hPrinter, int area)
{
    PRINTER_OR_FAIL(hPrinter);
    uint8_t target;

    switch (area)
    {
    case 0x00010000: target = 1; break;
    case 0x00020000: target = 2; break;
    case 0x00040000: target = ENCODER_MAGNETIC; break;
    case 0x00080000: target = 3; break;
    default: return INVALID_PARAMETER;
    }
    if (!p->encoderPosition)
    {
        p->card = ++p->cards;
        memset(p->track_length, 0, sizeof p->track_length);
    }
    p->encoderPosition = target;
    p->position = POSITION_ENCODER;
    return SUCCESS;
}

/* Hold sends the card on to the print module; release to the stacker; eject error rejects it. */
int BeldaRel_Encoder_Release(intptr_t hPrinter, int release)
{
    PRINTER_OR_FAIL(hPrinter);
    if (release < 1 || release > 3)
        return INVALID_PARAMETER;
    if (!p->encoderPosition)
        return SUCCESS;
    p->encoderPosition = POSITION_NONE;
    p->position = release == 1 ? POSITION_HEAD1 : release == 2 ? POSITION_STACKER : POSITION_REJECT;
    return SUCCESS;
}

/* A track is one ObvabexConstant.magTrack bit; its index is the bit's position. */
static int track_index(int track)
{
    for (int i = 0; i < 6; i++)
        if (track == 1 << i)
            return i;
    return -1;
}

#define AT_MAGNETIC(p) if (p->encoderPosition != ENCODER_MAGNETIC) return PRINTER_NOT_READY

int BeldaRel_MagEncoder_WriteTrack(intptr_t hPrinter, int track, int cbData, const uint8_t *data)
{
    PRINTER_OR_FAIL(hPrinter);
    int i = track_index(track);

    if (i < 0 || cbData <= 0 || cbData > TRACK_SIZE || !data)
        return INVALID_PARAMETER;
    AT_MAGNETIC(p);
    memcpy(p->tracks[i], data, cbData);
    p->track_length[i] = cbData;
    return SUCCESS;
}

int BeldaRel_MagEncoder_WriteTracks(intptr_t hPrinter)
{
    PRINTER_OR_FAIL(hPrinter);
    AT_MAGNETIC(p);
    return BeldaRel_Encoder_Release(hPrinter, 2);
}

int BeldaRel_MagEncoder_ReadTrack(intptr_t hPrinter, int track, int *pcbData, uint8_t *data)
{
    PRINTER_OR_FAIL(hPrinter);
    int i = track_index(track);

    if (i < 0 || !pcbData || *pcbData < 0 || !data)
        return INVALID_PARAMETER;
    AT_MAGNETIC(p);
    if (!p->track_length[i])
        return MAG_TRACK_NOT_AVAILABLE;
    if (*pcbData < p->track_length[i])
    {
        memcpy(data, p->tracks[i], *pcbData);
        return DATA_TRUNCATED;
    }
    memcpy(data, p->tracks[i], p->track_length[i]);
    *pcbData = p->track_length[i];
    return SUCCESS;
}

/* --- Settings on a DEVMODE handle ---------------------------------------------------------- */

static const int fields[] = { 10, 100, 101, 102, 200, 201, 202, 203, 204, 205, 206, 207, 300, 301, 302,
                              303, 304, 305, 400, 401, 500, 501, 600 };

/* The value kept for a DEVMODE, field and side, made on first use. */
static VALUE *slot(intptr_t devmode, int field, int side)
{
    for (int i = 0; i < value_count; i++)
        if (values[i].devmode == devmode && values[i].field == field && values[i].side == side)
            return &values[i];
    if (value_count == MAX_VALUES)
        return NULL;
    VALUE *v = &values[value_count++];
    memset(v, 0, sizeof *v);
    v->devmode = devmode;
    v->field = field;
    v->side = side;
    return v;
}

/* The value of a valid DEVMODE, side and ObvabexConstant.devmode field; NULL with the status code. */
static VALUE *value_of(intptr_t devmode, int field, int side, int *rc)
{
    VALUE *v = NULL;
    int known = 0;

    for (size_t i = 0; i < sizeof fields / sizeof fields[0]; i++)
        known |= fields[i] == field;
    *rc = !devmode ? INVALID_DEVMODE : side < -1 || side > 1 ? INVALID_CARD_SIDE : !known ? INVALID_PARAMETER
        : !(v = slot(devmode, field, side)) ? OUT_OF_RESOURCES : SUCCESS;
    return v;
}

#define VALUE_OR_FAIL(devmode, field, side) int rc; VALUE *v = value_of(devmode, field, side, &rc); if (!v) return rc

int BeldaRel_Setting_IntegerSetW(intptr_t devMode, int field, int side, uint32_t value)
{
    VALUE_OR_FAIL(devMode, field, side);
    v->number = value;
    return SUCCESS;
}

int BeldaRel_Setting_IntegerGetW(intptr_t devMode, int field, int side, uint32_t *value)
{
    VALUE_OR_FAIL(devMode, field, side);
    if (!value)
        return INVALID_PARAMETER;
    *value = v->number;
    return SUCCESS;
}

/* The value is read up to its NUL, at most 255 units. */
int BeldaRel_Setting_StringSetW(intptr_t devMode, int field, int side, const uint16_t *value)
{
    VALUE_OR_FAIL(devMode, field, side);
    int n = 0;

    if (!value)
        return INVALID_PARAMETER;
    for (; n < 255 && value[n]; n++)
        v->text[n] = value[n];
    v->text[n] = 0;
    return SUCCESS;
}

int BeldaRel_Setting_StringGetW(intptr_t devMode, int field, int side, int cc, uint16_t *value)
{
    VALUE_OR_FAIL(devMode, field, side);
    int n = 0;

    if (cc <= 0 || !value)
        return INVALID_PARAMETER;
    for (; n < cc - 1 && v->text[n]; n++)
        value[n] = v->text[n];
    value[n] = 0;
    return SUCCESS;
}

int BeldaRel_Setting_RectSetW(intptr_t devMode, int field, int side, int index, const RECT *rect)
{
    VALUE_OR_FAIL(devMode, field, side);
    (void)index;
    if (!rect)
        return INVALID_PARAMETER;
    v->rect = *rect;
    return SUCCESS;
}

int BeldaRel_Setting_RectGetW(intptr_t devMode, int field, int side, int index, RECT *rect)
{
    VALUE_OR_FAIL(devMode, field, side);
    (void)index;
    if (!rect)
        return INVALID_PARAMETER;
    *rect = v->rect;
    return SUCCESS;
}

/* pbData holds cc characters for each track named in iTrack, in the order of the track bits; each
 * track is kept with the DEVMODE, under the negative of its bit. */
int BeldaRel_Setting_MagEncodeW(intptr_t devMode, int track, int cc, const uint8_t *data)
{
    int n = 0;

    if (!devMode)
        return INVALID_DEVMODE;
    if (track <= 0 || track > 0x3F || cc <= 0 || cc > 255 || !data)
        return INVALID_PARAMETER;
    for (int i = 0; i < 6; i++)
        if (track & (1 << i))
        {
            VALUE *v = slot(devMode, -(1 << i), -1);
            if (!v)
                return OUT_OF_RESOURCES;
            memset(v->text, 0, sizeof v->text);
            for (int c = 0; c < cc; c++)
                v->text[c] = data[n * cc + c];
            n++;
        }
    return SUCCESS;
}
