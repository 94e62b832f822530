/*
 * Keeps the serial-port parameters and printing options as static fields shared across the
 * program, starting from built-in values. Read loads them from VelviVio.ini in the application's
 * startup folder, and Write saves them under the same section and key names, so what Write stores
 * Read finds again. Enum and boolean fields are stored as their ToString text and parsed back with
 * Enum.Parse and Boolean.Parse.
 */
namespace VelviVio
{
    public class Settings
    {
        /// <summary>
        /// Fields use the System.IO.Ports enum types, so each holds a named serial setting rather
        /// than a raw number.
        /// </summary>
        public class Port
        {
            public static string PortName = "COM1";

            public static int BaudRate = 9600;

            public static int DataBits = 8;

            public static System.IO.Ports.Parity Parity = System.IO.Ports.Parity.None;

            public static System.IO.Ports.StopBits StopBits = System.IO.Ports.StopBits.One;

            public static System.IO.Ports.Handshake Handshake = System.IO.Ports.Handshake.None;
        }

        public class Option
        {
            public static string Model = "Posnet Thermal";

            public static string Nazwa = "Drukarka fiskalna";

            public static string Numer = "001";

            public static bool LoginKasjer = false;

            public static bool DrukujParagon = false;

            public static bool DrukAutomat = false;

            public static bool DrukPlatnosc = false;

            public static bool DrukujFakture = false;

            public static bool DrukujRachunek = false;
        }

        /// <summary>
        /// Each field's current value is passed as the default argument to ReadValue. Fields are
        /// assigned one by one in order, so if a parse throws, the fields before it already hold
        /// file values and the ones after it keep their previous values.
        /// </summary>
        public static void Read()
        {
            IniFile iniFile = new IniFile(System.Windows.Forms.Application.StartupPath + "\\VelviVio.ini");
            Port.PortName = iniFile.ReadValue("Port", "PortName", Port.PortName);
            Port.BaudRate = iniFile.ReadValue("Port", "BaudRate", Port.BaudRate);
            Port.DataBits = iniFile.ReadValue("Port", "DataBits", Port.DataBits);
            // Enum.Parse with no ignoreCase argument is case-sensitive and also accepts numeric
            // text, so "2" gives Parity.Even. An unknown name throws ArgumentException.
            Port.Parity = (System.IO.Ports.Parity) System.Enum.Parse(typeof(System.IO.Ports.Parity), iniFile.ReadValue("Port", "Parity", Port.Parity.ToString()));
            Port.StopBits = (System.IO.Ports.StopBits) System.Enum.Parse(typeof(System.IO.Ports.StopBits), iniFile.ReadValue("Port", "StopBits", Port.StopBits.ToString()));
            Port.Handshake = (System.IO.Ports.Handshake) System.Enum.Parse(typeof(System.IO.Ports.Handshake), iniFile.ReadValue("Port", "Handshake", Port.Handshake.ToString()));
            Option.Model = iniFile.ReadValue("Option", "Model", Option.Model);
            Option.Nazwa = iniFile.ReadValue("Option", "Nazwa", Option.Nazwa);
            Option.Numer = iniFile.ReadValue("Option", "Numer", Option.Numer);
            // Boolean.Parse accepts "true" or "False" regardless of case and ignores surrounding
            // whitespace, but text such as "1" or "yes" throws FormatException.
            Option.LoginKasjer = System.Boolean.Parse(iniFile.ReadValue("Option", "LoginKasjer", Option.LoginKasjer.ToString()));
            Option.DrukujParagon = System.Boolean.Parse(iniFile.ReadValue("Option", "DrukujParagon", Option.DrukujParagon.ToString()));
            Option.DrukAutomat = System.Boolean.Parse(iniFile.ReadValue("Option", "DrukAutomat", Option.DrukAutomat.ToString()));
            Option.DrukPlatnosc = System.Boolean.Parse(iniFile.ReadValue("Option", "DrukPlatnosc", Option.DrukPlatnosc.ToString()));
            Option.DrukujFakture = System.Boolean.Parse(iniFile.ReadValue("Option", "DrukujFakture", Option.DrukujFakture.ToString()));
            Option.DrukujRachunek = System.Boolean.Parse(iniFile.ReadValue("Option", "DrukujRachunek", Option.DrukujRachunek.ToString()));
        }

        /// <summary>
        /// Writes to the same path that Read uses. BaudRate and DataBits go to WriteValue as ints;
        /// every other value goes as a string, with enums and booleans written by name
        /// (StopBits.One becomes "One", true becomes "True") so that Read can parse them back.
        /// </summary>
        public static void Write()
        {
            IniFile iniFile = new IniFile(System.Windows.Forms.Application.StartupPath + "\\VelviVio.ini");
            iniFile.WriteValue("Port", "PortName", Port.PortName);
            iniFile.WriteValue("Port", "BaudRate", Port.BaudRate);
            iniFile.WriteValue("Port", "DataBits", Port.DataBits);
            iniFile.WriteValue("Port", "Parity", Port.Parity.ToString());
            iniFile.WriteValue("Port", "StopBits", Port.StopBits.ToString());
            iniFile.WriteValue("Port", "Handshake", Port.Handshake.ToString());
            iniFile.WriteValue("Option", "Model", Option.Model);
            iniFile.WriteValue("Option", "Nazwa", Option.Nazwa);
            iniFile.WriteValue("Option", "Numer", Option.Numer);
            iniFile.WriteValue("Option", "LoginKasjer", Option.LoginKasjer.ToString());
            iniFile.WriteValue("Option", "DrukujParagon", Option.DrukujParagon.ToString());
            iniFile.WriteValue("Option", "DrukAutomat", Option.DrukAutomat.ToString());
            iniFile.WriteValue("Option", "DrukPlatnosc", Option.DrukPlatnosc.ToString());
            iniFile.WriteValue("Option", "DrukujFakture", Option.DrukujFakture.ToString());
            iniFile.WriteValue("Option", "DrukujRachunek", Option.DrukujRachunek.ToString());
        }
    }
}
