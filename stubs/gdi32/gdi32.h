/*
 * Stand-in for the device context of Windows GDI (gdi32.dll), shared by the gdi32.dll and
 * magapi.dll stand-ins: a printer DC holds the name of the printer it was made for.
 */
#ifndef STUB_GDI32_H
#define STUB_GDI32_H

typedef struct
{
    char device[256];
} STUB_DC;

#endif
