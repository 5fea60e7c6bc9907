using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;


namespace RalsaVan
{
	/// <summary>
	/// ListView that paints its own rows and lets the user reorder its selected items by dragging
	/// them within the list. The paint, drag and mouse handlers are attached in
	/// InitializeComponent.
	/// </summary>
	public class DragAndDropListView : ListView
	{

		private int m_ItemIndexInUse = -1; // index of list item currently in use

		private int m_ListItemRowSize = 0;

		// colors

		private Color m_HighlightColor;
		private SolidBrush m_HighlightColorBrush;

		private Color m_FocusColor;
		private Pen m_FocusColorPen;

		private Color m_RowColorTop;
		private Color m_RowColorBottom;

		private Color m_ItemInUseColor;
		private SolidBrush m_ItemInUseColorBrush;

		private Bitmap m_ListViewRowSizeHack = null;
		private ImageList m_ListViewRowSizeHackImageList = null;

		private System.ComponentModel.IContainer components;

		public DragAndDropListView()
		{
			InitializeComponent();
			CustomInit();
        }

		// Allows this control to be nested properly within a tab control
		public DragAndDropListView(System.ComponentModel.IContainer container)
		{
			container.Add(this);

			InitializeComponent();
			CustomInit();
		}

        public void CustomInit()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			// The rows are painted by the Draw handlers, and the DragEnter and DragDrop handlers
			// run only when drops are allowed.
			OwnerDraw = true;
			AllowDrop = true;

			m_RowColorTop = Color.Black;
			m_RowColorBottom = Color.Gray;

			m_HighlightColor = Color.RoyalBlue;
			m_HighlightColorBrush = new SolidBrush(m_HighlightColor);

			m_ItemInUseColor = Color.MediumSeaGreen;
			m_ItemInUseColorBrush = new SolidBrush(m_ItemInUseColor);

			m_FocusColor = Color.Red;
			m_FocusColorPen = new Pen(m_FocusColor);
		}

		// this control's new properties

		public int ItemIndexInUse
		{
			get { return m_ItemIndexInUse; }
			set
			{
				// -1 means no item is in use. Values below -1 or past the last item are ignored,
				// and the previous index is kept.
				if (value < -1) { return; }
				if (value >= this.Items.Count) { return; }

				m_ItemIndexInUse = value;

				this.Invalidate();
			}
		}

		public Color HighlightColor
		{
			get { return m_HighlightColor; }
			set
			{
				// The old brush is disposed before it is replaced, so each colour change does not
				// leave a GDI+ handle behind. Invalidate makes the new colour appear at once.
				if (m_HighlightColorBrush != null)
				{
					m_HighlightColorBrush.Dispose();
				}

				m_HighlightColor = value;
				m_HighlightColorBrush = new SolidBrush(m_HighlightColor);

				this.Invalidate();
			}
		}

		public Color ItemInUseColor
		{
			get { return m_ItemInUseColor; }
			set
			{
				if (m_ItemInUseColorBrush != null)
				{
					m_ItemInUseColorBrush.Dispose();
				}

				m_ItemInUseColor = value;
				m_ItemInUseColorBrush = new SolidBrush(m_ItemInUseColor);

				this.Invalidate();
			}
		}

		public Color FocusColor
		{
			get { return m_FocusColor; }
			set
			{
				if (m_FocusColorPen != null)
				{
					m_FocusColorPen.Dispose();
				}

				m_FocusColor = value;
				m_FocusColorPen = new Pen(m_FocusColor);

				this.Invalidate();
			}
		}


		// Useful when using low-resolution images for sounds and when there needs to be space between
		// each items in a list to keep it readable; Sets the size of the list view in the
		// LargeImage / SmallImage view
		// by actually inserting an image of the appropriate size, for the sole purpose
		// of defining the overall row size of the list item
		public int ListItemRowSize
		{
			get { return m_ListItemRowSize; }
			set
			{
				m_ListItemRowSize = value;

				if (m_ListViewRowSizeHack != null)
				{
					m_ListViewRowSizeHack.Dispose();
				}

				// A square blank image of this size makes each row at least this tall. The value
				// is stored before the Bitmap and ImageList are built. Zero or a negative value
				// makes the Bitmap constructor throw, and so does a value over 256 for
				// ImageList.ImageSize.
				m_ListViewRowSizeHack = new Bitmap(m_ListItemRowSize, m_ListItemRowSize);


				if (m_ListViewRowSizeHackImageList != null)
				{
					m_ListViewRowSizeHackImageList.Dispose();
				}

				m_ListViewRowSizeHackImageList = new ImageList();
				m_ListViewRowSizeHackImageList.ImageSize = new Size(m_ListItemRowSize, m_ListItemRowSize);
				m_ListViewRowSizeHackImageList.Images.Add(m_ListViewRowSizeHack);

				// This replaces any SmallImageList set by the caller.
				SmallImageList = m_ListViewRowSizeHackImageList;

				this.Invalidate();
			}
		}

		private void DragAndDropListView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// The payload is the selected-item collection itself. DragEnter recognises it by its
			// type-name format.
			DoDragDrop(SelectedItems, DragDropEffects.Move);
		}

		private void DragAndDropListView_DragEnter(object sender, DragEventArgs e)
		{
			// Only that format gets the Move effect. Any other data leaves the effect at None, so
			// the drop is refused.
			for (int i = e.Data.GetFormats().Length - 1; i >= 0; i--)
			{
				if (e.Data.GetFormats()[i].Equals("System.Windows.Forms.ListView+SelectedListViewItemCollection"))
				{
					e.Effect = DragDropEffects.Move;
				}
			}
		}

		private void DragAndDropListView_DragDrop(object sender, DragEventArgs e)
		{
			if (SelectedItems.Count == 0) { return; }

			// Retrieving the index of the item drop location
			Point cp = this.PointToClient(new Point(e.X, e.Y));
			ListViewItem dragToItem = GetItemAt(cp.X, cp.Y);
			// A drop over empty space moves nothing.
			if (dragToItem == null) { return; }

			int dropIndex = dragToItem.Index;
    		
			// The selection is copied first because inserting and removing items changes
			// SelectedItems while the loop runs.
			ListViewItem[] sel = new ListViewItem[this.SelectedItems.Count];
			for (int i = 0; i <= this.SelectedItems.Count - 1; i++)
			{
				sel[i] = this.SelectedItems[i];
			}

			for (int i = 0; i < sel.GetLength(0); i++)
			{
				ListViewItem dragItem = sel[i];

				// Find out if the selected item is located above or below the drop location.
				// Needed to know where to insert it
				int itemIndex = dropIndex;
				// Dropping an item onto its own position ends the whole drop, including any
				// selected items not yet moved.
				if (itemIndex == dragItem.Index) { return; }
				if (dragItem.Index < itemIndex)
				{
					// The item is above the target, so the clone goes after the target. Example:
					// item 2 dropped on 5 is inserted at 6. Removing index 2 then leaves the clone
					// at 5.
					itemIndex++;
				}
				else
				{
					// The item is below the target, so each later item goes one slot further on
					// and the selection keeps its order. Example: item 7 dropped on 3 as the first
					// item is inserted at 3, and the original, now at 8, is removed.
					itemIndex = dropIndex + i;
				}

				// Cloning the dragged item and insert it where needed
				ListViewItem insertItem = (ListViewItem)dragItem.Clone();
				// The clone is inserted before the original is removed, so itemIndex still refers
				// to the list it was computed against.
				this.Items.Insert(itemIndex, insertItem);

				// Highlight and focus the dropped item, our convention being always only one item is selected at a time
				Items[itemIndex].Selected = true;
				Items[itemIndex].Focused = true;

				// Removing the original dragged item
				this.Items.Remove(dragItem);
			}
		}

		// when a list view item gets dropped
		private void DragAndDropListView_MouseUp(object sender, MouseEventArgs e)
		{
			// A fixed x of 5 makes the hit test depend only on the row under the pointer.
			ListViewItem dragToItem = GetItemAt(5, e.Y);
			if (dragToItem != null)
			{
				dragToItem.Selected = true;
				dragToItem.Focused = true;
			}
		}


		private void DragAndDropListView_MouseMove(object sender, MouseEventArgs e)
		{
			ListViewItem dragToItem = GetItemAt(e.X, e.Y);

			if (dragToItem != null)
			{
				Invalidate(dragToItem.Bounds);
			}
		}

		private void DragAndDropListView_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			Rectangle r = e.Bounds;

			// Shrinking by one pixel keeps the focus outline inside the item, since DrawRectangle
			// paints one pixel past the right and bottom edges.
			r.Width -= 1;
			r.Height -= 1;

			// The in-use fill comes first, so the selection highlight covers it when the same item
			// is both, and no default background is drawn over it.
			if (e.ItemIndex == m_ItemIndexInUse)
			{
				e.Graphics.FillRectangle(m_ItemInUseColorBrush, e.Bounds);
			}

			// Highlight first selected list item
			if (SelectedIndices.Count > 0)
			{
				if (e.ItemIndex == SelectedIndices[0])
				{
					e.Graphics.FillRectangle(m_HighlightColorBrush, e.Bounds);

					// Draw a focus rectangle if the listview or child control has focus
					if (ContainsFocus)
					{
						e.Graphics.DrawRectangle(m_FocusColorPen, r);
					}
				}
			}
			else if (e.ItemIndex != m_ItemIndexInUse)
			{
				e.DrawBackground();
			}
			
			// Don't draw item line if not in details view
			if (View != View.Details)
			{
				using (StringFormat sf = new StringFormat())
				using (System.Drawing.Font itemFont = new System.Drawing.Font(Font.Name, Font.Size))
				using (System.Drawing.SolidBrush itemBrush = new System.Drawing.SolidBrush(ForeColor))
				{
					sf.FormatFlags = StringFormatFlags.LineLimit;

					e.Graphics.DrawString(e.Item.Text, itemFont, itemBrush, r, sf);
				}
			}
		}

		private void DragAndDropListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			using (StringFormat sf = new StringFormat())
			{
				//Store the column text alignment, letting it default
				//to Left if it has not been set to Center or Right.
				switch (e.Header.TextAlign)
				{
					case HorizontalAlignment.Center:
						sf.Alignment = StringAlignment.Center;
						break;
					case HorizontalAlignment.Right:
						sf.Alignment = StringAlignment.Far;
						break;
				}

				double val;
				// Cells after the first column whose text parses as a negative currency amount are
				// drawn in red.
				if (e.ColumnIndex > 0 && 
					double.TryParse(e.SubItem.Text, System.Globalization.NumberStyles.Currency, 
                    System.Globalization.NumberFormatInfo.CurrentInfo, out val) && 
					val < 0)
				{
					//Draw the background for unselected items.
					if ((e.ItemState & ListViewItemStates.Selected) == 0)
					{
						e.DrawBackground();
					}

					//Draw the text for the subitem that is a string that represents a negative dollar amount.
					e.Graphics.DrawString(e.SubItem.Text, Font, System.Drawing.Brushes.Red, e.Bounds, sf);
				}
				else
				{
					using (StringFormat sfItem = new StringFormat())
					using (System.Drawing.Font itemFont = new System.Drawing.Font(Font.Name, Font.Size))
					using (System.Drawing.SolidBrush itemBrush = new System.Drawing.SolidBrush(ForeColor))
					{
						sfItem.LineAlignment = System.Drawing.StringAlignment.Near;

						sfItem.FormatFlags = StringFormatFlags.LineLimit;

						e.Graphics.DrawString(e.SubItem.Text, itemFont, itemBrush, e.Bounds, sfItem);
					}
				}
			}
		}

		private void DragAndDropListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			using (StringFormat sf = new StringFormat())
			{
				//Store the column text alignment, letting it default
				//to Left if it has not been set to Center or Right.
				switch (e.Header.TextAlign)
				{
					case HorizontalAlignment.Center:
						sf.Alignment = StringAlignment.Center;
						break;
					case HorizontalAlignment.Right:
						sf.Alignment = StringAlignment.Far;
						break;
				}

				//Draw the standard header background.
				e.DrawBackground();

				//Draw the header text.
				using (System.Drawing.Font headerFont = new System.Drawing.Font("Arial", 10, FontStyle.Bold))
				{
					e.Graphics.DrawString(e.Header.Text, headerFont, System.Drawing.Brushes.Black, e.Bounds, sf);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			if (disposing)
			{
				m_HighlightColorBrush.Dispose();
				m_ItemInUseColorBrush.Dispose();
				m_FocusColorPen.Dispose();
				if (m_ListViewRowSizeHack != null) { m_ListViewRowSizeHack.Dispose(); }
				if (m_ListViewRowSizeHackImageList != null) { m_ListViewRowSizeHackImageList.Dispose(); }
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(DragAndDropListView_DrawColumnHeader);
			this.DrawItem += new DrawListViewItemEventHandler(DragAndDropListView_DrawItem);
			this.DrawSubItem += new DrawListViewSubItemEventHandler(DragAndDropListView_DrawSubItem);
			// Event overrides.			
			this.ItemDrag += new ItemDragEventHandler(DragAndDropListView_ItemDrag);
			this.DragDrop += new DragEventHandler(DragAndDropListView_DragDrop);
			this.DragEnter += new DragEventHandler(DragAndDropListView_DragEnter);
			this.MouseMove += new MouseEventHandler(DragAndDropListView_MouseMove);
			this.MouseUp += new MouseEventHandler(DragAndDropListView_MouseUp);
			//
			// DragAndDropListView
			//
			this.ResumeLayout(false);

		}
	}
}
