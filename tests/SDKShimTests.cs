/*
 * xUnit tests for the SDKShim card printer API, run against printers named "Enduro Office",
 * "Ultima Desk" and "RioPro 360". They cover opening and closing sessions, printer information in
 * each type's layout, string buffers filled by the shim, card movement and counters, composing and
 * printing a card, round-tripping every settings call, magnetic encoding and reading, HoloKote
 * previews, and DEVMODE retrieval. Each call returns an SDK.Return code. After a failure,
 * ID_LastMessage gives the explanation, so several tests assert on that text. Once a session is
 * closed, its handle makes later calls return InvalidSession.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SDKShim;
using Xunit;

namespace EmbeddedRobotics.Tests
{
    public class SDKShimTests
    {
        /// <summary>
        /// Opens with Config.Normal and fails the test unless the open succeeds. Most tests leave
        /// their sessions open.
        /// </summary>
        private static IntPtr Open(string name)
        {
            IntPtr session;
            Assert.Equal(SDK.Return.Success, SDK.ID_OpenSession(name, out session, SDK.Config.Normal));
            return session;
        }

        /// <summary>
        /// Returns the text of the last message for the session, the main way these tests check why
        /// a call failed.
        /// </summary>
        private static string LastMessage(IntPtr session)
        {
            var message = new StringBuilder();
            SDK.ID_LastMessage(session, message);
            return message.ToString();
        }

        /// <summary>
        /// Reads the TotalCards counter, which printing a card or a test card increases by one.
        /// </summary>
        private static int CardsPrinted(IntPtr session)
        {
            int count = 0;
            Assert.Equal(SDK.Return.Success, SDK.ID_AccessInt(session, SDK.Action.Read, SDK.Pro360Param.TotalCards, ref count));
            return count;
        }

        [Fact]
        public void SessionOpensByNameReportsThePrinterAndCloses()
        {
            IntPtr session = Open("Enduro Office");
            var version = new SDK.SDKVersion();

            Assert.Equal(SDK.Return.Success, SDK.ID_SDKVersion(session, version));
            Assert.Equal(1, version.Major);
            // ID_SDKBits matches the pointer size of the running process, so a 64-bit test run
            // expects 64.
            Assert.Equal(IntPtr.Size * 8, SDK.ID_SDKBits());
            Assert.Equal(SDK.ConnectionType.USB, SDK.ID_ConnectionType(session));
            Assert.Equal(SDK.PrinterType.Enduro, SDK.ID_PrinterType(session));
            // The model value is a flag set; HasFlag requires both the Enduro bit and the
            // magnetic-function bit.
            Assert.True(SDK.ID_PrinterModel(session).HasFlag(SDK.Model.Enduro | SDK.Model.Fn_Magnetic));
            Assert.Equal(SDK.PrinterStatus.Ready, SDK.ID_PrinterStatus(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_WaitForPrinter(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_ErrorResponse(session, SDK.Response.OK));
            Assert.Equal(SDK.Return.Success, SDK.ID_CloseSession(session));

            // A closed handle reports printer type None, and a second close returns InvalidSession
            // rather than succeeding again.
            Assert.Equal(SDK.PrinterType.None, SDK.ID_PrinterType(session));
            Assert.Equal(SDK.Return.InvalidSession, SDK.ID_PrintCard(session));
            Assert.Equal(SDK.Return.InvalidSession, SDK.ID_CloseSession(session));
        }

        [Fact]
        public void SessionFailsForAnEmptyNameOrNoDC()
        {
            IntPtr session;

            Assert.Equal(SDK.Return.OpenPrinterError, SDK.ID_OpenSession("", out session, SDK.Config.Quiet));
            // A failed open leaves the out handle as IntPtr.Zero, so no session exists to close.
            Assert.Equal(IntPtr.Zero, session);
            // The overload taking a handle instead of a name also refuses IntPtr.Zero.
            Assert.Equal(SDK.Return.OpenPrinterError, SDK.ID_OpenSession(IntPtr.Zero, out session, SDK.Config.Normal));
        }

        [Fact]
        public void PrinterInformationComesInTheLayoutOfThePrinterType()
        {
            // Two sessions stay open side by side, each keeping its own printer type and counters.
            IntPtr enduro = Open("Enduro Office");
            IntPtr ultima = Open("Ultima Desk");
            var info = new SDK.PrinterInfo();
            var ultimaInfo = new SDK.UltimaInfo();
            bool ready = false;

            Assert.Equal(SDK.Return.Success, SDK.ID_PrintTestCard(enduro));
            Assert.Equal(SDK.Return.Success, SDK.ID_PrinterInfo(enduro, info));
            Assert.True(info.bPrinterConnected);
            Assert.Equal("Enduro", info.sModel);
            Assert.Equal("1.0.0", info.Firmware.Version);
            // The counter in PrinterInfo reflects the one test card printed just before.
            Assert.Equal(1, info.iCardsPrinted);
            Assert.StartsWith("SN", info.sPrinterSerial);

            Assert.Equal(SDK.PrinterType.Ultima, SDK.ID_PrinterType(ultima));
            Assert.Equal(SDK.Return.Success, SDK.ID_PrinterInfo(ultima, ultimaInfo));
            Assert.Equal("Ultima", ultimaInfo.model_name);
            Assert.Equal("1.0.0", ultimaInfo.firmware_version);
            // Ultima printers report through UltimaInfo, which has its own field names and carries
            // the transfer roller temperature.
            Assert.Equal(175, ultimaInfo.transfer_actual_temperature);
            Assert.Equal(SDK.Return.Success, SDK.ID_Temperature(ultima, SDK.Temperature.Laminator, ref ready));
            Assert.True(ready);
            Assert.Equal(SDK.PrinterType.RioPro360, SDK.ID_PrinterType(Open("RioPro 360")));

            int length = 300;
            bool magnetic = false;
            // Int parameters round-trip: a value written for ColourLength on the Ultima session is
            // read back unchanged. length is reset to 0 in between, so the 300 must come from the
            // read.
            Assert.Equal(SDK.Return.Success, SDK.ID_AccessInt(ultima, SDK.Action.Write, SDK.Pro360Param.ColourLength, ref length));
            length = 0;
            Assert.Equal(SDK.Return.Success, SDK.ID_AccessInt(ultima, SDK.Action.Read, SDK.Pro360Param.ColourLength, ref length));
            Assert.Equal(300, length);
            Assert.Equal(SDK.Return.Success, SDK.ID_AccessBool(ultima, SDK.Action.Read, SDK.Pro360Param.CapabilityMag, ref magnetic));
            Assert.True(magnetic);
            // For an Enduro, the card measures 1036 by 664 in the units the canvas calls use.
            Assert.Equal(1036, SDK.ID_CardWidth(enduro));
            Assert.Equal(664, SDK.ID_CardHeight(enduro));
        }

        [Fact]
        public void TwoCallBuffersAreSizedThenFilled()
        {
            IntPtr session = Open("Enduro Office");
            var text = new StringBuilder();

            // The command text is passed on as given; the shim confirms it through the last
            // message.
            Assert.Equal(SDK.Return.Success, SDK.ID_GeneralCommand(session, "Rc;0"));
            Assert.Equal(SDK.Return.Success, SDK.ID_LastMessage(session, text));
            Assert.Equal("Command sent: Rc;0", text.ToString());

            Assert.Equal(SDK.Return.Success, SDK.ID_AccessString(session, SDK.Action.Write, SDK.Pro360Param.DealerCode, new StringBuilder("D-42")));
            // Clear returns the same builder, so it is emptied and passed in one expression. A
            // read fills it with the stored text.
            Assert.Equal(SDK.Return.Success, SDK.ID_AccessString(session, SDK.Action.Read, SDK.Pro360Param.DealerCode, text.Clear()));
            Assert.Equal("D-42", text.ToString());
            Assert.Equal(SDK.Return.Success, SDK.ID_AccessString(session, SDK.Action.Read, SDK.Pro360Param.ModelName, text.Clear()));
            Assert.Equal("Enduro", text.ToString());

            // Slots count from 0 and identities from 1, so slot 1 is "HoloKote image 2".
            Assert.Equal(SDK.Return.Success, SDK.ID_HoloKoteIdentity(session, 1, text.Clear()));
            Assert.Equal("HoloKote image 2", text.ToString());
            // Slot 4 is past the four images, so the call reports ParamError and empties the
            // builder.
            Assert.Equal(SDK.Return.ParamError, SDK.ID_HoloKoteIdentity(session, 4, text));
            Assert.Equal("", text.ToString());

            SDK.ID_CloseSession(session);
            text.Append("old");
            // Even on InvalidSession, the builder is cleared, so the leftover "old" text is gone.
            Assert.Equal(SDK.Return.InvalidSession, SDK.ID_LastMessage(session, text));
            Assert.Equal("", text.ToString());
        }

        [Fact]
        public void CardMovesThroughThePrinterAndIsCounted()
        {
            IntPtr session = Open("Enduro Office");
            var location = SDK.CardLocation.Unknown;

            // Flipping with no card in the printer fails with Error and sets the last message.
            Assert.Equal(SDK.Return.Error, SDK.ID_FlipCard(session));
            Assert.Equal("No card to flip", LastMessage(session));
            // Feeding in ChipCard mode leaves the card at the encoder, and moving it to Standby
            // puts it at PrintReady.
            Assert.Equal(SDK.Return.Success, SDK.ID_FeedCard(session, SDK.FeedMode.ChipCard, 0));
            SDK.ID_CardLocation(session, ref location);
            Assert.Equal(SDK.CardLocation.Encoder, location);
            Assert.Equal(SDK.Return.Success, SDK.ID_MoveCard(session, SDK.CardPosition.Standby));
            SDK.ID_CardLocation(session, ref location);
            Assert.Equal(SDK.CardLocation.PrintReady, location);
            Assert.Equal(SDK.Return.Success, SDK.ID_FlipCard(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_EraseCard(session, 1, 0, 0, 100, 50));
            // Ejecting removes the card, so its location becomes NoCard.
            Assert.Equal(SDK.Return.Success, SDK.ID_EjectCard(session));
            SDK.ID_CardLocation(session, ref location);
            Assert.Equal(SDK.CardLocation.NoCard, location);

            Assert.Equal(SDK.Return.Success, SDK.ID_PrintTestCard(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_PrintTestCard(session));
            // Two test cards raise TotalCards to 2 on a fresh session.
            Assert.Equal(2, CardsPrinted(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_CleanPrinter(session));
            int sinceClean = -1, cleans = 0;
            SDK.ID_AccessInt(session, SDK.Action.Read, SDK.Pro360Param.CardsSinceClean, ref sinceClean);
            SDK.ID_AccessInt(session, SDK.Action.Read, SDK.Pro360Param.Cleans, ref cleans);
            // Cleaning sets the cards-since-clean counter back to 0 and raises the clean count to
            // 1, even though two cards were printed before it.
            Assert.Equal(0, sinceClean);
            Assert.Equal(1, cleans);
            Assert.Equal(SDK.Return.Success, SDK.ID_RestartPrinter(session));
        }

        [Fact]
        public void ComposedCardPrintsWithTheColoursHandedOn()
        {
            IntPtr session = Open("Enduro Office");
            IntPtr canvas;
            // GetTempFileName creates an empty file on disk, so the image path exists when the
            // shim is handed it; the file is deleted at the end.
            string image = Path.GetTempFileName();

            Assert.Equal(SDK.Return.Success, SDK.ID_PrepareForPrint(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_CanvasInit(session, out canvas, SDK.Canvas.Front));
            Assert.NotEqual(IntPtr.Zero, canvas);
            Assert.Equal(SDK.Return.Success, SDK.ID_DrawText(session, SDK.Canvas.Front, new SDK.TextDef { Text = "Ann Lee", X = 10, Y = 20, FontName = "Arial", FontSize = 12, FontColour = Color.Red, FontStyle = SDK.FontStyle.Bold }));
            // Colours reach the printer in 0x00BBGGRR order, so Color.Red, with red 255, becomes
            // 0x000000FF.
            Assert.Equal("Text \"Ann Lee\" at 10,20 angle 0, font Arial 12 style 1, colour 0x000000FF", LastMessage(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_DrawShape(session, SDK.Canvas.Front, new SDK.ShapeDef { Shape = SDK.Shape.Ellipse, PenColour = Color.Blue, PenWidth = 2, FillColour = Color.Transparent, Area = new Rectangle(5, 5, 10, 20) }));
            // The Rectangle(5,5,10,20) given as position and size is reported as edges 5,5,15,25
            // (5+10 and 5+20). Blue lands in the high byte as 0x00FF0000, and Color.Transparent is
            // reported by name.
            Assert.Equal("Shape 1 at 5,5,15,25, pen 0x00FF0000 width 2, fill transparent", LastMessage(session));
            SDK.ID_DrawShape(session, SDK.Canvas.Front, new SDK.ShapeDef { FillColour = Color.FromArgb(0, 0, 255, 0) });
            // A colour built with zero alpha is still reported as a colour value; only
            // Color.Transparent itself becomes "transparent".
            Assert.EndsWith("fill 0x0000FF00", LastMessage(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_DrawLine(session, SDK.Canvas.Front, new SDK.LineDef { Colour = Color.Black, Width = 1, StartX = 0, StartY = 0, EndX = 50, EndY = 0 }));
            Assert.Equal(SDK.Return.Success, SDK.ID_DrawImage(session, SDK.Canvas.Front, new SDK.ImageDef { Filename = image, X = 1, Y = 2 }));
            Assert.Equal(SDK.Return.Success, SDK.ID_DrawMagText(session, SDK.Side.Front, new SDK.MagText { Track = 2, Data = "1234=56" }));
            Assert.Equal(SDK.Return.Success, SDK.ID_PrintCard(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_WaitPrintComplete(session));
            Assert.Equal(SDK.Return.Success, SDK.ID_CanvasDelete(session, SDK.Canvas.Front));
            // Printing the composed card raises the counter by exactly one.
            Assert.Equal(1, CardsPrinted(session));
            File.Delete(image);
        }

        [Fact]
        public void PrintingWithNothingDrawnFails()
        {
            IntPtr session = Open("Enduro Office");
            IntPtr canvas;

            // Drawing on the back canvas before ID_CanvasInit fails with ParamError; the message
            // gives the back canvas as number 1.
            Assert.Equal(SDK.Return.ParamError, SDK.ID_DrawLine(session, SDK.Canvas.Back, new SDK.LineDef()));
            Assert.Equal("Canvas 1 is not initialised", LastMessage(session));
            SDK.ID_CanvasInit(session, out canvas, SDK.Canvas.Back);
            // An initialised but empty canvas is refused with Error, and no card is counted.
            Assert.Equal(SDK.Return.Error, SDK.ID_PrintCard(session));
            Assert.StartsWith("Nothing to print", LastMessage(session));
            Assert.Equal(0, CardsPrinted(session));
        }

        [Fact]
        public void SettingsReadBackAsWritten()
        {
            IntPtr session = Open("Enduro Office");

            var print = new SDK.PrintSetting();
            // A fresh session reads CopyCount as 0 before any write.
            Assert.Equal(SDK.Return.Success, SDK.ID_PrintSettings(session, SDK.Action.Read, print));
            Assert.Equal(0, print.CopyCount);
            print = new SDK.PrintSetting { Duplex = SDK.Duplex.Both, CopyCount = 3, CardSize = 2 };
            SDK.ID_PrintSettings(session, SDK.Action.Write, print);
            var printRead = new SDK.PrintSetting();
            SDK.ID_PrintSettings(session, SDK.Action.Read, printRead);
            Assert.Equal((SDK.Duplex.Both, 3, 2), (printRead.Duplex, printRead.CopyCount, printRead.CardSize));

            var card = new SDK.CardSetting { ColourFormat = SDK.ColourFormat.YMCK, Overcoat = true, Orientation = SDK.Orientation.Landscape, Rotation = true };
            SDK.ID_CardSettings(session, SDK.Action.Write, SDK.Side.Back, card);
            var cardRead = new SDK.CardSetting();
            SDK.ID_CardSettings(session, SDK.Action.Read, SDK.Side.Back, cardRead);
            // Card settings are kept per side: values written for the back come back there, while
            // the front keeps Overcoat false.
            Assert.Equal((SDK.ColourFormat.YMCK, true, SDK.Orientation.Landscape, true), (cardRead.ColourFormat, cardRead.Overcoat, cardRead.Orientation, cardRead.Rotation));
            SDK.ID_CardSettings(session, SDK.Action.Read, SDK.Side.Front, cardRead);
            Assert.False(cardRead.Overcoat);

            // area(n) fills Left, Width, Bottom and Height with n, n+1, n+2 and n+3. left then
            // sums the four fields, 4n+6, so one number shows the whole record came back. For
            // example, area(10) sums to 10+11+12+13 = 46.
            Func<int, SDK.Area> area = n => new SDK.Area { Left = n, Width = n + 1, Bottom = n + 2, Height = n + 3 };
            Func<SDK.Area, int> left = a => a.Left + a.Width + a.Bottom + a.Height;
            var read = new SDK.Area();
            SDK.ID_AreaHole(session, SDK.Action.Write, SDK.Side.Front, SDK.AreaHole.Hole, 2, area(10));
            SDK.ID_AreaHole(session, SDK.Action.Read, SDK.Side.Front, SDK.AreaHole.Hole, 2, read);
            Assert.Equal(46, left(read));
            SDK.ID_AreaHole(session, SDK.Action.Read, SDK.Side.Front, SDK.AreaHole.Area, 2, read);
            // Holes and areas are stored apart: reading the Area kind at the index just written as
            // a Hole gives an all-zero record.
            Assert.Equal(0, left(read));
            SDK.ID_ResinArea(session, SDK.Action.Write, SDK.Side.Back, 1, area(20));
            SDK.ID_ResinArea(session, SDK.Action.Read, SDK.Side.Back, 1, read);
            Assert.Equal(86, left(read));
            SDK.ID_Rewritable(session, SDK.Action.Write, SDK.Side.Front, 0, area(30));
            SDK.ID_Rewritable(session, SDK.Action.Read, SDK.Side.Front, 0, read);
            Assert.Equal(126, left(read));
            SDK.ID_PrintableArea(session, SDK.Action.Write, area(40));
            SDK.ID_PrintableArea(session, SDK.Action.Read, read);
            // area(40) sums to 166 (40+41+42+43), showing that the printable area keeps all four
            // fields.
            Assert.Equal(166, left(read));
            var correction = SDK.Correction.Perceptual;
            SDK.ID_ColourArea(session, SDK.Action.Write, SDK.Side.Front, 0, area(50), ref correction);
            correction = SDK.Correction.None;
            Assert.Equal(SDK.Return.Success, SDK.ID_ColourArea(session, SDK.Action.Read, SDK.Side.Front, 0, read, ref correction));
            // ColourArea also round-trips its correction through ref. The value is reset to None
            // before reading, so Perceptual must come from the stored setting.
            Assert.Equal((206, SDK.Correction.Perceptual), (left(read), correction));

            var resin = new SDK.ResinOptions { BlackText = true, AllBlackIsYMC = true };
            Assert.Equal(SDK.Return.Success, SDK.ID_ResinOptions(session, SDK.Action.Write, SDK.Side.Front, resin));
            resin = new SDK.ResinOptions();
            SDK.ID_ResinOptions(session, SDK.Action.Read, SDK.Side.Front, resin);
            // MonoBitmaps was not set, so it reads false alongside the two flags that were
            // written.
            Assert.Equal((true, true, false), (resin.BlackText, resin.AllBlackIsYMC, resin.MonoBitmaps));

            SDK.ID_HoloKote(session, SDK.Action.Write, SDK.Side.Front, new SDK.HoloKote { ImageID = 2, Map = 0x0F0F, Rotation = SDK.Rotation.Degrees_180, UseLaminate = true });
            var holoKote = new SDK.HoloKote();
            SDK.ID_HoloKote(session, SDK.Action.Read, SDK.Side.Front, holoKote);
            // DisableCustomKey was left unset and reads false; the other four HoloKote fields come
            // back as written.
            Assert.Equal((2, 0x0F0F, SDK.Rotation.Degrees_180, false, true), (holoKote.ImageID, holoKote.Map, holoKote.Rotation, holoKote.DisableCustomKey, holoKote.UseLaminate));
            SDK.ID_HoloPatch(session, SDK.Action.Write, new SDK.HoloPatch { Position = 7, ColourHole = true });
            var patch = new SDK.HoloPatch();
            SDK.ID_HoloPatch(session, SDK.Action.Read, patch);
            Assert.Equal((7, true), (patch.Position, patch.ColourHole));

            var adjust = new SDK.ColorAdjustment { Size = 24, Flags = SDK.CAFlags.Negative, IlluminantIndex = SDK.Illuminant.D65, RedGamma = 20000, ReferenceWhite = 9000, Contrast = -50, RedGreenTint = 100 };
            SDK.ID_ColourAdjust(session, SDK.Action.Write, adjust);
            var adjustRead = new SDK.ColorAdjustment();
            SDK.ID_ColourAdjust(session, SDK.Action.Read, adjustRead);
            // Only the asserted fields are compared; the Size and Flags written with the
            // adjustment are not checked on read.
            Assert.Equal((SDK.Illuminant.D65, (ushort)20000, (ushort)9000, (short)-50, (short)100), (adjustRead.IlluminantIndex, adjustRead.RedGamma, adjustRead.ReferenceWhite, adjustRead.Contrast, adjustRead.RedGreenTint));

            SDK.ID_PowerLevel(session, SDK.Action.Write, new SDK.PowerLevel { YMC = 5, Resin = 6, Overcoat = 7 });
            var power = new SDK.PowerLevel();
            SDK.ID_PowerLevel(session, SDK.Action.Read, power);
            Assert.Equal((5, 6, 7), (power.YMC, power.Resin, power.Overcoat));
            SDK.ID_Rewritable(session, SDK.Action.Write, new SDK.Rewritable { EraseBeforePrint = true, EraseArea = area(1), ErasePowerEnd = 8, WritePower = 9 });
            var rewritable = new SDK.Rewritable();
            SDK.ID_Rewritable(session, SDK.Action.Read, rewritable);
            // This Rewritable overload takes no side or index. Its EraseArea built from area(1)
            // sums to 10 (1+2+3+4).
            Assert.Equal((true, 10, 8, 9), (rewritable.EraseBeforePrint, left(rewritable.EraseArea), rewritable.ErasePowerEnd, rewritable.WritePower));
            SDK.ID_GUIControl(session, SDK.Action.Write, new SDK.GUIControl { Printer = true });
            var gui = new SDK.GUIControl();
            SDK.ID_GUIControl(session, SDK.Action.Read, gui);
            // Only Printer was set to true, so User reads false.
            Assert.Equal((false, true), (gui.User, gui.Printer));
            SDK.ID_IPSettings(session, SDK.Action.Write, new SDK.IPData { Mode = SDK.IPMode.Dynamic, Address = 0x0100007F, MACAddrLo = 0x1234 });
            var ip = new SDK.IPData();
            SDK.ID_IPSettings(session, SDK.Action.Read, ip);
            Assert.Equal((SDK.IPMode.Dynamic, 0x0100007F, 0x1234), (ip.Mode, ip.Address, ip.MACAddrLo));

            var colour = SDK.Correction.ICC_Internal;
            sbyte sharpness = -2;
            var speed = SDK.PrintSpeed.Normal;
            var handFeed = SDK.HandFeed.On;
            byte offset = 12;
            var smart = SDK.SmartMode.XLI;
            var erase = SDK.EraseSpeed.Quick;
            var eject = SDK.EjectMode.On;
            var horizontal = SDK.HorzEject.On;
            var control = SDK.ControlFlags.EncodeOnly | SDK.ControlFlags.ISO7810;
            int magStart = 140;
            SDK.ID_ColourCorrection(session, SDK.Action.Write, ref colour);
            SDK.ID_Sharpness(session, SDK.Action.Write, ref sharpness);
            SDK.ID_PrintSpeed(session, SDK.Action.Write, ref speed);
            SDK.ID_HandFeed(session, SDK.Action.Write, ref handFeed);
            SDK.ID_SmartOffset(session, SDK.Action.Write, ref offset);
            SDK.ID_SmartMode(session, SDK.Action.Write, ref smart);
            SDK.ID_EraseSpeed(session, SDK.Action.Write, ref erase);
            SDK.ID_EjectMode(session, SDK.Action.Write, ref eject);
            SDK.ID_HorzEject(session, SDK.Action.Write, ref horizontal);
            Assert.Equal(SDK.Return.Success, SDK.ID_Control(session, SDK.Action.Write, ref control));
            SDK.ID_MagStart(session, SDK.Action.Write, ref magStart);
            // Every variable is reset before the reads, so the final comparisons can only pass if
            // each value came from its read call.
            colour = default; sharpness = 0; speed = default; handFeed = default; offset = 0; smart = default;
            erase = default; eject = default; horizontal = default; control = default; magStart = 0;
            SDK.ID_ColourCorrection(session, SDK.Action.Read, ref colour);
            SDK.ID_Sharpness(session, SDK.Action.Read, ref sharpness);
            SDK.ID_PrintSpeed(session, SDK.Action.Read, ref speed);
            SDK.ID_HandFeed(session, SDK.Action.Read, ref handFeed);
            SDK.ID_SmartOffset(session, SDK.Action.Read, ref offset);
            SDK.ID_SmartMode(session, SDK.Action.Read, ref smart);
            SDK.ID_EraseSpeed(session, SDK.Action.Read, ref erase);
            SDK.ID_EjectMode(session, SDK.Action.Read, ref eject);
            SDK.ID_HorzEject(session, SDK.Action.Read, ref horizontal);
            SDK.ID_Control(session, SDK.Action.Read, ref control);
            SDK.ID_MagStart(session, SDK.Action.Read, ref magStart);
            Assert.Equal((SDK.Correction.ICC_Internal, (sbyte)-2, SDK.PrintSpeed.Normal, SDK.HandFeed.On, (byte)12, SDK.SmartMode.XLI), (colour, sharpness, speed, handFeed, offset, smart));
            Assert.Equal((SDK.EraseSpeed.Quick, SDK.EjectMode.On, SDK.HorzEject.On, SDK.ControlFlags.EncodeOnly | SDK.ControlFlags.ISO7810, 140), (erase, eject, horizontal, control, magStart));

            // Using a password before any is set fails with Error.
            Assert.Equal(SDK.Return.Error, SDK.ID_Password(session, SDK.Password.Use, "secret", null));
            // The password is set with an empty old value; afterwards only the matching password
            // succeeds, and a wrong guess returns Error.
            Assert.Equal(SDK.Return.Success, SDK.ID_Password(session, SDK.Password.Set, "", "secret"));
            Assert.Equal(SDK.Return.Success, SDK.ID_Password(session, SDK.Password.Use, "secret", null));
            Assert.Equal(SDK.Return.Error, SDK.ID_Password(session, SDK.Password.Use, "guess", null));
        }

        [Fact]
        public void MagneticStripeReadsBackWhatWasEncoded()
        {
            IntPtr enduro = Open("Enduro Office");
            var mag = new SDK.MagDef { EncodingSpec = SDK.EncodingSpec.ISO, Verify = SDK.Verify.On };
            mag.Track[0].Data = "ANN LEE^1234";
            mag.Track[2].Data = "0042=99";
            var data = new SDK.MagData();

            // Reading before anything is encoded returns ReadError instead of empty tracks.
            Assert.Equal(SDK.Return.ReadError, SDK.ID_ReadMag(enduro, data, SDK.EncodingSpec.ISO));
            Assert.Equal(SDK.Return.Success, SDK.ID_EncodeMag(enduro, mag));
            Assert.Equal(SDK.Return.Success, SDK.ID_ReadMag(enduro, data, SDK.EncodingSpec.ISO));
            // Track[0] and Track[2] fill tracks 1 and 3. Track 1 reads back with length 12, the
            // characters in "ANN LEE^1234", and pass value 1. Track 2 was not encoded, so it is
            // empty with pass value 0, and track 3 has length 7.
            Assert.Equal(("ANN LEE^1234", 12, 1, "", 0, "0042=99", 7), (data.tk1, data.tk1_len, data.tk1_pass, data.tk2, data.tk2_pass, data.tk3, data.tk3_len));

            data = new SDK.MagData();
            // The raw byte 4 selects track 3 alone, so track 1 stays empty in this fresh record.
            Assert.Equal(SDK.Return.Success, SDK.ID_ReadMagTracks(enduro, data, SDK.EncodingSpec.ISO, (byte)4));
            Assert.Equal(("", "0042=99"), (data.tk1, data.tk3));
            Assert.Equal(SDK.Return.Success, SDK.ID_ReadMagTracks(enduro, data, SDK.EncodingSpec.ISO, SDK.TrackID.Track1 | SDK.TrackID.Track3));
            Assert.Equal(("ANN LEE^1234", "0042=99"), (data.tk1, data.tk3));
            // Asking only for track 2, which was never encoded, returns ReadError.
            Assert.Equal(SDK.Return.ReadError, SDK.ID_ReadMagTracks(enduro, data, SDK.EncodingSpec.ISO, SDK.TrackID.Track2));

            IntPtr ultima = Open("Ultima Desk");
            var data2 = new SDK.MagData2();
            // CharCount limits track 3 to its first 4 characters when encoded on the Ultima, so
            // "0042=99" is stored as "0042".
            mag.Track[2].CharCount = 4;
            Assert.Equal(SDK.Return.Success, SDK.ID_EncodeMag(ultima, mag));
            Assert.Equal(SDK.Return.Success, SDK.ID_ReadMag(ultima, data2, SDK.EncodingSpec.ISO));
            Assert.Equal(("ANN LEE^1234", "0042"), (data2.tk1, data2.tk3));
            data2 = new SDK.MagData2();
            Assert.Equal(SDK.Return.Success, SDK.ID_ReadMagTracks(ultima, data2, SDK.EncodingSpec.ISO, SDK.TrackID.Track3));
            Assert.Equal(("", "0042"), (data2.tk1, data2.tk3));
            // The byte 1 selects track 1 alone, and reading it fills tk1 in the same record.
            Assert.Equal(SDK.Return.Success, SDK.ID_ReadMagTracks(ultima, data2, SDK.EncodingSpec.ISO, (byte)1));
            Assert.Equal("ANN LEE^1234", data2.tk1);
        }

        [Fact]
        public void TracksRefuseCharactersTheyCannotHold()
        {
            IntPtr session = Open("Enduro Office");
            var lowerCase = new SDK.MagDef();
            lowerCase.Track[0].Data = "ann lee";
            var letters = new SDK.MagDef();
            letters.Track[1].Data = "12AB";

            // Track 1 refuses lower-case text with ParamError; the last message quotes the track
            // number and the rejected data.
            Assert.Equal(SDK.Return.ParamError, SDK.ID_EncodeMag(session, lowerCase));
            Assert.Equal("Track 1 cannot hold \"ann lee\"", LastMessage(session));
            // Track[1] is track 2, which refuses letters, so "12AB" fails as well.
            Assert.Equal(SDK.Return.ParamError, SDK.ID_EncodeMag(session, letters));
        }

        [Fact]
        public void HoloKotePreviewsArriveAsRecordsAndBitmaps()
        {
            IntPtr session = Open("Enduro Office");
            int count = SDK.ID_HoloKoteCount(session);
            // The record array is filled with objects before the call, and the shim writes into
            // those existing records. The bitmap array is passed with empty slots, and the shim
            // stores a bitmap in each.
            var records = new SDK.HoloKotePreview[count];
            var bitmaps = new Bitmap[count];
            for (int i = 0; i < count; ++i)
                records[i] = new SDK.HoloKotePreview();

            Assert.Equal(4, count);
            Assert.Equal(SDK.Return.Success, SDK.ID_HoloKotePreview(session, records));
            // The key comes back as ASCII bytes padded with NUL characters, which are trimmed
            // before comparing.
            Assert.Equal("HoloKote image 4", Encoding.ASCII.GetString(records[3].key).TrimEnd('\0'));
            Assert.Equal(SDK.Return.Success, SDK.ID_HoloKotePreview(session, bitmaps));
            foreach (var (slot, x, y) in new[] { (0, 10, 1), (0, 3, 1), (1, 20, 0), (3, 258, 165), (2, 100, 100) })
            {
                // Preview images hold one bit per pixel in rows PreviewWidth pixels long, with no
                // padding between rows. Within each byte, the highest bit comes first. For
                // example, pixel (20,0) is bit 20: byte 2, mask 128>>4 = 8.
                int pixel = x + y * SDK.PreviewWidth;
                bool opaque = (records[slot].image[pixel / 8] & (128 >> (pixel % 8))) != 0;
                // A set bit must appear as red 255 in the bitmap and a clear bit as 0, so both
                // forms of the preview agree pixel for pixel.
                Assert.Equal(opaque ? 255 : 0, bitmaps[slot].GetPixel(x, y).R);
            }
            Assert.Equal(SDK.PreviewWidth, bitmaps[0].Width);

            SDK.ID_CloseSession(session);
            // After close, even the bitmap overload returns InvalidSession.
            Assert.Equal(SDK.Return.InvalidSession, SDK.ID_HoloKotePreview(session, bitmaps));
        }

        [Fact]
        public void DevmodeIsReadUpToTheUnsupportedSetHdevmode()
        {
            IntPtr session = Open("Enduro Office");
            int size = 0;

            // With a null buffer, the call returns MoreData and sets size to the bytes needed. The
            // second call then fills a buffer of that size.
            Assert.Equal(SDK.Return.MoreData, SDK.ID_GetDevmode(session, IntPtr.Zero, ref size));
            IntPtr devmode = Marshal.AllocHGlobal(size);
            Assert.Equal(SDK.Return.Success, SDK.ID_GetDevmode(session, devmode, ref size));
            // The block starts with the device name as a Unicode string, which matches the printer
            // name the session was opened with.
            Assert.Equal("Enduro Office", Marshal.PtrToStringUni(devmode));
            // In the Windows DEVMODEW layout, byte 68 follows the 32-character device name and two
            // version words, so this reads the block's size field.
            Assert.Equal(220, Marshal.ReadInt16(devmode, 68));
            Marshal.FreeHGlobal(devmode);

            var document = new PrintDocument();
            Assert.Throws<NotImplementedException>(() => SDK.ID_UpdateDevmode(session, ref document));
            SDK.ID_CloseSession(session);
            // The session is checked before anything else: on a closed session, ID_UpdateDevmode
            // returns InvalidSession instead of throwing NotImplementedException.
            Assert.Equal(SDK.Return.InvalidSession, SDK.ID_UpdateDevmode(session, ref document));
        }
    }
}
