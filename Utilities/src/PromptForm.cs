using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Utilities
{
    /// <summary>
    /// Declare a list of constants for use with the promptbutton action.
    /// </summary>
    public enum PromptFormButton
    {
        Ok,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No,
        Save,
        Delete,
        NoSave
    }

    /// <summary>
    /// Each value needs an entry in GetButtonCount for the width and a case in ArrangeButtons for
    /// the layout. A value missing from ArrangeButtons leaves the buttons at their designer
    /// positions and visibility.
    /// </summary>
    public enum PromptFormButtonConfig
    {
        Ok,
        OkCancel,
        RetryCancel,
        YesNo,
        DeleteCancel,
        YesNoCancel,
        SaveNoSaveCancel
    }

    /// <summary>
    /// /// Declare the Icon constants for the PromptForm.
    /// </summary>
    public enum PromptFormIcon
    {
        /// <summary>
        /// The numeric value is used directly as the index into imageList1. None is handled before
        /// the lookup, so image 0 is never shown.
        /// </summary>
        None = 0,      
        Information = 1,
        Warning = 2,
        Error = 3,
        Question = 4,
        Security = 5
    }

    /// <summary>
    /// /// A modal and static form that functions as an interactive message box.
    /// </summary>
    public partial class PromptForm : Form
    {
        #region private variables

        /// <summary>
        /// Private store to hold the which button was pressed.
        /// </summary>
        private PromptFormButton action;

        private PromptFormButtonConfig config;

        /// <summary>
        /// A private store to hold the value of which button should be the default button.
        /// </summary>
        private PromptFormButton localDefaultButton;
        #endregion

        #region public properties

        /// <summary>
        /// A publicly available property to read the button pressed.
        /// </summary>
        public PromptFormButton Action
        {
            get
            {
                return action;
            }
        }

        #endregion

        #region constructor
        /// <summary>
        /// The order matters. config must be set before SetFormWidth and ArrangeButtons read it.
        /// The width must be set before ArrangeButtons centres the buttons on this.Width.
        /// </summary>
        public PromptForm(
          string message,
          string title,
          PromptFormButtonConfig buttonConfig,
          PromptFormIcon icon,
          PromptFormButton defaultButton)
        {
            InitializeComponent();
            // If the form is closed without pressing a button, for example from the title bar, the
            // reported action is Cancel.
            action = PromptFormButton.Cancel;
            this.Text = title;
            lblComment.Text = message;
            config = buttonConfig;
            SetFormWidth();
            ArrangeButtons();
            SetIcon(icon);
            localDefaultButton = defaultButton;
            // The form is not visible yet, so this focus call may not take. PromptForm_Shown
            // repeats it once the window is shown.
            SetDefaultButton();

            //Determine how many buttons are going to be shown in order to determine
            //the width of the form.
            //When that is complete then determine the left position of each button
            //based on the buttons that are visible.
            
        }
        #endregion

        #region private methods

        /// <summary>
        /// Places the buttons below the label, at least 74 px from the top. The form is 82 px
        /// taller than the button row. For example, a label at Top 26 with Height 17 puts the
        /// buttons at 75 and makes the form 157 px tall.
        /// </summary>
        private void ArrangeButtons()
        {
            //Determine the height of the form.
            int requiredHeight = lblComment.Height + lblComment.Top + 32;
            if (requiredHeight < 74)
            {
                requiredHeight = 74;
            }
            cmdOk.Top = requiredHeight;
            cmdNo.Top = requiredHeight;
            cmdCancel.Top = requiredHeight;
            this.Height = requiredHeight + 82;


            // This is the centre of the band from lblComment.Left to 32 px short of the right
            // edge. For example, with Width 428 and Left 96: (428 - 128) / 2 + 96 = 246. One
            // button goes at 200; two go at 142 and 258, leaving a 24 px gap.
            int middleOfForm = ((this.Width - (lblComment.Left + 32)) / 2) + lblComment.Left;
            int onebuttonleft = middleOfForm - cmdOk.Width / 2;
            int middleleft = middleOfForm - (cmdOk.Width + 12);
            int middleright = middleOfForm + 12;
            // For three buttons, cmdNo stays centred and the outer buttons sit 24 px to either
            // side. With centre 246 that gives 84, 200 and 316.
            int leftbuttonleft = onebuttonleft - (cmdOk.Width + 24);
            int rightbuttonleft = onebuttonleft + (cmdOk.Width + 24);

           
            //The method has to now determine which buttons will be shown from the config
            //setting.
            switch (this.config)
            {
                // All three settings use cmdOk as the first button and only change its text. cmdNo
                // is visible only in YesNo and the three-button settings. Ok and OkCancel keep the designer
                // text "OK".
                case PromptFormButtonConfig.Ok:
                    cmdOk.Visible = true;
                    cmdNo.Visible = false;
                    cmdCancel.Visible = false;
                    cmdOk.Left = onebuttonleft;
                    break;
                case PromptFormButtonConfig.OkCancel:
                    cmdOk.Visible = true;
                    cmdNo.Visible = false;
                    cmdCancel.Visible = true;
                    cmdOk.Left = middleleft;
                    cmdCancel.Left = middleright;
                    break;
                case PromptFormButtonConfig.RetryCancel:
                    cmdOk.Visible = true;
                    cmdNo.Visible = false;
                    cmdCancel.Visible = true;
                    cmdOk.Left = middleleft;
                    cmdCancel.Left = middleright;
                    cmdOk.Text = "Retry";
                    break;
                case PromptFormButtonConfig.YesNo:
                    cmdOk.Visible = true;
                    cmdNo.Visible = true;
                    cmdCancel.Visible = false;
                    cmdOk.Left = middleleft;
                    cmdNo.Left = middleright;
                    cmdOk.Text = "Yes";
                    break;
                case PromptFormButtonConfig.DeleteCancel:
                    cmdOk.Visible = true;
                    cmdNo.Visible = false;
                    cmdCancel.Visible = true;
                    cmdOk.Left = middleleft;
                    cmdCancel.Left = middleright;
                    cmdOk.Text = "Delete";
                    break;
                case PromptFormButtonConfig.YesNoCancel:
                    cmdOk.Visible = true;
                    cmdNo.Visible = true;
                    cmdCancel.Visible = true;
                    cmdOk.Left = leftbuttonleft;
                    cmdNo.Left = onebuttonleft;
                    cmdCancel.Left = rightbuttonleft;
                    cmdOk.Text = "Yes";
                    break;
                case PromptFormButtonConfig.SaveNoSaveCancel:
                    cmdOk.Visible = true;
                    cmdNo.Visible = true;
                    cmdCancel.Visible = true;
                    cmdOk.Left = leftbuttonleft;
                    cmdNo.Left = onebuttonleft;
                    cmdCancel.Left = rightbuttonleft;
                    cmdOk.Text = "Save As";
                    cmdNo.Text = "No Save";
                    break;
            }
           
        }

        /// <summary>
        /// The width fits all visible buttons with 24 px gaps, or the label if that is wider. The
        /// label's left margin and 32 px are then added. For example, three 92 px buttons need 92 *
        /// 3 + 2 * 24 = 324, giving a form width of 324 + 96 + 32 = 452.
        /// </summary>
        private void SetFormWidth()
        {
            //The number of buttons to be displayed
            int buttonCount = GetButtonCount();
            int requiredButtonWidth = cmdOk.Width * buttonCount + (buttonCount - 1) * 24;
            if (requiredButtonWidth < lblComment.Width)
            {
                requiredButtonWidth = lblComment.Width;
            }
            this.Width = requiredButtonWidth + lblComment.Left + 32;
        }
        private int GetButtonCount()
        {
            switch (this.config)
            {
                case PromptFormButtonConfig.Ok:
                    return 1;
                case PromptFormButtonConfig.OkCancel:
                    return 2;
                case PromptFormButtonConfig.RetryCancel:
                    return 2;
                case PromptFormButtonConfig.YesNo:
                    return 2;
                case PromptFormButtonConfig.DeleteCancel:
                    return 2;
                case PromptFormButtonConfig.YesNoCancel:
                    return 3;
                case PromptFormButtonConfig.SaveNoSaveCancel:
                    return 3;
                default:
                    // This covers values cast from integers outside the enum.
                    return 2;
            }
        }
        /// <summary>
        /// Method to set which button has focus based on the setting of localDefaultButton.
        /// </summary>
        private void SetDefaultButton()
        {
            // Retry, Yes, Save, Delete and Ok all focus cmdOk. Focus rather than AcceptButton
            // decides which button Enter presses.
            if (this.localDefaultButton == PromptFormButton.Cancel)
            {
                cmdCancel.Focus();
            }
            else if (this.localDefaultButton == PromptFormButton.No || this.localDefaultButton == PromptFormButton.NoSave)
            {
                cmdNo.Focus();
            }
            else
            {
                cmdOk.Focus();
            }
        }

        private void SetIcon(PromptFormIcon icon)
        {
            //Check the value passed in. 0 should be show as no image. 1-5 match the images in the imagelist. Anything else 
            //should do nothing.
            if (icon == PromptFormIcon.None)
            {
                pictureBox1.Image = null;
                return;
            }
            // The icon is cast to byte before the bounds check. A value with no matching image
            // leaves the picture box unchanged.
            int enumValue = (byte)icon;
            if (enumValue < 0 || enumValue >= imageList1.Images.Count)
            {
                return;
            }
            this.pictureBox1.Image = imageList1.Images[enumValue];
        }
        #endregion


        #region private_event_methods

        private void cmdOk_Click(object sender, EventArgs e)
        {
            //Determine what the user is replying to.
            //Depending on that we may need to flip the reply action.
            //The yesno and yesnocancel are converted to yes, no, or cancel.
            //This is done so the caller doesn't have to worry about what type
            //of prompt was delivered to the client. A delete prompt will still
            //only reply with delete or cancel, it is known that the caller sent
            //a delete and cancel prompt so they know that only 2 replies are possible;
            if (this.config == PromptFormButtonConfig.DeleteCancel)
            {
                action = PromptFormButton.Delete;
                Close();
            }
            else if (this.config == PromptFormButtonConfig.SaveNoSaveCancel)
            {
                action = PromptFormButton.Save;
                Close();
            }
            else if (this.config == PromptFormButtonConfig.YesNo || this.config == PromptFormButtonConfig.YesNoCancel)
            {
                action = PromptFormButton.Yes;
                Close();
            }
            else if (this.config == PromptFormButtonConfig.RetryCancel)
            {
                action = PromptFormButton.Retry;
                Close();
            }
            else
            {
                action = PromptFormButton.Ok;
                Close();
            }
        }

        private void cmdNo_Click(object sender, EventArgs e)
        {
            // cmdNo is only visible in YesNo, YesNoCancel and SaveNoSaveCancel. Every setting except
            // SaveNoSaveCancel reports No.
            if (this.config == PromptFormButtonConfig.SaveNoSaveCancel)
            {
                action = PromptFormButton.NoSave;
                Close();
            }
            else
            {
                action = PromptFormButton.No;
                Close();
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            action = PromptFormButton.Cancel;
            Close();
        }

        private void PromptForm_Load(object sender, EventArgs e)
        {
            //Don't do anything.
        }

        /// <summary>
        /// Focus set before the window is shown may be lost, so the default button is focused again
        /// here.
        /// </summary>
        private void PromptForm_Shown(object sender, EventArgs e)
        {
            SetDefaultButton();
        }
    }
    #endregion

}
