/*
 * Turns the inherited input dialog into an entry box for a file extension. The constructor sets up
 * the text box for suggestions from a custom list, lowercase input, IME off and at most 10
 * characters. attachedHandlers keeps the base handlers and adds a TextChanged filter that removes
 * characters other than ASCII letters and digits.
 */
using SELLELOR.Applications.MainDialog.Application;
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SELLELOR.Applications.MonitoringFolder.GUI
{
    public class FileTypeDlg : InputDlg
    {
        public FileTypeDlg(System.Collections.Generic.List<string> inputValues) : base(inputValues)
        {
			this.textBoxValue.AutoCompleteMode = AutoCompleteMode.Suggest;

            this.textBoxValue.AutoCompleteSource = AutoCompleteSource.CustomSource;

            this.textBoxValue.CharacterCasing = CharacterCasing.Lower;

            this.textBoxValue.ImeMode = ImeMode.Off;

            this.textBoxValue.MaxLength = 10;

            this.textBoxValue.WordWrap = false;

		}

        public override void attachedHandlers()
        {
            base.attachedHandlers();

			this.textBoxValue.TextChanged += new EventHandler(textBoxValue_TextChanged);

		}

        private void textBoxValue_TextChanged(object sender, EventArgs e)
        {

            // The pattern is tested on one character at a time. Assigning Text inside the loop
            // raises TextChanged again, so the filter also re-runs on the shortened string.
            // Setting SelectionStart to i puts the caret where the removed character was.
            Regex match = new Regex("^[A-Za-z0-9]*$");

            for (int i = 0; i < ((TextBox)sender).TextLength; i++)
            {
                if (!match.IsMatch(((TextBox)sender).Text[i].ToString()))
                {
                    ((TextBox)sender).Text = ((TextBox)sender).Text.Remove(i, 1);
                    ((TextBox)sender).SelectionStart = i;
                }
            }

        }

    }


}
