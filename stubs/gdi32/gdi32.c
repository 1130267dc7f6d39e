/*
 * Stand-in for CreateDC of Windows GDI (gdi32.dll), as SDKShim.SDK calls it to open a session by
 * printer name. Built by gcc as gdi32.dll.so; there is no printer spooler behind it.
 */
#include <stdlib.h>
#include <string.h>
#include "gdi32.h"

/* A DC for the WINSPOOL driver and a non-empty printer name; NULL otherwise. */
void *CreateDC(const char *driver, const char *device, const char *output, const void *init)
{
    STUB_DC *dc;

    (void)output;
    (void)init;
    if (!driver || strcmp(driver, "WINSPOOL") != 0 || !device || !*device
        || strlen(device) >= sizeof dc->device)
        return NULL;
    dc = calloc(1, sizeof *dc);
    if (dc)
        strcpy(dc->device, device);
    return dc;
}
