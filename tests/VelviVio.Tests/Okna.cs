using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelviVio.Tests
{
    /// <summary>
    /// Runs a call whose error path shows a modal MessageBox, closing every modal form that opens
    /// meanwhile, and counts them.
    /// </summary>
    public static class Okna
    {
        public static T Zamykaj<T>(Func<T> akcja, out int ileOkien)
        {
            int ile = 0;
            using (Timer zegar = new Timer { Interval = 100 })
            {
                zegar.Tick += (s, e) =>
                {
                    foreach (Form okno in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        ile++;
                        okno.Close();
                    }
                };
                zegar.Start();
                T wynik = akcja();
                ileOkien = ile;
                return wynik;
            }
        }

        public static T Zamykaj<T>(Func<T> akcja)
        {
            int ile;
            return Zamykaj(akcja, out ile);
        }
    }
}
