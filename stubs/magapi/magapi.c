/*
 * Stand-in for the card printer's native SDK (magapi.dll) that SDKShim.SDK wraps, written from the
 * DllImport declarations and structures in SDKShim/SDK.cs. Built by gcc as magapi.dll.so.
 * No printer is driven: each session keeps the state of one simulated printer (settings, card
 * location, counters, the magnetic stripe of the card inside, the canvases, HoloKote slots and
 * the last message). The printer type follows the name: "Ultima" in it gives an Ultima, "360" a
 * RioPro360, any other an Enduro. ID_PrinterInfo, ID_ReadMag and ID_ReadMagTracks write the
 * layout of that type: UltimaInfo and MagData2 for an Ultima or RioPro360 (MagData2 too), else
 * PrinterInfo and MagData.
 */
#include <ctype.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "../gdi32/gdi32.h"

typedef int8_t RET;

enum
{
    SUCCESS = 0, ERROR_ = -2, PRINTER_ERROR = -3, OPEN_PRINTER_ERROR = -5, PARAM_ERROR = -11,
    INVALID_SESSION = -12, MORE_DATA = -13, INVALID_PRINTER = -14, INVALID_ACTION = -15, READ_ERROR = -16
};
enum { READY = 0, STATUS_ERROR = 2, OFFLINE = 3 };
enum { TYPE_ENDURO = 2, TYPE_ULTIMA = 3, TYPE_RIOPRO360 = 4, TYPE_NONE = 0xFF };
enum
{
    FN_MAGNETIC = 1 << 0, FN_DUPLEX = 1 << 1, ENDURO = 1 << 9, FN_ETHERNET = 1 << 11, ULTIMA = 1 << 12,
    FN_LAMINATE = 1 << 13, RIOPRO360 = 1 << 16
};
enum { NO_CARD = 1, PRINT_READY = 2, AT_ENCODER = 3 };
enum { ISO = 0 };

#define CARD_WIDTH 1036
#define CARD_HEIGHT 664
#define PREVIEW_WIDTH 259
#define PREVIEW_HEIGHT 166
#define HK_KEY_SIZE 256
#define HK_IMAGE_SIZE 5376
#define HK_SLOTS 4
#define TRACK_SIZE 112
#define MAX_SESSIONS 1024
#define MAX_SETTINGS 64
#define TRANSPARENT 5
#define FIRMWARE "1.0.0"

/* Keys of the settings store: what, then side and number. */
enum
{
    K_PRINT = 1, K_CARD, K_AREAHOLE, K_RESIN_OPTIONS, K_RESIN_AREA, K_HOLOKOTE, K_HOLOPATCH, K_CORRECTION,
    K_COLOUR_ADJUST, K_COLOUR_AREA, K_COLOUR_AREA_CORRECTION, K_SHARPNESS, K_PRINT_SPEED, K_POWER,
    K_REWRITABLE, K_REWRITABLE_AREA, K_GUI, K_HANDFEED, K_SMART_OFFSET, K_SMART_MODE, K_ERASE_SPEED,
    K_EJECT_MODE, K_HORZ_EJECT, K_IP, K_CONTROL, K_MAGSTART, K_PRINTABLE_AREA, K_ACCESS
};
#define KEY(what, side, number) (((what) << 16) | ((side) << 8) | (number))

typedef struct { int key; unsigned char data[64]; } SETTING;

typedef struct
{
    int open;
    char name[256];
    int type;
    int status;
    uint8_t location;
    int cards_printed, cards_since_clean, cleans;
    char tracks[3][TRACK_SIZE];
    int canvas_open[4], canvas_items[4];
    char mag_text[3][TRACK_SIZE];
    char message[512];
    char password[64];
    SETTING settings[MAX_SETTINGS];
    int setting_count;
} SESSION;

typedef struct { int32_t Major, Minor, Build, Private; } SDKVERSION;
typedef struct { int32_t Left, Width, Bottom, Height; } AREA;

typedef struct
{
    int32_t bPrinterConnected, eModel;
    char sModel[30];
    int32_t ePrintheadType;
    char sPrinterSerial[20], sPrintheadSerial[20], sPCBSerial[20];
    uint16_t Firmware[20];
    int32_t iDummy1, iDummy2, iSmartOffset, iBitFields, iDensity, iHandFeed, iCardsPrinted, iCardsOnPrinthead,
        iDyePanelsPrinted, iCleansSinceShipped, iDyePanelsSinceClean, iCardsSinceClean, iCardsBetweenCleans,
        iPrintHeadPosn, iImageStartPosn, iImageEndPosn, iMajorError, iMinorError;
    char sTagUID[20];
    int32_t iShotsOnFilm, iShotsUsed;
    char sDyeFilmType[20];
    int32_t iColourLength, iResinLength, iOvercoatLength, eDyeFlags, iCommandCode, iDOB, eDyeFilmManuf,
        eDyeFilmProg;
} PRINTERINFO;

typedef struct
{
    char firmware_version[32], printer_serial[32], model_name[32];
    int32_t printer_partner_code, capability_flags;
    char manufacturer[32];
    int32_t transfer_target_temperature, transfer_actual_temperature, total_cards, total_panels,
        cards_on_printhead, panels_on_printhead, cards_low;
    char colour_name[32];
    int32_t colour_total_prints, colour_prints_remaining, colour_partner_code;
    char transfer_name[32];
    int32_t transfer_total_prints, transfer_prints_remaining, transfer_partner_code, error_code,
        error_context, cards_between_prompts, cleaning_overdue, cards_since_clean, panels_since_clean,
        cleaning_cycles, laminate_actual_temperature, laminate_target_temperature, laminate_type, card_speed;
    char reserved;
} ULTIMAINFO;

typedef struct
{
    const uint16_t *Text;
    int32_t X, Y, Angle;
    const uint16_t *FontName;
    int32_t FontSize, FontColour, FontStyle;
} TEXTDEF;

typedef struct { int32_t TrackNo; const uint16_t *Text; } MAGTEXT;

typedef struct
{
    uint8_t Shape;
    int32_t PenColour, PenWidth, FillColour, AreaLeft, AreaTop, AreaRight, AreaBottom, P1, P2, P3, P4;
} SHAPEDEF;

typedef struct { int32_t Colour, Width, StartX, StartY, EndX, EndY; } LINEDEF;
typedef struct { const uint16_t *Filename; int32_t X, Y, P1, P2; } IMAGEDEF;

typedef struct
{
    int32_t CharCount;
    const char *Data;
    uint8_t BitsPerChar, BitsPerInch, Parity, LRC;
} MAGTRACK;

typedef struct
{
    uint8_t EncodingSpec, Coercivity, Verify;
    MAGTRACK Track[3];
} MAGDEF;

typedef struct
{
    int32_t msv_id, msg_len, tk1_pass, tk2_pass, tk3_pass, tk1_len, tk2_len, tk3_len;
    char tk[3][172];
} MAGDATA;

typedef struct { char tk[3][TRACK_SIZE]; } MAGDATA2;

_Static_assert(sizeof(PRINTERINFO) == 296, "PrinterInfo layout");
_Static_assert(sizeof(ULTIMAINFO) == 300, "UltimaInfo layout");
_Static_assert(sizeof(TEXTDEF) == 48 && sizeof(SHAPEDEF) == 48 && sizeof(MAGDEF) == 80, "draw and mag layouts");
_Static_assert(sizeof(MAGDATA) == 548 && sizeof(MAGDATA2) == 336, "MagData layouts");

static SESSION *sessions[MAX_SESSIONS];
static int session_count;

static SESSION *find_session(void *h)
{
    intptr_t i = (intptr_t)h - 1;

    if (i < 0 || i >= MAX_SESSIONS || !sessions[i] || !sessions[i]->open)
        return NULL;
    return sessions[i];
}

#define SESSION_OR(h, bad) SESSION *s = find_session(h); if (!s) return bad

/* A bad parameter reads as ParamError on an open session, else as InvalidSession. */
static RET param_error(void *h)
{
    return find_session(h) ? PARAM_ERROR : INVALID_SESSION;
}

static void say(SESSION *s, const char *format, ...)
{
    va_list args;

    va_start(args, format);
    vsnprintf(s->message, sizeof s->message, format, args);
    va_end(args);
}

/* UTF-16 text as 8-bit text, with '?' for what is not ASCII. */
static void narrow(const uint16_t *text, char *out, size_t size)
{
    size_t n = 0;

    for (; text && *text && n + 1 < size; text++)
        out[n++] = *text < 128 ? (char)*text : '?';
    out[n] = 0;
}

/* The two-call pattern: a NULL or short buffer gets the size needed and MoreData; one with room
 * gets the size it is filled to and Success. */
static RET room(const void *buffer, int32_t *size, int32_t need)
{
    RET ret;

    if (!size)
        return PARAM_ERROR;
    ret = buffer && *size >= need ? SUCCESS : MORE_DATA;
    *size = need;
    return ret;
}

/* Text by the two-call pattern, its size counting the NUL. A wide buffer takes 16-bit units, the
 * others 8-bit characters. */
static RET give(const char *text, void *buffer, int32_t *size, int wide)
{
    int32_t need = (int32_t)strlen(text) + 1;
    RET ret = room(buffer, size, need);

    if (ret)
        return ret;
    for (int32_t i = 0; i < need; i++)
    {
        if (wide)
            ((uint16_t *)buffer)[i] = (unsigned char)text[i];
        else
            ((char *)buffer)[i] = text[i];
    }
    return SUCCESS;
}

/* Reads or writes one stored setting; a setting never written reads as zeros. */
static RET setting(void *h, uint8_t rw, int key, void *data, size_t size)
{
    SESSION_OR(h, INVALID_SESSION);
    SETTING *found = NULL;

    if (rw > 1)
        return INVALID_ACTION;
    if (!data)
        return PARAM_ERROR;
    for (int i = 0; i < s->setting_count && !found; i++)
        if (s->settings[i].key == key)
            found = &s->settings[i];
    if (rw == 0)
    {
        if (found)
            memcpy(data, found->data, size);
        else
            memset(data, 0, size);
        return SUCCESS;
    }
    if (!found)
    {
        if (s->setting_count == MAX_SETTINGS)
            return ERROR_;
        found = &s->settings[s->setting_count++];
        found->key = key;
    }
    memset(found->data, 0, sizeof found->data);
    memcpy(found->data, data, size);
    return SUCCESS;
}

static int model_of(int type)
{
    switch (type)
    {
    case TYPE_ULTIMA: return ULTIMA | FN_MAGNETIC | FN_DUPLEX | FN_ETHERNET | FN_LAMINATE;
    case TYPE_RIOPRO360: return RIOPRO360 | FN_MAGNETIC | FN_DUPLEX | FN_ETHERNET;
    default: return ENDURO | FN_MAGNETIC;
    }
}

static const char *model_name(int type)
{
    return type == TYPE_ULTIMA ? "Ultima" : type == TYPE_RIOPRO360 ? "RioPro360" : "Enduro";
}

static void serial_of(SESSION *s, char *out, size_t size)
{
    uint32_t hash = 2166136261u;

    for (const char *c = s->name; *c; c++)
        hash = (hash ^ (unsigned char)*c) * 16777619u;
    snprintf(out, size, "SN%08X", hash);
}

static void take_card(SESSION *s, uint8_t location)
{
    if (s->location == NO_CARD)
        memset(s->tracks, 0, sizeof s->tracks);
    s->location = location;
}

static void clear_job(SESSION *s)
{
    memset(s->canvas_open, 0, sizeof s->canvas_open);
    memset(s->canvas_items, 0, sizeof s->canvas_items);
    memset(s->mag_text, 0, sizeof s->mag_text);
}

/* ISO track 1 holds 0x20 to 0x5F; tracks 2 and 3 digits and ";=?". Other encodings take any. */
static int track_holds(uint8_t spec, int track, const char *data, size_t length)
{
    for (size_t i = 0; spec == ISO && i < length; i++)
    {
        unsigned char c = (unsigned char)data[i];
        if (track == 0 ? (c < 0x20 || c > 0x5F) : !(isdigit(c) || c == ';' || c == '=' || c == '?'))
            return 0;
    }
    return 1;
}

/* --- Session ---------------------------------------------------------------------------- */

RET ID_OpenSession(void *hDC, void **hSession, uint8_t flags)
{
    STUB_DC *dc = hDC;
    SESSION *s;
    int i;

    (void)flags;
    if (!hSession)
        return PARAM_ERROR;
    *hSession = NULL;
    if (!dc || !dc->device[0])
        return OPEN_PRINTER_ERROR;
    i = __atomic_fetch_add(&session_count, 1, __ATOMIC_SEQ_CST);
    if (i >= MAX_SESSIONS || !(s = calloc(1, sizeof *s)))
        return OPEN_PRINTER_ERROR;
    snprintf(s->name, sizeof s->name, "%s", dc->device);
    s->type = strstr(s->name, "Ultima") ? TYPE_ULTIMA : strstr(s->name, "360") ? TYPE_RIOPRO360 : TYPE_ENDURO;
    s->location = NO_CARD;
    s->open = 1;
    sessions[i] = s;
    *hSession = (void *)(intptr_t)(i + 1);
    return SUCCESS;
}

RET ID_CloseSession(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    s->open = 0;
    return SUCCESS;
}

RET ID_SDKVersion(void *h, SDKVERSION *version)
{
    (void)h;
    if (!version)
        return PARAM_ERROR;
    version->Major = 1;
    version->Minor = version->Build = version->Private = 0;
    return SUCCESS;
}

uint8_t ID_SDKBits(void)
{
    return (uint8_t)(sizeof(void *) * 8);
}

uint8_t ID_ConnectionType(void *h)
{
    SESSION_OR(h, 0);
    return 1;
}

uint8_t ID_PrinterType(void *h)
{
    SESSION_OR(h, TYPE_NONE);
    return (uint8_t)s->type;
}

int32_t ID_PrinterModel(void *h)
{
    SESSION_OR(h, 0);
    return model_of(s->type);
}

int32_t ID_PrinterStatus(void *h)
{
    SESSION_OR(h, OFFLINE);
    return s->status;
}

RET ID_WaitForPrinter(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    return s->status == STATUS_ERROR ? PRINTER_ERROR : SUCCESS;
}

/* OK or Cancel clears a printer error; Cancel also gives up the card. */
RET ID_ErrorResponse(void *h, uint8_t response)
{
    SESSION_OR(h, INVALID_SESSION);
    if (response > 1)
        return PARAM_ERROR;
    s->status = READY;
    if (response == 1)
        s->location = NO_CARD;
    return SUCCESS;
}

RET ID_LastMessageW(void *h, uint16_t *message, int32_t *size)
{
    SESSION_OR(h, INVALID_SESSION);
    return give(s->message, message, size, 1);
}

/* --- Printer information ------------------------------------------------------------------ */

RET ID_PrinterInfo(void *h, void *info)
{
    SESSION_OR(h, INVALID_SESSION);
    char serial[20];

    if (!info)
        return PARAM_ERROR;
    serial_of(s, serial, sizeof serial);
    if (s->type == TYPE_ULTIMA)
    {
        ULTIMAINFO *u = info;
        memset(u, 0, sizeof *u);
        snprintf(u->firmware_version, sizeof u->firmware_version, FIRMWARE);
        snprintf(u->printer_serial, sizeof u->printer_serial, "%s", serial);
        snprintf(u->model_name, sizeof u->model_name, "%s", model_name(s->type));
        snprintf(u->manufacturer, sizeof u->manufacturer, "Stand-in");
        u->capability_flags = model_of(s->type);
        u->transfer_target_temperature = u->transfer_actual_temperature = 175;
        u->laminate_target_temperature = u->laminate_actual_temperature = 165;
        u->total_cards = u->cards_on_printhead = s->cards_printed;
        u->cards_since_clean = s->cards_since_clean;
        u->cleaning_cycles = s->cleans;
        return SUCCESS;
    }
    PRINTERINFO *p = info;
    memset(p, 0, sizeof *p);
    p->bPrinterConnected = 1;
    p->eModel = model_of(s->type);
    snprintf(p->sModel, sizeof p->sModel, "%s", model_name(s->type));
    snprintf(p->sPrinterSerial, sizeof p->sPrinterSerial, "%s", serial);
    for (int i = 0; FIRMWARE[i]; i++)
        p->Firmware[i] = FIRMWARE[i];
    p->iCardsPrinted = p->iCardsOnPrinthead = s->cards_printed;
    p->iCardsSinceClean = s->cards_since_clean;
    p->iCleansSinceShipped = s->cleans;
    return SUCCESS;
}

/* An Ultima has a transfer roller and a laminator; the other printers have neither. */
RET ID_Temperature(void *h, uint8_t temperature, int32_t *status)
{
    SESSION_OR(h, INVALID_SESSION);
    if (temperature > 1 || !status)
        return PARAM_ERROR;
    if (s->type != TYPE_ULTIMA)
        return INVALID_PRINTER;
    *status = 1;
    return SUCCESS;
}

int32_t ID_CardWidth(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    return CARD_WIDTH;
}

int32_t ID_CardHeight(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    return CARD_HEIGHT;
}

/* Pro360Param numbers read from the printer's own state rather than from the settings. */
enum { P_DUPLEX = 0, P_MAG = 1, P_SMART = 2, P_SYSTEM = 3, P_APP = 4, P_FIRMWARE = 5, P_SERIAL = 7,
       P_MODEL = 10, P_TOTAL = 13, P_SINCE_CLEAN = 17, P_CLEANS = 19, P_ERROR = 35, P_LOCATION = 37,
       P_HOLOKOTES = 43 };

RET ID_AccessInt(void *h, uint8_t rw, uint8_t id, int32_t *param)
{
    SESSION_OR(h, INVALID_SESSION);
    int32_t value;

    if (id > P_HOLOKOTES || !param)
        return PARAM_ERROR;
    switch (id)
    {
    case P_TOTAL: value = s->cards_printed; break;
    case P_SINCE_CLEAN: value = s->cards_since_clean; break;
    case P_CLEANS: value = s->cleans; break;
    case P_ERROR: value = s->status == STATUS_ERROR; break;
    case P_LOCATION: value = s->location; break;
    case P_HOLOKOTES: value = HK_SLOTS; break;
    default: return setting(h, rw, KEY(K_ACCESS, 0, id), param, sizeof *param);
    }
    if (rw != 0)
        return INVALID_ACTION;
    *param = value;
    return SUCCESS;
}

RET ID_AccessBool(void *h, uint8_t rw, uint8_t id, int32_t *param)
{
    SESSION_OR(h, INVALID_SESSION);

    if (id > P_HOLOKOTES || !param)
        return PARAM_ERROR;
    if (id > P_SMART)
        return setting(h, rw, KEY(K_ACCESS, 0, id), param, sizeof *param);
    if (rw != 0)
        return INVALID_ACTION;
    *param = id == P_DUPLEX ? (model_of(s->type) & FN_DUPLEX) != 0 : id == P_MAG;
    return SUCCESS;
}

RET ID_AccessBuffer(void *h, uint8_t rw, uint8_t id, char *buffer, int32_t *size)
{
    SESSION_OR(h, INVALID_SESSION);
    char text[64];

    if (id > P_HOLOKOTES || !size)
        return PARAM_ERROR;
    if (id == P_SYSTEM || id == P_APP || id == P_FIRMWARE || id == P_SERIAL || id == P_MODEL)
    {
        if (rw != 0)
            return INVALID_ACTION;
        if (id == P_SERIAL)
            serial_of(s, text, sizeof text);
        else
            snprintf(text, sizeof text, "%s", id == P_MODEL ? model_name(s->type) : FIRMWARE);
        return give(text, buffer, size, 0);
    }
    if (rw == 1)
    {
        if (!buffer)
        {
            *size = sizeof text;
            return MORE_DATA;
        }
        if (strlen(buffer) >= sizeof text)
            return PARAM_ERROR;
        memset(text, 0, sizeof text);
        strcpy(text, buffer);
        *size = (int32_t)strlen(text) + 1;
        return setting(h, rw, KEY(K_ACCESS, 0, id), text, sizeof text);
    }
    setting(h, 0, KEY(K_ACCESS, 0, id), text, sizeof text);
    text[sizeof text - 1] = 0;
    return give(text, buffer, size, 0);
}

/* --- Card handling ------------------------------------------------------------------------ */

RET ID_FeedCard(void *h, uint8_t mode, uint8_t param)
{
    SESSION_OR(h, INVALID_SESSION);
    (void)param;
    if (mode > 1)
        return PARAM_ERROR;
    take_card(s, AT_ENCODER);
    return SUCCESS;
}

/* Eject and Reject put the card out; the encoder positions hold it at the encoder. */
RET ID_MoveCard(void *h, uint8_t position)
{
    SESSION_OR(h, INVALID_SESSION);
    if (position > 10)
        return PARAM_ERROR;
    if (position == 6 || position == 7)
        s->location = NO_CARD;
    else
        take_card(s, position == 4 || position == 5 || position == 9 ? AT_ENCODER : PRINT_READY);
    return SUCCESS;
}

RET ID_FlipCard(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    if (s->location == NO_CARD)
    {
        say(s, "No card to flip");
        return ERROR_;
    }
    say(s, "Card flipped");
    return SUCCESS;
}

RET ID_EjectCard(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    s->location = NO_CARD;
    return SUCCESS;
}

RET ID_CardLocation(void *h, uint8_t *location)
{
    SESSION_OR(h, INVALID_SESSION);
    if (!location)
        return PARAM_ERROR;
    *location = s->location;
    return SUCCESS;
}

RET ID_EraseCard(void *h, int32_t count, int32_t botLX, int32_t botLY, int32_t topRX, int32_t topRY)
{
    SESSION_OR(h, INVALID_SESSION);
    take_card(s, PRINT_READY);
    say(s, "Erased %d area(s) from %d,%d to %d,%d", count, botLX, botLY, topRX, topRY);
    return SUCCESS;
}

static void count_card(SESSION *s)
{
    s->cards_printed++;
    s->cards_since_clean++;
    s->location = NO_CARD;
}

RET ID_PrintTestCard(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    count_card(s);
    say(s, "Test card printed");
    return SUCCESS;
}

RET ID_CleanPrinter(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    s->cleans++;
    s->cards_since_clean = 0;
    say(s, "Printer cleaned");
    return SUCCESS;
}

RET ID_RestartPrinter(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    s->status = READY;
    s->location = NO_CARD;
    clear_job(s);
    return SUCCESS;
}

RET ID_GeneralCommandA(void *h, const char *command)
{
    SESSION_OR(h, INVALID_SESSION);
    if (!command || !*command)
        return PARAM_ERROR;
    say(s, "Command sent: %s", command);
    return SUCCESS;
}

/* --- Compose and print -------------------------------------------------------------------- */

RET ID_PrepareForPrint(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    clear_job(s);
    return SUCCESS;
}

RET ID_CanvasInit(void *h, void **hDC, uint8_t canvas)
{
    SESSION_OR(h, INVALID_SESSION);
    if (canvas > 3 || !hDC)
        return PARAM_ERROR;
    s->canvas_open[canvas] = 1;
    s->canvas_items[canvas] = 0;
    *hDC = &s->canvas_items[canvas];
    return SUCCESS;
}

RET ID_CanvasDelete(void *h, uint8_t canvas)
{
    SESSION_OR(h, INVALID_SESSION);
    if (canvas > 3)
        return PARAM_ERROR;
    s->canvas_open[canvas] = s->canvas_items[canvas] = 0;
    return SUCCESS;
}

/* A draw call needs an open canvas; what it drew is counted and told in the last message. */
static SESSION *canvas_of(void *h, uint8_t canvas, const void *definition)
{
    SESSION *s = find_session(h);

    if (!s || !definition || canvas > 3)
        return NULL;
    if (!s->canvas_open[canvas])
    {
        say(s, "Canvas %d is not initialised", canvas);
        return NULL;
    }
    s->canvas_items[canvas]++;
    return s;
}

#define CANVAS(h, canvas, definition) \
    SESSION *s = canvas_of(h, canvas, definition); \
    if (!s) return param_error(h)

RET ID_DrawTextW(void *h, uint8_t canvas, const TEXTDEF *text)
{
    char body[256], font[64];

    if (text && (!text->Text || !text->Text[0]))
        return param_error(h);
    CANVAS(h, canvas, text);
    narrow(text->Text, body, sizeof body);
    narrow(text->FontName, font, sizeof font);
    say(s, "Text \"%s\" at %d,%d angle %d, font %s %d style %d, colour 0x%08X", body, text->X, text->Y,
        text->Angle, font, text->FontSize, text->FontStyle, (uint32_t)text->FontColour);
    return SUCCESS;
}

RET ID_DrawShape(void *h, uint8_t canvas, const SHAPEDEF *shape)
{
    char fill[16] = "transparent";

    CANVAS(h, canvas, shape);
    if (shape->FillColour != TRANSPARENT)
        snprintf(fill, sizeof fill, "0x%08X", (uint32_t)shape->FillColour);
    say(s, "Shape %d at %d,%d,%d,%d, pen 0x%08X width %d, fill %s", shape->Shape, shape->AreaLeft,
        shape->AreaTop, shape->AreaRight, shape->AreaBottom, (uint32_t)shape->PenColour, shape->PenWidth, fill);
    return SUCCESS;
}

RET ID_DrawLine(void *h, uint8_t canvas, const LINEDEF *line)
{
    CANVAS(h, canvas, line);
    say(s, "Line %d,%d to %d,%d, colour 0x%08X width %d", line->StartX, line->StartY, line->EndX, line->EndY,
        (uint32_t)line->Colour, line->Width);
    return SUCCESS;
}

RET ID_DrawImageW(void *h, uint8_t canvas, const IMAGEDEF *image)
{
    char name[512];
    FILE *file;

    if (image)
    {
        SESSION_OR(h, INVALID_SESSION);
        narrow(image->Filename, name, sizeof name);
        if (!(file = fopen(name, "rb")))
        {
            say(s, "Cannot open image %s", name);
            return PARAM_ERROR;
        }
        fclose(file);
    }
    CANVAS(h, canvas, image);
    say(s, "Image %s at %d,%d", name, image->X, image->Y);
    return SUCCESS;
}

/* Magnetic data drawn on a side is encoded when the card is printed. */
RET ID_DrawMagTextW(void *h, uint8_t side, const MAGTEXT *text)
{
    SESSION_OR(h, INVALID_SESSION);
    char data[TRACK_SIZE];

    if (side > 1 || !text || text->TrackNo < 1 || text->TrackNo > 3 || !text->Text)
        return PARAM_ERROR;
    narrow(text->Text, data, sizeof data);
    if (!track_holds(ISO, text->TrackNo - 1, data, strlen(data)))
    {
        say(s, "Track %d cannot hold \"%s\"", text->TrackNo, data);
        return PARAM_ERROR;
    }
    strcpy(s->mag_text[text->TrackNo - 1], data);
    say(s, "Track %d to encode: %s", text->TrackNo, data);
    return SUCCESS;
}

RET ID_PrintCard(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    int items = 0;

    for (int i = 0; i < 4; i++)
        items += s->canvas_items[i];
    for (int i = 0; i < 3; i++)
        items += s->mag_text[i][0] != 0;
    if (!items)
    {
        say(s, "Nothing to print: no canvas holds a drawing");
        return ERROR_;
    }
    take_card(s, PRINT_READY);
    for (int i = 0; i < 3; i++)
        if (s->mag_text[i][0])
            strcpy(s->tracks[i], s->mag_text[i]);
    clear_job(s);
    count_card(s);
    say(s, "Card printed: %d item(s)", items);
    return SUCCESS;
}

RET ID_WaitPrintComplete(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    return SUCCESS;
}

/* --- Settings ----------------------------------------------------------------------------- */

#define SIDE_OK(side) if ((side) > 1) return param_error(h)

RET ID_PrintSettings(void *h, uint8_t rw, void *p) { return setting(h, rw, KEY(K_PRINT, 0, 0), p, 8); }
RET ID_CardSettings(void *h, uint8_t rw, uint8_t side, void *p) { SIDE_OK(side); return setting(h, rw, KEY(K_CARD, side, 0), p, 16); }
RET ID_ResinOptions(void *h, uint8_t rw, uint8_t side, void *p) { SIDE_OK(side); return setting(h, rw, KEY(K_RESIN_OPTIONS, side, 0), p, 20); }
RET ID_ResinArea(void *h, uint8_t rw, uint8_t side, uint8_t area, void *p) { SIDE_OK(side); return setting(h, rw, KEY(K_RESIN_AREA, side, area), p, 16); }
RET ID_HoloKote(void *h, uint8_t rw, uint8_t side, void *p) { SIDE_OK(side); return setting(h, rw, KEY(K_HOLOKOTE, side, 0), p, 20); }
RET ID_HoloPatch(void *h, uint8_t rw, void *p) { return setting(h, rw, KEY(K_HOLOPATCH, 0, 0), p, 8); }
RET ID_ColourCorrection(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_CORRECTION, 0, 0), p, 1); }
RET ID_ColourAdjust(void *h, uint8_t rw, void *p) { return setting(h, rw, KEY(K_COLOUR_ADJUST, 0, 0), p, 24); }
RET ID_Sharpness(void *h, uint8_t rw, int8_t *p) { return setting(h, rw, KEY(K_SHARPNESS, 0, 0), p, 1); }
RET ID_PrintSpeed(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_PRINT_SPEED, 0, 0), p, 1); }
RET ID_PowerLevel(void *h, uint8_t rw, void *p) { return setting(h, rw, KEY(K_POWER, 0, 0), p, 3); }
RET ID_Rewritable(void *h, uint8_t rw, void *p) { return setting(h, rw, KEY(K_REWRITABLE, 0, 0), p, 24); }
RET ID_RewritableArea(void *h, uint8_t rw, uint8_t side, uint8_t area, void *p) { SIDE_OK(side); return setting(h, rw, KEY(K_REWRITABLE_AREA, side, area), p, 16); }
RET ID_GUIControl(void *h, uint8_t rw, void *p) { return setting(h, rw, KEY(K_GUI, 0, 0), p, 8); }
RET ID_HandFeed(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_HANDFEED, 0, 0), p, 1); }
RET ID_SmartOffset(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_SMART_OFFSET, 0, 0), p, 1); }
RET ID_SmartMode(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_SMART_MODE, 0, 0), p, 1); }
RET ID_EraseSpeed(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_ERASE_SPEED, 0, 0), p, 1); }
RET ID_EjectMode(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_EJECT_MODE, 0, 0), p, 1); }
RET ID_HorzEject(void *h, uint8_t rw, uint8_t *p) { return setting(h, rw, KEY(K_HORZ_EJECT, 0, 0), p, 1); }
RET ID_IPSettings(void *h, uint8_t rw, void *p) { return setting(h, rw, KEY(K_IP, 0, 0), p, 24); }
RET ID_Control(void *h, uint8_t rw, int32_t *p) { return setting(h, rw, KEY(K_CONTROL, 0, 0), p, 4); }
RET ID_MagStart(void *h, uint8_t rw, int32_t *p) { return setting(h, rw, KEY(K_MAGSTART, 0, 0), p, 4); }
RET ID_PrintableArea(void *h, uint8_t rw, AREA *p) { return setting(h, rw, KEY(K_PRINTABLE_AREA, 0, 0), p, 16); }

RET ID_AreaHole(void *h, uint8_t rw, uint8_t side, uint8_t kind, uint8_t number, AREA *p)
{
    SIDE_OK(side);
    if (kind > 1)
        return param_error(h);
    return setting(h, rw, KEY(K_AREAHOLE, side, (kind << 7) | number), p, 16);
}

RET ID_ColourArea(void *h, uint8_t rw, uint8_t side, uint8_t number, AREA *area, uint8_t *correction)
{
    RET ret;

    SIDE_OK(side);
    if (!correction)
        return PARAM_ERROR;
    ret = setting(h, rw, KEY(K_COLOUR_AREA, side, number), area, 16);
    return ret ? ret : setting(h, rw, KEY(K_COLOUR_AREA_CORRECTION, side, number), correction, 1);
}

/* Set takes the password in force (empty when none) and the new one; Use compares. */
RET ID_PasswordA(void *h, uint8_t command, const char *password1, const char *password2)
{
    SESSION_OR(h, INVALID_SESSION);
    const char *given = password1 ? password1 : "";

    if (command > 1 || (command == 0 && (!password2 || strlen(password2) >= sizeof s->password)))
        return PARAM_ERROR;
    if (strcmp(given, s->password) != 0)
    {
        say(s, "Password incorrect");
        return ERROR_;
    }
    if (command == 0)
        strcpy(s->password, password2);
    return SUCCESS;
}

/* A DEVMODEW of 220 bytes: the printer name, version, size and copy count. */
RET ID_GetDevmode(void *h, void *devmode, int32_t *size)
{
    SESSION_OR(h, INVALID_SESSION);
    unsigned char *d = devmode, print[8];
    RET ret = room(devmode, size, 220);

    if (ret)
        return ret;
    memset(d, 0, 220);
    for (int i = 0; i < 31 && s->name[i]; i++)
        d[2 * i] = (unsigned char)s->name[i];
    setting(h, 0, KEY(K_PRINT, 0, 0), print, sizeof print);
    *(uint16_t *)(d + 64) = 0x0401;
    *(uint16_t *)(d + 68) = 220;
    *(uint32_t *)(d + 72) = 0x100;
    *(int16_t *)(d + 86) = print[1] ? print[1] : 1;
    return SUCCESS;
}

/* --- Magnetic stripe ---------------------------------------------------------------------- */

RET ID_EncodeMagA(void *h, const MAGDEF *mag)
{
    SESSION_OR(h, INVALID_SESSION);
    size_t length[3] = { 0 };
    int tracks = 0;

    if (!mag || mag->EncodingSpec > 2)
        return PARAM_ERROR;
    for (int i = 0; i < 3; i++)
    {
        const MAGTRACK *t = &mag->Track[i];
        if (!t->Data || !t->Data[0])
            continue;
        length[i] = strlen(t->Data);
        if (t->CharCount > 0 && (size_t)t->CharCount < length[i])
            length[i] = (size_t)t->CharCount;
        if (length[i] >= TRACK_SIZE || !track_holds(mag->EncodingSpec, i, t->Data, length[i]))
        {
            say(s, "Track %d cannot hold \"%s\"", i + 1, t->Data);
            return PARAM_ERROR;
        }
        tracks++;
    }
    if (!tracks)
    {
        say(s, "No track to encode");
        return PARAM_ERROR;
    }
    take_card(s, AT_ENCODER);
    for (int i = 0; i < 3; i++)
        if (length[i])
        {
            memcpy(s->tracks[i], mag->Track[i].Data, length[i]);
            s->tracks[i][length[i]] = 0;
        }
    say(s, "Encoded %d track(s)", tracks);
    return SUCCESS;
}

RET ID_ReadMagTracks(void *h, void *data, uint8_t spec, uint8_t mask)
{
    SESSION_OR(h, INVALID_SESSION);
    int found = 0;

    if (!data || spec > 2 || mask == 0 || mask > 7)
        return PARAM_ERROR;
    take_card(s, AT_ENCODER);
    for (int i = 0; i < 3; i++)
        found += (mask & (1 << i)) && s->tracks[i][0];
    if (!found)
    {
        s->status = STATUS_ERROR;
        say(s, "No data read from the magnetic stripe");
        return READ_ERROR;
    }
    if (s->type == TYPE_ULTIMA || s->type == TYPE_RIOPRO360)
    {
        MAGDATA2 *d = data;
        memset(d, 0, sizeof *d);
        for (int i = 0; i < 3; i++)
            if (mask & (1 << i))
                strcpy(d->tk[i], s->tracks[i]);
        return SUCCESS;
    }
    MAGDATA *d = data;
    int32_t *pass = &d->tk1_pass, *len = &d->tk1_len;
    memset(d, 0, sizeof *d);
    for (int i = 0; i < 3; i++)
        if (mask & (1 << i))
        {
            strcpy(d->tk[i], s->tracks[i]);
            len[i] = (int32_t)strlen(s->tracks[i]);
            pass[i] = len[i] > 0;
            d->msg_len += len[i];
        }
    return SUCCESS;
}

RET ID_ReadMag(void *h, void *data, uint8_t spec)
{
    return ID_ReadMagTracks(h, data, spec, 7);
}

/* --- HoloKote ----------------------------------------------------------------------------- */

int32_t ID_HoloKoteCount(void *h)
{
    SESSION_OR(h, INVALID_SESSION);
    return HK_SLOTS;
}

RET ID_HoloKoteIdentityW(void *h, uint8_t slot, uint16_t *identity, int32_t *size)
{
    SESSION_OR(h, INVALID_SESSION);
    char name[32];

    if (slot >= HK_SLOTS)
        return PARAM_ERROR;
    snprintf(name, sizeof name, "HoloKote image %d", slot + 1);
    return give(name, identity, size, 1);
}

/* Each slot: a 256-byte key holding its identity, then its preview packed one bit a pixel, most
 * significant bit first, with no row padding: diagonal bands whose width grows with the slot. */
RET ID_HoloKotePreview(void *h, uint8_t *previews, int32_t *size)
{
    SESSION_OR(h, INVALID_SESSION);
    const int32_t record = HK_KEY_SIZE + HK_IMAGE_SIZE, need = HK_SLOTS * record;
    RET ret = room(previews, size, need);

    if (ret)
        return ret;
    memset(previews, 0, need);
    for (int slot = 0; slot < HK_SLOTS; slot++)
    {
        uint8_t *key = previews + slot * record, *image = key + HK_KEY_SIZE;
        snprintf((char *)key, HK_KEY_SIZE, "HoloKote image %d", slot + 1);
        for (int n = 0; n < PREVIEW_WIDTH * PREVIEW_HEIGHT; n++)
            if (((n % PREVIEW_WIDTH + n / PREVIEW_WIDTH) / (8 * (slot + 1))) % 2 == 0)
                image[n / 8] |= (uint8_t)(0x80 >> (n % 8));
    }
    return SUCCESS;
}
