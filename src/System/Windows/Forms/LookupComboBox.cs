using System;
using System.ComponentModel;

namespace System.Windows.Forms
{
    /// <summary>
    /// Combo box that completes the text to the first item starting with what was typed and selects
    /// the completed tail, so further typing replaces it.
    /// </summary>
    public class LookupComboBox : ComboBox
    {
        /// <summary>
        /// Set in OnKeyPress and read in the following OnKeyUp. It is true only when the last
        /// printable key was accepted in restricted mode.
        /// </summary>
        private bool isTextCorrect = false;

        private bool allowTypeAllSymbols = true;
        public LookupComboBox()
        {
        }

        [Browsable(true)]
        public bool AllowTypeAllSymbols { get { return allowTypeAllSymbols; } set { allowTypeAllSymbols = value; } }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (allowTypeAllSymbols == false)
            {
                // Reset on every key so that control keys and rejected keys never trigger a
                // completion in OnKeyUp.
                isTextCorrect = false;
                if (!Char.IsControl(e.KeyChar))
                {
                    // Candidate text is what lies before the caret plus the new char, ignoring the
                    // highlighted tail. For example, with "Lon" typed and 'd' pressed, it searches
                    // "Lond".
                    string typedText = this.Text.Substring(0, this.SelectionStart) + e.KeyChar;
                    int index = this.FindString(typedText);
                    if (index > -1)
                    {
                        isTextCorrect = true;
                    }
                    else
                    {
                        // Marking the key handled stops it from reaching the text box, so no text
                        // that matches no item can be typed.
                        e.Handled = true;                        
                    }
                }
            }
            base.OnKeyPress(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            //Is it Backspace/Left/Right/Up/Down/Delete/PgUp/PgDn/Home/End/Shift/Tab/Alt ? (among other)
            if (e.KeyCode == Keys.Back ||
                e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Up ||
                e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Delete ||
                e.KeyCode == Keys.Prior ||
                e.KeyCode == Keys.Next ||
                e.KeyCode == Keys.Home ||
                e.KeyCode == Keys.End ||
                e.KeyCode == Keys.ShiftKey ||
                e.KeyCode == Keys.ControlKey ||
                e.KeyCode == Keys.Tab ||
                e.KeyCode == Keys.Menu)
            {                
                // These keys must not complete, or Backspace would refill the tail it just
                // removed and a lone Ctrl with the caret at the start would replace the text with
                // the first item.
                base.OnKeyUp(e);
                return;
            }

            // The completed tail is selected, so the text before SelectionStart is exactly what
            // the user typed.
            int index;
            //Find which part of the text was typed
            //(the text before the selection)
            string typedText = this.Text.Substring(0, SelectionStart);
            //Search to see if there is item starting with the text typed
            index = FindString(typedText);
            //If yes
            if (index > -1)
            {
                if (allowTypeAllSymbols == false)
                {
                    if (isTextCorrect == true)
                    {
                        //Getting the whole item (with attached text)
                        string attachedText;
                        if (DataSource != null && (this.DisplayMember != ""))
                        {
                            // With a bound source and DisplayMember set, every item must be a
                            // DataRowView; any other item type makes this cast throw.
                            attachedText = ((System.Data.DataRowView)(this.Items[index]))[this.DisplayMember].ToString();
                        }
                        else
                        {
                            attachedText = this.Items[index].ToString();
                        }
                        //Set the selected index
                        this.SelectedIndex = index;
                        //Set the text (the only way to
                        //change the text is to first
                        //cast/convert the selected item
                        //to another type e.g. DataRowView)
                        this.Text = attachedText;

                        //Select the attached text
                        SelectionStart = typedText.Length;
                        // Highlights from the end of the typed prefix onward, so the next
                        // keystroke overwrites the suggestion.
                        SelectionLength = attachedText.Length;
                    }
                }

                if (allowTypeAllSymbols == true)
                {
                    string attachedText;
                    //Getting the whole item (with attached text)
                    if (DataSource != null && (this.DisplayMember != ""))
                    {
                        attachedText = ((System.Data.DataRowView)(this.Items[index]))[this.DisplayMember].ToString();
                    }
                    else
                    {
                        attachedText = this.Items[index].ToString();
                    }
                    //Set the selected index
                    this.SelectedIndex = index;
                    //Set the text (the only way to
                    //change the text is to first
                    //cast/convert the selected item
                    //to another type e.g. DataRowView)
                    this.Text = attachedText;

                    //Select the attached text
                    SelectionStart = typedText.Length;
                    SelectionLength = attachedText.Length;
                }
            }            
            //Now call the Base/Overriding Function
            base.OnKeyUp(e);
        }

    }

}
