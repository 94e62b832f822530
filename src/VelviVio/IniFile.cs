/*
 * Reads and writes single values by reading every line of the file on each call and, on a write,
 * writing all lines back with File.WriteAllLines, which creates a missing file. ZnajdzSekcje gives
 * the index of the first matching header. ZnajdzKlucz scans from there to the next header for the
 * first matching key, and both give -1 when nothing matches. The readers turn that -1 into the
 * caller's default, and the writer turns it into a new section at the end or a key inserted into
 * the existing section.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VelviVio
{
    /// <summary>
    /// Plain INI text: [Section] lines and key=value lines below them. Section and key names are
    /// matched without regard to case, and the file is read anew on every call.
    /// </summary>
    public class IniFile
    {
        private readonly string sciezka;

        public IniFile(string sciezka)
        {
            this.sciezka = sciezka;
        }

        public string ReadValue(string sekcja, string klucz, string domyslna)
        {
            List<string> linie = Czytaj();
            int nr = ZnajdzKlucz(linie, ZnajdzSekcje(linie, sekcja), klucz);
            if (nr < 0)
            {
                return domyslna;
            }
            // Everything after the first '=' is the value, so key a on the line "a=b=c" reads as
            // "b=c", and "a=" reads as an empty string.
            return linie[nr].Substring(linie[nr].IndexOf('=') + 1).Trim();
        }

        public int ReadValue(string sekcja, string klucz, int domyslna)
        {
            int wartosc;
            // An absent key reads as an empty string, which fails to parse, so both a missing key
            // and text such as "12a" give the default.
            if (int.TryParse(ReadValue(sekcja, klucz, string.Empty), out wartosc))
            {
                return wartosc;
            }
            return domyslna;
        }

        public void WriteValue(string sekcja, string klucz, string wartosc)
        {
            List<string> linie = Czytaj();
            int poczatek = ZnajdzSekcje(linie, sekcja);
            int nr = ZnajdzKlucz(linie, poczatek, klucz);
            if (nr >= 0)
            {
                // The whole line is replaced, so spacing around '=' is lost and the key takes the
                // caller's casing.
                linie[nr] = klucz + "=" + wartosc;
            }
            else if (poczatek < 0)
            {
                // The new header goes straight after the last line with no blank line before it,
                // and the key is its only line.
                linie.Add("[" + sekcja + "]");
                linie.Add(klucz + "=" + wartosc);
            }
            else
            {
                // The key goes after the section's last non-blank line, so a blank line that
                // parts it from the next section stays where it was.
                int koniec = poczatek;
                // Example: with "[A]", "x=1", "", "[B]" the last non-blank line is x=1 at index 1,
                // so the new key goes in at 2, ahead of the blank line.
                for (int i = poczatek + 1; i < linie.Count && !CzySekcja(linie[i]); i++)
                {
                    if (linie[i].Trim() != string.Empty)
                    {
                        koniec = i;
                    }
                }
                // For a section with no lines yet, koniec stays at the header, so the key lands
                // right below it.
                linie.Insert(koniec + 1, klucz + "=" + wartosc);
            }
            File.WriteAllLines(sciezka, linie.ToArray());
        }

        public void WriteValue(string sekcja, string klucz, int wartosc)
        {
            WriteValue(sekcja, klucz, wartosc.ToString());
        }

        private List<string> Czytaj()
        {
            if (!File.Exists(sciezka))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(sciezka));
        }

        private static bool CzySekcja(string linia)
        {
            // Only the trimmed line is tested, so "  [A]" counts as a header but "[A] ; note" does
            // not.
            linia = linia.Trim();
            return linia.StartsWith("[") && linia.EndsWith("]");
        }

        private static int ZnajdzSekcje(List<string> linie, string sekcja)
        {
            for (int i = 0; i < linie.Count; i++)
            {
                string linia = linie[i].Trim();
                // The name between the brackets is trimmed too, so "[ A ]" matches a request for
                // "a".
                if (CzySekcja(linia) && string.Equals(linia.Substring(1, linia.Length - 2).Trim(), sekcja, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private static int ZnajdzKlucz(List<string> linie, int poczatek, string klucz)
        {
            if (poczatek < 0)
            {
                return -1;
            }
            // The scan stops at the next header, so a same-named key in a later section is never
            // matched. A line whose '=' is missing or comes first is skipped.
            for (int i = poczatek + 1; i < linie.Count && !CzySekcja(linie[i]); i++)
            {
                int rownasie = linie[i].IndexOf('=');
                if (rownasie > 0 && string.Equals(linie[i].Substring(0, rownasie).Trim(), klucz, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
