/*
 * Checks the time-signature text box's key filter and parsing, the RoundButton's outline and state
 * colours, and Range<int>'s bound tests. Parsing falls back to 4 for a missing or non-numeric
 * part. Button colours are read from one pixel near the centre after each state change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace RalsaVan.Tests
{
    public class NumericTimeSignatureTextBoxTests
    {
        [Fact]
        public void Typing_LetsThroughOnlyDigitsSlashAndControlKeys()
        {
            NumericTimeSignatureTextBox box = new NumericTimeSignatureTextBox();
            // A digit, a slash and backspace pass through with Handled false.
            foreach (char key in "7/\b")
            {
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                Ui.Raise(box, "OnKeyPress", e);
                Assert.False(e.Handled);
            }
            // A letter, a space and a minus sign are swallowed with Handled true.
            foreach (char key in "a -")
            {
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                Ui.Raise(box, "OnKeyPress", e);
                Assert.True(e.Handled);
            }
        }

        [Fact]
        public void TimeSignature_FollowsTheText_BeforeTextChanged_WithFourFourFallback()
        {
            NumericTimeSignatureTextBox box = new NumericTimeSignatureTextBox();
            string seen = null;
            // The handler reads TimeSignature from inside TextChanged, which proves the text is
            // parsed before the event reaches handlers.
            box.TextChanged += delegate { seen = box.TimeSignature; };

            box.Text = "7/8";
            Assert.Equal("7/8", seen);
            // With the beat unit missing, the whole signature falls back to 4/4.
            box.Text = "3/";
            Assert.Equal("4/4", box.TimeSignature);
            // The leading zero is dropped and anything after the second part is ignored.
            box.Text = "03/4/5";
            Assert.Equal("3/4", box.TimeSignature);
            box.Text = "3/x";
            Assert.Equal("4/4", box.TimeSignature);
        }

        [Fact]
        public void StaticHelpers_ReadBeatsAndSubdivision_FallingBackToFour()
        {
            Assert.Equal(6, NumericTimeSignatureTextBox.BeatsPerMeasureFromTimeSignatureString("6/8"));
            Assert.Equal(8, NumericTimeSignatureTextBox.SubdivisionOfTheBeatFromTimeSignatureString("6/8"));
            Assert.Equal(4, NumericTimeSignatureTextBox.BeatsPerMeasureFromTimeSignatureString("x/8"));
            // "3" has no part after a slash, so the subdivision falls back to 4.
            Assert.Equal(4, NumericTimeSignatureTextBox.SubdivisionOfTheBeatFromTimeSignatureString("3"));
        }
    }

    public class RoundButtonTests
    {
        /// <summary>
        /// Outline pixels count as dark when every channel is below 90.
        /// </summary>
        static bool Dark(Color c)
        {
            return c.R < 90 && c.G < 90 && c.B < 90;
        }

        [Fact]
        public void Paint_DrawsAWholeRoundOutline()
        {
            RoundButton button = new RoundButton();
            Bitmap bitmap = Ui.Paint(button);

            // The top, left and bottom edges of the round outline are dark, while the corner at
            // (1,1) lies outside it.
            Assert.True(Dark(bitmap.GetPixel(24, 2)));
            Assert.True(Dark(bitmap.GetPixel(2, 24)));
            Assert.True(Dark(bitmap.GetPixel(24, 45)));
            Assert.False(Dark(bitmap.GetPixel(1, 1)));

            // Layout may squeeze the button to no height; it is drawn whole with its size back.
            button.Height = 0;
            // Back at full height after being squeezed to zero, the bottom edge at y 45 is drawn
            // again.
            button.Height = 48;
            Assert.True(Dark(Ui.Paint(button).GetPixel(24, 45)));
        }

        [Fact]
        public void Looks_FollowHoverPressFocusAndEnabled_AndClickIsRaised()
        {
            RoundButton button = new RoundButton();
            Func<Color> centre = () => Ui.Paint(button).GetPixel(24, 12);

            // At rest the face leans blue, on hover red, and when pressed green. Leaving returns
            // it to blue, and focus through OnEnter gives the hover red.
            Assert.True(centre().B > centre().R);
            Ui.Raise(button, "OnMouseEnter", EventArgs.Empty);
            Assert.True(centre().R > centre().B);
            Ui.Raise(button, "OnMouseDown", Ui.Mouse(24, 24));
            Color pressed = centre();
            Assert.True(pressed.G > pressed.R && pressed.G > pressed.B);
            Ui.Raise(button, "OnMouseLeave", EventArgs.Empty);
            Assert.True(centre().B > centre().R);
            Ui.Raise(button, "OnEnter", EventArgs.Empty);
            Assert.True(centre().R > centre().B);

            // When disabled, the face is LightGray.
            button.Enabled = false;
            Assert.Equal(Color.LightGray.ToArgb(), centre().ToArgb());

            using (Form form = new Form())
            {
                int clicks = 0;
                button.Enabled = true;
                button.Click += delegate { clicks++; };
                form.Controls.Add(button);
                form.Show();
                // PerformClick on the re-enabled button raises Click once.
                button.PerformClick();
                Assert.Equal(1, clicks);
            }
        }
    }

    public class RangeTests
    {
        /// <summary>
        /// Builds a Range&lt;int&gt; from its two bounds without checking their order, so inverted
        /// ranges such as 5 to 1 can be tested.
        /// </summary>
        static Range<int> R(int min, int max)
        {
            return new Range<int> { Minimum = min, Maximum = max };
        }

        [Fact]
        public void IsValid_AndContainsValue_IncludeEqualBounds()
        {
            // A range is valid when Minimum is not above Maximum, so 2 to 2 is valid and 3 to 2 is
            // not.
            Assert.True(R(2, 2).IsValid());
            Assert.False(R(3, 2).IsValid());

            // Both bounds are included, and an inverted range contains nothing.
            Assert.True(R(1, 5).ContainsValue(1));
            Assert.True(R(1, 5).ContainsValue(5));
            Assert.False(R(1, 5).ContainsValue(0));
            Assert.False(R(1, 5).ContainsValue(6));
            Assert.False(R(5, 1).ContainsValue(3));
        }

        [Fact]
        public void IsInsideRange_AndContainsRange_LookInOppositeDirections()
        {
            // IsInsideRange asks whether this range lies within the argument, and ContainsRange
            // asks the reverse. Both count an equal range as inside.
            Assert.True(R(2, 3).IsInsideRange(R(1, 5)));
            Assert.False(R(1, 5).IsInsideRange(R(2, 3)));
            Assert.True(R(1, 5).ContainsRange(R(2, 3)));
            Assert.False(R(2, 3).ContainsRange(R(1, 5)));
            Assert.False(R(4, 6).IsInsideRange(R(1, 5)));

            Assert.True(R(1, 5).IsInsideRange(R(1, 5)));
            Assert.True(R(1, 5).ContainsRange(R(1, 5)));
            // An inverted range is neither inside nor contained, even against 0 to 9.
            Assert.False(R(5, 1).IsInsideRange(R(0, 9)));
            Assert.False(R(0, 9).ContainsRange(R(5, 1)));
        }
    }
}
