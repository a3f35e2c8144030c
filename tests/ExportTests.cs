/*
 * Tests that the recording export mixer combines a solo file and an orchestra file into one stereo
 * WAV at the configured offset and volumes, plays that same mix, and that the export form names,
 * places and announces the exported file. Mixer builds a mixer over two temporary WAV files, and
 * Export runs the export and checks the header before reading the samples back, so every test
 * compares against the same source arrays.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Concerto.Tests
{
    public class ExportTests
    {
        // Small values, so that the mix never leaves the 16-bit range.
        static readonly short[] solo = Wav.Ramp(3000, 1), orc = Wav.Ramp(5000, -5000);

        /// <summary>
        /// Each call writes fresh temporary files, so a test can build several mixers without
        /// sharing state.
        /// </summary>
        static RecordExportMixer Mixer()
        {
            var mixer = new RecordExportMixer();
            mixer.setSource(Wav.Write(Wav.Temp("solo.wav"), solo), Wav.Write(Wav.Temp("orc.wav"), orc));
            return mixer;
        }

        static short[] Export(RecordExportMixer mixer)
        {
            string file = Wav.Temp("mix.wav");
            Assert.True(mixer.exportAudio(file));
            byte[] bytes = File.ReadAllBytes(file);
            // The WAV size fields must match the written length: the RIFF size at byte 4 counts
            // everything after its first 8 bytes, and the data size at byte 40 counts everything
            // after a 44-byte header.
            Assert.Equal(bytes.Length - 8, BitConverter.ToInt32(bytes, 4));
            Assert.Equal(bytes.Length - 44, BitConverter.ToInt32(bytes, 40));
            return Wav.Read(file);
        }

        [Fact]
        public void ExportsTheMixWithTheSoloAtItsOffset()
        {
            var mixer = Mixer();
            mixer.setOffsetTime(0.01f);
            mixer.setAddOffset(5);
            // An offset time of 0.01 s gives 441 frames and the added offset gives 220, so the
            // combined solo offset is -221 frames.
            Assert.Equal(220 - 441, mixer.get_solo_offset_combined());
            mixer.setSoloVol(0.5f);
            short[] mix = Export(mixer);
            // Whole buffers, up to the end of the orchestra; the solo is silent outside its file.
            Assert.Equal(3 * 2048 * 2, mix.Length);
            // Every expected sample carries this overall factor on top of the solo and orchestra
            // volumes; the orchestra volume is left at its default of 1.
            float vol = 0.9f;
            for (int i = 0; i < mix.Length; i++)
            {
                // Samples are interleaved in pairs, so a shift of 221 frames is 442 samples: mix
                // index 442 takes solo[0], and indices before that take silence from the solo.
                int s = i - 2 * 221;
                double sv = s >= 0 && s < solo.Length ? solo[s] : 0, ov = i < orc.Length ? orc[i] : 0;
                // The cast to short truncates toward zero, which the expected value reproduces
                // exactly.
                Assert.Equal((short)(sv * vol * 0.5f + ov * vol * 1f), mix[i]);
            }

            // A second change of 5 brings the combined offset to 0, so solo index 100 lands at mix
            // index 100.
            mixer.changeAddOffset(5);
            Assert.Equal(0, mixer.get_solo_offset_combined());
            mixer.setOrchVol(0f);
            mixer.setSoloVol(1f);
            mix = Export(mixer);
            // With the orchestra muted and the solo at full volume, only the solo sample scaled by
            // 0.9 remains.
            Assert.Equal((short)(solo[100] * vol), mix[100]);
        }

        [Fact]
        public void MixesAMonoOrchestraIntoStereoAndClipsLoudSums()
        {
            var mixer = new RecordExportMixer();
            // The solo holds two stereo frames; the orchestra holds two single-channel samples,
            // each of which must feed both output channels.
            mixer.setSource(Wav.Write(Wav.Temp("loudsolo.wav"), new short[] { 30000, 30000, -30000, -30000 }),
                Wav.Write(Wav.Temp("monoorc.wav"), new short[] { 30000, -30000 }, channels: 1));
            short[] mix = Export(mixer);
            Assert.Equal(2048 * 2, mix.Length);
            // In the first frame 30000·0.9 from each source sums to 54000, which is clipped to
            // 32767 on both channels; the second frame clips to -32768 the same way; after both
            // inputs end, the frames are silent.
            Assert.Equal(new short[] { 32767, 32767, -32768, -32768, 0, 0 }, mix.Take(6));
        }

        [Fact]
        public void PlaysTheMixUntilTheOrchestraEnds()
        {
            var mixer = Mixer();
            short[] mix = Export(mixer);
            // Output sent to the device is captured in this file, so the played mix can be
            // compared with the exported one.
            string device = Wav.Device("mixplay.wav");
            mixer.Play();
            // Right after Play the orchestra is still running, so CheckStop reports no end yet.
            Assert.False(mixer.CheckStop());
            Assert.True(Ui.Pump(() => mixer.CheckStop()));
            mixer.Stop();
            Assert.Equal(mix, Wav.Read(device).Take(mix.Length));

            device = Wav.Device("mixfrom.wav");
            // 0.05 s is 2205 frames, so playback must match the export from interleaved index
            // 2205·2 for one buffer.
            mixer.PlayFrom(0.05f);
            Assert.True(Ui.Pump(() => mixer.CheckStop()));
            mixer.Stop();
            Assert.Equal(mix.Skip(2205 * 2).Take(2048 * 2), Wav.Read(device).Take(2048 * 2));
        }

        [Fact]
        public void ExportFormProposesAFreeNameBrowsesAndExports()
        {
            string folder = Wav.Folder("exports"), other = Wav.Folder("exports-other");
            // With these two names taken, the form must propose the next free suffix, -3.
            File.WriteAllText(Path.Combine(folder, "Song-recording.wav"), "");
            File.WriteAllText(Path.Combine(folder, "Song-recording-2.wav"), "");
            var form = new RecordFileExportForm();
            form.setMixer(Mixer());
            form.setConfig(folder, "Song");
            var name = Ui.Get<TextBox>(form, "fileNameBox");
            Assert.Equal("Song-recording-3", name.Text);
            // Characters that are not allowed in file names must be marked handled, which rejects
            // the key press; an ordinary letter passes through.
            foreach (char c in "?:\\/*\"<>|a")
            {
                var key = new KeyPressEventArgs(c);
                Ui.Call(name, "OnKeyPress", key);
                Assert.Equal(c != 'a', key.Handled);
            }

            // A recording xdg-open, first on PATH, notes the folder it is handed.
            string bin = Wav.Folder("bin"), opened = Wav.Temp("opened.txt"), path = Environment.GetEnvironmentVariable("PATH");
            File.Delete(opened);
            // The script writes a .part file and then renames it, so the polling below never reads
            // a half-written file.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + opened + ".part && mv " + opened + ".part " + opened + "\n");
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            Assert.True(Ui.Get<CheckBox>(form, "openFileLocationCheckBox").Checked);
            DialogResult result = DialogResult.None;
            // The act runs for each modal window in turn: on the export form it opens the folder
            // browser and then presses OK; on the folder browser it picks the other folder and
            // confirms.
            var seen = Ui.Answer(() => result = form.ShowDialog(), DialogResult.OK, f =>
            {
                if (f == form)
                {
                    Ui.Get<Button>(form, "browseDirBtn").PerformClick();
                    Ui.Get<Button>(form, "okBtn").PerformClick();
                    return;
                }
                Ui.Get<FolderBrowserDialog>(form, "folderBrowserDialog").SelectedPath = other;
                f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Contains("Recording export completed.", seen);
            Assert.Equal(other, Ui.Get<TextBox>(form, "dirBox").Text);
            Assert.Equal(3 * 2048 * 2, Wav.Read(Path.Combine(other, "Song-recording-3.wav")).Length);
            Assert.True(Ui.Pump(() => File.Exists(opened)));
            // The open-location helper must be handed exactly the folder chosen in the browser.
            Assert.Equal(other + "\n", File.ReadAllText(opened));
            Environment.SetEnvironmentVariable("PATH", path);

            form = new RecordFileExportForm();
            form.setConfig(folder, "Song");
            // A form given no mixer is closed with its back button, and the dialog result is then
            // Cancel.
            Ui.Answer(() => result = form.ShowDialog(), DialogResult.OK, f => Ui.Get<Button>(form, "backBtn").PerformClick());
            Assert.Equal(DialogResult.Cancel, result);
        }
    }
}
