using System;

namespace Nexus.TPI {

    /// <summary>
    /// A Number currently is stored as two UInt arrays of equal length.  The Value array
    /// stores a large integer and the Mask array stores a bitmask which is used to
    /// indetify Don't Care values.
    /// </summary>
    public class Number {

        /// <summary>
        /// The number array
        /// </summary>
        public uint[] Value;

        /// <summary>
        /// The mask array, used for the don't care mask
        /// </summary>
        public uint[] Mask;

        /// <summary>
        /// The blank number constructor.  Copies the passed values into a number
        /// with no mask.
        /// </summary>
        /// <param name="number">The big integer that makes up this number</param>
        public Number(params uint[] number) {
            // Word 0 holds the least significant 32 bits throughout this class. The array is
            // copied, so later changes to the caller's array do not reach this Number. An empty
            // Mask means no don't-care bits.
            this.Value = new uint[number.Length];
            for (int i = 0; i < (number.Length); i++) {
                this.Value[i] = number[i];
            }
            this.Mask = new uint[0];
        }

        /// <summary>
        /// The blank number constructor.  This one allows a flag to be passed, which tells
        /// the number how to interpret the values passed.  If you pass true, then this number
        /// will interpret the number parameters as data values, followed by mask values.  If
        /// you pass false, then the number will be interpreted as a number with no masks, which
        /// is the default constructor.
        /// </summary>
        /// <param name="includeMask">This flag sets how to interpret the incoming values</param>
        /// <param name="numberAndMask">The big integer and big number mask</param>
        public Number(bool includeMask, params uint[] numberAndMask) {
            if (includeMask) {
                // The first half of the values is the number and the second half the mask, both
                // least significant word first. For example (true, 0x1, 0x2, 0xF, 0x0) gives Value
                // {1, 2} and Mask {0xF, 0}. An odd count throws.
                int length = numberAndMask.Length / 2;
                if ((numberAndMask.Length % 2) == 0) {
                    this.Value = new uint[length];
                    this.Mask = new uint[length];
                    int i;
                    for(i = 0; i < length; i++) {
                        this.Value [i] = numberAndMask [i];
                    }
                    int j = 0;
                    for (i = length; i < numberAndMask.Length; i++) {
                        this.Mask [j++] = numberAndMask [i];
                    }
                } else {
                    throw new Exception("Missing an data byte or a data mask (odd number of values).");
                }
            } else {
                // Unlike the other branch, the incoming array itself is stored, so a caller that
                // keeps and changes it also changes this Number.
                this.Value = numberAndMask;
                this.Mask = new uint[0];
            }
        }

        /// <summary>
        /// This constructor builds a Number from the bits of a decimal
        /// </summary>
        /// <param name="number">The decimal to get the Values from</param>
        public Number(decimal number) {
            // decimal.GetBits returns four ints: the low, middle and high words of the 96-bit
            // integer, then the scale and sign flags. The fourth word is therefore not magnitude;
            // 1.5m gives {15, 0, 0, 0x00010000}.
            Int32[] n = decimal.GetBits(number);
            this.Value = new uint[n.Length];
            for (int i = 0; i < n.Length; i++) {
                this.Value [i] = (uint)n [i];
            }
            this.Mask = new uint[0];
        }

        /// <summary>
        /// This constructor builds a number from a 32 bit integer
        /// </summary>
        /// <param name="number">Values to construct the number with</param>
        public Number(uint number) {
            this.Value = new uint[1];
            this.Value[0] = number;
            this.Mask = new uint[0];
        }

        /// <summary>
        /// This constructor builds a number from a 32 bit number and 32 bit mask
        /// </summary>
        /// <param name="number">A 32-bit number</param>
        /// <param name="mask">A 32-bit mask</param>
        public Number(uint number, uint mask) {
            this.Value = new uint[1];
            this.Value[0] = number;
            this.Mask = new uint[1];
            this.Mask[0] = mask;
        }

        /// <summary>
        /// Both arrays are copied element by element, so the result shares no storage with n.
        /// </summary>
        public Number(Number n) {
            this.Value = new uint[n.Value.Length];
            for (int i = 0; i < n.Value.Length; i++) {
                this.Value [i] = n.Value [i];
            }
            this.Mask = new uint[n.Mask.Length];
            for (int i = 0; i < n.Mask.Length; i++) {
                this.Mask [i] = n.Mask [i];
            }
        }

        /// <summary>
        /// This constructor builds a number from a string of 1's and 0's
        /// the length of this string determines how large this number can be.
        /// </summary>
        /// <param name="s">1010101010111100</param>
        public Number(string s) {
            // One word per started group of 32 characters, so a 40-character string gives two
            // words. Unlike the numeric constructors, Mask is allocated at full length here.
            int length = s.Length / 32;
            if ((s.Length % 32) != 0) {
                length++;
            }
            this.Value = new uint[length];
            this.Mask = new uint[length];
            uint index = 0;
            // bit starts at 0, so the first shift leaves 0 and it becomes 1; once bit 31 is
            // shifted out it returns to 0 and restarts at 1.
            uint bit = 0x0;

            // The last character is the least significant bit. Only '1' sets a value bit and only
            // 'x' or 'X' sets a mask bit; '0' and any other character leave both clear.
            for (int i = (s.Length - 1); i >= 0; i--) {
                if ((s.Length - 1 - i) % 32 == 0 && i != (s.Length - 1)) {
                    index++;
                }
                bit <<= 1;
                if (bit == 0) {
                    bit = 0x1;
                }
                if (s[i] == '1') {
                    this.Value [index] = this.Value [index] | bit;
                } else if (s[i] == 'x' || s[i] == 'X') {
                    this.Mask [index] = this.Mask [index] | bit;
                }
            }

        }

        /// <summary>
        /// Performs a logical shift on the value of this number.  So if your uints are 
        /// 555A and 255B0000 and you shift the 555A uint 2 bits, the result is 5556, 854C0000.
        /// </summary>
        /// <param name="by">An integer value.  Please be nice.</param>
        /// <returns>\a The shifted number.</returns>
        public Number ShiftRight(int by) {
            // A zero or negative count returns an independent copy, never this instance.
            if (by <= 0) {
                return new Number(this);
            }

            // find out how many indexes to shift over
            int indexShift = by / 32;

            // make a new array the appropriate size
            int newLength = (Value.Length - indexShift);
            // Whole 32-bit words dropped off the low end shorten the result: three words shifted
            // by 40 give two words. by / 32 must be less than the word count, otherwise the result
            // has no words and the method throws.
            uint[] newValue = new uint[newLength];
            uint[] newMask;
            // An unmasked number stays unmasked; the mask is shifted only when one exists.
            if (Mask.Length > 0) {
                newMask = new uint[newLength];
            } else {
                newMask = new uint[0];
            }
            
            // copy the old array into the new array, minus what we've shifted
            int i;
            for (i = 0; i < newLength; i++) {
                newValue [i] = Value [i + indexShift];
                if (Mask.Length > 0) {
                    newMask [i] = Mask [i + indexShift];
                }
            }

            // now do the shifting
            int by_mod = 0;
            if (by < 32) {
                by_mod = by;
            } else {
                by_mod = by % 32;
            }
            newValue [0] = newValue [0] >> by_mod;
            // make sure to OR in the bits off the previous one, and shift these
            if (Mask.Length > 0) {
                newMask [0] = newMask [0] >> by_mod;
            }
            int i2;
            int x;
            for (i = 1; i < newLength && by_mod != 0; i++) {
                // Casting through int leaves the same bit pattern an unsigned shift would; these
                // are the low bits of the higher word moving into the top of the word below.
                i2 = (int)newValue [i] << (32 - by_mod);
                newValue [i - 1] = newValue [i - 1] | (uint)i2;
                newValue [i] = newValue [i] >> by_mod;
                if (Mask.Length > 0) {
                    x = (int)newMask [i] << (32 - by_mod);
                    newMask [i - 1] = newMask [i - 1] | (uint)x;
                    newMask [i] = newMask [i] >> by_mod;
                }
            }

            // The top by % 32 bits of the highest mask word are set, so positions filled from
            // above are marked don't care; by = 4 gives 0xF0000000, by = 32 sets none.
            if (Mask.Length > 0 && by_mod != 0) {
                uint y = uint.MaxValue;
                y = y >> (32 - by_mod);
                y = y << (32 - by_mod);
                newMask [newLength - 1] = newMask [newLength - 1] | y;
            }
            // The placeholder word only satisfies a constructor; both arrays are replaced straight
            // after.
            Number retVal = new Number(new uint[] { 0 });
            retVal.Value = newValue;
            retVal.Mask = newMask;
            return retVal;
        }

        /// <summary>
        /// Compares the values of this number and another number, ignoring masks
        /// </summary>
        /// <param name="two">The number to compare against</param>
        /// <returns>1, -1 or 0 if the numbers are equal</returns>
        public int Equality(Number two) {
            // Masks are ignored. The number with more words is checked above the shorter one's
            // length first, treating the shorter as zero-extended: {5} against {5, 0} gives 0, {5}
            // against {0, 1} gives -1. The result is 1 when this is the greater.
            bool bigger = false;
            Number big = two;
            Number small = this;
            if (LargerThan(two)) {
                bigger = true;
                big = this;
                small = two;
            }
            for (int i = (big.Value.Length - 1); i > (small.Value.Length - 1); i--) {
                if (big.Value [i] != 0) {
                    if (bigger) {
                        return (1);
                    } else {
                        return (-1);
                    }
                }
            }
            for (int i = (small.Value.Length - 1); i >= 0; i--) {
                if (big.Value [i] != small.Value [i]) {
                    if (bigger == (big.Value [i] > small.Value [i])) {
                        return (1);
                    } else {
                        return (-1);
                    }
                }
            }
            return 0;
        }

        public bool GreaterThan(Number two) {
            if (Equality (two) > 0) {
                return true;
            }
            return false;
        }

        public bool LessThan(Number two) {
            if (Equality (two) < 0) {
                return true;
            }
            return false;
        }

        public bool Equals(Number two) {
            // Bits set in either mask are excluded. With this = 0xA masked by 0x3 and two = 0x9
            // unmasked, the compare mask is 0xFFFFFFFC, both sides reduce to 0x8, and the result
            // is true.
            // Words missing from the masks have no don't-care bits, so the compare mask covers
            // every word of both values. OrUIntArray always allocates a new array, so negating it
            // in place leaves both Mask arrays unchanged.
            uint[] comparemask = OrUIntArray (OrUIntArray (this.Mask, two.Mask), new uint[Math.Max (this.Value.Length, two.Value.Length)]);
            NegateUIntArray (comparemask);
            uint[] andthis = AndUIntArray (comparemask, this.Value);
            uint[] andtwo = AndUIntArray (comparemask, two.Value);
            uint[] xvals = XOrUIntArray (andthis, andtwo);
            return UIntArrayIsZero (xvals);
        }

        /// <summary>
        /// Any non-Number, including a boxed uint, compares unequal.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is Number) {
                return Equals (obj as Number);
            } else {
                return false;
            }
        }

        public bool Equals(uint two) {
            return Equals (new Number (two));
        }

        public bool EqualsIgnoreMasks(Number two) {
            if (Equality (two) == 0) {
                return true;
            }
            return false;
        }

        public bool EqualsIgnoreMasks(uint two) {
            // Masks are ignored and every word above word 0 must be zero, so {7, 0} equals 7 but
            // {7, 1} does not.
            for (int i = (this.Value.Length - 1); i > 0; i--) {
                if (this.Value [i] != 0) {
                    return false;
                }
            }
            return (this.Value [0] == two);
        }

        /// <summary>
        /// Returns a hex string representation of this number.
        /// </summary>
        /// <returns>a = AA004400, where 0x00004400 = MSB and 0x000000AA = LSB</returns>
        public override string ToString() {
            string result = "";
            // Most significant word first, each as exactly eight upper-case hex digits, so the
            // length is eight per word: {0xAA, 0x4400} gives 00004400000000AA.
            for (int i = (this.Value.Length - 1); i >= 0; i--) {
                result += this.Value [i].ToString ("X8");
            }
            return result;
        }

        /// <summary>
        /// Returns a decimal string representation of this number
        /// </summary>
        /// <returns>14224364 (decimal)</returns>
        public string ToDecimalString() {
            decimal result = new decimal (0);
            for (int i = 0; i < this.Value.Length; i++) {
                // A product or sum beyond the decimal range throws OverflowException, reported as
                // the string Overflow instead of a number. Zero words are skipped and never reach
                // that conversion.
                try {
                    if (this.Value[i] != 0) {
                        result += (decimal)this.Value[i] * (decimal)Math.Pow(2, 32 * i);
                    }
                } catch {
                    return ("Overflow");
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Returns a special string value, which includes Xs indicating where masks are set
        /// </summary>
        /// <returns>1010 1xxx 1101 (base two)</returns>
        public string ToSymbolString() {
            // A mask shorter than Value, or none, has no don't-care bits in the missing words.
            string valString = "";
            string maskString = "";
            string result = "";

            // parse the value and the mask into strings of 1's and 0's, the most significant
            // word first, each word widened to 32 binary characters; leading zeros are dropped
            for (int i = (this.Value.Length - 1); i >= 0; i--) {
                result = Value [i].ToString ("x8");
                for (int j = 0; j < result.Length; j++) {
                    valString += HexCharacterToBinaryString (result [j], true);
                }
                result = (i < Mask.Length ? Mask [i] : 0).ToString ("x8");
                for (int j = 0; j < result.Length; j++) {
                    maskString += HexCharacterToBinaryString (result [j], true);
                }
            }
            valString = valString.TrimStart ('0');
            maskString = maskString.TrimStart ('0');

            // check the masks
            int diff = 0;
            // Value and mask strings can differ in length because leading zeros are trimmed from
            // each. The shorter one is padded on the left so both line up at the low end; a
            // padding 'x' in the mask is not '1', so those positions show value bits.
            if (valString.Length > maskString.Length) {
                // old data is too long
                diff = valString.Length - maskString.Length;
                for (int i = 0; i < diff; i++) {
                    maskString = "x" + maskString;
                }
            } else if (valString.Length < maskString.Length) {
                // new data is too long
                diff = maskString.Length - valString.Length;
                for (int i = 0; i < diff; i++) {
                    valString = "0" + valString;
                }
            }

            // use the mask to parse out the bits we want, and stick all the don't care
            // bits in a string, and the rest of the stuff in the bits string

            result = "";
            for(int i = 0; i < (valString.Length) ; i++) {
                // A mask bit of 1 prints as x whatever the value bit is.
                if(maskString[i] == '1') {
                    result += 'x';
                } else {
                    result += valString[i];
                }
                // Groups of four are counted from the least significant bit.
                if((valString.Length - 1 - i) % 4 == 0 && i != (valString.Length - 1)) {
                    result += " ";
                }
            }

            return result;
        }

        /// <summary>
        /// This method converts a string with hex numbers in it to a binary string... it's a hard coded
        /// lookup table, but seems to be the fastest implementation
        /// </summary>
        /// <param name="c">Number to convert</param>
        /// <param name="padTo16Bits">If false, trims the leading zeros off the character</param>
        /// <returns>The binary string for the character</returns>
        private string HexCharacterToBinaryString(char c, bool padTo16Bits) {
            // Without padding, leading zeros are trimmed, so '0' yields an empty string and '1'
            // just "1"; '8' to 'F' already use four bits and come out the same either way. Letters
            // are accepted in either case, and any other character yields an empty string.
            if (c == '0') {
                if (padTo16Bits)
                    return ("0000");
            }
            if (c == '0' && !padTo16Bits) {
                return ("");
            }
            if (c == '1') {
                if (padTo16Bits)
                    return ("0001");
            }
            if (c == '1' && !padTo16Bits) {
                return ("1");
            }
            if (c == '2') {
                if (padTo16Bits)
                    return ("0010");
            }
            if (c == '2' && !padTo16Bits) {
                return ("10");
            }
            if (c == '3') {
                if (padTo16Bits)
                    return ("0011");
            }
            if (c == '3' && !padTo16Bits) {
                return ("11");
            }
            if (c == '4') {
                if (padTo16Bits)
                    return ("0100");
            }
            if (c == '4' && !padTo16Bits) {
                return ("100");
            }
            if (c == '5') {
                if (padTo16Bits)
                    return ("0101");
            }
            if (c == '5' && !padTo16Bits) {
                return ("101");
            }
            if (c == '6') {
                if (padTo16Bits)
                    return ("0110");
            }
            if (c == '6' && !padTo16Bits) {
                return ("110");
            }
            if (c == '7') {
                if (padTo16Bits)
                    return ("0111");
            }
            if (c == '7' && !padTo16Bits) {
                return ("111");
            }
            if (c == '8') {
                return ("1000");
            }
            if (c == '9') {
                return ("1001");
            }
            if (c == 'A' || c == 'a') {
                return ("1010");
            }
            if (c == 'B' || c == 'b') {
                return ("1011");
            }
            if (c == 'C' || c == 'c') {
                return ("1100");
            }
            if (c == 'D' || c == 'd') {
                return ("1101");
            }
            if (c == 'E' || c == 'e') {
                return ("1110");
            }
            if (c == 'F' || c == 'f') {
                return ("1111");
            }
            return ("");
        }

        /// <summary>
        /// Returns the result of calling base.GetHashCode()
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }

        /// <summary>
        /// This property is the same as Value[0], used for when the
        /// Value array length is only 1.
        /// </summary>
        public uint ValueInt {
            // Words above Value[0] are ignored; an empty Value throws IndexOutOfRangeException.
            get {
                return Value [0];
            }
        }

        /// <summary>
        /// This property is the same as (int)Value[0], used for when
        /// the Value array length is only 1.
        /// </summary>
        public int ValueIntSigned {
            get {
                try {
                    // In the default unchecked context the cast keeps the bits, so 0xFFFFFFFF
                    // reads as -1; Int32.MaxValue comes back only if the cast throws under checked
                    // arithmetic.
                    return ((int)Value [0]);
                } catch {
                    return Int32.MaxValue;
                }
            }
        }

        /// <summary>
        /// This property attempts to crudely fit the Number into a
        /// long value.  Returns ulong.MaxValue if there are more than
        /// 8 Value entries.
        /// </summary>
        public ulong ValueLong {
            get {
                if (Value.Length > 8) {
                    return ulong.MaxValue;
                }
                ulong result = 0;
                int shift = 0;
                for (int i = 0; i < Value.Length && shift < 64; i++) {
                    // Word i lands at bit 32 * i: {1, 2} gives 0x0000000200000001. Words from the
                    // third on lie beyond 64 bits and are left out.
                    result += (ulong)Value [i] << shift;
                    shift += 32;
                }
                return result;
            }
        }

        /// <summary>
        /// Performs an or operation between two uint arrays
        /// </summary>
        /// <param name="a">1</param>
        /// <param name="b">3</param>
        /// <returns>3</returns>
        private uint[] OrUIntArray(uint[] a, uint[] b) {
            // The result takes the longer length; words missing from the shorter array count as
            // zero, so the longer array's words are copied.
            uint[] big;
            uint[] small;
            if (a.Length >= b.Length) {
                big = a;
                small = b;
            } else {
                big = b;
                small = a;
            }
            uint[] c = new uint[big.Length];
            for (int i = 0; i < small.Length; i++) {
                c [i] = (small [i] | big [i]);
            }
            for (int i = small.Length; i < big.Length; i++) {
                c [i] = big [i];
            }
            return c;
        }

        /// <summary>
        /// Flips all the bits in an array
        /// </summary>
        private void NegateUIntArray(uint[] a) {
            for (int i = 0; i < a.Length; i++) {
                a [i] = ~a [i];
            }
        }

        /// <summary>
        /// Determines if a uint array is 0 or not
        /// </summary>
        private bool UIntArrayIsZero(uint[] a) {
            for (int i = 0; i < a.Length; i++) {
                if (a [i] != 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Performs an AND operation between two uint arrays
        /// </summary>
        private uint[] AndUIntArray(uint[] a, uint[] b) {
            // Words missing from the shorter array count as zero, so the AND is zero there.
            uint[] big;
            uint[] small;
            if (a.Length >= b.Length) {
                big = a;
                small = b;
            } else {
                big = b;
                small = a;
            }
            uint[] c = new uint[big.Length];
            for (int i = 0; i < small.Length; i++) {
                c [i] = (small [i] & big [i]);
            }
            for (int i = small.Length; i < big.Length; i++) {
                c [i] = 0;
            }
            return c;
        }

        /// <summary>
        /// Performs an XOR between two arrays
        /// </summary>
        private uint[] XOrUIntArray(uint[] a, uint[] b) {
            uint[] big;
            uint[] small;
            if (a.Length >= b.Length) {
                big = a;
                small = b;
            } else {
                big = b;
                small = a;
            }
            uint[] c = new uint[big.Length];
            for (int i = 0; i < small.Length; i++) {
                c [i] = (small [i] ^ big [i]);
            }
            for (int i = small.Length; i < big.Length; i++) {
                c [i] = 0;
            }
            return c;
        }

        /// <summary>
        /// Returns true if this has at least as many Value entries as two, false otherwise
        /// </summary>
        private bool LargerThan(Number two) {
            // Compares word counts, not magnitudes, and a tie counts as larger; Equality uses this
            // only to pick which side to check above the shorter length.
            if (Value.Length >= two.Value.Length) {
                return true;
            }
            return false;
        }

    }
}
