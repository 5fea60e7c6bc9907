/*
 * Drives the drag-and-drop list box and list view through their protected drop, drag-over and draw
 * handlers, then checks item order, Reorder events, drag effects and painted colours. DoDragDrop
 * is never entered. Instead, the list box's private source index is set by reflection, and the
 * list view's drop data is its own SelectedItems collection. Drops aimed at row positions run on a
 * shown form. Draw checks raise OnDrawItem or OnDrawSubItem and sample fixed pixels of the
 * resulting bitmap.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RalsaVan.Tests
{
    public class DragAndDropListBoxTests
    {
        // OnMouseDown records the source index before DoDragDrop, which waits for a real mouse.
        static readonly FieldInfo SourceIndex = typeof(DragAndDropListBox).GetField("m_SourceListItemIndex",
                                                                                   BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// DragEventArgs carries screen coordinates, so the client point is converted before the
        /// event is built. The payload is a plain string, and which item moves is set by the source
        /// index in Drop.
        /// </summary>
        static DragEventArgs DropAt(Control control, Point client)
        {
            Point p = control.PointToScreen(client);
            return new DragEventArgs(new DataObject("item"), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.Move);
        }

        /// <summary>
        /// The field is set first because the drop handler takes the item to move from it.
        /// </summary>
        static void Drop(DragAndDropListBox box, int source, Point target)
        {
            SourceIndex.SetValue(box, source);
            Ui.Raise(box, "OnDragDrop", DropAt(box, target));
        }

        /// <summary>
        /// Aims 5 px into the row and halfway down it, so the point falls inside that row's
        /// rectangle.
        /// </summary>
        static Point Row(DragAndDropListBox box, int index)
        {
            Rectangle r = box.GetItemRectangle(index);
            return new Point(r.X + 5, r.Y + r.Height / 2);
        }

        [Fact]
        public void Drop_MovesTheItemOntoTheTarget_AndRaisesReorder()
        {
            using (Form form = new Form())
            {
                DragAndDropListBox box = new DragAndDropListBox();
                box.Size = new Size(150, 200);
                box.Items.AddRange(new object[] { "a", "b", "c", "d" });
                form.Controls.Add(box);
                form.Show();
                string reorder = null;
                box.Reorder += delegate(object sender, DragAndDropListBox.ReorderEventArgs e) { reorder = e.index1 + "," + e.index2; };

                // With a, b, c, d and item 0 dropped on row 2, "a" is removed and reinserted at
                // index 2, giving bcad, and the moved item becomes selected.
                Drop(box, 0, Row(box, 2));
                Assert.Equal("bcad", string.Concat(box.Items.Cast<string>()));
                Assert.Equal("0,2", reorder);
                Assert.Equal(2, box.SelectedIndex);

                // Moving up works the same way: "d" leaves index 3 and lands at index 1.
                Drop(box, 3, Row(box, 1));
                Assert.Equal("bdca", string.Concat(box.Items.Cast<string>()));
                Assert.Equal("3,1", reorder);

                // A drop on the empty space below the last row counts as the last index, so "b"
                // goes to the end and Reorder reports 0,3.
                Drop(box, 0, new Point(10, box.ClientSize.Height - 5));
                Assert.Equal("dcab", string.Concat(box.Items.Cast<string>()));
                Assert.Equal("0,3", reorder);

                reorder = null;
                // Dropping an item on its own row changes nothing and raises no Reorder.
                Drop(box, 1, Row(box, 1));
                Assert.Equal("dcab", string.Concat(box.Items.Cast<string>()));
                Assert.Null(reorder);
            }
        }

        [Fact]
        public void NewList_AcceptsDropsOfItsOwnDragInSelectionModeOne()
        {
            ListBox box = new DragAndDropListBox();
            Assert.True(box.AllowDrop);
            Assert.Equal(SelectionMode.One, box.SelectionMode);

            // Data dragged in from elsewhere has no source item in this list.
            DragEventArgs foreign = new DragEventArgs(new DataObject("item"), 0, 0, 0, DragDropEffects.Move, DragDropEffects.None);
            // With the source index still at its initial value, drag-over refuses the drop with
            // None.
            Ui.Raise(box, "OnDragOver", foreign);
            Assert.Equal(DragDropEffects.None, foreign.Effect);

            // Once a source index is set, the same kind of drag is accepted with Move | Scroll.
            SourceIndex.SetValue(box, 0);
            DragEventArgs own = new DragEventArgs(new DataObject("item"), 0, 0, 0, DragDropEffects.Move, DragDropEffects.None);
            Ui.Raise(box, "OnDragOver", own);
            Assert.Equal(DragDropEffects.Move | DragDropEffects.Scroll, own.Effect);
        }

        [Fact]
        public void Rows_AreOwnerDrawnWithHighlightColorAndPadding()
        {
            DragAndDropListBox box = new DragAndDropListBox();
            box.Items.Add("a");
            box.HighlightColor = Color.Orange;
            box.ListItemPadding = 4;
            // ItemHeight is the font height plus the padding above and below, so a padding of 4
            // adds 8.
            Assert.Equal(box.Font.Height + 8, box.ItemHeight);

            // A selected row is filled with HighlightColor, which shows at x 90, y 15 inside the
            // 100x20 row.
            Bitmap selected = Ui.Draw(100, 20, g => Ui.Raise(box, "OnDrawItem",
                new DrawItemEventArgs(g, box.Font, new Rectangle(0, 0, 100, 20), 0, DrawItemState.Selected)));
            Assert.Equal(Color.Orange.ToArgb(), selected.GetPixel(90, 15).ToArgb());

            Bitmap plain = Ui.Draw(100, 20, g => Ui.Raise(box, "OnDrawItem",
                new DrawItemEventArgs(g, box.Font, new Rectangle(0, 0, 100, 20), 0, DrawItemState.None)));
            // The same row unselected must not be in the highlight colour.
            Assert.NotEqual(Color.Orange.ToArgb(), plain.GetPixel(90, 15).ToArgb());
        }
    }

    public class DragAndDropListViewTests
    {
        /// <summary>
        /// Builds a 200x200 details view with two 100-wide columns. Each string array is one row:
        /// its first entry is the item text and the rest are its sub-items.
        /// </summary>
        static DragAndDropListView NewList(params string[][] rows)
        {
            DragAndDropListView list = new DragAndDropListView();
            list.Size = new Size(200, 200);
            list.View = View.Details;
            list.Columns.Add("Name", 100);
            list.Columns.Add("Amount", 100);
            foreach (string[] row in rows)
                list.Items.Add(new ListViewItem(row));
            return list;
        }

        /// <summary>
        /// The drop data wraps the list's own SelectedItems, the only payload its drag-enter
        /// accepts.
        /// </summary>
        static void DropOn(DragAndDropListView list, Point client)
        {
            Point p = list.PointToScreen(client);
            Ui.Raise(list, "OnDragDrop", new DragEventArgs(new DataObject(list.SelectedItems), 0, p.X, p.Y,
                                                           DragDropEffects.Move, DragDropEffects.Move));
        }

        static Point Row(ListView list, int index)
        {
            Rectangle r = list.Items[index].Bounds;
            return new Point(r.X + 5, r.Y + r.Height / 2);
        }

        [Fact]
        public void Drop_MovesTheSelectedItemOntoTheTargetRow()
        {
            using (Form form = new Form())
            {
                DragAndDropListView list = NewList(new[] { "one" }, new[] { "two" }, new[] { "three" }, new[] { "four" });
                form.Controls.Add(list);
                form.Show();

                // With "one" selected and dropped on row 2, it is removed and reinserted there,
                // giving two three one four, and it stays selected.
                list.Items[0].Selected = true;
                DropOn(list, Row(list, 2));
                Assert.Equal("two three one four", string.Join(" ", list.Items.Cast<ListViewItem>().Select(i => i.Text)));
                Assert.True(list.Items[2].Selected);

                list.Items[2].Selected = false;
                list.Items[3].Selected = true;
                // "four", now the only selected item, moves up to row 0.
                DropOn(list, Row(list, 0));
                Assert.Equal("four two three one", string.Join(" ", list.Items.Cast<ListViewItem>().Select(i => i.Text)));

                // Unlike the list box, this view leaves the order unchanged when the drop lands on
                // empty space below the rows.
                DropOn(list, new Point(10, list.ClientSize.Height - 5));
                Assert.Equal("four two three one", string.Join(" ", list.Items.Cast<ListViewItem>().Select(i => i.Text)));
            }
        }

        [Fact]
        public void NewList_PaintsItsOwnRows_AndAcceptsOnlyItsSelection()
        {
            DragAndDropListView list = NewList(new[] { "one" });
            Assert.True(list.OwnerDraw);
            Assert.True(list.AllowDrop);

            // Its SelectedItems collection as drag data is accepted as a move, while plain text is
            // refused with None.
            DragEventArgs items = new DragEventArgs(new DataObject(list.SelectedItems), 0, 0, 0, DragDropEffects.Move, DragDropEffects.None);
            Ui.Raise(list, "OnDragEnter", items);
            Assert.Equal(DragDropEffects.Move, items.Effect);

            DragEventArgs text = new DragEventArgs(new DataObject("one"), 0, 0, 0, DragDropEffects.Move, DragDropEffects.None);
            Ui.Raise(list, "OnDragEnter", text);
            Assert.Equal(DragDropEffects.None, text.Effect);
        }

        [Fact]
        public void DrawItem_FillsSelectedAndInUseRows()
        {
            using (Form form = new Form())
            {
                DragAndDropListView list = NewList(new[] { "one" }, new[] { "two" });
                form.Controls.Add(list);
                form.Show();
                list.Items[0].Selected = true;
                // Index 5 is past the two items, so the setter keeps 1.
                list.ItemIndexInUse = 1;
                list.ItemIndexInUse = 5;
                Assert.Equal(1, list.ItemIndexInUse);

                Rectangle bounds = new Rectangle(0, 0, 200, 16);
                Bitmap selected = Ui.Draw(200, 16, g => Ui.Raise(list, "OnDrawItem",
                    new DrawListViewItemEventArgs(g, list.Items[0], bounds, 0, ListViewItemStates.Selected)));
                // A selected row fills RoyalBlue, sampled at x 150 in the empty second column.
                Assert.Equal(Color.RoyalBlue.ToArgb(), selected.GetPixel(150, 8).ToArgb());

                Bitmap inUse = Ui.Draw(200, 16, g => Ui.Raise(list, "OnDrawItem",
                    new DrawListViewItemEventArgs(g, list.Items[1], bounds, 1, 0)));
                // The row at ItemIndexInUse fills MediumSeaGreen even though it is not selected.
                Assert.Equal(Color.MediumSeaGreen.ToArgb(), inUse.GetPixel(150, 8).ToArgb());

                // With nothing selected, the in-use row keeps its colour too.
                list.Items[0].Selected = false;
                Bitmap inUseAlone = Ui.Draw(200, 16, g => Ui.Raise(list, "OnDrawItem",
                    new DrawListViewItemEventArgs(g, list.Items[1], bounds, 1, 0)));
                Assert.Equal(Color.MediumSeaGreen.ToArgb(), inUseAlone.GetPixel(150, 8).ToArgb());
            }
        }

        [Fact]
        public void DrawSubItem_DrawsTheCellsOwnText_NegativeAmountsInRed()
        {
            // Rows "one" and "x" share the amount 1.50 but differ in item text. Equal pixels in
            // their amount cells show that each cell draws its own sub-item text, not the row's.
            DragAndDropListView list = NewList(new[] { "one", "1.50" }, new[] { "x", "1.50" }, new[] { "two", "-2.25" });
            Bitmap[] cells = list.Items.Cast<ListViewItem>().Select(item => Ui.Draw(100, 16, g => Ui.Raise(list, "OnDrawSubItem",
                new DrawListViewSubItemEventArgs(g, new Rectangle(0, 0, 100, 16), item, item.SubItems[1], item.Index, 1,
                                                 list.Columns[1], 0)))).ToArray();

            for (int x = 0; x < 100; x++)
                for (int y = 0; y < 16; y++)
                    Assert.Equal(cells[0].GetPixel(x, y), cells[1].GetPixel(x, y));
            // The cell must also carry some ink, so the equality cannot come from two blank cells.
            Assert.True(Ui.Inked(cells[0], new Rectangle(0, 0, 100, 16)));

            bool red = false;
            // A negative amount such as -2.25 must yield at least one strongly red pixel: red
            // above 200 and green below 80.
            for (int x = 0; x < 100; x++)
                for (int y = 0; y < 16; y++)
                {
                    Color c = cells[2].GetPixel(x, y);
                    red |= c.A > 0 && c.R > 200 && c.G < 80;
                }
            Assert.True(red);
        }
    }
}
