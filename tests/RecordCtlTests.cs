/*
 * Tests for the recording control: recording a take from an input WAV supplied through an
 * environment variable, updating the level bars, handling a take that is stopped without saving,
 * and the dialog that plays, saves or discards the finished take. The control writes the solo to
 * m.temp in its take folder. The finished dialog reads that file together with o.temp, so the
 * tests write those two files directly before opening it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Concerto.Tests
{
    public class RecordCtlTests
    {
        static string Take(string name)
        {
            return Path.Combine(RecordCtl.takeFolder, name);
        }

        /// <summary>
        /// The top of the left level bar, in the control's own coordinates: the panel height means
        /// silence, and a smaller value means a higher level.
        /// </summary>
        static int BarTop(RecordCtl ctl)
        {
            return Ui.Get<Rectangle>(ctl, "m_lvlLeft").Y;
        }

        [Fact]
        public void RecordsATakeFromTheInputWithLevelMeters()
        {
            // The control reads its input from this WAV of 44100 ramp samples instead of a live
            // device.
            Environment.SetEnvironmentVariable("CONCERTO_MIC_WAV", Wav.Write(Wav.Temp("mic.wav"), Wav.Ramp(44100)));
            var ctl = new RecordCtl();
            using (Ui.Host(ctl))
            {
                int finished = 0;
                ctl.recordFinished += (s, e) => finished++;
                int height = Ui.Get<Panel>(ctl, "pLeft").Height;
                long start = DateTime.Now.Ticks;

                ctl.ToggleRecord();
                Assert.True(ctl.Recording);
                // The bar rising above the panel bottom shows that input levels reach the meters
                // while recording.
                Assert.True(Ui.Pump(() => BarTop(ctl) < height));
                ctl.Saving = true;
                // Writing is on for about 350 ms before the stop, which gives the take its minimum
                // length below.
                Ui.Pump(() => false, 350);
                ctl.ToggleRecord();
                Assert.True(Ui.Pump(() => finished == 1));
                Assert.False(ctl.Recording);

                short[] take = Wav.Read(Take("m.temp"));
                // At least 4410 stereo frames, that is a tenth of a second at 44100 frames per
                // second.
                Assert.True(take.Length >= 4410 * 2);
                // Every sample is the previous one plus 1, wrapping through short, so nothing from
                // the ramp was dropped or repeated.
                Assert.True(take.Skip(1).Select((v, i) => v == (short)(take[i] + 1)).All(b => b));
                // The solo start time is recorded in DateTime ticks, taken between the start of
                // the test and now.
                Assert.InRange(ctl.get_solo_tick(), start, DateTime.Now.Ticks);
            }
            Environment.SetEnvironmentVariable("CONCERTO_MIC_WAV", null);
        }

        [Fact]
        public void ATakeStoppedWithoutSavingRaisesNothing()
        {
            var ctl = new RecordCtl();
            using (Ui.Host(ctl))
            {
                int finished = 0;
                ctl.recordFinished += (s, e) => finished++;
                ctl.ToggleRecord();
                // Saving off pauses the writing; the device goes on.
                ctl.Saving = true;
                ctl.Saving = false;
                Assert.False(ctl.Saving);
                Ui.Pump(() => false, 250);
                Assert.True(ctl.Recording);
                ctl.ToggleRecord();
                // The writer is released after the stop; the short extra pump gives any late event
                // time to arrive.
                Assert.True(Ui.Pump(() => Ui.Get<object>(ctl, "m_writer") == null));
                Ui.Pump(() => false, 200);
                Assert.Equal(0, finished);
                // With nothing saved, no start time is kept, and the tick reads -1.
                Assert.Equal(-1, ctl.get_solo_tick());
            }
        }

        [Fact]
        public void ExternalDataMovesTheBarsByItsDecodedLevel()
        {
            var ctl = new RecordCtl();
            using (Ui.Host(ctl))
            {
                int height = Ui.Get<Panel>(ctl, "pLeft").Height;
                // Each block is 200 bytes, that is 100 little-endian 16-bit samples built from the
                // given low and high bytes.
                Func<byte, byte, byte[]> block = (lo, hi) => Enumerable.Range(0, 200).Select(i => i % 2 == 0 ? lo : hi).ToArray();

                ctl.externalDataAvailable(block(0xFF, 0x7F));
                // The bytes FF 7F decode to 32767, and the bar top is the panel height scaled by 1
                // minus the level over 65535.
                Assert.Equal((int)((1 - 32767 / 65535f) * height), BarTop(ctl));
                ctl.externalDataAvailable(block(0x00, 0xC0));
                // The bytes 00 C0 decode to -16384, and the bar uses its magnitude, 16384.
                Assert.Equal((int)((1 - 16384 / 65535f) * height), BarTop(ctl));
                // 99 samples fill no block of 100, so the bar stays.
                ctl.externalDataAvailable(block(0, 0).Take(198).ToArray());
                Assert.Equal((int)((1 - 16384 / 65535f) * height), BarTop(ctl));
                Assert.False(File.Exists(Take("never")));
            }
        }

        static RecordFinishedDialog Finished(short[] solo)
        {
            Wav.Write(Take("m.temp"), solo);
            Wav.Write(Take("o.temp"), Wav.Ramp(100, 7));
            var dialog = new RecordFinishedDialog();
            dialog.Show();
            return dialog;
        }

        [Fact]
        public void FinishedDialogPlaysAndStopsWhenClosed()
        {
            // One second of silent stereo is long enough for the progress bar to pass 10 of its
            // 100 steps before the dialog closes.
            var dialog = Finished(new short[44100 * 2]);
            var bar = Ui.Get<ProgressBar>(dialog, "pbProgress");
            Ui.Get<Button>(dialog, "btnPlay").PerformClick();
            Assert.True(Ui.Pump(() => bar.Value > 10));
            Assert.Equal(100, bar.Maximum);
            var player = Ui.Get<WMPLib.IWMPPlayer4>(dialog, "wmp");
            dialog.Close();
            // Closing the dialog must stop the player and rewind it to the start.
            Assert.Equal(0, player.controls.currentPosition);
        }

        [Fact]
        public void FinishedDialogSavesOrDiscardsBothFiles()
        {
            string target = Wav.Temp("Take.wav");
            File.Delete(target);
            var dialog = Finished(Wav.Ramp(10));
            // Saving writes the solo to the chosen name and the orchestra next to it with .orc
            // inserted before the extension, then removes both temporary files.
            Ui.Answer(() => Ui.Get<Button>(dialog, "btnSave").PerformClick(), DialogResult.OK, Ui.FileDialog(target));
            Assert.Equal(Wav.Ramp(10), Wav.Read(target));
            Assert.Equal(Wav.Ramp(100, 7), Wav.Read(Wav.Temp("Take.orc.wav")));
            Assert.False(File.Exists(Take("m.temp")));
            Assert.False(File.Exists(Take("o.temp")));

            dialog = Finished(Wav.Ramp(10));
            Ui.Get<Button>(dialog, "btnDiscard").PerformClick();
            Assert.False(File.Exists(Take("m.temp")));
            Assert.False(File.Exists(Take("o.temp")));
            Assert.False(dialog.Visible);
        }
    }
}
