using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Windows Forms under Mono keeps its state per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalsaVan.Tests
{
    /// <summary>
    /// Raises a control's protected On... methods, as Windows Forms does when the event happens,
    /// and reads what a control paints.
    /// </summary>
    static class Ui
    {
        public static void Raise(Control control, string method, EventArgs e)
        {
            MethodInfo m = control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic,
                                                       null, new Type[] { e.GetType() }, null);
            m.Invoke(control, new object[] { e });
        }

        public static Bitmap Paint(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Raise(control, "OnPaint", new PaintEventArgs(g, control.ClientRectangle));
            }
            return bitmap;
        }

        public static Bitmap Draw(int width, int height, Action<Graphics> draw)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                draw(g);
            }
            return bitmap;
        }

        /// <summary>True when any pixel in the rectangle has been painted.</summary>
        public static bool Inked(Bitmap bitmap, Rectangle r)
        {
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (bitmap.GetPixel(x, y).A > 0) return true;
            return false;
        }

        public static MouseEventArgs Mouse(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }
    }
}
