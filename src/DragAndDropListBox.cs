using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RalsaVan
{
    /// <summary>
    /// The DragAndDropListBox control inherits from the standard Windows Forms ListBox
    /// and adds new behaviour to enable the user to move through items in the list
    /// box and swap items between drag and drop interaction. See help file for
    /// underlying detailed documentation of inherited members.
    /// </summary>
    public class DragAndDropListBox : ListBox
    {
        /// <summary>
        /// Event arguments for Reorder event raised by this class.
        /// </summary>
        public class ReorderEventArgs : EventArgs
        {
            /// <summary>
            /// Index of the first item that is swapping places in the list,
            /// usually the item that is being moved.
            /// </summary>
            public int index1;

            /// <summary>
            /// Index of the second item that is swapping places in the list,
            /// usually the item that is being replaced.
            /// </summary>
            public int index2;
        }

        /// <summary>
        /// Reorder event delegate prototype.
        /// </summary>
        /// <param name="sender">This is the list box raising the event.</param>
        /// <param name="e">Event argument containing items being swapped in the list box.</param>
        public delegate void ReorderHandler(object sender, ReorderEventArgs e);

        /// <summary>
        /// Event that is raised when a user tries to swap two itemes in the list box via
        /// the built-in drag and drop user interface.
        /// </summary>
        public event ReorderHandler Reorder;

        /// <summary>
        /// Padding for list item (top and bottom)
        /// </summary>
        private int m_ListItemPadding = 8;

        /// <summary>
        /// To enable drag and drop reording of list items, we need to know which item
        /// is actually being moved, since the drag and drop event does not supply the
        /// information in the standard ListBox control. The control has no property
        /// to get this but keeping track is very simple. There could be race conditions
        /// but since it's a very quick operation, it should not be a problem,
        /// even though locking could be employed to stop that from happening.
        /// It is -1 while no drag started by this list is under way.
        /// </summary>
        private int m_SourceListItemIndex = -1;

        /// <summary>
        /// The highlight color used to draw the selected list box item.
        /// </summary>
        private Color m_HighlightColor;

        /// <summary>
        /// The highlight color brush is used to set the highlight color used to draw
        /// the selected list box item.
        /// </summary>
        private SolidBrush m_HighlightColorBrush;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Use the default constructor to get all events connected.
        /// </summary>
        public DragAndDropListBox()
        {
            InitializeComponent();
            CustomInit();
        }

        /// <summary>
        /// Use this constructor to defer control specific initialization to when the
        /// parent form calls InitializeComponents().
        /// 
        /// Call then CustomInit() to set up control
        /// </summary>
        public DragAndDropListBox(IContainer container)
        {
            // Adding the control to the container ties its disposal to the owning form's
            // components.
            container.Add(this);
            InitializeComponent();
            CustomInit();
        }

        /// <summary>
        /// Use this method to do the control specific initialization once the Windows
        /// component are all connected up.
        /// </summary>
        public void CustomInit()
        {
            // List box flicckers like mad without the set style command.

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // Most important base properties means that the events are
            // also properly setup by inherited class constructor.

            base.AllowDrop = true;
            // This is set on base because the hiding property below ignores assignments.
            base.SelectionMode = System.Windows.Forms.SelectionMode.One;

            // With OwnerDrawFixed, every row uses ItemHeight, which is why ListItemPadding sets
            // ItemHeight directly.
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

            DrawItem += new DrawItemEventHandler(DrawItemHandler);
            MeasureItem += new MeasureItemEventHandler(MeasureItemHandler);

            // Higlight setup is done here.

            m_HighlightColor = Color.DarkGoldenrod;
            // This brush is replaced and the old one disposed whenever HighlightColor changes.
            m_HighlightColorBrush = new SolidBrush(m_HighlightColor);
        }


        /// <summary>
        /// Hiding base property AllowDrop, since it should always be set to true in the 
        /// derived class.
        /// <see cref="System.Windows.Forms.ListBox.AllowDrop"/>
        /// </summary>
        [Browsable(false)] public new bool AllowDrop { get { return true; } set { } }

        /// <summary>
        /// Hiding base property SelectionMode, since only SelectionMode.One is 
        /// valid in the derived class.
        /// <see cref="System.Windows.Forms.ListBox.SelectionMode"/>
        /// </summary>
        [Browsable(false)] public new System.Windows.Forms.SelectionMode SelectionMode { get { return System.Windows.Forms.SelectionMode.One; } set { } }

        /// <summary>
        /// The HightlightColor sets the color for the selected list box item in the control.
        /// </summary>
        public Color HighlightColor
        {
            get { return m_HighlightColor; }
            set
            {
                // The old brush is disposed before it is replaced, so each color change does not
                // leave a GDI brush behind.
                if (m_HighlightColorBrush != null)
                {
                    m_HighlightColorBrush.Dispose();
                }
                m_HighlightColor = value;
                m_HighlightColorBrush = new SolidBrush(m_HighlightColor);
                this.Invalidate();
            }
        }

        /// <summary>
        /// The ListItemPadding property sets the padding between list items. The
        /// value is used to set the ItemHeight property.
        /// </summary>
        public int ListItemPadding
        {
            get { return m_ListItemPadding; }
            set
            {
                m_ListItemPadding = value;
                // The padding is added above and below the text. Example: a font height of 13 with
                // padding 8 gives 13 + 16 = 29.
                ItemHeight = Font.Height + (m_ListItemPadding * 2);
                this.Invalidate();
            }
        }


        /// <summary>
        /// Custom drawing of list box control using padding value for item spacing
        /// and paints the control. Highlighting is custom as well.
        /// </summary>
        /// <param name="sender">Event sender (us)</param>
        /// <param name="e">Event parameters</param>
        private void DrawItemHandler(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            Rectangle bounds = e.Bounds;

            // DrawRectangle draws one pixel past the given width and height, so the outline is
            // shrunk to stay inside the item.
            bounds.Width -= 1;
            bounds.Height -= 1;

            // Highlight selected list items using our custom highlight color.

            if ((e.State & System.Windows.Forms.DrawItemState.Selected) == System.Windows.Forms.DrawItemState.Selected)
            {
                // The fill uses the full bounds, and only the focus outline uses the shrunk
                // rectangle.
                e.Graphics.FillRectangle(m_HighlightColorBrush, e.Bounds);
                // The red outline is drawn only while the list box or a child has focus.
                if (ContainsFocus)
                {
                    e.Graphics.DrawRectangle(Pens.Red, bounds);
                }
            }
            else
            {
                e.DrawBackground();
            }
            
            if (this.Items.Count > 0)
            {
                using (SolidBrush foreColorBrush = new SolidBrush(this.ForeColor))
                {
                    e.Graphics.DrawString(this.Items[e.Index].ToString(), this.Font, foreColorBrush, e.Bounds);
                }
            }
        }

        /// <summary>
        /// Set the size of a list item when not using built-in standard ListBox
        /// and the ItemHeight property.
        /// </summary>
        private void MeasureItemHandler(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            // This gives the same height as the ListItemPadding formula: the text height plus the
            // padding twice.
            e.ItemHeight = (Font.Height + m_ListItemPadding) + m_ListItemPadding;
        }

        /// <summary>
        /// OnDragDrop uses (a) mouse client coordinate to find which item in the 
        /// control to swap when moving a item around in the list using the movement of
        /// a dragged and dropped item. That source and target indices are then used to
        /// find the proper data items in the control and the move is done.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            // Drag event coordinates are in screen space and must be converted before the hit
            // test.
            Point p = PointToClient(new Point(e.X, e.Y));
            int index = IndexFromPoint(p);

            ObjectCollection oc = Items;

            if (index < 0)
            {
                // A drop below the last item, where the hit test returns -1, counts as a drop on
                // the last item.
                index = oc.Count - 1;
            }

            if (index != m_SourceListItemIndex)
            {
                if (index > m_SourceListItemIndex)
                {
                    // The source comes before the target, so inserting after the target leaves the
                    // source index unchanged for the removal. Example: source 1 and target 3
                    // insert at 4, then remove at 1, and the item ends up at 3.
                    oc.Insert(index + 1, oc[m_SourceListItemIndex]);
                    oc.RemoveAt(m_SourceListItemIndex);
                }
                else
                {
                    oc.Insert(index, oc[m_SourceListItemIndex]);
                    // The source comes after the target, so the insert moves the source down by
                    // one. Example: source 3 and target 1 insert at 1, then remove at 4.
                    oc.RemoveAt(m_SourceListItemIndex + 1);
                }
                if (Reorder != null)
                {
                    ReorderEventArgs eref = new ReorderEventArgs();
                    // Both indices describe positions before the move, and the handler runs after
                    // the list has already changed.
                    eref.index1 = m_SourceListItemIndex;
                    eref.index2 = index;
                    Reorder(this, eref);
                }
            }

            // The moved item stays selected at its new position.
            SelectedIndex = index;
        }

        /// <summary>
        /// Tell Window to let the user know that the control should
        /// receive the drop event - that's what we use it for eventually.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            // Only a drag started by this list is accepted, with the Move it was started with; any
            // other data has no source item here to move.
            e.Effect = (m_SourceListItemIndex < 0) ? DragDropEffects.None : DragDropEffects.Move | DragDropEffects.Scroll;
        }

        /// <summary>
        /// OnMouseDown uses mouse down event to start reoderable list item 
        /// drag and drop interaction.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A double click does not start a drag.
            if (e.Clicks == 2)
            {
                return;
            }
            base.OnMouseDown(e);
            if (SelectedItem == null)
            {
                return;
            }
            // When processing the DragDrop event, this is the source of the old data,
            // any way you slice it.
            m_SourceListItemIndex = this.SelectedIndex;
            // Selection listeners are notified now because DoDragDrop blocks until the drop
            // completes.
            this.OnSelectedIndexChanged(e);

            // Standard idiom to start drag action in code.

            this.DoDragDrop(SelectedItem, DragDropEffects.Move);
            m_SourceListItemIndex = -1;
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
            if (disposing && (m_HighlightColorBrush != null))
            {
                m_HighlightColorBrush.Dispose();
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
            DrawItem += new DrawItemEventHandler(DrawItemHandler);
            MeasureItem += new MeasureItemEventHandler(MeasureItemHandler);
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code
    }
}
