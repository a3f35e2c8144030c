/*
 * Runs a batch of external resampling processes while showing progress, then post-processes their
 * output and tidies the folder. setSystemFolder and setProcess must be called before the form
 * loads, because Load starts every process and a 250 ms timer. Each tick reads the per-job
 * progress files and transforms each finished audio file with disguiseWav. Once all jobs are done,
 * it deletes leftover files and closes with OK. Closing while the timer is still running kills the
 * processes, keeps the original-rate files and reports Cancel.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Threading;
using Concerto.Properties;
using System.Media;

namespace Concerto
{
	public class ResampleForm:Form
	{
		private ProcessStartInfo[] infos;
		private ArrayList processesBuffer;
		
		private ProgressBar progressBar1;
		private Label label1;

		private string[] progressFilename;
		private string[] audioFilename;
		private bool[] done;
		
		private int freq, ofreq;
		
		private System.ComponentModel.IContainer components;
		private string path, tf;
		private System.Windows.Forms.Timer checkProgressTimer;

		SoundPlayer soundPlayer;

		private Label pLabel;

		public ResampleForm()
		{
			InitializeComponent();
			// Set after InitializeComponent, so it overrides the 200 ms set there.
			this.checkProgressTimer.Interval = 250;
		}
		
		public void setFreq(int original, int target)
		{
			this.freq = target;
			this.ofreq = original;
		}
		public void setSystemFolder(string p)
		{
			this.path = p;
			// The path is joined by plain concatenation here and in Load, so it must end with a
			// directory separator.
			tf = path + "gninut";
			if (!new FileInfo(tf).Exists)
				tf = path + "tuning.wav";
		}
		public void setProcess(ProcessStartInfo[] psi)
		{
			this.infos = psi;
		}
		
		void ResampleForm_Load(object sender, EventArgs e)
		{
			///對應的progress 檔名
			progressFilename = new string[infos.Length];
			///原始音訊檔名
			audioFilename = new string[infos.Length];
			
			///判定是否fin
			done = new bool[this.infos.Length];
			///process陣列
			processesBuffer = new ArrayList();

			int index = 0;
			foreach (ProcessStartInfo processInfo in this.infos)
			{
				//提取出progress檔名
				string[] parses = processInfo.Arguments.Split(" ".ToCharArray());
				// Arguments are split on single spaces: token 1 is the audio file and token 3 the
				// target rate. For tokens "a b.wav c 22050", the progress file is "b.wav.temp" and
				// freq becomes 22050, replacing the value set by setFreq.
				audioFilename[index] = parses[1];
                progressFilename[index] = parses[1] + ".temp";
                freq = int.Parse(parses[3]);

                processInfo.FileName = path + processInfo.FileName;
                Process p = Process.Start(processInfo);
                processesBuffer.Add(p);

				index++;
			}
			progressBar1.Value = 0;
            pLabel.Text = progressBar1.Value + " %";
			
			//啟動計時器，開始判斷進度
			checkProgressTimer.Enabled = true;

			soundPlayer = new SoundPlayer(Resources.tuning);
			soundPlayer.Play();
		}
		
		/// <summary>
		/// 緊急終結掉所有process
		/// </summary>
		private void Terminate()
		{
			for (int k = 0; k < processesBuffer.Count; k++)
			{
				if (!((Process) processesBuffer[k]).HasExited)
					((Process) processesBuffer[k]).Kill();
			}
			// Uses recover = true, so files at the original rate are kept and the other rate files
			// are removed.
			for (int k = 0; k < infos.Length; k++) deleteRedundantFiles(audioFilename[k], true);
		}

		private void deleteRedundantFiles(string target, bool recover)
		{
			string dir = Path.GetDirectoryName(target) + Path.DirectorySeparatorChar;
			string name = Path.GetFileNameWithoutExtension(target) + ".";
			// Matches every file in the folder whose name is the base name followed by a dot, e.g.
			// "song.wav", "song.22050" or "song.temp".
			string[] files = Directory.GetFiles(dir, name + "*");
			foreach (string file in files)
			{
                // The last dot must come after the last backslash, so the suffix is a file
                // extension and not part of a folder name.
                if (file.Contains(".") && file.LastIndexOf(".") >= file.LastIndexOf("\\"))
                {
                    string suffix = file.Substring(file.LastIndexOf(".") + 1, file.Length - file.LastIndexOf(".") - 1);
                    // The audio file and these companion files are always kept.
                    if (suffix.Equals("wav") || suffix.Equals("bpm") || suffix.Equals("bmap") || suffix.Equals("bm") || suffix.Equals("bp")) continue;
                    try
                    {
                        if (suffix.Equals("temp") || suffix.Equals("ud"))
                        {
                            File.Delete(file);
                            continue;
                        }
                        // Any other suffix is read as a sample rate. With freq 22050 and ofreq
                        // 44100, a normal finish deletes "song.44100", while recovery deletes
                        // "song.22050". A non-numeric suffix throws here and falls into the retry
                        // below.
                        int frq = int.Parse(suffix);
                        if (!recover && frq != freq)
                            File.Delete(file);
                        if (recover && frq != ofreq)
                            File.Delete(file);
                    }
                    catch
                    {
                        // Retries the deletion up to five times, 100 ms apart, for files another
                        // process still holds.
                        for (int j = 0; j < 5; j++)
                        {
                            try
                            {
                                Thread.Sleep(100);
                                File.Delete(file);
                                break;
                            }
                            catch { }
                        }
                    }
                }
			}
		}

		private bool disguiseWav(string name)
		{
			try
			{
				FileInfo f = new FileInfo(name);
				int i;
				int bytes = (int) f.Length;
				byte[] buf = new byte[bytes];
				byte[] enc = new byte[bytes];
				FileStream fstream = new FileStream(name, FileMode.Open);
				fstream.Read(buf, 0, bytes);
				fstream.Close();
				Stream s = new FileStream(name, FileMode.Create);
				for (i = 0; i < bytes; i++)
				{
					// The first 44 bytes, the size of a plain PCM WAV header, are copied
					// unchanged. Every later byte is XORed with a constant, so applying this twice
					// restores the file.
					if (i < 44) enc[i] = buf[i];
					else enc[i] = (byte)(buf[i] ^ 163);
				}
				s.Write(enc, 0, bytes);
				s.Close();
			}
			catch (Exception)
			{
				// Any read or write failure shows a warning and returns false.
				MessageBox.Show("Error tuning audio. ", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}
		
		private void checkProgressTimer_Tick(object sender, EventArgs e)
		{
			///檢查progress
			long cur_sum = 0;
			long total_sum = 0;
			bool allDone = true;
			int index;
			for (index = 0; index < infos.Length; index++)
			{
				if (done[index])continue;
				
				long cur_sec;
				long total_sec;
				string buff;
				try
				{
					// The first line holds "current total". A missing or half-written progress
					// file aborts the whole tick, and it is retried on the next one.
					StreamReader prog = new StreamReader(progressFilename[index]);
					buff = prog.ReadLine();
					prog.Close();

						string[] s = buff.Split(" ".ToCharArray());
						cur_sec = long.Parse(s[0]);
						total_sec = long.Parse(s[1]);
				}
				catch (Exception)
				{
					return;
				}
				//判斷是否有Done
				if (cur_sec >= total_sec)
				{
					try
					{
						// Opening the audio file checks that it can be read. If that fails, the
						// job stays not done and is checked again next tick.
						StreamReader r = new StreamReader(audioFilename[index]);
						r.Close();
						//改變這個音訊檔格式
						disguiseWav(audioFilename[index]);
						
						done[index] = true;
					}
					catch (Exception)
					{
						allDone = false;
					}
				}
				else
				{
					//只要有一個progress沒有Done，就要繼續等
					allDone = false;
				}
				// Jobs already done are skipped above, so only unfinished jobs count: 30/60 and
				// 10/40 give 40 * 100 / 100 = 40%.
				cur_sum += cur_sec;
				total_sum += total_sec;
			}
			int percent;
			if (cur_sum >= total_sum) percent = 100;
			else if (cur_sum < 0) percent = 0;
			else percent = (int) (cur_sum * 100 / total_sum);
			// Because finished jobs drop out of the sums, the percentage can fall, but the bar
			// only moves forward.
			if (progressBar1.Value < percent)
				progressBar1.Value = percent;
            pLabel.Text = progressBar1.Value + " %";
			
			//如果都有done的話，就關閉視窗
			if (allDone)
			{
				
				//關閉timer
				checkProgressTimer.Enabled = false;
				
				//清除所有多餘的檔案
				for (index = 0; index < infos.Length; index++)
				{
					// The timer was stopped above, so FormClosed treats this Close as a finished
					// run. Cleanup here keeps only the target-rate files.
					deleteRedundantFiles(audioFilename[index], false);
				}
				
				//關閉視窗
				Close();
			}
		}
		
		private void ResampleForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			//若是沒有做完，強行關閉時中止所有程序
			if (checkProgressTimer.Enabled)
			{
				// A timer that is still enabled means the window was closed before every job
				// finished.
				checkProgressTimer.Enabled = false;
				Terminate();
				soundPlayer.Stop();
				DialogResult = DialogResult.Cancel;
			}
			else
			{			
				soundPlayer.Stop();
				DialogResult = DialogResult.OK;
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResampleForm));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.checkProgressTimer = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.pLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(18, 74);
			this.progressBar1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(600, 35);
			this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar1.TabIndex = 0;
			// 
			// checkProgressTimer
			// 
			this.checkProgressTimer.Interval = 200;
			this.checkProgressTimer.Tick += new System.EventHandler(this.checkProgressTimer_Tick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.label1.Location = new System.Drawing.Point(94, 29);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(448, 29);
			this.label1.TabIndex = 13;
			this.label1.Text = "It may take several minutes. Please wait. ";
			// 
			// pLabel
			// 
			this.pLabel.AutoSize = true;
			this.pLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.pLabel.Location = new System.Drawing.Point(272, 126);
			this.pLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.pLabel.Name = "pLabel";
			this.pLabel.Size = new System.Drawing.Size(72, 37);
			this.pLabel.TabIndex = 14;
			this.pLabel.Text = "0 %";
			// 
			// ResampleForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(630, 188);
			this.Controls.Add(this.pLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResampleForm";
			this.Text = "Processing Audio...";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ResampleForm_FormClosed);
			this.Load += new System.EventHandler(this.ResampleForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
