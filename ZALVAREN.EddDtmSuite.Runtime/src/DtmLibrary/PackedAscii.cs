/*
 * Converts between ordinary text and packed ASCII, where each character is reduced to 6 bits and
 * every four characters fit into three bytes. Both directions go through ConvertUnion, which
 * overlays four bytes on one 32-bit integer so that shifting the integer moves the 6-bit groups
 * across byte boundaries. Encoding uppercases the text and pads it with spaces to a multiple of
 * four characters. Decoding turns every full three-byte group back into four characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class PackedAscii
    {
        /// ************************************************************************
        /// PackedAsciiToAscii
        /// 
        /// takes Packed-Ascii-array and returns Ascii-string
        /// 
        /// i.e. pck was read from device, and should be used in plausibility,
        /// then this function is used to convert it
        /// 
        /// ************************************************************************
        public static string PackedAsciiToAscii(byte[] pck)
        {
            int pckIndex = 0;

            // Null input or fewer than 3 bytes yields an empty string; the length check also
            // guards the first pass of the do-while.
            if (pck == null)
            {
                return "";
            }
            if (pck.Length < 3)
            {
                return "";
            }
            string packedAscii = "";

            PackedAscii.ConvertUnion u;
            // Only whole three-byte groups are decoded. With 7 bytes, two groups give 8 characters
            // and the last byte is ignored.
            do
            {
                u = new PackedAscii.ConvertUnion();

                u.Byte3 = pck[pckIndex++];
                u.Byte2 = pck[pckIndex++];
                u.Byte1 = pck[pckIndex++];
                u.Byte0 = 0;
                // The three bytes fill bits 8 to 31. Shifting right by 2 puts the first 6-bit
                // group in bits 24 to 29, the low six bits of Byte3 on a little-endian machine.
                u.UL >>= 2;

                for (int j = 0; j < 4; j++)
                {
                    byte asciiCharacter = (byte)(u.Byte3 & 0x3f);
                    // Restores 7-bit ASCII: groups 0x00 to 0x1F get 0x40 added, so 0x01 becomes
                    // 'A', while 0x20 to 0x3F stay as space, digits and punctuation.
                    if ((asciiCharacter & 0x20) == 0)
                    {
                        asciiCharacter |= 0x40;
                    }
                    packedAscii += ((char)asciiCharacter).ToString();

                    // Moves the next 6-bit group into Byte3 for the following pass.
                    u.UL <<= 6;
                }


            } while (pckIndex + 2 < pck.Length);

            return packedAscii;
        }

        /// ************************************************************************
        /// AsciiToPackedAscii
        /// 
        /// takes ascii-string of indefinite length, optionally trims/pads to length
        /// and returns match packed-bytes!
        /// 
        /// i.e. for using INFO_PD_TAG_DESCRIPTION these operations are necessary 
        /// 
        /// ************************************************************************
        public static byte[] AsciiToPackedAscii(string ascii, int trimAsciiLen)
        {
            // Forces the text to exactly trimAsciiLen characters before packing, cutting longer
            // text and padding shorter text with spaces. With a length of 8, the packed result is
            // 6 bytes.
            if (ascii.Length > trimAsciiLen)
            {
                ascii = ascii.Substring(0, trimAsciiLen); // trimmen

            }
            else if (ascii.Length < trimAsciiLen)
            {
                ascii = ascii.PadRight(trimAsciiLen, ' '); // rechts-padden
            }
            return AsciiToPackedAscii(ascii);
        }

        public static byte[] AsciiToPackedAscii(string ascii)
        {
            // jetzt auf durch 4 teilbare länge bringen
            ascii = ascii.ToUpper();
            // Uppercasing above matters because the 6-bit mask would turn 'a' (0x61) into 0x21,
            // which decodes as '!'. Example: "AB" has r = 2 and gets two spaces, which packs into
            // 3 bytes.
            int r = ascii.Length % 4;
            if (r > 0)
            {
                ascii = ascii + new string(' ', 4 - r);
            }

            char[] asciiarray = new char[ascii.Length];
            ascii.CopyTo(0, asciiarray, 0, ascii.Length);
            // Empty input returns an empty array instead of entering the do-while.
            if (asciiarray.Length == 0)
            {
                return new byte[0];
            }

            ArrayList asciiByteAl = new ArrayList();

            int i = 0;
            do
            {
                PackedAscii.ConvertUnion u = new PackedAscii.ConvertUnion();
                for (int j = 0; j < 4; j++)
                {
                    // Keeps the low 6 bits: 'A' (0x41) becomes 0x01, and a space stays 0x20.
                    asciiarray[i] &= (char)0x3f;

                    u.Byte0 |= (byte)asciiarray[i++];
                    u.UL <<= 6;
                }
                // After four shifts of 6, the characters sit in bits 6 to 29. The extra shift of 2
                // moves them to bits 8 to 31, so Byte3, Byte2 and Byte1 hold all 24 bits with the
                // first character highest.
                u.UL<<= 2;
                asciiByteAl.Add(u.Byte3);  // high byte to low byte!!
                asciiByteAl.Add(u.Byte2);
                asciiByteAl.Add(u.Byte1);

            } while (i + 3 < asciiarray.Length);

            byte[] asciiBytes = new byte[asciiByteAl.Count];
            asciiByteAl.CopyTo(asciiBytes);

            return asciiBytes;
        }

        /// <summary>
        /// The explicit layout places UL over Byte0 to Byte3, so Byte0 is its least significant
        /// byte on little-endian hardware.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        private struct ConvertUnion
        {
            [System.Runtime.InteropServices.FieldOffset(0)]
            public byte Byte0;

            [System.Runtime.InteropServices.FieldOffset(1)]
            public byte Byte1;

            [System.Runtime.InteropServices.FieldOffset(2)]
            public byte Byte2;

            [System.Runtime.InteropServices.FieldOffset(3)]
            public byte Byte3;

            [System.Runtime.InteropServices.FieldOffset(0)]
            public UInt32 UL;
        };
    }
}
