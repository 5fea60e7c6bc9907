namespace RalsaVan
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// This custom defined button control paints circular button with specified colors and has capability to draw gradient.
    /// This button also provides support for Hover, Click and Outline colors in addition to gradient colors. 
    /// </summary>
    public class RoundButton : Button
    {
        #region Attributes

        /// <summary>
        /// Rebuilt in the BackColor setter and again on every paint, so it only ever holds the
        /// current BackColor.
        /// </summary>
        System.Drawing.Brush m_BackgroundBrush;
         //Normal background brushes/colors
        Color m_BaseColor;
        Color m_GradientColor;
        /// <summary>
        /// The gradient spans the client rectangle at creation time, so this brush is rebuilt
        /// whenever the control is resized.
        /// </summary>
        LinearGradientBrush m_BaseBrush;

        //On Hover background brushes/colors
        Color m_HoverBaseColor;
        Color m_HoverGradientColor;
        LinearGradientBrush m_HoverBrush;

        //On Click background brushes/colors
        Color m_ClickBaseColor;
        Color m_ClickGradientColor;
        LinearGradientBrush m_ClickBrush;

        /// <summary>
        /// This always refers to one of m_BaseBrush, m_HoverBrush or m_ClickBrush and owns nothing
        /// itself, so it must never be disposed directly.
        /// </summary>
        LinearGradientBrush m_BrushToDrawControlWith;

        //Colors and figures for pen 
        Color m_PenColor;
        float m_PenWidth;
        /// <summary>
        /// Half of PenWidth, set by the constructor and the PenWidth setter.
        /// </summary>
        float m_PenWidthOffset;
        Pen m_Pen;

        //Colors and figures for pen to be used when button is disabled
        Color m_PenDisabledColor;
        Pen m_PenDisabled;

        //color to be used to pain control when control is disabled
        Color m_BaseDisabledColor;
        System.Drawing.Brush m_BaseDisabledBrush;

        //Angle of the gradient line within the control
        float m_GradientAngle;

        //Color to be used to paint text and its position 
        Color m_TextColor;
        System.Drawing.Brush m_TextColorBrush;
        Point m_TextOffset;

        //Point where to place glyph
        Point m_GlyphLocation;

        //glyph size
        Size m_GlyphSize;

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constuctor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RoundButton()
            : base()
        {
            //Set default control look and feel
            InitializeComponent();
            // Size is set before any brush is built because each gradient brush spans
            // ClientRectangle as it is when the brush is created.
            Size = new Size(48, 48);

            //Set default gradient angle
            m_GradientAngle = 90.0f;

            //Set default base and gradient colors and brushes
            m_BaseColor = Color.DodgerBlue;
            m_GradientColor = Color.PaleTurquoise;
            // The angle must be assigned before the three gradient brushes are created, since each
            // brush takes it only at construction. The Resize that Size raised has already built
            // brushes from the empty colours, and those are released first.
            if (m_BaseBrush != null)
                m_BaseBrush.Dispose();
            m_BaseBrush = new LinearGradientBrush(this.ClientRectangle, m_BaseColor, m_GradientColor, m_GradientAngle);

            //set default on hover base and gradient colors and brushes
            m_HoverBaseColor = Color.Yellow;
            m_HoverGradientColor = Color.Orange;
            if (m_HoverBrush != null)
                m_HoverBrush.Dispose();
            m_HoverBrush = new LinearGradientBrush(this.ClientRectangle, m_HoverBaseColor, m_HoverGradientColor, m_GradientAngle);

            //Set default on click base and gradient colors and brushes
            m_ClickBaseColor = Color.LimeGreen;
            m_ClickGradientColor = Color.DarkGreen;
            if (m_ClickBrush != null)
                m_ClickBrush.Dispose();
            m_ClickBrush = new LinearGradientBrush(this.ClientRectangle, m_ClickBaseColor, m_ClickGradientColor, m_GradientAngle);

            //Set default colors, size, and brush for pen to be used when button is enabled
            m_PenColor = Color.Black;
            m_PenWidth = 3.0f;
            m_Pen = new Pen(m_PenColor, m_PenWidth);
            m_PenWidthOffset = m_PenWidth / 2.0f;

            //set default location for text and glyph and sizes for glyph
            m_TextOffset = new Point(Width / 2, Height / 2);
            // At the default 48x48 size, the text and the glyph both start at (24, 24) and the
            // glyph is 24x24, so the glyph fills the lower-right quarter.
            m_GlyphLocation = new Point(Width / 2, Height / 2);
            m_GlyphSize = new Size(Width / 2, Height / 2);

            //Set default text color and brush
            m_TextColor = Color.Black;
            m_TextColorBrush = new SolidBrush(m_TextColor);

            //set default colors for disabled button
            m_PenDisabledColor = Color.Gray;
            // The disabled pen takes m_PenWidth now, and the PenWidth setter rebuilds it.
            m_PenDisabled = new Pen(m_PenDisabledColor, m_PenWidth);
            m_BaseDisabledColor = Color.LightGray;
            m_BaseDisabledBrush = new SolidBrush(m_BaseDisabledColor);

            //Set default brush to be used to paint the control when it is enabled
            m_BrushToDrawControlWith = m_BaseBrush;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Overridden backcolor property.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get { return (base.BackColor); }
            set
            {
                // The old brush is disposed before it is replaced so its GDI handle is released.
                if (m_BackgroundBrush != null)
                    m_BackgroundBrush.Dispose();
                base.BackColor = value;
                m_BackgroundBrush = new SolidBrush(this.BackColor);
                this.Invalidate();
            }
        }

        /// <summary>
        /// On paint method is used to paint the control based on the current setting of the control.
        /// Custom paint enables designer to choose the colors used to form gradient effect. It also
        /// provides much more flixibility to designer for control look and feel.
        /// </summary>
        /// <param name="pe">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.CompositingQuality = CompositingQuality.HighQuality;

            //Crate and paint the outer background of the control first
            if (m_BackgroundBrush != null)
                m_BackgroundBrush.Dispose();
            m_BackgroundBrush = new SolidBrush(this.BackColor);
            // Starting at -1 and adding 1 covers every pixel of the client area, so the corners
            // outside the circle show BackColor.
            g.FillRectangle(m_BackgroundBrush, -1, -1, Width + 1, Height + 1);
            m_BackgroundBrush.Dispose();

            //Choose how to paint the control based on the current setting 
            if (!this.Enabled)
            {
                // A disabled button returns early, so neither the glyph nor the text is drawn.
                g.FillEllipse(m_BaseDisabledBrush, m_PenWidthOffset, m_PenWidthOffset, Width - (m_PenWidthOffset * 2), Height - (m_PenWidthOffset * 2));
                // An outline with bounds w covers w + 1 pixels, so subtracting 1 keeps its right
                // and bottom edge inside. With width 48 and offset 1.5, the fill is 45 wide and
                // the outline bounds are 44.
                g.DrawEllipse(m_PenDisabled, m_PenWidthOffset, m_PenWidthOffset, Width - (m_PenWidthOffset * 2) - 1, Height - (m_PenWidthOffset * 2) - 1);
                return;
            }
            else
            {
                // Which brush is used here is chosen by the mouse and focus handlers below.
                g.FillEllipse(m_BrushToDrawControlWith, m_PenWidthOffset, m_PenWidthOffset, Width - (m_PenWidthOffset * 2), Height - (m_PenWidthOffset * 2));
                g.DrawEllipse(m_Pen, m_PenWidthOffset, m_PenWidthOffset, Width - (m_PenWidthOffset * 2) - 1, Height - (m_PenWidthOffset * 2) - 1);
            }

            //If there is any glyph associated with the button, paint it first
            if (Image != null)
            {
                // The image is scaled to fit GlyphSize whatever its own size is.
                Rectangle rect = new Rectangle(m_GlyphLocation, m_GlyphSize);
                g.DrawImage(Image, rect);
            }

            //Paint the text of the control at expected location
            g.DrawString(this.Text, this.Font, m_TextColorBrush, m_TextOffset);
        }

        #endregion 

        #region Setters and Getters

        /// <summary>
        /// The base color of the control.  
        /// </summary>
        public Color BaseColor
        {
            get
            {
                return m_BaseColor;
            }
            set
            {
                // The gradient brush cannot change colour, so it is disposed and rebuilt with the
                // new base colour.
                if (m_BaseBrush != null)
                    m_BaseBrush.Dispose();
                m_BaseColor = value;
                m_BaseBrush = new LinearGradientBrush(this.ClientRectangle, m_BaseColor, m_GradientColor, m_GradientAngle);
                // The paint brush is reassigned because it may still refer to the brush that was
                // just disposed.
                m_BrushToDrawControlWith = m_BaseBrush;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Base disabled color of the control
        /// </summary>
        public Color BaseDisabledColor
        {
            get
            {
                return m_BaseDisabledColor;
            }
            set
            {
                if (m_BaseDisabledBrush != null)
                    m_BaseDisabledBrush.Dispose();
                m_BaseDisabledColor = value;
                m_BaseDisabledBrush = new SolidBrush(m_BaseDisabledColor);
                // This also returns the control to its normal gradient, even though only the
                // disabled brush changed.
                m_BrushToDrawControlWith = m_BaseBrush;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The gradient color of the control
        /// </summary>
        public Color GradientColor
        {
            get { return m_GradientColor; }
            set
            {
                if (m_BaseBrush != null)
                    m_BaseBrush.Dispose();
                m_GradientColor = value;
                m_BaseBrush = new LinearGradientBrush(this.ClientRectangle, m_BaseColor, m_GradientColor, m_GradientAngle);
                m_BrushToDrawControlWith = m_BaseBrush;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The base color when mouse is hovering on the control
        /// </summary>
        public Color HoverBaseColor
        {
            get
            {
                return m_HoverBaseColor;
            }
            set
            {
                if (m_HoverBrush != null)
                    m_HoverBrush.Dispose();
                m_HoverBaseColor = value;
                m_HoverBrush = new LinearGradientBrush(this.ClientRectangle, m_HoverBaseColor, m_HoverGradientColor, m_GradientAngle);
                // The paint brush may refer to the hover brush that was just disposed, so it is
                // reset to the base brush. The hover look then returns only on the next mouse or
                // focus event.
                m_BrushToDrawControlWith = m_BaseBrush;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gradient color when mouse is hovering on the control
        /// </summary>
        public Color HoverGradientColor
        {
            get { return m_HoverGradientColor; }
            set
            {
                if (m_HoverBrush != null)
                    m_HoverBrush.Dispose();
                m_HoverGradientColor = value;
                m_HoverBrush = new LinearGradientBrush(this.ClientRectangle, m_HoverBaseColor, m_HoverGradientColor, m_GradientAngle);
                m_BrushToDrawControlWith = m_BaseBrush;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Base color when the control is clicked
        /// </summary>
        public Color ClickBaseColor
        {
            get
            {
                return m_ClickBaseColor;
            }
            set
            {
                if (m_ClickBrush != null)
                    m_ClickBrush.Dispose();
                m_ClickBaseColor = value;
                m_ClickBrush = new LinearGradientBrush(this.ClientRectangle, m_ClickBaseColor, m_ClickGradientColor, m_GradientAngle);
                // The same reset applies here. A control being clicked shows its base gradient
                // until the next mouse event.
                m_BrushToDrawControlWith = m_BaseBrush;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gradient Color when control is clicked
        /// </summary>
        public Color ClickGradientColor
        {
            get { return m_ClickGradientColor; }
            set
            {
                if (m_ClickBrush != null)
                    m_ClickBrush.Dispose();
                m_ClickGradientColor = value;
                m_ClickBrush = new LinearGradientBrush(this.ClientRectangle, m_ClickBaseColor, m_ClickGradientColor, m_GradientAngle);
                m_BrushToDrawControlWith = m_BaseBrush;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Pen Color of the control
        /// </summary>
        public Color PenColor
        {
            get { return m_PenColor; }
            set
            {
                if (m_Pen != null)
                    m_Pen.Dispose();
                m_PenColor = value;
                m_Pen = new Pen(m_PenColor, m_PenWidth);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Pen Color if the control is disabled
        /// </summary>
        public Color PenDisabledColor
        {
            get
            {
                return m_PenDisabledColor;
            }
            set
            {
                if (m_PenDisabled != null)
                    m_PenDisabled.Dispose();
                m_PenDisabledColor = value;
                m_PenDisabled = new Pen(m_PenDisabledColor, m_PenWidth);
                this.Invalidate();
            }
        }

        /// <summary>
        /// The border width of the control
        /// </summary>
        public float PenWidth
        {
            get { return m_PenWidth; }
            set
            {
                if (m_Pen != null)
                    m_Pen.Dispose();
                m_PenWidth = value;
                // Both pens are rebuilt, so the disabled outline matches the inset below too.
                m_Pen = new Pen(m_PenColor, m_PenWidth);
                if (m_PenDisabled != null)
                    m_PenDisabled.Dispose();
                m_PenDisabled = new Pen(m_PenDisabledColor, m_PenWidth);
                // The ellipse is inset by half the pen width because the stroke is centred on the
                // path. A width of 3 gives an inset of 1.5.
                m_PenWidthOffset = m_PenWidth / 2.0f;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The angle at which gradient will be drawn
        /// </summary>
        public float GradientAngle
        {
            get { return m_GradientAngle; }
            // The brushes take the angle only when built, so they are rebuilt and repainted as on
            // a resize.
            set
            {
                m_GradientAngle = value;
                RoundButton_Resize(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The color of text to be drawn on the control
        /// </summary>
        public Color TextColor
        {
            get { return m_TextColor; }
            set
            {
                if (m_TextColorBrush != null)
                    m_TextColorBrush.Dispose();
                m_TextColor = value;
                m_TextColorBrush = new SolidBrush(m_TextColor);
                this.Invalidate();
            }
        }

        /// <summary>
        /// The location to draw the text
        /// </summary>
        public Point TextOffset
        {
            get { return m_TextOffset; }
            set
            {
                m_TextOffset = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The location of glyph to be found on the control
        /// </summary>
        public Point GlyphLocation
        {
            get { return m_GlyphLocation; }
            set { m_GlyphLocation = value; this.Invalidate(); }
        }

        /// <summary>
        /// Size of the glyph
        /// </summary>
        public Size GlyphSize
        {
            get { return m_GlyphSize; }
            set { m_GlyphSize = value; this.Invalidate(); }
        }

        #endregion Setters and Getters

        #region Event Handlers

        /// <summary>
        /// The event handler to set the control base color and gradient when mouse enters the control.
        /// This event handler intern invalidates the control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoundButton_MouseEnter(object sender, EventArgs e)
        {
            // Hovering and keyboard focus share the hover brush.
            m_BrushToDrawControlWith = m_HoverBrush;
            this.Invalidate();
        }

        /// <summary>
        /// The event handler to set the control base color and gradient when mouse leaves the control.
        /// This event handler intern invalidates the control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoundButton_MouseLeave(object sender, EventArgs e)
        {
            m_BrushToDrawControlWith = m_BaseBrush;
            this.Invalidate();
        }


        /// <summary>
        /// The event handler to set the control base color and gradient when control gets the focus. 
        /// This event handler intern invalidates the control. This happens when user presses tab or
        /// shift-tab to navigate among controls placed on the container. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoundButton_Enter(object sender, EventArgs e)
        {
            m_BrushToDrawControlWith = m_HoverBrush;
            this.Invalidate();
        }

        /// <summary>
        /// The event handler to set the controlbase color and gradient when control loses the focus. 
        /// This happens when user presses tab or shift-tab to navigate among controls placed on the container. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoundButton_Leave(object sender, EventArgs e)
        {
            m_BrushToDrawControlWith = m_BaseBrush;
            this.Invalidate();
        }

        /// <summary>
        /// The event handler to set the control base color and gradient when control has been clicked with the mouse.
        /// This happens when user moves the mouse over the control and presses the left button. This event handler intern invalidates the control. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoundButton_MouseDown(object sender, MouseEventArgs e)
        {
            // Pressing any mouse button, not only the left one, shows the click brush.
            m_BrushToDrawControlWith = m_ClickBrush;
            this.Invalidate();
        }
        /// <summary>
        /// The event handler to set the control base color and gradient when left mouse button is releaseand.
        /// This happens when user moves the mouse over the control and releases the left button. 
        /// This event handler intern invalidates the control. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RoundButton_MouseUp(object sender, MouseEventArgs e)
        {
            // After release the pointer is normally still over the control, so the hover brush is
            // shown again instead of the base brush.
            m_BrushToDrawControlWith = m_HoverBrush;
            this.Invalidate();
        }
        #endregion Event Handlers

        private void RoundButton_Resize(object sender, EventArgs e)
        {
            Invalidate();
            // A gradient can't span a control with no area; the brushes are rebuilt once it has one.
            if (Width <= 0 || Height <= 0)
                return;
            // The setters are re-run with their current values so each gradient is rebuilt to the
            // new client rectangle. Each setter also pairs in the matching gradient colour, and
            // this leaves the base brush selected.
            BaseColor = m_BaseColor;
            HoverBaseColor = m_HoverBaseColor;
            ClickBaseColor = m_ClickBaseColor;
        }

        /// <summary>
        /// Dispose method for the control
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The designer components, then the brushes and pens this button made.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                m_BaseBrush.Dispose();
                m_HoverBrush.Dispose();
                m_ClickBrush.Dispose();
                m_Pen.Dispose();
                m_PenDisabled.Dispose();
                m_BaseDisabledBrush.Dispose();
                m_TextColorBrush.Dispose();
                if (m_BackgroundBrush != null)
                    m_BackgroundBrush.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RoundButton
            // 
            this.Enter += new System.EventHandler(this.RoundButton_Enter);
            this.Leave += new System.EventHandler(this.RoundButton_Leave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RoundButton_MouseDown);
            this.MouseEnter += new System.EventHandler(this.RoundButton_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.RoundButton_MouseLeave);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RoundButton_MouseUp);
            this.Resize += new System.EventHandler(this.RoundButton_Resize);
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

    }
    
}
