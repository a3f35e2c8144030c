/*
 * A WinForms user control records stereo 16-bit 44.1 kHz audio from an NAudio input device into
 * the temp file m.temp under takeFolder, and shows a live two-panel level meter. ToggleRecord
 * opens the device and the writer, and each captured buffer reaches OnDataAvailable. There every
 * sample feeds the VolumeCalculator, whose OnTrigger moves the meter rectangles, and the buffer is
 * written only while Saving is true. Stopping the device raises OnRecordingStopped, which closes
 * the writer and raises recordFinished if any data was written. RecordFinishedDialog plays that
 * same file and either moves it, along with o.temp, to a chosen path or deletes both files.
 */
using System;
using System.Windows.Forms;
using NAudio.Wave;
using System.IO;
using System.Drawing;

namespace Concerto
{
    public class RecordCtl : UserControl
    {
        /// <summary>
        /// Read only when prepareRecording opens a new device, so a change takes effect on the next
        /// recording, not the current one.
        /// </summary>
        public int deviceNumber = 0;
        private IWaveIn m_waveIn = null;
        private WaveFileWriter m_writer = null;
        public event EventHandler recordFinished;
        private Rectangle m_lvlLeft, m_lvlRight;
        private bool m_recording = false, m_saving = false;
        private bool m_haveData = false;
        private int m_volumeclock = 100;
        /// <summary>
        /// Level meter rectangles in panel coordinates; their top edge, not their size, shows the
        /// level.
        /// </summary>
        private float[] m_lastreadings = new float[3];
        private VolumeCalculator m_vCalc;
        private Color m_lvlColor = Color.Lime;

        private float m_lastLevel = 0.5f;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pLeft;
        private System.Windows.Forms.Panel pRight;
        private System.Windows.Forms.PictureBox pictureBox1;
        
        public long get_solo_tick(){
            return soloBeginRecTicks;
        }
        /// <summary>
        /// Holds -1 until the first buffer written after startRecording, then the capture time of
        /// that buffer in DateTime ticks.
        /// </summary>
        private long soloBeginRecTicks = -1;
        private RecordFinishedDialog m_rfd = new RecordFinishedDialog();
        /// <summary>
        /// Shared with RecordFinishedDialog, which reads and moves the m.temp and o.temp files in
        /// this folder.
        /// </summary>
        public static readonly string takeFolder = Path.Combine(Path.GetTempPath(), "SmartSoloist");
        
        public RecordCtl()
        {
            InitializeComponent();
            pLeft.Paint += new PaintEventHandler(pLeft_Paint);
            pRight.Paint += new PaintEventHandler(pRight_Paint);
            m_vCalc = new VolumeCalculator(m_volumeclock);
            m_vCalc.OnTrigger += OnTrigger;
            Invalidate();
        }
        public bool Saving
        {
            get { return m_saving; }
            set 
            { 
                // Setting true starts writing to the open device and false pauses the writing; the
                // device keeps running.
                if (value) startRecording();
                else pauseRecording();
            }
        }
        public bool Recording
        {
            get { return m_recording; }
        }
        /// <summary>
        /// Relies on the width and height fields that OnResize sets. With an 81x278 client area,
        /// the picture becomes 71x47 at x=5, and each panel becomes 35x216.
        /// </summary>
        public void rearrangeLayout()
        {
            int internalPadding = 5; //pixel separation in each side
            // The picture's height is two thirds of its width.
            pictureBox1.Size = new Size(ClientSize.Width - 2 * internalPadding, (int)((ClientSize.Width - 2 * internalPadding) * 0.666));
            pictureBox1.Location = new Point(internalPadding + (width - pictureBox1.Size.Width - 2 * internalPadding) / 2, internalPadding);
            pLeft.Size = new Size((width - internalPadding * 2) / 2, height - internalPadding * 3 - pictureBox1.Height);
            pRight.Size = pLeft.Size;
            pLeft.Location = new Point(internalPadding, internalPadding * 2 + pictureBox1.Height);
            pRight.Location = new Point(internalPadding + pLeft.Width, internalPadding * 2 + pictureBox1.Height);
            m_lvlLeft.Size = pLeft.Size;
            m_lvlRight.Size = pRight.Size;
            // Placing each bar one full height down leaves it entirely below its panel, so the
            // meter shows empty until the first level arrives.
            m_lvlLeft.Location = new Point(0, m_lvlLeft.Height);
            m_lvlRight.Location = new Point(0, m_lvlRight.Height);
        }
        int width, height;
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            width = ClientSize.Width; height = ClientSize.Height;
            rearrangeLayout();            
        }
        void pLeft_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(m_lvlColor))
                e.Graphics.FillRectangle(brush, m_lvlLeft);
        }
        void pRight_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(m_lvlColor))
                e.Graphics.FillRectangle(brush, m_lvlRight);
        }

        public bool isRecordMode()
        {
            return m_recording; 
        }

        public void ToggleRecord()
        {
            // m_recording is flipped only after the call returns, so a throw from prepareRecording
            // leaves the control in its previous state.
            if (!m_recording)
                prepareRecording();
            else
                stopRecording();
            m_recording = !m_recording;
        }


        private void prepareRecording()
        {
            //Start recording the solo
            m_waveIn = new WaveIn();
            ((WaveIn)m_waveIn).DeviceNumber = deviceNumber;
            // The 16-bit sample decoding in OnDataAvailable depends on this format, which is
            // 16-bit PCM by default.
            m_waveIn.WaveFormat = new WaveFormat(44100, 2);

            Directory.CreateDirectory(takeFolder);
            string fileName = "m.temp";
            bool repeat = true;
            int tries = 0;
            // Retries for a second while the fixed temp file is locked, then gives up with the
            // error. Every take overwrites m.temp.
            while (repeat)
            {
                try
                {
                    m_writer = new WaveFileWriter(
                        Path.Combine(takeFolder, fileName),
                        m_waveIn.WaveFormat);
                    repeat = false;
                }
                catch
                {
                    // Ten failures at 100 ms apart rethrow the last error.
                    if (++tries == 10) throw;
                    System.Threading.Thread.Sleep(100);
                }
            }

            // Handlers are attached to each new WaveIn. Cleanup disposes the old device before
            // another one is created.
            m_waveIn.RecordingStopped += new EventHandler<StoppedEventArgs>(OnRecordingStopped);
            m_waveIn.DataAvailable += new EventHandler<WaveInEventArgs>(OnDataAvailable);
            m_waveIn.StartRecording();
        }

        private void stopRecording()
        {
            if (m_waveIn != null)
            {
                m_waveIn.StopRecording(); //Will call OnRecordingStopped
                // Drops the meter to empty right away, without waiting for the stop callback.
                ProcessLevels(0.0f);
            }
        }


        private delegate void noArgDelegate();
        public void startRecording()
        {
            // Marshals to the UI thread so the flag and tick reset happen there, not on the
            // caller's thread.
            if (InvokeRequired)
            {
                Invoke(new noArgDelegate(startRecording));
                return;
            }
            // Resetting to -1 makes the next written buffer record a fresh start time.
            soloBeginRecTicks = -1;
            m_saving = true;
        }
        public void pauseRecording()
        {
            if (InvokeRequired)
            {
                Invoke(new noArgDelegate(pauseRecording));
                return;
            }
            m_saving = false;
        }

        /// <summary>
        /// Feeds bytes from another source through the same meter path without writing them to the
        /// file. The input is read as little-endian 16-bit pairs, as in OnDataAvailable.
        /// </summary>
        public void externalDataAvailable(byte[] b)
        {
            for(int i=0;i<b.Length;i+=2)
            {
                // Builds a signed 16-bit value from the low and high bytes. For example, bytes
                // 0x00 and 0x40 give 16384, and 16384 / 65535 is about 0.25. Left and right
                // samples alternate and both go into the one calculator.
                float sample = (short)((b[i + 1] << 8) |
                                        b[i + 0]) / 65535f;
                m_vCalc.Process(sample);
            }
        }

        
        void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            byte[] buffer = e.Buffer;
            for (int index = 0; index < e.BytesRecorded; index += 2)
            {
                float sample = (short)((buffer[index + 1] << 8) |
                                        e.Buffer[index + 0]) / 65535f;
                m_vCalc.Process(sample);
            }
            // The meter updates for every buffer, but audio reaches the file only while saving, so
            // pauses leave gaps out of the take.
            if (m_saving)
            {
                if (soloBeginRecTicks == -1) soloBeginRecTicks = DateTime.Now.Ticks;

                // Runs on the capture callback, while m_saving is changed on the UI thread.
                m_writer.Write(buffer, 0, e.BytesRecorded);
                m_haveData = true;
            }
        }
        
        void ProcessLevels(float lvl)
        {
            m_lastLevel = lvl;
            
            // A level from 0 to 1 sets the bar's top. For example, lvl 0.25 on a 216-pixel panel
            // gives y=162, which shows a 54-pixel bar.
            m_lvlLeft.Location = new Point(0, (int)((1-lvl) * pLeft.Height));
            m_lvlRight.Location = new Point(0, (int)((1-lvl) * pRight.Height));

            pLeft.Invalidate();
            pRight.Invalidate();
        }




        private void OnTrigger(object o, VolumeNotificationEventArgs f)
        {
            ProcessLevels(f.Amp);
        }

        private void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            if (InvokeRequired)
            {
                // The handler touches controls and shows a MessageBox, so it reposts itself to the
                // UI thread asynchronously.
                BeginInvoke(new EventHandler<StoppedEventArgs>(OnRecordingStopped), new object[] { sender, e });
                return;
            }
            m_recording = false;
            // Closing the writer here finishes the WAV file before recordFinished listeners or the
            // dialog open m.temp.
            Cleanup();
            if (e.Exception != null)
            {
                MessageBox.Show(String.Format("A problem was encountered during recording {0}",
                                              e.Exception.Message));
            }
            else
            {
                // The event fires only if at least one buffer was written since the last stop, and
                // the flag is cleared so the event fires once per take.
                if(m_haveData)
                {
                    m_haveData = false;
                    if (recordFinished != null)
                        recordFinished(sender, new EventArgs());                    
                }
            }
        }
        
        private void Cleanup()
        {
            if (m_waveIn != null)
            {
                m_waveIn.Dispose();
                m_waveIn = null;
            }
            if (m_writer != null)
            {
                m_writer.Close();
                m_writer = null;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Releases the capture device and closes the temp file if the control is disposed
            // mid-recording.
            if (disposing) Cleanup();
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pLeft = new System.Windows.Forms.Panel();
            this.pRight = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pLeft
            // 
            this.pLeft.BackColor = System.Drawing.Color.SteelBlue;
            this.pLeft.Location = new System.Drawing.Point(3, 81);
            this.pLeft.Name = "pLeft";
            this.pLeft.Size = new System.Drawing.Size(34, 190);
            this.pLeft.TabIndex = 1;
            // 
            // pRight
            // 
            this.pRight.BackColor = System.Drawing.Color.SteelBlue;
            this.pRight.Location = new System.Drawing.Point(40, 81);
            this.pRight.Name = "pRight";
            this.pRight.Size = new System.Drawing.Size(34, 190);
            this.pRight.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::RecordCtl.Properties.Resources.micorphone14;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(19, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(43, 31);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // RecordCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pRight);
            this.Controls.Add(this.pLeft);
            this.Name = "RecordCtl";
            this.Size = new System.Drawing.Size(81, 278);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

    }
    public partial class RecordFinishedDialog : Form
    {
        /// <summary>
        /// Polls playback position every 100 ms once Play is pressed.
        /// </summary>
        Timer ProgressTimer = new Timer();
        private WMPLib.IWMPPlayer4 wmp;
        public RecordFinishedDialog()
        {
            InitializeComponent();
            wmp = new WMPLib.WindowsMediaPlayerClass();
            wmp.uiMode = "none";
            ProgressTimer.Interval = 100;
            ProgressTimer.Tick += new EventHandler(ProgressLoop);
        }
        private void btnPlay_Click(object sender, EventArgs e)
        {
            // Assigning URL makes the player load the take.
            wmp.URL = Path.Combine(RecordCtl.takeFolder, "m.temp");
            ProgressTimer.Start();
        }
        void ProgressLoop(object sender, EventArgs e)
        {
            try
            {
                // Scales seconds to hundredths so the integer bar has resolution. For example,
                // 3.25 s gives Maximum 325.
                pbProgress.Maximum = (int)(wmp.currentMedia.duration * 100);
                pbProgress.Value = (int)(wmp.controls.currentPosition * 100);
            }
            catch { }
        }


        private void btnSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = ".wav|*.wav";
                sfd.FileName = "Solo.wav";
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // File.Move fails if the destination exists, so both targets are deleted
                        // first.
                        File.Delete(sfd.FileName);
                        // Drops the last four characters, the extension, so "Solo.wav" pairs with
                        // "Solo.orc.wav".
                        File.Delete(sfd.FileName.Substring(0,sfd.FileName.Length-4)+".orc.wav");
                    }
                    catch { }
                    File.Move(Path.Combine(RecordCtl.takeFolder, "m.temp"), sfd.FileName);
                    File.Move(Path.Combine(RecordCtl.takeFolder, "o.temp"), sfd.FileName.Substring(0,sfd.FileName.Length-4)+".orc.wav");
                }

            }
            // Closes the dialog whether the save went ahead or was cancelled.
            Close();
        }
        private void btnDiscard_Click(object sender, EventArgs e)
        {

            // Stops playback before deleting the take file.
            wmp.controls.stop();
            try
            {
                File.Delete(Path.Combine(RecordCtl.takeFolder, "m.temp"));
            }
            catch { }
            try
            {
                File.Delete(Path.Combine(RecordCtl.takeFolder, "o.temp"));
            }
            catch { }
            Close();
        }
        private void Cleanup()
        {
            ProgressTimer.Stop();
            // Called from FormClosing and sets wmp to null, so the player is not usable after the
            // dialog closes.
            wmp.controls.stop();
            wmp.close();
            wmp = null;
        }
        private void RecordFinishedDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            Cleanup();
        }
    }
}
