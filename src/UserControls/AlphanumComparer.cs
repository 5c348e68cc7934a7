/*
 * Orders strings in natural order. Each string is cut into runs of digits and runs of non-digits,
 * and the runs at the same position are compared pair by pair: numerically when both are digit
 * runs that fit in a long, and ordinally otherwise. The first unequal pair decides, and a string
 * that runs out of chunks first sorts before the other. The object and string Compare overloads
 * share one implementation, so the comparer serves both sorting interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;

namespace BrateNix.UserControls
{
    public class AlphanumComparer : IComparer, IComparer<string>
    {
        private enum ChunkType : int {Alphanumeric, Numeric};

        /// <summary>
        /// True when ch belongs to the same kind of run as otherCh, the run's first character: a
        /// digit continues a digit run, and anything else continues a non-digit run.
        /// </summary>
        private bool InChunk(char ch, char otherCh)
        {
            ChunkType type = ChunkType.Alphanumeric;

            if (char.IsDigit(otherCh))
                type = ChunkType.Numeric;

            if ((type == ChunkType.Alphanumeric && char.IsDigit(ch))
                || (type == ChunkType.Numeric && !char.IsDigit(ch)))
            {
                return false;
            }
            return true;
        }

        public int Compare(object x, object y)
        {
            String s1 = x as string;
            String s2 = y as string;
            // A null or non-string argument compares as equal to anything.
            if (s1 == null || s2 == null)
            {
                return 0;
            }

            int thisMarker = 0;
            long thisNumericChunk = 0;
            int thatMarker = 0;
            long thatNumericChunk = 0;

            // Example "file9" against "file10": the chunks "file" and "file" are equal, then 9 <
            // 10 gives -1, whereas a plain ordinal compare would put "file10" first.
            while ((thisMarker < s1.Length) || (thatMarker < s2.Length))
            {
                // All chunks so far were equal, so the shorter string, such as "a1" against "a1b",
                // sorts first.
                if (thisMarker >= s1.Length)
                {
                    return -1;
                }
                else if (thatMarker >= s2.Length)
                {
                    return 1;
                }
                char thisCh = s1[thisMarker];
                char thatCh = s2[thatMarker];

                StringBuilder thisChunk = new StringBuilder();
                StringBuilder thatChunk = new StringBuilder();

                while ((thisMarker < s1.Length) && (thisChunk.Length == 0 || InChunk(thisCh, thisChunk[0])))
                {
                    thisChunk.Append(thisCh);
                    thisMarker++;

                    if (thisMarker < s1.Length)
                    {
                        thisCh = s1[thisMarker];
                    }
                }

                while ((thatMarker < s2.Length) && (thatChunk.Length == 0 || InChunk(thatCh, thatChunk[0])))
                {
                    thatChunk.Append(thatCh);
                    thatMarker++;

                    if (thatMarker < s2.Length)
                    {
                        thatCh = s2[thatMarker];
                    }
                }

                // At this point unchunking of both
                // strings should be completed
                int result = 0;

                // Digit runs too long for a long fail TryParse and fall through to the ordinal
                // compare. Equal values such as "07" and "7" count as equal here, and comparison
                // moves on to the next chunk.
                if (char.IsDigit(thisChunk[0]) && char.IsDigit(thatChunk[0])
                    && Int64.TryParse(thisChunk.ToString(), out thisNumericChunk) && Int64.TryParse(thatChunk.ToString(), out thatNumericChunk))
                {
                    if (thisNumericChunk < thatNumericChunk)
                    {
                        result = -1;
                    }

                    if (thisNumericChunk > thatNumericChunk)
                    {
                        result = 1;
                    }
                }
                else
                {
                    result = string.CompareOrdinal(thisChunk.ToString(), thatChunk.ToString());
                }

                if (result != 0)
                {
                    return result;
                }
            }

            return 0;
        }

        public int Compare(string x, string y)
        {
            return Compare((object)x, (object)y);
        }
    
    }
}
