namespace RalsaVan
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// A square or round marker whose opacity follows PaintValue. InputValue, OutputValue and
    /// PaintValue are three linked scales: setting any one of them, or any range bound, recomputes
    /// the other two linearly between their minimums and maximums.
    /// </summary>
    public class BeatMarker : UserControl, IPlayMarker
    {
        //constants
        public enum MarkerStyles
        {
            MS_SQUARE = 0,
            MS_ROUND = 1
        }

        //colors
        private System.Drawing.Color m_BackgroundColorA;
        private System.Drawing.Color m_BackgroundColorB;
        private System.Drawing.Color m_BorderColorA;
        private System.Drawing.Color m_BorderColorB;
        private System.Drawing.Color m_MarkerColorA;
        private System.Drawing.Color m_MarkerColorB;

        //sizes
        private float m_BorderWidth;
        private float m_MarkerSize;
        private float m_WholeNoteMarkerWidth;
        private float m_WholeNoteSubdivision;
        private float m_NoteHeight;

        //enumerators
        private int m_MarkerStyle;

        //flags
        private bool m_DrawBackground;
        private bool m_DrawBorder;
        private bool m_DrawMarker;

        //values    
        private int m_InputValue;
        private int m_OutputValue;
        private int m_PaintValue;
        private int m_InputMinimum;
        private int m_InputMaximum;
        private int m_InputDifference;
        private float m_InputToOutputRatio;
        private float m_InputToPaintRatio;
        private int m_OutputMinimum;
        private int m_OutputMaximum;
        private int m_OutputDifference;
        private int m_PaintMinimum;
        private int m_PaintMaximum;
        private int m_PaintDifference;

        private System.ComponentModel.IContainer components = null;

        public BeatMarker()
	    {
            InitializeComponent();
            // Together with CreateParams and the empty OnPaintBackground, nothing is erased before
            // DrawControl draws.
            this.SetStyle( ControlStyles.SupportsTransparentBackColor, true);
            InitControl();

	    }

        //method called when the control is initialized
        private void InitControl()
        {
            //set default values
            m_MarkerStyle = (int) MarkerStyles.MS_SQUARE;

            m_BorderWidth = 8;
            m_MarkerSize = 20;

            m_DrawBackground = false;
            m_DrawBorder = true;
            m_DrawMarker = true;

            // The defaults agree with each other: input at its maximum 9 maps to output maximum
            // 117 and paint maximum 255. The difference and ratio fields stay 0 until the first
            // value or range setter calls CalculateDifferencesAndRatios.
            m_InputValue = 9;
            m_OutputValue = 117;
            m_PaintValue = 255;
            m_InputMinimum = 1;
            m_InputMaximum = 9;
            m_OutputMinimum = 13;
            m_OutputMaximum = 117;
            m_PaintMinimum = 127;
            m_PaintMaximum = 255;

            //colors
            m_BackgroundColorA = System.Drawing.Color.DimGray;
            m_BackgroundColorB = System.Drawing.Color.LightGray;
            m_BorderColorA = System.Drawing.Color.MidnightBlue;
            m_BorderColorB = System.Drawing.Color.Black;
            m_MarkerColorA = System.Drawing.Color.RoyalBlue;
            m_MarkerColorB = System.Drawing.Color.SeaGreen;
        }

        //public properties

        #region colors
        public Color BackgroundColorA
        {
            get { return m_BackgroundColorA; }
            set { m_BackgroundColorA = value; this.Invalidate(); }
        }

        public Color BackgroundColorB
        {
            get { return m_BackgroundColorB; }
            set { m_BackgroundColorB = value; this.Invalidate(); }
        }

        public Color BorderColorA
        {
            get { return m_BorderColorA; }
            set { m_BorderColorA = value; this.Invalidate(); }
        }

        public Color BorderColorB
        {
            get { return m_BorderColorB; }
            set { m_BorderColorB = value; this.Invalidate(); }
        }

        public Color MarkerColorA
        {
            get { return m_MarkerColorA; }
            set { m_MarkerColorA = value; this.Invalidate(); }
        }

        public Color MarkerColorB
        {
            get { return m_MarkerColorB; }
            set { m_MarkerColorB = value; this.Invalidate(); }
        }
        #endregion

        #region sizes

        public float BorderWidth
        {
            get { return m_BorderWidth; }
            set { m_BorderWidth = value; this.Invalidate(); }
        }

        public float MarkerSize
        {
            get { return m_MarkerSize; }
            set { m_MarkerSize = value; this.Invalidate(); }
        }
        #endregion

        #region enumerators
        /// <summary>
        /// Stored as an int. Only 0 (square) and 1 (round) draw a marker; any other number leaves
        /// it out.
        /// </summary>
        public int MarkerStyle
        {
            get { return m_MarkerStyle; }
            set { m_MarkerStyle = value; this.Invalidate(); }
        }
        #endregion

        #region flags
        public bool DrawBackground
        {
            get { return m_DrawBackground; }
            set { m_DrawBackground = value; this.Invalidate(); }
        }
        
        public bool DrawBorder
        {
            get { return m_DrawBorder; }
            set { m_DrawBorder = value; this.Invalidate(); }
        }
        
        public bool DrawMarker
        {
            get { return m_DrawMarker; }
            set { m_DrawMarker = value; this.Invalidate(); }
        }
        #endregion

        #region inputproperties

        public float WholeNoteMarkerWidth
        {
            get { return m_WholeNoteMarkerWidth; }
            set { m_WholeNoteMarkerWidth = value;}
        }

        public float WholeNoteSubdivision
        {
            get { return m_WholeNoteSubdivision; }
            // Clamped to 1..64.
            set { if(value < 1) {value = 1; } if(value > 64) {value = 64; } 
                m_WholeNoteSubdivision = value; this.Invalidate(); }
        }
        
        public float NoteHeight
        {
	        get { return m_NoteHeight; }
	        set { m_NoteHeight = value; this.Invalidate(); }
        }

        #endregion

        #region values

        /// <summary>
        /// RefreshProperties.Repaint makes the property grid reread every property, which is needed
        /// because setting one value changes the other two. DefaultValue keeps the designer from
        /// serializing the default.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue(typeof(int), "9")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int InputValue
        {
            get { return m_InputValue; }
            set {
                if (value < m_InputMinimum) { value = m_InputMinimum; }
                if (value > m_InputMaximum) { value = m_InputMaximum; }

                // Stored before InputValueChange, which derives output and paint from the new
                // input.
                m_InputValue = value;
                InputValueChange();
                this.Invalidate();
            }
        }

        [DefaultValue(typeof(int), "117")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public int OutputValue
        {
            get { return m_OutputValue; }
            set
            {
                if (value < m_OutputMinimum) { value = m_OutputMinimum; }
                if (value > m_OutputMaximum) { value = m_OutputMaximum; }
                m_OutputValue = value;
                OutputValueChange();
                this.Invalidate();
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(typeof(int), "255")]
        [NotifyParentProperty(true)]
        public int PaintValue
        {
            get { return m_PaintValue; }
            set {
                if (value < m_PaintMinimum) { value = m_PaintMinimum; }
                if (value > m_PaintMaximum) { value = m_PaintMaximum; }
                m_PaintValue = value;
                PaintValueChange();
                this.Invalidate();
            }
        }

        [DefaultValue(typeof(int), "1")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public int InputMinimum
        {
            get { return m_InputMinimum; }
            set
            {
                // The same rules hold for every range bound: a minimum never passes its maximum,
                // the current value is pulled inside the range, and the other two values are then
                // recomputed from this scale.
                if (value > m_InputMaximum) { value = m_InputMaximum; }
                if (m_InputValue < value) { m_InputValue = value; }
                m_InputMinimum = value;
                InputValueChange();
                this.Invalidate();
            }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(typeof(int), "9")]
        public int InputMaximum
        {
            get { return m_InputMaximum; }
            set
            {
                if (value < m_InputMinimum) { value = m_InputMinimum; }
                if (m_InputValue > value) { m_InputValue = value; }
                m_InputMaximum = value;
                InputValueChange();
                this.Invalidate();
            }
        }

        [DefaultValue(typeof(int), "13")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int OutputMinimum
        {
            get { return m_OutputMinimum; }
            set
            {
                if (value > m_OutputMaximum) { value = m_OutputMaximum; }
                if (m_OutputValue < value) { m_OutputValue = value; }
                m_OutputMinimum = value;
                OutputValueChange();
                this.Invalidate();
            }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(typeof(int), "117")]
        public int OutputMaximum
        {
            get { return m_OutputMaximum; }
            set
            {
                if (value < m_OutputMinimum) { value = m_OutputMinimum; }
                if (m_OutputValue > value) { m_OutputValue = value; }
                m_OutputMaximum = value;
                OutputValueChange();
                this.Invalidate();
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(typeof(int), "127")]
        [NotifyParentProperty(true)]
        public int PaintMinimum
        {
            get { return m_PaintMinimum; }
            set
            {
                if (value > m_PaintMaximum) { value = m_PaintMaximum; }
                if (m_PaintValue < value) { m_PaintValue = value; }
                m_PaintMinimum = value;
                PaintValueChange();
                this.Invalidate();
            }
        }

        [DefaultValue(typeof(int), "255")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public int PaintMaximum
        {
            get { return m_PaintMaximum; }
            set
            {
                if (value < m_PaintMinimum) { value = m_PaintMinimum; }
                if (m_PaintValue > value) { m_PaintValue = value; }
                m_PaintMaximum = value;
                PaintValueChange();
                this.Invalidate();
            }
        }

        #endregion

        #region value change methods

        private void CalculateDifferencesAndRatios()
        {
            try
            {
                //find difference
                m_InputDifference = Math.Abs(m_InputMaximum - m_InputMinimum);
                m_OutputDifference = Math.Abs(m_OutputMaximum - m_OutputMinimum);
                m_PaintDifference = Math.Abs(m_PaintMaximum - m_PaintMinimum);

                //find ratio; an input range of one value has nothing to scale, so its ratios are 0
                m_InputToOutputRatio = (m_InputDifference == 0) ? 0 : (float) m_OutputDifference / m_InputDifference;
                // With the defaults, input 1..9 (difference 8), output 13..117 (104) and paint
                // 127..255 (128) give ratios of 13 and 16.
                m_InputToPaintRatio = (m_InputDifference == 0) ? 0 : (float) m_PaintDifference / m_InputDifference;
            }
            catch { }
      }

        private void InputValueChange()
        {
            CalculateDifferencesAndRatios();

            //doing value conversions
            m_OutputValue = m_OutputMinimum + (int) Math.Round((m_InputValue - m_InputMinimum) * m_InputToOutputRatio);
            m_PaintValue = m_PaintMinimum + (int) Math.Round((m_InputValue - m_InputMinimum) * m_InputToPaintRatio);
        }

        private void OutputValueChange()
        {
            CalculateDifferencesAndRatios();

            //doing value conversions; with a ratio of 0 (a range of one value) the input minimum is used
            m_InputValue = (m_InputToOutputRatio == 0) ? m_InputMinimum : (int) Math.Round((m_OutputValue - m_OutputMinimum) / m_InputToOutputRatio) + m_InputMinimum;
            // Paint is derived from the rounded input rather than directly from the output, so it
            // moves only in input steps.
            m_PaintValue = m_PaintMinimum + (int) Math.Round((m_InputValue - m_InputMinimum) * m_InputToPaintRatio);
        }

        private void PaintValueChange()
        {
            CalculateDifferencesAndRatios();

            //doing value conversions; with a ratio of 0 (a range of one value) the input minimum is used
            m_InputValue = (m_InputToPaintRatio == 0) ? m_InputMinimum : (int) Math.Round((m_PaintValue - m_PaintMinimum) / m_InputToPaintRatio) + m_InputMinimum;
            m_OutputValue = m_OutputMinimum + (int) Math.Round((m_InputValue - m_InputMinimum) * m_InputToOutputRatio);
        }


        #endregion

        #region public methods

        //a general method for drawing the control.  
        //basically it will draw everything sepecified, according to the properties of this control
        public void DrawControl(Graphics g)
        {
            //define rendering quality
            g.SmoothingMode = SmoothingMode.HighSpeed;

            #region draw background
            if (m_DrawBackground)
            {
                Brush BackBrushA = new SolidBrush(m_BackgroundColorA);

                g.FillRectangle(BackBrushA, 0, 0, this.Width, this.Height);
                BackBrushA.Dispose();
            }
            #endregion

            #region draw border
            if (m_DrawBorder)
            {
                Brush BorderBrushA = new SolidBrush(m_BorderColorA);

                // Four strips of BorderWidth run along the top, left, right and bottom edges, all
                // inside the control, overlapping at the corners.
                g.FillRectangle(BorderBrushA, 0, 0, this.Width, m_BorderWidth);
                g.FillRectangle(BorderBrushA, 0, 0, m_BorderWidth, this.Height);
                g.FillRectangle(BorderBrushA, this.Width - m_BorderWidth, 0, m_BorderWidth, this.Height);
                g.FillRectangle(BorderBrushA, 0, this.Height - m_BorderWidth, this.Width, m_BorderWidth);
                BorderBrushA.Dispose();
            }
            #endregion

            #region draw marker
            if (m_DrawMarker)
            {
                // Alpha comes from PaintValue. Color.FromArgb throws unless it lies within 0..255,
                // so the paint range must stay inside that span. The default 127..255 runs from
                // about half to fully opaque.
                Brush MarkerBrushA = new SolidBrush(Color.FromArgb(m_PaintValue,m_MarkerColorA));

                // Width / 2 is integer division done before the float subtraction. At 64 × 64 with
                // MarkerSize 20, the marker spans 22..42 on both axes.
                float fltMarkerX = (this.Width / 2) - (m_MarkerSize / 2);
                float fltMarkerY = (this.Height / 2) - (m_MarkerSize / 2);

                //draw the control based on the style
                switch (m_MarkerStyle)
                {
                    case (int) MarkerStyles.MS_SQUARE:
                        g.FillRectangle(MarkerBrushA, fltMarkerX, fltMarkerY, m_MarkerSize, m_MarkerSize);
                        break;
                    case (int) MarkerStyles.MS_ROUND:
                        g.FillEllipse(MarkerBrushA, fltMarkerX, fltMarkerY, m_MarkerSize, m_MarkerSize);
                        break;
                    default:
                        break;
                }
                MarkerBrushA.Dispose();
            }
            #endregion
        }
        #endregion

        #region control painting methods

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20;
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs pea)
        {
            // base.OnPaint isn't called, so handlers attached to Paint don't run.
            DrawControl(pea.Graphics);
        }

        /// <summary>
        /// Left empty, so nothing is erased before DrawControl. With DrawBackground false, only the
        /// border and marker cover what lies beneath.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pea)
        {
        }

        protected override void OnResize(System.EventArgs e)
        {
            // Border and marker positions depend on Width and Height, so a resize needs a full
            // redraw.
            this.Invalidate();
            base.OnResize(e);
        }

        #endregion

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
            this.Name = "BeatMarker";
            this.Size = new System.Drawing.Size(64, 64);
            this.ResumeLayout(false);
        }
    }
}
