// Stand-in for the vendor's ActiveX printer control and the fiscal printer behind it. It is not the
// vendor's control: it holds the members CThermalAx calls, answers from its own state with the codes
// that CThermalAx.BladDodajOpis lists and writes each call as one line to standard output.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ThermalLib
{
    public class AxThermalLib : Control
    {
        private bool portOtwarty;
        private bool paragonOtwarty;
        private bool ostatniRozkazOk = true;
        private bool ostatniParagonOk = true;

        private T Wypisz<T>(string nazwa, T odpowiedz, params object[] argumenty)
        {
            Console.WriteLine("{0}({1}) -> {2}", nazwa, string.Join(", ", argumenty), odpowiedz);
            return odpowiedz;
        }

        private int Rozkaz(string nazwa, int kod, params object[] argumenty)
        {
            if (!portOtwarty)
            {
                kod = -10;
            }
            ostatniRozkazOk = kod == 0;
            return Wypisz(nazwa, kod, argumenty);
        }

        /// <summary>
        /// This stub opens no serial port. It ignores the port name, speed and handshake and only
        /// sets a flag, whereas the vendor control must open the named port to reach the printer.
        /// </summary>
        public int THLOpenPortEx(bool handshake, string port, int predkosc)
        {
            int kod = portOtwarty ? -11 : 0;
            portOtwarty = true;
            return Wypisz("THLOpenPortEx", kod, handshake, port, predkosc);
        }

        public int THLClosePort()
        {
            int kod = Rozkaz("THLClosePort", 0);
            portOtwarty = false;
            return kod;
        }

        public int LBSERM(short tryb)
        {
            return Rozkaz("LBSERM", 0, tryb);
        }

        public string THLSendENQ()
        {
            int status = 0x60 | 8 | (ostatniRozkazOk ? 4 : 0) | (paragonOtwarty ? 2 : 0) | (ostatniParagonOk ? 1 : 0);
            return Wypisz("THLSendENQ", portOtwarty ? status.ToString() : "-10");
        }

        public string THLSendDLE()
        {
            return Wypisz("THLSendDLE", portOtwarty ? (0x70 | 4).ToString() : "-10");
        }

        public int THLSendCAN()
        {
            return Rozkaz("THLSendCAN", 0);
        }

        public int THLSendBel()
        {
            return Rozkaz("THLSendBel", 0);
        }

        public int LBTRSHDR(short pl, short pn, string linia1, string linia2, string linia3)
        {
            int kod = paragonOtwarty ? 95 : 0;
            kod = Rozkaz("LBTRSHDR", kod, pl, pn, linia1, linia2, linia3);
            paragonOtwarty |= kod == 0;
            return kod;
        }

        public int LBTRSLN(short lp, short typ, short pr, string nazwa, string ilosc, string ptu, string cena, string brutto, string rabat, string opis)
        {
            int kod = !paragonOtwarty ? 21 : string.IsNullOrEmpty(nazwa) ? 16 : 0;
            return Rozkaz("LBTRSLN", kod, lp, typ, pr, nazwa, ilosc, ptu, cena, brutto, rabat, opis);
        }

        public int THLAddFormPlat(short typ, string nazwa, string kwota)
        {
            int kod = !paragonOtwarty ? 21 : string.IsNullOrEmpty(nazwa) ? 46 : 0;
            return Rozkaz("THLAddFormPlat", kod, typ, nazwa, kwota);
        }

        public int LBTREXITCAN(short pc, string numer, string kasjer, string numerSystemowy)
        {
            int kod = Rozkaz("LBTREXITCAN", 0, pc, numer, kasjer, numerSystemowy);
            if (kod == 0 && paragonOtwarty)
            {
                paragonOtwarty = false;
                ostatniParagonOk = false;
            }
            return kod;
        }

        private int Zamknij(string nazwa, params object[] argumenty)
        {
            int kod = Rozkaz(nazwa, paragonOtwarty ? 0 : 29, argumenty);
            if (kod == 0)
            {
                paragonOtwarty = false;
                ostatniParagonOk = true;
            }
            return kod;
        }

        public int LBTREXIT(short kodKaucji, short typSuwu, short typDruku, string forma, string przelicznik, string n1, string n2, string wyswietlacz1, string wyswietlacz2, string kurs)
        {
            return Zamknij("LBTREXIT", kodKaucji, typSuwu, typDruku, forma, przelicznik, n1, n2, wyswietlacz1, wyswietlacz2, kurs);
        }

        public int LBTRXEND1(short kodKaucji, short typSuwu, short typDruku, string przelicznik, string razem, string wGotowce, string reszta, string n4, string n5)
        {
            return Zamknij("LBTRXEND1", kodKaucji, typSuwu, typDruku, przelicznik, razem, wGotowce, reszta, n4, n5);
        }

        public int LBLOGIN(string kasjer, string numer)
        {
            return Rozkaz("LBLOGIN", 0, kasjer, numer);
        }

        public int LBLOGOUT(string kasjer, string numer)
        {
            return Rozkaz("LBLOGOUT", 0, kasjer, numer);
        }

        public int LBFSKREP1(short typ, string od, string doDnia, string numer, string kasjer)
        {
            return Rozkaz("LBFSKREP1", 0, typ, od, doDnia, numer, kasjer);
        }

        public int LBFSKREP2(short typ, short od, short doNumeru, string numer, string kasjer)
        {
            return Rozkaz("LBFSKREP2", 0, typ, od, doNumeru, numer, kasjer);
        }

        public int LBDAYREP(short typ, short opcja, string kasjer, string numer)
        {
            return Rozkaz("LBDAYREP", 0, typ, opcja, kasjer, numer);
        }

        public string LBSENDCK()
        {
            return Wypisz("LBSENDCK", portOtwarty ? DateTime.Now.ToString(CultureInfo.CurrentCulture) : "-10");
        }
    }
}
