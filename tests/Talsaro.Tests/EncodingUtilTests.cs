/*
 * Exercises the small encoding helpers with fixed inputs: Deflate round-trips, base64 over
 * Shift-JIS text, byte-to-character replacement, control and comma replacement, BCD conversion,
 * camera id matching and batch CSV file naming.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class EncodingUtilTests
    {
        [Fact]
        public void CompressionAndEncodings()
        {
            byte[] text = Encoding.UTF8.GetBytes(new string('a', 20000) + "終");
            using (MemoryStream packed = DeflateComp.Compress(new MemoryStream(text)))
            {
                Assert.True(packed.Length < 1000);
                Assert.Equal(text, DeflateComp.Decompress(packed.ToArray()).ToArray());
            }
            Assert.Null(DeflateComp.Decompress(new byte[] { 0xFF, 0xFF, 0xFF }));

            var b64 = new Base64Util("shift_jis");
            Assert.Equal("g0E-", b64.Encode("ア?"));
            Assert.Equal("ア?", b64.Decode("g0E-"));

            int index = 1;
            byte[] raw = { 0x30, 0x41, 0x01, 0x00, 0x7F, 0xB1, 0x82 };
            // From index 1 over 6 bytes: 0x41 stays A, 0x01 and 0x7F become dots, and the zero
            // byte stays a null character. 0xB1 decodes as half-width katakana, and the last byte,
            // a Shift-JIS lead byte with nothing after it in range, becomes a dot.
            Assert.Equal("A.\0.ｱ.", AsciiCharsUtil.ReplaceAsciiChars(raw, "shift_jis", ref index, 6, true));
            Assert.Equal("表", AsciiCharsUtil.ConvertSjisByteToString(AsciiCharsUtil.ConvertSjisStringToByte("表")));
            string s = "a\tbあ\0,";
            ControlCharsUtil.ReplaceAsciiControlChars(ref s, true);
            ControlCharsUtil.ReplaceCommaCode(ref s);
            // The tab and the comma become dots, while the null character is left in place.
            Assert.Equal("a.bあ\0.", s);

            Assert.Equal(1234, BcdUtil.ConvertDecimalToBcd(0x1234));
            Assert.Equal(0x1234, BcdUtil.ConvertBcdToDecimal(1234));

            // Ids match listed values written as hex with 0x or as plain decimal, and a bare 1a
            // matches a listed 0x1A. An id of -1 is refused even when it is listed.
            Assert.True(CameraIdUtil.CheckCameraId("0x1A,2", new List<int> { 2, 26 }));
            Assert.True(CameraIdUtil.CheckCameraId("1a", new List<string> { "0x1A" }));
            Assert.False(CameraIdUtil.CheckCameraId("3", new List<int> { 2 }));
            Assert.False(CameraIdUtil.CheckCameraId("-1", new List<int> { -1 }));

            var saved = new DateTime(2024, 1, 2, 3, 4, 5);
            // The colon in the group name becomes an underscore and the number is zero-padded to
            // four digits. A zero number with an empty prefix drops both parts.
            Assert.Equal("H_G_1-0003-2024.01.02 030405.csv", BatchCSVUtil.getBatchCSVFileName("G:1", "H_", 3, saved));
            Assert.Equal("G-2024.01.02 030405.csv", BatchCSVUtil.getBatchCSVFileName("G", "", 0, saved));
        }
    }
}
