namespace BeldaRel
{
    using System;

    /// <summary>
    /// Language-to-native and native-to-language interface class
    /// </summary>
    public class BeldaRel
    {
        /// <summary>
        /// Zero means not initialized. Initialize sets the handle and Uninitialize returns it to
        /// zero.
        /// </summary>
        System.IntPtr hSDK = System.IntPtr.Zero;     //< Handle of SDK

        /// <summary>
        /// The finalizer releases the native SDK if Uninitialize was never called. It runs on the
        /// finalizer thread at an unpredictable time.
        /// </summary>
        ~BeldaRel()
        {
            if (hSDK != System.IntPtr.Zero)
            {
                Uninitialize();
            }
        }

        /// <summary>
        /// initialize SDK
        /// </summary>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe int Initialize()
        {
            // hSDK is pinned so the native call can write the new handle directly into this field.
            fixed (System.IntPtr* s = &hSDK)
            {
                return NativeMethods.BeldaRel_Initialize(s);
            }
        }

        /// <summary>
        /// Uninitialize SDK
        /// </summary>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public int Uninitialize()
        {
            int rc = ObvabexConstant.status.success;
            // The finally block clears the handle even if the native call throws, so the handle is
            // never released twice, including by the finalizer.
            try
            {
                if (hSDK != System.IntPtr.Zero)
                {
                    rc = NativeMethods.BeldaRel_Uninitialize(hSDK);
                }
            }
            finally
            {
                hSDK = System.IntPtr.Zero;
            }
            return rc;
        }

        /// <summary>
        /// Query SDK Version
        /// </summary>
        /// <param name="version"> 16-bit unsigned integer to receive the numerical value of the SDK version
        /// such as 0x1234 for Version 12.34 </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe int GetVersion(ref ushort version)
        {
            fixed (ushort* v = &version)
            {
                return NativeMethods.BeldaRel_GetVersion(hSDK, v);
            }
        }

        //-------------------------------------------------
        // Printer API

        /// <summary>
        /// Open printer of specified name on the specified port for ready to send control commas
        /// </summary>
        /// <param name="printerName"> array of characters to specify the printer device name. It doesn't
        /// understand any path name, devices with same name in different paths is not distinguish each other
        /// such as "timage\timage-Plus\timage-p" and "timagethermal-transfer printer\timage-p" are same.</param>
        /// <param name="portName"> array of characters to specify the printer port name 
        /// such as "COM1:" for comm port, "LPT1:" for parallel port, "USB#VID_16C0&PID_0406#5FJ1F..."
        /// specify a printer whose Hardware-ID is VID_16C0/PID_0406/5FJ1F .. when it is connected via USB.
        /// Comm and Parallel are limited maximum ten (10) ports. </param>
        /// <param name="obvabexPrinter"> Obvabex Printer array of characters to receive the ObvabexPrinter created </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe int Printer_Open(System.String printerName, System.String portName, ref ObvabexPrinter obvabexPrinter)
        {
            IntPtr hPtr = IntPtr.Zero;
            // This is cleared first so the caller never keeps an older printer object when the
            // open fails.
            obvabexPrinter = null;
            int rc = NativeMethods.BeldaRel_Printer_OpenW(hSDK, printerName, portName, &hPtr);
            if (rc == ObvabexConstant.status.success)
            {
                // The new object owns the native handle and must be closed; its finalizer closes
                // it otherwise.
                obvabexPrinter = new ObvabexPrinter(hPtr);
            }
            return rc;
        }
    }
}
