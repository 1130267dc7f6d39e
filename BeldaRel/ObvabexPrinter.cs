using System;

namespace BeldaRel
{
    /// <summary>
    /// Class which represents a printer.
    /// Once the printer has been automatically generated BeldaRel.Printer_Open, the printer
    /// need to be closed manually before the application terminated.
    /// </summary>
    public class ObvabexPrinter
    {
        /// <summary>
        /// Zero means closed. Only Close and the finalizer reset the handle.
        /// </summary>
        System.IntPtr hPrinter = System.IntPtr.Zero;      //< printer handle

        public ObvabexPrinter(System.IntPtr hPrinter_)
        {
            hPrinter = hPrinter_;
        }

        /// <summary>
        /// The finalizer closes a printer the caller forgot to close. It runs on the finalizer
        /// thread.
        /// </summary>
        ~ObvabexPrinter()
        {
            if (hPrinter != System.IntPtr.Zero)
            {
                Close();
            }
        }

        /// <summary>
        /// Close the printer
        /// Note: Closing while PrinterOpen returned no error is necessary for every printer
        /// </summary>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public int Close()
        {
            int rc = ObvabexConstant.status.success;
            // The handle is cleared in finally so a failed or throwing close is not retried by the
            // finalizer.
            try
            {
                if (hPrinter != System.IntPtr.Zero)
                {
                    rc = NativeMethods.BeldaRel_Printer_Close(hPrinter);
                }
            }
            finally
            {
                hPrinter = System.IntPtr.Zero;
            }
            return rc;
        }
        /// <summary>
        /// Query printer hardware capabilities
        /// </summary>
        /// <param name="uiHardware"> pointer to an unsigned integer to receive the Printer's Hardware capability bits </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe int Hardware(ref UInt32 uiHardware)
        {
            // The caller's variable is pinned so the native side writes the capability bits
            // directly into it; test them against ObvabexConstant.hardware.
            fixed (uint* ui = &uiHardware)
            {
                return NativeMethods.BeldaRel_Printer_GetHardware(hPrinter, ui);
            }
        }
        /// <summary>
        /// Query printer firmware revisions
        /// </summary>
        /// <param name="uiRevBase"> 16-bit unsigned integer to receive the numeric value 
        /// of the Base firmware revision as 0x1234 for Revision 12.34 </param>
        /// <param name="uiRevMain"> 16-bit unsigned integer to receive the numeric value 
        /// of the Mode firmware revision as 0x1234 for Revision 12.34 </param>
        /// <param name="uiRevEncoder"> 16-bit unsigned integer to receive the numeric value 
        /// of the ICEncoder firmware revision as 0x1234 for Revision 12.34 </param>
        /// <param name="uiRevHeatRoller"> 16-bit unsigned integer to receive the numeric value 
        /// of the FixingUnit firmware revision as 0x1234 for Revision 12.34 </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe int Firmware(ref UInt16 uiRevBase, ref UInt16 uiRevMain, ref UInt16 uiRevEncoder, ref UInt16 uiRevHeatRoller)
        {
            // All four ref arguments are pinned together for the call. Each is written as 0x1234
            // for revision 12.34.
            fixed (UInt16* ui0 = &uiRevBase, ui1 = &uiRevMain, ui2 = &uiRevEncoder, ui3 = &uiRevHeatRoller)
            {
                return NativeMethods.BeldaRel_Printer_GetFirmware(hPrinter, ui0, ui1, ui2, ui3);
            }
        }
        /// <summary>
        ///  Query printer status
        /// </summary>
        /// <param name="prnStatus"> BELDAREL_PRINTERSTATUS structure to receive the printer status data </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe int Status(ref BELDAREL_PRINTERSTATUS prnStatus)
        {
            // The caller's structure is filled in place, so its layout must match the native one.
            fixed (BELDAREL_PRINTERSTATUS* prn = &prnStatus)
            {
                return NativeMethods.BeldaRel_Printer_GetStatus(hPrinter, prn);
            }
        }

        //-------------
        // Encoder API

        /// <summary>
        /// Transfer a card from the hopper to the Encoder Unit
        /// If the Encoder Unit already has a card a card transfer will be executed after flip/turn.
        /// If a card is rejected due to error on IC Encoding,
        /// The next card transfer is blocked until the rejected card is released and remove
        /// from the Encoder Unit.
        /// </summary>
        /// <param name="position"> Encoder area constant </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public int Encoder_Transfer(int position)
        {
            // Pass a ObvabexConstant.transfer value.
            return NativeMethods.BeldaRel_Encoder_Transfer(hPrinter, position);
        }

        /// <summary>
        /// Release the card in Encoder Unit and send to the position specified
        /// if no card in the Encoder Unit, nothing will happen.
        /// </summary>
        /// <param name="position"> currently this parameter is not effective </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public int Encoder_Release(int position)
        {
            return NativeMethods.BeldaRel_Encoder_Release(hPrinter, position);
        }

        //---------------------
        // Magnetic Encoder API

        /// <summary>
        /// Encode specified track of magnetic stripe on the card which is at magnetic encoder station
        /// The card will not be ejected.
        /// </summary>
        /// <param name="track"> Magnetic track to write </param>
        /// <param name="cbData"> number of characters to encode </param>
        /// <param name="pbData"> NULL terminated character array to encode </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public int MagEncoder_WriteTrack(int track, int cbData, byte[] pbData)
        {
            // cbData must not exceed pbData.Length; the native side reads cbData bytes.
            return NativeMethods.BeldaRel_MagEncoder_WriteTrack(hPrinter, track, cbData, pbData);
        }

        /// <summary>
        /// Encode magnetic stripe data of the card placed at the encode position of one-shot magnetic encoder
        /// The card will be released after the encode completed.
        /// </summary>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public int MagEncoder_WriteTracks()
        {
            return NativeMethods.BeldaRel_MagEncoder_WriteTracks(hPrinter);
        }

        /// <summary>
        /// Read specified track of magnetic stripe on the card which is at magnetic encoder station
        /// </summary>
        /// <param name="track"> Magnetic track to read </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe int MagEncoder_ReadTrack(int track, ref int cbData, ref byte[] pbData)
        {
            // Before calling, set cbData to the capacity of pbData; on return it holds the bytes
            // read. pbData must already be allocated.
            fixed (int* p = &cbData)
            {
                return NativeMethods.BeldaRel_MagEncoder_ReadTrack(hPrinter, track, p, pbData);
            }
        }
    }
}
