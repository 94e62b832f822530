/*
 * Wraps a serial link to a receipt printer and the text conversions its commands need. Open2
 * closes the port, applies Settings.Port and reopens it, writing a readable status or error into
 * StatusChanged and DataReceivedError. SendPort writes text or hex-encoded bytes, and ReadPort
 * polls Read until a timeout follows received data, storing the reply in DataReceived. The same
 * SerialPort object is reused across reopenings and exposed through CommPort. Printer-specific
 * commands are abstract, while Open2, Close and IsOpen are virtual so a subclass can reach the
 * printer another way; IsOpen also guards both SendPort overloads.
 */
using System;
using System.Collections;
using System.IO.Ports;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace VelviVio
{
    public abstract class CAbstractDrukarki
    {
        protected CAbstractDrukarki typDrukarki;
        /// <summary>
        /// Backing store of DataReceived; ReadPort puts each reply here when a timeout ends it.
        /// </summary>
        public string _dataReceived;

        /// <summary>
        /// One port object per instance for its whole lifetime; Open2 reconfigures it only after
        /// Close, because SerialPort refuses a new PortName while open.
        /// </summary>
        protected readonly SerialPort _serialPort = new SerialPort();
        /// <summary>
        /// Both start empty and are replaced, never appended to, so each holds only the latest
        /// message.
        /// </summary>
        private string _statusChanged = string.Empty;
        private string _dataReceivedError = string.Empty;

        /// <summary>
        /// Resources read by T, where keys such as "CommPortIsNoOpen" resolve for the current UI
        /// culture.
        /// </summary>
        private static ResourceManager LocRM = new ResourceManager("VelviVio.CAbstractDrukarki", typeof(CAbstractDrukarki).Assembly);

        /// <summary>
        /// Names the control codes 0–31 and the space so that GetChar can turn a name like "ETX"
        /// into its character.
        /// </summary>
        private enum ASCII : int
        {
            NUL = 0,
            SOH = 1,
            STX = 2,
            ETX = 3,
            EOT = 4,
            ENQ = 5,
            ACK = 6,
            BEL = 7,
            BS = 8,
            TAB = 9,
            LF = 10,
            VT = 11,
            FF = 12,
            CR = 13,
            SO = 14,
            SI = 15,
            DLE = 16,
            DC1 = 17,
            DC2 = 18,
            DC3 = 19,
            DC4 = 20,
            NAK = 21,
            SYN = 22,
            ETB = 23,
            CAN = 24,
            EM = 25,
            SUB = 26,
            ESC = 27,
            FS = 28,
            GS = 29,
            RS = 30,
            US = 31,
            Space = 32,
        }

        protected CAbstractDrukarki()
        {
        }

        #region Metody abstrakcyjne

        public abstract string Model();
        public abstract override string ToString();
        public abstract bool IsReceived();
        public abstract DateTime LBSENDCK();
        public abstract void Bell();
        public abstract bool SetPTU(string[] PTU, string nr_kasy, string kasjer);
        public abstract string[] GetPTU();
        public abstract bool TransactionStart();
        public abstract bool TransactionLine(byte lp, string nazwa, decimal ilosc, string jedn, char ptu, decimal cena, decimal brutto, decimal rabat);
        public abstract bool TransactionCancel();
        public abstract bool TransactionFinish(decimal wplata, decimal total);
        /// <summary>
        /// The three TransactionFinish overloads take cash only, cash and card, or cash, card and
        /// one other form, each together with the total.
        /// </summary>
        public abstract bool TransactionFinish(decimal gotowka, decimal karta, decimal total, string nazwa_karty);
        public abstract bool TransactionFinish(decimal gotowka, decimal karta, decimal inne, decimal total, string nazwa_karty, string nazwa_inne);
        public abstract bool LOGIN(string kasjer, string nr_kasy);
        public abstract bool LOGOUT(string kasjer, string nr_kasy);
        public abstract bool Test();
        public abstract int OtworzKase();
        public abstract bool ReportFs(DateTime str, DateTime end, string kasjer, string nr_kasy);
        public abstract bool Report(DateTime str, DateTime end, string kasjer, string nr_kasy);
        public abstract bool ReportFs(DateTime month, string kasjer, string nr_kasy);
        public abstract bool Report(DateTime month, string kasjer, string nr_kasy);
        public abstract bool ReportFs(int str, int end, string kasjer, string nr_kasy);
        public abstract bool Report(int str, int end, string kasjer, string nr_kasy);
        public abstract bool ReportDay(DateTime dat, string kasjer, string nr_kasy);

        #endregion

        #region Port szeregowy

        public virtual bool Open2()
        {
            // Closing first lets PortName change, which SerialPort rejects on an open port, and
            // turns a repeated call into a reopen.
            Close();
            try
            {
                _serialPort.PortName = Settings.Port.PortName;
                _serialPort.BaudRate = Settings.Port.BaudRate;
                _serialPort.Parity = Settings.Port.Parity;
                _serialPort.DataBits = Settings.Port.DataBits;
                _serialPort.StopBits = Settings.Port.StopBits;
                _serialPort.Handshake = Settings.Port.Handshake;
                // Each Read waits at most 50 ms, which ReadPort uses both as its pause between
                // polls and as the sign that a reply has ended.
                _serialPort.ReadTimeout = 50;
                _serialPort.WriteTimeout = 50;
                _serialPort.Open();
            }
            catch (System.IO.IOException)
            {
                // Open failures are not rethrown: they go to both message properties, and the
                // IsOpen check below then returns false.
                StatusChanged = string.Format("{0} does not exist", Settings.Port.PortName);
                DataReceivedError = string.Format("{0} does not exist", Settings.Port.PortName);
            }
            catch (UnauthorizedAccessException)
            {
                StatusChanged = string.Format("{0} already in use", Settings.Port.PortName);
                DataReceivedError = string.Format("{0} already in use", Settings.Port.PortName);
            }
            catch (Exception ex)
            {
                StatusChanged = ex.ToString();
                DataReceivedError = ex.ToString();
            }

            // Checking the port itself covers every catch path, since any failure leaves it closed
            // and the method returns false.
            if (_serialPort.IsOpen)
            {
                // Status reads like "COM1: 9600 bps, 8N1, no handshake": the first letter of the
                // parity name (None gives N, Even gives E) and the stop-bit enum as a number.
                string parzystosc = _serialPort.Parity.ToString().Substring(0, 1);
                string handshake = _serialPort.Handshake.ToString();
                if (_serialPort.Handshake == Handshake.None)
                {
                    handshake = "no handshake";
                }
                StatusChanged = string.Format("{0}: {1} bps, {2}{3}{4}, {5}",
                    _serialPort.PortName,
                    _serialPort.BaudRate,
                    _serialPort.DataBits,
                    parzystosc,
                    (int)_serialPort.StopBits,
                    handshake);
                return true;
            }

            return false;
        }

        public virtual void Close()
        {
            // Open2 calls this before every open, so it also runs on a port that was never opened.
            _serialPort.Close();
            StatusChanged = "connection closed";
        }

        public virtual bool IsOpen
        {
            get
            {
                return _serialPort.IsOpen;
            }
        }

        public SerialPort CommPort
        {
            get
            {
                return _serialPort;
            }
        }

        /// <summary>
        /// Lists the port names the system currently knows, e.g. to choose a value for
        /// Settings.Port.PortName.
        /// </summary>
        public string[] GetAvailablePorts()
        {
            return SerialPort.GetPortNames();
        }

        public string StatusChanged
        {
            get
            {
                return _statusChanged;
            }
            set
            {
                _statusChanged = value;
            }
        }

        public string DataReceived
        {
            get
            {
                return _dataReceived;
            }
            set
            {
                _dataReceived = value;
            }
        }

        public string DataReceivedError
        {
            get
            {
                return _dataReceivedError;
            }
            set
            {
                _dataReceivedError = value;
            }
        }

        public bool SendPort(string data, bool ascii)
        {
            // IsOpen is virtual, so a subclass's own check decides here.
            if (IsOpen)
            {
                // The write timeout grows with length: 40 chars give 80 ms, while 25 or fewer stay
                // at 50 ms.
                if (data.Length * 2 > 50)
                    _serialPort.WriteTimeout = data.Length * 2;
                else
                    _serialPort.WriteTimeout = 50;

                if (ascii)
                {
                    // StrToHex gives two hex digits per char, so HexToBytes reads one byte per
                    // char; a char above 0xFF goes as '?'.
                    data = StrToHex(data);
                    byte[] bajty = HexToBytes(data);
                    _serialPort.Write(bajty, 0, bajty.Length);
                }
                else
                {
                    // This path writes the string through the port's own Encoding setting rather
                    // than one byte per char.
                    _serialPort.Write(data);
                }
                return true;
            }

            MessageBox.Show(T("CommPortIsNoOpen"));
            return false;
        }

        public bool SendPort(string hex)
        {
            if (IsOpen)
            {
                // Above 50 digits the timeout is the length plus 50 ms, e.g. 60 digits give 110
                // ms.
                if (hex.Length > 50)
                    _serialPort.WriteTimeout = hex.Length + 50;
                else
                    _serialPort.WriteTimeout = 50;

                // hex must be an even-length run of hex digits without separators, since
                // HexToBytes parses it pair by pair.
                byte[] bajty = HexToBytes(hex);
                _serialPort.Write(bajty, 0, bajty.Length);
                return true;
            }

            MessageBox.Show(T("CommPortIsNoOpen"));
            return false;
        }

        private string ReadPort(int czasNasluchiwania, bool HexOutput)
        {
            // Doubling turns the argument into a pass count: ReadPort(10) makes 20 passes, about a
            // second when nothing arrives with Open2's 50 ms read timeout.
            czasNasluchiwania *= 2;
            string odebrane = "";
            for (int i = 0; i < czasNasluchiwania; i++)
            {
                if (_serialPort.IsOpen)
                {
                    // A fresh buffer is made on each pass; Read fills at most ReadBufferSize bytes
                    // and ile says how many are valid.
                    byte[] bufor = new byte[_serialPort.ReadBufferSize + 1];
                    try
                    {
                        int ile = _serialPort.Read(bufor, 0, _serialPort.ReadBufferSize);
                        if (HexOutput)
                        {
                            for (int j = 0; j < ile; j++)
                            {
                                // Hex output is upper-case, e.g. ETX followed by '0' gives "0330",
                                // unlike the lower case of StrToHex.
                                odebrane += string.Format("{0:X2}", bufor[j]);
                            }
                        }
                        else
                        {
                            // Encoding.ASCII turns every byte above 0x7F into '?'.
                            odebrane += Encoding.ASCII.GetString(bufor, 0, ile);
                        }
                    }
                    catch (TimeoutException)
                    {
                        // A timeout ends the reply only once something was received; before that,
                        // the loop keeps waiting for the first byte.
                        if (odebrane.Length > 0)
                        {
                            try
                            {
                                DataReceived = odebrane;
                                return odebrane;
                            }
                            catch { }
                        }
                    }
                }
                else
                {
                    // With the port closed each pass only sleeps 25 ms, so the call returns an
                    // empty string after all passes.
                    System.Threading.Thread.Sleep(new TimeSpan(0, 0, 0, 0, 25));
                }
            }
            // Data still arriving on the last pass is returned as collected so far.
            return odebrane;
        }

        public string ReadPort(int czasNasluchiwania)
        {
            return ReadPort(czasNasluchiwania, false);
        }

        #endregion

        #region Konwersje

        protected char GetChar(string nazwa)
        {
            try
            {
                ASCII kod = (ASCII)Enum.Parse(typeof(ASCII), nazwa);
                byte[] bajty = new byte[] { (byte)kod };
                char[] znaki = Encoding.ASCII.GetString(bajty).ToCharArray();
                return znaki[0];
            }
            catch
            {
                return '\0';
            }
        }

        /// <summary>
        /// Lower-case two-digit hex per char, e.g. "AB" gives "4142". Chars above 0xFF fit in no
        /// byte and go as '?' ("3f"), as the ASCII encoder writes them.
        /// </summary>
        public static string StrToHex(string asciiString)
        {
            string wynik = "";
            foreach (char znak in asciiString)
            {
                wynik += string.Format("{0:x2}", znak > 0xFF ? '?' : (int)znak);
            }
            return wynik;
        }

        public static string HexToStr(string hex)
        {
            // Dashes are dropped so that BitConverter.ToString output like "41-42" reads as "AB";
            // an odd trailing digit is ignored and a non-hex pair throws.
            hex = hex.Replace("-", "");
            byte[] bajty = new byte[hex.Length / 2];
            for (int i = 0; i < bajty.Length; i++)
            {
                bajty[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            string wynik = "";
            foreach (byte b in bajty)
            {
                wynik += (char)b;
            }
            return wynik;
        }

        public static byte[] HexToBytes(string hexString)
        {
            // Failures return null instead of throwing: null input, an odd length like "ABC", or a
            // non-hex pair such as "0G", which also pops up a message box.
            if (hexString == null)
                return null;

            int dlugosc = hexString.Length;
            if (dlugosc % 2 == 1)
                return null;

            int ileBajtow = dlugosc / 2;
            byte[] bajty = new byte[ileBajtow];
            try
            {
                for (int i = 0; i != ileBajtow; i++)
                {
                    // Each two-digit pair becomes one byte: "0A1B" gives 0x0A, 0x1B.
                    bajty[i] = (byte)int.Parse(hexString.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message);
                return null;
            }
            return bajty;
        }

        public static byte[] FromHex(string hex)
        {
            // Same parsing as HexToStr but returning bytes; unlike HexToBytes it accepts dashes
            // and throws on bad digits.
            hex = hex.Replace("-", "");
            byte[] bajty = new byte[hex.Length / 2];
            for (int i = 0; i < bajty.Length; i++)
            {
                bajty[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bajty;
        }

        public static BitArray CharToBit(char ch)
        {
            // Only the low byte of the char is kept, and bit 0 of the BitArray is the least
            // significant, so 'A' (0x41) sets bits 0 and 6.
            return new BitArray(new byte[] { (byte)ch });
        }

        protected string AsciiToUtf8(string asciiString)
        {
            Encoding ascii = Encoding.ASCII;
            Encoding utf8 = Encoding.UTF8;
            // The ASCII encoder replaces every char above 0x7F with '?', so the result is the
            // input with its non-ASCII chars turned into '?'.
            byte[] asciiBajty = ascii.GetBytes(asciiString);
            byte[] utf8Bajty = Encoding.Convert(ascii, utf8, asciiBajty);
            char[] znaki = new char[utf8.GetCharCount(utf8Bajty, 0, utf8Bajty.Length)];
            utf8.GetChars(utf8Bajty, 0, utf8Bajty.Length, znaki, 0);
            return new string(znaki);
        }

        protected string stringToAscii(string utf8String, int len)
        {
            Encoding ascii = Encoding.ASCII;
            Encoding utf8 = Encoding.UTF8;
            // Same filtering by the ASCII encoder, then cut to len chars: "Żółwik" with len 4
            // gives "???w".
            byte[] bajty = ascii.GetBytes(utf8String);
            byte[] asciiBajty = Encoding.Convert(utf8, ascii, bajty);
            char[] znaki = new char[ascii.GetCharCount(asciiBajty, 0, asciiBajty.Length)];
            ascii.GetChars(asciiBajty, 0, asciiBajty.Length, znaki, 0);
            string wynik = new string(znaki);
            if (wynik.Length > len)
                wynik = wynik.Remove(len);
            return wynik;
        }

        protected string Utf8ToMazovia(string asciiString)
        {
            Encoding utf8 = Encoding.UTF8;
            // Chars the looked-up code page can't hold are replaced during the conversion, so the
            // round trip returns only chars it can represent; an unknown encoding name throws.
            Encoding mazovia = Encoding.GetEncoding("CP790");
            byte[] utf8Bajty = utf8.GetBytes(asciiString);
            byte[] mazoviaBajty = Encoding.Convert(utf8, mazovia, utf8Bajty);
            char[] znaki = new char[mazovia.GetCharCount(mazoviaBajty, 0, mazoviaBajty.Length)];
            mazovia.GetChars(mazoviaBajty, 0, mazoviaBajty.Length, znaki, 0);
            return new string(znaki);
        }

        public static string T(string nazwa)
        {
            // GetString returns null when the key is missing from the resources.
            return LocRM.GetString(nazwa);
        }

        #endregion
    }
}
