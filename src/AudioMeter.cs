namespace RalsaVan
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Two bars, left and right, rise from the bottom edge with heights proportional to LeftValue
    /// and RightValue within Min..Max. Every setter clamps and repaints, and none raises an event.
    /// </summary>
    public class AudioMeter : UserControl
    {

        //constants
        public enum ControlOrientation
        {
            OR_VERTICAL = 0,
            OR_HORIZONTAL = 1
        }

        private System.ComponentModel.IContainer components = null;

        //colors
        private Color m_colorLowColor = Color.Green;
        private Color m_colorMidColor = Color.Yellow;
        private Color m_colorHighColor = Color.Red;
        private Color m_colorOutlineColor = Color.Goldenrod;

        //sizes
        private int m_intMeterOutlineSize = 1;

        //values
        private long m_lngMaxValue = 32768;
        private long m_lngMinValue = 0;
        private int m_intMeterWidth = 3;
        private long m_lngLeftValue = 16384;
        private long m_lngRightValue = 16384;

        //control orientation
        private ControlOrientation m_enumControlOrientation;

        public AudioMeter()
        {
            InitializeComponent();
            EnableDoubleBuffering();
        }

        //method used to blend two colors
        private static Color Blend(Color colSourceColor, Color colDestColor, int Percentage)
        {

            // Percentage 0 gives the source color and 100 the destination. Integer division
            // truncates, so R going from 0 toward 255 at 90 gives 229. Percentage must stay within
            // 0..100, or a component can leave 0..255 and Color.FromArgb throws. Alpha is dropped,
            // so the result is always opaque.
            int Red = colSourceColor.R + (((colDestColor.R - colSourceColor.R) * Percentage) / 100);
            int Green = colSourceColor.G + (((colDestColor.G - colSourceColor.G) * Percentage) / 100);
            int Blue = colSourceColor.B + (((colDestColor.B - colSourceColor.B) * Percentage) / 100);

            return Color.FromArgb(Red, Green, Blue);
        }

        //property accessors

        public long LeftValue
        {
            get { return m_lngLeftValue; }
            set
            {
                // Values outside Min..Max are clamped rather than rejected.
                if (value < m_lngMinValue) { value = m_lngMinValue; }
                if (value > m_lngMaxValue) { value = m_lngMaxValue; }
                
                m_lngLeftValue = value;

                this.Invalidate();

            }
        }

        public long RightValue
        {
            get { return m_lngRightValue; }
            set
            {
                if (value < m_lngMinValue) { value = m_lngMinValue; }
                if (value > m_lngMaxValue) { value = m_lngMaxValue; }

                m_lngRightValue = value;

                this.Invalidate();
            }
        }

        public long Min
        {
            get { return m_lngMinValue; }
            set {
                // Min never passes Max, and both values are pulled up to it, so Min <= value <=
                // Max keeps holding.
                if (value > m_lngMaxValue) { value = m_lngMaxValue; }
                if (m_lngLeftValue < value) { m_lngLeftValue = value; }
                if (m_lngRightValue < value) { m_lngRightValue = value; }
                m_lngMinValue = value;

                this.Invalidate();
            }
        }

        public long Max
        {
            get { return m_lngMaxValue; }
            set
            {
                // Mirrors Min: Max never drops below Min, and values above it are pulled down.
                if (value < m_lngMinValue) { value = m_lngMinValue; }
                if (m_lngLeftValue > value) { m_lngLeftValue = value; }
                if (m_lngRightValue > value) { m_lngRightValue = value; }
                m_lngMaxValue = value;

                this.Invalidate();
            }
        }

        public int MeterWidth
        {
            get { return m_intMeterWidth; }
            set {
                m_intMeterWidth = value;

                this.Invalidate();
            }
        }

        public ControlOrientation Orientation
        {
            get { return m_enumControlOrientation; }
            set {
                m_enumControlOrientation = value;

                this.Invalidate();
            }
        }

        public Color LowColor
        {
            get { return m_colorLowColor; }
            set {
                m_colorLowColor = value;

                this.Invalidate();
            }
        }

        public Color MidColor
        {
            get { return m_colorMidColor; }
            set {
                m_colorMidColor = value;

                this.Invalidate();
            }
        }


        public Color HighColor
        {
            get { return m_colorHighColor; }
            set {
                m_colorHighColor = value;

                this.Invalidate();
            }
        }

        public Color OutlineColor
        {
            get { return m_colorOutlineColor; }
            set {
                m_colorOutlineColor = value;

                this.Invalidate();
            }
        }

        public int MeterOutlineSize
        {
            get { return m_intMeterOutlineSize; }
            set {
                m_intMeterOutlineSize = value;

                this.Invalidate();
            }
        }

        //"main" methods of the control

        private void EnableDoubleBuffering()
        {
            // Set the value of the double-buffering style bits to true.

            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
               ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
               ControlStyles.DoubleBuffer, true);
            // Applies the style bits to a window handle that may already exist.
            this.UpdateStyles();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A control with no area has nothing to draw, and the gradient brush can't span it.
            if (this.Width <= 0 || this.Height <= 0) { return; }

            Pen PenOutline = new Pen(m_colorOutlineColor);
            PenOutline.Width = m_intMeterOutlineSize;

            Rectangle LeftRecImage = new Rectangle();

            Rectangle RightRecImage = new Rectangle();

            Rectangle BackgroundRec = new Rectangle();

            // The +1 keeps the divisor above zero when Min equals Max and keeps a full-scale value
            // just under full height. With the defaults, 16384 / 32769 is about 0.49998, so at
            // height 88 the bar is 43 pixels after truncation.
            float fltDifference = ((m_lngMaxValue - m_lngMinValue) + 1);
            float fltLeftRatio = ((m_lngLeftValue - m_lngMinValue) / fltDifference);
            float fltRightRatio = ((m_lngRightValue - m_lngMinValue) / fltDifference);

            long lngLeftHeight = (long)(this.Height * fltLeftRatio);
            long lngRightHeight = (long)(this.Height * fltRightRatio);

            // The left bar starts two meter widths left of centre and the right bar one width
            // right of it, leaving a gap of one width. At width 88 with MeterWidth 3, the left bar
            // is at x 38 and the right bar at x 47.
            long lngLeftMeterPosition = (this.Width / 2) - (m_intMeterWidth * 2);
            long lngRightMeterPosition = (this.Width / 2) + (m_intMeterWidth);

            // DrawRectangle covers one pixel more than its width and height, so bars are measured
            // up from Height - 1 to keep the outline's bottom edge inside the control.
            long lngBottom = this.Height - 1;

            LeftRecImage.X = (int)lngLeftMeterPosition;
            LeftRecImage.Y = (int)(lngBottom-lngLeftHeight);
            LeftRecImage.Width = m_intMeterWidth;
            LeftRecImage.Height = (int)(lngLeftHeight);

            RightRecImage.X = (int)lngRightMeterPosition;
            RightRecImage.Y = (int)(lngBottom - lngRightHeight);
            RightRecImage.Width = m_intMeterWidth;
            RightRecImage.Height = (int)(lngRightHeight);

            // The vertical gradient runs top to bottom: position 0 is mostly HighColor, 0.25 is
            // mostly MidColor, and 1.0 is pure LowColor, since blending a color with itself
            // returns it.
            Color ColorOne = Blend(m_colorMidColor, m_colorHighColor, (90));
            Color ColorTwo = Blend(m_colorLowColor, m_colorMidColor, (90));

            Color[] interpolationColors = new Color[3];

            interpolationColors[0] = ColorOne;
            interpolationColors[1] = ColorTwo;
            interpolationColors[2] = Blend(m_colorLowColor, m_colorLowColor, (90));

            float[] fltPositions = new float[3];

            // Position 0 keeps the array default of 0. GDI+ needs the first position at 0 and the
            // last at 1, or setting InterpolationColors throws.
            fltPositions[1] = 0.25F;
            fltPositions[2] = 1.0F;

            ColorBlend blend = new ColorBlend();

            blend.Colors = interpolationColors;
            blend.Positions = fltPositions;

            //Draw outline
            e.Graphics.DrawRectangle(PenOutline, LeftRecImage);
            e.Graphics.DrawRectangle(PenOutline, RightRecImage);

            // Moves the fill one pixel inside the outline at the top and left and ends it one
            // pixel short of the right and bottom lines, so the outline stays visible on all four
            // sides.
            LeftRecImage.X++;
            RightRecImage.X++;
            LeftRecImage.Y++;
            RightRecImage.Y++;
            LeftRecImage.Width--;
            RightRecImage.Width--;
            LeftRecImage.Height--;
            RightRecImage.Height--;

            BackgroundRec.X = 0;
            BackgroundRec.Width = this.Width;
            BackgroundRec.Y = 0;
            BackgroundRec.Height = this.Height;

            // The brush spans the whole control, not the bar, so each color is tied to a height in
            // the control and a low bar shows only low colors. The two constructor colors are
            // replaced by the interpolation blend.
            LinearGradientBrush BackgroundGradient = new LinearGradientBrush(BackgroundRec, 
                this.BackColor, 
                Blend(this.BackColor, this.BackColor, 10), 
                LinearGradientMode.Vertical);

            BackgroundGradient.InterpolationColors = blend;

            e.Graphics.FillRectangle(BackgroundGradient, LeftRecImage);
            e.Graphics.FillRectangle(BackgroundGradient, RightRecImage);

            PenOutline.Dispose();
            BackgroundGradient.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            this.Invalidate();

            base.OnResize(e);
        }

        protected override void OnMove(EventArgs e)
        {
            this.Invalidate();

            base.OnMove(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AudioMeter";
            this.Size = new System.Drawing.Size(88, 88);
            this.ResumeLayout(false);
        }
    }
}
