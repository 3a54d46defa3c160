/*
 * A four-box IPv4 address editor for Windows Forms that keeps the address as dotted text and as a
 * 32-bit value. Each octet box runs the same keystroke pipeline: KeyDown calls isKeyNumeric, which
 * resets and sets shared flags; KeyPress reads keySuppress to drop the character; KeyUp reads the
 * jump and carry flags to move focus and carry a digit into the next box. Setting IPString or
 * IPWord stores a string in iPString and spreads it over the boxes through PopulateForm. Reading
 * either property rebuilds its value from the current box text. IPChanged is raised whenever a
 * box's text differs from its cached copy or the form is repopulated.
 */
namespace Utilities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// The user control holding the four octet boxes and three dot labels; all keyboard state lives
    /// in the fields below and is valid for only one keystroke.
    /// </summary>
    public class ucIPAddress : UserControl
    {
        /// <summary>
        /// The per-keystroke flags carryFwd, keySuppress, jumpFwd, jumpBack and selectAll are reset
        /// by isKeyNumeric on every KeyDown and read later by the same box's KeyPress and KeyUp.
        /// </summary>
        private bool carryFwd;
        /// <summary>
        /// Emptied on KeyDown, then set to the typed character on KeyPress, so KeyUp can prepend it
        /// to the next box when carrying.
        /// </summary>
        private string carryNum;
        private IContainer components;
        private bool isNum;
        private string iPString;
        private Label label1;
        private Label label2;
        private Label label3;
        private bool jumpBack;
        private bool jumpFwd;
        private bool keySuppress;
        /// <summary>
        /// num1 to num4 cache each box's text as last seen on KeyUp, so IPChanged fires only when a
        /// box's text actually changed; PopulateForm and the Leave handlers do not refresh them.
        /// </summary>
        private string num1;
        private string num2;
        private string num3;
        private string num4;
        private bool selectAll;
        private TextBox tbOctet4;
        private TextBox tbOctet3;
        private TextBox tbOctet2;
        private TextBox tbOctet1;
        /// <summary>
        /// Raised with no arguments; subscribers read IPString or IPWord to get the new value.
        /// </summary>
        [Category("Action"), Description("Triggers when IP Changes")]
        public event IPChangedEventHandler IPChanged;

        /// <summary>
        /// The getter rebuilds the string from the raw box text, which is not cleaned, so a box
        /// emptied while still focused gives a value like "10..1.2". The setter needs a non-null
        /// value because PopulateForm trims it.
        /// </summary>
        public string IPString
        {
            get
            {
                this.CompileIPString();
                return this.iPString;
            }
            set
            {
                this.iPString = value;
                this.PopulateForm();
            }
        }

        /// <summary>
        /// True only when the joined box text parses as an IPv4 address, so a box still holding
        /// "300" before it loses focus makes this false.
        /// </summary>
        public bool IsValidIPAddress
        {
            get
            {
                return this.CheckIPValid();
            }
        }

        /// <summary>
        /// Each box is cleaned before Convert.ToByte, so values stay in 0 to 255 and the conversion
        /// cannot overflow.
        /// </summary>
        public uint IPWord
        {
            get
            {
                return this.CompileIPWord();
            }
            set
            {
                this.DecodeIPWord(value);
                this.PopulateForm();
            }
        }

        public ucIPAddress()
        {
            this.num1 = "";
            this.num2 = "";
            this.num3 = "";
            this.num4 = "";
            this.InitializeComponent();
        }

        private void CompileIPString()
        {
            // Joins the four boxes as they are, with no cleaning.
            iPString = (((((tbOctet1.Text + ".") + tbOctet2.Text) + ".") + tbOctet3.Text) + ".") + tbOctet4.Text;
        }

        private uint CompileIPWord()
        {
            return BitConverter.ToUInt32(new[] { Convert.ToByte(this.CleanOctetString(tbOctet4.Text)), Convert.ToByte(this.CleanOctetString(tbOctet3.Text)), Convert.ToByte(this.CleanOctetString(tbOctet2.Text)), Convert.ToByte(this.CleanOctetString(tbOctet1.Text)) }, 0);
        }

        private bool CheckIPValid()
        {
            this.CompileIPString();
            IPAddress address;
            // The AddressFamily check rejects strings that TryParse reads as IPv6.
            return ((IPAddress.TryParse(this.iPString, out address) && (address.AddressFamily == AddressFamily.InterNetwork)) || false);
        }

        /// <summary>
        /// Splits iPString on dots and fills each box with a cleaned octet. Boxes with no matching
        /// part get "0" and parts after the fourth are ignored, so "10.1" shows as 10.1.0.0.
        /// IPChanged is then raised once for the whole update.
        /// </summary>
        private void PopulateForm()
        {
            this.iPString = this.iPString.Trim();
            string[] parts = this.iPString.Split(new char[] { '.' });
            int upperBound = parts.GetUpperBound(0);
            tbOctet1.Text = this.CleanOctetString(parts[0]);
            if (upperBound >= 1)
            {
                tbOctet2.Text = this.CleanOctetString(parts[1]);
            }
            else
            {
                tbOctet2.Text = "0";
            }
            if (upperBound >= 2)
            {
                tbOctet3.Text = this.CleanOctetString(parts[2]);
            }
            else
            {
                tbOctet3.Text = "0";
            }
            if (upperBound >= 3)
            {
                tbOctet4.Text = this.CleanOctetString(parts[3]);
            }
            else
            {
                tbOctet4.Text = "0";
            }
            this.IPEntryChanged();
        }

        /// <summary>
        /// Normalises one octet to a decimal string from 0 to 255. Every non-ASCII-digit character
        /// is dropped, so "-5" gives "5" and "007" gives "7". Empty or all-letter input gives "0".
        /// A digit run too long for int, or any value over 255, gives "255", e.g. "3a00" becomes
        /// "300" and then "255".
        /// </summary>
        private string CleanOctetString(string raw)
        {
            if (string.IsNullOrEmpty(raw))
            {
                raw = "0";
            }
            string digits = Regex.Replace(raw, "[^0-9]", "");
            int num = 0;
            // TryParse can only fail here on overflow, because the string holds nothing but
            // digits; that case is treated as the maximum.
            if ((digits.Length > 0) && !int.TryParse(digits, out num))
            {
                num = 0xff;
            }
            if (num < 0)
            {
                num = 0;
            }
            if (num > 0xff)
            {
                num = 0xff;
            }
            return num.ToString();
        }

        /// <summary>
        /// Uses the window colour when enabled and the control colour when disabled. Each label,
        /// box and the control itself are set together, so the borderless boxes and dots still look
        /// like one field.
        /// </summary>
        private void ChangeBackgroundColor(bool Enabled)
        {
            Color backColor = SystemColors.Control;
            if (Enabled)
            {
                backColor = SystemColors.Window;
            }
            label1.BackColor = backColor;
            label2.BackColor = backColor;
            label3.BackColor = backColor;
            tbOctet1.BackColor = backColor;
            tbOctet2.BackColor = backColor;
            tbOctet3.BackColor = backColor;
            tbOctet4.BackColor = backColor;
            this.BackColor = backColor;
        }

        /// <summary>
        /// Child boxes do not follow the parent's Enabled here by themselves, so each one is set
        /// explicitly along with the colours.
        /// </summary>
        private void ucIPTextBox_EnabledChanged(object sender, EventArgs e)
        {
            this.ChangeBackgroundColor(this.Enabled);
            tbOctet1.Enabled = this.Enabled;
            tbOctet2.Enabled = this.Enabled;
            tbOctet3.Enabled = this.Enabled;
            tbOctet4.Enabled = this.Enabled;
        }

        private void tbOctet1_KeyDown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Down 1");
            this.isNum = this.isKeyNumeric(e, tbOctet1);
        }

        private void tbOctet1_KeyPress(object sender, KeyPressEventArgs e)
        {
            Console.WriteLine("Key Press 1 - " + e.KeyChar.ToString());
            this.carryNum = e.KeyChar.ToString();
            if (this.keySuppress)
            {
                e.Handled = true;
                Console.WriteLine("  - Key Suppressed");
            }
        }

        private void tbOctet1_KeyUp(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Up 1");
            if (!(tbOctet1.Text == this.num1))
            {
                this.num1 = tbOctet1.Text;
                this.IPEntryChanged();
            }
            // The focus move and the carry run on KeyUp, after KeyPress has already been
            // suppressed, so the typed digit lands only in the next box.
            if (this.jumpFwd)
            {
                int textLength;
                this.jumpFwd = false;
                this.isNum = false;
                tbOctet2.Focus();
                if (this.carryFwd)
                {
                    textLength = tbOctet2.TextLength;
                    // A full next box loses its first character to make room: carrying '7' into
                    // "255" gives "755". The caret sits after the carried digit.
                    if (textLength < 3)
                    {
                        tbOctet2.Text = this.carryNum + tbOctet2.Text;
                    }
                    else
                    {
                        tbOctet2.Text = this.carryNum + tbOctet2.Text.Substring(1, 2);
                    }
                    tbOctet2.SelectionStart = 1;
                    tbOctet2.SelectionLength = 0;
                }
                else if (this.selectAll)
                {
                    tbOctet2.SelectAll();
                }
                else
                {
                    tbOctet2.SelectionStart = 0;
                    tbOctet2.SelectionLength = 0;
                }
            }
        }

        private void tbOctet2_KeyDown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Down 2");
            this.isNum = this.isKeyNumeric(e, tbOctet2);
        }

        private void tbOctet2_KeyPress(object sender, KeyPressEventArgs e)
        {
            Console.WriteLine("Key Press 2 - " + e.KeyChar.ToString());
            this.carryNum = e.KeyChar.ToString();
            if (this.keySuppress)
            {
                e.Handled = true;
            }
        }

        private void tbOctet2_KeyUp(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Up 2");
            if (!(tbOctet2.Text == this.num2))
            {
                this.num2 = tbOctet2.Text;
                this.IPEntryChanged();
            }
            // tbOctet2 and tbOctet3 handle both directions; tbOctet1 handles only forward jumps
            // and tbOctet4 only backward jumps.
            if (this.jumpFwd)
            {
                int textLength;
                this.jumpFwd = false;
                this.isNum = false;
                tbOctet3.Focus();
                if (this.carryFwd)
                {
                    textLength = tbOctet3.TextLength;
                    if (textLength < 3)
                    {
                        tbOctet3.Text = this.carryNum + tbOctet3.Text;
                    }
                    else
                    {
                        tbOctet3.Text = this.carryNum + tbOctet3.Text.Substring(1, 2);
                    }
                    tbOctet3.SelectionStart = 1;
                    tbOctet3.SelectionLength = 0;
                }
                else if (this.selectAll)
                {
                    tbOctet3.SelectAll();
                }
                else
                {
                    tbOctet3.SelectionStart = 0;
                    tbOctet3.SelectionLength = 0;
                }
            }
            else if (this.jumpBack)
            {
                this.jumpBack = false;
                tbOctet1.Focus();
                if (this.selectAll)
                {
                    tbOctet1.SelectAll();
                }
                else
                {
                    // A backward jump from an arrow key puts the caret at the end of the previous
                    // box; a Backspace jump selects its whole text instead.
                    tbOctet1.SelectionStart = tbOctet1.Text.Length;
                    tbOctet1.SelectionLength = 0;
                }
            }
            if (!(tbOctet2.Text == this.num2))
            {
                this.num2 = tbOctet2.Text;
                this.IPEntryChanged();
            }
        }

        private void tbOctet3_KeyDown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Down 3");
            this.isNum = this.isKeyNumeric(e, tbOctet3);
        }

        private void tbOctet3_KeyPress(object sender, KeyPressEventArgs e)
        {
            Console.WriteLine("Key Press 3 - " + e.KeyChar.ToString());
            this.carryNum = e.KeyChar.ToString();
            if (this.keySuppress)
            {
                e.Handled = true;
            }
        }

        private void tbOctet3_KeyUp(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Up 3");
            if (!(tbOctet3.Text == this.num3))
            {
                this.num3 = tbOctet3.Text;
                this.IPEntryChanged();
            }
            if (this.jumpFwd)
            {
                int textLength;
                this.jumpFwd = false;
                this.isNum = false;
                tbOctet4.Focus();
                if (this.carryFwd)
                {
                    textLength = tbOctet4.TextLength;
                    if (textLength < 3)
                    {
                        tbOctet4.Text = this.carryNum + tbOctet4.Text;
                    }
                    else
                    {
                        tbOctet4.Text = this.carryNum + tbOctet4.Text.Substring(1, 2);
                    }
                    tbOctet4.SelectionStart = 1;
                    tbOctet4.SelectionLength = 0;
                }
                else if (this.selectAll)
                {
                    tbOctet4.SelectAll();
                }
                else
                {
                    tbOctet4.SelectionStart = 0;
                    tbOctet4.SelectionLength = 0;
                }
            }
            else if (this.jumpBack)
            {
                this.jumpBack = false;
                tbOctet2.Focus();
                if (this.selectAll)
                {
                    tbOctet2.SelectAll();
                }
                else
                {
                    tbOctet2.SelectionStart = tbOctet2.Text.Length;
                    tbOctet2.SelectionLength = 0;
                }
            }
        }

        private void tbOctet4_KeyDown(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Down 4");
            this.isNum = this.isKeyNumeric(e, tbOctet4);
        }

        private void tbOctet4_KeyPress(object sender, KeyPressEventArgs e)
        {
            Console.WriteLine("Key Press 4 - " + e.KeyChar.ToString());
            this.carryNum = e.KeyChar.ToString();
            if (this.keySuppress)
            {
                e.Handled = true;
            }
        }

        private void tbOctet4_KeyUp(object sender, KeyEventArgs e)
        {
            Console.WriteLine("Key Up 4");
            if (!(tbOctet4.Text == this.num4))
            {
                this.num4 = tbOctet4.Text;
                this.IPEntryChanged();
            }
            if (this.jumpBack)
            {
                this.jumpBack = false;
                tbOctet3.Focus();
                if (this.selectAll)
                {
                    tbOctet3.SelectAll();
                }
                else
                {
                    tbOctet3.SelectionStart = tbOctet3.Text.Length;
                    tbOctet3.SelectionLength = 0;
                }
            }
        }

        /// <summary>
        /// Each box is cleaned when it loses focus, e.g. "" becomes "0" and "300" becomes "255".
        /// This writes Text directly, raises no IPChanged and leaves num1 to num4 as they were.
        /// </summary>
        private void tbOctet1_Leave(object sender, EventArgs e)
        {
            tbOctet1.Text = this.CleanOctetString(tbOctet1.Text);
        }

        private void tbOctet2_Leave(object sender, EventArgs e)
        {
            tbOctet2.Text = this.CleanOctetString(tbOctet2.Text);
        }

        private void tbOctet3_Leave(object sender, EventArgs e)
        {
            tbOctet3.Text = this.CleanOctetString(tbOctet3.Text);
        }

        private void tbOctet4_Leave(object sender, EventArgs e)
        {
            tbOctet4.Text = this.CleanOctetString(tbOctet4.Text);
        }

        private void DecodeIPWord(uint ipword)
        {
            byte[] bytes = BitConverter.GetBytes(ipword);
            iPString = (((((bytes[3].ToString() + ".") + bytes[2].ToString()) + ".") + bytes[1].ToString()) + ".") + bytes[0].ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Keeps characters for which char.IsDigit is true, which includes non-ASCII Unicode
        /// digits, unlike the [0-9] pattern in CleanOctetString.
        /// </summary>
        private string ClearNonNumerics(string raw)
        {
            return new string((from c in raw
                where char.IsDigit(c)
                select c).ToArray<char>());
        }

        /// <summary>
        /// Lays out four borderless, centred boxes with tab order 0 to 3 and bold dot labels
        /// between them, and wires each box's KeyDown, KeyPress, KeyUp and Leave handlers plus the
        /// control's EnabledChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbOctet1 = new TextBox();
            this.tbOctet2 = new TextBox();
            this.tbOctet3 = new TextBox();
            this.tbOctet4 = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            base.SuspendLayout();
            this.tbOctet1.BorderStyle = BorderStyle.None;
            this.tbOctet1.Location = new Point(2, 2);
            this.tbOctet1.Margin = new Padding(2);
            this.tbOctet1.Name = "tbOctet1";
            this.tbOctet1.Size = new Size(0x2b, 13);
            this.tbOctet1.TabIndex = 0;
            this.tbOctet1.Text = "0";
            this.tbOctet1.TextAlign = HorizontalAlignment.Center;
            this.tbOctet1.KeyDown += new KeyEventHandler(this.tbOctet1_KeyDown);
            this.tbOctet1.KeyPress += new KeyPressEventHandler(this.tbOctet1_KeyPress);
            this.tbOctet1.KeyUp += new KeyEventHandler(this.tbOctet1_KeyUp);
            this.tbOctet1.Leave += new EventHandler(this.tbOctet1_Leave);
            this.tbOctet2.BorderStyle = BorderStyle.None;
            this.tbOctet2.Location = new Point(50, 2);
            this.tbOctet2.Margin = new Padding(2);
            this.tbOctet2.Name = "tbOctet2";
            this.tbOctet2.Size = new Size(0x2b, 13);
            this.tbOctet2.TabIndex = 1;
            this.tbOctet2.Text = "0";
            this.tbOctet2.TextAlign = HorizontalAlignment.Center;
            this.tbOctet2.KeyDown += new KeyEventHandler(this.tbOctet2_KeyDown);
            this.tbOctet2.KeyPress += new KeyPressEventHandler(this.tbOctet2_KeyPress);
            this.tbOctet2.KeyUp += new KeyEventHandler(this.tbOctet2_KeyUp);
            this.tbOctet2.Leave += new EventHandler(this.tbOctet2_Leave);
            this.tbOctet3.BorderStyle = BorderStyle.None;
            this.tbOctet3.Location = new Point(0x61, 2);
            this.tbOctet3.Margin = new Padding(2);
            this.tbOctet3.Name = "tbOctet3";
            this.tbOctet3.Size = new Size(0x2b, 13);
            this.tbOctet3.TabIndex = 2;
            this.tbOctet3.Text = "0";
            this.tbOctet3.TextAlign = HorizontalAlignment.Center;
            this.tbOctet3.KeyDown += new KeyEventHandler(this.tbOctet3_KeyDown);
            this.tbOctet3.KeyPress += new KeyPressEventHandler(this.tbOctet3_KeyPress);
            this.tbOctet3.KeyUp += new KeyEventHandler(this.tbOctet3_KeyUp);
            this.tbOctet3.Leave += new EventHandler(this.tbOctet3_Leave);
            this.tbOctet4.BorderStyle = BorderStyle.None;
            this.tbOctet4.Location = new Point(0x90, 2);
            this.tbOctet4.Margin = new Padding(2);
            this.tbOctet4.Name = "tbOctet4";
            this.tbOctet4.Size = new Size(0x2b, 13);
            this.tbOctet4.TabIndex = 3;
            this.tbOctet4.Text = "0";
            this.tbOctet4.TextAlign = HorizontalAlignment.Center;
            this.tbOctet4.KeyDown += new KeyEventHandler(this.tbOctet4_KeyDown);
            this.tbOctet4.KeyPress += new KeyPressEventHandler(this.tbOctet4_KeyPress);
            this.tbOctet4.KeyUp += new KeyEventHandler(this.tbOctet4_KeyUp);
            this.tbOctet4.Leave += new EventHandler(this.tbOctet4_Leave);
            this.label1.AutoSize = true;
            this.label1.BackColor = SystemColors.Window;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(0x2a, 1);
            this.label1.Margin = new Padding(2, 0, 2, 0);
            this.label1.MaximumSize = new Size(9, 15);
            this.label1.MinimumSize = new Size(9, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(9, 15);
            this.label1.TabIndex = 4;
            this.label1.Text = ".";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            this.label2.AutoSize = true;
            this.label2.BackColor = SystemColors.Window;
            this.label2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(0x59, 1);
            this.label2.Margin = new Padding(2, 0, 2, 0);
            this.label2.MaximumSize = new Size(9, 15);
            this.label2.MinimumSize = new Size(9, 15);
            this.label2.Name = "label2";
            this.label2.Size = new Size(9, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = ".";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            this.label3.AutoSize = true;
            this.label3.BackColor = SystemColors.Window;
            this.label3.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label3.Location = new Point(0x88, 1);
            this.label3.Margin = new Padding(2, 0, 2, 0);
            this.label3.MaximumSize = new Size(9, 15);
            this.label3.MinimumSize = new Size(9, 15);
            this.label3.Name = "label3";
            this.label3.Size = new Size(9, 15);
            this.label3.TabIndex = 6;
            this.label3.Text = ".";
            this.label3.TextAlign = ContentAlignment.MiddleCenter;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.Fixed3D;
            base.Controls.Add(this.label3);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.tbOctet4);
            base.Controls.Add(this.tbOctet3);
            base.Controls.Add(this.tbOctet2);
            base.Controls.Add(this.tbOctet1);
            base.Margin = new Padding(2);
            base.Name = "ucIPAddress";
            base.Size = new Size(0xbd, 0x12);
            base.EnabledChanged += new EventHandler(this.ucIPTextBox_EnabledChanged);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Invokes the event only when at least one handler is attached.
        /// </summary>
        private void IPEntryChanged()
        {
            if (this.IPChanged != null)
            {
                this.IPChanged();
            }
        }

        /// <summary>
        /// Classifies one key and sets the shared flags that the box's KeyPress and KeyUp act on;
        /// it returns true only for an unshifted top-row or keypad digit.
        /// </summary>
        private bool isKeyNumeric(KeyEventArgs e, TextBox TBox)
        {
            bool isNonNumeric = false;
            this.carryFwd = false;
            this.carryNum = "";
            this.keySuppress = false;
            this.selectAll = true;
            this.jumpFwd = false;
            this.jumpBack = false;
            if ((e.KeyCode < Keys.D0) || (e.KeyCode > Keys.D9))
            {
                if ((e.KeyCode < Keys.NumPad0) || (e.KeyCode > Keys.NumPad9))
                {
                    isNonNumeric = true;
                }
            }
            // Shift with a digit key types a symbol, so it counts as non-numeric.
            if (e.Modifiers == Keys.Shift)
            {
                isNonNumeric = true;
            }
            // A period, comma or keypad decimal jumps to the next box. If the caret is not at the
            // end, the text after it is cut off first, so "123" with the caret at 1 becomes "1".
            if ((e.KeyCode == Keys.OemPeriod) || ((e.KeyCode == Keys.Oemcomma) || (e.KeyCode == Keys.Decimal)))
            {
                int num;
                this.jumpFwd = true;
                if (TBox.TextLength != TBox.SelectionStart)
                {
                    num = TBox.SelectionStart;
                    TBox.Text = TBox.Text.Substring(0, num);
                    TBox.SelectionStart = num;
                }
            }
            if (e.KeyCode == Keys.Return)
            {
                this.jumpFwd = true;
            }
            // Arrow keys jump only from the edge of the text and set no select-all, so the caret
            // lands at the near edge of the neighbouring box.
            if ((e.KeyCode == Keys.Right) && (TBox.SelectionStart == TBox.Text.Length))
            {
                this.jumpFwd = true;
                this.selectAll = false;
            }
            if ((e.KeyCode == Keys.Back) && (TBox.Text.Length == 0))
            {
                this.jumpBack = true;
            }
            if (((e.KeyCode == Keys.Left) && (TBox.SelectionStart == 0)) && (TBox.SelectionLength == 0))
            {
                this.jumpBack = true;
                this.selectAll = false;
            }
            this.keySuppress = isNonNumeric;
            // Handles a full three-character box with no selection. A digit typed at the end is
            // suppressed here and carried into the next box on KeyUp. A digit typed elsewhere
            // removes the character at the caret so the typed one replaces it: "123" with the
            // caret at 1 and '9' typed becomes "13" and then "193".
            if ((TBox.Text.Length >= 3) && (TBox.SelectionLength == 0))
            {
                int num2;
                if (!isNonNumeric && (TBox.SelectionStart == TBox.Text.Length))
                {
                    this.jumpFwd = true;
                    this.carryFwd = true;
                    this.selectAll = false;
                    this.keySuppress = true;
                }
                else if (!isNonNumeric)
                {
                    this.selectAll = false;
                    num2 = TBox.SelectionStart;
                    TBox.Text = TBox.Text.Remove(num2, 1);
                    TBox.SelectionStart = num2;
                }
            }
            // Backspace is non-numeric but must reach the box on KeyPress, or deletion would be
            // blocked.
            if (e.KeyCode == Keys.Back)
            {
                this.keySuppress = false;
            }
            Console.WriteLine("isNum: " + isNonNumeric.ToString() + " keysuppress: " + this.keySuppress.ToString());
            return !isNonNumeric;
        }

        /// <summary>
        /// Parameterless handler type for IPChanged.
        /// </summary>
        public delegate void IPChangedEventHandler();
    }
}
