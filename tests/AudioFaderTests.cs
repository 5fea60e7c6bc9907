/*
 * Checks AudioFader's drag, value and tick behaviour by raising its protected handlers and reading
 * back Value, a count of ValueChanged events, and painted pixels. Each test starts from a fresh
 * fader, so no test depends on another's state. The traced rules are: the default range is 0 to
 * 127, setters clamp, ValueInverted counts down from Maximum, and the tests pin down which setters
 * raise ValueChanged.
 */
using System.ComponentModel;
using System.Drawing;
using Xunit;

namespace RalsaVan.Tests
{
    public class AudioFaderTests
    {
        [Fact]
        public void Drag_MovesValueWithinRange_AndRaisesValueChanged()
        {
            AudioFader fader = new AudioFader();
            fader.Size = new Size(60, 200);
            int changes = 0;
            fader.ValueChanged += delegate { changes++; };

            // A press at y 20 and a move to y 60 is 40 px down on a vertical fader at default
            // sensitivity, which takes the value from 0 to 40 with one event.
            Ui.Raise(fader, "OnMouseDown", Ui.Mouse(30, 20));
            Ui.Raise(fader, "OnMouseMove", Ui.Mouse(30, 60));
            Assert.Equal(40, fader.Value);
            Assert.Equal(1, changes);

            // A move far past the bottom clamps to Maximum 127.
            Ui.Raise(fader, "OnMouseMove", Ui.Mouse(30, 400));
            Assert.Equal(127, fader.Value);

            // After the release, moves no longer change the value, so the count stays at two: one
            // event for 40 and one for 127.
            Ui.Raise(fader, "OnMouseUp", Ui.Mouse(30, 400));
            Ui.Raise(fader, "OnMouseMove", Ui.Mouse(30, 20));
            Assert.Equal(127, fader.Value);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void Drag_ScalesBySensitivity_SkipsJitter_AndInverts()
        {
            AudioFader fader = new AudioFader();
            fader.Size = new Size(200, 60);
            fader.Orientation = AudioFader.ControlOrientation.OR_HORIZONTAL;
            fader.MouseSensitivity = 0.5f;
            int changes = 0;
            fader.ValueChanged += delegate { changes++; };

            Ui.Raise(fader, "OnMouseDown", Ui.Mouse(50, 30));
            // A 9 px move right at sensitivity 0.5 is 4.5, which lands on 4.
            Ui.Raise(fader, "OnMouseMove", Ui.Mouse(59, 30));
            Assert.Equal(4, fader.Value);
            // 8 px at 0.5 still gives 4, and with the value unchanged no second event fires.
            Ui.Raise(fader, "OnMouseMove", Ui.Mouse(58, 30));
            Assert.Equal(4, fader.Value);
            Assert.Equal(1, changes);
            // Back within a step of the press point, the value is the one at the press.
            Ui.Raise(fader, "OnMouseMove", Ui.Mouse(51, 30));
            Assert.Equal(0, fader.Value);
            Ui.Raise(fader, "OnMouseUp", Ui.Mouse(51, 30));

            fader.InvertAction = true;
            // ValueWithoutEvents sets a start value of 100. With InvertAction on, 10 px right at
            // 0.5 subtracts 5, giving 95.
            fader.ValueWithoutEvents = 100;
            Ui.Raise(fader, "OnMouseDown", Ui.Mouse(50, 30));
            Ui.Raise(fader, "OnMouseMove", Ui.Mouse(60, 30));
            Assert.Equal(95, fader.Value);
        }

        [Fact]
        public void ValueSetters_ClampAndNotifyByTheirRules()
        {
            AudioFader fader = new AudioFader();
            int changes = 0;
            fader.ValueChanged += delegate { changes++; };

            // Both sets clamp to 127 and each raises ValueChanged, even the second, which leaves
            // the value as it was.
            fader.Value = 500;
            fader.Value = 500;
            Assert.Equal(127, fader.Value);
            Assert.Equal(2, changes);

            // The value is clamped up to Minimum 0, and no event is raised.
            fader.ValueWithoutEvents = -5;
            Assert.Equal(0, fader.Value);
            Assert.Equal(2, changes);

            // ValueInverted counts down from Maximum: 127 - 100 = 27, and reading it back gives
            // 100.
            fader.ValueInverted = 100;
            Assert.Equal(27, fader.Value);
            Assert.Equal(100, fader.ValueInverted);
            Assert.Equal(3, changes);

            // Lowering Maximum below the value pulls the value down to 20 without an event, as the
            // count stays at 3.
            fader.Maximum = 20;
            Assert.Equal(20, fader.Value);
            // A Minimum above Maximum is ignored rather than clamped, and so is the Maximum below
            // Minimum that follows. MouseSensitivity has a floor of 0.01.
            fader.Minimum = 30;
            Assert.Equal(0, fader.Minimum);
            fader.Minimum = 10;
            fader.Maximum = 5;
            Assert.Equal(20, fader.Maximum);
            fader.MouseSensitivity = 0;
            Assert.Equal(0.01f, fader.MouseSensitivity);
            Assert.Equal(3, changes);

            // Inverted from Maximum, the value stays within Minimum 10 and Maximum 20.
            fader.ValueInverted = 15;
            Assert.Equal(10, fader.Value);
            // 20 - 5 = 15 lies within range and reads back as 5. Just before it, 20 - 15 = 5 fell
            // below Minimum and was clamped to 10.
            fader.ValueInverted = 5;
            Assert.Equal(15, fader.Value);
            Assert.Equal(5, fader.ValueInverted);
        }

        [Fact]
        public void Ticks_AreDrawnOnTheSideTheStyleNames()
        {
            // Vertical 60x200: the track is at x 29..31 and the second tick at y 59.
            Rectangle left = new Rectangle(16, 57, 12, 5), right = new Rectangle(33, 57, 12, 5);
            // The left box spans x 16 to 27 and the right box x 33 to 44, one on each side of the
            // track around the second tick's row.
            AudioFader fader = new AudioFader();
            fader.Size = new Size(60, 200);
            fader.TickCount = 5;

            fader.TickStyle = AudioFader.TickStyles.TS_TOP_RIGHT;
            Bitmap topRight = Ui.Paint(fader);
            Assert.True(Ui.Inked(topRight, right));
            Assert.False(Ui.Inked(topRight, left));

            fader.TickStyle = AudioFader.TickStyles.TS_BOTTOM_LEFT;
            Bitmap bottomLeft = Ui.Paint(fader);
            Assert.True(Ui.Inked(bottomLeft, left));
            Assert.False(Ui.Inked(bottomLeft, right));

            fader.TickStyle = AudioFader.TickStyles.TS_NONE;
            Bitmap none = Ui.Paint(fader);
            Assert.False(Ui.Inked(none, left) || Ui.Inked(none, right));

            // Horizontal 200x60: the track is at y 29..31 and the second tick at x 55.
            fader.Size = new Size(200, 60);
            fader.Orientation = AudioFader.ControlOrientation.OR_HORIZONTAL;
            // On a horizontal fader TS_TOP_RIGHT means above the track: y 16 to 27 is inked and y
            // 33 to 44, below the track, is not.
            fader.TickStyle = AudioFader.TickStyles.TS_TOP_RIGHT;
            Bitmap above = Ui.Paint(fader);
            Assert.True(Ui.Inked(above, new Rectangle(53, 16, 5, 12)));
            Assert.False(Ui.Inked(above, new Rectangle(53, 33, 5, 12)));

            // Layout may squeeze the fader to no height; its ticks come back with its size.
            fader.Size = new Size(200, 0);
            fader.Size = new Size(200, 60);
            // Restoring the size after a zero height must bring the ticks back.
            Assert.True(Ui.Inked(Ui.Paint(fader), new Rectangle(53, 16, 5, 12)));
        }

        [Fact]
        public void Orientation_DropsTheOldOrientationsTicks()
        {
            // This 200x100 fader is still vertical by default, with ticks on both sides.
            AudioFader fader = new AudioFader();
            fader.Size = new Size(200, 100);
            fader.TickCount = 5;
            fader.TickStyle = AudioFader.TickStyles.TS_BOTH;
            // Vertical: a dash left of the track at y 34.
            Rectangle verticalDash = new Rectangle(86, 32, 12, 5);
            Assert.True(Ui.Inked(Ui.Paint(fader), verticalDash));

            // After the switch, only ticks for the new layout may be painted: a leftover vertical
            // dash at x 86 to 97 fails the first check, and the horizontal tick must appear.
            fader.Orientation = AudioFader.ControlOrientation.OR_HORIZONTAL;
            Bitmap horizontal = Ui.Paint(fader);
            Assert.False(Ui.Inked(horizontal, verticalDash));
            Assert.True(Ui.Inked(horizontal, new Rectangle(53, 36, 5, 12)));
        }

        [Fact]
        public void DefaultEvent_IsValueChanged()
        {
            // TypeDescriptor reads the DefaultEventAttribute, which the designer uses to pick the
            // event it wires when the control is double-clicked.
            Assert.Equal("ValueChanged", TypeDescriptor.GetDefaultEvent(typeof(AudioFader)).Name);
        }
    }
}
