/*
 * Checks a multi-word bit number that can carry a mask of don't-care bits: comparisons, masked
 * equality, parsing of 0, 1 and x strings, right shifts across words, text and integer
 * conversions, and first-match lookup in a symbol table. Words are given least significant first,
 * while hex text prints the most significant word first.
 */
using Xunit;

namespace Nexus.TPI.Tests
{
    public class NumberTests
    {
        /// <summary>
        /// A number of several words, the least significant first.
        /// </summary>
        private static Number Words(params uint[] words)
        {
            return new Number(words);
        }

        [Fact]
        public void ComparisonsFollowTheValue()
        {
            Assert.True(new Number(5u).LessThan(new Number(7u)));
            Assert.False(new Number(5u).GreaterThan(new Number(7u)));
            Assert.True(new Number(7u).GreaterThan(new Number(5u)));
            // The higher word decides: 2 beats 1 on top even though the low word 0 is below 5.
            Assert.Equal(1, Words(0u, 2u).Equality(Words(5u, 1u)));
            Assert.Equal(-1, new Number(5u).Equality(Words(0u, 1u)));
            // A leading zero word leaves the value unchanged, so 5 equals the pair 5, 0.
            Assert.Equal(0, new Number(5u).Equality(Words(5u, 0u)));
            Assert.True(Words(7u, 0u).EqualsIgnoreMasks(7u));
            Assert.False(Words(7u, 1u).EqualsIgnoreMasks(7u));
        }

        [Fact]
        public void EqualityLeavesOutOnlyMaskedBits()
        {
            Assert.False(new Number(5u).Equals(new Number(7u)));
            Assert.False(new Number(5u).Equals(7u));
            Assert.True(new Number(5u).Equals(5u));
            Assert.False(new Number(5u).Equals(Words(5u, 1u)));
            // The two-uint constructor takes a value and a mask: 0xA and 0x9 differ in bits 0 and
            // 1 (xor 0x3), both covered by the mask.
            Assert.True(new Number(0xAu, 0x3u).Equals(new Number(0x9u)));
            Assert.True(new Number(0x9u).Equals(new Number(0xAu, 0x3u)));
            // 0xA xor 0x19 is 0x13, and bit 4 lies outside the mask 0x3.
            Assert.False(new Number(0xAu, 0x3u).Equals(new Number(0x19u)));
            // Values 1, 2 pair with masks 0, 0xF word by word; high words 2 and 5 differ in bits 0
            // to 2, inside 0xF.
            Assert.True(new Number(true, 1u, 2u, 0u, 0xFu).Equals(Words(1u, 5u)));
        }

        [Fact]
        public void BitStringsStartAWordEvery32Characters()
        {
            string zeros = new string('0', 30);
            // Characters are read from the right: the last 32 form the low word 3, the leading
            // "10" the high word 2.
            Assert.Equal("0000000200000003", new Number("10" + zeros + "11").ToString());
            // Each x sets its bit in the mask, one per word here.
            Assert.Equal(new uint[] { 1u, 1u }, new Number("1x" + zeros + "0x").Mask);
            Assert.Equal("00000005", new Number("101").ToString());
        }

        [Fact]
        public void ShiftRightCarriesIntoEveryWord()
        {
            // Bit 32 shifted right by 4 crosses into the low word as 0x10000000.
            Assert.Equal("0000000010000000", Words(0u, 1u).ShiftRight(4).ToString());
            Assert.Equal("000000001000000000000000", new Number(0u, 0u, 1u).ShiftRight(4).ToString());
            // A whole-word shift drops the low word and shortens the array.
            Assert.Equal(new uint[] { 2u, 3u }, new Number(1u, 2u, 3u).ShiftRight(32).Value);
            // 0x30 in word 1 gives 3 and the 1 in word 2 gives 0x10000000, both landing in word 0.
            Assert.Equal(new uint[] { 0x10000003u, 0u }, new Number(0u, 0x30u, 1u).ShiftRight(36).Value);
            Number masked = new Number(true, 0x10u, 0x1u, 0u, 0x20u).ShiftRight(4);
            Assert.Equal(new uint[] { 0x10000001u, 0u }, masked.Value);
            // Mask 0x20 moves down to 0x2, and the four vacated top bits of the high mask word
            // come back set as 0xF0000000 while the value bits stay 0.
            Assert.Equal(new uint[] { 0u, 0xF0000002u }, masked.Mask);
            Assert.Equal(new uint[] { 0x20u }, new Number(true, 1u, 2u, 0u, 0x20u).ShiftRight(32).Mask);
        }

        [Fact]
        public void ToSymbolStringGroupsFoursFromTheLowEnd()
        {
            // Groups of four count from the lowest bit, so the short group sits at the high end.
            Assert.Equal("1 010x", new Number("1010x").ToSymbolString());
            Assert.Equal("1010 xxx0 1101", new Number("1010xxx01101").ToSymbolString());
            Assert.Equal("1010 1010", new Number("10101010").ToSymbolString());
            // Leading zeros are dropped.
            Assert.Equal("101", new Number(5u).ToSymbolString());
            Assert.Equal("xx10", new Number(2u, 0xCu).ToSymbolString());
            // Grouping runs on across the 32-bit word boundary.
            Assert.Equal("10 0000 0000 0000 0000 0000 0000 0000 001x", new Number("10" + new string('0', 30) + "1x").ToSymbolString());
        }

        [Fact]
        public void ConversionsReadEveryWord()
        {
            Number number = Words(0xAAu, 0x4400u);
            Assert.Equal("00004400000000AA", number.ToString());
            Assert.Equal(0x4400000000AAul.ToString(), number.ToDecimalString());
            Assert.Equal(0x4400000000AAul, number.ValueLong);
            // ValueInt keeps only the low word.
            Assert.Equal(0xAAu, number.ValueInt);
        }

        [Fact]
        public void SymbolTableFirstMatchWins()
        {
            SymbolTable table = new SymbolTable("states");
            table.Add(new Symbol("IDLE", new Number(0u)));
            table.Add(new Symbol("BUSY", new Number(1u)));
            table.Add(new Symbol("ODD", new Number("xxx1")));
            table.Add(new Symbol("ONE", new Number(1u)));

            // BUSY and ONE both hold 1; the one added first is returned.
            Assert.Equal("BUSY", table.GetNumberMatchString(new Number(1u)));
            // 3 fits xxx1, whose three high bits are masked.
            Assert.Same(table[2], table.GetNumberMatchSymbol(new Number(3u)));
            Assert.True(table.IsNumberMatch(new Number(7u)));
            Assert.False(table.IsNumberMatch(new Number(6u)));
            Assert.Equal("", table.GetNumberMatchString(new Number(6u)));
            // 0x13 has bit 0 set, but bit 4 lies beyond the four-symbol pattern and is unmasked
            // there, so nothing matches.
            Assert.Null(table.GetNumberMatchSymbol(new Number(0x13u)));
        }
    }
}
