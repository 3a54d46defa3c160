using System;
using System.Drawing;
using System.Windows.Forms;

namespace DTMBase
{
    /// <summary>
    /// The observe view the FT variants share. Everything reaches the gateway through the parent
    /// communication DTM, so the answers come later: each refresh tick asks the DTM for the up
    /// connection (while it is closed) or for new status (while it is open), and shows the values
    /// of the last answers as a list of items.
    /// </summary>
    public abstract class ParentLinkObserveUC : ObserveUC
    {
        // Ticks left before the up connection is asked for again while it stays closed.
        private int connectRetryTicks;

        private PictureBox picDevice;
        private Label lblDeviceName;
        private Label lblStatus;
        private ListView lstStatus;
        private Button cmdClose;

        /// <summary>
        /// The view edits nothing, so Init does not ask for the data-set lock.
        /// </summary>
        protected ParentLinkObserveUC()
            : base(requestLock: false, dropDtmOnFormClosing: true)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DTM's link through its parent is open.
        /// </summary>
        protected abstract bool UpConnectionOpen { get; }

        /// <summary>
        /// Asks the DTM to open the link through its parent.
        /// </summary>
        protected abstract void RequestUpConnection();

        /// <summary>
        /// Asks the DTM for new status; the answers arrive later.
        /// </summary>
        protected abstract void RequestStatusUpdates();

        /// <summary>
        /// Adds, with AddItem, what the last answers left in the DTM.
        /// </summary>
        protected abstract void ShowValues();

        private void InitializeComponent()
        {
            picDevice = new PictureBox() { Location = new Point(8, 8), Size = new Size(48, 48), SizeMode = PictureBoxSizeMode.Zoom };
            lblDeviceName = new Label() { Location = new Point(64, 10), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            lblStatus = new Label() { Location = new Point(64, 34), AutoSize = true, Text = "Offline" };
            Panel panelTop = new Panel() { Dock = DockStyle.Top, Height = 64 };
            panelTop.Controls.AddRange(new Control[] { picDevice, lblDeviceName, lblStatus });

            cmdClose = new Button() { Text = "Close", Size = new Size(90, 28), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            Panel panelBottom = new Panel() { Dock = DockStyle.Bottom, Height = 40 };
            cmdClose.Location = new Point(panelBottom.Width - cmdClose.Width - 8, 6);
            cmdClose.Click += new EventHandler(cmdClose_Click);
            panelBottom.Controls.Add(cmdClose);

            lstStatus = new ListView() { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            lstStatus.Columns.Add("Item", 200);
            lstStatus.Columns.Add("Value", 260);

            this.Controls.Add(lstStatus);
            this.Controls.Add(panelTop);
            this.Controls.Add(panelBottom);
            this.MinimumSize = new Size(480, 360);
            this.Size = new Size(480, 360);
            this.Name = GetType().Name;
        }

        protected override void InitialSetup()
        {
            picDevice.Image = Dtm.DeviceImage;
            lblDeviceName.Text = Dtm.DTMDeviceConfig.LongName + " - " + Dtm.DTMDeviceConfig.GetParameterItemValue("IpAddress");
            connectRetryTicks = 0;
        }

        /// <summary>
        /// Shows what the last answers left in the DTM, then asks for the next ones.
        /// </summary>
        protected override void RefreshValues()
        {
            bool upOpen = UpConnectionOpen;
            lblStatus.Text = (Dtm.DTMState == DTMState.Online && upOpen) ? "Online" : (upOpen ? "Connected" : "Offline");
            lstStatus.BeginUpdate();
            lstStatus.Items.Clear();
            ShowValues();
            lstStatus.EndUpdate();

            if (upOpen)
            {
                RequestStatusUpdates();
                return;
            }
            // A connect answer can take a while (a device that does not answer), so a closed
            // connection is asked for again every 5 ticks only.
            if (connectRetryTicks <= 0)
            {
                LogInfoEvent("PeriodicRefresh - requesting the up connection");
                RequestUpConnection();
                connectRetryTicks = 5;
            }
            connectRetryTicks--;
        }

        protected void AddItem(string name, string value)
        {
            lstStatus.Items.Add(new ListViewItem(new string[] { name, value ?? "-" }));
        }
    }
}
