/*
 * Wraps a native card-printer library in one static class whose DllImport declarations and
 * sequential-layout types mirror the native calls and structs. ID_OpenSession yields a session
 * handle, from a device context or a printer name, and most other calls take it as hSession.
 * String and buffer results use two calls: the first, with no buffer, returns MoreData and a size,
 * and the second fills a buffer that large. Drawing wrappers turn System.Drawing colours and
 * rectangles into private marshalled layouts. The preview wrappers slice a native byte buffer into
 * per-slot records and repack each image as a 1bpp Bitmap.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace SDKShim
{
    /// <summary>
    /// Holds only static members and nested types and keeps no instance state. The hSession handle
    /// is therefore all that links one call to the next, and the caller owns it from ID_OpenSession
    /// to ID_CloseSession.
    /// </summary>
    public class SDK
    {
        /// <summary>
        /// Being a sequential class, it is passed by reference. The native side sees a 16-byte
        /// block of four 32-bit parts in declaration order, so the caller allocates the object
        /// before ID_SDKVersion and reads it afterwards.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SDKVersion
        {
            /// <summary>
            /// UnmanagedType.U4 treats the int as an unsigned 32-bit value of the same width, so a
            /// native value above int.MaxValue reads back here as a negative number. The same holds
            /// for every U4 int field in this file.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int Major;
            [MarshalAs(UnmanagedType.U4)]
            public int Minor;
            [MarshalAs(UnmanagedType.U4)]
            public int Build;
            [MarshalAs(UnmanagedType.U4)]
            public int Private;
        };

        /// <summary>
        /// Gives the 20-character Unicode buffer its own struct so it can be embedded by value in
        /// PrinterInfo. With CharSet.Unicode the inline buffer is 40 bytes, two per character.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SZVersion
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string Version;
        };

        /// <summary>
        /// Field order and fixed string sizes define the native struct that ID_PrinterInfo fills.
        /// Adding, removing or resizing a field shifts every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PrinterInfo
        {
            /// <summary>
            /// UnmanagedType.Bool maps to the 4-byte Win32 BOOL, so any nonzero native value reads
            /// as true. The other Bool fields in these layouts also take 4 bytes each.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool bPrinterConnected;
            [MarshalAs(UnmanagedType.U4)]
            public int eModel;
            /// <summary>
            /// PrinterInfo has no CharSet, so the default ANSI marshalling applies and this buffer
            /// is 30 bytes. Each 20-character serial field is likewise 20 bytes, one byte per
            /// character.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
            public string sModel;
            [MarshalAs(UnmanagedType.U4)]
            public int ePrintheadType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sPrinterSerial;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sPrintheadSerial;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sPCBSerial;
            /// <summary>
            /// Embedded as a fixed 20-character Unicode buffer through SZVersion, while the other
            /// strings in this class use the class default charset.
            /// </summary>
            public SZVersion Firmware;
            [MarshalAs(UnmanagedType.U4)]
            public int iDummy1;
            [MarshalAs(UnmanagedType.U4)]
            public int iDummy2;
            [MarshalAs(UnmanagedType.U4)]
            public int iSmartOffset;
            /// <summary>
            /// Typed as the InfoMask flag set, so the encoder bits can be isolated with a mask. For
            /// example, iBitFields &amp; InfoMask.EncodeMode keeps only bits within 0x23 and drops
            /// EraseSpeed, EjectMode and HorzEject.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public InfoMask iBitFields;
            [MarshalAs(UnmanagedType.U4)]
            public int iDensity;
            [MarshalAs(UnmanagedType.U4)]
            public int iHandFeed;
            [MarshalAs(UnmanagedType.U4)]
            public int iCardsPrinted;
            [MarshalAs(UnmanagedType.U4)]
            public int iCardsOnPrinthead;
            [MarshalAs(UnmanagedType.U4)]
            public int iDyePanelsPrinted;
            [MarshalAs(UnmanagedType.U4)]
            public int iCleansSinceShipped;
            [MarshalAs(UnmanagedType.U4)]
            public int iDyePanelsSinceClean;
            [MarshalAs(UnmanagedType.U4)]
            public int iCardsSinceClean;
            [MarshalAs(UnmanagedType.U4)]
            public int iCardsBetweenCleans;
            [MarshalAs(UnmanagedType.U4)]
            public int iPrintHeadPosn;
            [MarshalAs(UnmanagedType.U4)]
            public int iImageStartPosn;
            [MarshalAs(UnmanagedType.U4)]
            public int iImageEndPosn;
            [MarshalAs(UnmanagedType.U4)]
            public int iMajorError;
            [MarshalAs(UnmanagedType.U4)]
            public int iMinorError;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sTagUID;
            [MarshalAs(UnmanagedType.U4)]
            public int iShotsOnFilm;
            [MarshalAs(UnmanagedType.U4)]
            public int iShotsUsed;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sDyeFilmType;
            [MarshalAs(UnmanagedType.U4)]
            public int iColourLength;
            [MarshalAs(UnmanagedType.U4)]
            public int iResinLength;
            [MarshalAs(UnmanagedType.U4)]
            public int iOvercoatLength;
            [MarshalAs(UnmanagedType.U4)]
            public int eDyeFlags;
            [MarshalAs(UnmanagedType.U4)]
            public int iCommandCode;
            [MarshalAs(UnmanagedType.U4)]
            public int iDOB;
            [MarshalAs(UnmanagedType.U4)]
            public int eDyeFilmManuf;
            [MarshalAs(UnmanagedType.U4)]
            public int eDyeFilmProg;
        };

        /// <summary>
        /// Alternative layout for the same ID_PrinterInfo entry point. The caller must pick the
        /// overload that matches the connected printer type, or the fields are read from the wrong
        /// offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class UltimaInfo
        {
            /// <summary>
            /// UltimaInfo also has no CharSet, so each 32-character name buffer is 32 ANSI bytes.
            /// On the way back, each buffer is read up to its first null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string firmware_version;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string printer_serial;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string model_name;
            [MarshalAs(UnmanagedType.U4)]
            public int   printer_partner_code;
            [MarshalAs(UnmanagedType.U4)]
            public int   capability_flags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string manufacturer;
            [MarshalAs(UnmanagedType.U4)]
            public int transfer_target_temperature;
            [MarshalAs(UnmanagedType.U4)]
            public int transfer_actual_temperature;
            [MarshalAs(UnmanagedType.U4)]
            public int   total_cards;
            [MarshalAs(UnmanagedType.U4)]
            public int   total_panels;
            [MarshalAs(UnmanagedType.U4)]
            public int   cards_on_printhead;
            [MarshalAs(UnmanagedType.U4)]
            public int   panels_on_printhead;
            [MarshalAs(UnmanagedType.U4)]
            public int   cards_low;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string colour_name;
            [MarshalAs(UnmanagedType.U4)]
            public int   colour_total_prints;
            [MarshalAs(UnmanagedType.U4)]
            public int   colour_prints_remaining;
            [MarshalAs(UnmanagedType.U4)]
            public int   colour_partner_code;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string transfer_name;
            [MarshalAs(UnmanagedType.U4)]
            public int   transfer_total_prints;
            [MarshalAs(UnmanagedType.U4)]
            public int   transfer_prints_remaining;
            [MarshalAs(UnmanagedType.U4)]
            public int   transfer_partner_code;
            [MarshalAs(UnmanagedType.U4)]
            public int   error_code;
            [MarshalAs(UnmanagedType.U4)]
            public int   error_context;
            [MarshalAs(UnmanagedType.U4)]
            public int   cards_between_prompts;
            [MarshalAs(UnmanagedType.U4)]
            public int   cleaning_overdue;
            [MarshalAs(UnmanagedType.U4)]
            public int   cards_since_clean;
            [MarshalAs(UnmanagedType.U4)]
            public int   panels_since_clean;
            [MarshalAs(UnmanagedType.U4)]
            public int   cleaning_cycles;
            [MarshalAs(UnmanagedType.U4)]
            public int   laminate_actual_temperature;
            [MarshalAs(UnmanagedType.U4)]
            public int   laminate_target_temperature;
            [MarshalAs(UnmanagedType.U4)]
            public int   laminate_type;
            [MarshalAs(UnmanagedType.U4)]
            public int   card_speed;
            /// <summary>
            /// A char marshalled with UnmanagedType.U1 occupies a single byte in the native layout,
            /// not the two bytes a managed char holds.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public char  reserved;
        }

        #region DLLExports
        /// <summary>
        /// Sends the Response as one byte, 0 for OK and 1 for Cancel, and returns a Return code
        /// like most calls here.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ErrorResponse")]
        public static extern Return ID_ErrorResponse(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Response Param);

        /// <summary>
        /// Returns the connection kind directly as a one-byte enum instead of a Return code, so the
        /// result is the value itself.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ConnectionType")]
        public static extern ConnectionType ID_ConnectionType(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrinterType")]
        public static extern PrinterType ID_PrinterType(IntPtr hSession);

        /// <summary>
        /// Returns a 32-bit Model flag set that can combine a model bit with capability bits, while
        /// ID_PrinterType above returns a single byte value.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrinterModel")]
        public static extern Model ID_PrinterModel(IntPtr hSession);

        /// <summary>
        /// Private; reached only through ID_LastMessage. That wrapper first passes a null
        /// StringBuilder with zero size, then a sized buffer; dwBufferSize goes by reference so the
        /// library can report and use the length.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_LastMessageW")]
        private static extern Return ID_LastMessageW(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder Message, ref int dwBufferSize);

        /// <summary>
        /// Returns the int-backed PrinterStatus directly as a 32-bit value rather than a Return
        /// code.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrinterStatus")]
        public static extern PrinterStatus ID_PrinterStatus(IntPtr hSession);

        /// <summary>
        /// Status is a ref to a 4-byte BOOL marshalled both ways, so the library can read the
        /// caller's value and write back its own. TempID goes as one byte: Transfer is 0 and
        /// Laminator is 1.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_Temperature")]
        public static extern Return ID_Temperature(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Temperature TempID, [In, Out, MarshalAs(UnmanagedType.Bool)] ref bool Status);

        /// <summary>
        /// LPStruct with In and Out passes a pointer to a native copy of the caller's PrinterInfo
        /// and copies every field back after the call. The object must therefore be allocated
        /// before the call and is read afterwards.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrinterInfo")]
        public static extern Return ID_PrinterInfo(IntPtr hSession, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PrinterInfo prninfo);

        /// <summary>
        /// Overload of the same native entry point taking the UltimaInfo layout. The overload is
        /// chosen by the struct type passed in.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrinterInfo")]
        public static extern Return ID_PrinterInfo(IntPtr hSession, [In, Out, MarshalAs(UnmanagedType.LPStruct)] UltimaInfo prninfo);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_MoveCard")]
        public static extern Return ID_MoveCard(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] CardPosition Position);

        /// <summary>
        /// Private; ID_HoloKoteIdentity calls it twice with the same slot byte. The first call
        /// passes a null buffer to get Size, the second a buffer of that capacity.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_HoloKoteIdentityW")]
        private static extern Return ID_HoloKoteIdentityW(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] byte SlotNo, [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder Message, [In, Out, MarshalAs(UnmanagedType.U4)] ref int Size);

        /// <summary>
        /// Bound by EntryPoint to the native ID_OpenSession under a private name so both public
        /// ID_OpenSession overloads can share it. The library writes the new handle into hSession,
        /// and dwFlags goes as one byte, Normal (0) or Quiet (1).
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_OpenSession")]
        private static extern Return SDK_OpenSession(IntPtr hDC, [Out] out IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Config dwFlags);

        /// <summary>
        /// No CharSet or ExactSpelling is given, so the runtime marshals these strings as ANSI and
        /// binds to the ANSI form of CreateDC exported by gdi32. ID_OpenSession passes lpszOutput
        /// as null and lpInitData as a zero pointer.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateDC")]
        private static extern IntPtr CreateDC(
            string lpszDriver, 
            string lpszDevice,
            string lpszOutput, 
            IntPtr lpInitData);

        /// <summary>
        /// Takes the handle returned by ID_OpenSession. Nothing in this class clears the caller's
        /// copy, so that IntPtr still holds the old value after closing.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CloseSession")]
        public static extern Return ID_CloseSession(IntPtr hSession);

        /// <summary>
        /// dwMode selects ChipCard (0) or Contactless (1) as one byte, and Param is a second byte
        /// passed through as given.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_FeedCard")]
        public static extern Return ID_FeedCard(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] FeedMode dwMode, [In, MarshalAs(UnmanagedType.U1)] byte Param);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_EjectCard")]
        public static extern Return ID_EjectCard(IntPtr hSession);

        /// <summary>
        /// Binds to the ANSI export, so CommandString becomes a null-terminated single-byte string
        /// in the system code page. Characters that code page cannot represent may be altered
        /// during conversion.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_GeneralCommandA")]
        public static extern Return ID_GeneralCommand(IntPtr hSession, [MarshalAs(UnmanagedType.LPStr)] String CommandString);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_WaitForPrinter")]
        public static extern Return ID_WaitForPrinter(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrepareForPrint")]
        public static extern Return ID_PrepareForPrint(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_WaitPrintComplete")]
        public static extern Return ID_WaitPrintComplete(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrintTestCard")]
        public static extern Return ID_PrintTestCard(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CleanPrinter")]
        public static extern Return ID_CleanPrinter(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_RestartPrinter")]
        public static extern Return ID_RestartPrinter(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_FlipCard")]
        public static extern Return ID_FlipCard(IntPtr hSession);

        /// <summary>
        /// All five ints go as 32-bit values in the order shown: iCount first, then iBotLX, iBotLY,
        /// iTopRX and iTopRY.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_EraseCard")]
        public static extern Return ID_EraseCard(IntPtr hSession, [In, MarshalAs(UnmanagedType.U4)] int iCount, [In, MarshalAs(UnmanagedType.U4)] int iBotLX, [In, MarshalAs(UnmanagedType.U4)] int iBotLY, [In, MarshalAs(UnmanagedType.U4)] int iTopRX, [In, MarshalAs(UnmanagedType.U4)] int iTopRY);

        /// <summary>
        /// Takes no session handle, so it can be called before ID_OpenSession. It returns a plain
        /// byte, not a Return code.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_SDKBits")]
        public static extern byte ID_SDKBits();

        /// <summary>
        /// [Out] alone means the SDKVersion contents are not sent in. The library writes the four
        /// parts, and the marshaller copies them back into the caller's object.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_SDKVersion")]
        public static extern Return ID_SDKVersion(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPStruct)] SDKVersion SDKVersion);

        /// <summary>
        /// Writes a device context handle for the chosen canvas into hDC. ID_CanvasDelete takes the
        /// same Canvas value, and both send it as one byte, Front (0) through BackResin (3).
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CanvasInit")]
        public static extern Return ID_CanvasInit(IntPtr hSession, [Out] out IntPtr hDC, [In, MarshalAs(UnmanagedType.U1)] Canvas CanvasID);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CanvasDelete")]
        public static extern Return ID_CanvasDelete(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Canvas CanvasID);

        /// <summary>
        /// Private; reached through ID_DrawText, which builds the SDKTextDef. The W export matches
        /// the LPWStr string fields, so text and font name travel as UTF-16.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_DrawTextW")]
        private static extern Return SDK_DrawText(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Canvas CanvasID, [In, MarshalAs(UnmanagedType.LPStruct)] SDKTextDef Text);

        /// <summary>
        /// Private; ID_DrawMagText copies a MagText into SDKMagText, whose Text is a wide string
        /// for this W export, and passes the side as one byte.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_DrawMagTextW")]
        private static extern Return SDK_DrawMagText(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, MarshalAs(UnmanagedType.LPStruct)] SDKMagText Defn);

        /// <summary>
        /// Private; ID_DrawShape fills SDKShapeDef from a ShapeDef, converting the colours and the
        /// Rectangle into edges first.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_DrawShape")]
        private static extern Return SDK_DrawShape(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Canvas CanvasID, [In, MarshalAs(UnmanagedType.LPStruct)] SDKShapeDef ShapeDef);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_DrawLine")]
        private static extern Return SDK_DrawLine(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Canvas CanvasID, [In, MarshalAs(UnmanagedType.LPStruct)] SDKLineDef LineDef);

        /// <summary>
        /// Public and called directly, because ImageDef already has a marshalled layout with no
        /// System.Drawing types to convert. Filename is sent as a wide string.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_DrawImageW")]
        public static extern Return ID_DrawImage(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Canvas CanvasID, [In, MarshalAs(UnmanagedType.LPStruct)] ImageDef Image);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrintCard")]
        public static extern Return ID_PrintCard(IntPtr hSession);

        /// <summary>
        /// pDevmode is a raw pointer, so the caller provides unmanaged memory of at least size
        /// bytes. ID_UpdateDevmode shows the sequence: a zero pointer first to learn the size, then
        /// an allocated block.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_GetDevmode")]
        public static extern Return ID_GetDevmode(IntPtr hSession, IntPtr pDevmode, [In, Out, MarshalAs(UnmanagedType.U4)] ref int size);

        /// <summary>
        /// [In, Out] LPStruct marshalling copies the PrintSetting object to the library and back on
        /// every call. This serves both Action values: fields are set before a Write and inspected
        /// after a Read.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrintSettings")]
        public static extern Return ID_PrintSettings(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PrintSetting PrintSetting);

        /// <summary>
        /// Returns the width as a plain int, not a Return code; ID_CardHeight below works the same
        /// way.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CardWidth")]
        public static extern int ID_CardWidth(IntPtr hSession);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CardHeight")]
        public static extern int ID_CardHeight(IntPtr hSession);

        /// <summary>
        /// Uses the same Action pattern, with the side added as a single byte before the struct;
        /// CardSetting is copied in and out.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CardSettings")]
        public static extern Return ID_CardSettings(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, Out, MarshalAs(UnmanagedType.LPStruct)] CardSetting CardSetting);

        /// <summary>
        /// AreaHoleType selects Area (0) or Hole (1), and AreaHoleNo picks which one of that kind;
        /// both are single bytes. The Area object carries the region as left, width, bottom and
        /// height.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_AreaHole")]
        public static extern Return ID_AreaHole(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, MarshalAs(UnmanagedType.U1)] AreaHole AreaHoleType, [In, MarshalAs(UnmanagedType.U1)] byte AreaHoleNo, [In, Out, MarshalAs(UnmanagedType.LPStruct)] Area AreaHole);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ResinOptions")]
        public static extern Return ID_ResinOptions(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, Out, MarshalAs(UnmanagedType.LPStruct)] ResinOptions Options);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ResinArea")]
        public static extern Return ID_ResinArea(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, MarshalAs(UnmanagedType.U1)] byte AreaID, [In, Out, MarshalAs(UnmanagedType.LPStruct)] Area Resin);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_HoloKote")]
        public static extern Return ID_HoloKote(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, Out, MarshalAs(UnmanagedType.LPStruct)] HoloKote HoloKote);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_HoloPatch")]
        public static extern Return ID_HoloPatch(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] HoloPatch HoloPatch);

        /// <summary>
        /// Correction is an enum passed by reference as one byte, so the library can write a value
        /// back into the caller's variable.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ColourCorrection")]
        public static extern Return ID_ColourCorrection(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref Correction Correction);

        /// <summary>
        /// Sharpness is a signed byte (I1), so it carries values from -128 to 127, unlike the
        /// unsigned U1 values around it.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_Sharpness")]
        public static extern Return ID_Sharpness(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.I1)] ref sbyte Sharpness);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrintSpeed")]
        public static extern Return ID_PrintSpeed(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref PrintSpeed PrintSpeed);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PowerLevel")]
        public static extern Return ID_PowerLevel(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] PowerLevel PowerLevel);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_Rewritable")]
        public static extern Return ID_Rewritable(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] Rewritable Rewritable);

        /// <summary>
        /// RewritableArea is exposed as an overload of ID_Rewritable taking a side and area number.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_RewritableArea")]
        public static extern Return ID_Rewritable(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, MarshalAs(UnmanagedType.U1)] byte AreaID, [In, Out, MarshalAs(UnmanagedType.LPStruct)] Area RewriteArea);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_GUIControl")]
        public static extern Return ID_GUIControl(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] GUIControl Control);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_HandFeed")]
        public static extern Return ID_HandFeed(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref HandFeed HandFeed);

        /// <summary>
        /// Param is one unsigned byte by reference, so the value range here is 0 to 255.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_SmartOffset")]
        public static extern Return ID_SmartOffset(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref byte Param);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_SmartMode")]
        public static extern Return ID_SmartMode(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref SmartMode pSmartMode);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_EraseSpeed")]
        public static extern Return ID_EraseSpeed(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref EraseSpeed pEraseSpeed);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_EjectMode")]
        public static extern Return ID_EjectMode(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref EjectMode pEjectMode);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_HorzEject")]
        public static extern Return ID_HorzEject(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U1)] ref HorzEject pHorzEject);

        /// <summary>
        /// IPData carries addresses as 32-bit ints, with the MAC address split across MACAddrHi and
        /// MACAddrLo. The struct is copied in and out.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_IPSettings")]
        public static extern Return ID_IPSettings(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] IPData pIPData);

        /// <summary>
        /// Binds to the ANSI export, so both passwords go as null-terminated single-byte strings.
        /// Command selects Set (0) or Use (1).
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PasswordA")]
        public static extern Return ID_Password(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Password Command, [MarshalAs(UnmanagedType.LPStr)] string Password1, [MarshalAs(UnmanagedType.LPStr)] string Password2);

        /// <summary>
        /// ControlFlags is sent as a 32-bit value by reference, so flags can be combined;
        /// EncodeOnly | ISO7810 sends 3.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_Control")]
        public static extern Return ID_Control(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U4)] ref ControlFlags Param);

        /// <summary>
        /// ColorAdjustment is twelve 16-bit fields copied in and out as one 24-byte block.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ColourAdjust")]
        public static extern Return ID_ColourAdjust(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] ColorAdjustment ColourAdj);

        /// <summary>
        /// Both the Area object and the Correction byte are marshalled in and out. One call
        /// therefore carries a region and its correction mode together, for the area chosen by
        /// SideID and AreaNo.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ColourArea")]
        public static extern Return ID_ColourArea(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Side SideID, [In, MarshalAs(UnmanagedType.U1)] byte AreaNo, [In, Out, MarshalAs(UnmanagedType.LPStruct)] Area Area, [In, Out, MarshalAs(UnmanagedType.U1)] ref Correction Correction);

        /// <summary>
        /// The A export matches MagTrack.Data, which is marshalled as an LPStr, so track data goes
        /// as single-byte strings. MagDef is sent in only, with no copy back.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_EncodeMagA")]
        public static extern Return ID_EncodeMag(IntPtr hSession, [In, MarshalAs(UnmanagedType.LPStruct)] MagDef pMagDef);

        /// <summary>
        /// Two overloads share this export and differ only in the buffer type. MagData is 548 bytes
        /// with eight 32-bit header fields; MagData2 is three 112-byte strings, 336 bytes. The
        /// compiler picks one from the argument's type, and [Out] means nothing is copied in.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ReadMag")]
        public static extern Return ID_ReadMag(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPStruct)] MagData pData, [In, MarshalAs(UnmanagedType.U1)] EncodingSpec iEncodingSpec);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ReadMag")]
        public static extern Return ID_ReadMag(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPStruct)] MagData2 pData, [In, MarshalAs(UnmanagedType.U1)] EncodingSpec iEncodingSpec);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ReadMagTracks")]
        public static extern Return ID_ReadMagTracks(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPStruct)] MagData pData, [In, MarshalAs(UnmanagedType.U1)] EncodingSpec iEncodingSpec, [In, MarshalAs(UnmanagedType.U1)] byte Tracks);

        /// <summary>
        /// The byte and TrackID overloads both send one byte, and TrackID is a flag set, so Track1
        /// | Track3 asks for tracks 1 and 3.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ReadMagTracks")]
        public static extern Return ID_ReadMagTracks(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPStruct)] MagData pData, [In, MarshalAs(UnmanagedType.U1)] EncodingSpec iEncodingSpec, [In, MarshalAs(UnmanagedType.U1)] TrackID Tracks);
        
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ReadMagTracks")]
        public static extern Return ID_ReadMagTracks(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPStruct)] MagData2 pData, [In, MarshalAs(UnmanagedType.U1)] EncodingSpec iEncodingSpec, [In, MarshalAs(UnmanagedType.U1)] byte Tracks);
        
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_ReadMagTracks")]
        public static extern Return ID_ReadMagTracks(IntPtr hSession, [Out, MarshalAs(UnmanagedType.LPStruct)] MagData2 pData, [In, MarshalAs(UnmanagedType.U1)] EncodingSpec iEncodingSpec, [In, MarshalAs(UnmanagedType.U1)] TrackID Tracks);

        /// <summary>
        /// Param is a 32-bit value passed by reference, read or written according to ReadWrite.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_MagStart")]
        public static extern Return ID_MagStart(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.U4)] ref int Param);

        /// <summary>
        /// Location is one byte by reference, and the library writes the card's position back into
        /// it, Unknown (0) through Encoder (3).
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_CardLocation")]
        public static extern Return ID_CardLocation(IntPtr hSession, [In, Out, MarshalAs(UnmanagedType.U1)] ref CardLocation Location);

        /// <summary>
        /// Returns the slot count as a plain int. Both ID_HoloKotePreview wrappers read it and
        /// treat a negative result as a Return code.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_HoloKoteCount")]
        public static extern int ID_HoloKoteCount(IntPtr hSession);

        /// <summary>
        /// Private. A null array with size 0 is the size query; ID_HoloKotePreview then passes a
        /// byte array of the reported length.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_HoloKotePreview")]
        private static extern Return SDK_HoloKotePreview(
            IntPtr hSession, 
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U1)] byte[] previews, 
            [In, Out, MarshalAs(UnmanagedType.U4)] ref int size);

        /// <summary>
        /// ID goes as one byte holding its ordinal value, and Param is a 32-bit value by reference.
        /// ID_AccessBool below does the same with a 4-byte BOOL.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_AccessInt")]
        public static extern Return ID_AccessInt(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Pro360Param ID, [In, Out, MarshalAs(UnmanagedType.U4)] ref int Param);

        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_AccessBool")]
        public static extern Return ID_AccessBool(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Pro360Param ID, [In, Out, MarshalAs(UnmanagedType.Bool)] ref bool Param);

        /// <summary>
        /// Private; ID_AccessString wraps it. LPStr marshals the StringBuilder as an ANSI buffer,
        /// and with [In, Out] its current text is sent in as well as filled on return.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_AccessBuffer")]
        private static extern Return ID_AccessBuffer(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, MarshalAs(UnmanagedType.U1)] Pro360Param ID, [In, Out, MarshalAs(UnmanagedType.LPStr)] StringBuilder Message, ref int size);

        /// <summary>
        /// PrintArea uses the Area layout of left, width, bottom and height, copied in and out.
        /// </summary>
        [DllImport("magapi.dll", CallingConvention = CallingConvention.StdCall, EntryPoint = "ID_PrintableArea")]
        public static extern Return ID_PrintableArea(IntPtr hSession, [In, MarshalAs(UnmanagedType.U1)] Action ReadWrite, [In, Out, MarshalAs(UnmanagedType.LPStruct)] Area PrintArea);
        #endregion

        /// <summary>
        /// Two-call pattern: a null buffer with size 0 asks for the length and returns MoreData.
        /// Any other first result clears Message and is returned as is, so a message that is empty
        /// or absent gives no text.
        /// </summary>
        public static Return ID_LastMessage(IntPtr hSession, StringBuilder Message)
        {
            int size = 0;
            Return result = ID_LastMessageW(hSession, null, ref size);

            // Setting Capacity below the builder's current Length throws
            // ArgumentOutOfRangeException. A StringBuilder that already holds more than size
            // characters therefore fails before the second call.
            if (result == Return.MoreData)
            {
                // Capacity is set to the size reported by the library, taken as a character count
                // for the wide-string buffer.
                Message.Capacity = size;
                // The second call passes the same size by reference with a buffer now that large.
                // On return the marshaller copies the text back into Message up to its first null.
                result = ID_LastMessageW(hSession, Message, ref size);
            }
            else
            {
                // Clearing the builder means a reused StringBuilder never keeps text from an
                // earlier call when the query returns Success or an error.
                Message.Length = 0;
                size = 0;
            }
            return result;
        }

        /// <summary>
        /// Same two-call pattern as ID_LastMessage. SlotNo is cut to a byte, so values above 255
        /// wrap around, and 256 becomes slot 0.
        /// </summary>
        public static Return ID_HoloKoteIdentity(IntPtr hSession, int SlotNo, StringBuilder Message)
        {
            int size = 0;
            // The same byte cast is used on both calls, so the size query and the fetch address
            // the same slot.
            Return result = ID_HoloKoteIdentityW(hSession, (byte)SlotNo, null, ref size);

            if (result == Return.MoreData)
            {
                // The Capacity rule from ID_LastMessage applies: a Message longer than size throws
                // ArgumentOutOfRangeException here.
                Message.Capacity = size;
                result = ID_HoloKoteIdentityW(hSession, (byte)SlotNo, Message, ref size);
            }
            else
            {
                Message.Length = 0;
                size = 0;
            }

            return result;
        }

        /// <summary>
        /// Passes the caller's device context straight through, and the caller keeps ownership of
        /// hDC.
        /// </summary>
        public static Return ID_OpenSession(IntPtr hDC, out IntPtr hSession, Config dwFlags)
        {
            return SDK_OpenSession(hDC, out hSession, dwFlags);
        }

        /// <summary>
        /// Opens a session from a printer name by creating a GDI device context through the
        /// WINSPOOL driver. The DC created here is not deleted in this code.
        /// </summary>
        public static Return ID_OpenSession(string Printername, out IntPtr hSession, Config dwFlags)
        {
            // If the name does not match an installed printer, CreateDC returns IntPtr.Zero, and
            // that null handle is passed straight to the native open call.
            IntPtr hDC = CreateDC("WINSPOOL", Printername, null, IntPtr.Zero);
            return SDK_OpenSession(hDC, out hSession, dwFlags);
        }

        /// <summary>
        /// Public draw calls take System.Drawing colours and convert them into the private
        /// marshalled layout. The native side never sees a Color struct.
        /// </summary>
        public static Return ID_DrawText(IntPtr hSession, Canvas CanvasID, TextDef TextDef)
        {
            // A fresh marshalled object is built on each call, so the caller's TextDef is read but
            // never changed.
            SDKTextDef text = new SDKTextDef();
            text.Text = TextDef.Text;
            text.X = TextDef.X;
            text.Y = TextDef.Y;
            text.Angle = TextDef.Angle;
            text.FontName = TextDef.FontName;
            text.FontSize = TextDef.FontSize;
            // ToWin32 packs the colour as a COLORREF (0x00BBGGRR) and drops alpha. Red, for
            // example, becomes 0x000000FF.
            text.FontColour = ColorTranslator.ToWin32(TextDef.FontColour);
            // FontStyle here is the nested SDK.FontStyle flag enum sent as 32 bits. Its bit values
            // combine, so Bold | Underline sends 5.
            text.FontStyle = TextDef.FontStyle;
            return SDK_DrawText(hSession, CanvasID, text);
        }

        public static Return ID_DrawMagText(IntPtr hSession, Side SideID, MagText MagData)
        {
            // MagText maps one to one: Track becomes TrackNo, a 32-bit value, and Data becomes the
            // wide-string Text.
            SDKMagText magText = new SDKMagText();
            magText.TrackNo = MagData.Track;
            magText.Text = MagData.Data;
            return SDK_DrawMagText(hSession, SideID, magText);
        }

        public static Return ID_DrawShape(IntPtr hSession, Canvas CanvasID, ShapeDef ShapeDef)
        {
            SDKShapeDef shape = new SDKShapeDef();
            shape.Shape = ShapeDef.Shape;
            // Only the fill gets the transparent check. A pen of Color.Transparent goes through
            // ToWin32, which keeps its RGB of 255, 255, 255, so it is sent as 0x00FFFFFF.
            shape.PenColour = ColorTranslator.ToWin32(ShapeDef.PenColour);
            shape.PenWidth = ShapeDef.PenWidth;
            // Rectangle is converted to left/top/right/bottom edges, where Right = X + Width. A
            // 10x20 area at (5, 5) becomes 5, 5, 15, 25.
            shape.AreaLeft = ShapeDef.Area.Left;
            shape.AreaTop = ShapeDef.Area.Top;
            shape.AreaRight = ShapeDef.Area.Right;
            shape.AreaBottom = ShapeDef.Area.Bottom;
            shape.P1 = ShapeDef.P1;
            shape.P2 = ShapeDef.P2;
            shape.P3 = ShapeDef.P3;
            shape.P4 = ShapeDef.P4;
            // Only the exact Color.Transparent value maps to the library's transparent marker.
            // Other colours with alpha 0 pass through ToWin32, which drops alpha, so they are
            // drawn as an opaque RGB fill.
            if (ShapeDef.FillColour == Color.Transparent)
                shape.FillColour = SDK_Transparent;
            else
                shape.FillColour = ColorTranslator.ToWin32(ShapeDef.FillColour);
            return SDK_DrawShape(hSession, CanvasID, shape);
        }

        public static Return ID_DrawLine(IntPtr hSession, Canvas CanvasID, LineDef LineDef)
        {
            // Line colour is converted like pen colour, with alpha dropped, and the four endpoint
            // coordinates are copied unchanged.
            SDKLineDef line = new SDKLineDef();
            line.Colour = ColorTranslator.ToWin32(LineDef.Colour);
            line.Width = LineDef.Width;
            line.StartX = LineDef.StartX;
            line.StartY = LineDef.StartY;
            line.EndX = LineDef.EndX;
            line.EndY = LineDef.EndY;
            return SDK_DrawLine(hSession, CanvasID, line);
        }

        /// <summary>
        /// Field order and types here are the native layout. Reordering fields or changing a
        /// MarshalAs type breaks ID_DrawTextW.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class SDKTextDef
        {
            /// <summary>
            /// The string fields become pointers to native copies that the marshaller allocates for
            /// the call and frees afterwards, so they are valid only while ID_DrawTextW runs.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Text;
            [MarshalAs(UnmanagedType.U4)]
            public int X;
            [MarshalAs(UnmanagedType.U4)]
            public int Y;
            [MarshalAs(UnmanagedType.U4)]
            public int Angle;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string FontName;
            [MarshalAs(UnmanagedType.U4)]
            public int FontSize;
            [MarshalAs(UnmanagedType.U4)]
            public int FontColour;
            [MarshalAs(UnmanagedType.U4)]
            public FontStyle FontStyle;
        }

        /// <summary>
        /// Managed counterpart of SDKTextDef holding a System.Drawing.Color. It has no layout
        /// attributes because it is never marshalled; ID_DrawText only copies from it.
        /// </summary>
        public class TextDef
        {
            public string Text;
            public int X;
            public int Y;
            public int Angle;
            public string FontName;
            public int FontSize;
            public Color FontColour;
            /// <summary>
            /// Inside SDK the unqualified name FontStyle resolves to the nested SDK.FontStyle,
            /// which hides System.Drawing.FontStyle, so this field takes the nested flags.
            /// </summary>
            public FontStyle FontStyle;
        }

        /// <summary>
        /// Native text is a 32-bit track number followed by a pointer to a UTF-16 copy of Text,
        /// valid only for the duration of the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class SDKMagText
        {
            [MarshalAs(UnmanagedType.U4)]
            public int TrackNo;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Text;
        }

        public class MagText
        {
            public int Track;
            public string Data;
        };

        /// <summary>
        /// Shape is marshalled as one byte followed by 32-bit fields. Sequential layout pads it to
        /// 4 bytes, which the native struct is expected to match.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class SDKShapeDef
        {
            [MarshalAs(UnmanagedType.U1)]
            public Shape Shape;
            [MarshalAs(UnmanagedType.U4)]
            public int PenColour;
            [MarshalAs(UnmanagedType.U4)]
            public int PenWidth;
            [MarshalAs(UnmanagedType.U4)]
            public int FillColour;
            [MarshalAs(UnmanagedType.U4)]
            public int AreaLeft;
            [MarshalAs(UnmanagedType.U4)]
            public int AreaTop;
            [MarshalAs(UnmanagedType.U4)]
            public int AreaRight;
            [MarshalAs(UnmanagedType.U4)]
            public int AreaBottom;
            [MarshalAs(UnmanagedType.U4)]
            public int P1;
            [MarshalAs(UnmanagedType.U4)]
            public int P2;
            [MarshalAs(UnmanagedType.U4)]
            public int P3;
            [MarshalAs(UnmanagedType.U4)]
            public int P4;
        }

        /// <summary>
        /// Never marshalled. ID_DrawShape converts both Color fields and computes the native edges
        /// from the Rectangle in Area.
        /// </summary>
        public class ShapeDef
        {
            public Shape Shape;
            public Color PenColour;
            public int PenWidth;
            public Color FillColour;
            public Rectangle Area;
            public int P1;
            public int P2;
            public int P3;
            public int P4;
        }

        /// <summary>
        /// Six 32-bit fields with no strings, 24 bytes in all, so no CharSet is needed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class SDKLineDef
        {
            [MarshalAs(UnmanagedType.U4)]
            public int Colour;
            [MarshalAs(UnmanagedType.U4)]
            public int Width;
            [MarshalAs(UnmanagedType.U4)]
            public int StartX;
            [MarshalAs(UnmanagedType.U4)]
            public int StartY;
            [MarshalAs(UnmanagedType.U4)]
            public int EndX;
            [MarshalAs(UnmanagedType.U4)]
            public int EndY;
        }

        public class LineDef
        {
            public Color Colour;
            public int Width;
            public int StartX;
            public int StartY;
            public int EndX;
            public int EndY;
        }

        /// <summary>
        /// Filename becomes a pointer to a native UTF-16 copy, valid only during ID_DrawImageW,
        /// followed by four 32-bit values. The layout therefore needs no conversion step.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class ImageDef
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Filename;
            [MarshalAs(UnmanagedType.U4)]
            public int X;
            [MarshalAs(UnmanagedType.U4)]
            public int Y;
            [MarshalAs(UnmanagedType.U4)]
            public int P1;
            [MarshalAs(UnmanagedType.U4)]
            public int P2;
        }

        /// <summary>
        /// Area is stored as left, width, bottom, height rather than as a rectangle. Do not fill it
        /// from Rectangle.Top/Bottom without converting.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class Area
        {
            [MarshalAs(UnmanagedType.U4)]
            public int Left;
            [MarshalAs(UnmanagedType.U4)]
            public int Width;
            [MarshalAs(UnmanagedType.U4)]
            public int Bottom;
            [MarshalAs(UnmanagedType.U4)]
            public int Height;
        }

        /// <summary>
        /// Duplex and CopyCount take one byte each, then two padding bytes, so CardSize sits at
        /// offset 4 and the block is 8 bytes. CopyCount can hold 0 to 255.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PrintSetting
        {
            [MarshalAs(UnmanagedType.U1)]
            public Duplex Duplex;
            [MarshalAs(UnmanagedType.U1)]
            public byte CopyCount;
            [MarshalAs(UnmanagedType.U4)]
            public int CardSize;
        };

        /// <summary>
        /// Sequential layout puts ColourFormat at offset 0 and, after three padding bytes, the
        /// 4-byte Overcoat BOOL at 4. Orientation follows at 8 and Rotation at 12, 16 bytes in all.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class CardSetting
        {
            [MarshalAs(UnmanagedType.U1)]
            public ColourFormat ColourFormat;
            [MarshalAs(UnmanagedType.Bool)]
            public bool Overcoat;
            [MarshalAs(UnmanagedType.U1)]
            public Orientation Orientation;
            [MarshalAs(UnmanagedType.Bool)]
            public bool Rotation;
        }

        /// <summary>
        /// Five 4-byte BOOLs in a row make 20 bytes, and any nonzero value reads back as true.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ResinOptions
        {
            [MarshalAs(UnmanagedType.Bool)]
            public bool PicturesUseYMC;
            [MarshalAs(UnmanagedType.Bool)]
            public bool BlackText;
            [MarshalAs(UnmanagedType.Bool)]
            public bool MonoBitmaps;
            [MarshalAs(UnmanagedType.Bool)]
            public bool BlackPolygons;
            [MarshalAs(UnmanagedType.Bool)]
            public bool AllBlackIsYMC;
        };

        /// <summary>
        /// ImageID sits at offset 0 and, after padding, Map at 4. The Rotation byte is at 8 and the
        /// two BOOLs at 12 and 16, giving 20 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class HoloKote
        {
            [MarshalAs(UnmanagedType.U1)]
            public byte ImageID;
            [MarshalAs(UnmanagedType.U4)]
            public int Map;
            [MarshalAs(UnmanagedType.U1)]
            public Rotation Rotation;
            [MarshalAs(UnmanagedType.Bool)]
            public bool DisableCustomKey;
            [MarshalAs(UnmanagedType.Bool)]
            public bool UseLaminate;
        };

        /// <summary>
        /// The Position byte is followed by three padding bytes, putting the ColourHole BOOL at
        /// offset 4; the block is 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class HoloPatch
        {
            [MarshalAs(UnmanagedType.U1)]
            public byte Position;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ColourHole;
        };

        /// <summary>
        /// Three single bytes with no wider field, so no padding is added and the block is 3 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class PowerLevel
        {
            [MarshalAs(UnmanagedType.U1)]
            public byte YMC;
            [MarshalAs(UnmanagedType.U1)]
            public byte Resin;
            [MarshalAs(UnmanagedType.U1)]
            public byte Overcoat;
        };

        [StructLayout(LayoutKind.Sequential)]
        public class Rewritable
        {
            [MarshalAs(UnmanagedType.Bool)]
            public bool EraseBeforePrint;
            public Area EraseArea;
            [MarshalAs(UnmanagedType.U1)]
            public byte ErasePowerStart;
            [MarshalAs(UnmanagedType.U1)]
            public byte ErasePowerEnd;
            [MarshalAs(UnmanagedType.U1)]
            public byte WritePower;
        };

        [StructLayout(LayoutKind.Sequential)]
        public class GUIControl
        {
            [MarshalAs(UnmanagedType.Bool)]
            public bool User;
            [MarshalAs(UnmanagedType.Bool)]
            public bool Printer;
        };

        /// <summary>
        /// Mode is one byte followed by padding, then five 32-bit values from offset 4, making 24
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class IPData
        {
            [MarshalAs(UnmanagedType.U1)]
            public IPMode Mode;
            [MarshalAs(UnmanagedType.U4)]
            public int Address;
            [MarshalAs(UnmanagedType.U4)]
            public int Subnet;
            [MarshalAs(UnmanagedType.U4)]
            public int Gateway;
            [MarshalAs(UnmanagedType.U4)]
            public int MACAddrHi;
            [MarshalAs(UnmanagedType.U4)]
            public int MACAddrLo;
        };

        /// <summary>
        /// Twelve 16-bit fields with no padding make 24 bytes. Size is the first and is sent like
        /// any other field, holding whatever the caller sets. Contrast through RedGreenTint are
        /// signed shorts, so they carry negative values such as -100.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ColorAdjustment
        {
            [MarshalAs(UnmanagedType.U2)]
            public ushort Size;
            [MarshalAs(UnmanagedType.U2)]
            public CAFlags Flags;
            [MarshalAs(UnmanagedType.U2)]
            public Illuminant IlluminantIndex;
            [MarshalAs(UnmanagedType.U2)]
            public ushort RedGamma;
            [MarshalAs(UnmanagedType.U2)]
            public ushort GreenGamma;
            [MarshalAs(UnmanagedType.U2)]
            public ushort BlueGamma;
            [MarshalAs(UnmanagedType.U2)]
            public ushort ReferenceBlack;
            [MarshalAs(UnmanagedType.U2)]
            public ushort ReferenceWhite;
            [MarshalAs(UnmanagedType.U2)]
            public short Contrast;
            [MarshalAs(UnmanagedType.U2)]
            public short Brightness;
            [MarshalAs(UnmanagedType.U2)]
            public short Colorfulness;
            [MarshalAs(UnmanagedType.U2)]
            public short RedGreenTint;
        };

        /// <summary>
        /// EncodingSpec, Coercivity and Verify take one byte each before the embedded MagTrack
        /// array, whose alignment decides where the first track starts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MagDef
        {
            [MarshalAs(UnmanagedType.U1)]
            public EncodingSpec EncodingSpec;
            [MarshalAs(UnmanagedType.U1)]
            public Coercivity Coercivity;
            [MarshalAs(UnmanagedType.U1)]
            public Verify Verify;
            /// <summary>
            /// ByValArray with SizeConst MaxTracks embeds exactly three MagTrack records inline.
            /// Assigning an array of another length makes marshalling fail.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.Struct, SizeConst = MaxTracks)]
            public MagTrack[] Track = new MagTrack[MaxTracks];
        }

        /// <summary>
        /// Each track buffer is a fixed 172-character inline string. Marshalling stops at the first
        /// null, so track data containing a NUL is cut short.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MagData
        {
            /// <summary>
            /// With no CharSet the three track buffers are ANSI, 172 bytes each. After eight 32-bit
            /// fields (32 bytes) the whole block is 32 + 3 × 172 = 548 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int msv_id;
            [MarshalAs(UnmanagedType.U4)]
            public int msg_len;
            [MarshalAs(UnmanagedType.U4)]
            public int tk1_pass;
            [MarshalAs(UnmanagedType.U4)]
            public int tk2_pass;
            [MarshalAs(UnmanagedType.U4)]
            public int tk3_pass;
            [MarshalAs(UnmanagedType.U4)]
            public int tk1_len;
            [MarshalAs(UnmanagedType.U4)]
            public int tk2_len;
            [MarshalAs(UnmanagedType.U4)]
            public int tk3_len;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 172)]
            public string tk1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 172)]
            public string tk2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 172)]
            public string tk3;
        }

        public const int MagBuffSize = 112;
        private const int Width300DPI = 1036;
        private const int Height300DPI = 664;
        /// <summary>
        /// Preview dimensions are a quarter of the 300 DPI card size on each axis: 1036 / 4 = 259
        /// and 664 / 4 = 166.
        /// </summary>
        public const int PreviewWidth = 259;
        public const int PreviewHeight = 166;

        /// <summary>
        /// Inline layout of three MagBuffSize (112) character buffers. Changing MagBuffSize changes
        /// the struct size that ID_ReadMag writes into.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MagData2
        {
            /// <summary>
            /// With no CharSet these are ANSI buffers, so the block is 3 × 112 = 336 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MagBuffSize)]
            public string tk1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MagBuffSize)]
            public string tk2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MagBuffSize)]
            public string tk3;
        }

        public const int HKPreviewKeySize = 256;
        /// <summary>
        /// Holds one packed 1bpp preview of at least 259 * 166 / 8 bytes (5374.25, rounded up). The
        /// extra bytes are not read.
        /// </summary>
        public const int HKPreviewSize = 5376;

        /// <summary>
        /// The field sizes must stay equal to HKPreviewKeySize and HKPreviewSize, because
        /// ID_HoloKotePreview slices the native buffer using those constants.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class HoloKotePreview
        {
            /// <summary>
            /// The initialisers allocate both arrays up front. ID_HoloKotePreview relies on this,
            /// because it copies into the existing arrays rather than replacing them.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = HKPreviewKeySize)]
            public byte[] key = new byte[HKPreviewKeySize];
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = HKPreviewSize)]
            public byte[] image = new byte[HKPreviewSize];
        }

        public const int EscGetDevmode = 15000;
        public const int EscGetDevmodeSize = 15002;

        private const int SDK_Transparent = 5;

        public const int RGB_Gamma_Min = 2500;
        public const int RGB_Gamma_Max = 65000;
        public const int RefWhiteMin = 6000;
        public const int RefWhiteMax = 10000;
        public const int RefBlackMin = 0;
        public const int RefBlackMax = 4000;
        public const int ColourAdjMin = -100;
        public const int ColourAdjMax = 100;
        /// <summary>
        /// Also sizes MagDef.Track's ByValArray, so changing it changes the native MagDef layout as
        /// well as the array length.
        /// </summary>
        public const int MaxTracks = 3;

        /// <summary>
        /// Unlike most enums here, PrinterStatus keeps the default int base, so ID_PrinterStatus
        /// returns it as a 32-bit value.
        /// </summary>
        public enum PrinterStatus
        {
            Ready = 0,
            Busy = 1,
            Error = 2,
            Offline = 3
        };

        /// <summary>
        /// Copies the driver's DEVMODE into the PrintDocument. The first call passes a null buffer
        /// and zero size to learn the size needed, and expects MoreData.
        /// </summary>
        public static Return ID_UpdateDevmode(IntPtr hSession, ref PrintDocument pd)
        {
            int size = 0;
            Return ret;

            ret = ID_GetDevmode(hSession, IntPtr.Zero, ref size);
            if (ret != Return.MoreData)
            {
                // A Success or any error from the size query returns here with pd untouched,
                // because only MoreData leads to the fetch.
                return ret;
            }

            // SetHdevmode copies the DEVMODE contents, so the unmanaged block can be freed as soon
            // as it returns or throws.
            IntPtr devmode = Marshal.AllocHGlobal(size);
            try
            {
                // size is passed again by reference with the allocated block. Any result other
                // than Success leaves pd unchanged and is returned after the block is freed.
                ret = ID_GetDevmode(hSession, devmode, ref size);
                if (ret == Return.Success)
                {
                    pd.PrinterSettings.SetHdevmode(devmode);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(devmode);
            }
            return ret;
        }

        /// <summary>
        /// Fills caller-supplied HoloKotePreview objects using the size-query-then-fetch pattern.
        /// If the first call returns anything other than MoreData, that code is returned and
        /// nothing is copied.
        /// </summary>
        public static Return ID_HoloKotePreview(IntPtr hSession, HoloKotePreview[] previews)
        {
            int size = 0;
            Return ret = SDK_HoloKotePreview(hSession, null, ref size);

            if (ret == Return.MoreData)
            {
                // data is exactly the reported size. The copy loop below reads count × 5632 bytes
                // from it, and Array.Copy throws ArgumentException if data is shorter.
                byte[] data = new byte[size];
                ret = SDK_HoloKotePreview(hSession, data, ref size);

                if (ret == Return.Success)
                {
                    // The count is read after the data arrives, and the copy loop trusts it. The
                    // previews array must have at least count elements, each already holding
                    // allocated key and image arrays, or indexing throws.
                    int count = ID_HoloKoteCount(hSession);
                    // A negative count is a Return code passed back through the int result.
                    // Casting it to Return keeps the error value unchanged.
                    if (count < 0)
                        return (Return)count;
                    for (int i = 0; i < count; ++i)
                    {
                        // The native buffer holds count records back to back, each a 256-byte key
                        // followed by a 5376-byte image, so record i starts at i * 5632. The
                        // second record, for example, starts at 5632 and its image at 5888.
                        Array.Copy(data, i * (HKPreviewKeySize + HKPreviewSize), previews[i].key, 0, HKPreviewKeySize);
                        Array.Copy(data, (i * (HKPreviewKeySize + HKPreviewSize)) + HKPreviewKeySize, previews[i].image, 0, HKPreviewSize);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a 1bpp indexed bitmap at PreviewWidth x PreviewHeight from a row-padded bit
        /// buffer. It uses the bitmap's default two-entry palette, so which bit value shows dark is
        /// decided by that palette, not by this code.
        /// </summary>
        private static Bitmap CopyDataToBitmap(byte[] data)
        {
            // Format1bppIndexed stores 8 pixels per byte. For a 259-pixel row GDI+ pads to 36
            // bytes, the stride the caller's buffer is built for.
            Bitmap bmp = new Bitmap(PreviewWidth, PreviewHeight, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
            // LockBits with WriteOnly exposes the pixel memory at Scan0 without reading it first.
            // Marshal.Copy then writes data.Length bytes as one block, so data is expected to be
            // exactly stride × height, 5976 bytes, with rows top to bottom.
            System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, bmp.PixelFormat);

            // Copy the bits into the bitmap.
            Marshal.Copy(data, 0, bmpData.Scan0, data.Length);

            // Unlock the bits.
            bmp.UnlockBits(bmpData);
            // The returned Bitmap owns GDI+ resources and passes to the caller, who disposes it.
            return bmp;
        }

        /// <summary>
        /// Returns one bitmap per HoloKote slot. The previews array must be at least
        /// ID_HoloKoteCount long, and its elements are replaced only when the fetch returns
        /// Success.
        /// </summary>
        public static Return ID_HoloKotePreview(IntPtr hSession, Bitmap[] previews)
        {
            // Get the number of HoloKotes
            int count = ID_HoloKoteCount(hSession);
            // Checked before allocation so a negative result never reaches new
            // HoloKotePreview[count], which would throw. A count of zero allocates nothing, though
            // the fetch still runs.
            if (count < 0)
                return (Return)count;

            // Allocate the HoloKotePreview structures (needed for interop)
            HoloKotePreview[] hkpreviews = new HoloKotePreview[count];
            // Each element gets its own key and image arrays, because the overload below copies
            // into existing arrays rather than creating them.
            for (int i = 0; i < count; ++i)
                hkpreviews[i] = new HoloKotePreview();

            // Get the previews
            Return ret = ID_HoloKotePreview(hSession, hkpreviews);

            // Fill in the bitmap structures
            if (ret == Return.Success)
            {
                for (int i = 0; i < count; ++i)
                {
                    // Marshalling GDI stuff is tricky, so the only option is to do the bit packing manually
                    int width = PreviewWidth;
                    int height = PreviewHeight;
                    // DWORD aligned scan lines
                    int scan_width = (width + 31) / 32;
                    int scan_stride = scan_width * 4; // bytes per scan line
                    // 36 bytes per row times 166 rows gives 5976 bytes. The packed source is 259 *
                    // 166 / 8, which is 5374.25, so it fits in HKPreviewSize (5376).
                    int scan_bytes = scan_stride * height;
                    // Default to all keys
                    byte[] image_data = Enumerable.Repeat(byte.MaxValue, scan_bytes).ToArray();
                    for (int y = 0; y < height; ++y)
                    {
                        // The loops walk all 166 × 259 = 42,994 pixels for each slot, reading one
                        // source bit and writing one destination bit per pixel.
                        for (int x = 0; x < width; ++x)
                        {
                            int pixel_index = x + y * width;
                            // Source preview bits are packed continuously, with no row padding:
                            // pixel n is bit (7 - n % 8) of byte n / 8, most significant bit
                            // first. Pixel (10, 1) is index 10 + 259 = 269, so it is bit 2 (mask
                            // 0x20) of byte 33.
                            bool opaque = (hkpreviews[i].image[pixel_index / 8] & (128 >> (pixel_index % 8))) != 0;
                            // The destination uses the same most-significant-bit-first order
                            // within each byte, but indexes bytes per row, so x restarts at bit 7
                            // on every scan line.
                            byte mask = (byte)(128 >> (x % 8));
                            if (opaque)
                                image_data[(x / 8) + (y * scan_stride)] |= mask;
                            else
                                image_data[(x / 8) + (y * scan_stride)] &= (byte)~mask;
                        }
                    }
                    // Each element of previews gets a new Bitmap, and disposing it is left to the
                    // caller.
                    previews[i] = CopyDataToBitmap(image_data);
                }
            }
            return ret;
        }

        // Magstripe Support

        public struct MagTrack
        {
            /// <summary>
            /// Each MagTrack is embedded by value in MagDef's three-element array. Data is a
            /// pointer field, so the marshaller makes a single-byte copy of each string for
            /// ID_EncodeMag, and the default null Data goes as a null pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int CharCount;
            [MarshalAs(UnmanagedType.LPStr)]
            public string Data;
            [MarshalAs(UnmanagedType.U1)]
            public BitsPerChar BitsPerChar;
            [MarshalAs(UnmanagedType.U1)]
            public BitsPerInch BitsPerInch;
            [MarshalAs(UnmanagedType.U1)]
            public Parity Parity;
            [MarshalAs(UnmanagedType.U1)]
            public LRC LRC;
        };

        /// <summary>
        /// Values are ordinal from 0 and are sent as one byte. Inserting a member renumbers every
        /// member after it.
        /// </summary>
        public enum Pro360Param : sbyte
        {
            /// <summary>
            /// Counting from CapabilityDuplex at 0, TotalCards is 13, ErrorCode is 35 and
            /// HoloKoteCount is 43, all within the sbyte range.
            /// </summary>
            CapabilityDuplex = 0,
            CapabilityMag,
            CapabilitySmart,
            SystemVersion,
            PrinterAppVersion,
            FirmwareVersion,
            MagFirmwareVersion,
            PrinterSerial,
            PrintheadSerial,
            BoardSerial,
            ModelName,
            DealerCode,
            ProjectCode,
            TotalCards,
            TotalPanels,
            CardsOnPrinthead,
            PanelsOnPrinthead,
            CardsSinceClean,
            PanelsSinceClean,
            Cleans,
            DyeFilmName,
            DyeFilmSerial,
            DyeFilmTotalPrints,
            DyeFilmPrintsRemaining,
            DyeFilmManufacturer,
            CleansInterval,
            CleanOverdue,
            MACAddress,
            UseDHCP,
            DynamicIPAddress,
            DynamicGateway,
            DynamicSubnet,
            StaticIPAddress,
            StaticGateway,
            StaticSubnet,
            ErrorCode,
            HandFeed,
            CardLocation,
            MagStart,
            ColourLength,
            BlackLength,
            OverlayLength,
            SmartOffset,
            HoloKoteCount
        };

        /// <summary>
        /// Uses the same two-call pattern for string parameters, passing ReadWrite on both calls.
        /// Message is marshalled as an ANSI string, unlike the wide-string calls above.
        /// </summary>
        public static Return ID_AccessString(IntPtr hSession, Action ReadWrite, Pro360Param ID, StringBuilder Message)
        {
            int size = 0;
            Return result = ID_AccessBuffer(hSession, ReadWrite, ID, null, ref size);

            if (result == Return.MoreData)
            {
               // With [In, Out] the builder's current text is sent on this call as well. A Message
               // longer than size makes setting Capacity throw ArgumentOutOfRangeException.
               Message.Capacity = size;
               result = ID_AccessBuffer(hSession, ReadWrite, ID, Message, ref size);
            }
            else
            {
               // Because Message is cleared on any first result except MoreData, a Write whose
               // query does not return MoreData also empties the caller's builder.
               Message.Length = 0;
               size = 0;
            }
            return result;
        }

        /// <summary>
        /// Native calls report errors as negative values in one signed byte. MoreData (-13) is not
        /// a failure here; it means "call again with a buffer of the returned size".
        /// </summary>
        public enum Return : sbyte
        {
            /// <summary>
            /// As a signed byte, Return spans -128 to 127. An int cast to it, as the preview
            /// wrappers do with a negative count, keeps only its low 8 bits.
            /// </summary>
            Success = 0,
            Timeout = -1,
            Error = -2,
            PrinterError = -3,
            DriverNotCompliant = -4,
            OpenPrinterError = -5,
            RemoteCommError = -6,
            LocalCommError = -7,
            SpoolerNotEmpty = -8,
            RemoteCommInUse = -9,
            LocalCommInUse = -10,
            ParamError = -11,
            InvalidSession = -12,
            MoreData = -13,
            InvalidPrinter = -14,
            InvalidAction = -15,
            ReadError = -16,
            WriteError = -17
        };

        /// <summary>
        /// No member is 2. A returned byte with no named member still converts to ConnectionType
        /// and shows as its number.
        /// </summary>
        public enum ConnectionType : byte
        {
            USB = 1,
            Ethernet = 3,
            File = 4
        };

        public enum Response : byte
        {
            OK = 0,
            Cancel = 1
        };

        [Flags]
        public enum InfoMask : int
        {
            None = 0x00,
            EncodeDefault = 0x01,
            EncodePlaten = 0x02,
            EraseSpeed = 0x04,
            EjectMode = 0x08,
            HorzEject = 0x10,
            /// <summary>
            /// EncodeXLI sits at 0x20, above EraseSpeed, EjectMode and HorzEject, so the three
            /// encoder bits are not contiguous.
            /// </summary>
            EncodeXLI = 0x20,
            /// <summary>
            /// Combined mask for the three encoder-mode bits (0x23). Use it to test or clear the
            /// encode mode in iBitFields.
            /// </summary>
            EncodeMode = EncodeDefault | EncodePlaten | EncodeXLI
        };

        /// <summary>
        /// Bit positions carry both capability flags (Fn_*) and model identity, so one value can
        /// hold several members and is tested with HasFlag or a bit mask.
        /// </summary>
        [Flags]
        public enum Model : int
        {
            /// <summary>
            /// For example, Fn_Duplex | Fn_Magnetic | Model300 is 0x40003, and (value &amp;
            /// Model.Fn_Duplex) != 0 tests the duplex bit. Bits 6, 7, 10 and 14 have no name.
            /// </summary>
            Fn_Magnetic = 1 << 0,
            Fn_Duplex = 1 << 1,
            Fn_Rewrite = 1 << 2,
            Fn_Contactless = 1 << 3,
            Fn_Chip = 1 << 4,
            Pronto = 1 << 5,
            Fn_Extended = 1 << 8,
            Enduro = 1 << 9,
            Fn_Ethernet = 1 << 11,
            Ultima = 1 << 12,
            Fn_Laminate = 1 << 13,
            RioPro = 1 << 15,
            RioPro360 = 1 << 16,
            Model600 = 1 << 17,
            Model300 = 1 << 18
        };

        /// <summary>
        /// Rio is 0 and the next members count up to RioPro360 at 4, while None uses 0xFF, outside
        /// that run.
        /// </summary>
        public enum PrinterType : byte
        {
            Rio = 0,
            AOTA,
            Enduro,
            Ultima,
            RioPro360,
            None = 0xFF
        };

        /// <summary>
        /// Read is 0 and Write is 1, sent as one byte wherever a ReadWrite argument appears.
        /// </summary>
        public enum Action : byte
        {
            Read,
            Write
        };

        public enum BitsPerChar : byte
        {
            /// <summary>
            /// As in BitsPerInch, Parity and LRC, Default is 0. A MagTrack left with zeroed fields
            /// therefore asks for the default in each of them.
            /// </summary>
            Default,
            BPC1,
            BPC4,
            BPC5,
            BPC7
        };

        public enum BitsPerInch : byte
        {
            Default,
            BPI75,
            BPI210
        };

        public enum Parity : byte
        {
            Default,
            Off,
            Odd,
            Even
        };

        public enum LRC : byte
        {
            Default,
            Off,
            Odd,
            Even
        };

        public enum Side : byte
        {
            Front,
            Back
        };

        public enum Duplex : byte
        {
            FrontOnly,
            Both,
            BackOnly
        };

        public enum Coercivity : byte
        {
            Default,
            HiCo,
            LoCo
        };

        public enum Rotation : byte
        {
            /// <summary>
            /// Ordinals 0 to 3, sent as one byte inside HoloKote.
            /// </summary>
            None,
            Degrees_90,
            Degrees_180,
            Degrees_270
        };

        /// <summary>
        /// Several names share numeric values, for example Tungsten and A are both 1, so ToString
        /// may show either name.
        /// </summary>
        public enum Illuminant : ushort
        {
            DEFAULT = 0,
            A = 1,
            B = 2,
            C = 3,
            D50 = 4,
            D55 = 5,
            D65 = 6,
            D75 = 7,
            F2 = 8,
            /// <summary>
            /// MaxIlluminant equals F2 at 8, the highest value listed.
            /// </summary>
            MaxIlluminant = 8,
            Tungsten = 1, /* approximately 2800 deg. Kelvin */
            Daylight = 3, /* approximately 6000 deg. Kelvin */
            Fluorescent = 8, /* Light approx. 4100 deg. Kelvin */
            NTSC = 3, /* American TV color phosphor */
        };

        public enum Temperature : byte
        {
            Transfer,
            Laminator
        };

        public enum Canvas : byte
        {
            Front,
            Back,
            FrontResin,
            BackResin
        };

        public enum Shape : byte
        {
            Rectangle,
            Ellipse,
            RoundRect,
            Pie,
            Chord
        };

        /// <summary>
        /// Bits combine, so Bold | Italic is 3. The enum is sent as 32 bits through
        /// SDKTextDef.FontStyle.
        /// </summary>
        [Flags]
        public enum FontStyle : int
        {
            Bold = 1,
            Italic = 2,
            Underline = 4,
            Strikeout = 8
        };

        public enum AreaHole : byte
        {
            Area,
            Hole
        };

        /// <summary>
        /// Ordinal values from None at 0 to AbsColorimetric at 8, sent as one byte by
        /// ID_ColourCorrection and ID_ColourArea.
        /// </summary>
        public enum Correction : byte
        {
            None,
            Gamma1,
            Gamma2,
            ICC_Internal,
            ICC_External,
            Perceptual,
            Saturation,
            RelColorimetric,
            AbsColorimetric
        };

        public enum ColourFormat : byte
        {
            YMC,
            YMCK,
            K
        };

        public enum Orientation : byte
        {
            Portrait,
            Landscape
        }

        [Flags]
        public enum ControlFlags : int
        {
            EncodeOnly = 1,
            ISO7810 = 2
        };

        public enum Verify : byte
        {
            Off,
            On
        };

        public enum Config : byte
        {
            Normal,
            Quiet
        };

        /// <summary>
        /// The ushort base matches ColorAdjustment.Flags's 16-bit slot, and Negative | LogFilter is
        /// 3.
        /// </summary>
        [Flags]
        public enum CAFlags : ushort
        {
            Negative = 1,
            LogFilter = 2
        };

        public enum CardLocation : byte
        {
            Unknown,
            NoCard,
            PrintReady,
            Encoder
        };

        /// <summary>
        /// Standby and TransferStandby are the same value, so both send position 0.
        /// </summary>
        public enum CardPosition : byte
        {
            Standby = 0,
            TransferStandby = 0,
            HeatedRoller = 1,
            FlipStandby = 2,
            Rotate = 3,
            MagEncoder = 4,
            ContactEncoder = 5,
            Eject = 6,
            Reject = 7,
            Laminator = 8,
            ContactlessEncoder = 9,
            Initialise = 10
        };

        public enum EjectMode : byte
        {
            Off,
            On
        };

        /// <summary>
        /// ISO is 0, JIS2 1 and RAW 2, sent as one byte by the read calls and stored as one byte in
        /// MagDef.
        /// </summary>
        public enum EncodingSpec : byte
        {
            ISO,
            JIS2,
            RAW
        };

        public enum EraseSpeed : byte
        {
            Thorough,
            Quick
        };

        public enum FeedMode : byte
        {
            ChipCard,
            Contactless
        };

        public enum HandFeed : byte
        {
            Off,
            On
        };

        public enum HorzEject : byte
        {
            Off,
            On
        };

        public enum IPMode : byte
        {
            Static,
            Dynamic
        };

        public enum Password : byte
        {
            Set,
            Use
        };

        public enum PrintSpeed : byte
        {
            High,
            Normal
        };

        /// <summary>
        /// These ordinals differ from the InfoMask encoder bits. Here Platen is 1 and XLI is 2,
        /// while in iBitFields EncodePlaten is 0x02 and EncodeXLI is 0x20, so a value of one type
        /// does not carry over to the other by casting.
        /// </summary>
        public enum SmartMode : byte
        {
            Default,
            Platen,
            /// <summary>
            /// Ordinal values sent as one byte. The order must stay Default, Platen, XLI.
            /// </summary>
            XLI
        };

        [Flags]
        public enum TrackID : byte
        {
            Track1 = 1,
            Track2 = 2,
            Track3 = 4,
            /// <summary>
            /// Track1 | Track2 | Track3 is 1 + 2 + 4 = 7.
            /// </summary>
            AllTracks = Track1 | Track2 | Track3
        };
    }
}
