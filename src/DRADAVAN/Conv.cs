/*
 * Static conversions between text, bytes, hexadecimal and numbers, plus line-ending normalization,
 * word capitalization, yes/no parsing and truncation. The array and string overloads of
 * ConvertToString and ConvertToHex build their result by calling the single-byte overload once per
 * element. The numeric parsers catch any exception and return a caller-supplied default or the
 * text "Error" instead of throwing. No state is kept between calls.
 */
using System;

namespace DRADAVAN
{
    public class Conv
    {
        //=====================================================================
        public static string LF_to_CRLF(string theString)
        {
            // CRLF is the Windows line separator; i.e. Carriage Return (0x0D) and Line Feed (0x0A)
            // Convert the embedded LF (0x0A) characters in FLDIGI_UDP receive data
            // to Windows compatible CR-LF (carriage return/linefeed) sequences
            string r;
            // j marks the start of the text not yet copied; each pass appends the slice up to the
            // first CR or LF at or after j, then moves j past that separator.
            int tCR, tLF, j = 0;
            int L = theString.Length;

            // Loop through the input theString
            r = "";
            while (true)
            {
                // Locate LF breakpoint and j = start of next string slice
                tCR = theString.IndexOf('\r', j);
                // Both searches restart at j on each pass, so whichever separator comes first
                // decides the branch.
                tLF = theString.IndexOf('\n', j);
                if (tCR < 0)
                {
                    // An empty input takes this branch at once and returns an empty string.
                    if (tLF < 0)
                    {
                        // No tCR/tLF found; tack on whatever remaining slice remains to be processed
                        r += theString.Substring(j);

                        // Done with conversion
                        break;
                    }
                    else
                    {
                        // Locate left and right slice indexes
                        r += theString.Substring(j, (tLF - j)) + "\r\n";
                        // A lone LF becomes CRLF, so "a\nb" gives "a\r\nb".
                        j = tLF + 1;
                    }
                }
                else
                {
                    // A CR with no LF anywhere after it is dropped and only the text before it is
                    // kept, so "a\rb" gives "ab".
                    if (tLF < 0)
                    {
                        // No tLF means that this is a tCR terminated slice
                        // Locate left and right slice indexes
                        r += theString.Substring(j, (tCR - j));
                        j = tCR + 1;
                    }
                    else if (tLF < tCR)
                    {
                        // Make sure that the tLF wasn't marking the next group...

                        // Locate left and right slice indexes
                        r += theString.Substring(j, (tLF - j)) + "\r\n";
                        // When LF comes before CR, the LF becomes CRLF and the CR is handled on a
                        // later pass, so "a\n\rb" gives "a\r\nb".
                        j = tLF + 1;
                    }
                    else
                    {
                        // Done with the slice marked by this tCR
                        // Locate left and right slice indexes
                        r += theString.Substring(j, (tCR - j));
                        // When CR comes before LF, the CR is dropped here and the LF becomes CRLF
                        // on the next pass, so an existing "a\r\nb" comes out unchanged instead of
                        // gaining a second CR.
                        j = tCR + 1;
                    }
                }
                // Test for end of string
                if (j >= L) break;
            }

            return r;
        }
        //=====================================================================

        //=====================================================================
        public static byte[] ConvertToBytes(string theString)
        {
            int L = theString.Length;
            byte[] Bytes = new byte[L];
            char theChar;
            for (int i = 0; i < L; i++)
            {
                // Each character becomes one byte of the same code; Convert.ToByte throws
                // OverflowException for characters above 255, so only text in the 0-255 range
                // converts.
                theChar = System.Convert.ToChar(theString.Substring(i, 1));
                Bytes[i] = System.Convert.ToByte(theChar);
            }
            return Bytes;
        }
        //=====================================================================

        //=====================================================================
        public static string ConvertToString(byte[] theBytes)
        {
            string theString = "";
            int L = theBytes.Length;
            // Each byte maps to the character with the same code, which reverses ConvertToBytes
            // for characters 0-255; an empty array gives an empty string.
            for (int i = 0; i < L; i++)
                theString += ConvertToString(theBytes[i]);
            return theString;
        }
        //=====================================================================

        //=====================================================================
        public static string ConvertToString(byte theByte)
        {
            // Example: 0x41 becomes "A".
            char theChar = System.Convert.ToChar(theByte);
            string theString = System.Convert.ToString(theChar);
            return theString;
        }
        //=====================================================================

        //=====================================================================
        public static string ConvertToHex(string theString)
        {
            string theHexString = "";
            char[] theChar;
            byte theByte;
            for (int i = 0; i < theString.Length; i++)
            {
                theChar = theString.ToCharArray(i, 1);
                theByte = (byte)theChar[0];
                // Each character yields exactly two hex digits, so the result is twice as long as
                // the input: "AB" gives "4142".
                theHexString += ConvertToHex(theByte);
            }
            return theHexString;
        }
        //=====================================================================

        //=====================================================================
        public static string ConvertToHex(byte theByte)
        {
            int HiNibble, LoNibble;
            string theHex="";

            // Convert byte to hex string
            HiNibble = (theByte & 0xF0) >> 4;
            LoNibble = (theByte & 0x0F);
            theHex += "0123456789ABCDEF".Substring(HiNibble, 1);
            theHex += "0123456789ABCDEF".Substring(LoNibble, 1);

            return theHex;
        }
        //=====================================================================

        //=====================================================================
        public static string ConvertToHex(byte[] theBytes)
        {
            string theHexString = "";
            // Walks the array from its lower to its upper bound; an empty array returns an empty
            // string.
            for (int i = theBytes.GetLowerBound(0); i <= theBytes.GetUpperBound(0); i++)
                theHexString += ConvertToHex(theBytes[i]);
            return theHexString;
        }
        //=====================================================================

        //=====================================================================
        public static string HexToDecimal(string theHex)
        {
            string theSD;
            try
            {
                // Parses base 16, so "1F" gives "31". Any failure, such as a non-hex character or
                // a value too large for 64 bits, returns the text "Error", which is not itself a
                // number.
                Int64 theSDin = System.Convert.ToInt64(theHex, 16);
                theSD = string.Format("{0:d}", theSDin);
            }
            catch
            {
                theSD = "Error";
            }
            return theSD;
        }
        //=====================================================================

        //=====================================================================
        public static string DecimalToHex(string theDec)
        {
            string theSH;
            try
            {
                Int64 theSHin = System.Convert.ToInt64(theDec);
                // X8 pads to at least eight uppercase hex digits, so "255" gives "0x000000FF".
                // Negative values print as full 64-bit two's complement, so "-1" gives
                // "0xFFFFFFFFFFFFFFFF"; unparsable input gives "Error".
                theSH = string.Format("0x{0:X8}", theSHin);
            }
            catch
            {
                theSH = "Error";
            }

            return theSH;
        }
        //=====================================================================

        //=====================================================================
        public static int StringToInt32(string theNumericString, int theDefault = 0)
        {
            int theInt32;
            try
            {
                // Any format or overflow error yields theDefault; a null string yields 0, because
                // Convert.ToInt32 returns 0 for null instead of throwing.
                theInt32 = System.Convert.ToInt32(theNumericString);
            }
            catch
            {
                theInt32 = theDefault;
            }

            return theInt32;
        }
        //=====================================================================

        //=====================================================================
        public static long StringToInt64(string theNumericString, long theDefault = 0)
        {
            long theInt64;
            try
            {
                // Follows the same rules as StringToInt32 but over the 64-bit range; for example
                // "abc" with default -1 returns -1.
                theInt64 = System.Convert.ToInt64(theNumericString);
            }
            catch
            {
                theInt64 = theDefault;
            }

            return theInt64;
        }
        //=====================================================================

        //=====================================================================
        public static double StringToDouble(string theNumericString, double theDefault = 0)
        {
            double theDouble;
            try
            {
                theDouble = System.Convert.ToDouble(theNumericString);
            }
            catch
            {
                theDouble = theDefault;
            }

            return theDouble;
        }
        //=====================================================================

        //=====================================================================
        public static string CamelCase(string theString)
        {
            string r = theString;
            System.Text.RegularExpressions.MatchCollection mcMatches;
            System.Text.RegularExpressions.Match m;
            string theMatch, theUpper, theLower;
            int theMatchIndex, theMatchLength;

            // \w+ matches each run of letters, digits and underscores. Every run gets its first
            // character in upper case and the rest in lower case, so "hELLO wORLD" gives "Hello
            // World", and punctuation such as an apostrophe starts a new run.
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(@"\w+");

            // Find matches.
            mcMatches = rx.Matches(theString);

            // Process each match.
            for (int ix = 0; ix < mcMatches.Count; ix++)
            {
                m = mcMatches[ix];
                theMatch = m.Value;
                theUpper = theMatch.Substring(0, 1).ToUpper();
                theLower = theMatch.Substring(1).ToLower();
                theMatch = theUpper + theLower;
                theMatchIndex = m.Index;
                theMatchLength = m.Length;

                // Build the revised return string
                if (theMatchIndex > 0)
                {
                    // The rebuilt word has the same length as the match, so indexes taken from the
                    // original string stay valid in r across iterations.
                    r = r.Substring(0, theMatchIndex) + theMatch + r.Substring(theMatchIndex + theMatchLength);
                }
                else
                {
                    r = theMatch + r.Substring(theMatchIndex + theMatchLength);
                }
            }

            return r;
        }
        //=====================================================================

        //=====================================================================
        public static string ConvertToString(bool theBoolean, string theTrueValue = "YES", string theFalseValue = "NO")
        {
            string r = "";
            if (theBoolean)
                r = theTrueValue;
            else
                r = theFalseValue;
            return r;
        }
        //=====================================================================

        //=====================================================================
        public static bool ConvertToBoolean(string theString, bool theDefaultValue = false, string theTrueValues = "YES,TRUE,1", string theFalseValues = "NO,FALSE,0")
        {
            bool r = theDefaultValue;
            string[] pTrueValues;
            string[] pFalseValues;
            // Both lists are split on comma, semicolon and space, and the comparison is exact and
            // case-sensitive, so "yes" matches nothing and returns theDefaultValue. A string
            // listed as both true and false ends as false, because the false list is checked
            // second.
            char[] Filter = new char[3] { ',', ';', ' ' };

            pTrueValues = theTrueValues.Split(Filter);
            pFalseValues = theFalseValues.Split(Filter);

            for (int ix = pTrueValues.GetLowerBound(0); ix <= pTrueValues.GetUpperBound(0); ix++)
                if (theString == pTrueValues[ix])
                    r = true;
            for (int ix = pFalseValues.GetLowerBound(0); ix <= pFalseValues.GetUpperBound(0); ix++)
                if (theString == pFalseValues[ix])
                    r = false;

            return r;
        }
        //=====================================================================


        //=====================================================================
        public static string Truncate(string theString, int theLength)
        {
            string r;

            // Null stays null, and a length of zero or less means no limit; otherwise the string
            // is cut to theLength characters, so "abcdef" with 3 gives "abc".
            if (theString == null)
                r = null;
            else if (theLength <= 0)
                r = theString;
            else if (theString.Length <= theLength)
                r = theString;
            else
                r = theString.Substring(0, theLength);

            return r;
        }
        //=====================================================================
    }
}
