using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows.Forms;
namespace VelviVio
{
    public class CNovitusVento : CAbstractDrukarki
    {
        /// <summary>
        /// charAscii and charUtf8 are parallel arrays: a letter at index j in charUtf8 maps to
        /// index j here. Both must keep the same order and length.
        /// </summary>
        private char[] charAscii = { 'e', 'o', 'a', 's', 'l', 'z', 'z', 'c', 'n', 'E', 'O', 'A', 'S', 'L', 'Z', 'Z', 'C', 'N' };
        private char[] charUtf8 = { 'ę', 'ó', 'ą', 'ś', 'ł', 'ż', 'ź', 'ć', 'ń', 'Ę', 'Ó', 'Ą', 'Ś', 'Ł', 'Ż', 'Ź', 'Ć', 'Ń' };

        //! konstrukor CNovitusVento
        public CNovitusVento()
        {
            // The constructor opens the port, beeps, then reads for 20 units to drain any pending
            // output before the first command.
            Open2();
            Bell();
            ReadPort(20);

        }
        //! Destruktor CNovitusVento
        ~CNovitusVento()
        {
            // The port is closed when the object is finalized.
            this.Close();
        }
        //! przeslonienie metody toString
        public override string ToString()
        {
            return "CNovitusVento";
        }
        //! Pobiera nazwe zdrukarki
        /*!
            \return Nazwa drukarki
        */
        public override string Model()
        {
            return "CNovitusVento";
        }
        //! Wysyła do drukarki PORT
        private void CommPortSend(string[] Ps, string komenda, string inne, string nr_kasy, string kasjer, bool check)
        {
            // Each send first probes the printer with CAN and ENQ through IsReceived. If there is
            // no valid status, nothing is sent and the caller gets no error code from this method.
            ReadPort(5);
            if (!IsReceived())
            {
                MessageBox.Show("Brak odpowiedzi z drukarki");
                return;
            }
            string ramka = "";
            if (Ps != null)
            {
                // Null or empty parameters are skipped, so a left-out optional slot adds no extra
                // ';'. For example, {"1", null} gives "1".
                foreach (string x in Ps)
                {
                    if (x != string.Empty && x != null)
                    {
                        ramka += x + ";";
                    }
                }
                if (Ps.Length > 0)
                {
                    // This removes the trailing ';' left by the loop, so parameters come out as
                    // "a;b" and run straight into the command, e.g. "1;0$h".
                    ramka = ramka.Remove(ramka.Length - 1);
                }
            }
            ramka += komenda + inne;
            // The till number and cashier are sent only when both are non-empty. Each one ends
            // with CR.
            if (nr_kasy != "" && kasjer != "")
            {
                ramka += nr_kasy + '\r' + kasjer + '\r';
            }
            if (check)
            {
                // The checksum covers the whole body built so far, so it must be appended last,
                // after the till number and cashier.
                ramka += SumaKontrolna(ramka);
            }
            // Every frame is wrapped as ESC 'P' + body + ESC '\'. CommPortReceived splits replies
            // on the same two markers, so both ends must keep this form.
            string send = GetChar("ESC") + "P" + ramka + GetChar("ESC") + "\\";
            SendPort(send, true);
        }
        //! Wysyła do drukarki PORT
        private void CommPortSend(string[] Ps, string komenda, bool check)
        {
            this.CommPortSend(Ps, komenda, "", "", "", check);
        }

        //! Czyta z drukarki PORT
        /*!
        \param[in] param1 Parametry dostępne w ramce.
        \param[in] param2 Nowa stawka PTU w zwrocie kasy.  
        \param[in] sumaControl Czy dodawac sume kontrolną 
        \param[in] timeOut maskymalny caś oczekiwania na odpowiedz
        */

        private int CommPortReceived(ref string[] param1, ref string[] param2, bool check, int czasCzytania)
        {
            string receivedStr = ReadPort(czasCzytania);
            DataReceived = receivedStr;
            // Trailing DC1 (char 17) characters are dropped before parsing, so a reply made only
            // of DC1 counts as no reply (-999).
            receivedStr = receivedStr.TrimEnd(GetChar("DC1"));
            if (receivedStr == string.Empty)
            {
                BladDodajOpis(-999);
                return (-999);
            }

            // A single NUL byte is taken as success without any frame parsing.
            if (receivedStr.Length == 1 && receivedStr[0] == 0)
            {
                return 0;
            }
            string[] znacznikiRamki = { GetChar("ESC") + "P", GetChar("ESC") + @"\" };
            string[] received = receivedStr.Split(znacznikiRamki, StringSplitOptions.RemoveEmptyEntries);
            if (received.Length == 0)//jesli nie ma otrzymano adpowiedzi
            {

                MessageBox.Show(T("CommPortReceivedError1"));
                BladDodajOpis(-998);
                return -998;
            }
            // When two frames arrive, only the first is parsed. Any codes in later frames are
            // ignored.
            if (received.Length > 1)
            {
                MessageBox.Show("Drukarka przesłała 2 ramki. Zostanie przeanalizowana tylko pierwsza z nich");
            }

            string ramka = received[0];
            char[] separatory = { '$', '#' };
            //usuwanie tatw poczatkowych
            string[] pola = ramka.Split(separatory);
            int nr;
            // The error number is the text before the first '$' or '#'. A reply with no separator
            // is not recognised, and the code becomes -998.
            if (pola.Length > 1)
            {
                if (!Int32.TryParse(pola[0], out nr))
                {
                    nr = -998;
                }
            }
            else
            {
                nr = -998;
            }
            BladDodajOpis(nr);

            try
            {
                // With the checksum, the last two characters (the checksum digits) are cut off
                // before the parameters are split.
                if (check)
                {
                    ramka = ramka.Substring(3, ramka.Length - 3 - 2);
                }
                else
                {
                    ramka = ramka.Substring(3, ramka.Length - 3);
                }
                int pos = ramka.IndexOf('/');
                if (pos == -1)
                {
                    param1 = ramka.Split(';');
                }
                else
                {
                    param1 = ramka.Remove(pos).Split(';');
                    // param2 starts at the '/' itself, so its first element is empty, and the last
                    // two characters are dropped.
                    param2 = ramka.Substring(pos, ramka.Length - pos - 2).Split('/');
                }
            }
            catch
            {
                nr = -998;
                BladDodajOpis(nr);
            }
            // 0 means success. Positive values are printer codes. -999 means no reply and -998
            // means an unparsable reply.
            return nr;
        }
        //! Czyta z drukarki PORT
        private int CommPortReceived(ref string[] param1, ref string[] param2, bool check)
        {
            return (CommPortReceived(ref param1, ref param2, check, 5));
        }
        //! Czyta z drukarki PORT
        /*
         \param[in] param1 Parametry dostępne w ramce.
         \param[in] sumaControl Czy dodawac sume kontrolną 
        */
        private int CommPortReceived(ref string[] param1, bool check)
        {
            string[] param2 = null;
            return (CommPortReceived(ref param1, ref param2, check, 5));
        }

        //! Czyta z drukarki PORT
        /*!
         \param[in] param1 Parametry dostępne w ramce.
        
        */
        private int CommPortReceived(ref string[] param1)
        {
            string[] param2 = null;
            return (CommPortReceived(ref param1, ref param2, false, 5));
        }

        //! Czyta z drukarki PORT
        private int CommPortReceived()
        {
            string[] param1 = null;
            string[] param2 = null;
            return (CommPortReceived(ref param1, ref param2, false, 5));
        }

        //! Tworzy sume kontrolną
        /*! 
            \param[in] str Ciąg którego suma kontrolna zostanie wyliczona
            \return zwraca sumę kontrolną w postaci tekstu 
        */
        private static string SumaKontrolna(string str)
        {
            string hex = StrToHex(str);
            int suma = 0xff;
            for (int i = 0; i < hex.Length; i += 2)
            {
                // The checksum starts at 0xFF and XORs each byte of the body. The body is
                // everything before the checksum: parameters, command, text, and the till number
                // and cashier when given. The loop steps two hex digits at a time, one byte per
                // step. For the body "A" (0x41), 0x41 ^ 0xFF = 0xBE, so "BE" is sent.
                suma = suma ^ int.Parse(hex.Substring(i, 2), System.Globalization.NumberStyles.HexNumber);
            }
            // Always two digits, so values below 0x10 keep their leading zero (0x0A gives "0A").
            // Values above 0xFF cannot occur, because every byte fits in eight bits.
            return suma.ToString("X2");
        }

        //! addOpis dodaje opis błędu do kontróli
        private void BladDodajOpis(int nrBledu)
        {
            // This sets the text shown by Wynik and by the message boxes. Unlisted codes fall to
            // the generic "Błąd numer" text.
            switch (nrBledu)
            {
                case -999:
                    DataReceivedError = T("CommPortReceivedNull");
                    break;
                case -998:
                    DataReceivedError = T("CommPortReceivedError1");
                    break;
                case 0:
                    DataReceivedError = "OK";
                    break;
                case 1:
                    DataReceivedError = nrBledu.ToString() + ": nie zainicjalizowany zegar RTC";
                    break;
                case 2:
                    DataReceivedError = nrBledu.ToString() + ": błąd bajtu kontrolnego";
                    break;
                case 3:
                    DataReceivedError = nrBledu.ToString() + ": zła ilość parametrów";
                    break;
                case 4:
                    DataReceivedError = nrBledu.ToString() + ": błąd danych";
                    break;
                case 5:
                    DataReceivedError = nrBledu.ToString() + ": błąd operacji z RTC";
                    break;
                case 6:
                    DataReceivedError = nrBledu.ToString() + ": błąd operacji z pamięcią fiskalną, przekroczona liczba zmian stawek (30)";
                    break;
                case 7:
                    DataReceivedError = nrBledu.ToString() + ": błąd daty (aktualnie ustawiona jest wcześniejsza od daty ostatniego zapisu) lub nie ma zgodności daty w drukarce z datą przesłaną";
                    break;
                case 8:
                    DataReceivedError = nrBledu.ToString() + ": wykonanie niemożliwe - niezerowe TOTALIZERY";
                    break;
                case 11:
                    DataReceivedError = nrBledu.ToString() + ": zła ilość wartości PTU";
                    break;
                case 12:
                    DataReceivedError = nrBledu.ToString() + ": brak nagłówka";
                    break;
                case 18:
                    DataReceivedError = "Błędne oznaczenie stawki PTU (lub brak), próba sprzedaży w stawce nieaktywnej lub próba sprzedaży towaru zablokowanego (18)";
                    break;
                case 21:
                    DataReceivedError = nrBledu.ToString() + ": sekwencja odebrana przez drukarkę przy wyłączonym trybie transakcji.";
                    break;
                case 40:
                    DataReceivedError = nrBledu.ToString() + ": brak w pamięci RAM nagłówka (tylko w trybie fiskalnym";
                    break;
                case 82:
                    DataReceivedError = nrBledu.ToString() + ": minął czas pracy kasy, sprzedaż zablokowana";
                    break;
                case 84:
                    DataReceivedError = nrBledu.ToString() + ": Przekroczona liczba 30 lini wysłanych napisów na wyświetlacz";
                    break;
                case 85:
                    DataReceivedError = nrBledu.ToString() + ": urządzenie w trybie niefiskalnym operacja niedozwolona";
                    break;
                case 98:
                    DataReceivedError = nrBledu.ToString() + ": blokada sprzedaży z powodu założenia zwory serwisowej";
                    break;
                case 113:
                    DataReceivedError = nrBledu.ToString() + ": blokada sprzedaży z powodu nieudanej próby automatycznej zmiany waluty";
                    break;
                case 255:
                    DataReceivedError = nrBledu.ToString() + ": komenda nierozpoznana";
                    break;
                default:
                    DataReceivedError = nrBledu.ToString() + ": Błąd numer " + nrBledu.ToString();
                    break;
            }

        }

        //! Wysyła <ENQ> - Komenda powoduje odczytanie statusu ekonomicznego drukarki 
        /*! 
          \return jako string zwraca status ekonomiczny drukarki 
        */
        public string SendENQ()
        {
            SendPort("05");
            string receivedStr = ReadPort(5);
            if (receivedStr == string.Empty)
            {
                return T("CommPortReceivedNull");
            }
            char c = receivedStr[0];
            string status;
            // A valid ENQ status byte lies in 0x60–0x6F. Only the low four bits carry the flags
            // read below.
            if (c >= '`' && c <= 'o')
            {
                BitArray b = CharToBit(c);
                status = b[3] ? "drukarka jest w trybie fiskalnym\r\n" : "drukarka jest w trybie szkoleniowym\r\n";
                status += b[2] ? "ostatni rozkaz został wykonany poprawnie\r\n" : "ostatni rozkaz został wykonany nie poprawnie\r\n";
                status += b[1] ? "drukarka jest w trybie transakcji\r\n" : "drukarka nie jest w trybie transakcji\r\n";
                status += b[0] ? "ostatnia transakcja została sfinalizowana poprawnie." : "ostatnia transakcja nie została sfinalizowana poprawnie.";
                return status;
            }
            return T("CommPortReceivedError1");
        }

        //! Wysyła <BEL> 
        /*! 
            Komenda powoduje wyemitowanie krótkiego sygnału dźwiękowego
        */
        public void SendBEL()
        {
            this.SendPort("07");
        }


        //! Wysyła <CAN> 
        /*! 
            Działanie wykonywane przez drukarkę niezależnie od obecnej procedury jest jej resetem.
        */

        public void SendCAN()
        {
            this.SendPort("18");
        }

        //! Wysyła <DLE> 
        /*! 
             Komenda powoduje odczytanie statusu drukarki.
            \return jako string komenda zwraca status drukarki 
        */

        public string SendDLE()
        {
            this.SendPort("10");
            string receivedStr = ReadPort(5);
            if (receivedStr == string.Empty)
            {
                return T("CommPortReceivedNull");
            }
            char c = receivedStr[0];
            string status;
            // A valid DLE status byte lies in 0x70–0x77. Only the low three bits carry flags.
            if (c >= 'p' && c <= 'w')
            {
                BitArray b = CharToBit(c);
                status = b[2] ? "On-Line\r\n" : "";
                status += b[1] ? "Brak Papieru / rozladowany akumulator\r\n" : "Jest papier\r\n";
                status += b[0] ? "Błąd mechanizmu/ sterownika." : "\r\nBrak błędu mechanizmu i sterownika";
                return status;
            }
            return T("CommPortReceivedError1");
        }

        //! Wysyła $c - Ustawienie daty i godziny 
        /*! 
            Komenda służy do ustawienia daty i godziny w zegarze RTC.
            \param[in] dataCzas do ustawienie
            \return Zwraca wartość logiczną wykonania komendy.
        */
        public bool LBSETCK(DateTime dataCzas)
        {
            string[] Ps = new string[6];

            Ps[0] = dataCzas.ToString("yy");
            Ps[1] = dataCzas.Month.ToString();
            Ps[2] = dataCzas.Day.ToString();
            Ps[3] = dataCzas.Hour.ToString();
            Ps[4] = dataCzas.Minute.ToString();
            Ps[5] = dataCzas.Second.ToString();
            CommPortSend(Ps, "$c", true);
            string[] p1a = null;
            string[] p2a = null;
            int czyBlad = CommPortReceived(ref p1a, ref p2a, false);
            if (czyBlad == 0)
            {
                return true;
            }

            return false;
        }

        //! Wysyła $d prosta - Wyświetlenie napisu na wyświetlaczu lub otwarcie szuflady
        /*! 
            \param[in] ps jeżeli ps ma wartość "2" to zostanie wyswietlony napis na wyswietlaczu  jeżeli ps ma "3" próbuje zmienić stan pracy szuflady.
            \param[in] opis gdy ps ma wartość "2" to zostanie wyswietlony napis na wyswietlaczu
            \return Zwraca i błedem o ile zostanie wykryty.
        */
        public int LBDSP(short ps, bool pn, string opis)
        {
            string[] Ps = new string[2];
            Ps[0] = ps.ToString();
            // Mode 2 sends display text without a checksum. Mode 3 adds the drawer flag with a
            // checksum. Any other mode sends only the mode number, because the null second slot is
            // skipped.
            if (ps == 2)
            {
                CommPortSend(Ps, "$d", opis, "", "", false);
            }
            else if (ps == 3)
            {
                Ps[1] = pn ? "1" : "0";
                CommPortSend(Ps, "$d", true);
            }
            else
            {
                CommPortSend(Ps, "$d", false);
            }
            string[] p1a = null;
            string[] p2a = null;
            return CommPortReceived(ref p1a, ref p2a, false);
        }

        //! Wysyła komende $d - Wyświetlenie napisów nad każda linia wyświetlacza lub otwarcie szuflady
        /*! 
            \param[in] Pi jako jego wartość przyjmuje "101" lub "102" przewiduje napis nad aktualnie wyświetlaną linią lub nad drugą.
            \param[in] opis napis nad  aktualnie wyświetlaną linią
            \return Zwraca i błedem o ile zostanie wykryty.
        */
        public int LBDSPLINE(short Pi, string opis)
        {
            string[] Ps = new string[1];
            if (Pi != 101 && Pi != 102)
            {
                // A Pi other than 101 or 102 is refused before sending. The result is 4, the same
                // code the printer uses for bad data.
                DataReceivedError = "Błąd danych";
                return (4);
            }
            Ps[0] = Pi.ToString();
            CommPortSend(Ps, "$d", opis, "", "", true);
            string[] p1a = null;
            string[] p2a = null;
            return CommPortReceived(ref p1a, ref p2a, false);
        }

        //! Wysyła komende $p - Zmiana stawek PTU.
        /*! 
            \param[in] PTU Tablica stawek PTU.
            \return Zwraca i błedem o ile zostanie wykryty.
        */
        public int LBSETPTU(short Ps, DateTime data, string[] PTU, string nr_kasy, string kasjer)
        {
            string[] Ps1 = new string[1];
            Ps1[0] = Ps.ToString();
            string PTU_1 = "";
            // Each rate ends with '/', e.g. {"23","8"} gives "23/8/".
            foreach (string i in PTU)
            {
                PTU_1 += i + "/";
            }
            CommPortSend(Ps1, "$p", PTU_1, nr_kasy, kasjer, true);
            string[] p1a = null;
            string[] p2a = null;
            return (CommPortReceived(ref p1a, ref p2a, false));
        }

        //! Wysyła komende $P - ustawienie operacje, które mogą wykonywać się automatycznie.
        /*! 
            \param[in] PTU Tablica stawek PTU.
            \return Zwraca i błedem o ile zostanie wykryty.
        */
        public int LBSETAUTOPTU(short Ps, DateTime data, short Pa, string[] PTU, string nr_kasy, string kasjer)
        {
            if (!IsReceived())
            {
                MessageBox.Show("Brak odpowiedzi z drukarki");
                return (999);
            }
            string[] Ps1 = new string[8];
            Ps1[0] = Ps.ToString();
            Ps1[1] = data.ToString("yy");
            Ps1[2] = data.Month.ToString();
            Ps1[3] = data.Day.ToString();
            Ps1[4] = data.Hour.ToString();
            Ps1[5] = data.Minute.ToString();
            Ps1[6] = data.Second.ToString();
            Ps1[7] = Pa.ToString();
            // Exactly seven rates are required. The "101"/"100" replacement also changes the
            // caller's array.
            if (PTU.Length != 7)
            {
                MessageBox.Show("Nalerzy podać wszystkie 7 stawki VAT");
                return (998);
            }
            for (int ii = 0; ii < 7; ii++)
            {
                if (PTU[ii] == "")
                {
                    PTU[ii] = "101";
                }
                else if (PTU[ii] == "zw")
                {
                    PTU[ii] = "100";
                }
            }
            string PTU_1 = "";
            foreach (string i in PTU)
            {
                PTU_1 += i + "/";
            }

            CommPortSend(Ps1, "$P", PTU_1, nr_kasy, kasjer, true);
            string[] p1a = null;
            string[] p2a = null;
            return CommPortReceived(ref p1a, ref p2a, false);
        }

        //! Wysyła komende $R - odczytanie operacji, które mogą wykonywać się automatycznie.
        public int LBGETAUTOPTU()
        {
            CommPortSend(null, "$R", true);
            string[] parm1 = null;
            string[] parm2 = null;
            int nr = CommPortReceived(ref parm1, ref parm2, false);
            MessageBox.Show(DataReceivedError + "\r\n" + DataReceived);
            return nr;
        }

        //! Wysyła komende $f - set nagłówek wydruków 
        /*! 
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBSETHDR(string naglowek, string nr_kasy, string kasjer)
        {
            string[] Ps = new string[1];
            Ps[0] = "0";
            string tekst = naglowek;
            // A 0xFF character is appended after the header text.
            tekst += (char)0xff;

            CommPortSend(Ps, "$f", tekst, "", "", true);
            string[] p1a = null;
            string[] p2a = null;

            int czyBlad = CommPortReceived(ref p1a, ref p2a, false);
            return czyBlad;
        }

        //! Wysyła komende #u - pobiera nagłówek z drukarki 
        /*! 
            \param[out] naglowe powrót z drukarki
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBGETHDR(ref string naglowek)
        {
            CommPortSend(null, "#u", true);
            string[] p1a = null;
            string[] p2a = null;

            // The header reply is read with a longer wait (50) and a checksum. p1a is read only
            // when the code is 1.
            int czyBlad = CommPortReceived(ref p1a, ref p2a, true, 50);
            // p1a is used only on code 1; a reply whose parts cannot be read gives -998 instead.
            if (czyBlad == 1)
            {
                naglowek = p1a[0];
            }
            return czyBlad;
        }

        //! Wysyła komende #l - przewija papier w drukarce
        /*! 
            Komenda służy do przesunięcia wydruków.
             \param[in] i Ilość przesunięć
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBFEED(int i)
        {
            string[] Ps = new string[1];
            Ps[0] = i.ToString();

            CommPortSend(Ps, "#l", true);
            string[] p1a = null;
            return CommPortReceived(ref p1a);
        }

        //! Wysyła komende $h - Rozpoczęcie transakcji 
        /*! 
            \param[in] Pl definicja generowania pustej linii po zamknięciu paragonu 
            \param[in] Pn definicja generowania linii z numeratorem
            \param[in] linia123 linie dodatkowe drukowane na początku.
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBTRSHDR(byte Pl, byte Pn, string linia123)
        {
            string[] Ps = new string[2];
            Ps[0] = Pl.ToString();
            Ps[1] = Pn.ToString();
            CommPortSend(Ps, "$h", linia123, "", "", true);
            string[] p1a = null;

            int czyBlad = CommPortReceived(ref p1a);
            return czyBlad;
        }
        //! Wysyła komende $l Typ=0 - Drukowanie koszyka
        /*! 
            Komenda służy do Drukowania koszyka.
            \param[in] lp definiuje oznaczenie linii kodem jednobajtowym
            \param[in] Nazwa - nazwa towaru drukowana na II wierszu opisu 
            \param[in] ilosc jego ilość
            \param[in] jedn jednostka miary
            \param[in] ptu oznaczenia stawek PTU występujących w sekwencji drukarki PTU
            \param[in] cena cena z pojedyńczy egzemlarz
            \param[in] brutto cena w sumie za towar
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBTRSLN(byte lp, string nazwa, decimal ilosc, string jedn, char ptu, decimal cena, decimal brutto)
        {
            string[] Ps = new string[1];
            Ps[0] = lp.ToString();
            nazwa = polishToAscii(nazwa, 40);
            jedn = polishToAscii(jedn, 16);
            // Amounts use '.' as the decimal point whatever the culture. Quantity has three
            // decimals and prices two; for example 1.5 gives "1.500" and is followed directly by
            // the unit.
            CommPortSend(Ps, "$l", nazwa + '\r' + ilosc.ToString("F3").Replace(',', '.') + jedn + '\r' + ptu + '/' + cena.ToString("F2").Replace(',', '.') + '/' + brutto.ToString("F2").Replace(',', '.') + '/', "", "", true);
            string[] p1a = null;
            int czyBlad = CommPortReceived(ref p1a);
            return czyBlad;
        }
        //! Wysyła komende $l Typ=2 - Drukowanie koszyka
        /*! 
            Komenda służy do Drukowania koszyka.
            \param[in] lp definiuje oznaczenie linii kodem jednobajtowym
            \param[in] Nazwa - nazwa towaru drukowana na II wierszu opisu 
            \param[in] ilosc jego ilość
            \param[in] jedn jednostka miary
            \param[in] ptu oznaczenia stawek PTU występujących w sekwencji drukarki PTU
            \param[in] cena cena z pojedyńczy egzemlarz
            \param[in] brutto cena w sumie za towar
            \param[in] rabat upust udzielony jako kwota za pododawany towar
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBTRSLN(byte lp, string nazwa, decimal ilosc, string jedn, char ptu, decimal cena, decimal brutto, decimal rabat)
        {
            string[] Ps = new string[2];
            Ps[0] = lp.ToString();
            Ps[1] = "2";
            nazwa = polishToAscii(nazwa, 40);
            jedn = polishToAscii(jedn, 16);
            // This is the same line as the one without a discount, but with type 2 in the second
            // parameter and the discount as a fourth '/'-ended amount.
            CommPortSend(Ps, "$l", nazwa + '\r' + ilosc.ToString("F3").Replace(',', '.') + jedn + '\r' + ptu + '/' + cena.ToString("F2").Replace(',', '.') + '/' + brutto.ToString("F2").Replace(',', '.') + '/' + rabat.ToString("F2").Replace(',', '.') + '/', "", "", true);
            string[] p1a = null;
            int czyBlad = CommPortReceived(ref p1a);
            return czyBlad;
        }

        //! Wysyła komende $e - Anulowanie transakcji
        /*! 
            Komenda służy do Anulowania transakcji.
            \param[in] Pc info o drukowaniu koszyka: 0-brak drukowania, 1-odwrócony wydruk 
            \param[in] Pns jeżeli Pns=48, to zostanie wydrukowana linia z numerem systemowym
            \param[in] kasjer pozwala drukarce zindentyfikować operatora
            \param[in] nr_system numer systemu (dowolna wielkość maks. 32B)
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBTREXITCAN(byte Pc, byte Pns, string nr_kasy, string kasjer, string nr_systemowy)
        {
            string[] Ps = new string[3];
            Ps[0] = "0";
            Ps[1] = Pc.ToString();
            Ps[2] = Pns.ToString();
            if (kasjer != "" && nr_systemowy != "")
            {
                kasjer += ('\r') + nr_systemowy + '\r';
            }

            CommPortSend(Ps, "$e", "", nr_kasy, kasjer, true);
            string[] p1a = null;
            return CommPortReceived(ref p1a);
        }

        //! Wysyła komende $e - Drukuje podsumowanie i informację oręczną o wpłacie z przeliczeniem reszty.
        /*! 
            \param[in] P tablica definuje każdą wewnętrzną linię kodem jednobajtowym, linia oznaczona "\0" jest literą zero. 
            \param[in] Nazwa symboliczna składająca się z 3 znaków, skojarzona z kompletem informacji o sposobie płatności 
            \param[in] wplata Wszelkie wpłaty związane z transakcją wszystkimi formami płatności
            \param[in] total obliczona przez drukarkę wartość całkowita nie zaokrąglona
            \param[in] rabat upust udzielony jako kwota za pododawany towar
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBTREXIT(byte[] P, string kod, decimal wplata, decimal total, decimal rabat)
        {
            string[] Ps = new string[P.Length];
            for (int i = 0; i < P.Length; i++)
            {
                Ps[i] = P[i].ToString();
            }
            string tekst = kod + '\r' + wplata.ToString("F2").Replace(',', '.') + '/' + total.ToString("F2").Replace(',', '.') + '/';
            // A discount field is added only for a positive rabat. A zero or negative discount
            // leaves the frame without it.
            if (rabat > 0)
            {
                tekst += rabat.ToString("F2").Replace(',', '.') + '/';
            }
            CommPortSend(Ps, "$e", tekst, "", "", true);
            string[] p1a = null;
            return CommPortReceived(ref p1a);
        }

        //! Wysyła komende $x - Zakończenie transakcji 
        /*! 
            Komenda służy do Informuje drukarkę o zakończeniu transakcji.
            \param[in] P tablica definuje każdą wewnętrzną linię kodem jednobajtowym, linia oznaczona "\0" jest literą zero. 
            \param[in] Nazwa symboliczna składająca się z 3 znaków, skojarzona z kompletem informacji o sposobie płatności 
            \param[in] gotowka dostep w gotówce 
            \param[in] karta dostep w kartach
            \param[in] total obliczona przez drukarkę wartość całkowita nie zaokrąglona
            \param[in] rabat upust udzielony jako kwota za pododawany towar
            \param[in] nazwa_karta nazwa karty
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBTRXEND(byte[] P, string kod, decimal gotowka, decimal karta,
            decimal total, decimal rabat, string nazwa_karta)
        {
            string[] Ps = new string[P.Length];
            for (int i = 0; i < P.Length; i++)
            {
                Ps[i] = P[i].ToString();
            }
            // Amounts are sent in a fixed slot order: total, 0.00, cash, card, then five 0.00
            // slots. The check and voucher names are fixed texts.
            string tekst = kod + '\r' + nazwa_karta + '\r' + "nazwa_czeku" + '\r' + "nazwa_bonu" + '\r' + total.ToString("F2").Replace(',', '.') + "/0.00/" + gotowka.ToString("F2").Replace(',', '.') + "/" + karta.ToString("F2").Replace(',', '.') + "/0.00/0.00/0.00/0.00/0.00/";
            CommPortSend(Ps, "$x", tekst, "", "", true);
            string[] p1a = null;
            return CommPortReceived(ref p1a);
        }

        //! Wysyła komende $y - Zakończenie transakcji
        /*! 
            Komenda służy do Informuje drukarkę o zakończeniu transakcji.
            \param[in] P tablica definuje każdą wewnętrzną linię kodem jednobajtowym, linia oznaczona "\0" jest literą zero. 
            \param[in] linia123 linie dodatkowe drukowane na końcu paragonu
            \param[in] nazwa_form_plat nazwa karty
            \param[in] total obliczona przez drukarkę wartość całkowita nie zaokrąglona
            \param[in] gotowka dostep w gotówce 
            \param[in] wplaty gotowka, karta, czek, zlotowe, walutowe, inne
            \return Zwraca kod błędu wykonania komendy.
        */
        public int LBTRXEND1(byte[] P, string nr_kasy, string kasjer, string numer_systemowy, string[] linia, string[] nazwa_form_plat,
             decimal total, decimal gotowka, decimal[] wplaty)
        {
            string[] Po = new string[P.Length];
            for (int i = 0; i < P.Length; i++)
            {
                Po[i] = P[i].ToString();
            }
            string tekst = nr_kasy + "\r" + kasjer + "\r" + numer_systemowy + "\r";
            for (int i = 0; i < linia.Length; i++)
            {
                if (linia[i] != null && linia[i] != "")
                {
                    tekst += linia[i] + "\r";
                }
            }
            for (int i = 0; i < nazwa_form_plat.Length; i++)
            {
                if (nazwa_form_plat[i] != null && nazwa_form_plat[i] != "")
                {
                    tekst += nazwa_form_plat[i] + "\r";
                }
            }
            decimal suma = 0;
            for (int i = 0; i < wplaty.Length; i++)
            {
                suma += wplaty[i];
            }
            // The change is the total minus the extra payments only; cash is not subtracted. With
            // total 10.00 and wplaty {4.00}, "6.00" is sent.
            decimal reszta = total - suma;
            tekst += total.ToString("F2").Replace(',', '.') + '/' + reszta.ToString("F2").Replace(',', '.') + "/0.00/" + gotowka.ToString("F2").Replace(',', '.') + "/";
            for (int i = 0; i < wplaty.Length; i++)
            {
                tekst += wplaty[i].ToString("F2").Replace(',', '.') + "/";
            }
            tekst += "0.00/";

            CommPortSend(Po, "$y", tekst, "", "", true);
            string[] p1a = null;
            return CommPortReceived(ref p1a);

        }

        //! Wysyła komende #p - operator logouje się do kasy
        /*! 
            \param[in] kasjer kasjer do logowania np
            \param[in] nr_kasy jego nr kasy np 22
            \return Zwracają wartość od 0 i nie ma znaczenia jakiej wielkości są
        */
        public int LBLOGIN(string kasjer, string nr_kasy)
        {
            // A cashier name over 32 characters is cut to 31. A name of exactly 32 passes
            // unchanged.
            if (kasjer.Length > 32)
            {
                kasjer = kasjer.Remove(31);
            }
            // A till number over 8 characters is cut to 7.
            if (nr_kasy.Length > 8)
            {
                nr_kasy = nr_kasy.Remove(7);
            }
            string[] Ps = new string[1];
            Ps[0] = "0";
            string tekst = kasjer + '\r' + nr_kasy + '\r';
            CommPortSend(Ps, "#p", tekst, "", "", true);
            return (CommPortReceived());
        }

        //! Wysyła komende #q - operator wylogowywuje się
        /*! 
            \param[in] kasjer kasjer do wylogowania np
            \param[in] nr_kasy jego nr kasy np 22
            \return Zwracają wartość od 0 i nie ma znaczenia jakiej wielkości są
        */
        public int LBLOGOUT(string kasjer, string nr_kasy)
        {
            if (kasjer.Length > 32)
            {
                kasjer = kasjer.Remove(31);
            }
            if (nr_kasy.Length > 8)
            {
                nr_kasy = nr_kasy.Remove(7);
            }
            string[] Ps = new string[1];
            Ps[0] = "0";
            string tekst = kasjer + '\r' + nr_kasy + '\r';
            CommPortSend(Ps, "#q", tekst, "", "", true);
            return (CommPortReceived());
        }
        //! Wysyła komende #o - Tworzy raport
        /*! 
            \param[in] opcja z nich jest do wyboru
            {  
                0 - raport fiskalny z rozbiciem na stawki, od początku do końca numratoru
                1 - raport fiskalny z rozbiciem na stawki, odnoszący się do przedziału dat od - do
                2 - raport fiskalny z rozbiciem na stawki, odnoszący się do przedziału dat - od początku do end
                3 - raport fiskalny z rozbiciem na stawki, odnoszący się do przedziału dat str - do końca
                4 - raport fiskalny skrócony , od początku do końca numerartora
                5 - raport fiskalny skrócony , odnoszący się do przedziału dat od - do 
                6 - raport fiskalny zbiorczo za cały miesiąc od połowy miesiąca, w date str (format yy.mm.dd)
                7 - Raport dobowy zbiorczo za cały miesiąc od początku miesiąca, w date str (format yy.mm.dd)
            }

            09 - raport skrócony, odnoszący się do przedziału numerów (liczby dziesiętne) od - do
            10 - raport zwykły, odnoszący się do przedziału numerów (liczby dziesiętne) od - do
            Dodane zostaną skrajne raporty fiskalne oraz raporty domyślne 16-20
            16 raport skrócony od - do
            17 raport zwykły od - do
            18 raport jak 16 + wyczyszczenie pamięci
            19 raport jak 17 + wyczyszczenie pamięci
            20 wyczyszczenie pamięci raportów

            \param[in] str zakres od
            \param[in] end zkres do
            \param[in] nr_kasy jego nr kasy np 22
            \return Zwracają wartość od 0 i nie ma znaczenia jakiej wielkości są
        */
        public int LBFSKREP(byte opcja, DateTime str, DateTime end, string nr_kasy, string kasjer)
        {
            string[] Ps = new string[7];
            // Years go as two digits ("yy"). Month and day go without leading zeros, in the order
            // start date, end date, option.
            Ps[0] = str.ToString("yy");
            Ps[1] = str.Month.ToString();
            Ps[2] = str.Day.ToString();
            Ps[3] = end.ToString("yy");
            Ps[4] = end.Month.ToString();
            Ps[5] = end.Day.ToString();
            Ps[6] = opcja.ToString();
            CommPortSend(Ps, "#o", "", nr_kasy, kasjer, true);
            return (CommPortReceived());
        }

        //! Wysyła komende #o - Tworzy raport
        /*! 
             \param[in] opcja z nich jest do wyboru
            {  
                0 - raport fiskalny z rozbiciem na stawki, od początku do końca numratoru
                1 - raport fiskalny z rozbiciem na stawki, odnoszący się do przedziału dat od - do
                2 - raport fiskalny z rozbiciem na stawki, odnoszący się do przedziału dat - od początku do end
                3 - raport fiskalny z rozbiciem na stawki, odnoszący się do przedziału dat str - do końca
                4 - raport fiskalny skrócony , od początku do końca numerartora
                5 - raport fiskalny skrócony , odnoszący się do przedziału dat od - do 
                6 - raport fiskalny zbiorczo za cały miesiąc od połowy miesiąca, w date str (format yy.mm.dd)
                7 - Raport dobowy zbiorczo za cały miesiąc od początku miesiąca, w date str (format yy.mm.dd)
             }
            09 - raport skrócony, odnoszący się do przedziału numerów (liczby dziesiętne) od - do
            10 - raport zwykły, odnoszący się do przedziału numerów (liczby dziesiętne) od - do
            Dodane zostaną skrajne raporty fiskalne oraz raporty domyślne 16-20
            16 raport skrócony od - do
            17 raport zwykły od - do
            18 raport jak 16 + wyczyszczenie pamięci
            19 raport jak 17 + wyczyszczenie pamięci
            20 wyczyszczenie pamięci raportów
            \param[in] str zakres od
            \param[in] end zkres do
            \param[in] nr_kasy jego nr kasy np 22
            \return Zwracają 0 i powyżej nie ma znaczenia jakiej wielkości są
        */
        public int LBFSKREP(byte opcja, int str, int end, string nr_kasy, string kasjer)
        {
            string[] Ps = new string[1];
            Ps[0] = opcja.ToString();
            string tekst = str.ToString() + '/' + end.ToString() + '/';
            CommPortSend(Ps, "#o", tekst, nr_kasy, kasjer, true);
            return (CommPortReceived());
        }

        //! Wysyła komende #r - Robi raport dobowy
        /*! 
            \param[in] data dzień raportu
            \param[in] nr_kasy jego nr kasy np 22
            \return Zwracają 0 i powyżej nie ma znaczenia jakiej wielkości są
        */
        public int LBDAYREP(DateTime data, string nr_kasy, string kasjer)
        {
            string[] Ps = new string[4];
            Ps[0] = data.ToString("yy");
            Ps[1] = data.Month.ToString();
            Ps[2] = data.Day.ToString();
            Ps[3] = "1";

            // For today's report no date parameters are sent. For any other day, the date plus
            // flag "1" goes as parameters.
            if (data.ToShortDateString() != DateTime.Today.ToShortDateString())
            {
                CommPortSend(Ps, "#r", "", nr_kasy, kasjer, true);
            }
            else
            {
                CommPortSend(null, "#r", "", nr_kasy, kasjer, true);
            }
            return (CommPortReceived());
        }

        //! Odczyt stawek PTU - nieobsługiwany dla tej drukarki
        /*! 
           \param[in, out] PTU stan stawek PTU
           \return Zawsze zwraca 0
       */
        public int LBFSTRQ(ref string[] PTU)
        {
            // PTU reading is not supported here. This always returns 0 and leaves PTU untouched.
            return 0;
        }

        //! Pobiera PTU drukarki - nieobsługiwane dla tej drukarki
        /*! 
           \return Zawsze zwraca null
       */
        public override string[] GetPTU()
        {
            return null;
        }

        //! Wysyła BELL - komenda wysyła pojedynczy sygnał dźwiękowy.
        /*! 
           komenda wysyła pojedynczy sygnał dźwiękowy.
           */
        public override void Bell()
        {
            this.SendBEL();
        }

        //! ustawia stawki PTU
        /*! 
           Przyjmuje na wejiście tablice z stawkami VAT i stawia dane stawki na drukarce.
           \param[in] PTU nowa stawka PTU
           \return Zwraca "true" o ile ustawiono stawkę PTU, "false" o ile nie.
        */
        public override bool SetPTU(string[] PTU, string nr_kasy, string kasjer)
        {
            if (!IsReceived())
            {
                MessageBox.Show("Brak odpowiedzi z drukarki");
                return false;
            }
            // Empty rates become "101" and "zw" becomes "100". This writes into the caller's
            // array, and PTU needs at least seven entries.
            for (int ii = 0; ii < 7; ii++)
            {
                if (PTU[ii] == "")
                {
                    PTU[ii] = "101";
                }
                else if (PTU[ii] == "zw")
                {
                    PTU[ii] = "100";
                }
            }

            int i = this.LBSETPTU(7, DateTime.Today, PTU, nr_kasy, kasjer);

            if (i != 0)
            {
                MessageBox.Show(this.DataReceivedError);
                return false;
            }
            string[] ss = null;
            this.LBFSTRQ(ref ss);
            return true;
        }

        //! Rozpoczęcie Transakcji
        /*! 
            \return zwraca True o ile wystąpił brak błędu, False w przeciwnym wypadku
        */
        public override bool TransactionStart()
        {
            int i = this.LBTRSHDR(0, 0, "");
            return (Wynik(i, true));
        }

        //! Linia transakcji
        /*! 
           po wprowadzeniu nowej linii transakcji możliwe jest dodawanie kolejnych towarów lub anulowanie dokumentu.
            \param[in] lp kolejny numer linii. Numeracja liniii paragonu jest definiowana indywidualnie, każda linia jest opatrzona odpowiednim znacznikiem.
            \param[in] nazwa nazwa 
            \param[in] ilosc ilość towaru, wielkość tego pola nie może być większa niż 10 znaków, z uwzględnieniem kropki dziesiętnej.
            \param[in] jedn opisowa jednostka opisu towaru, jeżeli tego pola nie ma należy wstawić spację.
            \param[in] ptu przypisanie wartości ptu we znaków A do G
            \param[in] cena jej cena
            \param[in] brutto suma brutto
            \param[in] rabat upusć z itemu
            \return Zwraca "true" o ile wystąpił brak błędu, "false" w przeciwnm wypadku
        */
        public override bool TransactionLine(byte lp, string nazwa, decimal ilosc, string jedn, char ptu, decimal cena, decimal brutto, decimal rabat)
        {
            int i = 0;
            // A zero discount selects the plain line command. Any other value, including a
            // negative one, goes through the type-2 command.
            if (rabat == 0)
            {
                i = this.LBTRSLN(lp, nazwa, ilosc, jedn, ptu, cena, brutto);
            }
            else
            {
                i = this.LBTRSLN(lp, nazwa, ilosc, jedn, ptu, cena, brutto, rabat);
            }
            return (Wynik(i, true));
        }

        //! Anulowanie transakcji
        /*! 
            Liniie transakcji można dodawać do momentu anulowania.
            \return Zwraca "true" o ile wystąpił brak błędu, "false" w przeciwnm wypadku
        */
        public override bool TransactionCancel()
        {
            int i = this.LBTREXITCAN(0, 0, "", "", "");
            return (Wynik(i, true));
        }

        //! Zamykanie transakcji
        /*! 
            zakończeniu transakcji.
            \param[in] wplata wpłata z transakcji
            \param[in] total total z transakcji bez uwzglednienia rabatu
            \return Zwraca "true" o ile wystąpił brak błędu, "false" w przeciwnm wypadku
        */
        public override bool TransactionFinish(decimal wplata, decimal total)
        {
            // If closing fails with a printer code, the receipt is cancelled before the result is
            // reported.
            byte[] Pp = { 1, 0 };
            int i = LBTREXIT(Pp, "", wplata, total, 0);
            if (i > 0)
            {
                this.TransactionCancel();
            }
            return (Wynik(i, true));
        }

        //! Zamykanie transakcji
        /*! 
            zakończeniu transakcji.
            \param[in] gotowka gotówka z transakcji
            \param[in] karta karta z transakcji
            \param[in] total total z transakcji bez uwzglednienia rabatu
            \param[in] nazwa_karty nazwa karty
            \return Zwraca "true" o ile wystąpił brak błędu, "false" w przeciwnm wypadku
        */
        public override bool TransactionFinish(decimal gotowka, decimal karta, decimal total, string nazwa_karty)
        {
            // Pp1 and Pp2 flag cash and card use at slots 4 and 5.
            byte Pp1 = 0, Pp2 = 0;
            if (gotowka > 0)
            {
                Pp1 = 1;
            }
            if (karta > 0)
            {
                Pp2 = 1;
            }
            byte[] Pp = { 0, 0, 0, 0, Pp1, Pp2, 0, 0, 0, 0, 0 };
            int i = LBTRXEND(Pp, "1KW", gotowka, karta, total, 0, nazwa_karty);
            if (i > 0)
            {
                this.TransactionCancel();
            }
            return (Wynik(i, true));
        }

        //! Zamykanie transakcji
        /*! 
            zakończeniu transakcji.
            \param[in] gotowka gotówka z transakcji
            \param[in] karta karta z transakcji
            \param[in] total total z transakcji bez uwzglednienia rabatu
            \param[in] nazwa_karty nazwa karty
            \param[in] nazwa_inne nazwa innych formy płatności
            \return Zwraca "true" o ile wystąpił brak błędu, "false" w przeciwnm wypadku
        */
        public override bool TransactionFinish(decimal gotowka, decimal karta, decimal inne, decimal total, string nazwa_karty, string nazwa_inne)
        {
            int lng = 14;
            if (karta <= 0)
            {
                lng--;
            }
            if (inne <= 0)
            {
                lng--;
            }
            byte[] Pp = new byte[lng];
            Pp[0] = 0;
            Pp[1] = 0;
            Pp[2] = 0;
            Pp[3] = 0;
            Pp[4] = 0;
            Pp[5] = 0;
            Pp[6] = 0;
            Pp[7] = 0;
            // Pp[8] holds the number of extra payment forms: lng is 12 fixed slots plus one per
            // form present. With both card and other, lng = 14 and Pp[8] = 2. With card only, lng
            // = 13 and Pp[8] = 1.
            Pp[8] = (byte)(lng - 12); //ilosc dodatkowych form platnosci
            Pp[9] = 0;
            if (gotowka > 0)
            {
                Pp[10] = 1;//gotowka
            }
            else
            {
                Pp[10] = 0;//gotowka
            }
            int lp = 11;
            if (karta > 0)
            {
                Pp[lp++] = 1; //karta
            }
            if (inne > 0)
            {
                Pp[lp++] = 4; //inne
            }
            // The last slot (index lng-1) is always 0. It follows the one or two form codes
            // written at 11 and 12.
            Pp[lp++] = 0; //druga nazwa=0

            string[] linia = new string[0];

            // nazwa_form_plat and wplaty have one entry per extra form, in the same order as the
            // codes in Pp: card first, then other.
            String[] nazwa_form_plat = new String[lng - 12];
            decimal[] wplaty = new decimal[lng - 12];
            lp = 0;
            if (karta > 0)
            {
                nazwa_form_plat[lp] = nazwa_karty;
                wplaty[lp++] = karta;
            }
            if (inne > 0)
            {
                nazwa_form_plat[lp] = nazwa_inne;
                wplaty[lp++] = inne;
            }
            int i = LBTRXEND1(Pp, "000", " ", " ", linia, nazwa_form_plat, total, gotowka, wplaty);

            if (i > 0)
            {
                this.TransactionCancel();
            }
            return (Wynik(i, true));
        }

        //! Logowanie
        /*! 
            Komenda służy do obsługi protokołu operatora
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool LOGIN(string kasjer, string nr_kasy)
        {
            int i = this.LBLOGIN(kasjer, nr_kasy);
            return (Wynik(i, true));
        }

        //! Wylogowanie
        /*! 
            Komenda służy do obsługi protokołu operatora
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool LOGOUT(string kasjer, string nr_kasy)
        {
            int i = this.LBLOGOUT(kasjer, nr_kasy);
            return (Wynik(i, true));
        }

        //! Tworzy raport
        /*! 
            \param[in] str 
            \param[in] end 
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool ReportFs(DateTime str, DateTime end, string kasjer, string nr_kasy)
        {

            int i = this.LBFSKREP(0, str, end, nr_kasy, kasjer);
            return (Wynik(i, true));
        }

        //! Tworzy raport
        /*! 
            \param[in] str 
            \param[in] end 
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool Report(DateTime str, DateTime end, string kasjer, string nr_kasy)
        {
            int i = this.LBFSKREP(1, str, end, nr_kasy, kasjer);
            return (Wynik(i, true));
        }

        //! Tworzy raport
        /*! 
            \param[in] month miesiąc raportu
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool ReportFs(DateTime month, string kasjer, string nr_kasy)
        {
            DateTime str = new DateTime(month.Year, month.Month, 1);
            // The last day of the month is the first day plus one month minus one day; a 30-day
            // month gives day 30.
            DateTime end = str.AddMonths(1).AddDays(-1);
            int i = this.LBFSKREP(6, str, end, nr_kasy, kasjer);
            return (Wynik(i, true));
        }

        //! Tworzy raport
        /*! 
            \param[in] month miesiąc raportu
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool Report(DateTime month, string kasjer, string nr_kasy)
        {
            DateTime str = new DateTime(month.Year, month.Month, 1);
            DateTime end = str.AddMonths(1).AddDays(-1);
            int i = this.LBFSKREP(7, str, end, nr_kasy, kasjer);
            return (Wynik(i, true));
        }

        //! Tworzy raport
        /*! 
            \param[in] str 
            \param[in] end 
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool ReportFs(int str, int end, string kasjer, string nr_kasy)
        {

            int i = this.LBFSKREP(16, str, end, nr_kasy, kasjer);
            return (Wynik(i, true));
        }

        //! Tworzy raport
        /*! 
            \param[in] str 
            \param[in] end 
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool Report(int str, int end, string kasjer, string nr_kasy)
        {
            int i = this.LBFSKREP(17, str, end, nr_kasy, kasjer);
            return (Wynik(i, true));
        }

        //! Tworzy raport dobowy
        /*! 
            \param[in] dat dzień raportu
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */
        public override bool ReportDay(DateTime dat, string kasjer, string nr_kasy)
        {
            int i = this.LBDAYREP(dat, nr_kasy, kasjer);
            return (Wynik(i, true));
        }

        //! Metoda wyniakowa
        /*! 
            Metoda sprawdza warunki logiczne
            \param[in] i licza całkowita
            \param[in] msg czy drukowa msg
            \return Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku
        */

        public bool Wynik(int i, bool msg)
        {
            // Every non-zero code counts as failure, the internal codes -999 (no reply) and -998
            // (bad reply) included, and sets DataReceivedError from that code, so a cancel sent
            // after a failed close does not leave its "OK" in the message.
            if (i != 0)
            {
                BladDodajOpis(i);
                if (msg)
                {
                    MessageBox.Show(DataReceivedError);
                }
                return false;
            }
            else
            {
                return true;
            }

        }

        //! Otwiera kasę
        /*! 
            Otwiera kasę bez popdnostu paragonu
            \return 0 oznacza sukces, inna wartość to kod błędu
        */
        public override int OtworzKase()
        {
            // Mode 1 falls to the branch of LBDSP that sends only the mode number.
            return this.LBDSP(1, false, "");
        }

        //! Funkcja służy do autmnatycznego testowania 
        /*! 
            Komenda służy do zaistnienia w raporcie bez drukowania paragonu
            \return Zawsze zwraca "true"
        */
        public override bool Test()
        {
            // The error text is cleared before each step, so the message box shows only the result
            // of the sale line.
            DataReceivedError = "";
            this.LBTRSHDR(0, 0, "");
            DataReceivedError = "";
            this.TransactionLine(1, "karta", 1, "", 'A', 2, 2, 0);
            MessageBox.Show(DataReceivedError);
            byte[] Pp = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 0, 1, 6, 0 };
            string[] linia = new string[0];
            string[] nazwa_form_plat = { "przelew" };
            decimal[] wplaty = { 1 };
            int i = LBTRXEND1(Pp, "1", "kasjer", "numer_systemowy", linia, nazwa_form_plat, 2, 1, wplaty);

            if (i > 0)
            {
                MessageBox.Show(DataReceivedError);
            }
            this.TransactionCancel();
            return (true);
        }
        /// <summary>
        /// isreceived test czy drukarka reaguje
        /// </summary>
        /// <returns>Zwraca "true" o ile status zestawiony, "false" w przeciwnym wypadku</returns>
        public override bool IsReceived()
        {
            // CAN comes first, and its reply is read and discarded for three units, so the ENQ
            // status read next is not mixed with earlier output.
            SendCAN();
            ReadPort(3);
            SendPort("05");
            string receivedStr = ReadPort(20);
            // DC1 characters are trimmed from both ends here, unlike CommPortReceived, which trims
            // only the end.
            receivedStr = receivedStr.TrimStart(GetChar("DC1"));
            receivedStr = receivedStr.TrimEnd(GetChar("DC1"));
            if (receivedStr == string.Empty)
            {
                return false;
            }
            char c = receivedStr[0];
            // The printer counts as responsive only if the ENQ reply starts with a status byte in
            // 0x60–0x6F. Any other first character returns false.
            if (c >= '`' && c <= 'o')
            {
                return (true);
            }
            return (false);
        }

        //! Pobiera datę
        /*! 
            \return Zwraca pustą datę
        */
        public override DateTime LBSENDCK()
        {
            return new DateTime();
        }

        //Funkcja zwraca Ascii Stringa z utf-8 stringa
        /*! 
            \param[in] utf8String polskie litery
            \param[in] len dlugosc
            \return Zwraca tekst bez polskich znaków
        */
        private string polishToAscii(string utf8String, int len)
        {
            // Polish letters are replaced one for one, so positions do not shift. The final length
            // limit is applied by stringToAscii.
            StringBuilder sb = new StringBuilder(utf8String, len);
            for (int i = 0; i < utf8String.Length; i++)
            {
                for (int j = 0; j < this.charUtf8.Length; j++)
                {
                    if (utf8String[i] == this.charUtf8[j])
                    {
                        sb[i] = this.charAscii[j];
                    }
                }
            }
            utf8String = stringToAscii(sb.ToString(), len);
            return utf8String;
        }
    }
}
