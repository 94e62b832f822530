/*
 * Builds one cash receipt from the command line. The printer class follows the configured model,
 * and then login, transaction start, one line per name and price and a finish paying exactly the
 * total run in that order, each only while every step before it succeeded. If a step fails before
 * the finish, the receipt is cancelled instead.
 */
using System;
using System.Globalization;
using VelviVio.druk_fiskalne;

namespace VelviVio.Example
{
    /// <summary>
    /// Sells the items given as arguments, a name and a price each, on one receipt paid in cash:
    /// Example.exe Chleb 3.50 Mleko 2.80
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings.Read();
            CAbstractDrukarki drukarka;
            if (Settings.Option.Model == "Posnet Thermal")
            {
                drukarka = new CThermalAx();
            }
            else
            {
                drukarka = new CNovitusVento();
            }
            Console.WriteLine(drukarka.StatusChanged);

            string kasjer = "Kasjer";
            bool wynik = drukarka.LOGIN(kasjer, Settings.Option.Numer) && drukarka.TransactionStart();
            decimal suma = 0;
            // An argument left without a price is skipped: with three arguments the loop stops at
            // i = 2, because 3 < 3 fails.
            for (int i = 0; wynik && i + 1 < args.Length; i += 2)
            {
                decimal cena = decimal.Parse(args[i + 1], CultureInfo.InvariantCulture);
                wynik = drukarka.TransactionLine((byte)(i / 2 + 1), args[i], 1, "szt", 'A', cena, cena, 0);
                suma += cena;
            }
            if (wynik)
            {
                wynik = drukarka.TransactionFinish(suma, suma);
            }
            else
            {
                drukarka.TransactionCancel();
            }
            // LOGOUT stands first in the &&, so it runs even after a failure.
            wynik = drukarka.LOGOUT(kasjer, Settings.Option.Numer) && wynik;

            Console.WriteLine(wynik ? "Receipt printed: {0:F2} in cash" : "Receipt failed: {1}", suma, drukarka.DataReceivedError);
            drukarka.Close();
            return wynik ? 0 : 1;
        }
    }
}
