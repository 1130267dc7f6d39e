/*
 * Drives a card printer through the BeldaRel SDK from the command line. It initialises the SDK,
 * opens the named printer on the given port and reports hardware, firmware and status. It then
 * moves a card to the magnetic encoder, writes ISO track 1, reads it back and releases the card.
 * Last, it sets and reads back three settings on an unmanaged DEVMODE block. Every SDK result goes
 * through Check, so the run carries on past most failures but exits with 1 if any call failed.
 * Close must come before Uninitialize, and the program frees the DEVMODE memory itself.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using BeldaRel;
using Constant = BeldaRel.ObvabexConstant;

namespace BeldaRelExample
{
    /// <summary>
    /// Opens a printer on a port, encodes a magnetic track on a card at the encoder and reads it
    /// back, and sets printer settings on a DEVMODE block.
    /// Usage: BeldaRelExample "printer name" port "track data"
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Set by Check on any non-success status and never cleared, so one failure anywhere turns
        /// the final exit code into 1.
        /// </summary>
        private static bool failed;

        /// <summary>
        /// Prints a failed call with its status code and tells whether the call worked.
        /// </summary>
        private static bool Check(string call, int rc)
        {
            if (rc == Constant.status.success)
            {
                return true;
            }
            // Finds the constant's name by reflecting over the public static fields of the status
            // type and matching each field's int value against rc. If no field matches, name is
            // null and the message shows empty parentheses.
            string name = typeof(Constant.status).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == rc)?.Name;
            Console.WriteLine($"{call} failed: status {rc} ({name})");
            // Latches the failure for the exit code; the caller decides whether to go on.
            failed = true;
            return false;
        }

        /// <summary>
        /// Reads a fresh status block on each call. Main calls it before the transfer, while the
        /// card sits at the encoder and after release, so the card's moves can be seen in the
        /// output.
        /// </summary>
        private static void PrintStatus(ObvabexPrinter printer)
        {
            var status = new BELDAREL_PRINTERSTATUS();
            if (Check("Status", printer.Status(ref status)))
                Console.WriteLine($"Status: printer {status.printer}, card position {status.position}, encoder position {status.encoderPosition}, card {status.cardID_Encoder}");
        }

        public static int Main(string[] args)
        {
            // Usage errors exit with 2, so they can be told apart from SDK failures, which exit
            // with 1.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: BeldaRelExample \"printer name\" port \"track data\"");
                return 2;
            }

            var sdk = new BeldaRel.BeldaRel();
            ushort version = 0;
            ObvabexPrinter printer = null;
            // GetVersion runs only after Initialize succeeded; the SDK answers errorSDKInitFailed
            // to calls made without initialisation.
            if (!Check("Initialize", sdk.Initialize()) || !Check("GetVersion", sdk.GetVersion(ref version)))
                return 1;
            // Prints the high byte as the major part and the low byte as two hex digits. For
            // example, 0x0100 gives 1 and 00, shown as "1.00".
            Console.WriteLine($"SDK version {version >> 8:X}.{version & 0xFF:X2}");
            // The printer object comes back through ref. Initialize has already succeeded at this
            // point, so a failed open still calls Uninitialize before leaving.
            if (!Check("Printer_Open", sdk.Printer_Open(args[0], args[1], ref printer)))
            {
                sdk.Uninitialize();
                return 1;
            }

            uint hardware = 0;
            ushort revBase = 0, revMain = 0, revEncoder = 0, revHeatRoller = 0;
            // Hardware returns a bit mask; masking with encodeISO tells whether the magnetic ISO
            // encoder is fitted.
            if (Check("Hardware", printer.Hardware(ref hardware)))
                Console.WriteLine($"Hardware: 0x{hardware:X8}, magnetic ISO {(hardware & Constant.hardware.encodeISO) != 0}");
            if (Check("Firmware", printer.Firmware(ref revBase, ref revMain, ref revEncoder, ref revHeatRoller)))
                Console.WriteLine($"Firmware: base {revBase:X4}, main {revMain:X4}, encoder {revEncoder:X4}, heat roller {revHeatRoller:X4}");
            PrintStatus(printer);

            // Encoding and release happen only inside this branch, because the track calls report
            // errorPrinterNotReady unless a card is at the encoder.
            if (Check("Encoder_Transfer", printer.Encoder_Transfer(Constant.transfer.encodeMagnetic)))
            {
                PrintStatus(printer);
                byte[] track = Encoding.ASCII.GetBytes(args[2]);
                // cb goes in as the buffer's capacity (128) and comes back as the number of bytes
                // read. A track longer than cb is reported as errorDataTruncated.
                byte[] read = new byte[128];
                int cb = read.Length;
                // The read runs only if the write succeeded, and it uses the same ISO track 1 as
                // the write.
                if (Check("MagEncoder_WriteTrack", printer.MagEncoder_WriteTrack(Constant.magTrack.track1_ISO, track.Length, track))
                    && Check("MagEncoder_ReadTrack", printer.MagEncoder_ReadTrack(Constant.magTrack.track1_ISO, ref cb, ref read)))
                    Console.WriteLine($"Track 1 read back: {Encoding.ASCII.GetString(read, 0, cb)}");
                // Runs whenever the transfer worked, even if writing or reading failed, so the
                // card never stays held at the encoder. normalPrintRelease sends it on to the
                // stacker.
                Check("Encoder_Release", printer.Encoder_Release(Constant.transferRelease.normalPrintRelease));
                PrintStatus(printer);
            }

            // ObvabexSettings reads and writes through this raw pointer. The block is freed below,
            // after which settings must not be used.
            IntPtr devmode = Marshal.AllocHGlobal(1024);
            var settings = new ObvabexSettings(devmode);
            uint ribbon = 0;
            string graphic = null;
            var overlay = new RECT();
            // The && chain stops at the first failing Set or Get. Values are kept per DEVMODE
            // field and card side, and the custom overlay also takes an index (0 here).
            if (Check("Set", settings.Set(Constant.devmode.ribbonYMCK, Constant.side.front, (uint)Constant.ribbon.colorWithResin))
                && Check("Set", settings.Set(Constant.devmode.ribbonUVGraphic, Constant.side.front, "logo.bmp"))
                && Check("Set", settings.Set(Constant.devmode.ribbonOverlayCustom, Constant.side.back, 0, new RECT { left = 0, top = 0, right = 500, bottom = 300 }))
                && Check("Get", settings.Get(Constant.devmode.ribbonYMCK, Constant.side.front, ref ribbon))
                && Check("Get", settings.Get(Constant.devmode.ribbonUVGraphic, Constant.side.front, ref graphic))
                && Check("Get", settings.Get(Constant.devmode.ribbonOverlayCustom, Constant.side.back, 0, ref overlay)))
                Console.WriteLine($"Settings: ribbon {ribbon}, UV graphic {graphic}, overlay {overlay.left},{overlay.top},{overlay.right},{overlay.bottom}");
            Marshal.FreeHGlobal(devmode);

            // Close comes before Uninitialize, the reverse of the open order.
            Check("Close", printer.Close());
            Check("Uninitialize", sdk.Uninitialize());
            return failed ? 1 : 0;
        }
    }
}
