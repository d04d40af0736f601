/*
 * A RichTextBox that offers metric names for completion after the user presses Space. Populate
 * fills the hidden list box, and pressing Space without Shift remembers the caret position, places
 * the list below the caret and moves focus to it. While the list has focus, KeyPress still writes
 * the typed characters into the text. KeyUp adds each key to a buffer and selects the first name
 * that starts with it. Return, Tab or a mouse click replaces the text typed after the space with
 * the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BeldaRia.Model;

namespace BeldaRia.ControlPanel.Win.UI.Controls
{
    public partial class Intellisense : RichTextBox
    {
        /// <summary>
        /// Key names typed since the list opened, used as a prefix for matching; reset whenever no
        /// item matches.
        /// </summary>
        protected string intellisenseBuffer = "";
        protected bool PassInputToTextbox = true;
        /// <summary>
        /// Caret index at the moment Space was pressed; the space sits here, so the completed name
        /// starts one character later.
        /// </summary>
        protected int CurrentTagStart;

        public Intellisense()
        {
            InitializeComponent();
        }

        public void Populate(TrackableCollection<RoleMetric> source)
        {
            var constants = new List<string>();
            constants.Add("CurrentInstanceCount");

            // Union drops duplicates and keeps source names first, so a metric already named
            // "CurrentInstanceCount" is listed once rather than twice.
            var metrics = source.Select(n => n.Name).Union(constants).ToArray();
            lbIntelli.DataSource = metrics; 
        }

        private void lbIntelli_KeyUp(object sender, KeyEventArgs e)
        {
            // Stays a fresh object that is in no list unless an item matches below.
            object matchedItem = new object();

            //Figure out what to select
            if (e.KeyCode != Keys.Space &&
                e.KeyCode != Keys.Down &&
                e.KeyCode != Keys.Up &&
                e.KeyCode != Keys.Next &&
                e.KeyCode != Keys.Prior &&
                e.KeyCode != Keys.Back)
            {

                bool matches = false;
                // Appends the Keys enum name, not the typed character: pressing C adds "C", while
                // pressing 1 adds "D1".
                intellisenseBuffer += e.KeyCode;
                foreach (var item in lbIntelli.Items)
                {
                    string itemText = item.ToString();
                    if (itemText == "") continue;
                    // Case-insensitive prefix test using the current culture, because the culture
                    // argument is null.
                    matches = itemText.StartsWith(intellisenseBuffer, true, null);
                    if (matches)
                    {
                        matchedItem = item;
                        break;
                    }
                }
                // With no match, the next key starts a new search from an empty buffer.
                if (!matches)
                {
                    intellisenseBuffer = "";
                    lbIntelli.Hide();
                }
                lbIntelli.SelectedItem = matchedItem;
            }

            //Handle pushing the choice into the textbox
            if (e.KeyCode == Keys.Back && SelectionStart > 0)
            {
                // Backspace is done by hand here because lbIntelli_KeyPress skips '\b' while the
                // list has focus.
                this.Select(SelectionStart - 1, 1);
                this.SelectedText = "";
            }
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                // Text from just after the space that opened the list up to the caret is replaced
                // by the chosen name.
                this.Select(CurrentTagStart + 1, SelectionStart - CurrentTagStart - 1);
                this.SelectedText = lbIntelli.SelectedItem.ToString();
                lbIntelli.Hide();
            }
            // Focus goes back to the text once the list is hidden, so typing continues in the
            // editor.
            if (!lbIntelli.Visible)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Characters typed while the list has focus are still written into the text; Backspace is
        /// handled in lbIntelli_KeyUp.
        /// </summary>
        private void lbIntelli_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != '\b')
                this.SelectedText = e.KeyChar.ToString();
        }

        private void lbIntelli_MouseClick(object sender, MouseEventArgs e)
        {
            // Example: the space was at index 10 and the caret is at 14, so Select(11, 3) covers
            // the three typed characters, which the chosen name then overwrites.
            this.Select(CurrentTagStart + 1, SelectionStart - CurrentTagStart - 1);
            this.SelectedText = lbIntelli.SelectedItem.ToString();
            lbIntelli.Hide();
            this.Focus();
        }

        //Handles showing the intellisense box
        private void Intellisense_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Space && !e.Shift)
            {
                // Read before the space is inserted, so this is the index the space will occupy.
                CurrentTagStart = this.SelectionStart;

                //Show the listbox with all tags, let the user choose what to insert
                Point p = this.GetPositionFromCharIndex(this.SelectionStart);
                //Hack to position below carat
                p.Y += (int)this.Font.GetHeight();
                Console.WriteLine((int)this.Font.GetHeight());
                lbIntelli.Location = p;
                roleMetricBindingSource.ResetBindings(false);
                lbIntelli.Show();
                // Focus moves to the list so the following keys reach its KeyUp and KeyPress
                // handlers.
                lbIntelli.Focus();
            }
        }
    }
}
