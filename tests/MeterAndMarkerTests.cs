/*
 * Checks AudioMeter, BeatMarker and BeatRuler by setting values, reading back what the setters
 * keep, and sampling pixels of their drawings. The meter tests trace level bars against Min and
 * Max, including the clamping rules. The marker tests trace how its input, output and paint values
 * convert into one another. The ruler tests trace measure widths, clamped counts and inset panels.
 * Expected numbers are worked out from each control's default size and ranges.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace RalsaVan.Tests
{
    public class AudioMeterTests
    {
        [Fact]
        public void Paint_DrawsBothLevelsAsBarsInTheLowMidHighGradient()
        {
            AudioMeter meter = new AudioMeter();
            meter.Size = new Size(88, 88);
            // The default range is 0 to 32768, so the left level is full scale and the right level
            // half scale.
            meter.LeftValue = 32768;
            meter.RightValue = 16384;
            Bitmap bitmap = Ui.Paint(meter);

            // 88 wide: the left bar is filled from x 39, the right one from x 48.
            Color leftTop = bitmap.GetPixel(39, 10), leftBottom = bitmap.GetPixel(39, 80);
            // In the full bar red outweighs green near the top and green outweighs red near the
            // bottom, so the fill runs from green at the bottom to red at the top.
            Assert.True(leftTop.R > leftTop.G);
            Assert.True(leftBottom.G > leftBottom.R);
            // The half-level right bar leaves y 10 transparent and paints y 80.
            Assert.Equal(0, bitmap.GetPixel(48, 10).A);
            Assert.True(bitmap.GetPixel(48, 80).A > 0);

            // Levels are measured from Min: halfway fills half the height, Min fills nothing.
            meter.Max = 200;
            meter.Min = 100;
            // With Min 100 and Max 200, 150 is halfway, so the left bar reaches y 80 but not y 10.
            // RightValue 100 equals Min and paints no bar.
            meter.LeftValue = 150;
            meter.RightValue = 100;
            bitmap = Ui.Paint(meter);
            Assert.Equal(0, bitmap.GetPixel(39, 10).A);
            Assert.True(bitmap.GetPixel(39, 80).A > 0);
            Assert.Equal(0, bitmap.GetPixel(48, 80).A);

            // A meter squeezed to no height paints nothing.
            meter.Height = 0;
            // Paints a zero-height meter with an empty clip. The test passes as long as painting
            // does not throw.
            Ui.Draw(88, 1, g => Ui.Raise(meter, "OnPaint", new PaintEventArgs(g, Rectangle.Empty)));
        }

        [Fact]
        public void Values_AreClampedToMinAndMax()
        {
            AudioMeter meter = new AudioMeter();
            // The default range of 0 to 32768 clamps -5 up to 0 and 99999 down to 32768.
            meter.LeftValue = -5;
            meter.RightValue = 99999;
            Assert.Equal(0, meter.LeftValue);
            Assert.Equal(32768, meter.RightValue);

            // Lowering Max pulls the right value down with it to 100.
            meter.Max = 100;
            Assert.Equal(100, meter.RightValue);
            // A Min above Max is clamped to Max rather than ignored, so Min becomes 100 and the
            // range holds a single value. Any value then reads 100.
            meter.Min = 200;
            Assert.Equal(100, meter.Min);
            meter.LeftValue = 50;
            Assert.Equal(100, meter.LeftValue);
        }
    }

    public class BeatMarkerTests
    {
        [Fact]
        public void Values_ConvertIntoOneAnotherAcrossTheirRanges()
        {
            BeatMarker marker = new BeatMarker();

            // Each input step is 13 output steps and 16 paint steps: input 5 gives 65 and 191,
            // input 3 gives 39 and 159, and input 9 gives 117 and 255.
            marker.InputValue = 5;
            Assert.Equal(65, marker.OutputValue);
            Assert.Equal(191, marker.PaintValue);

            // Setting OutputValue converts backwards: 39 / 13 = 3.
            marker.OutputValue = 39;
            Assert.Equal(3, marker.InputValue);
            Assert.Equal(159, marker.PaintValue);

            // Paint 255 is the top of the paint range and maps to input 9.
            marker.PaintValue = 255;
            Assert.Equal(9, marker.InputValue);
            Assert.Equal(117, marker.OutputValue);

            // 100 is clamped to the input maximum of 9, and an InputMinimum of 20 is clamped down
            // to that maximum as well.
            marker.InputValue = 100;
            Assert.Equal(9, marker.InputValue);
            marker.InputMinimum = 20;
            Assert.Equal(9, marker.InputMinimum);

            // Ranges narrower than the input range, or not divisible by it, scale end to end.
            BeatMarker scaled = new BeatMarker();
            // With output 0 to 4 and paint 0 to 255 set against input 1 to 9, output 2 is halfway
            // and maps to input 5. Input 9 maps to the tops, 4 and 255, and paint 0 maps to input
            // 1.
            scaled.OutputMinimum = 0;
            scaled.OutputMaximum = 4;
            scaled.PaintMinimum = 0;
            scaled.OutputValue = 2;
            Assert.Equal(5, scaled.InputValue);
            scaled.InputValue = 9;
            Assert.Equal(4, scaled.OutputValue);
            Assert.Equal(255, scaled.PaintValue);
            scaled.PaintValue = 0;
            Assert.Equal(1, scaled.InputValue);

            // Values are measured from InputMinimum, and follow it when it passes them.
            scaled.InputMinimum = 0;
            // From InputMinimum 0, input 0 gives 0 in both other ranges. Raising InputMinimum to
            // 3, above the current value, drags the value up to 3.
            scaled.InputValue = 0;
            Assert.Equal(0, scaled.OutputValue);
            Assert.Equal(0, scaled.PaintValue);
            scaled.InputMinimum = 3;
            Assert.Equal(3, scaled.InputValue);
        }

        [Fact]
        public void DrawControl_PaintsBorderBackgroundAndMarkerStyle()
        {
            BeatMarker marker = new BeatMarker();
            marker.Size = new Size(64, 64);
            marker.InputValue = 1;
            // InputValue 1 on a 64x64 marker.
            Bitmap square = Ui.Draw(64, 64, marker.DrawControl);

            // (2,2) lies in the MidnightBlue border, and (12,12) is unpainted with the background
            // off by default. The square marker covers the centre at half alpha, 127, and reaches
            // out to (23,23).
            Assert.Equal(Color.MidnightBlue.ToArgb(), square.GetPixel(2, 2).ToArgb());
            Assert.Equal(0, square.GetPixel(12, 12).A);
            Assert.Equal(127, square.GetPixel(32, 32).A);
            Assert.True(square.GetPixel(23, 23).A > 0);

            // With MS_ROUND and the background on, (23,23) falls outside the circle and shows the
            // DimGray background, while the centre shows the marker.
            marker.MarkerStyle = (int) BeatMarker.MarkerStyles.MS_ROUND;
            marker.DrawBackground = true;
            Bitmap round = Ui.Draw(64, 64, marker.DrawControl);
            Assert.Equal(Color.DimGray.ToArgb(), round.GetPixel(12, 12).ToArgb());
            Assert.Equal(Color.DimGray.ToArgb(), round.GetPixel(23, 23).ToArgb());
            Assert.NotEqual(Color.DimGray.ToArgb(), round.GetPixel(32, 32).ToArgb());
        }
    }

    public class BeatRulerTests
    {
        [Fact]
        public void DrawControl_LaysOutTheChosenMeasuresEdgeToEdge()
        {
            BeatRuler ruler = new BeatRuler();
            // By default MeasureWidth is 62.5 and the subdivision width is 62.5 / 8 = 7.8125. x 3,
            // at the start of the first measure, is Navy, and x 65, by the boundary at 65.5, is
            // DarkGreen.
            Bitmap bitmap = Ui.Draw(ruler.Width, ruler.Height, ruler.DrawControl);
            Assert.Equal(62.5f, ruler.MeasureWidth);
            Assert.Equal(7.8125f, ruler.MeasureSubdivisionWidth);
            Assert.Equal(Color.Navy.ToArgb(), bitmap.GetPixel(3, 24).ToArgb());
            Assert.Equal(Color.DarkGreen.ToArgb(), bitmap.GetPixel(65, 24).ToArgb());

            // Showing measures 2 to 3 spreads two measures over the width that four shared, 125
            // each. The ruler is redrawn before MeasureWidth is read again.
            ruler.MeasureDisplayStart = 2;
            ruler.MeasureDisplayEnd = 3;
            ruler.DrawControl(Graphics.FromImage(bitmap));
            Assert.Equal(125f, ruler.MeasureWidth);
        }

        [Fact]
        public void NewRuler_HoldsEveryDefaultItDeclares()
        {
            // The designer leaves out a value equal to the declared default, so the two must agree.
            BeatRuler ruler = new BeatRuler();
            // Only properties declared on BeatRuler are checked. ShouldSerializeValue returns
            // false when a value equals its DefaultValue, which must hold on a new ruler.
            foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(ruler))
            {
                if (p.ComponentType == typeof(BeatRuler) && p.Attributes[typeof(DefaultValueAttribute)] != null)
                    Assert.False(p.ShouldSerializeValue(ruler), p.Name);
            }
        }

        [Fact]
        public void DisplayRange_AndCounts_AreClamped()
        {
            BeatRuler ruler = new BeatRuler();
            // The display start is clamped up to 1 and the end down to 4.
            ruler.MeasureDisplayStart = 0;
            ruler.MeasureDisplayEnd = 10;
            Assert.Equal(1, ruler.MeasureDisplayStart);
            Assert.Equal(4, ruler.MeasureDisplayEnd);

            // Shrinking MeasureCount to 2 pulls the display end down to 2. MeasureCount tops out
            // at 1000, and the subdivision tick count at 100.
            ruler.MeasureCount = 2;
            Assert.Equal(2, ruler.MeasureDisplayEnd);
            ruler.MeasureCount = 5000;
            Assert.Equal(1000, ruler.MeasureCount);
            ruler.MeasureSubdivisionsTickCount = 500;
            Assert.Equal(100, ruler.MeasureSubdivisionsTickCount);
        }

        [Fact]
        public void Panels_AreInsetByAllFourPaddings()
        {
            BeatRuler ruler = new BeatRuler();
            ruler.DisplayOddPanels = true;
            ruler.DisplayEvenPanels = true;
            Bitmap bitmap = Ui.Draw(ruler.Width, ruler.Height, ruler.DrawControl);
            int odd = Color.DimGray.ToArgb(), even = Color.BlanchedAlmond.ToArgb();

            // The first measure runs from x 3 to 65.5 and the second to 128, y 3 to 45.
            Assert.Equal(odd, bitmap.GetPixel(30, 20).ToArgb());
            Assert.NotEqual(odd, bitmap.GetPixel(30, 7).ToArgb());
            Assert.NotEqual(odd, bitmap.GetPixel(30, 41).ToArgb());
            Assert.NotEqual(odd, bitmap.GetPixel(8, 20).ToArgb());
            Assert.NotEqual(odd, bitmap.GetPixel(61, 20).ToArgb());

            // In the second measure, x 85 is inside the panel, y 41 is in the bottom padding and x
            // 124 is in the right padding.
            Assert.Equal(even, bitmap.GetPixel(85, 20).ToArgb());
            Assert.NotEqual(even, bitmap.GetPixel(85, 41).ToArgb());
            Assert.NotEqual(even, bitmap.GetPixel(124, 20).ToArgb());
        }
    }
}
