/*
 * Tests that Settings.Write and Settings.Read round-trip port and option values through
 * VelviVio.ini beside the executable, and that a bad enum name stops Read. It also checks how
 * IniFile edits and reads an existing file. Settings is static and shared by every test, so
 * Dispose deletes the file and restores the port values.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using Xunit;

namespace VelviVio.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string plik = Path.Combine(Application.StartupPath, "VelviVio.ini");
        /// <summary>
        /// Captured at construction, before any test changes it, so that Dispose can restore it.
        /// </summary>
        private readonly string port = Settings.Port.PortName;

        public void Dispose()
        {
            File.Delete(plik);
            Settings.Port.PortName = port;
            Settings.Port.BaudRate = 9600;
            Settings.Port.Parity = Parity.None;
            Settings.Port.Handshake = Handshake.None;
        }

        [Fact]
        public void ReadOddajeToCoZapisalWrite()
        {
            Settings.Port.PortName = "/dev/ttyS7";
            Settings.Port.BaudRate = 19200;
            Settings.Port.Parity = Parity.Even;
            Settings.Port.Handshake = Handshake.XOnXOff;
            Settings.Option.Model = "Novitus Vento";
            Settings.Option.LoginKasjer = true;
            Settings.Write();

            // Every value is overwritten in memory, so the asserted values must come from the file
            // and not from leftovers.
            Settings.Port.PortName = "COM1";
            Settings.Port.BaudRate = 9600;
            Settings.Port.Parity = Parity.None;
            Settings.Port.Handshake = Handshake.None;
            Settings.Option.Model = "Posnet Thermal";
            Settings.Option.LoginKasjer = false;
            Settings.Read();

            Assert.True(File.Exists(plik));
            Assert.Equal("/dev/ttyS7", Settings.Port.PortName);
            Assert.Equal(19200, Settings.Port.BaudRate);
            Assert.Equal(Parity.Even, Settings.Port.Parity);
            Assert.Equal(Handshake.XOnXOff, Settings.Port.Handshake);
            Assert.Equal("Novitus Vento", Settings.Option.Model);
            Assert.True(Settings.Option.LoginKasjer);
        }

        [Fact]
        public void NazwaSpozaWyliczeniaPrzerywaRead()
        {
            Settings.Write();
            new IniFile(plik).WriteValue("Port", "Parity", "Bogus");
            // "Bogus" is not a Parity member name, so Read fails with ArgumentException rather
            // than falling back to a default.
            Assert.Throws<ArgumentException>(() => Settings.Read());
        }

        [Fact]
        public void IniFileZmieniaTylkoSwojKlucz()
        {
            string inny = Path.GetTempFileName();
            File.WriteAllLines(inny, new[] { "; uwaga", "[Port]", "PortName = COM2", "", "[Inne]", "Klucz=1" });
            IniFile ini = new IniFile(inny);
            // Section and key match regardless of case. The matched line is rewritten with the
            // names as passed and no spaces around '=', and the comment and blank lines stay. A
            // new key goes after its section's last key, and a missing section is appended at the
            // end.
            ini.WriteValue("port", "portname", "COM4");
            ini.WriteValue("Port", "BaudRate", 4800);
            ini.WriteValue("Option", "Model", "X");

            Assert.Equal(new[] { "; uwaga", "[Port]", "portname=COM4", "BaudRate=4800", "", "[Inne]", "Klucz=1", "[Option]", "Model=X" }, File.ReadAllLines(inny));
            Assert.Equal(4800, ini.ReadValue("Port", "BaudRate", 0));
            // "COM4" does not parse as an int, so the default 7 is returned. A missing section or
            // a missing file likewise yields the default.
            Assert.Equal(7, ini.ReadValue("Port", "PortName", 7));
            Assert.Equal("brak", ini.ReadValue("Brak", "Model", "brak"));
            Assert.Equal(3, new IniFile(inny + ".brak").ReadValue("Port", "BaudRate", 3));
            File.Delete(inny);
        }
    }
}
