/*
 * Represents signed integers of any size as a sign (-1, 0 or 1) plus an unsigned magnitude of
 * 32-bit words, most significant first, kept without leading zero words, so zero is sign 0 with an
 * empty array. Values come from decimal or hex strings, big-endian bytes, random bits or ValueOf.
 * Operations never change an existing instance; they return new or shared ones built through the
 * private constructor that strips leading zeros. Equality, hashing and magnitude comparison all
 * depend on that normal form. The static constructor must set up the empty magnitude and small
 * constants first, since parsing itself uses Pow and Multiply.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace TalvoDex.Support
{
    internal sealed partial class BigInteger
    {
        /// <summary>
        /// Masks a word widened to long so its 32 bits are read as an unsigned value.
        /// </summary>
        private const long UIntMask = 4294967295L;
        private const int BitsPerByte = 8;
        private const int BytesPerInt = 4;

        private static readonly int[][] tableLists;
        private static int[] tableProducts;
        private static readonly ulong largeConstant;
        private static readonly int[] emptyMagnitude;

        internal static readonly BigInteger Zero;
        internal static readonly BigInteger One;
        internal static readonly BigInteger Two;
        internal static readonly BigInteger Ten;
        internal static readonly BigInteger MinusOne;

        /// <summary>
        /// -1, 0 or 1; stays at its default 0 whenever the magnitude is empty.
        /// </summary>
        private int sign;
        /// <summary>
        /// Big-endian words of the absolute value; arrays are shared between instances (MinusOne
        /// reuses One's), so one must never be written to after construction.
        /// </summary>
        private int[] magnitude;

        private static readonly int decimalChunkLength;
        private static readonly BigInteger decimalRadix;
        private static readonly BigInteger decimalRadixPower;
        private static readonly int hexChunkLength;
        private static readonly BigInteger hexRadix;
        private static readonly BigInteger hexRadixPower;

        private static readonly RNGCryptoServiceProvider random;
        private static readonly byte[] topByteMasks;
        private static readonly byte[] bitCounts;

        /// <summary>
        /// -1 means not yet computed; BitCount fills it on first read.
        /// </summary>
        private int bitCountCache = -1;
        /// <summary>
        /// -1 means not yet computed; LowestSetBit fills it on first read.
        /// </summary>
        private int lowestSetBitCache = -1;
        private long cachedValue = -1L;

        private BigInteger()
        {
        }

        /// <summary>
        /// With checkMag false the array is taken as is and must already be normalised; with true,
        /// leading zero words are dropped, copying only when there are some, and an all-zero array
        /// leaves sign 0 and the empty magnitude whatever signum says.
        /// </summary>
        private BigInteger(int signum, int[] mag, bool checkMag)
        {
            if (!checkMag)
            {
                sign = signum;
                magnitude = mag;
                return;
            }
            int start = 0;
            while (start < mag.Length && mag[start] == 0)
            {
                start++;
            }
            if (start == mag.Length)
            {
                magnitude = emptyMagnitude;
                return;
            }
            sign = signum;
            if (start == 0)
            {
                magnitude = mag;
                return;
            }
            magnitude = new int[mag.Length - start];
            Array.Copy(mag, start, magnitude, 0, magnitude.Length);
        }

        internal BigInteger(string str) : this(str, 10)
        {
        }

        /// <summary>
        /// Only radix 10 and 16 are accepted; digits after an optional '-' are read left to right
        /// in fixed-width chunks that each fit a ulong, and characters are checked only by
        /// int.Parse and ulong.Parse with the chosen NumberStyles.
        /// </summary>
        internal BigInteger(string str, int radix)
        {
            if (str.Length == 0)
            {
                throw new System.FormatException(ResourceStrings.GetLocalizedString(97055));
            }
            NumberStyles style;
            int chunk;
            BigInteger radixValue;
            BigInteger radixPower;
            switch (radix)
            {
                case 10:
                    style = NumberStyles.Integer;
                    chunk = decimalChunkLength;
                    radixValue = decimalRadix;
                    radixPower = decimalRadixPower;
                    break;
                case 16:
                    style = NumberStyles.AllowHexSpecifier;
                    chunk = hexChunkLength;
                    radixValue = hexRadix;
                    radixPower = hexRadixPower;
                    break;
                default:
                    throw new System.FormatException(ResourceStrings.GetLocalizedString(97100));
            }

            int index = 0;
            sign = 1;
            if (str[0] == '-')
            {
                if (str.Length == 1)
                {
                    throw new System.FormatException(ResourceStrings.GetLocalizedString(97055));
                }
                sign = -1;
                index = 1;
            }
            // Skips leading zero digits one character at a time; if only zeros remain the value is
            // zero, so "-000" gives sign 0 rather than a negative zero.
            while (index < str.Length)
            {
                char ch = str[index];
                if (int.Parse(ch.ToString(), style) != 0)
                {
                    break;
                }
                index++;
            }
            if (index >= str.Length)
            {
                sign = 0;
                magnitude = emptyMagnitude;
                return;
            }

            // Each full chunk shifts the running result up by its width (64 bits for 16 hex
            // digits, a multiply by 10^19 for 19 decimal digits) and adds the chunk; e.g. 25
            // decimal digits give one 19-digit chunk and leave 6 for the tail.
            BigInteger result = Zero;
            int next = index + chunk;
            if (next <= str.Length)
            {
                do
                {
                    string part = str.Substring(index, chunk);
                    ulong partValue = ulong.Parse(part, style);
                    BigInteger partNumber = ValueOf(partValue);
                    if (radix == 16)
                    {
                        result = result.ShiftLeft(chunk << 2);
                    }
                    else
                    {
                        result = result.Multiply(radixPower);
                    }
                    result = result.Add(partNumber);
                    index = next;
                    next += chunk;
                }
                while (next <= str.Length);
            }

            // The tail shorter than a chunk is scaled by its own length; e.g. hex
            // "1ffffffffffffffff" (17 digits) reads chunk "1fffffffffffffff" then tail "f", giving
            // the chunk shifted 4 bits plus 15. With no full chunk read, the result is still zero
            // and the tail is the whole value.
            if (index < str.Length)
            {
                string rest = str.Substring(index);
                ulong restValue = ulong.Parse(rest, style);
                BigInteger restNumber = ValueOf(restValue);
                if (result.sign > 0)
                {
                    if (radix == 16)
                    {
                        result = result.ShiftLeft(rest.Length << 2);
                    }
                    else
                    {
                        result = result.Multiply(radixValue.Pow(rest.Length));
                    }
                    result = result.Add(restNumber);
                }
                else
                {
                    result = restNumber;
                }
            }
            // Only the magnitude is taken over; the sign was already set by the '-' check.
            magnitude = result.magnitude;
        }

        /// <summary>
        /// signum must be -1, 0 or 1 and the bytes are an unsigned big-endian magnitude; signum 0
        /// ignores the bytes, and all-zero bytes force sign 0.
        /// </summary>
        internal BigInteger(int signum, byte[] bytes)
        {
            if (signum < -1 || signum > 1)
            {
                throw new System.FormatException(ResourceStrings.GetLocalizedString(97153));
            }
            if (signum == 0)
            {
                magnitude = emptyMagnitude;
                return;
            }
            magnitude = MakeMagnitude(bytes);
            sign = (magnitude.Length < 1) ? 0 : signum;
        }

        /// <summary>
        /// Draws ceil(sizeInBits / 8) random bytes from rng and clears the surplus high bits of the
        /// first, so the value is non-negative and below 2^sizeInBits.
        /// </summary>
        internal BigInteger(int sizeInBits, RNGCryptoServiceProvider rng)
        {
            if (sizeInBits < 0)
            {
                throw new System.ArgumentException(ResourceStrings.GetLocalizedString(97190));
            }
            bitCountCache = -1;
            lowestSetBitCache = -1;
            if (sizeInBits == 0)
            {
                magnitude = emptyMagnitude;
                return;
            }
            int byteCount = (sizeInBits + 8 - 1) / 8;
            byte[] bytes = new byte[byteCount];
            rng.GetBytes(bytes);
            // E.g. sizeInBits 12 gives 2 bytes and 4 surplus bits, so the mask is 255 >> 4 = 0x0F;
            // a multiple of 8 gives index 0 and mask 0xFF, keeping the whole byte.
            bytes[0] = (byte)(bytes[0] & topByteMasks[8 * byteCount - sizeInBits]);
            magnitude = MakeMagnitude(bytes);
            sign = (magnitude.Length < 1) ? 0 : 1;
        }

        /// <summary>
        /// Number of one bits in the magnitude, ignoring the sign, summed a byte at a time from the
        /// bitCounts table; cached because the instance never changes.
        /// </summary>
        internal int BitCount
        {
            get
            {
                if (bitCountCache == -1)
                {
                    bitCountCache = 0;
                    for (int i = 0; i < magnitude.Length; i++)
                    {
                        bitCountCache += bitCounts[magnitude[i] & 255];
                        bitCountCache += bitCounts[magnitude[i] >> 8 & 255];
                        bitCountCache += bitCounts[magnitude[i] >> 16 & 255];
                        bitCountCache += bitCounts[magnitude[i] >> 24 & 255];
                    }
                }
                return bitCountCache;
            }
        }

        /// <summary>
        /// Zero-based position of the lowest one bit, and 0 for zero; e.g. 40 (binary 101000) gives
        /// 3.
        /// </summary>
        internal int LowestSetBit
        {
            get
            {
                if (lowestSetBitCache == -1)
                {
                    lowestSetBitCache = (sign == 0) ? 0 : FindLowestSetBit(0, magnitude);
                }
                return lowestSetBitCache;
            }
        }

        /// <summary>
        /// Comparing words one by one is enough only because magnitudes carry no leading zero
        /// words, so equal values have identical arrays.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == (object)this)
            {
                return true;
            }
            BigInteger other = obj as BigInteger;
            if (other == null)
            {
                return false;
            }
            if (other.sign != sign || other.magnitude.Length != magnitude.Length)
            {
                return false;
            }
            for (int i = 0; i < magnitude.Length; i++)
            {
                if (other.magnitude[i] != magnitude[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mixes the word count with the most and least significant words and complements the
        /// result for negatives, so equal values in normal form hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = magnitude.Length;
            if (magnitude.Length > 0)
            {
                hash ^= magnitude[0];
                if (magnitude.Length > 1)
                {
                    hash ^= magnitude[magnitude.Length - 1];
                }
            }
            return (sign < 0) ? ~hash : hash;
        }

        /// <summary>
        /// The least significant 32-bit word read as a signed int and negated for negative values;
        /// e.g. 2^32 + 5 gives 5 and its negative gives -5.
        /// </summary>
        internal int SignedLastDigit
        {
            get
            {
                return (sign == 0) ? 0 : (sign > 0 ? magnitude[magnitude.Length - 1] : -magnitude[magnitude.Length - 1]);
            }
        }

        /// <summary>
        /// Keeps only the low two words and applies the sign, dropping any higher words; e.g. words
        /// {1, 2, 3} give (2 &lt;&lt; 32) | 3.
        /// </summary>
        internal long LongValue
        {
            get
            {
                if (sign == 0)
                {
                    return 0L;
                }
                long value = (magnitude.Length < 2)
                    ? magnitude[magnitude.Length - 1] & UIntMask
                    : (long)magnitude[magnitude.Length - 2] << 32 | magnitude[magnitude.Length - 1] & UIntMask;
                return (sign > 0) ? value : -value;
            }
        }

        internal int Sign
        {
            get { return sign; }
        }

        public override string ToString()
        {
            return ToString(10);
        }

        /// <summary>
        /// Decimal chunks are 19 digits (10^19 still fits a ulong), hex chunks 16 digits (one
        /// ulong).
        /// </summary>
        static BigInteger()
        {
            // Order matters: emptyMagnitude must exist before any constructor runs, One before
            // MinusOne, which shares its array, and Ten and hexRadix before their Pow calls, which
            // need One and Multiply.
            emptyMagnitude = new int[0];
            Zero = new BigInteger(0, emptyMagnitude, false);
            One = ValueOf(1UL);
            Two = ValueOf(2UL);
            Ten = ValueOf(10UL);
            MinusOne = new BigInteger(-1, One.magnitude, false);
            random = new RNGCryptoServiceProvider();
            topByteMasks = new byte[BitsPerByte];
            for (int i = 0; i < BitsPerByte; i++)
            {
                // Masks 0xFF, 0x7F, down to 0x01: entry i clears the top i bits of a byte.
                topByteMasks[i] = (byte)(255 >> i);
            }
            bitCounts = new byte[256];
            for (int i = 1; i < 256; i++)
            {
                // A value's count is the count of the value shifted right by one plus its low bit;
                // e.g. bitCounts[6] = bitCounts[3] + 0 = 2.
                bitCounts[i] = (byte)(bitCounts[i >> 1] + (i & 1));
            }
            decimalChunkLength = 19;
            decimalRadix = Ten;
            decimalRadixPower = Ten.Pow(decimalChunkLength);
            hexChunkLength = 16;
            hexRadix = ValueOf(16UL);
            hexRadixPower = hexRadix.Pow(hexChunkLength);
        }

        /// <summary>
        /// Splits the ulong into high and low words and lets the checking constructor drop a zero
        /// high word; e.g. 5 becomes {0, 5}, then {5}. Zero returns the shared Zero.
        /// </summary>
        internal static BigInteger ValueOf(ulong value)
        {
            if (value == 0UL)
            {
                return Zero;
            }
            return new BigInteger(1, new int[] { (int)(value >> 32), (int)value }, true);
        }

        /// <summary>
        /// Big-endian bytes to words, most significant first, with leading zero words dropped.
        /// </summary>
        private static int[] MakeMagnitude(byte[] bytes)
        {
            // Leading zero bytes are skipped first, so the top word is never zero; then words are
            // filled from the last byte back, each byte 8 bits higher, e.g. bytes 01 02 03 04 05
            // give {0x01, 0x02030405}.
            int start = 0;
            while (start < bytes.Length && bytes[start] == 0)
            {
                start++;
            }
            if (start == bytes.Length)
            {
                return emptyMagnitude;
            }
            int count = bytes.Length - start;
            int[] mag = new int[(count + BytesPerInt - 1) / BytesPerInt];
            int word = mag.Length - 1;
            int shift = 0;
            for (int i = bytes.Length - 1; i >= start; i--)
            {
                mag[word] |= bytes[i] << shift;
                shift += BitsPerByte;
                if (shift == 32)
                {
                    shift = 0;
                    word--;
                }
            }
            return mag;
        }

        /// <summary>
        /// The index of the lowest set bit of mag[start..], counted from the least significant
        /// end; 0 when no bit is set.
        /// </summary>
        private static int FindLowestSetBit(int start, int[] mag)
        {
            // Walks up from the least significant word; each zero word adds 32, then the trailing
            // zeros of the first non-zero word are counted, so words {1, 0} give 32.
            int bits = 0;
            for (int i = mag.Length - 1; i >= start; i--)
            {
                if (mag[i] != 0)
                {
                    int word = mag[i];
                    while ((word & 1) == 0)
                    {
                        word >>= 1;
                        bits++;
                    }
                    return bits;
                }
                bits += 32;
            }
            return 0;
        }

        /// <summary>
        /// A longer array counts as larger without looking at the words, which holds only for
        /// normalised magnitudes; equal lengths compare from the top word down as unsigned values.
        /// </summary>
        private static int CompareMagnitudes(int[] a, int[] b)
        {
            if (a.Length != b.Length)
            {
                return a.Length < b.Length ? -1 : 1;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return (a[i] & UIntMask) < (b[i] & UIntMask) ? -1 : 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds from the least significant word with a 64-bit carry into a result one word longer
        /// than the larger input, e.g. {0xFFFFFFFF} + {1} = {1, 0}; that top word is zero when
        /// nothing carries, and the caller's checking constructor strips it.
        /// </summary>
        private static int[] AddMagnitudes(int[] a, int[] b)
        {
            if (a.Length < b.Length)
            {
                int[] swap = a;
                a = b;
                b = swap;
            }
            int[] sum = new int[a.Length + 1];
            long carry = 0L;
            for (int i = 1; i <= a.Length; i++)
            {
                long value = (a[a.Length - i] & UIntMask) + carry;
                if (i <= b.Length)
                {
                    value += b[b.Length - i] & UIntMask;
                }
                sum[sum.Length - i] = (int)value;
                carry = value >> 32;
            }
            sum[0] = (int)carry;
            return sum;
        }

        /// <summary>
        /// a - b for magnitudes with a at least b.
        /// </summary>
        private static int[] SubtractMagnitudes(int[] a, int[] b)
        {
            // A word that goes negative borrows 1 from the next and the cast keeps its low 32
            // bits; e.g. {1, 0} - {1} gives {0, 0xFFFFFFFF}, leaving the zero word for the
            // constructor to strip.
            int[] difference = new int[a.Length];
            long borrow = 0L;
            for (int i = 1; i <= a.Length; i++)
            {
                long value = (a[a.Length - i] & UIntMask) - borrow;
                if (i <= b.Length)
                {
                    value -= b[b.Length - i] & UIntMask;
                }
                borrow = value < 0L ? 1L : 0L;
                difference[difference.Length - i] = (int)value;
            }
            return difference;
        }

        /// <summary>
        /// A zero operand returns the other instance itself. Equal signs add magnitudes; opposite
        /// signs subtract the smaller magnitude from the larger and take the larger's sign, giving
        /// Zero when they cancel.
        /// </summary>
        internal BigInteger Add(BigInteger other)
        {
            if (other.sign == 0)
            {
                return this;
            }
            if (sign == 0)
            {
                return other;
            }
            if (sign == other.sign)
            {
                return new BigInteger(sign, AddMagnitudes(magnitude, other.magnitude), true);
            }
            int compare = CompareMagnitudes(magnitude, other.magnitude);
            if (compare == 0)
            {
                return Zero;
            }
            return compare > 0
                ? new BigInteger(sign, SubtractMagnitudes(magnitude, other.magnitude), true)
                : new BigInteger(other.sign, SubtractMagnitudes(other.magnitude, magnitude), true);
        }

        /// <summary>
        /// Schoolbook product into an array as long as both inputs together: row i adds this word
        /// times every word of other into positions i+1 upward and leaves its final carry at
        /// position i. Each step fits a ulong, since (2^32-1)^2 plus two 32-bit terms is at most
        /// 2^64-1.
        /// </summary>
        internal BigInteger Multiply(BigInteger other)
        {
            if (sign == 0 || other.sign == 0)
            {
                return Zero;
            }
            int[] product = new int[magnitude.Length + other.magnitude.Length];
            for (int i = magnitude.Length - 1; i >= 0; i--)
            {
                long carry = 0L;
                long a = magnitude[i] & UIntMask;
                int k = i + other.magnitude.Length;
                for (int j = other.magnitude.Length - 1; j >= 0; j--, k--)
                {
                    long value = (long)((ulong)a * (ulong)(other.magnitude[j] & UIntMask) + (ulong)(product[k] & UIntMask) + (ulong)carry);
                    product[k] = (int)value;
                    carry = (long)((ulong)value >> 32);
                }
                product[k] = (int)carry;
            }
            return new BigInteger(sign * other.sign, product, true);
        }

        /// <summary>
        /// By repeated squaring; exponent 0 gives One.
        /// </summary>
        internal BigInteger Pow(int exponent)
        {
            if (exponent < 0)
            {
                throw new System.ArgumentException(ResourceStrings.GetLocalizedString(97190));
            }
            BigInteger result = One;
            BigInteger power = this;
            // E.g. exponent 5 (binary 101): result takes x, power squares to x^2 then x^4, result
            // becomes x^5, and the square after the last bit is skipped.
            while (exponent > 0)
            {
                if ((exponent & 1) == 1)
                {
                    result = result.Multiply(power);
                }
                exponent >>= 1;
                if (exponent > 0)
                {
                    power = power.Multiply(power);
                }
            }
            return result;
        }

        /// <summary>
        /// n &gt;&gt; 5 whole words become zero words at the low end and n &amp; 31 bits spill from
        /// each word into the one above; e.g. 1 shifted by 36 gives {0, 16, 0}, normalised to {16,
        /// 0}, which is 2^36. Zero, or n of 0, returns this instance.
        /// </summary>
        internal BigInteger ShiftLeft(int n)
        {
            if (sign == 0 || n == 0)
            {
                return this;
            }
            int words = n >> 5;
            int bits = n & 31;
            int[] shifted = new int[magnitude.Length + words + 1];
            for (int i = 0; i < magnitude.Length; i++)
            {
                long value = (magnitude[i] & UIntMask) << bits;
                shifted[i] |= (int)(value >> 32);
                shifted[i + 1] |= (int)value;
            }
            return new BigInteger(sign, shifted, true);
        }

        /// <summary>
        /// Only radix 10 and radix 16 are written, as the constructor reads them; a negative value
        /// gets a leading '-'.
        /// </summary>
        internal string ToString(int radix)
        {
            if (radix != 10 && radix != 16)
            {
                throw new System.FormatException(ResourceStrings.GetLocalizedString(97100));
            }
            if (sign == 0)
            {
                return "0";
            }
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            if (radix == 16)
            {
                // The top word is unpadded and every later word padded to 8 digits so inner zeros
                // survive; e.g. words {1, 0} print "100000000".
                text.Append(((uint)magnitude[0]).ToString("x", CultureInfo.InvariantCulture));
                for (int i = 1; i < magnitude.Length; i++)
                {
                    text.Append(((uint)magnitude[i]).ToString("x8", CultureInfo.InvariantCulture));
                }
            }
            else
            {
                // Short division by 10^9 gives nine decimal digits per step, least significant
                // first.
                const uint chunkDivisor = 1000000000U;
                // Divides a copy, since the magnitude array may be shared.
                int[] rest = (int[])magnitude.Clone();
                System.Collections.Generic.List<string> chunks = new System.Collections.Generic.List<string>();
                int first = 0;
                while (first < rest.Length)
                {
                    ulong remainder = 0UL;
                    for (int i = first; i < rest.Length; i++)
                    {
                        // remainder is below 10^9 < 2^30, so shifting it 32 bits and adding a word
                        // stays within a ulong, and each quotient fits back into 32 bits.
                        ulong value = (remainder << 32) | (uint)rest[i];
                        rest[i] = (int)(uint)(value / chunkDivisor);
                        remainder = value % chunkDivisor;
                    }
                    chunks.Add(remainder.ToString(CultureInfo.InvariantCulture));
                    // Skips words the division has emptied; the loop ends once every word is zero.
                    while (first < rest.Length && rest[first] == 0)
                    {
                        first++;
                    }
                }
                // Chunks arrive least significant first, so they are written in reverse with all
                // but the first padded to 9 digits; e.g. 1000000007 gives chunks "7" and "1" and
                // prints "1" + "000000007".
                text.Append(chunks[chunks.Count - 1]);
                for (int i = chunks.Count - 2; i >= 0; i--)
                {
                    text.Append(chunks[i].PadLeft(9, '0'));
                }
            }
            return (sign < 0) ? "-" + text.ToString() : text.ToString();
        }
    }
}
