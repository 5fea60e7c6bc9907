/*
 * Declares a drawable marker: three float sizes, integer input, output and paint values each with
 * a minimum and maximum, and a method that draws onto a Graphics.
 */
namespace RalsaVan
{
    using System.Drawing;

    interface IPlayMarker
    {
        float WholeNoteMarkerWidth { get; set; }
        float WholeNoteSubdivision { get; set; }
        float NoteHeight { get; set; }

        int InputValue { get; set; }
        int OutputValue { get; set; }
        int PaintValue { get; set; }
        int InputMinimum { get; set; }
        int InputMaximum { get; set; }
        int OutputMinimum { get; set; }
        int OutputMaximum { get; set; }
        int PaintMinimum { get; set; }
        int PaintMaximum { get; set; }

        void DrawControl(Graphics g);
    }
}
