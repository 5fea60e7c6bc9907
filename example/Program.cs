/*
 * Builds one form with one of each control and runs it: a vertical and a horizontal AudioFader, an
 * AudioMeter, a BeatMarker, a BeatRuler, the two drag-and-drop lists, a
 * NumericTimeSignatureTextBox and a RoundButton. The controls share one status Label. Each event
 * handler closes over it and writes what changed, so the label shows the most recent event. Every
 * control is created and wired before Application.Run, which blocks until the form is closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RalsaVan
{
    // The library's example: one of each control on a form, with a status label.
    static class Program
    {
        /// <summary>
        /// The thread must be a single-threaded apartment for OLE drag and drop, which both list
        /// controls use.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Called before any control is created so that the controls pick up visual styles.
            Application.EnableVisualStyles();

            Form form = new Form();
            form.Text = "Controls example";
            form.ClientSize = new Size(640, 420);

            Label status = new Label();
            status.Bounds = new Rectangle(10, 390, 620, 20);
            status.Text = "Ready";

            // Taller than wide, this fader keeps the default vertical orientation, so TS_TOP_RIGHT
            // puts its ticks on the right of the track.
            AudioFader verticalFader = new AudioFader();
            verticalFader.Bounds = new Rectangle(10, 10, 60, 200);
            verticalFader.TickCount = 5;
            verticalFader.TickStyle = AudioFader.TickStyles.TS_TOP_RIGHT;
            verticalFader.ValueChanged += delegate { status.Text = "Fader: " + verticalFader.Value; };

            AudioFader horizontalFader = new AudioFader();
            horizontalFader.Bounds = new Rectangle(80, 10, 200, 60);
            horizontalFader.TickCount = 5;
            horizontalFader.TickStyle = AudioFader.TickStyles.TS_BOTH;
            // The bounds are wide to match the horizontal orientation, and TS_BOTH draws ticks on
            // both sides of the track.
            horizontalFader.Orientation = AudioFader.ControlOrientation.OR_HORIZONTAL;
            horizontalFader.ValueChanged += delegate { status.Text = "Fader: " + horizontalFader.Value; };

            AudioMeter meter = new AudioMeter();
            meter.Location = new Point(290, 10);
            // Against the meter's default range of 0 to 32768, the left level is about three
            // quarters of full scale and the right a little over a quarter.
            meter.LeftValue = 24000;
            meter.RightValue = 9000;

            BeatMarker marker = new BeatMarker();
            marker.Location = new Point(390, 10);

            BeatRuler ruler = new BeatRuler();
            ruler.Location = new Point(80, 110);
            ruler.DisplayOddPanels = true;
            ruler.DisplayEvenPanels = true;

            DragAndDropListBox listBox = new DragAndDropListBox();
            listBox.Bounds = new Rectangle(80, 170, 150, 200);
            listBox.Items.AddRange(new object[] { "one", "two", "three", "four" });
            // index1 is where the dragged item was and index2 the row it was dropped on, so moving
            // the first of four items onto the third reads 0 -> 2.
            listBox.Reorder += delegate(object sender, DragAndDropListBox.ReorderEventArgs e)
            {
                status.Text = "Reorder: " + e.index1 + " -> " + e.index2;
            };

            DragAndDropListView listView = new DragAndDropListView();
            listView.Bounds = new Rectangle(240, 170, 220, 200);
            listView.View = View.Details;
            listView.Columns.Add("Name", 100);
            listView.Columns.Add("Amount", 100);
            listView.Items.Add(new ListViewItem(new string[] { "one", "1.50" }));
            listView.Items.Add(new ListViewItem(new string[] { "two", "-2.25" }));
            listView.Items.Add(new ListViewItem(new string[] { "three", "3.00" }));

            NumericTimeSignatureTextBox timeSignature = new NumericTimeSignatureTextBox();
            timeSignature.Bounds = new Rectangle(480, 170, 60, 20);
            // Set before the TextChanged handler is attached, so the status label still reads
            // Ready at start.
            timeSignature.Text = "3/4";
            timeSignature.TextChanged += delegate { status.Text = "Typed: " + timeSignature.TimeSignature; };

            RoundButton button = new RoundButton();
            button.Location = new Point(480, 210);
            button.Text = "TS";
            // Reads the box's parsed time signature rather than its raw text, so text such as 3/
            // shows the 4/4 fallback.
            button.Click += delegate { status.Text = "Time signature: " + timeSignature.TimeSignature; };

            form.Controls.AddRange(new Control[] { verticalFader, horizontalFader, meter, marker, ruler,
                listBox, listView, timeSignature, button, status });
            Application.Run(form);
        }
    }
}
