/*
 * Drives the AudioSlider knob with mouse events and checks how its pixel position maps to Value,
 * how Minimum and Maximum clamp the value, and how the ticks paint. The knob travels 90 px, from
 * Top 90 at the minimum to Top 0 at the maximum. Every event is sent at x 10, with y measured from
 * the knob's own top.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Concerto.Tests
{
    public class AudioSliderTests
    {
        static void Mouse(PictureBox knob, string what, int y)
        {
            Ui.Call(knob, what, new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0));
        }

        [Fact]
        public void DraggingTheKnobChangesValueAndShowsThePressedImage()
        {
            var slider = new AudioSlider();
            using (Ui.Host(slider))
            {
                var knob = Ui.Get<PictureBox>(slider, "sliderBtn");
                Color idle = Ui.Pixel(knob.Image);
                int changes = 0;
                slider.ValueChanged += (s, e) => changes++;

                Mouse(knob, "OnMouseDown", 15);
                Assert.NotEqual(idle, Ui.Pixel(knob.Image));
                // Moving 45 px above the press point lifts the knob to Top 45, halfway up, so
                // Value is 50.
                Mouse(knob, "OnMouseMove", 15 - 45);
                Assert.Equal(45, knob.Top);
                Assert.Equal(50, slider.Value);
                // Moves past either end pin the knob to the end of the track.
                Mouse(knob, "OnMouseMove", 15 - 100);
                Assert.Equal(0, knob.Top);
                Assert.Equal(slider.Maximum, slider.Value);
                Mouse(knob, "OnMouseMove", 15 + 500);
                Assert.Equal(slider.Minimum, slider.Value);
                Mouse(knob, "OnMouseUp", 15);
                Assert.Equal(idle, Ui.Pixel(knob.Image));
                // Each of the three moves made while pressed raised ValueChanged.
                Assert.Equal(3, changes);

                // After OnMouseUp, a move no longer drags.
                Mouse(knob, "OnMouseMove", 15 - 45);
                Assert.Equal(3, changes);
            }
        }

        [Fact]
        public void ValueMinimumAndMaximumMoveTheKnobAndKeepTheBounds()
        {
            var slider = new AudioSlider();
            using (Ui.Host(slider))
            {
                var knob = Ui.Get<PictureBox>(slider, "sliderBtn");
                Assert.Equal(10, knob.Left);
                Assert.Equal(90, knob.Top);
                slider.Value = 25;
                // 25 sits a quarter of the way up: 90 - (int)(0.25 * 90) = 90 - 22 = 68.
                Assert.Equal(68, knob.Top);

                // Top 68 reads back as 24, one pixel lower as 23.
                Mouse(knob, "OnMouseDown", 15);
                // The knob stays pressed for the rest of the test, so this move and the last one
                // both drag it.
                Mouse(knob, "OnMouseMove", 16);
                // At Top 69, (90 - 69) / 90 of the range is 23.3, which truncates to 23.
                Assert.Equal(23, slider.Value);

                // Ui.Answer returns the messages shown. The out-of-range value is refused and 23
                // is kept.
                Assert.Equal(new[] { "Value out of bounds" }, Ui.Answer(() => slider.Value = 101));
                Assert.Equal(23, slider.Value);

                slider.Maximum = 20;
                // Lowering Maximum below Value pulls Value down to it, while widening the range
                // leaves Value alone.
                Assert.Equal(20, slider.Value);
                slider.Minimum = -20;
                Assert.Equal(20, slider.Value);
                slider.Maximum = 200;
                Assert.Equal(20, slider.Value);
                // 20 on the range -20 to 200: 90 - (int)(40 / 220 * 90) = 90 - 16 = 74.
                Assert.Equal(90 - (int)(40f / 220 * 90), knob.Top);
                slider.Minimum = 30;
                Assert.Equal(30, slider.Value);
                // Raising Minimum above Value lifts Value to the new minimum, at the bottom of the
                // track.
                Assert.Equal(90, knob.Top);
                // Dragged to the bottom, the knob reads back the minimum.
                Mouse(knob, "OnMouseMove", 15 + 500);
                Assert.Equal(30, slider.Value);
            }
        }

        [Fact]
        public void TicksPaintInBothStyles()
        {
            var slider = new AudioSlider();
            using (Ui.Host(slider))
            {
                var knob = Ui.Get<PictureBox>(slider, "sliderBtn");
                // Hidden so the knob does not cover the ticks being sampled.
                knob.Visible = false;
                // Renders the whole slider and tests one pixel for pure black.
                Func<int, int, bool> inked = (x, y) =>
                {
                    using (var bmp = new Bitmap(slider.Width, slider.Height))
                    {
                        slider.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                        return bmp.GetPixel(x, y).ToArgb() == Color.Black.ToArgb();
                    }
                };
                // Tick 1 of 20 is 4.5 px below the first one at 15.
                Assert.True(inked(3, 15));
                Assert.False(inked(3, 19));
                // In the default style tick 1 has ink at x 7 but none at x 3, unlike the first
                // tick.
                Assert.True(inked(7, 19));
                slider.TickStyle = 1;
                // In style 1, tick 1 reaches x 3, while y 105, 90 px below the first tick, stays
                // blank at x 3.
                Assert.True(inked(3, 19));
                Assert.False(inked(3, 105));
            }
        }
    }
}
