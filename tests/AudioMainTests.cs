/*
 * Runs the audio engine end to end and reads back the WAV files its output and render paths write.
 * The tests cover playback, pausing, seeking, tempo, beat tracking, metronome clicks, microphone
 * recording, and the resample dialog with its file cleanup. Buffers are B = 2048 frames of 16-bit
 * stereo, so sample arrays hold two values per frame and channel 0 sits at the even indices.
 * Timing checks allow a few buffers of slack for real-time pacing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Concerto.Tests
{
    public class AudioMainTests
    {
        const int B = 2048;

        static AudioMain Open(params string[] tracks)
        {
            var m = new AudioMain(B);
            // Each track gets a rate of 1.0.
            Assert.True(m.Load(tracks, tracks.Select(t => 1.0).ToArray(), tracks.Length, 440));
            return m;
        }

        /// <summary>At the end of the music the device stops by itself and says so.</summary>
        static void PlayToEnd(AudioMain m, Action play)
        {
            bool stopped = false;
            EventHandler done = (s, e) => stopped = true;
            m.playbackStopped += done;
            play();
            // Waits for playbackStopped, then detaches the handler so that a later play in the
            // same test does not set this flag.
            Assert.True(Ui.Pump(() => stopped, 10000));
            m.playbackStopped -= done;
            Thread.Sleep(150);
        }

        /// <summary>The output holds the music from frame from on, at the gain, after the first window.</summary>
        static void AssertPlays(short[] played, int at, short[] music, int from, double gain)
        {
            // Starts at frame B, which skips the first window, and stops at 20000 frames or B
            // frames before the end of the music. It allows ±8 for rounding: at gain 0.9, a music
            // value of 8000 must come out between 7192 and 7208.
            for (int j = B; j < 20000 && from + j < music.Length / 2 - B; j++)
                Assert.InRange(played[(at + j) * 2] - gain * music[(from + j) * 2], -8, 8);
        }

        static List<int> Onsets(short[] s)
        {
            var onsets = new List<int>();
            // Starts at 4000 so that a loud first frame counts. After that, a frame above 1000
            // starts a new onset only once 4000 quiet frames have passed, so one click gives one
            // onset.
            int quiet = 4000;
            for (int i = 0; i < s.Length / 2; i++)
            {
                if (Math.Abs((int)s[2 * i]) > 1000)
                {
                    if (quiet >= 4000) onsets.Add(i);
                    quiet = 0;
                }
                else quiet++;
            }
            return onsets;
        }

        [Fact]
        public void PlaysTheTrackThroughTheDevice()
        {
            short[] music = Wav.Sine(1.0, 440, 8000);
            var m = Open(Wav.Track("Play", music, Wav.Beats(120, 2)));
            Assert.Single(m.getPlaybackDeviceList());
            Assert.Single(m.getRecordingDeviceList());

            string o = Wav.Device("play.wav");
            PlayToEnd(m, m.Play);
            // Two buffers of silence come first, then the music at the default 0.9.
            short[] played = Wav.Read(o);
            // 2 * B frames times two channels.
            Assert.All(played.Take(2 * B * 2), v => Assert.Equal(0, v));
            AssertPlays(played, 2 * B, music, 0, 0.9);

            o = Wav.Device("from.wav");
            m.setVolume(0.5f);
            PlayToEnd(m, () => m.PlayFrom(0.5f));
            // The start rounds down to a whole 512-frame block: 22050 / 512 * 512 = 43 * 512 =
            // 22016. The expected gain 0.45 is the 0.5 volume times the default 0.9.
            AssertPlays(Wav.Read(o), 2 * B, music, 22050 / 512 * 512, 0.45);

            // Clicks over loud music are clipped, not wrapped round.
            m = Open(Wav.Track("Loud", Wav.Sine(0.5, 440, 30000), Wav.Beats(240, 2)));
            m.metro.Enabled = true;
            o = Wav.Device("loud.wav");
            PlayToEnd(m, m.Play);
            short[] loud = Wav.Read(o);
            // A sum that wrapped past 32767 would flip sign and jump by tens of thousands between
            // neighbours, which the 40000 limit catches.
            Assert.DoesNotContain(Enumerable.Range(1, loud.Length - 1), i => Math.Abs(loud[i] - loud[i - 1]) > 40000);
        }

        [Fact]
        public void PausesResumesSeeksAndStops()
        {
            var m = Open(Wav.Track("Pause", Wav.Sine(2.0, 440, 8000), Wav.Beats(120, 4)));
            string o = Wav.Device("pause.wav");
            m.Play();
            Assert.True(Ui.Pump(() => m.pv.playCnt > 4 * B));
            m.Pause();
            // The sleep lets buffers already under way finish before playCnt is read; after that,
            // playCnt must stay still.
            Thread.Sleep(100);
            float at = m.pv.playCnt;
            Thread.Sleep(300);
            Assert.Equal(at, m.pv.playCnt);
            m.Resume();
            Assert.True(Ui.Pump(() => m.pv.playCnt > at));
            m.PauseOrResume();
            Thread.Sleep(100);
            at = m.pv.playCnt;
            Thread.Sleep(200);
            Assert.Equal(at, m.pv.playCnt);
            m.PauseOrResume();
            m.Seek(1.5f);
            // 1.5 s is 66150 frames at 44100 per second, and up to four buffers may have played
            // since the seek.
            Assert.InRange(m.pv.playCnt, 66150, 66150 + 4 * B);
            Assert.True(Ui.Pump(() => m.pv.playCnt >= m.SoundLength));
            m.Stop();
            long size = new FileInfo(o).Length;
            Thread.Sleep(200);
            // The file must not grow after Stop.
            Assert.Equal(size, new FileInfo(o).Length);
            // Pausing played silence, and the seek skipped music: less than the track came out.
            short[] played = Wav.Read(o);
            // Looks for a window of 2 * B frames, after the first B frames, that is all zero; it
            // was written while paused.
            Assert.Contains(Enumerable.Range(B, played.Length / 2 - 2 * B), i => played.Skip(2 * i).Take(2 * B).All(v => v == 0));
            // 88200 * 2 is two seconds of stereo values, the whole track.
            Assert.True(played.Count(v => v != 0) < 88200 * 2);
        }

        [Fact]
        public void TempoChangesSpeedButNotPitchAndBeatsFollowTheMap()
        {
            var m = Open(Wav.Track("Tempo", Wav.Sine(1.0, 441, 8000), Wav.Beats(240, 4)));
            m.setCRate(0.5);
            string o = Wav.Device("tempo.wav");
            m.Play();
            Assert.True(Ui.Pump(() => m.pv.playCnt > 14000));
            m.Pause();
            Thread.Sleep(100);
            // playCnt is read as track frames, so t is track time, and the track beats every 0.25
            // s. For example, t = 0.4 gives beatCnt 2 and playBeat 1.6.
            float t = m.pv.playCnt / 44100f;
            Assert.Equal((int)(t / 0.25) + 1, m.beatCnt);
            Assert.InRange(m.playBeat, t / 0.25f - 0.01f, t / 0.25f + 0.01f);
            m.Resume();
            Assert.True(Ui.Pump(() => m.pv.playCnt >= m.SoundLength, 10000));
            Thread.Sleep(150);
            m.Stop();
            Assert.Equal(4, m.beatCnt);

            short[] played = Wav.Read(o);
            int last = Array.FindLastIndex(played, v => Math.Abs((int)v) > 100) / 2;
            // At rate 0.5 the one-second track ends about two seconds into the output, with up to
            // five buffers of slack.
            Assert.InRange(last, 2 * 44100, 2 * 44100 + 5 * B);
            // 441 Hz crosses zero 882 times a second.
            int crossings = Enumerable.Range(44100, 44100).Count(i => (played[2 * i] >= 0) != (played[2 * i - 2] >= 0));
            // Counts sign changes of channel 0 during the second second of output; 882 ± 10 shows
            // the pitch held at 441 Hz although the speed halved.
            Assert.InRange(crossings, 872, 892);
        }

        [Fact]
        public void BeatTrackingFollowsAnUnevenBeatMap()
        {
            // The first line reads back as 3 and 2 through get_ts2 and get_tb. Each later line is
            // a beat mark with its time and an audible flag, and the mark at 0.9 is silent.
            string track = Wav.Track("Beats", new short[2 * 44100 * 2], "3 2\n0 1\n0.3 1\n0.9 0\n1.0 1\n");
            var m = Open(track);
            Assert.Equal(3, m.src.get_ts2(0f));
            Assert.Equal(2, m.src.get_tb(0));
            Assert.False(m.src.beatAudible[2]);
            m.Seek(0.6f);
            m.initPlayBeat();
            // At 0.6 s the marks at 0 and 0.3 have passed, so beatCnt is 2 and playBeat is 1 +
            // (0.6 - 0.3) / (0.9 - 0.3) = 1.5.
            Assert.Equal(2, m.beatCnt);
            Assert.Equal(1.5, m.playBeat, 3);
            // The gap between the surrounding marks sets the BPM: 60 / 0.6 = 100 between 0.3 and
            // 0.9, and 60 / 0.1 = 600 between 0.9 and 1.0.
            Assert.Equal(100, m.src.getBPM(0.6), 6);
            Assert.Equal(600, m.src.getBPM(0.95), 6);
            // nextPlayBeat lies one buffer ahead: 100 BPM over 2048 / 44100 s is about 0.077
            // beats.
            Assert.Equal(m.playBeat + 100.0 * B / 44100 / 60, m.nextPlayBeat, 4);
            m.setCRate(2);
            m.Seek(0.95f);
            m.initPlayBeat();
            Assert.Equal(3, m.beatCnt);
            Assert.Equal(2.5, m.playBeat, 2);
            // Rate 2 doubles 600 BPM to 1200, and 0.95 s lies halfway from beat 2 to beat 3.
            Assert.Equal(m.playBeat + 1200.0 * B / 44100 / 60, m.nextPlayBeat, 4);
            // After the last beat mark every beat has passed.
            m.Seek(1.5f);
            m.initPlayBeat();
            Assert.Equal(4, m.beatCnt);
        }

        [Fact]
        public void MetronomeClicksOnAudibleBeatsAfterTheCountIn()
        {
            var m = Open(Wav.Track("Metro", new short[2 * 44100 * 2], Wav.Beats(120, 4, "1101")));
            m.metro.Enabled = true;
            m.prepareBars = 1;
            string o = Wav.Device("metro.wav");
            string render = Path.Combine(Wav.Folder("countin"), "o.temp");
            // Recording and rendering are armed before Play.
            m.to_mic_record();
            m.toRenderAudioIntoFile(render);
            PlayToEnd(m, m.Play);
            // The microphone is written beside the orchestra from the end of the count-in on.
            Assert.True(Wav.Read(render.Replace("o.temp", "m.temp")).Length > 44100 * 2);
            List<int> onsets = Onsets(Wav.Read(o));
            // Four clicks count in, then beats 0, 0.5 and 1.5 of the music click; beat 1.0 is silent.
            Assert.Equal(7, onsets.Count);
            int[] gaps = onsets.Skip(1).Select((v, i) => v - onsets[i]).ToArray();
            // Half a second, or 22050 frames at 120 BPM, separates the count-in clicks and the
            // first music beats. The silent beat doubles the last gap to 44100, and each gap may
            // be off by one buffer.
            Assert.All(gaps.Take(5), g => Assert.InRange(g, 22050 - B, 22050 + B));
            Assert.InRange(gaps[5], 44100 - B, 44100 + B);
        }

        [Fact]
        public void RendersWhatPlaysAndRecordsTheMicAlongside()
        {
            short[] music = Wav.Sine(1.0, 440, 8000);
            var m = Open(Wav.Track("Render", music, Wav.Beats(120, 2)));
            m.metro.Enabled = true;
            // The microphone file is a ramp, which the take check below relies on. It is unset
            // after the play.
            Environment.SetEnvironmentVariable("CONCERTO_MIC_WAV", Wav.Write(Wav.Temp("mic2.wav"), Wav.Ramp(44100)));
            string o = Path.Combine(Wav.Temp("render"), "o.temp");
            Directory.CreateDirectory(Path.GetDirectoryName(o));
            int buffers = 0;
            m.recBufferUpdated += (s, e) => buffers++;
            m.to_mic_record();
            m.toRenderAudioIntoFile(o);
            string device = Wav.Device("render.wav");
            PlayToEnd(m, m.Play);
            Environment.SetEnvironmentVariable("CONCERTO_MIC_WAV", null);

            byte[] bytes = File.ReadAllBytes(o);
            // Offsets 4 and 40 of a canonical 44-byte WAV header hold the RIFF size (length minus
            // 8) and the data size (length minus 44), so both must be filled in when rendering
            // ends.
            Assert.Equal(bytes.Length - 8, BitConverter.ToInt32(bytes, 4));
            Assert.Equal(bytes.Length - 44, BitConverter.ToInt32(bytes, 40));
            // Without recMetro the file holds the music alone; the device had the clicks too.
            short[] rendered = Wav.Read(o);
            AssertPlays(rendered, 2 * B, music, 0, 0.9);
            short[] played = Wav.Read(device);
            Assert.True(played.Length >= rendered.Length);
            Assert.Contains(Enumerable.Range(0, rendered.Length), i => Math.Abs(played[i] - rendered[i]) > 1000);

            short[] take = Wav.Read(o.Replace("o.temp", "m.temp"));
            Assert.True(take.Length >= 44100);
            // Each value is one more than the one before it (with short wrap-around), so no sample
            // of the first 40000 was dropped or repeated.
            Assert.True(take.Take(40000).Skip(1).Select((v, i) => v == (short)(take[i] + 1)).All(b => b));
            // There must be at least one recBufferUpdated per B frames recorded.
            Assert.True(buffers >= take.Length / 2 / B);

            m.recMetro = true;
            m.toRenderAudioIntoFile(o);
            PlayToEnd(m, m.Play);
            rendered = Wav.Read(o);
            // With recMetro set, the file departs from the music by more than 1000 somewhere after
            // the two-buffer lead, which means the clicks were rendered.
            Assert.Contains(Enumerable.Range(2 * B, 20000), j => Math.Abs(rendered[2 * j] - 0.9 * music[2 * (j - 2 * B)]) > 1000);

            File.Delete(o);
            m.toRenderAudioIntoFile(o);
            // Cancelling after arming means the play writes no file.
            m.cancelRenderAudio();
            m.Play();
            Thread.Sleep(200);
            m.Stop();
            Assert.False(File.Exists(o));
        }

        static DialogResult Resample(ProcessStartInfo[] psi, Action<ResampleForm> shown = null)
        {
            using (var form = new ResampleForm())
            {
                form.setFreq(440, 442);
                // Trimming and then adding one '/' leaves exactly one trailing slash.
                form.setSystemFolder(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/");
                form.setProcess(psi);
                if (shown != null) form.Shown += (s, e) => shown(form);
                return form.ShowDialog();
            }
        }

        static string[] Files(string folder)
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void RetunesThroughTheConverterAndLoadsTheCopyAsStored()
        {
            short[] flat = Enumerable.Repeat((short)1000, 22050 * 2).ToArray();
            string a = Wav.Track("TuneA", flat, Wav.Beats(120, 2)), b = Wav.Track("TuneB", flat, Wav.Beats(120, 2));
            File.WriteAllText(Path.Combine(a, "TuneA.430"), "another tuning");
            var m = new AudioMain(B);
            string[] names = { a, b };
            double[] rates = { 1.0, 1.0 };
            // At 440 there is nothing to convert, so there is no process list; at 442 each of the
            // two tracks gets a process.
            Assert.Null(m.getResampleProcess(names, rates, 2, 440));
            ProcessStartInfo[] psi = m.getResampleProcess(names, rates, 2, 442);
            Assert.Equal(2, psi.Length);

            Assert.Equal(DialogResult.OK, Resample(psi));
            Assert.Null(m.getResampleProcess(names, rates, 2, 442));
            // The copy at the other tuning, .430, has been removed.
            Assert.Equal(new[] { "TuneA.442", "TuneA.bmap", "TuneA.wav" }, Files(a));
            // The copy keeps its 44-byte header and has every later byte disguised.
            int frames = (int)(22050 / (442 / 440.0));
            byte[] copy = File.ReadAllBytes(Path.Combine(b, "TuneB.442"));
            Assert.Equal(44 + frames * 4, copy.Length);
            // Offset 36 starts the 'data' tag of the canonical header, which stays as it is.
            Assert.Equal((byte)'d', copy[36]);
            // Offset 48 is the low byte of frame 1, channel 0: 1000 & 0xFF XORed with 163.
            Assert.Equal((1000 & 0xFF) ^ 163, copy[48]);

            Assert.True(m.Load(names, rates, 2, 442));
            Assert.Equal(frames, m.SoundLength);
            // The copy loads with its XORed bytes unchanged, so the 16-bit sample reads as 1000 ^
            // 0xA3A3.
            Assert.Equal(unchecked((short)(1000 ^ 0xA3A3)), m.src.Sample(1, 0));
            // Beat 1 at 0.5 s moves to 0.5 * 440 / 442 s, and playback runs at rate 440 / 442.
            Assert.Equal(0.5 * 440 / 442, m.src.timePath[1], 6);
            Assert.Equal(440.0 / 442, m.pv.rate, 6);
        }

        [Fact]
        public void ClosingTheResampleFormEarlyKillsAndKeepsTheOriginals()
        {
            // One minute of silence keeps its converter busy while the form closes. The broken
            // track's file is not a WAV.
            string a = Wav.Track("TuneLong", new short[44100 * 2 * 60], Wav.Beats(120, 2)), broken = Wav.Folder("TuneBroken");
            File.WriteAllText(Path.Combine(broken, "TuneBroken.wav"), "not a wav");
            ProcessStartInfo[] psi = new AudioMain(B).getResampleProcess(new[] { broken, a }, new[] { 1.0, 1.0 }, 2, 442);
            Process[] started = null;
            Assert.Equal(DialogResult.Cancel, Resample(psi, form =>
            {
                // The converter of the broken track has failed already when the form closes.
                started = Ui.Get<System.Collections.ArrayList>(form, "processesBuffer").Cast<Process>().ToArray();
                Assert.True(Ui.Pump(() => started[0].HasExited));
                form.Close();
            }));
            Assert.True(started[1].WaitForExit(5000));
            Thread.Sleep(300);
            // No .442 copy is left behind, and the originals remain.
            Assert.Equal(new[] { "TuneLong.bmap", "TuneLong.wav" }, Files(a));
        }

        [Fact]
        public void ResampleProgressOnlyMovesForwardAndTheEndDisguisesAndCleansUp()
        {
            string folder = Wav.Folder("progress");
            Func<string, string> file = n => Path.Combine(folder, n);
            // Each converter is the Unix true command, which exits at once. The test writes the
            // .temp progress files and the .442 outputs itself.
            var psi = new[] { "p1", "p2" }.Select(n => new ProcessStartInfo("true", "in " + file(n + ".442") + " 440 442") { UseShellExecute = false }).ToArray();
            var form = new ResampleForm();
            form.setFreq(440, 442);
            form.setSystemFolder("/bin/");
            form.setProcess(psi);
            form.Show();
            var label = Ui.Get<Label>(form, "pLabel");

            File.WriteAllText(file("p1.442.temp"), "30 120");
            File.WriteAllText(file("p2.442.temp"), "60 120");
            // Progress averages done / total over both files: (30/120 + 60/120) / 2 = 0.375, shown
            // truncated as 37 %.
            Assert.True(Ui.Pump(() => label.Text == "37 %"));
            File.WriteAllBytes(file("p1.442"), new byte[46]);
            File.WriteAllText(file("p1.442.temp"), "120 120");
            // With p1 done and p2 at half: (1 + 0.5) / 2 = 0.75.
            Assert.True(Ui.Pump(() => label.Text == "75 %"));
            // Pumping with a condition that never holds only lets time pass, and the label must
            // not move.
            Ui.Pump(() => false, 600);
            Assert.Equal("75 %", label.Text);
            // Byte 45, past the 44-byte header, was 0 and is now 0 XOR 163.
            Assert.Equal(163, File.ReadAllBytes(file("p1.442"))[45]);

            File.WriteAllBytes(file("p2.442"), new byte[44]);
            File.WriteAllText(file("p2.442.temp"), "120 120");
            Assert.True(Ui.Pump(() => !form.Visible));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            // Only the finished copies remain, and the .temp files are gone.
            Assert.Equal(new[] { "p1.442", "p2.442" }, Files(folder));
        }

        [Fact]
        public void CleanUpKeepsTheTrackFilesAndTheKeptTuning()
        {
            string folder = Wav.Folder("cleanup");
            foreach (string n in new[] { "song.wav", "song.bmap", "song.bpm", "song.bm", "song.bp", "song.442", "song.430", "song.442.temp", "song.ud", "song.txt", "other.430" })
                File.WriteAllText(Path.Combine(folder, n), "");
            var form = new ResampleForm();
            form.setFreq(440, 442);
            // With false, the .442 copy stays while the same-named .430, .442.temp, .ud and .txt
            // files go. other.430 has another base name and stays.
            Ui.Call(form, "deleteRedundantFiles", Path.Combine(folder, "song.442"), false);
            Assert.Equal(new[] { "other.430", "song.442", "song.bm", "song.bmap", "song.bp", "song.bpm", "song.wav" }, Files(folder));
            // With true, the .442 copy goes as well.
            Ui.Call(form, "deleteRedundantFiles", Path.Combine(folder, "song.442"), true);
            Assert.Equal(new[] { "other.430", "song.bm", "song.bmap", "song.bp", "song.bpm", "song.wav" }, Files(folder));
        }
    }
}
