// Stand-in for the fiscal printer that CNovitusVento drives. It is not the printer's firmware: it
// sits on the printer's end of a serial port (one side of a socat pty pair), answers ENQ and DLE
// with a status byte and each ESC P ... ESC \ frame with a frame holding the error number, '#' and
// the command's letter, from its own state, and prints every frame it takes as one line, also
// appended, before the answer goes out, to the file named by its second argument where one is given.
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace NovitusPrinter
{
    public class Program
    {
        private const byte ESC = 27;

        private static readonly Encoding Bajty = Encoding.GetEncoding(28591);

        private static bool ostatniRozkazOk = true;
        private static bool paragonOtwarty;
        private static bool ostatniParagonOk = true;
        private static string naglowek = "";
        private static string dziennik;

        public static void Main(string[] args)
        {
            dziennik = args.Length > 1 ? args[1] : null;
            SerialPort port = new SerialPort(args[0], 9600);
            port.Open();
            Console.WriteLine("printer on {0}", args[0]);
            StringBuilder ramka = null;
            bool poEsc = false;
            while (true)
            {
                int bajt = port.ReadByte();
                if (poEsc)
                {
                    poEsc = false;
                    if (bajt == 'P')
                    {
                        ramka = new StringBuilder();
                        continue;
                    }
                    if (bajt == '\\' && ramka != null)
                    {
                        Wyslij(port, Bajty.GetBytes("\u001bP" + Ramka(ramka.ToString()) + "\u001b\\"));
                        ramka = null;
                        continue;
                    }
                }
                if (bajt == ESC)
                {
                    poEsc = true;
                }
                else if (ramka != null)
                {
                    ramka.Append((char)bajt);
                }
                else if (bajt == 0x05)
                {
                    // ENQ: 0x60 with bit 3 fiscal mode, bit 2 last command done right, bit 1 a
                    // receipt open, bit 0 last receipt finished right.
                    Wyslij(port, new[] { (byte)(0x60 | 8 | (ostatniRozkazOk ? 4 : 0) | (paragonOtwarty ? 2 : 0) | (ostatniParagonOk ? 1 : 0)) });
                }
                else if (bajt == 0x10)
                {
                    // DLE: 0x70 with bit 2 on line; bits 1 (no paper) and 0 (error) stay clear.
                    Wyslij(port, new[] { (byte)(0x70 | 4) });
                }
                else if (bajt == 0x18)
                {
                    ramka = null;
                }
            }
        }

        private static void Wyslij(SerialPort port, byte[] dane)
        {
            port.Write(dane, 0, dane.Length);
        }

        /// <summary>
        /// XOR of the bytes starting from 0xFF, as two hex digits.
        /// </summary>
        private static string SumaKontrolna(string tekst)
        {
            int suma = 0xff;
            foreach (char znak in tekst)
            {
                suma ^= znak;
            }
            return suma.ToString("X2");
        }

        /// <summary>
        /// Takes a frame's body, parameters, command ('$' or '#' and a letter), text and, where the
        /// command carries one, the checksum; returns the body of the answer.
        /// </summary>
        private static string Ramka(string cialo)
        {
            int poz = cialo.IndexOfAny(new[] { '$', '#' });
            if (poz < 0 || poz + 1 >= cialo.Length)
            {
                return Zapisz("?", "", cialo, Odpowiedz(255, '?'));
            }
            string komenda = cialo.Substring(poz, 2);
            string parametry = cialo.Substring(0, poz);
            string pierwszy = parametry.Split(';')[0];
            string tekst = cialo.Substring(poz + 2);
            char litera = komenda[1];

            // Display text and the drawer's mode-only form go without a checksum.
            bool zSuma = !(komenda == "$d" && pierwszy != "3" && pierwszy != "101" && pierwszy != "102");
            if (zSuma)
            {
                if (tekst.Length < 2 || !string.Equals(tekst.Substring(tekst.Length - 2), SumaKontrolna(cialo.Substring(0, cialo.Length - 2)), StringComparison.OrdinalIgnoreCase))
                {
                    return Zapisz(komenda, parametry, tekst, Odpowiedz(2, litera));
                }
                tekst = tekst.Substring(0, tekst.Length - 2);
            }

            int kod = 0;
            switch (komenda)
            {
                case "$h":
                    paragonOtwarty = true;
                    break;
                case "$l":
                    kod = paragonOtwarty ? 0 : 21;
                    break;
                case "$e":
                    if (pierwszy == "0")
                    {
                        ostatniParagonOk &= !paragonOtwarty;
                        paragonOtwarty = false;
                    }
                    else
                    {
                        kod = Zamknij();
                    }
                    break;
                case "$x":
                case "$y":
                    kod = Zamknij();
                    break;
                case "$f":
                    int koniec = tekst.IndexOf('\u00ff');
                    naglowek = koniec < 0 ? tekst : tekst.Substring(0, koniec);
                    break;
                case "#u":
                    ostatniRozkazOk = true;
                    string naglowekOdpowiedz = "1#U" + naglowek;
                    return Zapisz(komenda, parametry, tekst, naglowekOdpowiedz + SumaKontrolna(naglowekOdpowiedz));
                case "$c":
                case "$d":
                case "$p":
                case "$P":
                case "$R":
                case "#l":
                case "#p":
                case "#q":
                case "#o":
                case "#r":
                    break;
                default:
                    kod = 255;
                    break;
            }
            return Zapisz(komenda, parametry, tekst, Odpowiedz(kod, litera));
        }

        private static int Zamknij()
        {
            if (!paragonOtwarty)
            {
                return 21;
            }
            paragonOtwarty = false;
            ostatniParagonOk = true;
            return 0;
        }

        private static string Odpowiedz(int kod, char litera)
        {
            ostatniRozkazOk = kod == 0;
            return kod + "#" + litera;
        }

        private static string Zapisz(string komenda, string parametry, string tekst, string odpowiedz)
        {
            string linia = string.Format("{0} [{1}] \"{2}\" -> {3}", komenda, parametry, tekst.Replace("\r", "|").Replace("\u00ff", ""), odpowiedz);
            Console.WriteLine(linia);
            if (dziennik != null)
            {
                File.AppendAllText(dziennik, linia + "\n");
            }
            return odpowiedz;
        }
    }
}
