namespace Concerto
{
    partial class RecordFileExportForm
    {
        private System.ComponentModel.IContainer components = null;
        
        private System.Windows.Forms.Label dirLabel;
        private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.TextBox dirBox;
        private System.Windows.Forms.Button browseDirBtn;
        private System.Windows.Forms.TextBox fileNameBox;
        private System.Windows.Forms.CheckBox openFileLocationCheckBox;
        private System.Windows.Forms.Button backBtn;
        private System.Windows.Forms.Button okBtn;

        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordFileExportForm));
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // dirLabel
            // 
            this.dirLabel = new System.Windows.Forms.Label();
            this.dirLabel.AutoSize = true;
            this.dirLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.dirLabel.Location = new System.Drawing.Point(18, 35);
            this.dirLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.dirLabel.Name = "dirLabel";
            this.dirLabel.Size = new System.Drawing.Size(114, 27);
            this.dirLabel.TabIndex = 0;
            this.dirLabel.Text = "Directory:";
            // 
            // fileLabel
            // 
            this.fileLabel = new System.Windows.Forms.Label();
            this.fileLabel.AutoSize = true;
            this.fileLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.fileLabel.Location = new System.Drawing.Point(16, 89);
            this.fileLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(125, 27);
            this.fileLabel.TabIndex = 1;
            this.fileLabel.Text = "Filename: ";
            // 
            // dirBox
            // 
            this.dirBox = new System.Windows.Forms.TextBox();
            this.dirBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.dirBox.Location = new System.Drawing.Point(140, 31);
            this.dirBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.dirBox.Name = "dirBox";
            this.dirBox.ReadOnly = true;
            this.dirBox.Size = new System.Drawing.Size(890, 35);
            this.dirBox.TabIndex = 2;
            // 
            // browseDirBtn
            // 
            this.browseDirBtn = new System.Windows.Forms.Button();
            this.browseDirBtn.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.browseDirBtn.Location = new System.Drawing.Point(1047, 29);
            this.browseDirBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.browseDirBtn.Name = "browseDirBtn";
            this.browseDirBtn.Size = new System.Drawing.Size(112, 42);
            this.browseDirBtn.TabIndex = 3;
            this.browseDirBtn.Text = "Browse";
            this.browseDirBtn.UseVisualStyleBackColor = true;
            this.browseDirBtn.Click += new System.EventHandler(this.browseDirBtn_Click);
            // 
            // fileNameBox
            // 
            this.fileNameBox = new System.Windows.Forms.TextBox();
            this.fileNameBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.fileNameBox.Location = new System.Drawing.Point(140, 85);
            this.fileNameBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.fileNameBox.Name = "fileNameBox";
            this.fileNameBox.Size = new System.Drawing.Size(890, 35);
            this.fileNameBox.TabIndex = 4;
            this.fileNameBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.fileNameBox_KeyPress);
            // 
            // openFileLocationCheckBox
            // 
            this.openFileLocationCheckBox = new System.Windows.Forms.CheckBox();
            this.openFileLocationCheckBox.AutoSize = true;
            this.openFileLocationCheckBox.Checked = true;
            this.openFileLocationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.openFileLocationCheckBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.openFileLocationCheckBox.Location = new System.Drawing.Point(140, 143);
            this.openFileLocationCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.openFileLocationCheckBox.Name = "openFileLocationCheckBox";
            this.openFileLocationCheckBox.Size = new System.Drawing.Size(373, 31);
            this.openFileLocationCheckBox.TabIndex = 5;
            this.openFileLocationCheckBox.Text = "Open File Location After Export";
            this.openFileLocationCheckBox.UseVisualStyleBackColor = true;
            // 
            // backBtn
            // 
            this.backBtn = new System.Windows.Forms.Button();
            this.backBtn.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.backBtn.Location = new System.Drawing.Point(1050, 171);
            this.backBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.backBtn.Name = "backBtn";
            this.backBtn.Size = new System.Drawing.Size(112, 54);
            this.backBtn.TabIndex = 6;
            this.backBtn.Text = "Back";
            this.backBtn.UseVisualStyleBackColor = true;
            this.backBtn.Click += new System.EventHandler(this.backBtn_Click);
            //
            // okBtn
            // 
            this.okBtn = new System.Windows.Forms.Button();
            this.okBtn.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.okBtn.Location = new System.Drawing.Point(882, 171);
            this.okBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(150, 54);
            this.okBtn.TabIndex = 7;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // RecordFileExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1170, 243);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.backBtn);
            this.Controls.Add(this.openFileLocationCheckBox);
            this.Controls.Add(this.fileNameBox);
            this.Controls.Add(this.browseDirBtn);
            this.Controls.Add(this.dirBox);
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.dirLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecordFileExportForm";
            this.Text = "Export Audio";
            this.Load += new System.EventHandler(this.RecordFileExportForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
