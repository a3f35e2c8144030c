/*
 * Drives the main window. It keeps the track paths, the current track index and the tuning the
 * loaded audio was prepared at. It forwards the transport buttons and the volume, tempo and
 * metronome controls to a single AudioMain. Every track change, whether from the prev and next
 * callbacks or from a new tuning, goes through loadTrack. loadTrack may first run a resample
 * dialog and commits the new index and tuning only once that succeeds. Recording renders audio to
 * o.temp in the take folder, and export later mixes it with m.temp at the offset between the two
 * ticks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Concerto
{
    public partial class MainForm : Form
    {
        private AudioMain m_audio = new AudioMain(2048);
        private string[] m_tracks;
        private int m_track;
        /// <summary>
        /// Tuning in Hz that the current track was loaded at. It starts at 440 to match the tuning
        /// box default, and a cancelled re-tune puts the box back to it.
        /// </summary>
        private int m_freq = 440;
        private bool m_fullscreen = false;

        public MainForm(string[] tracks)
        {
            InitializeComponent();
            m_tracks = tracks;
            recordCtl1.recordFinished += (s, e) => new RecordFinishedDialog().Show();
            // Set after InitializeComponent, so a change raises the already wired ValueChanged
            // handler, which passes 100 on as 1.0.
            volumeSlider.Value = 100;
            // With an empty track list, loadTrack returns without loading anything.
            loadTrack(0);
        }

        private string trackName()
        {
            // Trailing separators are trimmed first, so a folder path such as pieces/alpha/ gives
            // alpha rather than an empty name.
            return Path.GetFileName(m_tracks[m_track].TrimEnd('/', '\\'));
        }

        /// <summary>
        /// Loads track i at the tuning in the tuning box, re-tuning it first where that is needed.
        /// </summary>
        private void loadTrack(int i)
        {
            // Out-of-range indexes are ignored, so prev on the first track and next on the last do
            // nothing.
            if (i < 0 || i >= m_tracks.Length) return;
            int freq = (int)tuningBox.Value;
            string[] name = { m_tracks[i] };
            double[] rate = { 1.0 };
            ProcessStartInfo[] psi = m_audio.getResampleProcess(name, rate, 1, freq);
            if (psi != null)
            {
                using (ResampleForm form = new ResampleForm())
                {
                    form.setFreq(m_freq, freq);
                    form.setSystemFolder(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar);
                    form.setProcess(psi);
                    if (form.ShowDialog(this) != DialogResult.OK)
                    {
                        // Restoring the box raises tuningBox_ValueChanged again, but the value
                        // then equals m_freq, so no reload follows.
                        tuningBox.Value = m_freq;
                        return;
                    }
                }
            }
            // The track index and tuning are committed only after any re-tune has succeeded.
            m_audio.Stop();
            m_track = i;
            m_freq = freq;
            topPanelCtl1.setMusicTitle(trackName());
            if (!m_audio.Load(name, rate, 1, freq))
                MessageBox.Show("Cannot load " + m_tracks[i], "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void topPanelCtl1_prevCB(object sender, EventArgs e)
        {
            loadTrack(m_track - 1);
        }

        private void topPanelCtl1_nextCB(object sender, EventArgs e)
        {
            loadTrack(m_track + 1);
        }

        private void topPanelCtl1_stretchCB(object sender, EventArgs e)
        {
            m_fullscreen = !m_fullscreen;
            FormBorderStyle = m_fullscreen ? FormBorderStyle.None : FormBorderStyle.Sizable;
            WindowState = m_fullscreen ? FormWindowState.Maximized : FormWindowState.Normal;
            topPanelCtl1.setFullscreen(m_fullscreen);
        }

        private void volumeSlider_ValueChanged(object sender, EventArgs e)
        {
            m_audio.setVolume(volumeSlider.Value / 100f);
        }

        private void tempoBox_ValueChanged(object sender, EventArgs e)
        {
            // The box ranges from 40 to 160, so the rate passed is 0.4 to 1.6; a value of 100
            // gives 1.0.
            m_audio.setCRate((double)tempoBox.Value / 100);
        }

        private void metroCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            m_audio.metro.Enabled = metroCheckBox.Checked;
        }

        private void tuningBox_ValueChanged(object sender, EventArgs e)
        {
            // BeginInvoke defers the reload until the value-change event has returned, because
            // loadTrack may open a modal dialog and reset this same box.
            if ((int)tuningBox.Value != m_freq)
                BeginInvoke(new Action(() => loadTrack(m_track)));
        }

        private void playButton_Click(object sender, EventArgs e)
        {
            m_audio.Play();
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            m_audio.PauseOrResume();
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            m_audio.Stop();
            // Stopping playback also ends a take in progress.
            if (recordCtl1.Recording)
                recordCtl1.ToggleRecord();
        }

        private void recordButton_Click(object sender, EventArgs e)
        {
            // A second press while recording does nothing. An IOException from starting the take
            // is shown and leaves playback untouched.
            if (recordCtl1.Recording) return;
            try
            {
                recordCtl1.ToggleRecord();
            }
            catch (IOException ex)
            {
                MessageBox.Show("A problem was encountered during recording " + ex.Message);
                return;
            }
            recordCtl1.Saving = true;
            m_audio.toRenderAudioIntoFile(Path.Combine(RecordCtl.takeFolder, "o.temp"));
            m_audio.Play();
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            if (!m_audio.isLoaded) return;
            RecordExportMixer mixer = new RecordExportMixer();
            mixer.setSource(Path.Combine(RecordCtl.takeFolder, "m.temp"), Path.Combine(RecordCtl.takeFolder, "o.temp"));
            // The tick difference is divided by 1e7: a solo tick 25,000,000 ahead of the orchestra
            // tick gives an offset of 2.5.
            mixer.setOffsetTime((recordCtl1.get_solo_tick() - m_audio.get_orch_tick()) / 1e7f);
            using (RecordFileExportForm form = new RecordFileExportForm())
            {
                form.setMixer(mixer);
                form.setConfig(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), trackName());
                form.ShowDialog(this);
            }
            // The mixer is released after the dialog closes, whatever the dialog's result.
            mixer.release();
        }

        private void curvesButton_Click(object sender, EventArgs e)
        {
            if (!m_audio.isLoaded) return;
            // Curve files are looked for in a curves folder inside the track's path, with a
            // trailing separator added.
            string folder = Path.Combine(m_tracks[m_track], "curves") + Path.DirectorySeparatorChar;
            using (CurveLoadDialog dialog = new CurveLoadDialog(folder, m_audio.src.tpcnt / m_audio.src.get_ts2(0f)))
                dialog.ShowDialog(this);
        }

        private void aboutButton_Click(object sender, EventArgs e)
        {
            using (AboutForm form = new AboutForm())
                form.ShowDialog(this);
        }

        private void activateButton_Click(object sender, EventArgs e)
        {
            string answer;
            try
            {
                // Any exception from the call ends in a message box rather than propagating.
                answer = new ApiCaller().Activate(Registrar.GenerateClientID()) ? "Activated." : "Activation refused.";
            }
            catch (Exception ex)
            {
                answer = "Activation failed: " + ex.Message;
            }
            MessageBox.Show(answer, "Activate");
        }
    }
}
