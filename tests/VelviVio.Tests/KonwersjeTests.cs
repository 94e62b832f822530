/*
 * Tests the static hex, bit and message helpers of CAbstractDrukarki directly, with no printer or
 * port involved.
 */
using System.Collections;
using Xunit;

namespace VelviVio.Tests
{
    public class KonwersjeTests
    {
        [Fact]
        public void HexITekst()
        {
            Assert.Equal("41421b", CAbstractDrukarki.StrToHex("AB\u001b"));
            Assert.Equal("AB", CAbstractDrukarki.HexToStr("41-42"));
            Assert.Equal(new byte[] { 0x1B, 0x50 }, CAbstractDrukarki.HexToBytes("1B50"));
            Assert.Null(CAbstractDrukarki.HexToBytes("1B5"));
            Assert.Equal(new byte[] { 0x41, 0xFF }, CAbstractDrukarki.FromHex("41-ff"));
            BitArray bity = CAbstractDrukarki.CharToBit('e');
            // CharToBit puts the least significant bit at index 0: 'e' is 0x65, binary 01100101,
            // which read from the low end gives 1,0,1,0,0,1,1,0.
            Assert.Equal(new[] { true, false, true, false, false, true, true, false }, new[] { bity[0], bity[1], bity[2], bity[3], bity[4], bity[5], bity[6], bity[7] });
        }

        [Fact]
        public void HexToBytesOdrzucaZnakSpozaHex()
        {
            int okna;
            // A non-hex digit makes HexToBytes show one modal message box and return null;
            // Okna.Zamykaj closes that box and counts it.
            Assert.Null(Okna.Zamykaj(() => CAbstractDrukarki.HexToBytes("1G"), out okna));
            Assert.Equal(1, okna);
        }

        [Fact]
        public void KomunikatyPoPolsku()
        {
            Assert.Equal("Brak odpowiedzi z drukarki", CAbstractDrukarki.T("CommPortReceivedNull"));
            Assert.Null(CAbstractDrukarki.T("NieMaTakiego"));
        }
    }
}
