using System;

namespace BeldaRel
{
    /// <summary>
    /// Printer settings class
    /// All settings' parameter related functions are defined here.
    /// </summary>
    public class ObvabexSettings
    {
        /// <summary>
        /// This handle is supplied by the caller and is never freed by this class.
        /// </summary>
        private System.IntPtr devMode = System.IntPtr.Zero;       //< DEVMODE handle

        public ObvabexSettings(System.IntPtr devMode_)
        {
            devMode = devMode_;
        }

        //--------------------
        // Integer type

        /// <summary>
        /// Set integer data type Printer DevMode item
        /// </summary>
        /// <param name="dmField"> Printer DevMode item name specifier </param>
        /// <param name="cardSide"> please see ObvabexConstant.side for detail</param>
        /// <param name="value"> integer value to set </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public Int32 Set(Int32 dmField, Int32 cardSide, UInt32 value)
        {
            return NativeMethods.BeldaRel_Setting_IntegerSetW(devMode, dmField, cardSide, value);
        }

        /// <summary>
        /// Get integer data type Printer DevMode item
        /// </summary>
        /// <param name="dmField"> Printer DevMode item name specifier </param>
        /// <param name="cardSide"> please see ObvabexConstant.side for detail</param>
        /// <param name="value"> integer value to get </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe Int32 Get(Int32 dmField, Int32 cardSide, ref UInt32 value)
        {
            fixed (uint* ip = &value)
            {
                return NativeMethods.BeldaRel_Setting_IntegerGetW(devMode, dmField, cardSide, ip);
            }
        }

        //--------------------
        // String type

        /// <summary>
        /// Set string(character array) data type Printer DevMode item
        /// </summary>
        /// <param name="dmField"> Printer DevMode item name specifier </param>
        /// <param name="cardSide"> please see ObvabexConstant.side for detail</param>
        /// <param name="value"> string value to set </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public Int32 Set(Int32 dmField, Int32 cardSide, String value)
        {
            // The array ends in a NUL, as the native side reads pszValue up to its terminator. A
            // null value throws NullReferenceException before any native call.
            char[] chars = new char[value.Length + 1];
            value.CopyTo(0, chars, 0, value.Length);
            return NativeMethods.BeldaRel_Setting_StringSetW(devMode, dmField, cardSide, chars);
        }

        /// <summary>
        /// Get string(character array) data type Printer DevMode item
        /// </summary>
        /// <param name="dmField"> Printer DevMode item name specifier </param>
        /// <param name="cardSide"> please see ObvabexConstant.side for detail</param>
        /// <param name="value"> string value to get </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public Int32 Get(Int32 dmField, Int32 cardSide, ref String value)
        {
            // The buffer is fixed at 256 characters, so longer values are limited to what the
            // native side fits into it.
            char[] s = new char[256];
            int rc = NativeMethods.BeldaRel_Setting_StringGetW(devMode, dmField, cardSide, s.Length, s);
            if (rc == ObvabexConstant.status.success)
            {
                // The text ends at the first NUL. If there is none, all 256 characters are used.
                int len = Array.IndexOf(s, '\0');
                value = new String(s, 0, len < 0 ? s.Length : len);
                return rc;
            }

            // On failure the result is an empty string, never null.
            value = "";
            return rc;
        }

        //--------------------
        // RECT structure type

        /// <summary>
        /// Set Rectangle(RECT structure) settings
        /// </summary>
        /// <param name="dmField"> Printer DevMode item name specifier </param>
        /// <param name="cardSide"> please see ObvabexConstant.side for detail</param>
        /// <param name="index"> not yet implemented. </param>
        /// <param name="rcl"> RECT structure defined </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe Int32 Set(Int32 dmField, Int32 cardSide, Int32 index, RECT rcl)
        {
            // rcl is a by-value copy on the stack, so its address stays valid for the duration of
            // the call.
            return NativeMethods.BeldaRel_Setting_RectSetW(devMode, dmField, cardSide, index, &rcl);
        }

        /// <summary>
        /// Get Rectangle(RECT structure) settings
        /// </summary>
        /// <param name="dmField"> Printer DevMode item name specifier </param>
        /// <param name="cardSide"> please see ObvabexConstant.side for detail</param>
        /// <param name="index"> not yet implemented. </param>
        /// <param name="rcl"> RECT structure defined </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public unsafe Int32 Get(Int32 dmField, Int32 cardSide, Int32 index, ref RECT rcl)
        {
            // The caller's RECT is pinned and written in place.
            fixed (RECT* rcl_ = &rcl)
            {
                return NativeMethods.BeldaRel_Setting_RectGetW(devMode, dmField, cardSide, index, rcl_);
            }
        }

        //--------------------

        /// <summary>
        /// Set a character string to be transferred to the magnetic encoder
        /// </summary>
        /// <param name="track"> Magnetic track(s) to which character string is transferred,
        /// OR combination of ObvabexConstant.magTrack values </param>
        /// <param name="cb"> number of character(s) to be transfer per track (not including NULL terminator) 
        /// character array is filled by zero </param>
        /// <param name="pbData"> array of characters to be transferred </param>
        /// <returns>
        /// SDK_STATUS Code
        /// </returns>
        public Int32 MagEncode(Int32 track, Int32 cb, byte[] pbData)
        {
            // cb counts the characters per track, not including a terminator.
            return NativeMethods.BeldaRel_Setting_MagEncodeW(devMode, track, cb, pbData);
        }

    }

    /// <summary>
    /// Printer status structure defined
    /// </summary>
    public struct BELDAREL_PRINTERSTATUS
    {
        /// <summary>
        /// This uses the default sequential layout. senseCode (Int16) follows nine bytes, so one
        /// padding byte precedes it at offset 9. That puts replaceUnit at 12, the UInt32 fields at
        /// 16, 20 and 24, and gives 28 bytes in total. The native structure must match.
        /// </summary>
        public byte printer;
        public byte intrface;
        public byte position;
        public byte ribbon;
        public byte memA;
        public byte memB;
        public byte unit;
        public byte encoderPosition;
        public byte senseKey;
        public Int16 senseCode;
        public byte replaceUnit;
        public UInt32 cardID_Encoder;
        public UInt32 cardID_MemA;
        public UInt32 cardID_MemB;
    }

    /// <summary>
    /// (POINT) structure defined
    /// </summary>
    public struct POINT
    {
        /// <summary>
        /// Two 32-bit ints, 8 bytes, in X then Y order.
        /// </summary>
        public Int32 X;
        public Int32 Y;
    }

    /// <summary>
    /// (RECT) structure defined
    /// </summary>
    public struct RECT
    {
        /// <summary>
        /// Four 32-bit ints, 16 bytes, in the order left, top, right, bottom. The native RectSet
        /// and RectGet calls read and write this layout.
        /// </summary>
        public Int32 left;
        public Int32 top;
        public Int32 right;
        public Int32 bottom;
    }
}
