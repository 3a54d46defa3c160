using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Utilities
{
    /// <summary>
    /// Represents the possible modes the <see cref="LEDControl"/> can run in.
    /// </summary>
    public enum LEDMode
    {
        /// <summary>
        /// LED is always solid.
        /// </summary>
        Solid, 
        /// <summary>
        /// LED flashes when active.
        /// </summary>
        Flash, 
        /// <summary>
        /// LED alternates between two colors when active.
        /// </summary>
        Railroad
    }

    /// <summary>
    /// Represents an LED control that shades and highlights based on its state.
    /// </summary>
    public partial class LEDControl : UserControl
    {
        #region [ Members ]

        // Fields
        private bool on;
        private LEDMode mode;
        private ushort flashInterval;
        private Color primaryColor;
        private Color secondaryColor;
        private Color offColor;
        private float shadeFactor;
        private bool shade;
        private bool highlight;
        /// <summary>
        /// Toggled by the timer on every tick in all modes. Flash and Railroad read it, and Solid
        /// ignores it.
        /// </summary>
        private bool flashState;
        /// <summary>
        /// The reflection goes from white at alpha 180 in the centre to fully transparent white at
        /// the rim.
        /// </summary>
        private Color _reflectionColor = Color.FromArgb(180, Color.White);
        private Color[] _surroundColor = { Color.FromArgb(0, Color.White) };
        private Timer flashTimer;
        #endregion

        #region [ Properties ]

        /// <summary>
        /// Gets or sets the on/off state of the LED.
        /// </summary>
        public bool On
        {
            get
            {
                return on;
            }
            set
            {
                on = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the operating mode of the LED.
        /// </summary>
        public LEDMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the delay in milli-seconds between on/off states when flashing
        /// </summary>
        public ushort FlashInterval
        {
            get
            {
                return flashInterval;
            }
            set
            {
                flashInterval = value;
                // Must be at least 1, because System.Timers.Timer rejects an interval of zero. The
                // new interval takes effect on the running timer.
                flashTimer.Interval = flashInterval;                
            }
        }

        /// <summary>
        /// Gets or sets the primary color of the LED when turned on.
        /// </summary>
        public Color PrimaryColor
        {
            get
            {
                return primaryColor;
            }
            set
            {
                primaryColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the secondary color of the LED when turned on.
        /// </summary>
        public Color SecondaryColor
        {
            get
            {
                return secondaryColor;
            }
            set
            {
                secondaryColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the off color of the LED when turned off.
        /// </summary>
        public Color OffColor
        {
            get
            {
                return offColor;
            }
            set
            {
                offColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the amount that the edges of the LED get shaded based on its current state.
        /// </summary>
        public float ShadeFactor
        {
            get
            {
                return shadeFactor;
            }
            set
            {
                shadeFactor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the edges of the LED should get shaded based on its current state,
        /// </summary>
        public bool Shade
        {
            get
            {
                return shade;
            }
            set
            {
                shade = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether the center of the LED should get a reflected shine based on its current state.
        /// </summary>
        public bool Highlight
        {
            get
            {
                return highlight;
            }
            set
            {
                highlight = value;
                Invalidate();
            }
        }

        #endregion

        /// <summary>
        /// The constructor for the <see cref="LEDControl"/> object.
        /// </summary>
        public LEDControl()
        {
            InitializeComponent();
            mode = LEDMode.Solid;
            flashInterval = 500;
            primaryColor = Color.Lime;
            secondaryColor = Color.DarkGray;
            shade = true;
            highlight = false;
            // A factor of -0.4 scales each edge channel to 60%. For example, Lime (0,255,0)
            // becomes (0,153,0).
            shadeFactor = -0.4f;
            // set flag to enable high-performance, non-flickering user drawing
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // No SynchronizingObject is set, so Elapsed is raised on a thread-pool thread, not the
            // UI thread.
            flashTimer = new Timer();
            flashTimer.Interval = flashInterval;
            flashTimer.Elapsed += new ElapsedEventHandler(flashTimerElapsed);
            // The timer starts here and runs in every mode, so flashState keeps alternating even
            // while the LED is Solid or off.
            flashTimer.Enabled = true;
            Disposed += (sender, e) => flashTimer.Dispose();
        }

        public void FlashPulse()
        {
        }

        /// <summary>
        /// Occurs when the LED is painted.
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs"/> object containing routed event args.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The LED is drawn into an off-screen bitmap of the client size, then copied unscaled
            // at 0,0, so its pixels map one to one onto the control.
            Bitmap backBuffer = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);

            using (Graphics g = Graphics.FromImage(backBuffer))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                RedrawLED(g);
                e.Graphics.DrawImageUnscaled(backBuffer, 0, 0);
            }
            backBuffer.Dispose();
        }

        private void RedrawLED(Graphics g)
        {
            Color color;
            // A local copy lets Flash mode mask the lit state without changing On.
            bool _localOn = on;

            // In Flash mode the LED is lit only while flashState is true, so it is on for one
            // interval and off for the next.
            if (mode == LEDMode.Flash)
                _localOn = on && flashState;

            if (_localOn)
            {
                // While on, Railroad switches between the primary and secondary colours each
                // interval. When off, every mode shows offColor.
                if (mode == LEDMode.Railroad)
                    color = flashState ? primaryColor : secondaryColor;
                else
                    color = primaryColor;
            }
            else
            {
                color = offColor;
            }

            Color darkColor = ChangeColorBrightness(color, shadeFactor);
            // The diameter is the smaller padded side minus one, with a minimum of 1. The minus
            // one keeps the outline drawn along the right and bottom edges of r inside the area.
            // For example, 30x20 with no padding gives d = 19.
            int w = Width - (Padding.Left + Padding.Right);
            int h = Height - (Padding.Top + Padding.Bottom);
            int d = Math.Min(w, h);
            d = Math.Max(d - 1, 1);
            Rectangle r = new Rectangle(Padding.Left, Padding.Top, d, d);

            // The base fill uses the dark colour. The gradient drawn next fades from the full
            // colour at the centre to transparent at the rim, which leaves the edges dark.
            if (shade)
                using (SolidBrush fill = new SolidBrush(darkColor))
                    g.FillEllipse(fill, r);
            else
                using (SolidBrush fill = new SolidBrush(color))
                    g.FillEllipse(fill, r);

            if (shade)
            {
                // create a path in which to draw the object
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(r);

                // draw shaded led 
                PathGradientBrush brush = new PathGradientBrush(path);
                brush.CenterColor = color;
                brush.SurroundColors = new Color[] { Color.FromArgb(0, color) };
                g.FillEllipse(brush, r);

                if (highlight)
                {
                    //Ellipse rectangle modifiers
                    int _modifier = Convert.ToInt32(d * 0.15F);
                    int _wrHeight = Convert.ToInt32(r.Width * 0.8F);
                    //Ellipse rectangle
                    Rectangle _reflectionRectangle = new Rectangle(r.X - _modifier, r.Y - _modifier, _wrHeight, _wrHeight);
                    //Path for reflection ellipse
                    GraphicsPath _reflectionPath = new GraphicsPath();
                    _reflectionPath.AddEllipse(_reflectionRectangle);
                    //Brush for reflection
                    PathGradientBrush _reflectionBrush = new PathGradientBrush(path);
                    _reflectionBrush.CenterColor = _reflectionColor;
                    _reflectionBrush.SurroundColors = _surroundColor;
                    //Drawing reflection
                    g.FillEllipse(_reflectionBrush, _reflectionRectangle);
                    _reflectionBrush.Dispose();
                    _reflectionPath.Dispose();
                }
                brush.Dispose();
                path.Dispose();
            }

            g.SetClip(ClientRectangle);
            using (Pen outline = new Pen(Color.Black, 1))
                g.DrawEllipse(outline, r);
        }

        private void flashTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Each tick flips the phase, so a full flash cycle lasts two intervals. The default of
            // 500 ms gives one on/off cycle per second.
            flashState = !flashState;
            Invalidate();
        }

        /// <summary>
        /// Shades the color provided using the correction factor provided.
        /// </summary>
        /// <param name="color"><see cref="Color"/> to shade.</param>
        /// <param name="correctionFactor"><see cref="float"/> factor used to shade the color (from 0.0 to 1.0 for positive, 0.0 to -1.0 for negative).</param>
        public static Color ChangeColorBrightness(Color color, float correctionFactor)
        {
            float red = (float)color.R;
            float green = (float)color.G;
            float blue = (float)color.B;

            // A negative factor scales the channels toward black, and a positive factor blends
            // them toward white. Alpha is kept. Keep the factor within -1 to 1, because outside
            // that range channels leave 0-255 and Color.FromArgb throws.
            if (correctionFactor < 0f)
            {
                correctionFactor = 1f + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                // Example: factor 0.5 on (100,0,200) gives (177.5, 127.5, 227.5), which truncates
                // to (177,127,227).
                red = (255f - red) * correctionFactor + red;
                green = (255f - green) * correctionFactor + green;
                blue = (255f - blue) * correctionFactor + blue;
            }

            // The (int) casts truncate toward zero, never round.
            return Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
        }
    }
}
