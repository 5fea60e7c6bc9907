/*
 * Keeps an integer value between a minimum and a maximum, draws it as a cap riding on a track with
 * optional tick marks, and lets the user change it by dragging with the mouse. RenderSliderCap and
 * RenderTickMarks draw the cap and the tick marks into two cached bitmaps. Property setters store
 * the new setting, drop or redraw whichever cache depends on it, and call Invalidate. OnPaint then
 * composes the ticks, the track rectangle and the cap, placing the cap in proportion to the value.
 * A mouse press records the start point and value, each move adds the scaled pointer offset to
 * that start value through the Value setter, which clamps and raises ValueChanged, and release
 * ends the drag.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace RalsaVan
{
    /// <summary>
    /// The setters keep Minimum &lt;= Value &lt;= Maximum. The Minimum and Maximum setters silently
    /// ignore a bound that would cross the other one, and the value setters clamp rather than
    /// reject.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Value")]
    public class AudioFader : UserControl
    {
        #region Constructors

        /// <summary>
        /// The order matters. InitializeComponent creates the components container before anything
        /// else. RenderSliderCap must run here because OnPaint draws m_SliderBitmap on every paint
        /// without a null check. RenderTickMarks returns at once with the default TickCount of 0,
        /// so a new fader starts with no tick bitmap.
        /// </summary>
        public AudioFader()
        {
            InitializeComponent();
            AttachLocalEvents();
            EnableDoubleBuffering();
            RenderTickMarks();
            RenderSliderCap();
        }

        #endregion

        #region Data members

        /// <summary>
        /// Chooses the axis that the track, cap, gradients and drag follow. OnPaint measures the
        /// cap offset from the top or left padding, so Minimum sits at the top in vertical layout
        /// and at the left in horizontal layout.
        /// </summary>
        public enum ControlOrientation
        {
            OR_VERTICAL,
            OR_HORIZONTAL
        }

        /// <summary>
        /// In horizontal layout TS_BOTTOM_LEFT draws ticks below the track and TS_TOP_RIGHT draws
        /// them above it. In vertical layout they go to the left and to the right. With TS_NONE,
        /// RenderTickMarks matches neither test and draws no tick lines.
        /// </summary>
        public enum TickStyles
        {
            TS_NONE,
            TS_BOTTOM_LEFT,
            TS_TOP_RIGHT,
            TS_BOTH
        }

        private IContainer components;

        private ControlOrientation m_Orientation = ControlOrientation.OR_VERTICAL;

        /// <summary>
        /// Pixels kept free at each end of the track. OnPaint and RenderTickMarks subtract it twice
        /// from the control length along the track axis.
        /// </summary>
        private int m_BorderPadding = 2;
        /// <summary>
        /// Cap size in pixels. The cap bitmap has exactly this size in both orientations. Layout
        /// also uses the integer half of each dimension to inset the track ends, so the cap's
        /// centre lands on the track point for the value.
        /// </summary>
        private int m_SliderWidth = 19;
        private int m_SliderHeight = 35;

        /// <summary>
        /// The cached cap image, drawn by RenderSliderCap, which reuses it whenever it is not null.
        /// Setters that change the cap size therefore null it first, so that a bitmap of the new
        /// size is allocated.
        /// </summary>
        private Bitmap m_SliderBitmap;
        private int m_Minimum;

        /// <summary>
        /// Written only by the value, Minimum and Maximum setters, each of which keeps it within
        /// m_Minimum to m_Maximum.
        /// </summary>
        private int m_Value;
        private bool m_InvertAction;
        /// <summary>
        /// Zero or less disables tick rendering: RenderTickMarks returns before creating a bitmap.
        /// </summary>
        private int m_TickCount;

        /// <summary>
        /// Inset of the inner gradient rectangle from each side of the cap. The inner rectangle is
        /// SliderWidth - 2*offset wide and SliderHeight - 2*offset high, which gives 15 by 29 with
        /// the defaults of 19 by 35.
        /// </summary>
        private int m_SliderWidthOffset = 2;
        private int m_SliderHeightOffset = 3;
        private Color m_SliderOuterColor1 = Color.Gray;
        private Color m_SliderOuterColor2 = Color.LightGray;
        private Color m_SliderInnerColor1 = Color.LightGray;
        private Color m_SliderInnerColor2 = Color.White;
        private Color m_SliderMarkerColor = Color.Blue;
        private Color m_SliderAccentColor1 = Color.Gray;
        private Color m_SliderAccentColor2 = Color.DarkGray;
        /// <summary>
        /// Count and spacing of the two accent line sets. Set 1 starts at the left or top inner
        /// edge and set 2 at the right or bottom inner edge, and each steps inward by its own
        /// increment.
        /// </summary>
        private int m_SliderAccentCount1 = 3;
        private int m_SliderAccentCount2 = 3;
        private int m_SliderAccentIncrement1 = 2;
        private int m_SliderAccentIncrement2 = 2;
        /// <summary>
        /// Thickness of the track rectangle. Its near edge is placed half of this before the
        /// control's centre line.
        /// </summary>
        private int m_TrackSize = 3;
        private Color m_TrackColor = Color.DarkSlateGray;

        /// <summary>
        ///   Max value
        /// </summary>
        private int m_Maximum = 127;

        /// <summary>
        ///   Ratio of mouse movement to slider movement.
        /// </summary>
        private float m_MouseSensitivity = 1f;

        /// <summary>
        /// Defaults to TS_NONE, the enum's first member, so ticks stay invisible until a style is
        /// chosen.
        /// </summary>
        private TickStyles m_TickStyle;
        private int m_TickOffset = 2;
        private int m_TickLength = 8;
        private Color m_TickColor = Color.Black;

        /// <summary>
        /// The control-sized tick image; null means OnPaint draws no ticks. RenderTickMarks draws
        /// into an existing bitmap without clearing it, so callers null it first to start from a
        /// blank one.
        /// </summary>
        private Bitmap m_SliderTickMarks;
        /// <summary>
        /// Drag state. It is set on mouse press and read on each move, and moves change Value only
        /// while m_SlideModeEnabled is true.
        /// </summary>
        private bool m_SlideModeEnabled;
        private int m_InitialDragValue;
        private Point m_StartDragPoint;

        [Bindable(true)]
        [DefaultValue(ControlOrientation.OR_VERTICAL)]
        [Category("Appearance")]
        [Description("The direction or orientation of the fader.")]
        public ControlOrientation Orientation
        {
            get { return m_Orientation; }
            set
            {
                m_Orientation = value;
                // The cap bitmap is not nulled, so it keeps its SliderWidth by SliderHeight size
                // and is only redrawn with its gradients and lines turned. The tick image is
                // rebuilt because the track switches axis.
                m_SliderTickMarks = null;
                RenderTickMarks();
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(2)]
        [Category("Appearance")]
        [Description("The amount of edge padding around the fader.")]
        public int BorderPadding
        {
            get { return m_BorderPadding; }
            set
            {
                // Padding moves the track ends, so only the tick image is rebuilt; the cap does
                // not depend on the padding.
                m_BorderPadding = value;
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(19)]
        [Category("Appearance")]
        [Description("The width of the slider cap.")]
        public int SliderWidth
        {
            get { return m_SliderWidth; }
            set
            {
                m_SliderWidth = value;
                // Without this the old bitmap would be reused at its old size, and the cap would
                // be clipped or leave stale pixels.
                m_SliderBitmap = null;
                RenderSliderCap();
                // The track ends depend on the cap size, so the ticks are redrawn as well.
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(35)]
        [Category("Appearance")]
        [Description("The height of the slider cap.")]
        public int SliderHeight
        {
            get { return m_SliderHeight; }
            set
            {
                m_SliderHeight = value;
                m_SliderBitmap = null;
                RenderSliderCap();
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(2)]
        [Category("Appearance")]
        [Description("Outer to inner offset width.")]
        public int SliderWidthOffset
        {
            get { return m_SliderWidthOffset; }
            set
            {
                m_SliderWidthOffset = value;
                // The cap size is unchanged, so RenderSliderCap repaints the existing bitmap. Its
                // first fill covers the whole bitmap, so nothing of the previous drawing remains.
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(3)]
        [Category("Appearance")]
        [Description("Outer to inner offset height.")]
        public int SliderHeightOffset
        {
            get { return m_SliderHeightOffset; }
            set
            {
                m_SliderHeightOffset = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.Gray")]
        [Category("Appearance")]
        [Description("One color of the outer slider cap edge.")]
        public Color SliderOuterColor1
        {
            get { return m_SliderOuterColor1; }
            set
            {
                m_SliderOuterColor1 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.LightGray")]
        [Category("Appearance")]
        [Description("Other color of the outer slider cap edge.")]
        public Color SliderOuterColor2
        {
            get { return m_SliderOuterColor2; }
            set
            {
                m_SliderOuterColor2 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.LightGray")]
        [Category("Appearance")]
        [Description("One color of the inner slider cap.")]
        public Color SliderInnerColor1
        {
            get { return m_SliderInnerColor1; }
            set
            {
                m_SliderInnerColor1 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.White")]
        [Category("Appearance")]
        [Description("Other color of the inner slider cap.")]
        public Color SliderInnerColor2
        {
            get { return m_SliderInnerColor2; }
            set
            {
                m_SliderInnerColor2 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.Blue")]
        [Category("Appearance")]
        [Description("Color of the slider cap marker line.")]
        public Color SliderMarkerColor
        {
            get { return m_SliderMarkerColor; }
            set
            {
                m_SliderMarkerColor = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.Gray")]
        [Category("Appearance")]
        [Description("Color of accent lines below the slider cap marker line.")]
        public Color SliderAccentColor1
        {
            get { return m_SliderAccentColor1; }
            set
            {
                m_SliderAccentColor1 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.DarkGray")]
        [Category("Appearance")]
        [Description("Color of accent lines above the slider cap marker line.")]
        public Color SliderAccentColor2
        {
            get { return m_SliderAccentColor2; }
            set
            {
                m_SliderAccentColor2 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(3)]
        [Category("Appearance")]
        [Description("Number of lower accent lines.")]
        public int SliderAccentCount1
        {
            get { return m_SliderAccentCount1; }
            set
            {
                // The count is ignored when count times spacing exceeds twice the cap height or
                // twice the cap width. With spacing 2 and width 19, a count of 19 passes (38) and
                // 20 is rejected (40). A negative count passes this test and is stored as 0.
                if ((value * m_SliderAccentIncrement1 > m_SliderHeight*2) ||
                    (value*m_SliderAccentIncrement1 > m_SliderWidth*2))
                    return;
                if (value < 0) value = 0;

                m_SliderAccentCount1 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(3)]
        [Category("Appearance")]
        [Description("Number of upper accent lines.")]
        public int SliderAccentCount2
        {
            get { return m_SliderAccentCount2; }
            set
            {
                // Same rule as SliderAccentCount1, checked against the upper set's spacing.
                if ((value * m_SliderAccentIncrement2 > m_SliderHeight*2) ||
                    (value*m_SliderAccentIncrement2 > m_SliderWidth*2))
                    return;
                if (value < 0) value = 0;

                m_SliderAccentCount2 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(2)]
        [Category("Appearance")]
        [Description("Space between lower accent lines.")]
        public int SliderAccentIncrement1
        {
            get { return m_SliderAccentIncrement1; }
            set
            {
                // Mirrors the count check with the roles swapped: the new spacing times the
                // current lower count must not exceed twice the cap height or width. A negative
                // spacing is stored as 0.
                if ((value * m_SliderAccentCount1 > m_SliderHeight*2) ||
                    (value*m_SliderAccentCount1 > m_SliderWidth*2))
                    return;
                if (value < 0) value = 0;

                m_SliderAccentIncrement1 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(2)]
        [Category("Appearance")]
        [Description("Space between upper accent lines.")]
        public int SliderAccentIncrement2
        {
            get { return m_SliderAccentIncrement2; }
            set
            {
                // Same rule as SliderAccentIncrement1, checked against the upper set's count.
                if ((value * m_SliderAccentCount2 > m_SliderHeight*2) ||
                    (value*m_SliderAccentCount2 > m_SliderWidth*2))
                    return;
                if (value < 0) value = 0;

                m_SliderAccentIncrement2 = value;
                RenderSliderCap();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(3)]
        [Category("Appearance")]
        [Description("Size of faders slider track.")]
        public int TrackSize
        {
            get { return m_TrackSize; }
            set
            {
                // The tick lines start TickOffset beyond the track edge, so a thicker track moves
                // them and the tick image is rebuilt.
                m_TrackSize = value;
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.DarkSlateGray")]
        [Category("Appearance")]
        [Description("Color of fader slider track.")]
        public Color TrackColor
        {
            get { return m_TrackColor; }
            set
            {
                // The track is filled directly in OnPaint rather than cached, so a repaint is
                // enough.
                m_TrackColor = value;
                Invalidate();
            }
        }

        /// <summary>
        ///   Bindable-Minimum possible value.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(0)]
        [Category("Behavior")]
        [Description("The minimum value for this fader.")]
        public int Minimum
        {
            get { return m_Minimum; }
            set
            {
                // A current value below the new minimum is raised to it directly, with no
                // ValueChanged raised.
                if (value > m_Maximum)
                    return;

                if (value > m_Value)
                    m_Value = value;

                m_Minimum = value;
                Invalidate();
            }
        }

        /// <summary>
        ///   Bindable-Maximum possible value.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(127)]
        [Category("Behavior")]
        [Description("The maximum value for this fader.")]
        public int Maximum
        {
            get { return m_Maximum; }
            set
            {
                // A minimum above the current maximum was rejected above. Here, a current value
                // above the new maximum is lowered to it without raising ValueChanged.
                if (value < m_Minimum)
                    return;

                if (value < m_Value)
                    m_Value = value;

                m_Maximum = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Handlers receive no arguments, so the new position has to be read back from the
        /// control's value properties.
        /// </summary>
        public delegate void ValueChange();

        private ValueChange evtValueChange; // Delegate object for OnValueChange event

        /// <summary>
        ///   The value or position of the slider.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(0)]
        [Category("Behavior")]
        [Description("The value for this fader.")]
        public int Value
        {
            get { return m_Value; }
            set
            {
                // Out-of-range input is clamped: with the range 0 to 127, 200 stores 127 and -5
                // stores 0.
                if (value < m_Minimum)
                    value = m_Minimum;

                if (value > m_Maximum)
                    value = m_Maximum;

                m_Value = value;

                // ValueChanged is raised synchronously on every set, on the caller's thread, even
                // when the stored value did not change.
                if (evtValueChange != null)
                {
                    evtValueChange();
                }

                Invalidate();
            }
        }

        /// <summary>
        ///   The value or position of the slider.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(0)]
        [Category("Behavior")]
        [Description("The value for this fader.")]
        public int ValueWithoutEvents
        {
            get { return m_Value; }
            set
            {
                // Same clamping as Value, but ValueChanged is not raised, so code can move the cap
                // without the handlers running.
                if (value < m_Minimum)
                    value = m_Minimum;

                if (value > m_Maximum)
                    value = m_Maximum;

                m_Value = value;
                Invalidate();
            }
        }

        /// <summary>
        ///   The inverted value or position of the slider.
        /// </summary>
        [Bindable(true)]
        [Category("Behavior")]
        [Description("The inverted value for this fader based on maximum value.")]
        public int ValueInverted
        {
            // The value is mirrored against Maximum only. With Minimum 10, Maximum 20 and Value 12
            // this returns 8, and the inverted range is 0 to Maximum - Minimum.
            get { return m_Maximum - m_Value; }
            set
            {
                // The incoming inverted value is clamped to [0, Maximum - Minimum] before being
                // mirrored, so the stored value stays in [Minimum, Maximum]; for example, Minimum
                // 10, Maximum 20 and inverted 15 store 10.
                if (value < 0)
                    value = 0;

                if (value > m_Maximum - m_Minimum)
                    value = m_Maximum - m_Minimum;

                m_Value = m_Maximum - value;

                if (evtValueChange != null)
                {
                    evtValueChange();
                }

                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Inverts slider movements based on mouse movement events.")]
        public bool InvertAction
        {
            // Only flips the sign of the drag distance in ProcessMouseMovement; drawing and the
            // value range are unaffected.
            get { return m_InvertAction; }
            set { m_InvertAction = value; }
        }

        [Bindable(true)]
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Sets slider sensitivity to mouse movements.")]
        public float MouseSensitivity
        {
            get { return m_MouseSensitivity; }
            set
            {
                // The drag distance in pixels is multiplied by this factor and truncated, so 0.5
                // turns a 7 pixel drag into 3 steps. The lower bound keeps some movement, and the
                // upper bound is Maximum.
                if (value < 0.01f)
                    value = 0.01f;

                if (value > m_Maximum)
                    value = m_Maximum;

                m_MouseSensitivity = value;
            }
        }

        [Bindable(true)]
        [DefaultValue(0)]
        [Category("Appearance")]
        [Description("The number of tick marks rendered around the fader.")]
        public int TickCount
        {
            get { return m_TickCount; }
            set
            {
                // Setting 0 or less leaves the tick bitmap null once RenderTickMarks returns
                // early, so no ticks are drawn.
                m_TickCount = value;
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(2)]
        [Category("Appearance")]
        [Description("The space between the slider track and the tick marks.")]
        public int TickOffset
        {
            get { return m_TickOffset; }
            set
            {
                m_TickOffset = value;
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(8)]
        [Category("Appearance")]
        [Description("The length of each major tick mark.")]
        public int TickLength
        {
            get { return m_TickLength; }
            set
            {
                m_TickLength = value;
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [Bindable(true)]
        [DefaultValue(0)]
        [Category("Appearance")]
        [Description("Controls tick mark style and visibility.")]
        public TickStyles TickStyle
        {
            get { return m_TickStyle; }
            set
            {
                // TS_NONE only drops the tick bitmap, so OnPaint draws neither ticks nor the
                // background image copied into it. Every other style rebuilds the bitmap.
                if ((value == TickStyles.TS_NONE))
                {
                    m_TickStyle = value;
                    m_SliderTickMarks = null;
                    Invalidate();
                }
                else
                {
                    m_TickStyle = value;
                    m_SliderTickMarks = null;
                    RenderTickMarks();
                    Invalidate();
                }
            }
        }

        [Bindable(true)]
        [DefaultValue(typeof (Color), "System.Drawing.Color.Black")]
        [Category("Appearance")]
        [Description("Color of fader tick marks.")]
        public Color TickColor
        {
            get { return m_TickColor; }
            set
            {
                // Unlike TrackColor, the tick colour is baked into the cached bitmap, so changing
                // it needs a rebuild.
                m_TickColor = value;
                m_SliderTickMarks = null;
                RenderTickMarks();
                Invalidate();
            }
        }

        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Determines if slider is sliding my user mouse movements. Read-only.")]
        public bool SlideModeEnabled
        {
            // True from a mouse press until the mouse is released.
            get { return m_SlideModeEnabled; }
        }

        #endregion

        #region Coding: Events

        /// <summary>
        ///   Occurs when the slider is moved.
        /// </summary>
        [Description("Occurs when the slider is moved.")]
        [Browsable(true)]
        [Category("Action")]
        public event ValueChange ValueChanged // Our event
        {
            // Note: These are specialized member implementations allowing multiple threads to add/remove event
            //       handlers to/from the delegate.  Equivelant to simple "add { evtValueChange += value }" implementation.

            // Allows multiple threads to atomically assign references to our delegate object.
            add
            {
                ValueChange prevEventHandler = evtValueChange;
                ValueChange tmpEventHandler;
                do
                {
                    tmpEventHandler = prevEventHandler;
                    ValueChange newEventHandler = (ValueChange) Delegate.Combine(tmpEventHandler, value);
                    // CompareExchange stores the combined delegate only if the field still holds
                    // the one that was read. Otherwise it returns the newer delegate, which
                    // becomes the base for the next attempt, so a handler added by another thread
                    // is not lost.
                    prevEventHandler = Interlocked.CompareExchange(ref evtValueChange, newEventHandler, tmpEventHandler);
                } while (prevEventHandler != tmpEventHandler);
            }

            // Allows multiple threads to atomically remove references to our delegate object.
            remove
            {
                ValueChange prevEventHandler = evtValueChange;
                ValueChange tmpEventHandler;
                do
                {
                    tmpEventHandler = prevEventHandler;
                    // Delegate.Remove yields null once the last handler is removed, which the null
                    // checks in the value setters treat as having no subscribers.
                    ValueChange newEventHandler = (ValueChange) Delegate.Remove(tmpEventHandler, value);
                    prevEventHandler = Interlocked.CompareExchange(ref evtValueChange, newEventHandler, tmpEventHandler);
                } while (prevEventHandler != tmpEventHandler);
            }
        }

        #endregion

        #region Coding: Private routines

        /// <summary>
        /// Draws an outer gradient over the whole bitmap, an inner gradient inset by the offsets,
        /// the two accent sets, and a marker line across the full cap at its middle. Gradients run
        /// along the track axis, while the accent and marker lines run across it, so all of them
        /// turn with Orientation.
        /// </summary>
        private void RenderSliderCap()
        {
            if (m_SliderBitmap == null)
            {
                m_SliderBitmap = new Bitmap(m_SliderWidth, m_SliderHeight);
            }
            Graphics grSm = Graphics.FromImage(m_SliderBitmap);

            Pen penMkrSm = new Pen(m_SliderMarkerColor);
            Pen penAct1 = new Pen(m_SliderAccentColor1);
            Pen penAct2 = new Pen(m_SliderAccentColor2);

            Rectangle rtSliderBkGnd = new Rectangle(0, 0, m_SliderWidth, m_SliderHeight);
            Rectangle rtSlider = new Rectangle(m_SliderWidthOffset, m_SliderHeightOffset,
                                               m_SliderWidth - m_SliderWidthOffset*2, m_SliderHeight - m_SliderHeightOffset*2);
            if (m_Orientation == ControlOrientation.OR_HORIZONTAL)
            {
                LinearGradientBrush grBrushOutH = new LinearGradientBrush(rtSliderBkGnd, m_SliderOuterColor1,
                                                                          m_SliderOuterColor2,
                                                                          LinearGradientMode.Horizontal);
                LinearGradientBrush grBrushHH = new LinearGradientBrush(rtSlider, m_SliderInnerColor1,
                                                                        m_SliderInnerColor2,
                                                                        LinearGradientMode.Horizontal);

                grSm.FillRectangle(grBrushOutH, rtSliderBkGnd);
                grSm.FillRectangle(grBrushHH, rtSlider);

                // With the defaults (width 19, height 35, offsets 2 and 3, spacing 2, count 3),
                // set 1 lies at x = 2, 4, 6 and set 2 at x = 16, 14, 12, each running from y 3 to
                // 31. The marker is at x 9.
                for (int i = 0; i < m_SliderAccentCount1; ++i)
                {
                    int mkr = m_SliderWidthOffset + (i*m_SliderAccentIncrement1);
                    grSm.DrawLine(penAct1, mkr, m_SliderHeightOffset, mkr, (m_SliderHeight - m_SliderHeightOffset) - 1);
                }
                for (int i = 0; i < m_SliderAccentCount2; ++i)
                {
                    int mkr = (m_SliderWidth - m_SliderWidthOffset) - (i*m_SliderAccentIncrement2) - 1;
                    grSm.DrawLine(penAct2, mkr, m_SliderHeightOffset, mkr, (m_SliderHeight - m_SliderHeightOffset) - 1);
                }
                int mkrSm = m_SliderWidth/2;
                grSm.DrawLine(penMkrSm, mkrSm, 0, mkrSm, m_SliderHeight);
                grBrushOutH.Dispose();
                grBrushHH.Dispose();
            }
            else
            {
                LinearGradientBrush grBrushOutV = new LinearGradientBrush(rtSliderBkGnd, m_SliderOuterColor1,
                                                                          m_SliderOuterColor2, LinearGradientMode.Vertical);
                LinearGradientBrush grBrushHV = new LinearGradientBrush(rtSlider, m_SliderInnerColor1,
                                                                        m_SliderInnerColor2,
                                                                        LinearGradientMode.Vertical);

                grSm.FillRectangle(grBrushOutV, rtSliderBkGnd);
                grSm.FillRectangle(grBrushHV, rtSlider);
                // With the defaults, set 1 lies at y = 3, 5, 7 and set 2 at y = 32, 30, 28, each
                // running from x 2 to 16. The marker is at y 17, the cap's middle row.
                for (int i = 0; i < m_SliderAccentCount1; ++i)
                {
                    int mkr = m_SliderHeightOffset + (i*m_SliderAccentIncrement1);
                    grSm.DrawLine(penAct1, m_SliderWidthOffset, mkr, (m_SliderWidth - m_SliderWidthOffset*2) + 1, mkr);
                }
                for (int i = 0; i < m_SliderAccentCount2; ++i)
                {
                    int mkr = m_SliderHeight - m_SliderHeightOffset - (i*m_SliderAccentIncrement2);
                    grSm.DrawLine(penAct2, m_SliderWidthOffset, mkr, (m_SliderWidth - m_SliderWidthOffset*2) + 1, mkr);
                }
                int mkrSm = m_SliderHeight/2;
                grSm.DrawLine(penMkrSm, 0, mkrSm, m_SliderWidth, mkrSm);
                grBrushOutV.Dispose();
                grBrushHV.Dispose();
            }
            penMkrSm.Dispose();
            penAct1.Dispose();
            penAct2.Dispose();
            grSm.Dispose();
        }

        /// <summary>
        /// Draws TickCount evenly spaced ticks into a bitmap the size of the control. The first
        /// tick sits at the track start and the last at its end, where the track runs between
        /// BorderPadding plus half the cap at each end. The track itself is not drawn here; OnPaint
        /// fills it each time.
        /// </summary>
        private void RenderTickMarks()
        {
            // Are there actual tick marks to draw, on a control that has an area to hold them.
            if (m_TickCount <= 0 || Width <= 0 || Height <= 0) return;

            // Go ahead and double buffer these tick marks
            if (m_SliderTickMarks == null)
            {
                m_SliderTickMarks = new Bitmap(Width, Height);
            }

            // Create a graphics object to our tick mark bitmap.
            Graphics grTm = Graphics.FromImage(m_SliderTickMarks);

            // Create a pen object to draw our tick marks
            Pen penMkrsTm = new Pen(m_TickColor);

            // Fill in the background, just in case we the background is an image.
            if (BackgroundImage != null)
            {
                grTm.DrawImage(BackgroundImage, 0, 0);
            }

            // Draw the slider tracks
            int offTrackX, offTrackY, widTrack, hgtTrack;
            // These are integer halves: the default cap width 19 gives 9, so a horizontal track
            // starts at BorderPadding + 9.
            int halfTrackSize = m_TrackSize/2;
            int halfSliderWidth = m_SliderWidth/2;
            int halfSliderHeight = m_SliderHeight/2;
            float mkrOffset = 0;
            if (m_Orientation == ControlOrientation.OR_HORIZONTAL)
            {
                offTrackX = (m_BorderPadding + halfSliderWidth);
                offTrackY = ((Height/2) - (halfTrackSize));
                widTrack = (Width - ((m_BorderPadding*2) + (m_SliderWidth)));
                hgtTrack = (m_TrackSize);
                // Width 200, padding 2, cap 19 and 5 ticks give a 177 pixel track starting at x
                // 11, with ticks at 11, 55, 99, 143 and 188. With one tick the divisor is zero,
                // but that tick is drawn at offset 0 before the increment is added.
                float markerInc = widTrack/(m_TickCount - 1f);
                for (int i = 0; i < m_TickCount; ++i)
                {
                    // Upper ticks begin one pixel beyond the TickOffset gap above the track and
                    // extend TickLength upward. Lower ticks begin TickOffset below the track's
                    // lower edge and extend TickLength downward.
                    if ((m_TickStyle == TickStyles.TS_TOP_RIGHT) || (m_TickStyle == TickStyles.TS_BOTH))
                    {
                        grTm.DrawLine(penMkrsTm, offTrackX + (int) mkrOffset, (offTrackY - m_TickOffset) - 1,
                                      offTrackX + (int) mkrOffset, (offTrackY - (m_TickOffset + m_TickLength)) - 1);
                    }
                    if ((m_TickStyle == TickStyles.TS_BOTTOM_LEFT) || (m_TickStyle == TickStyles.TS_BOTH))
                    {
                        grTm.DrawLine(penMkrsTm, offTrackX + (int) mkrOffset, (offTrackY + (m_TickOffset + m_TrackSize)),
                                      offTrackX + (int) mkrOffset,
                                      (offTrackY + ((m_TickOffset + m_TickLength) + m_TrackSize)));
                    }
                    mkrOffset += markerInc;
                }
            }
            else
            {
                // Same layout turned on its side. The track is centred across the control and runs
                // down from BorderPadding plus half the cap height, with left ticks one pixel
                // beyond the gap and right ticks starting past the track thickness.
                offTrackX = ((Width/2) - (halfTrackSize));
                offTrackY = (m_BorderPadding + halfSliderHeight);
                widTrack = (m_TrackSize);
                hgtTrack = (Height - ((m_BorderPadding*2) + (m_SliderHeight)));
                float markerInc = hgtTrack/(m_TickCount - 1f);
                for (int i = 0; i < m_TickCount; ++i)
                {
                    if ((m_TickStyle == TickStyles.TS_BOTTOM_LEFT) || (m_TickStyle == TickStyles.TS_BOTH))
                    {
                        grTm.DrawLine(penMkrsTm, (offTrackX - m_TickOffset) - 1, offTrackY + (int) mkrOffset,
                                      (offTrackX - (m_TickOffset + m_TickLength)) - 1, offTrackY + (int) mkrOffset);
                    }
                    if ((m_TickStyle == TickStyles.TS_TOP_RIGHT) || (m_TickStyle == TickStyles.TS_BOTH))
                    {
                        grTm.DrawLine(penMkrsTm, offTrackX + (m_TickOffset + m_TrackSize), offTrackY + (int) mkrOffset,
                                      offTrackX + ((m_TickOffset + m_TrackSize) + m_TickLength), offTrackY + (int) mkrOffset);
                    }
                    mkrOffset += markerInc;
                }
            }
            penMkrsTm.Dispose();
            grTm.Dispose();
        }

        private void EnableDoubleBuffering()
        {
            // UserPaint, AllPaintingInWmPaint and DoubleBuffer make every paint go through OnPaint
            // into an off-screen buffer. ResizeRedraw repaints the whole control on resize, and
            // SupportsTransparentBackColor permits a BackColor with alpha. UpdateStyles applies
            // the new style bits.
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer, true);

            UpdateStyles();
        }

        /// <summary>
        /// The control subscribes to its own mouse events. Only press, move and release carry drag
        /// logic; the enter, leave and hover handlers are empty.
        /// </summary>
        private void AttachLocalEvents()
        {
            MouseDown += OnMouseDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;
            MouseHover += OnMouseHover;
        }

        /// <summary>
        /// Paints the ticks first, then the track, then the cap, so the track and cap cover any
        /// tick or background pixels beneath them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Raise the OnPaint event first, since I want the derived class to be able to set itself
            // prior to my doing anything.
            base.OnPaint(e);

            // Draw the basic tick marks for the height/width of the fader.
            if (m_SliderTickMarks != null)
            {
                e.Graphics.DrawImageUnscaled(m_SliderTickMarks, 0, 0);
            }

            // Create a brush to draw the track the slider is riding on
            Brush brushTrack = new SolidBrush(m_TrackColor);

            // Draw the slider tracks
            int offTrackX, offTrackY, widTrack, hgtTrack;
            int halfTrackSize = m_TrackSize/2;
            int halfSliderWidth = m_SliderWidth/2;
            int halfSliderHeight = m_SliderHeight/2;
            int offSliderX, offSliderY;
            // Clamping the range to a tiny positive number avoids dividing by zero when Minimum
            // equals Maximum. In that case Value - Minimum is 0 and the cap sits at BorderPadding.
            float minMaxDif = (m_Maximum - m_Minimum);
            if (minMaxDif < 0.00001f)
                minMaxDif = 0.00001f;
            float rateX;
            if (m_Orientation == ControlOrientation.OR_HORIZONTAL)
            {
                offTrackX = (m_BorderPadding + halfSliderWidth);
                offTrackY = ((Height/2) - (halfTrackSize));
                widTrack = (Width - ((m_BorderPadding*2) + (halfSliderWidth*2)));
                hgtTrack = (m_TrackSize);
                // The cap's left edge moves from BorderPadding to BorderPadding plus the track
                // length, so its centre, half a cap further on, follows the track. Width 200,
                // padding 2, cap 19, range 0 to 127 and Value 64 give a 178 pixel track, a rate
                // near 1.40, and the cap at x 2 + 89 = 91.
                rateX = (widTrack/minMaxDif);
                offSliderX = (m_BorderPadding + (int) (rateX*(m_Value - m_Minimum)));
                offSliderY = (Height/2 - (halfSliderHeight)); // Center it on the track.
            }
            else
            {
                offTrackX = ((Width/2) - (halfTrackSize));
                offTrackY = (m_BorderPadding + halfSliderHeight);
                widTrack = (m_TrackSize);
                hgtTrack = (Height - ((m_BorderPadding*2) + (halfSliderHeight*2)));
                // The cap is centred across the control, and its top edge moves down from
                // BorderPadding as Value rises, so Minimum is at the top.
                offSliderX = (Width/2) - halfSliderWidth;
                float rateY = (hgtTrack/minMaxDif);
                offSliderY = (m_BorderPadding + (int) (rateY*(m_Value - m_Minimum)));
            }
            e.Graphics.FillRectangle(brushTrack, offTrackX, offTrackY, widTrack, hgtTrack);

            // Draw the actual slider
            e.Graphics.DrawImageUnscaled(m_SliderBitmap, offSliderX, offSliderY);
            brushTrack.Dispose();
        }

        /// <summary>
        /// The tick bitmap is sized to the control, so the old one is disposed and a new one is
        /// rebuilt at the new size. The cap bitmap does not depend on the control size and is kept.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);

            // Re-draw the tick marks and make them large enough for the control.
            if (m_SliderTickMarks != null)
                m_SliderTickMarks.Dispose();
            m_SliderTickMarks = null;
            RenderTickMarks();
            Invalidate(); // Force a redraw
        }

        protected override void OnMove(EventArgs e)
        {
            Invalidate();
            base.OnMove(e);
        }

        #endregion

        #region Coding: Events

        /// <summary>
        /// The drag is relative: a press only records the start point and value, so the cap does
        /// not jump to the pointer. Any button starts a drag, because the button is not checked.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            m_SlideModeEnabled = true;
            m_StartDragPoint = new Point(e.X, e.Y);
            m_InitialDragValue = Value;
            Invalidate();
        }

        /// <summary>
        /// The pointer's offset from the press point along the orientation axis is scaled by
        /// MouseSensitivity, truncated toward zero, negated when InvertAction is set, and added to
        /// the value at press time. A -7 pixel move at sensitivity 0.5 gives -3.
        /// </summary>
        private void ProcessMouseMovement(MouseEventArgs e)
        {
            if (!m_SlideModeEnabled) return;

            int moveDistance;
            if (m_Orientation == ControlOrientation.OR_VERTICAL)
            {
                if (!m_InvertAction)
                {
                    moveDistance = (int) ((e.Y - m_StartDragPoint.Y)*m_MouseSensitivity);
                }
                else
                {
                    moveDistance = (int) ((e.Y - m_StartDragPoint.Y)*-1*m_MouseSensitivity);
                }
            }
            else
            {
                // Horizontal by default
                if (!m_InvertAction)
                {
                    moveDistance = (int) ((e.X - m_StartDragPoint.X)*m_MouseSensitivity);
                }
                else
                {
                    moveDistance = (int) ((e.X - m_StartDragPoint.X)*-1*m_MouseSensitivity);
                }
            }
            // A move that would leave the value unchanged is skipped, so jitter below one step does
            // not raise ValueChanged; moving back to the press point restores the initial value.
            if (m_InitialDragValue + moveDistance == m_Value) return;
            // The comparison above uses the unclamped sum. While the drag stays beyond an end,
            // each move still calls the setter, which clamps to the same value and raises
            // ValueChanged again.
            Value = m_InitialDragValue + moveDistance;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            ProcessMouseMovement(e);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Release only ends slide mode; Value already holds the last dragged position.
            m_SlideModeEnabled = false;
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
        }

        private void OnMouseHover(object sender, EventArgs e)
        {
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes designer components and the cached bitmaps, which are not part of components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && (m_SliderTickMarks != null))
            {
                m_SliderTickMarks.Dispose();
            }
            if (disposing && (m_SliderBitmap != null))
            {
                m_SliderBitmap.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases and sets font-based autoscaling. The
        /// constructor calls it before anything else.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion
    }
}
