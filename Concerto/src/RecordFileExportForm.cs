/*
 * A dialog that asks for a folder and a file name, then has a RecordExportMixer write the mix
 * there as a WAV file. setMixer and setConfig must be called before it is shown, and setConfig
 * proposes a name not yet used in the folder.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Concerto
{
    public partial class RecordFileExportForm : Form
    {
        private string defaultSaveDir;
        private string title, mySaveDir;

        private RecordExportMixer mixer;

        public RecordFileExportForm()
        {
            InitializeComponent();
        }

        public void setMixer(RecordExportMixer mixer)
        {
            this.mixer = mixer;
        }

        /// <summary>
        /// Returns the name without its extension. If "x.wav" and "x-2.wav" exist, it tries
        /// "x-3.wav" next and returns "x-3".
        /// </summary>
        private string getAvailableFilename(string filename)
        {
            FileInfo file = new FileInfo(Path.Combine(mySaveDir, filename + ".wav"));
            if (!file.Exists) return filename;
            int cnt = 2;
            string name = filename + "-" + cnt + ".wav";
            file = new FileInfo(Path.Combine(mySaveDir, name));
            while (file.Exists)
            {
                cnt++;
                name = filename + "-" + cnt + ".wav";
                file = new FileInfo(Path.Combine(mySaveDir, name));
            }
            return name.Substring(0, name.Length - 4);
        }

        public void setConfig(string saveDir, string title)
        {
            defaultSaveDir = mySaveDir = saveDir;
            this.title = getAvailableFilename(title + "-recording");
            // Slashes are swapped for backslashes only in the displayed text; mySaveDir keeps the
            // original form.
            dirBox.Text = this.mySaveDir.Replace("/", "\\");
            fileNameBox.Text = this.title;
        }

        #region =========== events ===========

        private void browseDirBtn_Click(object sender, EventArgs e)
        {
            folderBrowserDialog.SelectedPath = mySaveDir.Replace("/", "\\");
            if (FolderBrowserLauncher.ShowFolderBrowser(folderBrowserDialog, null) == DialogResult.OK)
                dirBox.Text = mySaveDir = folderBrowserDialog.SelectedPath;
        }

        private void RecordFileExportForm_Load(object sender, EventArgs e)
        {
            // Focusing the box and selecting the proposed name lets typing replace it at once.
            fileNameBox.Select();
            fileNameBox.SelectAll();
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // The name is not checked again here, so an existing file with that name is replaced,
            // since the export opens with FileMode.Create.
            if (mixer.exportAudio(Path.Combine(mySaveDir, fileNameBox.Text + ".wav")))
                MessageBox.Show("Recording export completed.", "Message",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            // On Unix the folder is opened with xdg-open; on other platforms the folder path is
            // started directly.
            if (this.openFileLocationCheckBox.Checked)
                if (Environment.OSVersion.Platform == PlatformID.Unix) Process.Start("xdg-open", mySaveDir);
                else Process.Start(mySaveDir);
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void backBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void fileNameBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The pattern matches any character outside ? : \ / * " < > |. Those characters are
            // swallowed, while all others, including Backspace, pass through.
            if(Regex.IsMatch(e.KeyChar.ToString(), @"[^?:\\/:*?\""<>|]"))
            { }
            else
                e.Handled = true;
        }

        #endregion
    }
}
