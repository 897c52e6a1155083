/*
 * Derives an access code from a serial and a product code. The two are packed into one 8-byte
 * block and run through the base class DES routine with a fixed 8-character key. The 8 result
 * bytes are written out as 16 uppercase hex digits. CodeOK recomputes this string and compares it
 * exactly, so a lowercase code never matches.
 */
using System;

namespace PVCDongleClassLibrary
{
    public class ClassPVCDongle : ClassPVCDES
    {
        private const string key = "KEY_HERE";

        public bool CodeOK(string sserial,string scode, string sacode)
        {
            string test = CodeCreate(sserial, scode);
            return (test == sacode);
        }


        public string CodeCreate(string sserial, string scode)
        {
            byte[] valuein = new byte[8];
            byte[] key8 = new byte[8];
            byte[] outbytes= new byte[8];
            int i;

          // have to make sure serial and code are 8 bytes long!


          //fill key
            for (i = 0; i < 8; i++)
            {
                // Only the first 8 characters of key are used, and Convert.ToByte throws for any
                // character above 255.
                key8[i] = Convert.ToByte(key[i]);
            }

            i = 0;
            int j = 0;
            int k = 0;
            // Serial characters fill the block first, then product code characters, then 'B'
            // padding. For example, serial "12345" with code "AB" gives "12345ABB". Characters
            // beyond the eighth are dropped.
            while (i < 8)
            {
                if (j < sserial.Length)
                {
                    valuein[i] = Convert.ToByte(sserial[j]);
                    j++;
                }
                else if (k < scode.Length)
                {
                    valuein[i] = Convert.ToByte(scode[k]);
                    k++;
                }
                else
                { valuein[i] = Convert.ToByte('B'); }

                i++;
            }

            DES(valuein,ref outbytes,key8,true);

            return HexDigitsFromBytes(outbytes);

        }

        private string HexDigitsFromBytes(byte[] input)
        {
            string output = "";
            int i;
            byte b;

            //each byte = 8 bit = 2 hex digits
            for (i = 0; i < input.Length; i++)
            {
                b = input[i];
                output += Convert.ToString((char)HexDigitNibble(b >> 4));
                output += Convert.ToString((char)HexDigitNibble(b & 15));
            }

            return output;
        }

        private int HexDigitNibble(int nibble)
        {
            if (nibble <= 9)
            {
                nibble += '0';
            }
            else
            {
                // Nibbles 10 to 15 map to 'A' to 'F', so 11 becomes 'B'.
                nibble = nibble - 10 + 'A';
            }
            return nibble;
        }

    }
}
