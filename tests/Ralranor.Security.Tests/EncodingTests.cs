/*
 * Checks byte-level codecs: splitting TLV data into chunks and joining them back, reading Intel
 * HEX text into records with checksum checking, and the BCD and date conversions of
 * DataElementHelper, each turned into bytes and back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ralranor.Io.Interpreter;
using Ralranor.Tlv;
using Xunit;

namespace Ralranor.Security.Tests
{
    public class EncodingTests
    {
        [Fact]
        public void TlvDataIsChoppedAndCombinedBack()
        {
            byte[] data = Enumerable.Range(0, 10).Select(i => (byte)(i * 7)).ToArray();
            TlvDataChunk[] chunks = new TlvDataChopper(4).Chop(data);
            // 10 bytes in chunks of 4 split as 4 + 4 + 2, so there are three chunks.
            Assert.Equal(3, chunks.Length);

            var combiner = new TlvDataChunkCombiner();
            // The chunks go in reverse order and each is rebuilt from its TLV bytes, so CanCombine
            // stays false until the last one and Combine has to restore the order.
            foreach (TlvDataChunk chunk in chunks.Reverse())
            {
                Assert.False(combiner.CanCombine);
                Assert.True(combiner.RegisterChunk(TlvDataChunk.FromTlvData(chunk.ToTlvData())));
            }
            Assert.Equal(data, combiner.Combine());
        }

        [Fact]
        public void TlvDataAboveSixteenMegabytesKeepsItsLastByte()
        {
            // 4097 full chunks of 4096 bytes and one more byte
            byte[] data = new byte[4096 * 4097 + 1];
            data[data.Length - 1] = 0x5A;
            TlvDataChunk[] chunks = new TlvDataChopper(4096).Chop(data);

            Assert.Equal(4098, chunks.Length);
            Assert.Equal(new byte[] { 0x5A }, chunks[4097].Data);
        }

        private static IntelHexFile ReadHex(string text)
        {
            return new IntelHexFile(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text))));
        }

        [Fact]
        public void IntelHexIsParsedAndAChecksumErrorRefused()
        {
            const string good =
                ":020000040001F9\n" +
                ":10010000214601360121470136007EFE09D2190140\n" +
                ":00000001FF\n";
            // The type 04 record sets the upper address half to 0x0001 and the data record starts
            // at offset 0x0100, giving 0x10100; the end-of-file record adds no record.
            IntelHexRecord page = ReadHex(good).Single();
            Assert.Equal(0x10100u, page.Address);
            Assert.Equal(new byte[] { 0x21, 0x46, 0x01, 0x36 }, page.Data.Take(4).ToArray());

            // Changing one data byte leaves that line's checksum wrong, so reading throws.
            Assert.Throws<InvalidDataException>(() => ReadHex(good.Replace("2146", "2147")));
        }

        [Fact]
        public void BcdAndDateElementsRoundTrip()
        {
            var date = new DateTime(2011, 1, 15);
            byte[] buffer;
            DateTime back;

            Assert.True(DataElementHelper.ToDatef(date, out buffer));
            Assert.Equal(new byte[] { 0x20, 0x11, 0x01, 0x15 }, buffer);
            int offset = 0;
            Assert.True(DataElementHelper.FromDatef(buffer, ref offset, out back));
            Assert.Equal(date, back);
            Assert.Equal(4, offset);

            Assert.True(DataElementHelper.ToDateCompact(date, out buffer));
            Assert.Equal(new byte[] { 0x2A, 0x2F }, buffer);
            Assert.True(DataElementHelper.FromDateCompact(buffer, 0, out back));
            Assert.Equal(date, back);

            // odd digit count: a leading zero nibble
            decimal number;
            Assert.True(DataElementHelper.ToBCDDecimal(123.45m, 5, 2, out buffer));
            // 123.45 with 5 digits, 2 of them after the point, is 12345; the odd count gets a
            // leading zero nibble.
            Assert.Equal(new byte[] { 0x01, 0x23, 0x45 }, buffer);
            Assert.True(DataElementHelper.FromBCDDecimal(buffer, 0, 5, 2, out number));
            Assert.Equal(123.45m, number);

            // a nibble above 9 is no BCD digit
            string text;
            offset = 0;
            // 0xF is no BCD digit, so the strict read refuses; the second read uses the same
            // offset variable, expecting it still at 0, and keeps the F in the text.
            Assert.False(DataElementHelper.FromBCDString(new byte[] { 0x12, 0x3F }, ref offset, 2, true, out text));
            Assert.True(DataElementHelper.FromBCDString(new byte[] { 0x12, 0x3F }, ref offset, 2, false, out text));
            Assert.Equal("123F", text);
        }
    }
}
