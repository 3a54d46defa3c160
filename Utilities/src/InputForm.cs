using System;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Represents a dialog window to prompt for user input.
    /// </summary>
    public partial class InputForm : Form
    {
        private PromptFormButton action;
        private string enteredValue;

        /// <summary>
        /// Gets the <see cref="PromptFormButton"/> action that was taken on this <see cref="InputForm"/>.
        /// </summary>
        public PromptFormButton Action
        {
            get
            {
                return action;
            }
        }

        /// <summary>
        /// Gets the user entered value for this <see cref="InputForm"/>.
        /// </summary>
        public string EnteredValue
        {
            get
            {
                return enteredValue;
            }
        }

        /// <summary>
        /// The constructor for the <see cref="InputForm"/> object.
        /// </summary>
        /// <param name="message"><see cref="String"/> Message text of the <see cref="InputForm"/>.</param>
        /// <param name="title"><see cref="String"/> Window title text of the <see cref="InputForm"/></param>
        /// <param name="defaultValue"><see cref="String"/> Default user entered value of the <see cref="InputForm"/>.</param>
        public InputForm(string message, string title, string defaultValue)
        {
            InitializeComponent();
            // Cancel is the starting state. Only the Ok handler changes it, so closing the window
            // any other way reports Cancel.
            action = PromptFormButton.Cancel;
            Text = title;
            lblComment.Text = message;
            txtValue.Text = defaultValue;
            // EnteredValue keeps the default until Ok is pressed. A cancelled or closed dialog
            // therefore returns the default, not whatever was typed.
            enteredValue = defaultValue;
        }

        /// <summary>
        /// Occurs after the value in the <see cref="InputForm"/> has been accepted.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e"><see cref="EventArgs"/> object that contains the event arguments.</param>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            action = PromptFormButton.Ok;
            // The text box is read only here. Edits made before a Cancel are discarded.
            enteredValue = txtValue.Text;
            Close();
        }

        /// <summary>
        /// Occurs after the value in the <see cref="InputForm"/> has been canceled.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e"><see cref="EventArgs"/> object that contains the event arguments.</param>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            action = PromptFormButton.Cancel;
            Close();
        }
    }
}
