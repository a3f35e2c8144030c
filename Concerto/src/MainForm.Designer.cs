namespace Concerto
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.topPanelCtl1 = new TopPanelCtl.TopPanelCtl();
            this.volumeSlider = new Concerto.AudioSlider();
            this.recordCtl1 = new Concerto.RecordCtl();
            this.tempoBox = new System.Windows.Forms.NumericUpDown();
            this.tuningBox = new System.Windows.Forms.NumericUpDown();
            this.metroCheckBox = new System.Windows.Forms.CheckBox();
            this.volumeLabel = new System.Windows.Forms.Label();
            this.tempoLabel = new System.Windows.Forms.Label();
            this.tuningLabel = new System.Windows.Forms.Label();
            this.playButton = new System.Windows.Forms.Button();
            this.pauseButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.recordButton = new System.Windows.Forms.Button();
            this.exportButton = new System.Windows.Forms.Button();
            this.curvesButton = new System.Windows.Forms.Button();
            this.aboutButton = new System.Windows.Forms.Button();
            this.activateButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.tempoBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tuningBox)).BeginInit();
            this.SuspendLayout();
            // 
            // topPanelCtl1
            // 
            this.topPanelCtl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanelCtl1.Location = new System.Drawing.Point(0, 0);
            this.topPanelCtl1.Name = "topPanelCtl1";
            this.topPanelCtl1.Size = new System.Drawing.Size(470, 121);
            this.topPanelCtl1.TabIndex = 0;
            this.topPanelCtl1.prevCB += new System.EventHandler(this.topPanelCtl1_prevCB);
            this.topPanelCtl1.nextCB += new System.EventHandler(this.topPanelCtl1_nextCB);
            this.topPanelCtl1.stretchCB += new System.EventHandler(this.topPanelCtl1_stretchCB);
            // 
            // volumeSlider
            // 
            this.volumeSlider.Location = new System.Drawing.Point(20, 135);
            this.volumeSlider.Name = "volumeSlider";
            this.volumeSlider.Size = new System.Drawing.Size(40, 120);
            this.volumeSlider.TabIndex = 1;
            this.volumeSlider.ValueChanged += new System.EventHandler(this.volumeSlider_ValueChanged);
            // 
            // recordCtl1
            // 
            this.recordCtl1.Location = new System.Drawing.Point(380, 130);
            this.recordCtl1.Name = "recordCtl1";
            this.recordCtl1.Size = new System.Drawing.Size(81, 278);
            this.recordCtl1.TabIndex = 2;
            // 
            // tempoBox
            // 
            this.tempoBox.Location = new System.Drawing.Point(180, 137);
            this.tempoBox.Maximum = new decimal(new int[] { 160, 0, 0, 0 });
            this.tempoBox.Minimum = new decimal(new int[] { 40, 0, 0, 0 });
            this.tempoBox.Name = "tempoBox";
            this.tempoBox.Size = new System.Drawing.Size(70, 20);
            this.tempoBox.TabIndex = 3;
            this.tempoBox.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.tempoBox.ValueChanged += new System.EventHandler(this.tempoBox_ValueChanged);
            // 
            // tuningBox
            // 
            this.tuningBox.Location = new System.Drawing.Point(180, 169);
            this.tuningBox.Maximum = new decimal(new int[] { 480, 0, 0, 0 });
            this.tuningBox.Minimum = new decimal(new int[] { 400, 0, 0, 0 });
            this.tuningBox.Name = "tuningBox";
            this.tuningBox.Size = new System.Drawing.Size(70, 20);
            this.tuningBox.TabIndex = 4;
            this.tuningBox.Value = new decimal(new int[] { 440, 0, 0, 0 });
            this.tuningBox.ValueChanged += new System.EventHandler(this.tuningBox_ValueChanged);
            // 
            // metroCheckBox
            // 
            this.metroCheckBox.AutoSize = true;
            this.metroCheckBox.Location = new System.Drawing.Point(80, 202);
            this.metroCheckBox.Name = "metroCheckBox";
            this.metroCheckBox.Size = new System.Drawing.Size(80, 17);
            this.metroCheckBox.TabIndex = 5;
            this.metroCheckBox.Text = "Metronome";
            this.metroCheckBox.UseVisualStyleBackColor = true;
            this.metroCheckBox.CheckedChanged += new System.EventHandler(this.metroCheckBox_CheckedChanged);
            // 
            // volumeLabel
            // 
            this.volumeLabel.AutoSize = true;
            this.volumeLabel.Location = new System.Drawing.Point(14, 260);
            this.volumeLabel.Name = "volumeLabel";
            this.volumeLabel.Text = "Volume";
            // 
            // tempoLabel
            // 
            this.tempoLabel.AutoSize = true;
            this.tempoLabel.Location = new System.Drawing.Point(80, 140);
            this.tempoLabel.Name = "tempoLabel";
            this.tempoLabel.Text = "Tempo (%)";
            // 
            // tuningLabel
            // 
            this.tuningLabel.AutoSize = true;
            this.tuningLabel.Location = new System.Drawing.Point(80, 172);
            this.tuningLabel.Name = "tuningLabel";
            this.tuningLabel.Text = "Tuning (Hz)";
            // 
            // playButton
            // 
            this.playButton.Location = new System.Drawing.Point(80, 240);
            this.playButton.Name = "playButton";
            this.playButton.Size = new System.Drawing.Size(80, 28);
            this.playButton.TabIndex = 6;
            this.playButton.Text = "Play";
            this.playButton.UseVisualStyleBackColor = true;
            this.playButton.Click += new System.EventHandler(this.playButton_Click);
            // 
            // pauseButton
            // 
            this.pauseButton.Location = new System.Drawing.Point(170, 240);
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.Size = new System.Drawing.Size(80, 28);
            this.pauseButton.TabIndex = 7;
            this.pauseButton.Text = "Pause";
            this.pauseButton.UseVisualStyleBackColor = true;
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Location = new System.Drawing.Point(260, 240);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(80, 28);
            this.stopButton.TabIndex = 8;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // recordButton
            // 
            this.recordButton.Location = new System.Drawing.Point(80, 275);
            this.recordButton.Name = "recordButton";
            this.recordButton.Size = new System.Drawing.Size(80, 28);
            this.recordButton.TabIndex = 9;
            this.recordButton.Text = "Record";
            this.recordButton.UseVisualStyleBackColor = true;
            this.recordButton.Click += new System.EventHandler(this.recordButton_Click);
            // 
            // exportButton
            // 
            this.exportButton.Location = new System.Drawing.Point(170, 275);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(80, 28);
            this.exportButton.TabIndex = 10;
            this.exportButton.Text = "Export";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // curvesButton
            // 
            this.curvesButton.Location = new System.Drawing.Point(260, 275);
            this.curvesButton.Name = "curvesButton";
            this.curvesButton.Size = new System.Drawing.Size(80, 28);
            this.curvesButton.TabIndex = 11;
            this.curvesButton.Text = "Curves";
            this.curvesButton.UseVisualStyleBackColor = true;
            this.curvesButton.Click += new System.EventHandler(this.curvesButton_Click);
            // 
            // aboutButton
            // 
            this.aboutButton.Location = new System.Drawing.Point(80, 310);
            this.aboutButton.Name = "aboutButton";
            this.aboutButton.Size = new System.Drawing.Size(80, 28);
            this.aboutButton.TabIndex = 12;
            this.aboutButton.Text = "About";
            this.aboutButton.UseVisualStyleBackColor = true;
            this.aboutButton.Click += new System.EventHandler(this.aboutButton_Click);
            // 
            // activateButton
            // 
            this.activateButton.Location = new System.Drawing.Point(170, 310);
            this.activateButton.Name = "activateButton";
            this.activateButton.Size = new System.Drawing.Size(80, 28);
            this.activateButton.TabIndex = 13;
            this.activateButton.Text = "Activate";
            this.activateButton.UseVisualStyleBackColor = true;
            this.activateButton.Click += new System.EventHandler(this.activateButton_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(470, 420);
            this.Controls.Add(this.activateButton);
            this.Controls.Add(this.aboutButton);
            this.Controls.Add(this.curvesButton);
            this.Controls.Add(this.exportButton);
            this.Controls.Add(this.recordButton);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.pauseButton);
            this.Controls.Add(this.playButton);
            this.Controls.Add(this.tuningLabel);
            this.Controls.Add(this.tempoLabel);
            this.Controls.Add(this.volumeLabel);
            this.Controls.Add(this.metroCheckBox);
            this.Controls.Add(this.tuningBox);
            this.Controls.Add(this.tempoBox);
            this.Controls.Add(this.recordCtl1);
            this.Controls.Add(this.volumeSlider);
            this.Controls.Add(this.topPanelCtl1);
            this.Name = "MainForm";
            this.Text = "Concerto";
            ((System.ComponentModel.ISupportInitialize)(this.tempoBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tuningBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TopPanelCtl.TopPanelCtl topPanelCtl1;
        private Concerto.AudioSlider volumeSlider;
        private Concerto.RecordCtl recordCtl1;
        private System.Windows.Forms.NumericUpDown tempoBox;
        private System.Windows.Forms.NumericUpDown tuningBox;
        private System.Windows.Forms.CheckBox metroCheckBox;
        private System.Windows.Forms.Label volumeLabel;
        private System.Windows.Forms.Label tempoLabel;
        private System.Windows.Forms.Label tuningLabel;
        private System.Windows.Forms.Button playButton;
        private System.Windows.Forms.Button pauseButton;
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Button recordButton;
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button curvesButton;
        private System.Windows.Forms.Button aboutButton;
        private System.Windows.Forms.Button activateButton;
    }
}
