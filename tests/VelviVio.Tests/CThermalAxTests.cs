using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using VelviVio.druk_fiskalne;
using Xunit;

namespace VelviVio.Tests
{
    public class CThermalAxTests : IDisposable
    {
        private readonly CThermalAx drukarka;
        private readonly string wydrukKonstruktora;

        public CThermalAxTests()
        {
            Settings.Port.PortName = "COM3";
            TextWriter konsola = Console.Out;
            StringWriter wydruk = new StringWriter();
            // Output is swapped only around the constructor, and the finally restores it even if
            // construction throws. The captured lines are then written back, so they still appear
            // in the test output.
            Console.SetOut(wydruk);
            try
            {
                drukarka = new CThermalAx();
            }
            finally
            {
                Console.SetOut(konsola);
            }
            wydrukKonstruktora = wydruk.ToString();
            Console.Write(wydrukKonstruktora);
        }

        // The finalizer closes the port that every instance shares, so none is left to it.
        public void Dispose()
        {
            drukarka.Close();
            GC.SuppressFinalize(drukarka);
        }

        [Fact]
        public void KonstruktorOtwieraPortIDzwoni()
        {
            Assert.Contains("THLOpenPortEx(True, COM3, 9600) -> 0", wydrukKonstruktora);
            Assert.Contains("THLSendBel() -> 0", wydrukKonstruktora);
            Assert.True(drukarka.IsOpen);
        }

        [Fact]
        public void ParagonyZamykaneRoznymiFormamiPlatnosci()
        {
            Assert.True(drukarka.TransactionStart());
            Assert.True(drukarka.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Assert.True(drukarka.TransactionLine(2, "Mleko", 2, "szt", 'B', 2m, 3.6m, 0.4m));
            Assert.True(drukarka.TransactionFinish(10m, 7.1m));

            Assert.True(drukarka.TransactionStart());
            Assert.True(drukarka.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Assert.True(drukarka.TransactionFinish(2m, 1.5m, 3.5m, "Visa"));

            Assert.True(drukarka.TransactionStart());
            Assert.True(drukarka.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Assert.True(drukarka.TransactionFinish(1m, 1.5m, 1m, 3.5m, "Visa", "Bon"));
        }

        [Fact]
        public void AnulowanyParagonNieDajeSieZamknac()
        {
            Assert.True(drukarka.TransactionStart());
            Assert.True(drukarka.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Assert.True(drukarka.TransactionCancel());

            Assert.False(Okna.Zamykaj(() => drukarka.TransactionFinish(5m, 3.5m)));
            Assert.StartsWith("29 - ", drukarka.DataReceivedError);
        }

        [Fact]
        public void OdrzuconaFormaPlatnosciNieZamykaParagonu()
        {
            Assert.True(drukarka.TransactionStart());
            Assert.True(drukarka.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            Assert.False(Okna.Zamykaj(() => drukarka.TransactionFinish(2m, 1.5m, 3.5m, "")));
            Assert.StartsWith("46 - ", drukarka.DataReceivedError);

            Assert.True(drukarka.TransactionStart());
            Assert.True(drukarka.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0));
            // The three-part payment is tried the same way, and its empty second name also gets
            // 46.
            Assert.False(Okna.Zamykaj(() => drukarka.TransactionFinish(1m, 1.5m, 1m, 3.5m, "Visa", "")));
            Assert.StartsWith("46 - ", drukarka.DataReceivedError);
        }

        /// <summary>
        /// NoInlining keeps the abandoned instance in its own frame, so no local of the test keeps
        /// it reachable and GC.Collect can finalize it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PorzucInnaDrukarke()
        {
            new CThermalAx();
        }

        [Fact]
        public void PorzuconaDrugaDrukarkaNieZamykaPortu()
        {
            PorzucInnaDrukarke();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The abandoned instance's finalizer has run by now, and the login on this instance
            // must still succeed.
            Assert.True(Okna.Zamykaj(() => drukarka.LOGIN("Anna", "1")));
        }

        [Fact]
        public void LogowanieKasjera()
        {
            Assert.True(drukarka.LOGIN("Anna", "1"));
            Assert.True(drukarka.LOGOUT("Anna", "1"));
        }

        [Fact]
        public void Raporty()
        {
            DateTime dzis = DateTime.Today;
            Assert.True(drukarka.ReportFs(dzis.AddDays(-7), dzis, "Anna", "1"));
            Assert.True(drukarka.Report(dzis.AddDays(-7), dzis, "Anna", "1"));
            Assert.True(drukarka.ReportFs(dzis, "Anna", "1"));
            Assert.True(drukarka.Report(dzis, "Anna", "1"));
            Assert.True(drukarka.ReportFs(1, 5, "Anna", "1"));
            Assert.True(drukarka.Report(1, 5, "Anna", "1"));
            Assert.True(drukarka.ReportDay(dzis, "Anna", "1"));

            CultureInfo kultura = Thread.CurrentThread.CurrentCulture;
            TextWriter konsola = Console.Out;
            StringWriter wydruk = new StringWriter();
            // The culture is restored in the finally, so later tests on this thread keep theirs.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            Console.SetOut(wydruk);
            try
            {
                Assert.True(drukarka.ReportFs(new DateTime(2026, 3, 2), new DateTime(2026, 3, 9), "Anna", "1"));
            }
            finally
            {
                Console.SetOut(konsola);
                Thread.CurrentThread.CurrentCulture = kultura;
            }
            // Under pl-PL the dates still reach the control as two-digit year, month and day
            // parted by '/', so the driver's date text does not follow the current culture.
            Assert.Contains("LBFSKREP1(0, 26/03/02, 26/03/09, 1, Anna) -> 0", wydruk.ToString());
        }

        [Fact]
        public void ZegarDrukarki()
        {
            Assert.InRange(drukarka.LBSENDCK(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void PoZamknieciuPortNieJestOtwarty()
        {
            drukarka.Close();
            Assert.False(drukarka.IsOpen);
            Assert.Equal("connection closed", drukarka.StatusChanged);
        }

        [Fact]
        public void LiniaBezParagonuDajeKod21()
        {
            int okna;
            Assert.False(Okna.Zamykaj(() => drukarka.TransactionLine(1, "Chleb", 1, "szt", 'A', 3.5m, 3.5m, 0), out okna));
            Assert.StartsWith("21 - ", drukarka.DataReceivedError);
            Assert.Equal(1, okna);
        }

        [Fact]
        public void SetPTUNieJestObslugiwane()
        {
            Assert.False(Okna.Zamykaj(() => drukarka.SetPTU(new string[7], "1", "Anna")));
        }

        [Fact]
        public void DrugieOtwarciePortuSieNieUdaje()
        {
            Assert.False(drukarka.Open2());
            Assert.True(drukarka.IsOpen);
        }
    }
}
