/*
 * Declares every entry point the wrappers call in BeldaRel.dll, all StdCall with ExactSpelling, so
 * each name must match the DLL export exactly; each returns an int status compared against
 * ObvabexConstant.status. Handles chain through them: BeldaRel_Initialize writes the SDK handle,
 * BeldaRel_Printer_OpenW takes it and writes a printer handle, and the printer, encoder and
 * magnetic-encoder functions take that printer handle. The setting functions take a devMode
 * pointer instead, held by ObvabexSettings. Pointer parameters are filled by the native side, so
 * the wrappers pin their targets with fixed for the duration of each call.
 */
using System;
using System.Runtime.InteropServices;


namespace BeldaRel
{
    /// <summary>
    /// Basic API function declarations for Obvabex SDK
    /// </summary>
    class NativeMethods
    {
        /// <summary>
        /// pSDK points at the BeldaRel.hSDK field, pinned by the wrapper, and receives the new SDK
        /// handle.
        /// </summary>
        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Initialize(System.IntPtr* pSDK);

        /// <summary>
        /// The handle is passed by value; BeldaRel.Uninitialize zeroes its field in a finally block
        /// whatever this returns.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Uninitialize(System.IntPtr hSDK);

        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_GetVersion(System.IntPtr hSDK, ushort* puiVer);

        /// <summary>
        /// Both strings go across as NUL-terminated UTF-16. The W suffix is part of the exact
        /// export name. The wrapper builds an ObvabexPrinter from phPrinter only when this returns
        /// success.
        /// </summary>
        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Printer_OpenW(System.IntPtr hSDK, [MarshalAs(UnmanagedType.LPWStr)]string printerName, [MarshalAs(UnmanagedType.LPWStr)]string portName, System.IntPtr* phPrinter);

        /// <summary>
        /// ObvabexPrinter.Close zeroes its handle afterwards, so a later Close or the finalizer
        /// does not pass the same handle here again.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Printer_Close(System.IntPtr hPrinter);

        /// <summary>
        /// The 32-bit value written here is a bitmask tested against ObvabexConstant.hardware.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Printer_GetHardware(System.IntPtr hPrinter, uint* puiHardware);

        /// <summary>
        /// The four out pointers are filled in the order base, main, encoder, heat roller; the
        /// wrapper pins all four in one fixed statement.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Printer_GetFirmware(System.IntPtr hPrinter, ushort* puiRevBase, ushort* puiRevMain, ushort* puiRevEncoder, ushort* puiRevHeatRoller);

        /// <summary>
        /// The native side fills the structure in place, so BELDAREL_PRINTERSTATUS must keep the
        /// native field order, sizes and padding.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Printer_GetStatus(System.IntPtr hPrinter, BELDAREL_PRINTERSTATUS* pprnStatus);

        /// <summary>
        /// iArea takes a ObvabexConstant.transfer value.
        /// </summary>
        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Encoder_Transfer(System.IntPtr hPrinter, int iArea);

        /// <summary>
        /// iRelease takes a ObvabexConstant.transferRelease value.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Encoder_Release(System.IntPtr hPrinter, int iRelease);

        /// <summary>
        /// pbData is passed as a pointer to its first element, and cbData alone tells the native
        /// side how many bytes to use; the managed side does not check cbData against the array
        /// length.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_MagEncoder_WriteTrack(System.IntPtr hPrinter, int iTrack, int cbData, byte[] pbData);

        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_MagEncoder_WriteTracks(System.IntPtr hPrinter);

        /// <summary>
        /// pbData must be allocated by the caller, since the wrapper passes it unchanged; [Out]
        /// copies the bytes written natively back into that array.
        /// </summary>
        [DllImport("BeldaRel.dll", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_MagEncoder_ReadTrack(System.IntPtr hPrinter, int iTrack, [In, Out] int* pcbData, [Out] byte[] pbData);

        /// <summary>
        /// The value crosses as unsigned 32-bit; the handle here is the devMode pointer, not a
        /// printer handle.
        /// </summary>
        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Setting_IntegerSetW(System.IntPtr devMode, int iDevModeField, int iCardSide, uint uiValue);

        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Setting_IntegerGetW(System.IntPtr devMode, int iDevModeField, int iCardSide, uint* uiValue);

        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Setting_StringSetW(System.IntPtr devMode, int iDevModeField, int iCardSide, [In] char[] pszValue);

        /// <summary>
        /// cc is the buffer capacity in characters; ObvabexSettings.Get passes 256 and then cuts
        /// the string at the first NUL.
        /// </summary>
        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Setting_StringGetW(System.IntPtr devMode, int iDevModeField, int iCardSide, int cc, [Out] char[] pszValue);

        /// <summary>
        /// RECT must stay four Int32 fields in left, top, right, bottom order, 16 bytes, to match
        /// the native layout.
        /// </summary>
        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Setting_RectSetW(System.IntPtr devMode, int iDevModeField, int iCardSide, int index, RECT* prcl);

        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern unsafe int BeldaRel_Setting_RectGetW(System.IntPtr devMode, int iDevModeField, int iCardSide, int index, RECT* prcl);

        /// <summary>
        /// iTrack may combine ObvabexConstant.magTrack flags, for example track1_ISO | track2_ISO =
        /// 0x0005.
        /// </summary>
        [DllImport("BeldaRel.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        internal static extern int BeldaRel_Setting_MagEncodeW(System.IntPtr devMode, int iTrack, int cc, [In] byte[] pbData);
    }
}
