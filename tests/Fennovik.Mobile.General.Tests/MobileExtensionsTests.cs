/*
 * Checks the byte and hex conversions and the date parsing, and parses a reply into named fields
 * against the example XML and bytes that MobileExtensions carries.
 */
using System;
using Fennovik.Mobile.General;
using Xunit;

namespace Fennovik.Mobile.General.Tests
{
    public class MobileExtensionsTests
    {
        [Fact]
        public void ConvertsBetweenBytesAndHex()
        {
            // Hex digits in lower case are accepted on input, while output uses upper case with a
            // dash between bytes.
            Assert.Equal(new byte[] { 0x00, 0x21, 0xFF }, "00-21-ff".HexStringToByteArray());
            Assert.Equal("0A-00-FF", new byte[] { 0x0A, 0x00, 0xFF }.ByteArrayToHexString());
            Assert.Equal("0D", 13.ToHex());
            Assert.Equal("30-30-30-34-30", 64.ToHexBlockNumber(5));
        }

        [Fact]
        public void ParsesDatesInBothLayoutsAndRefusesOtherLengths()
        {
            Assert.Equal(new DateTime(2009, 3, 5, 14, 7, 9), "09/03/05 14:07:09".ParseDatetime());
            // The second layout is the first one reversed: seconds, minutes and hours, then day,
            // month and year.
            Assert.Equal(new DateTime(2009, 3, 5, 14, 7, 9), "09:07:14 05/03/09".ParseDatetime());
            Assert.Null("xx/xx/xx xx:xx:xx".ParseDatetime());
            // A text of another length throws, unlike the wrong characters above, which give null.
            Assert.Throws<ArgumentOutOfRangeException>(() => "09/03/05".ParseDatetime());
        }

        [Fact]
        public void ParsesTheExampleResponse()
        {
            var result = MobileExtensions.Bytes.ParseResponseToDictionary(MobileExtensions.XmlString);

            Assert.Equal("03", result["HAYES_COMMAND_BYTE"]);
            Assert.Equal("00-15-4F-10-00-20-00-53", result["DEVICE_ADDRESS"]);
            Assert.Equal("00", result["RESULT"]);
            Assert.Equal("FF", result["REGISTER"]);
            Assert.Equal((ushort)0x0394, result["VALUE"]);
            Assert.Equal("E7", result["RSSI"]);
        }

        [Fact]
        public void GivesNullForAReplyOfAnotherLength()
        {
            var shorter = new byte[14];
            // A copy cut to its first 14 bytes is enough to give the reply the wrong length.
            Array.Copy(MobileExtensions.Bytes, shorter, 14);

            Assert.Null(shorter.ParseResponseToDictionary(MobileExtensions.XmlString));
            Assert.Null(new byte[] { 6, 0, 0, 0, 0, 0, 0, 0, 0 }.ParseResponseToDictionary(MobileExtensions.XmlString));
        }
    }
}
