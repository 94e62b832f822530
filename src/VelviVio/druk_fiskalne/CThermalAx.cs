/*
 * Drives a fiscal printer through an ActiveX library hosted on a form, rather than through the
 * base class's serial port. Each command method calls one library function with amounts formatted
 * as dotted text and hands the returned code to Wynik, which stores a Polish description in
 * DataReceivedError and shows it on failure. The form is static and created by the first instance,
 * and a static counter lets the finalizer close the library port only when the last instance goes.
 * A sale runs as TransactionStart, TransactionLine per item, then one TransactionFinish overload;
 * a positive code from a line or a finish cancels the receipt through TransactionCancel, while
 * negative library codes don't.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace VelviVio.druk_fiskalne
{
    //to uruchomienie drukarki fiskalnej z wykorzystaniem formatki ActiveX.
    public class CThermalAx : CAbstractDrukarki
    {
        /// <summary>
        /// Shared by every instance; its AxThermalLib control carries each printer call, so all
        /// instances talk through one library port.
        /// </summary>
        private static CThermalAxForm cThermalAXForm;
        /// <summary>
        /// Count of live instances, changed with Interlocked in the constructor and the finalizer.
        /// </summary>
        private static int ileInstancji;

        #region Inicjalizacja

        public CThermalAx()
        {
            // Only the first constructor creates the form; later instances reuse it together with
            // its open port.
            if(cThermalAXForm==null)
            {
                cThermalAXForm=new CThermalAxForm();
            }
            Interlocked.Increment(ref ileInstancji);

            // Open2 and Bell are this class's overrides, so the library port is opened and a bell
            // is sent through it; an instance is built even when opening fails, so callers ask
            // IsOpen afterwards.
            this.Open2();
            this.Bell();
        }
        /// <summary>
        /// The finalizer closes the shared port only when the last instance is collected, so the
        /// others keep their connection.
        /// </summary>
        ~CThermalAx()
        {
            if (Interlocked.Decrement(ref ileInstancji) == 0)
                this.Close();
        }

        public override string ToString()
        {
            return "CThermalAx";
        }
        public override string Model()
        {
            return "CThermalAx";
        }

        public override bool Open2()
        {            
            // The library flag is true for every handshake setting except XOnXOff; only the port
            // name and baud rate go to the library, not parity, data bits or stop bits.
            bool handshake = true;
            if (Settings.Port.Handshake == System.IO.Ports.Handshake.XOnXOff)
            {
                handshake = false;
            }

            int kod = cThermalAXForm.AxThermalLib.THLOpenPortEx(handshake, Settings.Port.PortName, Settings.Port.BaudRate);

            // Only 0 counts as opened, after which LBSERM(2) is sent; any other code returns false
            // without touching DataReceivedError, because Wynik isn't called here.
            if (kod == 0)
            {
                cThermalAXForm.AxThermalLib.LBSERM(2);

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Zamknięcie połączenia z drukarką (zwalnia się port i konwerter - jeżeli istnieje)
        /// </summary>
        public override void Close()
        {
            try
            {
                // Any exception from the library is swallowed, and StatusChanged then keeps its
                // old text, since it is set only after the call returns.
                cThermalAXForm.AxThermalLib.THLClosePort();

                //status zmiany połączenia - trafia do publicznej struktury i może być odczytana przez kasy i usługi
                StatusChanged = "connection closed";
            }
            catch { }
        }

        public override bool IsOpen
        {
            get
            {
                //aktywne zapytanie drukarki - by sprawdzić czy jest włączona i na linii, jest tu parę wyjątków
                if (SendENQ() != (-10).ToString())
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Turns a library return code into a Polish message in DataReceivedError: negative codes
        /// are library and port errors, 0 gives "OK" and positive ones are printer errors. A code
        /// without a case, such as 10, gives "10: Błąd numer 10". The previous message is always
        /// overwritten, so after a success DataReceivedError holds "OK", not an empty string.
        /// </summary>
        private void BladDodajOpis(int nrBledu)
        {
            switch (nrBledu)
            {
                case -1:
                    {
                        DataReceivedError = "-1: wystąpił błąd (kiedy nie jest konieczne bliższe sprecyzowanie rodzaju)";
                        break;
                    }
                case -2:
                    {
                        DataReceivedError = "-2: błąd allokacji pamięci";
                        break;
                    }
                case -3:
                    {
                        DataReceivedError = "-3: błąd CreateFile(...) - w przypadku plików dyskowych";
                        break;
                    }
                case -4:
                    {
                        DataReceivedError = "-4: błąd CreateFile(...) - w przypadku portu komunikacyjnego";
                        break;
                    }
                case -5:
                    {
                        DataReceivedError = "-5: błąd funkcji ReadFile - dla pliku";
                        break;
                    }
                case -6:
                    {
                        DataReceivedError = "-6: błąd funkcji ReadFile - dla portu";
                        break;
                    }
                case -7:
                    {
                        DataReceivedError = "-7: błąd funkcji WriteFile (plik)";
                        break;
                    }
                case -8:
                    {
                        DataReceivedError = "-8: błąd funkcji WriteFile (port)";
                        break;
                    }
                case -9:
                    {
                        DataReceivedError = "-9: błąd ustawiania parametrów portu";
                        break;
                    }
                case -10:
                    {
                        DataReceivedError = "-10: port nie został otwarty, a ktoś próbuje wysłać lub odebrać dane";
                        break;
                    }
                case -11:
                    {
                        DataReceivedError = "-11: port jest już otwarty, a ktoś próbuje otworzyć jeszcze raz";
                        break;
                    }
                case -20:
                    {
                        DataReceivedError = "-20: zupełny brak odpowiedzi (w wyznaczonym czasie)";
                        break;
                    }
                case -30:
                    {
                        DataReceivedError = "-30: błędna wartość parametru Ps";
                        break;
                    }
                case -31:
                    {
                        DataReceivedError = "-31: przekroczona liczba użytych form płatności";
                        break;
                    }
                case -32:
                    {
                        DataReceivedError = "-32: przekroczona liczba użytych kaucji pobranych";
                        break;
                    }
                case -33:
                    {
                        DataReceivedError = "-33: przekroczona liczba użytych kaucji zwróconych";
                        break;
                    }
                case -34:
                    {
                        DataReceivedError = "-34: błędna wartość typu rabatu";
                        break;
                    }
                case -35:
                    {
                        DataReceivedError = "-35: przekroczona liczba użytych kart płatności";
                        break;
                    }
                case -36:
                    {
                        DataReceivedError = "-36: przekroczona liczba użytych czeków";
                        break;
                    }
                case -37:
                    {
                        DataReceivedError = "-37: przekroczona liczba użytych bonów";
                        break;
                    }
                case -38:
                    {
                        DataReceivedError = "-38: przekroczona liczba użytych linii dodatkowych";
                        break;
                    }

                //komunikaty z opisu:

                case 0:
                    {
                        DataReceivedError = "OK";
                        break;
                    }
                case 1:
                    {
                        DataReceivedError = "1 - Nie zainicjalizowany zegar RTC";
                        break;
                    }
                case 2:
                    {
                        DataReceivedError = "2 - Błąd bajtu kontrolnego";
                        break;
                    }
                case 3:
                    {
                        DataReceivedError = "3 - Zła ilość parametrów";
                        break;
                    }
                case 4:
                    {
                        DataReceivedError = "4 - Błąd danych";
                        break;
                    }
                case 5:
                    {
                        DataReceivedError = "5 - Błąd wykonania (zapisu) do zegara RTC lub Błąd odczytu zegara RTC";
                        break;
                    }
                case 6:
                    {
                        DataReceivedError = "6 - Błąd odczytu totalizerów, Błąd operacji z pamięci_ fiskalnej";
                        break;
                    }
                case 7:
                    {
                        DataReceivedError = "7 - Data wcześniejsza od daty ostatniego zapisu w pamięci fiskalnej";
                        break;
                    }
                case 8:
                    {
                        DataReceivedError = "8 - Błąd operacji - niezerowe totalizery !";
                        break;
                    }
                case 9:
                    {
                        DataReceivedError = "9 - Błąd operacji I/O (np.nie usunięta zwora serwisowa/nie przesłana baza towarowa)";
                        break;
                    }
                case 11:
                    {
                        DataReceivedError = "11 - Błąd programowania stawek PTU";
                        break;
                    }
                case 12:
                    {
                        DataReceivedError = "12 - Błędny nagłówek, zbyt długi lub pusty, brak nagłówka przy programowaniu stawek PTU";
                        break;
                    }
                case 13:
                    {
                        DataReceivedError = "13 - Próba fiskalizacji urządzenia w trybie fiskalnym";
                        break;
                    }
                case 16:
                    {
                        DataReceivedError = "16 - Błędna nazwa (pusta lub za długa)";
                        break;
                    }
                case 17:
                    {
                        DataReceivedError = "17 - Błędne oznaczenie ilości (puste lub za długie)";
                        break;
                    }
                case 18:
                    {
                        DataReceivedError = "18 - Błędne oznaczenie stawki PTU (lub brak), próba sprzedaży w stawce nieaktywnej lub próba\r\nsprzedaży towaru zablokowanego";
                        break;
                    }
                case 19:
                    {
                        DataReceivedError = "19 - Błąd wartości CENA";
                        break;
                    }
                case 20:
                    {
                        DataReceivedError = "20 - Błąd wartości BRUTTO lub RABAT (syntaktyka, zakres lub brak),";
                        break;
                    }
                case 21:
                    {
                        DataReceivedError = "21 - Sekwencja odebrana przez drukarkę przy wyłączonym trybie transakcji,";
                        break;
                    }
                case 22:
                    {
                        DataReceivedError = "22 - Błąd operacji STORNO";
                        break;
                    }
                case 23:
                    {
                        DataReceivedError = "23 - zakończenie transakcji bez sprzedaży";
                        break;
                    }
                case 25:
                    {
                        DataReceivedError = "25 - Błędny kod terminala/ kasjera";
                        break;
                    }
                case 26:
                    {
                        DataReceivedError = "26 - Błąd kwoty 'WPŁATA'";
                        break;
                    }
                case 27:
                    {
                        DataReceivedError = "27 - Błędna suma całkowita TOTAL lub błędna kwota RABAT";
                        break;
                    }
                case 28:
                    {
                        DataReceivedError = "28 - Przepełnienie totalizera";
                        break;
                    }
                case 29:
                    {
                        DataReceivedError = "29 - Żądanie zakończenia (pozytywnego !) trybu transakcji, w momencie kiedy nie został on jeszcze włączony";
                        break;
                    }
                case 30:
                    {
                        DataReceivedError = "30 - Błąd kwoty WPŁATA (syntaktyka)";
                        break;
                    }
                case 31:
                    {
                        DataReceivedError = "31 - Nadmiar dodawania (przekroczenie zakresu gotówki w kasie)";
                        break;
                    }
                case 32:
                    {
                        DataReceivedError = "32 - Wartość po odjęciu staje się ujemna";
                        break;
                    }
                case 33:
                    {
                        DataReceivedError = "33 - Błąd napisu <zmiana> lub <kasjer> lub <numer> lub <kaucja>";
                        break;
                    }
                case 34:
                    {
                        DataReceivedError = "34 - Błąd jednej z kwot lub pozostałych napisów";
                        break;
                    }
                case 35:
                    {
                        DataReceivedError = "35 - Zerowy stan totalizerów";
                        break;
                    }
                case 36:
                    {
                        DataReceivedError = "36 - Już istnieje zapis o tej dacie";
                        break;
                    }
                case 37:
                    {
                        DataReceivedError = "37 - Operacja przerwana z klawiatury (przed rozpoczęciem drukowania)";
                        break;
                    }
                case 38:
                    {
                        DataReceivedError = "38 - Błąd nazwy";
                        break;
                    }
                case 39:
                    {
                        DataReceivedError = "39 - Błąd oznaczenia PTU";
                        break;
                    }
                case 40:
                    {
                        DataReceivedError = "40 - Brak nagłówka w pamięci RAM";
                        break;
                    }
                case 41:
                    {
                        DataReceivedError = "41 - Błąd napisu <numer_kasy> (za długi lub zawierający błędne znaki)";
                        break;
                    }
                case 42:
                    {
                        DataReceivedError = "42 - Błąd napisu <numer_kasjera>";
                        break;
                    }
                case 43:
                    {
                        DataReceivedError = "43 - Błąd napisu <numer_par>";
                        break;
                    }
                case 44:
                    {
                        DataReceivedError = "44 - Błąd napisu <kontrahent>";
                        break;
                    }
                case 45:
                    {
                        DataReceivedError = "45 - Błąd napisu <terminal>";
                        break;
                    }
                case 46:
                    {
                        DataReceivedError = "46 - Błąd napisu <nazwa_karty>";
                        break;
                    }
                case 47:
                    {
                        DataReceivedError = "47 - Błąd napisu <numer_karty>";
                        break;
                    }
                case 48:
                    {
                        DataReceivedError = "48 - Błąd napisu <data_m>";
                        break;
                    }
                case 49:
                    {
                        DataReceivedError = "49 - Błąd napisu <data_r>";
                        break;
                    }
                case 50:
                    {
                        DataReceivedError = "50 - Błąd napisu <kod_autoryz>";
                        break;
                    }
                case 51:
                    {
                        DataReceivedError = "51 - Błąd wartości <kwota>";
                        break;
                    }
                case 82:
                    {
                        DataReceivedError = "82 - Przekroczona liczba programowania kodów autoryzacyjnych przez RS";
                        break;
                    }
                case 83:
                    {
                        DataReceivedError = "83 - Zła wartość kaucji przesłanej w $z";
                        break;
                    }
                case 84:
                    {
                        DataReceivedError = "84 - Przekroczona liczba wysłanych napisów na wyświetlacz";
                        break;
                    }
                case 90:
                    {
                        DataReceivedError = "90 - Operacja tylko z kaucjami - nie można wysłać towarów";
                        break;
                    }
                case 91:
                    {
                        DataReceivedError = "91 - Była wysłana forma płatności - nie można wysłać towarów";
                        break;
                    }
                case 92:
                    {
                        DataReceivedError = "92 - Przepełnienie bazy towarowej";
                        break;
                    }
                case 93:
                    {
                        DataReceivedError = "93 - Błąd anulowania formy płatności";
                        break;
                    }
                case 94:
                    {
                        DataReceivedError = "94 - Przekroczenie maksymalnej kwoty sprzedaży";
                        break;
                    }
                case 95:
                    {
                        DataReceivedError = "95 - Próba ponownego rozpoczęcia transakcji (drukarka w trybie transakcji)";
                        break;
                    }
                case 96:
                    {
                        DataReceivedError = "96 - Przekroczony limit czasu na wydruk paragonu (20 minut)";
                        break;
                    }
                case 97:
                    {
                        DataReceivedError = "97 - Blokada sprzedaży z powodu słabego akumulatora";
                        break;
                    }
                case 98:
                    {
                        DataReceivedError = "98 - Blokada sprzedaży z powodu założonej zwory serwisowej";
                        break;
                    }
                case 255:
                    {
                        DataReceivedError = "255 - Nierozpoznana komenda";
                        break;
                    }
                default:
                    {
                        DataReceivedError = nrBledu.ToString() + ": Błąd numer " + nrBledu.ToString();
                        break;
                    }
            }
        }

        #endregion

        #region komunikacja z drukarką - odpowiedzi itp


        public string SendENQ()
        {
            // Returns the library's reply text as it is; IsOpen compares it against "-10".
            return cThermalAXForm.AxThermalLib.THLSendENQ();
        }

        public void SendBEL()
        {
            // Same library call as Bell.
            cThermalAXForm.AxThermalLib.THLSendBel();
        }

        public void SendCAN()
        {
            cThermalAXForm.AxThermalLib.THLSendCAN();
        }

        public string SendDLE()
        {
            // The reply text is returned unchanged, without passing through Wynik.
            return cThermalAXForm.AxThermalLib.THLSendDLE();
        }



        #endregion

        #region Komendy z protokołu


        //PTU to definicja Podatku VAT
        public override string[] GetPTU()
        {
            // Rates aren't read from this printer: every call returns null, so callers must handle
            // a null array.
            return null;
        }

        public override void Bell()
        {
            cThermalAXForm.AxThermalLib.THLSendBel();
        }

        public override bool SetPTU(string[] PTU, string nr_kasy, string kasjer)
        {
            // Shows a message box and returns false for any input; the rates are never sent.
            MessageBox.Show("Brak funkcji");
            return false;
        }

        public override bool TransactionStart()
        {
            // Opens the receipt with zero numbers and empty strings; a failure is only reported
            // through Wynik and, unlike a failed line, cancels nothing.
            int kod = cThermalAXForm.AxThermalLib.LBTRSHDR(0, 0, "", "", "");

            return Wynik(kod,true);
        }
        
        public override bool TransactionLine(byte lp, string nazwa, decimal ilosc, string jedn, char ptu, decimal cena, decimal brutto, decimal rabat)
        {
            // op is 0 for a line without a discount and 2 for any nonzero rabat, negative ones
            // included.
            short op;
            if(rabat==0)
                op=0;
            else 
                op=2;
            // Amounts go as text with a dot: F3 for the quantity and F2 for prices and discount,
            // formatted in the current culture and then with ',' swapped for '.'. A quantity of
            // 1.5 under a Polish culture becomes "1,500", then "1.500".
            int kod = cThermalAXForm.AxThermalLib.LBTRSLN(lp, op, 0, nazwa, ilosc.ToString("F3").Replace(',','.'), ptu.ToString(), cena.ToString("F2").Replace(',','.'), brutto.ToString("F2").Replace(',','.'), rabat.ToString("F2").Replace(',','.'), "");
            // A positive code, the printer's own error, cancels the whole receipt first.
            // TransactionCancel runs Wynik too and may show its own box, but Wynik for the line
            // runs last, so DataReceivedError ends up describing the line's code.
            if(kod>0)
                this.TransactionCancel();
            return Wynik(kod,true);
        }

        public override bool TransactionCancel()
        {
            // The same fixed arguments go with every cancel; its code passes through Wynik, so a
            // failed cancel shows its own message.
            int kod = cThermalAXForm.AxThermalLib.LBTREXITCAN(0, "0", "Kas", "0");
            return Wynik(kod, true);
        }

        /// <summary>
        /// Zakończenie wydruku w sytuacji zapłaty gotówką w PLN
        /// </summary>
        public override bool TransactionFinish(decimal wplata, decimal total)
        {
            // KodKaucji, TypSuwuPapieru and TypDrukuInformacji are all 0 here, whereas the card
            // overloads set TypDrukuInformacji to 1 and pick TypSuwuPapieru from the amounts.
            short KodKaucji = 0;
            short TypSuwuPapieru = 0;
            short TypDrukuInformacji = 0;
            string Przelicznik = "";
            string n1 = "";
            string n2 = "";
            string Forma = "";
            // The paid and total amounts go to the display fields, e.g. 100 and 87.5 become
            // "100.00" and "87.50"; Forma and Przelicznik stay empty.
            string NaWyswietlaczu1 = wplata.ToString("F2").Replace(',', '.');
            string NaWyswietlaczu2 = total.ToString("F2").Replace(',', '.');
            // 0.ToString("F2") gives "0,00" under a comma culture, hence the same replace, ending
            // in "0.00".
            string Kurs = 0.ToString("F2").Replace(',', '.');
            int kod = cThermalAXForm.AxThermalLib.LBTREXIT(KodKaucji, TypSuwuPapieru, TypDrukuInformacji, Forma, Przelicznik, n1, n2, NaWyswietlaczu1, NaWyswietlaczu2, Kurs);
            // As with lines, only a positive code cancels the receipt.
            if(kod>0)
                this.TransactionCancel();
            return Wynik(kod, true);
        }

        /// <summary>
        /// Zakończenie wydruku w sytuacji zapłaty gotówką i kartą - karta jest identyfikowana przez nazwę, która jest zapisywana w pamięci fiskalnej
        /// </summary>
        public override bool TransactionFinish(decimal gotowka, decimal karta, decimal total, string nazwa_karty)
        {
            short typFormy = 1;

            // Only the card amount is sent here; the cash goes separately as WGotowce when the
            // receipt is closed.
            string wplata = karta.ToString("F2").Replace(',', '.');

            // Registers the card amount as payment form 1; the receipt is closed only when the
            // printer took it.
            int kod = cThermalAXForm.AxThermalLib.THLAddFormPlat(typFormy, nazwa_karty, wplata);

            short KodKaucji;
            short TypSuwuPapieru;
            // TypSuwuPapieru is 1 when cash plus card exceed the total, else 0. Example: cash 50,
            // card 30 and total 70 give 1, and Reszta "10.00".
            if (gotowka + karta > total)
                TypSuwuPapieru=1;
            else
                TypSuwuPapieru=0;
            short TypDrukuInformacji=1;
            string Przelicznik="";
            // Razem is the total, WGotowce the cash part, and Reszta both payments minus the
            // total.
            string Razem = total.ToString("F2").Replace(',', '.');
            string WGotowce = gotowka.ToString("F2").Replace(',', '.');
            string Reszta = (karta + gotowka - total).ToString("F2").Replace(',', '.');
            string n4 = "";
            string n5 = "";
            KodKaucji = 0;
            // A nonzero code from THLAddFormPlat skips the closing call and goes on to the cancel
            // check and Wynik.
            if (kod == 0)
                kod = cThermalAXForm.AxThermalLib.LBTRXEND1(KodKaucji, TypSuwuPapieru, TypDrukuInformacji, Przelicznik, Razem, WGotowce, Reszta, n4, n5);
            if (kod > 0)
                this.TransactionCancel();
            return Wynik(kod, true);
        }

        /// <summary>
        /// - obslugiwane dwie formy platnosci
        /// Zakończenie wydruku w sytuacji zapłaty gotówką i kartą - karta jest identyfikowana przez nazwę, która jest zapisywana w pamięci fiskalnej
        /// </summary>
        public override bool TransactionFinish(decimal gotowka, decimal karta, decimal inne, decimal total, string nazwa_karty, string nazwa_inne)
        {
            // Adds card (form 1) and other (form 4) payments only when their amounts are positive,
            // and then closes with the cash remainder, once every form was taken.
            short typFormy = 1;

            // nazwa and wplata are filled for the card here and reused for the other form below.
            string nazwa = nazwa_karty;
            string wplata = karta.ToString("F2").Replace(',', '.');

            int kod = 0;
            // kod starts at 0, so skipping a zero card amount still lets the other form and the
            // closing run.
            if (karta > 0)
                kod = cThermalAXForm.AxThermalLib.THLAddFormPlat(typFormy, nazwa, wplata); 
            
            // Form number 4 carries the other payment under nazwa_inne.
            typFormy = 4;
            nazwa = nazwa_inne;
            wplata = inne.ToString("F2").Replace(',', '.');

            if (inne > 0 && kod == 0)
                kod = cThermalAXForm.AxThermalLib.THLAddFormPlat(typFormy, nazwa, wplata);
            
            short KodKaucji;
            short TypSuwuPapieru;
            // The rule counts all three payments: cash 20, card 50 and other 30 with a total of 95
            // give TypSuwuPapieru 1 and Reszta "5.00".
            if (gotowka + karta+inne > total)
                TypSuwuPapieru = 1;
            else
                TypSuwuPapieru = 0;
            short TypDrukuInformacji;
            string Przelicznik;
            string Razem = total.ToString("F2").Replace(',', '.');
            string WGotowce = gotowka.ToString("F2").Replace(',', '.');
            string Reszta = (karta + gotowka + inne - total).ToString("F2").Replace(',', '.');
            string n4 = "";
            string n5 = "";
            KodKaucji = 0;
            TypDrukuInformacji = 1;
            Przelicznik = "";
            // Closing runs only if neither added form failed; a failure code from either addition
            // goes straight to the cancel check.
            if (kod == 0)
                kod = cThermalAXForm.AxThermalLib.LBTRXEND1(KodKaucji, TypSuwuPapieru, TypDrukuInformacji, Przelicznik, Razem, WGotowce, Reszta, n4, n5);

            if (kod > 0)
                this.TransactionCancel();
            return Wynik(kod, true);
        }

        /// <summary>
        /// Zalogowanie kasjera - do tej operacji potrzebuję podać nazwisko kasjera i nr kasy
        /// </summary>
        public override bool LOGIN(string kasjer, string nr_kasy)
        {
            // LBLOGIN takes the cashier first and the till number second, the same order as this
            // method's parameters.
            int kod = cThermalAXForm.AxThermalLib.LBLOGIN(kasjer, nr_kasy);
            
            return Wynik(kod, true);
        }

        public override bool LOGOUT(string kasjer, string nr_kasy)
        {
            // Same argument order as LOGIN.
            int kod = cThermalAXForm.AxThermalLib.LBLOGOUT(kasjer, nr_kasy);
            return Wynik(kod, true);
        }

        public override bool ReportFs(DateTime str,DateTime end,string kasjer,string nr_kasy)
        {
            // Dates go as yy/MM/dd, e.g. 2 March gives "../03/02" after the year, with '/' in
            // every culture.
            string od = str.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            string doDnia = end.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            // Differs from Report only in the first argument, 0 here and 1 there; the library
            // takes the till number before the cashier, the reverse of this method's parameters.
            int kod = cThermalAXForm.AxThermalLib.LBFSKREP1(0, od, doDnia, nr_kasy, kasjer);
            return Wynik(kod, true);
        }
        public override bool Report(DateTime str, DateTime end, string kasjer, string nr_kasy)
        {
            string od = str.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            string doDnia = end.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            int kod = cThermalAXForm.AxThermalLib.LBFSKREP1(1, od, doDnia, nr_kasy, kasjer);
            return Wynik(kod, true);
        }
        public override bool ReportFs(DateTime month, string kasjer, string nr_kasy)
        {
            // Only the year and month of the argument count: st is the 1st, and adding a month
            // then taking away a day gives the last day, so February of a non-leap year ends on
            // the 28th and a 30-day month on the 30th.
            DateTime st = new DateTime(month.Year, month.Month, 1);
            DateTime end = st.AddMonths(1).AddDays(-1);
            string od = st.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            string doDnia = end.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            // The month reports use 6 here and 7 in Report, with the same dates.
            int kod = cThermalAXForm.AxThermalLib.LBFSKREP1(6,od, doDnia, nr_kasy, kasjer);
            return Wynik(kod, true);
        }
        public override bool Report(DateTime month, string kasjer, string nr_kasy)
        {
            DateTime st = new DateTime(month.Year, month.Month, 1);
            DateTime end = st.AddMonths(1).AddDays(-1);
            string od = st.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            string doDnia = end.ToString("yy/MM/dd", CultureInfo.InvariantCulture);
            int kod = cThermalAXForm.AxThermalLib.LBFSKREP1(7, od, doDnia, nr_kasy, kasjer);
            return Wynik(kod, true);
        }
        public override bool ReportFs(int str, int end, string kasjer, string nr_kasy)
        {
            // Ranges by number go through LBFSKREP2 with 16 here and 17 in Report; str and end are
            // narrowed to short, so they must fit 16 bits.
            int kod = cThermalAXForm.AxThermalLib.LBFSKREP2(16, (short)str, (short)end, nr_kasy, kasjer);
            return Wynik(kod, true);
        }
        public override bool Report(int str, int end, string kasjer, string nr_kasy)
        {
            int kod = cThermalAXForm.AxThermalLib.LBFSKREP2(17, (short)str, (short)end, nr_kasy, kasjer);
            return Wynik(kod, true);
        }
        public override bool ReportDay(DateTime dat, string kasjer, string nr_kasy)
        {
            // Passes the fixed values 60 and 0, and the cashier before the till number, unlike
            // LBFSKREP1.
            int kod = cThermalAXForm.AxThermalLib.LBDAYREP(60, 0, kasjer, nr_kasy);
            return Wynik(kod, true);
        }

        /// <summary>
        /// Every command routes its code here: the description is set first for every code, then
        /// only 0 returns true. With msg true, as in every call in this class, a failure also shows
        /// DataReceivedError in a message box that blocks until it is closed.
        /// </summary>
        public bool Wynik(int i, bool msg)
        {
            BladDodajOpis(i);

            if (i == 0)
            {
                return true;
            }
            else
            {
                if(msg==true)
                    MessageBox.Show(DataReceivedError);
                return false;
            }
        }

        #endregion
        #region nie potrzebne, ale abstract - wymagają implementacji

        public override bool Test()
        {
            // These three return constants without contacting the printer.
            return true;
        }
        public override int OtworzKase()
        {
            return 0;
        }
        public override  bool IsReceived()
        {
            return true;
        }

        public override DateTime LBSENDCK()
        {
            // The library's reply is parsed by Convert.ToDateTime in the current culture; text it
            // can't read as a date throws FormatException.
            return Convert.ToDateTime(cThermalAXForm.AxThermalLib.LBSENDCK());
        }

        #endregion
    }
}
