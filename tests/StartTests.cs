/*
 * End-to-end tests of the main window and the application services: switching tracks, full screen,
 * volume, tempo, metronome, play, pause and stop, recording, export, curves, about and re-tuning,
 * all driven through buttons and private fields. Further tests cover the about box, licence
 * activation against a local HTTP script that refuses every request, client and song identifiers,
 * and the global mouse filter. Press and Opens wrap Ui.Answer so that any dialog a click opens is
 * answered, and a given act must actually run on one of those dialogs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Concerto.Tests
{
    public class StartTests
    {
        static void Press(Control owner, string button, Action<Form> act = null)
        {
            Opens(Ui.Get<Button>(owner, button).PerformClick, act);
        }

        /// <summary>Runs the action; given an act, fails unless a dialog opened and the act ran on it.</summary>
        static void Opens(Action action, Action<Form> act)
        {
            bool ran = false;
            Ui.Answer(action, DialogResult.OK, act == null ? null : (Action<Form>)(f => { ran = true; act(f); }));
            // Without this check an act that never ran would let the test pass silently.
            Assert.True(act == null || ran);
        }

        [Fact]
        public void TheMainWindowJoinsThePartsOverTwoTracks()
        {
            // Two track folders: one second of 440 Hz tone with 8 beats at 120 bpm, and half a
            // second with 4 beats.
            string first = Wav.Track("First", Wav.Sine(1.0, 440, 8000), Wav.Beats(120, 8));
            string second = Wav.Track("Second", Wav.Sine(0.5, 440, 8000), Wav.Beats(120, 4));
            Environment.SetEnvironmentVariable("CONCERTO_MIC_WAV", Wav.Write(Wav.Temp("mic3.wav"), Wav.Ramp(44100)));
            string device = Wav.Device("main.wav");
            // The main form and its audio code post work through this context, so it must be in
            // place before the form is built.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var form = new MainForm(new[] { first, second });
            form.Show();
            var audio = Ui.Get<AudioMain>(form, "m_audio");
            var top = Ui.Get<TopPanelCtl.TopPanelCtl>(form, "topPanelCtl1");
            var title = Ui.Get<Label>(top, "musicInfoLabel");
            Assert.Equal("First", title.Text);
            Press(top, "nextMovButton");
            Assert.Equal("Second", title.Text);
            // Half a second at 44100 frames per second gives 22050 frames for the second track.
            Assert.Equal(22050, audio.SoundLength);
            Press(top, "nextMovButton");
            // Next on the last track keeps it selected, and previous returns to the first.
            Assert.Equal("Second", title.Text);
            Press(top, "prevMovButton");
            Assert.Equal("First", title.Text);
            var stretch = Ui.Get<Button>(top, "stretchButton");
            System.Drawing.Color windowed = Ui.Pixel(stretch.Image);
            Press(top, "stretchButton");
            Assert.Equal(FormBorderStyle.None, form.FormBorderStyle);
            Assert.NotEqual(windowed, Ui.Pixel(stretch.Image));
            Press(top, "stretchButton");
            Assert.Equal(FormBorderStyle.Sizable, form.FormBorderStyle);
            Assert.Equal(windowed, Ui.Pixel(stretch.Image));

            var knob = Ui.Get<PictureBox>(Ui.Get<AudioSlider>(form, "volumeSlider"), "sliderBtn");
            // Dragging the knob one full slider height down sets volume 0, and one height up sets
            // 1, so the value is clamped at both ends.
            Ui.Call(knob, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 15, 0));
            Ui.Call(knob, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, 10, 15 + knob.Parent.Height, 0));
            Assert.Equal(0f, audio.getVolume());
            Ui.Call(knob, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, 10, 15 - knob.Parent.Height, 0));
            Assert.Equal(1f, audio.getVolume());
            Ui.Get<NumericUpDown>(form, "tempoBox").Value = 80;
            // A tempo of 80 becomes a rate factor of 0.8.
            Assert.Equal(0.8, audio.pv.c_rate, 6);
            Ui.Get<CheckBox>(form, "metroCheckBox").Checked = true;
            Assert.True(audio.metro.Enabled);

            Press(form, "playButton");
            Assert.True(Ui.Pump(() => audio.pv.playCnt > 4096));
            Press(form, "pauseButton");
            // The sleep lets buffers already in flight drain, so the count that is read next stays
            // frozen while paused.
            Thread.Sleep(100);
            float at = audio.pv.playCnt;
            Ui.Pump(() => false, 200);
            Assert.Equal(at, audio.pv.playCnt);
            Press(form, "pauseButton");
            Assert.True(Ui.Pump(() => audio.pv.playCnt > at));
            Press(form, "stopButton");
            // After stop the device file must not grow any more.
            long size = new FileInfo(device).Length;
            Ui.Pump(() => false, 200);
            Assert.Equal(size, new FileInfo(device).Length);

            // Record: the solo from the microphone, the orchestra rendered beside it.
            var record = Ui.Get<RecordCtl>(form, "recordCtl1");
            Press(form, "recordButton");
            Assert.True(record.Recording);
            Ui.Pump(() => false, 500);
            Press(form, "stopButton");
            Assert.True(Ui.Pump(() => Application.OpenForms.OfType<RecordFinishedDialog>().Any()));
            Application.OpenForms.OfType<RecordFinishedDialog>().First().Close();
            Assert.True(Wav.Read(Path.Combine(RecordCtl.takeFolder, "o.temp")).Length > 0);
            Assert.True(Wav.Read(Path.Combine(RecordCtl.takeFolder, "m.temp")).Length > 0);
            Environment.SetEnvironmentVariable("CONCERTO_MIC_WAV", null);
            // While another reader holds the take, Record says so and starts nothing.
            using (var held = new FileStream(Path.Combine(RecordCtl.takeFolder, "m.temp"), FileMode.Open, FileAccess.Read, FileShare.None))
            using (new System.Threading.Timer(s => held.Dispose(), null, 3000, Timeout.Infinite))
                Assert.StartsWith("A problem was encountered during recording", Assert.Single(Ui.Answer(Ui.Get<Button>(form, "recordButton").PerformClick)));
            Assert.False(record.Recording);

            Press(form, "exportButton", f =>
            {
                Assert.Equal("First-recording", Ui.Get<TextBox>(f, "fileNameBox").Text);
                var mixer = Ui.Get<RecordExportMixer>(f, "mixer");
                long offset = record.get_solo_tick() - audio.get_orch_tick();
                // Ticks count 100 ns units, so dividing by 1e7 gives seconds and multiplying by
                // 44100 gives the frame offset the mixer must hold.
                Assert.Equal((int)(offset / 1e7f * 44100), Ui.Get<int>(mixer, "solo_offset"));
                Ui.Get<Button>(f, "backBtn").PerformClick();
            });
            Press(form, "curvesButton", f =>
            {
                Assert.Equal(2, Ui.Get<int>(f, "nbar"));
                Assert.True(Directory.Exists(Path.Combine(first, "curves")));
                f.Close();
            });
            Press(form, "aboutButton", f =>
            {
                Assert.IsType<AboutForm>(f);
                f.Close();
            });

            // Re-tuning runs the converter, then the track plays from its copy at that tuning.
            Opens(() => { Ui.Get<NumericUpDown>(form, "tuningBox").Value = 442; Application.DoEvents(); }, f => Assert.IsType<ResampleForm>(f));
            Assert.True(File.Exists(Path.Combine(first, "First.442")));
            // At 442 instead of 440 the one-second track shrinks to 44100·440/442, which truncates
            // to 43900 frames.
            Assert.Equal((int)(44100 * 440 / 442.0), audio.SoundLength);
            // Moving to a track with no copy at the new tuning runs the conversion for it as well.
            Press(top, "nextMovButton", f => Assert.IsType<ResampleForm>(f));
            Assert.True(File.Exists(Path.Combine(second, "Second.442")));
            Assert.Equal("Second", title.Text);
            form.Close();
        }

        [Fact]
        public void AboutShowsTheVersionAndTheLicenseeOnlyWhenThereIsOne()
        {
            var about = new AboutForm();
            about.Show();
            Assert.Equal("1.000", Ui.Get<Label>(about, "numberLabel").Text);
            // With an empty user name the licence line stays hidden.
            Assert.False(Ui.Get<Label>(about, "licenseLabel").Visible);
            about.Close();
            Config.username = "Ann";
            about = new AboutForm();
            about.Show();
            Assert.Equal("Licensed to Ann", Ui.Get<Label>(about, "licenseLabel").Text);
            Assert.True(Ui.Get<Label>(about, "licenseLabel").Visible);
            about.Close();
            // The user name is static state, so it is reset to keep later tests unaffected.
            Config.username = "";
        }

        [Fact]
        public void ActivationIsRefusedByTheLicenceServerStandIn()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "licence_server.py"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Binding to port 0 lets the system pick a free port, which is released again for the
            // script to take.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string log = Wav.Temp("licence.log");
            File.Delete(log);
            var server = Process.Start(new ProcessStartInfo("python3", Path.Combine(dir, "stubs", "licence_server.py") + " " + port + " " + log) { UseShellExecute = false });
            try
            {
                // Requests go through the proxy variable, so the script sees and logs each call.
                Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
                // Waits until the script accepts connections before any request is made.
                Ui.Pump(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
                var api = new ApiCaller();
                Assert.False(api.Activate("A1"));
                Assert.False(api.Deactivate("A1"));
                Assert.False(api.Noop());

                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                var form = new MainForm(new string[0]);
                form.Show();
                // The activate button reports the refusal in exactly one message box.
                Assert.Equal(new[] { "Activation refused." }, Ui.Answer(Ui.Get<Button>(form, "activateButton").PerformClick));
                form.Close();

                string[] lines = File.ReadAllLines(log);
                // One log line per request: the three direct calls, then the button's activation,
                // which sends this machine's generated client ID.
                Assert.Equal(4, lines.Length);
                Assert.EndsWith("cmd=activate&clientid=A1", lines[0]);
                Assert.EndsWith("cmd=deactivate&clientid=A1", lines[1]);
                Assert.EndsWith("cmd=noop", lines[2]);
                Assert.EndsWith("cmd=activate&clientid=" + Registrar.GenerateClientID(), lines[3]);
            }
            finally
            {
                // The script is killed even when an assertion fails, so it never outlives the
                // test.
                server.Kill();
            }
        }

        [Fact]
        public void RegistrarIdsAreStableHexAndMatchOnAnyEntry()
        {
            string id = Registrar.GenerateClientID();
            string[] ids = id.Split(',');
            // A client ID is a comma-separated list of 32-digit uppercase hex entries, and
            // generating it again gives the same value.
            Assert.All(ids, x => Assert.Matches("^[0-9A-F]{32}$", x));
            Assert.Equal(id, Registrar.GenerateClientID());
            Assert.True(Registrar.VerifyClientID(id));
            // Verification succeeds when any one entry matches, and fails when none does.
            Assert.True(Registrar.VerifyClientID("0123," + ids.Last()));
            Assert.False(Registrar.VerifyClientID("0123"));
            string[] songs = Registrar.GenerateSongID(id).Split(',');
            Assert.Equal(ids.Length, songs.Length);
            // One 128-digit hex song ID per client entry, each derived from that entry alone, as
            // the next line shows by hashing the first entry on its own.
            Assert.All(songs, x => Assert.Matches("^[0-9A-F]{128}$", x));
            Assert.Equal(Registrar.GenerateSongID(ids[0]), songs[0]);
            Assert.NotEqual(Registrar.GenerateSongID("0123"), songs[0]);
        }

        [Fact]
        public void GlobalMouseHandlerReportsLeftPressesAndSwallowsOneWhenAsked()
        {
            var handler = new GlobalMouseHandler();
            int presses = 0;
            handler.LMouseDown += (s, e) => presses++;
            Message down = Message.Create(IntPtr.Zero, 0x0201, IntPtr.Zero, IntPtr.Zero);
            Message move = Message.Create(IntPtr.Zero, 0x0200, IntPtr.Zero, IntPtr.Zero);
            // Returning false lets a message pass on; the first message raises a press and the
            // second raises none.
            Assert.False(handler.PreFilterMessage(ref down));
            Assert.False(handler.PreFilterMessage(ref move));
            Assert.Equal(1, presses);
            handler.swallowNext = true;
            // With swallowNext set, one press is consumed and the flag is cleared; swallowed
            // presses still raise the event, so three are counted.
            Assert.True(handler.PreFilterMessage(ref down));
            Assert.False(handler.swallowNext);
            Assert.False(handler.PreFilterMessage(ref down));
            Assert.Equal(3, presses);
        }
    }
}
