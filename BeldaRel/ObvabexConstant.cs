using System;

namespace BeldaRel
{
    /// <summary>
    /// Constants used by the Obvabex SDK.
    /// </summary>
    public class ObvabexConstant
    {
        /// <summary>
        /// All members are nested classes of constants, so no instance is needed to use them.
        /// </summary>
        public ObvabexConstant() {}

        ///////////////////////////////////////////////////////////////////////
        /**@defgroup SDK_STATUS Status Code **/
        /*@{*/
        public class status
        {
            /// <summary> Process completed successfully </summary>
            public const Int32 success = 0;
            /// <summary> General function call error</summary>
            public const Int32 error = 1;
            /// <summary> Invalid parameters are specified </summary>
            public const Int32 errorInvalidParameter = 10;
            /// <summary> Not enough memory is available; Data may get lost </summary>
            public const Int32 errorOutOfResources = 11;
            /// <summary> Not initialized or initialization failed </summary>
            public const Int32 errorSDKInitFailed = 20;
            /// <summary> Detected printer is offline </summary>
            public const Int32 errorPrinterOffline = 30;
            /// <summary> The specified printer doesn't exist </summary>
            public const Int32 errorPrinterNotFound = 31;
            /// <summary> The specified printer is busy </summary>
            public const Int32 errorPrinterInUse = 32;
            /// <summary> The specified printer is in error or not ready </summary>
            public const Int32 errorPrinterError = 33;
            /// <summary> The specified printer is not ready for interface comm. </summary>
            public const Int32 errorPrinterNotReady = 34;
            /// <summary> Failed in opening the specified printer </summary>
            public const Int32 errorPrinterOpenFailed = 35;
            /// <summary> Printer returned error when the command was executed </summary>
            public const Int32 errorPrinterCommandFailure = 36;
            /// <summary> The specified magnetic encode track is not available </summary>
            public const Int32 errorMagTrackNotAvailable = 40;
            /// <summary> Function calls are being suspended to prevent overload </summary>
            public const Int32 errorCallingTooFast = 50;
            /// <summary> Error in Windows </summary>
            public const Int32 errorWindows = 51;
            /// <summary> Printer setting parameter supplier isn't available </summary>
            public const Int32 errorInvalidDevmode = 52;
            /// <summary> The specified card side doesn't exist </summary>
            public const Int32 errorInvalidCardSide = 53;
            /// <summary> File not found </summary>
            public const Int32 errorFileNotFound = 54;
            /// <summary> Unsupported Function Call </summary>
            public const Int32 errorNotImplemented = 55;
            /// <summary>
            /// These codes are also returned by the native calls; compare results against the named
            /// constants rather than literal numbers.
            /// </summary>
            public const Int32 errorDataTruncated = 56;
            public const Int32 errorMappingFailure = 57;
            public const Int32 errorCommandTimeout = 58;
            public const Int32 errorUnsupportedHardware = 59;
        }
        /*@}*/

        ///////////////////////////////////////////////////////////////////////
        /**@defgroup SDK_GETSTATUS Bit field of the Printer Status **/
        /*@{*/
        public class printerstatus
        {
            /// <summary> ready to execute Printer commands </summary>
            public const byte printerReady = 1;
            /// <summary> busy executing Printer commands </summary>
            public const byte printerBusy = 2;
            /// <summary> printer has some error(s) which need(s) releasing </summary>
            public const byte printerError = 4;

            /// <summary> can accept following command </summary>
            public const byte interfaceReady = 1;
            /// <summary> busy executing command </summary>
            public const byte interfaceBusy = 2;
            /// <summary> detected communication error </summary>
            public const byte interfaceError = 4;

            /// <summary> waiting for card at pickup roller </summary>
            public const byte positionPickup = 1;
            /// <summary> at flip and turn module </summary>
            public const byte positionFlipTurn = 2;
            /// <summary> at encoder roller </summary>
            public const byte positionEncoder = 3;
            /// <summary> in print module 1 </summary>
            public const byte positionHead1 = 4;
            /// <summary> in print module 2 </summary>
            public const byte positionHead2 = 5;
            /// <summary> in fuser, under process </summary>
            public const byte positionHeatRoller = 6;
            /// <summary> waiting at stacker </summary>
            public const byte positionStacker = 7;
            /// <summary> rejected </summary>
            public const byte positionReject = 8;

            /// <summary> ribbon Yellow loaded </summary>
            public const byte ribbonYellow = 1;
            /// <summary> ribbon Magenta loaded </summary>
            public const byte ribbonMagenta = 2;
            /// <summary> ribbon Cyan loaded </summary>
            public const byte ribbonCyan = 3;
            /// <summary> Resin Panel is under the printer adjustment </summary>
            public const byte ribbonResin = 4;
            /// <summary> ribbon Overlay loaded </summary>
            public const byte ribbonOverlay = 5;
            /// <summary> ribbon Laminate loaded </summary>
            public const byte ribbonLaminate = 6;
            /// <summary> ribbon Peel Off loaded </summary>
            public const byte ribbonPeelOff = 7;
            /// <summary> ribbon Retransfer loaded </summary>
            public const byte ribbonRetransfer = 8;

            /// <summary> No card data in the memory </summary>
            public const byte memoryClear = 1;
            /// <summary> All memory is free </summary>
            public const byte memoryReady = 2;
            /// <summary> No free in the Memory A </summary>
            public const byte memoryFull = 4;
            /// <summary> printing </summary>
            public const byte memoryPrinting = 8;
            /// <summary> Print job Completed </summary>
            public const byte memoryFinish = 16;
            /// <summary> Error in current print job </summary>
            public const byte memoryError = 32;
            /// <summary> Enable to send a next job </summary>
            public const byte memoryEnable = 64;

            /// <summary> The temperature of the fuser is being adjusted after power ON </summary>
            public const byte unitHeatWarmUp = 1;
            /// <summary> The fuser temperature is being lowered to save energy  </summary>
            public const byte unitHeatPowerOff = 2;
            /// <summary> Card is being held in the printer  </summary>
            public const byte unitCardHold = 4;
        }
        /*@}*/

        ///////////////////////////////////////////////////////////////////////
        /**@defgroup SDK_GETSTATUS_SENSE Sense Key **/
        /*@{*/
        public class printersense
        {
            /// <summary>
            /// These are values for BELDAREL_PRINTERSTATUS.senseKey. They form a plain enumeration,
            /// not bit flags.
            /// </summary>
            public const byte keyNoSense = 0;
            public const byte keyNotReady = 1;
            public const byte keyHardwareError = 2;
            public const byte keyIllegalRequest = 3;
            public const byte keyUnitAttention = 4;
            public const byte keyAbortedCommand = 5;

            /// <summary>
            /// These are values for the senseCode field. The field is Int16, while these are bytes;
            /// codeUnknown is 255.
            /// </summary>
            public const byte codeNoSense = 0;
            public const byte codePrinterNotReady = 1;
            public const byte codeInterventionRequired = 2;
            public const byte codeInvalidCommand = 3;
            public const byte codeInvalidParameter1 = 4;
            public const byte codeDeviceReset = 5;
            public const byte codeRibbonFailure = 6;
            public const byte codeCardHopperEmpty = 7;
            public const byte codeCardFeedError = 8;
            public const byte codeInvalidParameter2 = 9;
            public const byte codeDuplicateCommandReceived = 10;
            public const byte codeInvalidParameterSize = 11;
            public const byte codeTooMuchData = 12;
            public const byte codeTooMuchBarcodeData = 13;
            public const byte codeTooMuchEncodeData = 14;
            public const byte codeInvalidEncodeFormat = 15;
            public const byte codeICEncoderNotConnected = 16;
            public const byte codeHeatRollerNotConnected = 17;
            public const byte codeDataEmpty = 18;
            public const byte codeInvalidEncodeData = 19;
            public const byte codeInvalidBarcodeData = 20;
            public const byte codeDataMissing = 21;
            public const byte codeCoverOpen = 22;
            public const byte codeEncodeReadWrite = 23;
            public const byte codeICEncodeAbort = 24;
            public const byte codeUSBPacketError1 = 25;
            public const byte codeUSBTransferAborted1 = 26;
            public const byte codeUSBPacketError2 = 27;
            public const byte codeUSBTransferAborted2 = 28;
            public const byte codeUSBTransferAborted3 = 29;
            public const byte codeCallForService = 30;
            public const byte codeUnknown = 255;

            /// <summary>
            /// These are values for the replaceUnit field. 0 means no module needs replacing.
            /// </summary>
            public const byte replaceNone = 0;
            public const byte replaceControlModule = 1;
            public const byte replacePickUpModule = 2;
            public const byte replacePrintModule1 = 3;
            public const byte replacePrintModule2 = 4;
            public const byte replaceHeatControllerModule = 5;
            public const byte replaceEncoderModule = 6;
            public const byte replaceICEncoderModule = 7;
            public const byte replaceStackerModule = 8;
            public const byte replaceRejectModule = 9;
            public const byte replaceFlipTurnModule = 10;
        }
        /*@}*/

        ///////////////////////////////////////////////////////////////////////
        /**@defgroup SDK_GETSTATUS_POS Encoder Position **/
        /*@{*/
        public class encoderposition
        {
            /// <summary>
            /// These are values for the encoderPosition status field.
            /// </summary>
            public const byte none = 0;
            public const byte encodeICArea1 = 1;
            public const byte encodeICArea2 = 2;
            public const byte optionBox = 3;
            public const byte encodeMagnetic = 4;

            /// <summary>
            /// These names reuse the numbers 1 to 4 above, so contactICEncoder equals encodeICArea1
            /// and magEncoder equals encodeMagnetic.
            /// </summary>
            public const byte contactICEncoder = 1;
            public const byte contactlessICEncoder = 2;
            public const byte externalBox = 3;
            public const byte magEncoder = 4;

        }
        /*@}*/

        ///////////////////////////////////////////////////////////////////////
        /**@defgroup SDK_SET_CAP Printer hardware capability bits **/
        /*@{*/
        public class hardware
        {
            /// <summary>
            /// These are bits of the value returned by ObvabexPrinter.Hardware; test them with
            /// AND. For example, (hw &amp; stacker) != 0 means a stacker is present.
            /// </summary>
            public const UInt32 encodeISO = 0x00000001;
            public const UInt32 encodeJIS = 0x00000002;
            public const UInt32 encodeHICO = 0x00000004;
            public const UInt32 encodeIC = 0x00000008;
            public const UInt32 encodeICArea1 = 0x00000010; // +8
            public const UInt32 encodeICArea2 = 0x00000020; // +8
            public const UInt32 heatRoller1 = 0x00000040;
            public const UInt32 heatRoller2 = 0x00000080;
            public const UInt32 stacker = 0x00000100;
            public const UInt32 flipTurn = 0x00000200;
            public const UInt32 optionBox = 0x00000400;
            public const UInt32 ribbonYMC = 0x00010000;
            public const UInt32 ribbonK = 0x00020000;
            public const UInt32 ribbonOP = 0x00040000;
            public const UInt32 ribbonUV = 0x00080000;
            public const UInt32 ribbonPO = 0x00100000;
            public const UInt32 retransfer = 0x10000000;

            /// <summary>
            /// encodeSideIC has the same value as encodeSideJIS, so the two cannot be told apart
            /// from the bits alone.
            /// </summary>
            public const UInt32 encodeSideISO = 0x20000000;
            public const UInt32 encodeSideJIS = 0x40000000;
            public const UInt32 encodeSideIC = 0x40000000; // JIS

            /// <summary>
            /// These names alias encodeICArea1 and encodeICArea2 (0x10 and 0x20).
            /// </summary>
            public const UInt32 encodeICContact = 0x00000010;
            public const UInt32 encodeICContactless = 0x00000020;
        }
        /*@}*/

        ///////////////////////////////////////////////////////////////////////
        /**@defgroup SDK_SET_PARAM Parameter Constant **/
        /*@{*/
        public class devmode
        {
            /// <summary>
            /// These are dmField identifiers for ObvabexSettings Set and Get, grouped by hundreds
            /// per feature: 100s card, 200s black panel, 300s UV, 400s overlay, 500s inhibitor.
            /// </summary>
            public const int sdkCardIdentifier = 10;
            public const int cardRotate180 = 100;
            public const int cardEntry = 101;
            public const int cardExit = 102;
            public const int ribbonYMCK = 200;
            public const int ribbonObjectText = 201;
            public const int ribbonObjectLines = 202;
            public const int ribbonObjectMonochromeBitmap = 203;
            public const int ribbonObjectGrayscaleBitmap = 204;
            public const int ribbonBlackIntensity = 205;
            public const int ribbonBlackDithering = 206;
            public const int ribbonGrayIntensity = 207;
            public const int ribbonUV = 300;
            public const int ribbonUVColor = 301;
            public const int ribbonUVGraphic = 302;
            public const int ribbonUVGraphicPlacement = 303;
            public const int ribbonUVGraphicX = 304;
            public const int ribbonUVGraphicY = 305;
            public const int ribbonOverlay = 400;
            public const int ribbonOverlayCustom = 401;
            public const int ribbonInhibitor = 500;
            public const int ribbonInhibitorCustom = 501;
            public const int ribbonLaminate = 600;
        };

        /// <summary>
        /// These are cardSide arguments for ObvabexSettings. Use none (-1) for items that are not
        /// per side.
        /// </summary>
        public class side
        {
            public const int none = -1;
            public const int front = 0;
            public const int back = 1;
        };
        /// <summary>
        /// This is the integer value for yes/no settings such as cardRotate180.
        /// </summary>
        public class boolean
        {
            public const int no = 0;
            public const int yes = 1;
        };
        public class panels
        {
            public const int ymc = 0;
            public const int resin = 1;
        };

        /// <summary>
        /// These are values for the cardEntry and cardExit settings.
        /// </summary>
        public class cardEntryExit
        {
            public const int printerDefault = 0;
            public const int frontSideUp = 1;
            public const int backSideUp = 2;
        };
        /// <summary>
        /// These are values for the ribbonYMCK setting.
        /// </summary>
        public class ribbon
        {
            public const int resinOnly = 0;
            public const int grayscale = 1;
            public const int colorWithResin = 2;
            public const int colorOnly = 3;
        };
        public class dithering
        {
            public const int none = 0;
            public const int coarse = 1;
            public const int errorDiffusion = 2;
        };
        /// <summary>
        /// These are values for the ribbonUV setting; ribbonUVGraphicX/Y apply with locationXY
        /// placement.
        /// </summary>
        public class uv
        {
            public const int doNotApply = 0;
            public const int applyWithColorMask = 1;
            public const int applyWithGraphic = 2;
        };
        public class uvPlacement
        {
            public const int tileOverCard = 0;
            public const int centerOnCard = 1;
            public const int locationXY = 2;
        };

        /// <summary>
        /// These are values for the ribbonOverlay setting; customArea pairs with
        /// ribbonOverlayCustom.
        /// </summary>
        public class overlay
        {
            public const int doNotApply = 0;
            public const int imageOnly = 1;
            public const int imageAndText = 2;
            public const int printableArea = 3;
            public const int customArea = 4;
        };

        public class inhibitor
        {
            public const int doNotApply = 0;
            public const int customArea = 1;
        };

        /// <summary>
        /// These are bit flags that can be combined with OR for ObvabexSettings.MagEncode. For
        /// example, track1_ISO | track2_ISO gives 0x0005.
        /// </summary>
        public class magTrack
        {
            public const int track1_ISO = 0x0001;
            public const int track2_ISO = 0x0004;
            public const int track3_ISO = 0x0008;
            public const int track1_JIS = 0x0002;
            public const int track3_JIS = 0x0010;
            public const int track_JISII = 0x0020; // JIS/TrackII (a.k.a. JIS/Z)
        }

        /// <summary>
        /// These are area arguments for Encoder_Transfer. The contact and contactless names reuse
        /// the encodeICArea1 and encodeICArea2 values.
        /// </summary>
        public class transfer
        {
            public const int encodeICArea1 = 0x00010000;
            public const int encodeICArea2 = 0x00020000;
            public const int encodeMagnetic = 0x00040000;
            public const int optionBox = 0x00080000;

            public const int encodeICContact = 0x00010000;
            public const int encodeICContactless = 0x00020000;
        }

        /// <summary>
        /// These are values for the Encoder_Release argument.
        /// </summary>
        public class transferRelease
        {
            public const int normalPrintHold = 1;
            public const int normalPrintRelease = 2;
            public const int ejectError = 3;
        }
        /*@}*/
    }
}
