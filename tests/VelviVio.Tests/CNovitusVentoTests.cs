using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace VelviVio.Tests
{
    /// <summary>
    /// Runs through stubs/with-printer.sh: the stand-in printer answers on the port below.
    /// </summary>
    public class CNovitusVentoTests : IClassFixture<CNovitusVentoTests.Drukarka>
    {
        public class Drukarka : IDisposable
        {
            public const string Port = "/tmp/velvivio-vento";
            public readonly CNovitusVento Vento;

            public Drukarka()
            {
                // The name is set before the driver is built, because construction already opens
                // the port, as KonstruktorOtwieraPort checks.
                Settings.Port.PortName = Port;
                Vento = new CNovitusVento();
            }

            public void Dispose()
            {
                Vento.Close();
                GC.SuppressFinalize(Vento);
            }
        }

        private readonly CNovitusVento vento;

        public CNovitusVentoTests(Drukarka drukarka)
        {
            vento = drukarka.Vento;
        }

        private void Odpowiedz(string cialo)
        {
            Assert.Equal("\u001bP" + cialo + "\u001b\\", vento.DataReceived);
        }

        /// <summary>
        /// The stand-in printer's line for the last frame it took.
        /// </summary>
        private static string Ramka()
        {
            string[] linie = File.ReadAllLines(Environment.GetEnvironmentVariable("VELVIVIO_PRINTER_LOG"));
            return linie[linie.Length - 1];
        }

        private static void Sygnal(string sygnal)
        {
            // Waiting for kill to exit makes the signal land before the test goes on.
            Process.Start("kill", sygnal + " " + Environment.GetEnvironmentVariable("VELVIVIO_PRINTER_PID")).WaitForExit();
        }

        [Fact]
        public void KonstruktorOtwieraPort()
        {
            Assert.True(vento.IsOpen);
            Assert.Equal(Drukarka.Port + ": 9600 bps, 8N1, no handshake", vento.StatusChanged);
            Assert.True(vento.IsReceived());
        }

        [Fact]
        public void StatusyEnqIDle()
        {
            Assert.Equal("drukarka jest w trybie fiskalnym\r\nostatni rozkaz został wykonany poprawnie\r\ndrukarka nie jest w trybie transakcji\r\nostatnia transakcja została sfinalizowana poprawnie.", vento.SendENQ());
            Assert.Equal("On-Line\r\nJest papier\r\n\r\nBrak błędu mechanizmu i sterownika", vento.SendDLE());
        }

        [Fact]
        public void ParagonyZamykaneRoznymiFormamiPlatnosci()
        {
            Assert.True(vento.TransactionStart());
            Odpowiedz("0#h");
            Assert.True(vento.TransactionLine(1, "Chleb żytni", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Odpowiedz("0#l");
            Assert.True(vento.TransactionLine(2, "Mleko", 2, "szt", 'B', 2m, 3.6m, 0.4m));
            Odpowiedz("0#l");
            // 7.1 is the sum of the two gross amounts, 3.5 + 3.6, and 10 is the sum paid.
            Assert.True(vento.TransactionFinish(10m, 7.1m));
            Odpowiedz("0#e");

            Assert.True(vento.TransactionStart());
            Assert.True(vento.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            // The payment overloads close with other commands, x and y. In each, the parts add up
            // to the 3.5 total: 2 + 1.5, and 1 + 1.5 + 1.
            Assert.True(vento.TransactionFinish(2m, 1.5m, 3.5m, "Visa"));
            Odpowiedz("0#x");

            Assert.True(vento.TransactionStart());
            Assert.True(vento.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Assert.True(vento.TransactionFinish(1m, 1.5m, 1m, 3.5m, "Visa", "Bon"));
            Odpowiedz("0#y");
        }

        [Fact]
        public void AnulowanyParagonNieDajeSieZamknac()
        {
            Assert.True(vento.TransactionStart());
            Assert.True(vento.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Assert.True(vento.TransactionCancel());
            Odpowiedz("0#e");
            Assert.False(Okna.Zamykaj(() => vento.TransactionFinish(5m, 3.5m)));
            Assert.StartsWith("21: ", vento.DataReceivedError);
        }

        [Fact]
        public void LogowanieKasjera()
        {
            Assert.True(vento.LOGIN("Anna", "1"));
            Odpowiedz("0#p");
            Assert.True(vento.LOGOUT("Anna", "1"));
            Odpowiedz("0#q");
            Assert.True(vento.LOGIN("Łukasz", "1"));
            Assert.Equal("#p [0] \"?ukasz|1|\" -> 0#p", Ramka());
        }

        [Fact]
        public void Raporty()
        {
            DateTime dzis = DateTime.Today;
            Assert.True(vento.ReportFs(dzis.AddDays(-7), dzis, "Anna", "1"));
            // Only the tail is compared, because the parameters begin with dates that change from
            // day to day.
            Assert.EndsWith(";0] \"1|Anna|\" -> 0#o", Ramka());
            Assert.True(vento.Report(dzis.AddDays(-7), dzis, "Anna", "1"));
            Assert.True(vento.ReportFs(dzis, "Anna", "1"));
            Assert.True(vento.Report(dzis, "Anna", "1"));
            Assert.True(vento.ReportFs(1, 5, "Anna", "1"));
            Assert.True(vento.Report(1, 5, "Anna", "1"));
            Odpowiedz("0#o");
            // This last frame is from Report(1, 5): the range travels in the text as 1/5, and the
            // parameter list holds 17.
            Assert.Equal("#o [17] \"1/5/1|Anna|\" -> 0#o", Ramka());
            Assert.True(vento.ReportDay(dzis.AddDays(-1), "Anna", "1"));
            Odpowiedz("0#r");
            // For yesterday's date, the last parameter is 1.
            Assert.EndsWith(";1] \"1|Anna|\" -> 0#r", Ramka());
            Assert.True(vento.ReportDay(dzis, "Anna", "1"));
            Odpowiedz("0#r");
        }

        [Fact]
        public void StawkiPTU()
        {
            Assert.True(vento.SetPTU(new[] { "23", "8", "5", "0", "", "zw", "" }, "1", "Anna"));
            Odpowiedz("0#p");
            // Worked through: the seven rates go out in order, with each empty rate as 101 and
            // "zw" as 100, then the number "1" and the cashier, each ended by a carriage return;
            // [7] is the count.
            Assert.Equal("$p [7] \"23/8/5/0/101/100/101/1|Anna|\" -> 0#p", Ramka());
            Assert.Equal(0, vento.LBSETAUTOPTU(7, DateTime.Now, 1, new[] { "23", "8", "5", "0", "", "zw", "" }, "1", "Anna"));
            Odpowiedz("0#P");
            Assert.EndsWith(";1] \"23/8/5/0/101/100/101/1|Anna|\" -> 0#P", Ramka());
            Assert.Equal(0, Okna.Zamykaj(() => vento.LBGETAUTOPTU()));
            Odpowiedz("0#R");
        }

        [Fact]
        public void WyswietlaczISzuflada()
        {
            Assert.Equal(0, vento.OtworzKase());
            Assert.Equal(0, vento.LBDSP(2, false, "Razem 7.10"));
            Assert.Equal(0, vento.LBDSP(3, true, ""));
            Assert.Equal(0, vento.LBDSPLINE(101, "Dziekujemy"));
            Odpowiedz("0#d");
        }

        [Fact]
        public void ZegarIPapier()
        {
            Assert.True(vento.LBSETCK(DateTime.Now));
            Odpowiedz("0#c");
            Assert.Equal(0, vento.LBFEED(3));
            Odpowiedz("0#l");
        }

        [Fact]
        public void NaglowekWracaZDrukarki()
        {
            // The frame of this header has the checksum 0x02, sent as "02".
            string naglowek = null;
            Assert.Equal(0, vento.LBSETHDR("Sklep u Ali", "1", "Anna"));
            Assert.Equal(1, vento.LBGETHDR(ref naglowek));
            Assert.Equal("Sklep u Ali", naglowek);
        }

        [Fact]
        public void TestDrukarki()
        {
            int okna;
            Assert.True(Okna.Zamykaj(() => vento.Test(), out okna));
            Assert.Equal(1, okna);
            Odpowiedz("0#e");
        }

        [Fact]
        public void LiniaBezParagonuDajeKod21AKolejnyKod0DajeOK()
        {
            Assert.False(Okna.Zamykaj(() => vento.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0)));
            Odpowiedz("21#l");
            // The error stays until a later command succeeds. The feed is answered under the same
            // letter l as a sale line, and its 0 sets the text back to "OK".
            Assert.StartsWith("21: ", vento.DataReceivedError);
            Assert.Equal(0, vento.LBFEED(1));
            Odpowiedz("0#l");
            Assert.Equal("OK", vento.DataReceivedError);
        }

        [Fact]
        public void LBDSPLINEOdrzucaInnaLinieBezWysylania()
        {
            // Clearing DataReceived first lets the null check prove that no frame went out, since
            // any answer would fill it again.
            vento.DataReceived = null;
            Assert.Equal(4, vento.LBDSPLINE(5, "x"));
            Assert.Null(vento.DataReceived);
            Assert.Equal("Błąd danych", vento.DataReceivedError);
        }

        [Fact]
        public void MilczacaDrukarka()
        {
            Sygnal("-STOP");
            try
            {
                Assert.False(vento.IsReceived());
                Assert.False(Okna.Zamykaj(() => vento.TransactionStart()));
                Assert.Equal("Brak odpowiedzi z drukarki", vento.DataReceivedError);
            }
            finally
            {
                Sygnal("-CONT");
            }
            Assert.True(vento.IsReceived());
        }

        [Fact]
        public void NieistniejacyPort()
        {
            Settings.Port.PortName = "/tmp/velvivio-brak";
            try
            {
                Assert.False(vento.Open2());
                Assert.Equal("/tmp/velvivio-brak does not exist", vento.StatusChanged);
            }
            finally
            {
                Settings.Port.PortName = Drukarka.Port;
            }
            Assert.True(vento.Open2());
        }
    }
}
