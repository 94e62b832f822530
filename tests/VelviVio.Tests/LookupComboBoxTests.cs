/*
 * Drives LookupComboBox by simulated typing inside a shown form and checks its autocompletion. The
 * text is completed to the first matching item and the untyped tail is left selected. When
 * AllowTypeAllSymbols is false, a key with no matching item is rejected, and KeyPress and KeyUp
 * still reach subscribers. Each test gets a fresh form and control from the constructor and closes
 * the form in Dispose.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;

namespace VelviVio.Tests
{
    public class LookupComboBoxTests : IDisposable
    {
        /// <summary>
        /// Plays one typed key as the edit box does: KeyPress, the char put in place of the
        /// selection unless the key was handled, then KeyUp.
        /// </summary>
        private class Pole : LookupComboBox
        {
            public void Wpisz(string tekst)
            {
                foreach (char znak in tekst)
                {
                    KeyPressEventArgs klawisz = new KeyPressEventArgs(znak);
                    OnKeyPress(klawisz);
                    if (!klawisz.Handled)
                    {
                        int poczatek = SelectionStart;
                        // The char replaces the selection rather than being appended, so the next
                        // char overwrites the completed tail.
                        Text = Text.Substring(0, poczatek) + znak + Text.Substring(poczatek + SelectionLength);
                        SelectionStart = poczatek + 1;
                    }
                    // Letter key codes in Keys equal the uppercase ASCII codes, so the char maps
                    // straight to its key.
                    OnKeyUp(new KeyEventArgs((Keys)char.ToUpper(znak)));
                }
            }

            /// <summary>
            /// Raises only KeyUp, as for keys such as Back or Ctrl that produce no char.
            /// </summary>
            public void Pusc(Keys klawisz)
            {
                OnKeyUp(new KeyEventArgs(klawisz));
            }
        }

        private readonly Form okno = new Form();
        private readonly Pole pole = new Pole();

        public LookupComboBoxTests()
        {
            okno.Controls.Add(pole);
            okno.Show();
        }

        public void Dispose()
        {
            okno.Close();
        }

        [Fact]
        public void UzupelniaDoPierwszejPozycji()
        {
            pole.Items.AddRange(new object[] { "Kraków", "Lublin", "Łódź", "Luboń" });
            pole.Wpisz("Lu");
            Assert.Equal("Lublin", pole.Text);
            // 'L' already completes to Lublin, because Łódź starts with a different letter. 'u'
            // then keeps index 1 and leaves the four untyped chars selected.
            Assert.Equal(1, pole.SelectedIndex);
            Assert.Equal("blin", pole.SelectedText);
        }

        [Fact]
        public void BezAllowTypeAllSymbolsOdrzucaZnakBezPozycji()
        {
            pole.Items.AddRange(new object[] { "Kraków", "Lublin" });
            pole.AllowTypeAllSymbols = false;
            pole.Wpisz("Lx");
            // No item starts with "Lx", so 'x' is handled and dropped, leaving the text and the
            // "ublin" selection that 'L' produced.
            Assert.Equal("Lublin", pole.Text);
            Assert.Equal("ublin", pole.SelectedText);
        }

        [Fact]
        public void KazdyKlawiszDochodziDoZdarzenKeyPressIKeyUp()
        {
            pole.Items.AddRange(new object[] { "Kraków", "Lublin" });
            int nacisniete = 0, puszczone = 0;
            pole.KeyPress += (s, e) => nacisniete++;
            pole.KeyUp += (s, e) => puszczone++;
            pole.Wpisz("Lx");
            pole.Pusc(Keys.Back);
            Assert.Equal(2, nacisniete);
            // There are two KeyPress events from Wpisz, including the rejected 'x', and three
            // KeyUp events: two from Wpisz plus Back.
            Assert.Equal(3, puszczone);
        }

        [Fact]
        public void PuszczonyCtrlNieZmieniaTekstu()
        {
            pole.Items.AddRange(new object[] { "Kraków", "Lublin" });
            pole.Wpisz("Lu");
            pole.SelectAll();
            pole.Pusc(Keys.ControlKey);
            Assert.Equal("Lublin", pole.Text);
        }

        [Fact]
        public void UzupelniaZDataTable()
        {
            DataTable tabela = new DataTable();
            tabela.Columns.Add("Id", typeof(int));
            tabela.Columns.Add("Nazwa", typeof(string));
            tabela.Rows.Add(1, "Kraków");
            tabela.Rows.Add(2, "Lublin");
            pole.DataSource = tabela;
            pole.DisplayMember = "Nazwa";
            pole.ValueMember = "Id";
            pole.AllowTypeAllSymbols = false;
            pole.Wpisz("Kr");
            Assert.Equal("Kraków", pole.Text);
            // Matching uses the DisplayMember column, while SelectedValue comes from the
            // ValueMember column, here the boxed int 1 of the Kraków row.
            Assert.Equal(1, pole.SelectedValue);
        }
    }
}
