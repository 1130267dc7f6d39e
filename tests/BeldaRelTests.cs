/*
 * xUnit tests for the BeldaRel wrapper. They check SDK start-up and shutdown, opening a printer by
 * name and port, hardware, firmware and status reports, card transfer to and release from the
 * encoders, magnetic track write and read-back, and DEVMODE settings kept per field and card side.
 * Each test builds its own BeldaRel instance. The Open helper initialises the SDK and opens the
 * printer, asserting that both succeed, so a test can start from an open printer. The asserted
 * status codes record which preconditions each call enforces: initialisation, an open printer and
 * a card at the encoder.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using BeldaRel;
using Xunit;
using Constant = BeldaRel.ObvabexConstant;

namespace EmbeddedRobotics.Tests
{
    public class BeldaRelTests
    {
        /// <summary>
        /// The caller owns the result and should Close it and then Uninitialize the SDK. Any
        /// failing step fails the test at once, through Assert.
        /// </summary>
        private static ObvabexPrinter Open(BeldaRel.BeldaRel sdk, string port = "USB#VID_16C0&PID_0406#5FJ1F")
        {
            ObvabexPrinter printer = null;
            Assert.Equal(Constant.status.success, sdk.Initialize());
            Assert.Equal(Constant.status.success, sdk.Printer_Open("Card Printer", port, ref printer));
            return printer;
        }

        /// <summary>
        /// Returns the status block and fails the test if the Status call itself does not succeed.
        /// </summary>
        private static BELDAREL_PRINTERSTATUS Status(ObvabexPrinter printer)
        {
            var status = new BELDAREL_PRINTERSTATUS();
            Assert.Equal(Constant.status.success, printer.Status(ref status));
            return status;
        }

        [Fact]
        public void SdkInitializesReportsItsVersionAndUninitializes()
        {
            var sdk = new BeldaRel.BeldaRel();
            ushort version = 0;

            Assert.Equal(Constant.status.success, sdk.Initialize());
            Assert.Equal(Constant.status.success, sdk.GetVersion(ref version));
            // The version packs the major part in the high byte and the minor part in the low
            // byte, so 0x0100 is version 1.00.
            Assert.Equal(0x0100, version);
            Assert.Equal(Constant.status.success, sdk.Uninitialize());
            // After Uninitialize, SDK calls again report errorSDKInitFailed, the same as before
            // Initialize.
            Assert.Equal(Constant.status.errorSDKInitFailed, sdk.GetVersion(ref version));
        }

        [Fact]
        public void PrinterOpensAndReportsHardwareFirmwareAndStatus()
        {
            var sdk = new BeldaRel.BeldaRel();
            ObvabexPrinter printer = Open(sdk);
            uint hardware = 0;
            ushort revBase = 0, revMain = 0, revEncoder = 0, revHeatRoller = 0;

            Assert.Equal(Constant.status.success, printer.Hardware(ref hardware));
            // encodeISO must be set in the mask, and ribbonOP must be fully present, which the
            // equality after masking checks.
            Assert.NotEqual(0u, hardware & Constant.hardware.encodeISO);
            Assert.Equal(Constant.hardware.ribbonOP, hardware & Constant.hardware.ribbonOP);
            Assert.Equal(Constant.status.success, printer.Firmware(ref revBase, ref revMain, ref revEncoder, ref revHeatRoller));
            Assert.Equal((0x0102, 0x0210, 0x0105, 0x0101), (revBase, revMain, revEncoder, revHeatRoller));
            BELDAREL_PRINTERSTATUS status = Status(printer);
            // A freshly opened printer is ready, has its card at the pickup position and has
            // nothing at any encoder.
            Assert.Equal((Constant.printerstatus.printerReady, Constant.printerstatus.positionPickup, Constant.encoderposition.none), (status.printer, status.position, status.encoderPosition));
            Assert.Equal(Constant.status.success, printer.Close());
            // Once closed, the printer object is refused as an invalid parameter rather than being
            // reopened.
            Assert.Equal(Constant.status.errorInvalidParameter, printer.Encoder_Transfer(Constant.transfer.encodeMagnetic));
            sdk.Uninitialize();
        }

        [Fact]
        public void PrinterOpenFailsForAMissingSdkNameOrPort()
        {
            var sdk = new BeldaRel.BeldaRel();
            ObvabexPrinter printer = new ObvabexPrinter(IntPtr.Zero);

            // Printer_Open before Initialize fails and also sets the ref argument to null, even
            // though it held an object before.
            Assert.Equal(Constant.status.errorSDKInitFailed, sdk.Printer_Open("Card Printer", "COM1:", ref printer));
            Assert.Null(printer);
            sdk.Initialize();
            // An empty printer name reports errorPrinterNotFound, while a bad port gives
            // errorInvalidParameter; COM10: is accepted and COM11: is not.
            Assert.Equal(Constant.status.errorPrinterNotFound, sdk.Printer_Open("", "COM1:", ref printer));
            Assert.Equal(Constant.status.errorInvalidParameter, sdk.Printer_Open("Card Printer", "COM11:", ref printer));
            Assert.Null(printer);
            Assert.Equal(Constant.status.success, sdk.Printer_Open("Card Printer", "COM10:", ref printer));
            Assert.Equal(Constant.status.success, sdk.Printer_Open("Card Printer", "LPT1:", ref printer));
            Assert.NotNull(printer);
            sdk.Uninitialize();
        }

        [Fact]
        public void EncoderTransferAndReleaseShowInTheStatus()
        {
            var sdk = new BeldaRel.BeldaRel();
            ObvabexPrinter printer = Open(sdk, "COM3:");

            Assert.Equal(Constant.status.success, printer.Encoder_Transfer(Constant.transfer.encodeMagnetic));
            BELDAREL_PRINTERSTATUS status = Status(printer);
            // Transferring to the magnetic encoder puts the card at the encoder position with the
            // unit holding it. The card gets encoder id 1, while the IC memory id stays 0.
            Assert.Equal((Constant.printerstatus.positionEncoder, Constant.encoderposition.encodeMagnetic, Constant.printerstatus.unitCardHold), (status.position, status.encoderPosition, status.unit));
            Assert.Equal((Constant.printerstatus.interfaceReady, (short)0, (byte)0, 1u, 0u), (status.intrface, status.senseCode, status.replaceUnit, status.cardID_Encoder, status.cardID_MemB));
            Assert.Equal(Constant.status.success, printer.Encoder_Transfer(Constant.transfer.encodeICContact));
            // A second transfer while the card is held only changes which encoder it sits at; the
            // card id stays 1.
            Assert.Equal((Constant.encoderposition.contactICEncoder, 1u), (Status(printer).encoderPosition, Status(printer).cardID_Encoder));

            Assert.Equal(Constant.status.success, printer.Encoder_Release(Constant.transferRelease.normalPrintRelease));
            status = Status(printer);
            // Release moves the card to the stacker and clears both the encoder position and the
            // card id.
            Assert.Equal((Constant.printerstatus.positionStacker, Constant.encoderposition.none, 0u), (status.position, status.encoderPosition, status.cardID_Encoder));
            printer.Encoder_Transfer(Constant.transfer.encodeICArea2);
            // The next card transferred gets id 2, so ids keep counting through the session rather
            // than restarting at 1.
            Assert.Equal(2u, Status(printer).cardID_Encoder);
            printer.Close();
            sdk.Uninitialize();
        }

        [Fact]
        public void MagneticTracksReadBackWhatWasWritten()
        {
            var sdk = new BeldaRel.BeldaRel();
            ObvabexPrinter printer = Open(sdk);
            byte[] track = Encoding.ASCII.GetBytes("%B1234^LEE/ANN?");
            byte[] buffer = new byte[64];
            int cb = buffer.Length;

            // Writing before any transfer is refused with errorPrinterNotReady, because no card is
            // at the magnetic encoder.
            Assert.Equal(Constant.status.errorPrinterNotReady, printer.MagEncoder_WriteTrack(Constant.magTrack.track1_ISO, track.Length, track));
            printer.Encoder_Transfer(Constant.transfer.encodeMagnetic);
            Assert.Equal(Constant.status.success, printer.MagEncoder_WriteTrack(Constant.magTrack.track1_ISO, track.Length, track));
            // cb enters as 64, the buffer size, and leaves as the 15 bytes written, so the decoded
            // text matches the input exactly.
            Assert.Equal(Constant.status.success, printer.MagEncoder_ReadTrack(Constant.magTrack.track1_ISO, ref cb, ref buffer));
            Assert.Equal("%B1234^LEE/ANN?", Encoding.ASCII.GetString(buffer, 0, cb));

            cb = 4;
            // A capacity of 4 is smaller than the 15 stored bytes, so the read reports
            // errorDataTruncated.
            Assert.Equal(Constant.status.errorDataTruncated, printer.MagEncoder_ReadTrack(Constant.magTrack.track1_ISO, ref cb, ref buffer));
            cb = buffer.Length;
            // Track 2 was never written, so it reports errorMagTrackNotAvailable instead of
            // returning empty data.
            Assert.Equal(Constant.status.errorMagTrackNotAvailable, printer.MagEncoder_ReadTrack(Constant.magTrack.track2_ISO, ref cb, ref buffer));

            // MagEncoder_WriteTracks finishes encoding and releases the card from the encoder, so
            // a later read reports errorPrinterNotReady.
            Assert.Equal(Constant.status.success, printer.MagEncoder_WriteTracks());
            Assert.Equal(Constant.encoderposition.none, Status(printer).encoderPosition);
            Assert.Equal(Constant.status.errorPrinterNotReady, printer.MagEncoder_ReadTrack(Constant.magTrack.track1_ISO, ref cb, ref buffer));
            printer.Close();
            sdk.Uninitialize();
        }

        [Fact]
        public void SettingsKeepValuesPerDevmodeFieldAndSide()
        {
            // Only 64 bytes are allocated, yet the Set and Get calls below succeed.
            IntPtr devmode = Marshal.AllocHGlobal(64);
            var settings = new ObvabexSettings(devmode);
            uint number = 0;
            string text = null;
            var rect = new RECT();

            Assert.Equal(Constant.status.success, settings.Set(Constant.devmode.cardRotate180, Constant.side.front, (uint)Constant.boolean.yes));
            Assert.Equal(Constant.status.success, settings.Get(Constant.devmode.cardRotate180, Constant.side.front, ref number));
            Assert.Equal(1u, number);
            // The back side was never set, so it reads 0: a value written for the front does not
            // carry over to the back.
            settings.Get(Constant.devmode.cardRotate180, Constant.side.back, ref number);
            Assert.Equal(0u, number);
            // String values use side none here and round-trip through the same field and side.
            Assert.Equal(Constant.status.success, settings.Set(Constant.devmode.ribbonUVGraphic, Constant.side.none, "logo.bmp"));
            Assert.Equal(Constant.status.success, settings.Get(Constant.devmode.ribbonUVGraphic, Constant.side.none, ref text));
            Assert.Equal("logo.bmp", text);
            // Custom overlays are also keyed by index (0 here) and return the rectangle's four
            // edges unchanged.
            Assert.Equal(Constant.status.success, settings.Set(Constant.devmode.ribbonOverlayCustom, Constant.side.back, 0, new RECT { left = 1, top = 2, right = 300, bottom = 400 }));
            Assert.Equal(Constant.status.success, settings.Get(Constant.devmode.ribbonOverlayCustom, Constant.side.back, 0, ref rect));
            Assert.Equal((1, 2, 300, 400), (rect.left, rect.top, rect.right, rect.bottom));
            // Track flags combine with |, so one call can name track 1 and track 2 together.
            Assert.Equal(Constant.status.success, settings.MagEncode(Constant.magTrack.track1_ISO | Constant.magTrack.track2_ISO, 4, Encoding.ASCII.GetBytes("ABCD1234")));

            // Side 2 is outside the accepted sides and reports errorInvalidCardSide before the
            // value is stored.
            Assert.Equal(Constant.status.errorInvalidCardSide, settings.Set(Constant.devmode.cardEntry, 2, 1u));
            // An unknown field number such as 999 reports errorInvalidParameter.
            Assert.Equal(Constant.status.errorInvalidParameter, settings.Get(999, Constant.side.none, ref number));
            Assert.Equal(Constant.status.errorInvalidCardSide, settings.Get(Constant.devmode.ribbonUVGraphic, -2, ref text));
            // A failed string Get still overwrites the ref argument with an empty string rather
            // than leaving the old "logo.bmp".
            Assert.Equal("", text);
            var none = new ObvabexSettings(IntPtr.Zero);
            // A settings object over IntPtr.Zero refuses both Get and MagEncode with
            // errorInvalidDevmode.
            Assert.Equal(Constant.status.errorInvalidDevmode, none.Get(Constant.devmode.ribbonUVGraphic, Constant.side.none, ref text));
            Assert.Equal(Constant.status.errorInvalidDevmode, none.MagEncode(Constant.magTrack.track1_ISO, 4, new byte[4]));
            Marshal.FreeHGlobal(devmode);
        }
    }
}
