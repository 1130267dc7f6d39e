/*
 * Exercises the SDKShim card printer API end to end. It opens a session on the named printer,
 * prints type-specific details and the card counter, and composes and prints one card with text
 * and a rounded frame. It then encodes track 1, reads it back and lists the HoloKote image
 * identities. The static session handle is shared by Check, CardsPrinted and Main. Check prints
 * the printer's last message for any non-success result and latches failed, so later steps still
 * run and the exit code reports 1.
 */
using System;
using System.Drawing;
using System.Text;
using SDKShim;

namespace SDKShimExample
{
    /// <summary>
    /// Opens a card printer by name, prints a card with a line of text, encodes track 1 and reads
    /// it back, and lists the HoloKote images.
    /// Usage: SDKShimExample "printer name" "card text" "track 1 data"
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Filled by ID_OpenSession and read by Check to fetch the last message. It stays
        /// IntPtr.Zero if opening fails.
        /// </summary>
        private static IntPtr session;
        /// <summary>
        /// Latched by Check and never cleared; it decides the exit code.
        /// </summary>
        private static bool failed;

        /// <summary>
        /// Prints a failed call with the printer's last message and tells whether the call worked.
        /// </summary>
        private static bool Check(string call, SDK.Return result)
        {
            if (result == SDK.Return.Success)
            {
                return true;
            }
            var message = new StringBuilder();
            // The shim fills the builder with the session's most recent message, which explains
            // the failure.
            SDK.ID_LastMessage(session, message);
            failed = true;
            Console.WriteLine($"{call} failed: {result}. Last message: {message}");
            return false;
        }

        /// <summary>
        /// Reads the TotalCards counter. If the read fails, Check reports it and the result is the
        /// initial 0.
        /// </summary>
        private static int CardsPrinted()
        {
            int count = 0;
            Check("ID_AccessInt", SDK.ID_AccessInt(session, SDK.Action.Read, SDK.Pro360Param.TotalCards, ref count));
            return count;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: SDKShimExample \"printer name\" \"card text\" \"track 1 data\"");
                return 2;
            }
            if (!Check("ID_OpenSession", SDK.ID_OpenSession(args[0], out session, SDK.Config.Normal)))
            {
                return 1;
            }

            SDK.PrinterType type = SDK.ID_PrinterType(session);
            Console.WriteLine($"Printer: {args[0]}, type {type}, model {SDK.ID_PrinterModel(session)}");
            // Ultima printers report their details in the UltimaInfo layout and other types in
            // PrinterInfo, so the record type is chosen from ID_PrinterType.
            if (type == SDK.PrinterType.Ultima)
            {
                var info = new SDK.UltimaInfo();
                if (Check("ID_PrinterInfo", SDK.ID_PrinterInfo(session, info)))
                    Console.WriteLine($"Model {info.model_name}, serial {info.printer_serial}, firmware {info.firmware_version}, transfer roller {info.transfer_actual_temperature} C");
            }
            else
            {
                var info = new SDK.PrinterInfo();
                if (Check("ID_PrinterInfo", SDK.ID_PrinterInfo(session, info)))
                    Console.WriteLine($"Model {info.sModel}, serial {info.sPrinterSerial}, firmware {info.Firmware.Version}, connected {info.bPrinterConnected}");
            }
            Console.WriteLine($"Cards printed: {CardsPrinted()}");

            IntPtr canvas;
            // Each step runs only if the previous one succeeded; printing needs an initialised
            // front canvas with something drawn on it. The frame Rectangle(20,20,996,624) reaches
            // 1016,644. On a card that ID_CardWidth and ID_CardHeight give as 1036 by 664 for an
            // Enduro, that leaves a 20-unit margin all round.
            bool ok = Check("ID_PrepareForPrint", SDK.ID_PrepareForPrint(session))
                && Check("ID_CanvasInit", SDK.ID_CanvasInit(session, out canvas, SDK.Canvas.Front))
                && Check("ID_DrawText", SDK.ID_DrawText(session, SDK.Canvas.Front, new SDK.TextDef { Text = args[1], X = 60, Y = 300, FontName = "Arial", FontSize = 14, FontColour = Color.Navy, FontStyle = SDK.FontStyle.Bold }))
                && Check("ID_DrawShape", SDK.ID_DrawShape(session, SDK.Canvas.Front, new SDK.ShapeDef { Shape = SDK.Shape.RoundRect, PenColour = Color.Navy, PenWidth = 4, FillColour = Color.Transparent, Area = new Rectangle(20, 20, 996, 624), P1 = 40, P2 = 40 }))
                && Check("ID_PrintCard", SDK.ID_PrintCard(session))
                && Check("ID_WaitPrintComplete", SDK.ID_WaitPrintComplete(session));
            // The front canvas is deleted whether or not the chain finished, and even when
            // ID_CanvasInit itself failed.
            SDK.ID_CanvasDelete(session, SDK.Canvas.Front);
            if (ok)
                Console.WriteLine($"Card printed. Cards printed: {CardsPrinted()}");

            // Track[0] is track 1. Verify On asks the printer to check the stripe after encoding.
            var mag = new SDK.MagDef { EncodingSpec = SDK.EncodingSpec.ISO, Verify = SDK.Verify.On };
            mag.Track[0].Data = args[2];
            if (Check("ID_EncodeMag", SDK.ID_EncodeMag(session, mag)))
            {
                string track1 = null;
                // Ultima and RioPro360 return read-back data in the MagData2 layout and other
                // types in MagData, so the buffer follows the type found at the start.
                if (type == SDK.PrinterType.Ultima || type == SDK.PrinterType.RioPro360)
                {
                    var data = new SDK.MagData2();
                    if (Check("ID_ReadMag", SDK.ID_ReadMag(session, data, SDK.EncodingSpec.ISO)))
                        track1 = data.tk1;
                }
                else
                {
                    var data = new SDK.MagData();
                    if (Check("ID_ReadMag", SDK.ID_ReadMag(session, data, SDK.EncodingSpec.ISO)))
                        track1 = data.tk1;
                }
                // track1 stays null when the read failed, and then nothing is printed.
                if (track1 != null)
                    Console.WriteLine($"Track 1 read back: {track1}");
            }

            // Slots run from 0 to count-1. Identities are numbered from 1, so slot 1 reports
            // "HoloKote image 2".
            int count = SDK.ID_HoloKoteCount(session);
            for (int slot = 0; slot < count; ++slot)
            {
                var identity = new StringBuilder();
                if (Check("ID_HoloKoteIdentity", SDK.ID_HoloKoteIdentity(session, slot, identity)))
                    Console.WriteLine($"HoloKote slot {slot}: {identity}");
            }

            // Closing invalidates the handle; later calls on it return InvalidSession.
            Check("ID_CloseSession", SDK.ID_CloseSession(session));
            return failed ? 1 : 0;
        }
    }
}
