using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace RalsaVan
{
    /// <summary>
    /// The BeatRuler panel is an gapless horizontal arrangement of "measure panels" where
    /// a measure panel represents a musical beat measure containing a set of markers laid
    /// out at subdivisions of the measure. This type of look can be a very good visual
    /// representation of beat positions in a speedy dynamic beat track. The panel is very
    /// customizable in terms of appearance. Similar to the TbeatDisplay control but greatly
    /// enhanced in terms of capabilities.
    /// </summary>
    public class BeatRuler : UserControl
    {
        /// <summary>
        /// Set max number of markers to prevent inssanely high values.
        /// </summary>
        private const int MAX_NUMBER_OF_MARKERS = 1000;

        /// <summary>
        /// Set max number of subdivisions to prevent inssanely high values.
        /// </summary>
        private const int MAX_NUMBER_OF_SUBDIVISIONS = 100;

        /// <summary>
        /// ARGB color for background gradient color start.
        /// </summary>
        private Color m_BackgroundColorA;

        /// <summary>
        /// ARGB color for background gradient color end.
        /// </summary>
        private Color m_BackgroundColorB;

        /// <summary>
        /// ARGB color for odd panel gradient color start.
        /// </summary>
        private Color m_PanelOddColorA;

        /// <summary>
        /// ARGB color for odd panel gradient color end.
        /// </summary>
        private Color m_PanelOddColorB;

        /// <summary>
        /// ARGB color for even panel gradient color start.
        /// </summary>
        private Color m_PanelEvenColorA;

        /// <summary>
        /// ARGB color for even panel gradient color end.
        /// </summary>
        private Color m_PanelEvenColorB;

        /// <summary>
        /// ARGB color for odd measure markers.
        /// </summary>
        private Color m_MarkerOddColor;

        /// <summary>
        /// ARGB color for odd measure subdivision markers.
        /// </summary>
        private Color m_MarkerOddSubdivisionColor;

        /// <summary>
        /// ARGB color for odd measure number texts.
        /// </summary>
        private Color m_MarkerOddNumberColor;

        /// <summary>
        /// ARGB color for even measure markers.
        /// </summary>
        private Color m_MarkerEvenColor;

        /// <summary>
        /// ARGB color for even measure subdivision markers.
        /// </summary>
        private Color m_MarkerEvenSubdivisionColor;

        /// <summary>
        /// ARGB color for even measure number texts.
        /// </summary>
        private Color m_MarkerEvenNumberColor;

        /// <summary>
        /// ARGB color for current beat marker in dynamic beat tracks.
        /// </summary>
        private Color m_CurrentBeatMarkerColor;

        /// <summary>
        /// Starts panel display from this mesure number (1-based).
        /// </summary>
        private int m_MeasureDisplayStart;

        /// <summary>
        /// Ends panel display at this mesure number (1-based).
        /// </summary>
        private int m_MeasureDisplayEnd;

        /// <summary>
        /// Number of measure display panels.
        /// </summary>
        private int m_MeasureCount;

        /// <summary>
        /// Each measure panel is subdivided in this number of subdivisions.
        /// </summary>
        private int m_MeasureSubdivisionTickCount;

        /// <summary>
        /// Font used for displaying measure numbers
        /// </summary>
        private Font m_MeasureNumberFont;

        /// <summary>
        /// Font size for measure numbers.
        /// </summary>
        private int m_MeasureNumberFontSize;

        /// <summary>
        /// Measure marker pen width.
        /// </summary>
        private float m_MeasureMarkerWidth;

        /// <summary>
        /// Measure marker subdivision pen width.
        /// </summary>
        private float m_MeasureMarkerSubdivisionWidth;

        /// <summary>
        /// Measure panel width.
        /// </summary>
        private float m_MeasureWidth;

        /// <summary>
        /// Measure subdivision width.
        /// </summary>
        private float m_MeasureSubdivisionWidth;

        /// <summary>
        /// X offset for measure number marker text.
        /// </summary>
        private float m_MeasureNumberMarkerXOffset;

        /// <summary>
        /// Y offset for measure number marker text.
        /// </summary>
        private float m_MeasureNumberMarkerYOffset;


        /// <summary>
        /// Display measure markers.
        /// </summary>
        private bool m_DisplayMarkers;

        /// <summary>
        /// Display subdivision markers.
        /// </summary>
        private bool m_DisplayMarkerSubdivisions;

        /// <summary>
        /// Display measure numbers.
        /// </summary>
        private bool m_DisplayMarkerNumbers;
        
        /// <summary>
        /// To get an alternate color effect, odd panels with a different color.
        /// No borders but configurable padding.
        /// </summary>
        private bool m_DisplayOddPanels;

        /// <summary>
        /// To get an alternate color effect, even panels with a different color.
        /// No borders but configurable padding.
        /// </summary>
        private bool m_DisplayEvenPanels;

        /// <summary>
        /// Top padding for odd panels. Top, left, right, bottom padding all set to 
        /// same value by Padding property set.
        /// </summary>
        private int m_PanelOddTopPadding;

        /// <summary>
        /// Left padding for odd panels. Top, left, right, bottom padding all set to 
        /// same value by Padding property set.
        /// </summary>
        private int m_PanelOddLeftPadding;

        /// <summary>
        /// Right padding for odd panels. Top, left, right, bottom padding all set to 
        /// Same value by Padding property set.
        /// </summary>
        private int m_PanelOddRightPadding;

        /// <summary>
        /// Bottom padding for odd panels. Top, left, right, bottom padding all set to 
        /// same value by Padding property set.
        /// </summary>
        private int m_PanelOddBottomPadding;
        
        /// <summary>
        /// Top padding for even panels. Top, left, right, bottom padding all set to 
        /// same value by Padding property set.
        /// </summary>
        private int m_PanelEvenTopPadding;
        
        /// <summary>
        /// Left padding for even panels. Top, left, right, bottom padding all set to 
        /// same value by Padding property set.
        /// </summary>
        private int m_PanelEvenLeftPadding;
        
        /// <summary>
        /// Right padding for even panels. Top, left, right, bottom padding all set to 
        /// same value by Padding property set.
        /// </summary>
        private int m_PanelEvenRightPadding;
        
        /// <summary>
        /// Bottom padding for even panels. Top, left, right, bottom padding all set to 
        /// same value by Padding property set.
        /// </summary>
        private int m_PanelEvenBottomPadding;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Use default constructor to set up the class instance by calling the InitControl()
        /// member function.
        /// </summary>
        public BeatRuler()
        {
            // Designer settings are applied first so that InitControl can set the defaults
            // afterwards, including Height and Width.
            InitializeComponent();
            InitControl();
        }

        /// <summary>
        /// Set up the property default values for the class instance.
        /// </summary>
        private void InitControl()
        {
            // Defaults: four measures, each split into eight subdivision ticks.
            m_MeasureCount = 4;
            m_MeasureSubdivisionTickCount = 8;

            m_MeasureDisplayStart = 1;
            // The display range starts as the whole ruler, so measures 1 to 4 are all drawn.
            m_MeasureDisplayEnd = m_MeasureCount;

            m_MeasureMarkerWidth = 3;
            m_MeasureMarkerSubdivisionWidth = 1.5f;

            m_DisplayMarkers = true;
            m_DisplayMarkerSubdivisions = true;
            m_DisplayMarkerNumbers = true;

            m_DisplayOddPanels = false;
            m_DisplayEvenPanels = false;
            m_BackgroundColorA = Color.SeaShell;
            m_BackgroundColorB = Color.AliceBlue;
            m_PanelOddColorA = Color.DimGray;
            m_PanelOddColorB = Color.Gray;
            m_MarkerOddColor = Color.Navy;
            m_MarkerOddSubdivisionColor = Color.RoyalBlue;
            m_MarkerOddNumberColor = Color.Silver;
            m_PanelEvenColorA = Color.BlanchedAlmond;
            m_PanelEvenColorB = Color.LightGray;
            m_MarkerEvenColor = Color.DarkGreen;
            m_MarkerEvenSubdivisionColor = Color.SeaGreen;
            m_MarkerEvenNumberColor = Color.DarkBlue;

            // PanelPadding writes all eight odd and even padding fields, so each one starts at 8.
            PanelPadding = 8;
            Height = 48;
            Width = 256;

            m_MeasureNumberFontSize = 10;
            // Drawing uses only this Font object. MeasureNumberFontSize stores a number and does
            // not rebuild the font, so a new size has to come in through MeasureNumberFont.
            m_MeasureNumberFont = new Font("Courier New", m_MeasureNumberFontSize);
        }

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

        public Color PanelOddColorA
        {
            get { return m_PanelOddColorA; }
            set { m_PanelOddColorA = value; this.Invalidate(); }
        }

        public Color PanelOddColorB
        {
            get { return m_PanelOddColorB; }
            set { m_PanelOddColorB = value; this.Invalidate(); }
        }

        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(Color), "BlanchedAlmond")]
        public Color PanelEvenColorA
        {
            get { return m_PanelEvenColorA; }
            set { m_PanelEvenColorA = value; this.Invalidate(); }
        }

        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(Color), "LightGray")]
        public Color PanelEvenColorB
        {
            get { return m_PanelEvenColorB; }
            set { m_PanelEvenColorB = value; this.Invalidate(); }
        }

        public Color MarkerOddColor
        {
            get { return m_MarkerOddColor; }
            set { m_MarkerOddColor = value; this.Invalidate(); }
        }

        public Color MarkerOddSubdivisionColor
        {
            get { return m_MarkerOddSubdivisionColor; }
            set { m_MarkerOddSubdivisionColor = value; this.Invalidate(); }
        }

        public Color MarkerOddNumberColor
        {
            get { return m_MarkerOddNumberColor; }
            set { m_MarkerOddNumberColor = value; this.Invalidate(); }
        }

        public Color MarkerEvenColor
        {
            get { return m_MarkerEvenColor; }
            set { m_MarkerEvenColor = value; this.Invalidate(); }
        }

        public Color MarkerEvenSubdivisionColor
        {
            get { return m_MarkerEvenSubdivisionColor; }
            set { m_MarkerEvenSubdivisionColor = value; this.Invalidate(); }
        }

        public Color MarkerEvenNumberColor
        {
            get { return m_MarkerEvenNumberColor; }
            set { m_MarkerEvenNumberColor = value; this.Invalidate(); }
        }

        public Color CurrentBeatMarkerColor
        {
            get { return m_CurrentBeatMarkerColor; }
            set { m_CurrentBeatMarkerColor = value; this.Invalidate(); }
        }


        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(Font), "Courier New, 10pt")]
        public Font MeasureNumberFont
        {
            get { return m_MeasureNumberFont; }
            set { m_MeasureNumberFont = value; this.Invalidate(); }
        }

        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(int), "10")]
        public int MeasureNumberFontSize
        {
            get { return m_MeasureNumberFontSize; }
            set { m_MeasureNumberFontSize = value; this.Invalidate(); }
        }

        public float MeasureMarkerWidth
        {
            get { return m_MeasureMarkerWidth; }
            set { m_MeasureMarkerWidth = value; this.Invalidate(); }
        }

        public float MeasureMarkerSubdivisionWidth
        {
            get { return m_MeasureMarkerSubdivisionWidth; }
            set { m_MeasureMarkerSubdivisionWidth = value; this.Invalidate(); }
        }
        
        /// <summary>
        /// Read only. DrawControl recomputes it on each paint, so it holds the value from the last
        /// paint.
        /// </summary>
        public float MeasureWidth
        {
            get { return m_MeasureWidth; }
        }

        /// <summary>
        /// Read only and set during painting. Example: a measure width of 62.5 with 8 ticks gives
        /// 7.8125.
        /// </summary>
        public float MeasureSubdivisionWidth
        {
            get { return m_MeasureSubdivisionWidth; }
        }

        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(float), "0")]
        public float MeasureNumberMarkerXOffset
        {
            get { return m_MeasureNumberMarkerXOffset; }
            set { m_MeasureNumberMarkerXOffset = value; this.Invalidate(); }
        }

        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(float), "0")]
        public float MeasureNumberMarkerYOffset
        {
            get { return m_MeasureNumberMarkerYOffset; }
            set { m_MeasureNumberMarkerYOffset = value; this.Invalidate(); }
        }

        /// <summary>
        /// Clamped to the range 1 to MeasureCount. The upper clamp runs last, so when MeasureCount
        /// is 0 the stored start becomes 0.
        /// </summary>
        public int MeasureDisplayStart
        {
            get { return m_MeasureDisplayStart; }
            set
            {
                // The range is not checked against MeasureDisplayEnd, so start may end up above
                // the current end.
                if (value < 1)
                {
                    value = 1;
                }
                if (value > m_MeasureCount)
                {
                    value = m_MeasureCount;
                }
                m_MeasureDisplayStart = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Clamped to the range MeasureDisplayStart to MeasureCount. The upper clamp runs last and
        /// wins when start is above count.
        /// </summary>
        public int MeasureDisplayEnd
        {
            get { return m_MeasureDisplayEnd; }
            set
            {
                if (value < m_MeasureDisplayStart)
                {
                    value = m_MeasureDisplayStart;
                }
                if (value > m_MeasureCount)
                {
                    value = m_MeasureCount;
                }
                m_MeasureDisplayEnd = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Clamped to the range 0 to MAX_NUMBER_OF_MARKERS. A smaller count also pulls
        /// MeasureDisplayEnd down, but MeasureDisplayStart is not adjusted.
        /// </summary>
        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(int), "4")]
        public int MeasureCount
        {
            get { return m_MeasureCount; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > MAX_NUMBER_OF_MARKERS)
                {
                    value = MAX_NUMBER_OF_MARKERS;
                }
                // This compares against the end before the count is stored, so the end never
                // points past the new count.
                if (value < m_MeasureDisplayEnd)
                {
                    m_MeasureDisplayEnd = value;
                }
                m_MeasureCount = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Clamped to the range 0 to MAX_NUMBER_OF_SUBDIVISIONS.
        /// </summary>
        [NotifyParentProperty(true), RefreshProperties(RefreshProperties.Repaint), DefaultValue(typeof(int), "8")]
        public int MeasureSubdivisionsTickCount
        {
            get { return m_MeasureSubdivisionTickCount; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > MAX_NUMBER_OF_SUBDIVISIONS)
                {
                    value = MAX_NUMBER_OF_SUBDIVISIONS;
                }
                m_MeasureSubdivisionTickCount = value;
                this.Invalidate();
            }
        }

        public bool DisplayMarkers
        {
            get { return m_DisplayMarkers; }
            set { m_DisplayMarkers = value; this.Invalidate(); }
        }

        public bool DisplayMarkerSubdivisions
        {
            get { return m_DisplayMarkerSubdivisions; }
            set { m_DisplayMarkerSubdivisions = value; this.Invalidate(); }
        }

        public bool DisplayMarkerNumbers
        {
            get { return m_DisplayMarkerNumbers; }
            set { m_DisplayMarkerNumbers = value; this.Invalidate(); }
        }

        public bool DisplayOddPanels
        {
            get { return m_DisplayOddPanels; }
            set { m_DisplayOddPanels = value; this.Invalidate(); }
        }

        public bool DisplayEvenPanels
        {
            get { return m_DisplayEvenPanels; }
            set { m_DisplayEvenPanels = value; this.Invalidate(); }
        }


        public int PanelOddTopPadding
        {
            get { return m_PanelOddTopPadding; }
            set { m_PanelOddTopPadding = value; this.Invalidate(); }
        }

        public int PanelOddLeftPadding
        {
            get { return m_PanelOddLeftPadding; }
            set { m_PanelOddLeftPadding = value; this.Invalidate(); }
        }

        public int PanelOddRightPadding
        {
            get { return m_PanelOddRightPadding; }
            set { m_PanelOddRightPadding = value; this.Invalidate(); }
        }

        public int PanelOddBottomPadding
        {
            get { return m_PanelOddBottomPadding; }
            set { m_PanelOddBottomPadding = value; this.Invalidate(); }
        }

        /// <summary>
        /// Setting this writes all four odd paddings. Getting it returns only the top padding.
        /// </summary>
        public int PanelOddPadding
        {
            get { return m_PanelOddTopPadding; }
            set 
            {
                m_PanelOddTopPadding = value;
                m_PanelOddLeftPadding = value;
                m_PanelOddRightPadding = value;
                m_PanelOddBottomPadding = value;
                this.Invalidate();
            }
        }

        public int PanelEvenTopPadding
        {
            get { return m_PanelEvenTopPadding; }
            set { m_PanelEvenTopPadding = value; this.Invalidate(); }
        }

        public int PanelEvenLeftPadding
        {
            get { return m_PanelEvenLeftPadding; }
            set { m_PanelEvenLeftPadding = value; this.Invalidate(); }
        }

        public int PanelEvenRightPadding
        {
            get { return m_PanelEvenRightPadding; }
            set { m_PanelEvenRightPadding = value; this.Invalidate(); }
        }

        public int PanelEvenBottomPadding
        {
            get { return m_PanelEvenBottomPadding; }
            set { m_PanelEvenBottomPadding = value; this.Invalidate(); }
        }

        /// <summary>
        /// Setting this writes all four even paddings. Getting it returns only the top padding.
        /// </summary>
        public int PanelEvenPadding
        {
            get { return m_PanelEvenTopPadding; }
            set
            {
                m_PanelEvenTopPadding = value;
                m_PanelEvenLeftPadding = value;
                m_PanelEvenRightPadding = value;
                m_PanelEvenBottomPadding = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Setting this writes all eight odd and even paddings. Getting it returns only the odd top
        /// padding.
        /// </summary>
        public int PanelPadding
        {
            get { return m_PanelOddTopPadding; }
            set
            {
                m_PanelOddTopPadding = value;
                m_PanelOddLeftPadding = value;
                m_PanelOddRightPadding = value;
                m_PanelOddBottomPadding = value;
                m_PanelEvenTopPadding = value;
                m_PanelEvenLeftPadding = value;
                m_PanelEvenRightPadding = value;
                m_PanelEvenBottomPadding = value;

                this.Invalidate();
            }
        }
                

        public void DrawControl(Graphics g)
        {
            float measure_x, subdivision_x, width, bottom, top, left, right,
                  odd_top, odd_height, even_top, even_height;
            int measure_count, measure_no;
            Pen odd_measure_pen, even_measure_pen, odd_subdivision_pen, even_subdivision_pen;
            Brush odd_panel_brush, even_panel_brush, odd_number_brush, even_number_brush;
            int j;

            // Outer top and bottom
            top = Margin.Top;
            bottom = this.Height - Margin.Bottom;

            // Inner top and panel height
            odd_top = top + m_PanelOddTopPadding;
            // The panel runs from the inner top to the bottom less its padding. Example: Height
            // 48, Margin 3 and padding 8 give top 3, bottom 45, odd_top 11 and odd_height
            // 45 - 8 - 11 = 26, so the panel spans 11 to 37.
            odd_height = bottom - m_PanelOddBottomPadding - odd_top;
            even_top = top + m_PanelEvenTopPadding;
            even_height = bottom - m_PanelEvenBottomPadding - even_top;

            // Inner left and right - check for Margins

            left = Margin.Left;
            right = Width - Margin.Right;

            // Calculate the number of measure panels to display.

            measure_count = m_MeasureDisplayEnd - m_MeasureDisplayStart + 1;

            // Init pens

            odd_measure_pen = new Pen(m_MarkerOddColor, m_MeasureMarkerWidth);
            even_measure_pen = new Pen(m_MarkerEvenColor, m_MeasureMarkerWidth);
            odd_subdivision_pen = new Pen(m_MarkerOddSubdivisionColor, m_MeasureMarkerSubdivisionWidth);
            even_subdivision_pen = new Pen(m_MarkerEvenSubdivisionColor, m_MeasureMarkerSubdivisionWidth);

            // Init brushes

            odd_panel_brush = new SolidBrush(m_PanelOddColorA);
            even_panel_brush = new SolidBrush(m_PanelEvenColorA);
            odd_number_brush = new SolidBrush(m_MarkerOddNumberColor);
            even_number_brush = new SolidBrush(m_MarkerEvenNumberColor);

            // Set up layout is: mini panels fill the available for display, no vertical
            // space at top or bottom if no borders set by user.

            try
            {
                // Every measure gets an equal share of the inner width. Example: Width 256 with
                // margins of 3 gives 253 - 3 = 250, and 4 measures give 62.5 each.
                width = (right - left) / measure_count;
                // Each measure is divided evenly by the tick count. Example: 62.5 / 8 = 7.8125.
                m_MeasureSubdivisionWidth = width / m_MeasureSubdivisionTickCount;
            }
            catch
            {
                width = 1;
                m_MeasureSubdivisionWidth = 1;
            }

            // Stored so that the MeasureWidth property reports the layout from the last paint.
            m_MeasureWidth = width;

            // Drawing setup.

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;

            // Creating the background image.

            using (SolidBrush background_brush = new SolidBrush(m_BackgroundColorA))
            {
                g.FillRectangle(background_brush, 0, 0, Width, Height);
            }

            // A measure index of 0 is measure number 1, so even indices use the "odd" colors and
            // odd indices use the "even" colors.
            for (int measure = 0; measure < measure_count; measure++)
            {
                // Measures sit edge to edge from the left margin. Example: index 2 with width 62.5
                // and left 3 gives x = 128.
                measure_x = (measure * width) + left;

                // Panel background.

                if ((measure % 2) == 0)
                {
                    if (m_DisplayOddPanels)
                    {
                        // The left padding shifts the panel right, and both paddings are taken off
                        // its width. FillRectangle takes a width and height, not corner
                        // coordinates.
                        g.FillRectangle(odd_panel_brush,
                                        measure_x + m_PanelOddLeftPadding, odd_top,
                                        width - m_PanelOddLeftPadding - m_PanelOddRightPadding, odd_height);
                    }
                }
                else
                {
                    if (m_DisplayEvenPanels)
                    {
                        g.FillRectangle(even_panel_brush,
                                        measure_x + m_PanelEvenLeftPadding, even_top,
                                        width - m_PanelEvenLeftPadding - m_PanelEvenRightPadding, even_height);
                    }
                }

                // Draw measure marker.

                if (m_DisplayMarkers)
                {
                    if ((measure % 2) == 0)
                    {
                        g.DrawLine(odd_measure_pen, measure_x, top, measure_x, bottom);
                    }
                    else
                    {
                        g.DrawLine(even_measure_pen, measure_x, top, measure_x, bottom);
                    }
                }

                // Draw measure subdivision marker.

                if (m_DisplayMarkerSubdivisions)
                {
                    // j starts at 1, so no tick is drawn on top of the measure marker at the start
                    // of the measure. Each measure gets count - 1 ticks, and a count of 0 or 1
                    // draws none.
                    for (j = 1; j < MeasureSubdivisionsTickCount; j++)
                    {
                        subdivision_x = measure_x + (j * m_MeasureSubdivisionWidth);
                        if ((measure % 2) == 0)
                        {
                            g.DrawLine(odd_subdivision_pen, subdivision_x, top, subdivision_x, bottom);
                        }
                        else
                        {
                            g.DrawLine(even_subdivision_pen, subdivision_x, top, subdivision_x, bottom);
                        }
                    }
                }
                
                // Draw measure numbers.

                if (m_DisplayMarkerNumbers)
                {
                    // This converts the visible index back to the real measure number. Example:
                    // start 3 and index 0 give measure 3.
                    measure_no = (m_MeasureDisplayStart - 1) + measure + 1;
                    if ((measure % 2) == 0)
                    {
                        if (m_MeasureNumberFont != null)
                        {
                            // The Y offset is measured from the top of the control, not from the
                            // margin.
                            g.DrawString(measure_no.ToString(), m_MeasureNumberFont, odd_number_brush,
                                         measure_x + m_MeasureNumberMarkerXOffset,
                                         m_MeasureNumberMarkerYOffset);
                        }
                    }
                    else
                    {
                        if (m_MeasureNumberFont != null)
                        {
                            g.DrawString(measure_no.ToString(), m_MeasureNumberFont, even_number_brush,
                                         measure_x + m_MeasureNumberMarkerXOffset,
                                         m_MeasureNumberMarkerYOffset);
                        }
                    }
                }

                // This is the right edge of the last measure. The -1 keeps the line inside the
                // drawn area.
                measure_x = (measure_count * width) - 1 + left;

                // Draw closing measure marker.

                if (m_DisplayMarkers)
                {
                    // The color parity is reversed from the opening marker, so the closing line
                    // takes the color opposite to the current measure.
                    if ((measure % 2) == 1)
                    {
                        g.DrawLine(odd_measure_pen, measure_x, top, measure_x, bottom);
                    }
                    else
                    {
                        g.DrawLine(even_measure_pen, measure_x, top, measure_x, bottom);
                    }
                }
            }

            odd_measure_pen.Dispose();
            even_measure_pen.Dispose();
            odd_subdivision_pen.Dispose();
            even_subdivision_pen.Dispose();
            odd_panel_brush.Dispose();
            even_panel_brush.Dispose();
            odd_number_brush.Dispose();
            even_number_brush.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The ruler is redrawn completely from the current fields on every paint.
            DrawControl(e.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // All layout comes from Width and Height, so any resize needs a full repaint.
            this.Invalidate();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            // BeatRuler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BeatRuler";
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code
    }
}
