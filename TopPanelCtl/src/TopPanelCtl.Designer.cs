namespace TopPanelCtl
{
    partial class TopPanelCtl
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を、破棄しない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleLabel = new System.Windows.Forms.Label();
            this.musicInfoLabel = new System.Windows.Forms.Label();
            this.stretchButton = new System.Windows.Forms.Button();
            this.bannerBox = new System.Windows.Forms.PictureBox();
            this.nextMovButton = new System.Windows.Forms.Button();
            this.prevMovButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.bannerBox)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Monotype Corsiva", 20.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(11, 11);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(232, 33);
            this.titleLabel.TabIndex = 51;
            this.titleLabel.Text = "Smart Sololist presents";
            this.titleLabel.Visible = false;
            // 
            // musicInfoLabel
            // 
            this.musicInfoLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.musicInfoLabel.Location = new System.Drawing.Point(83, 60);
            this.musicInfoLabel.Name = "musicInfoLabel";
            this.musicInfoLabel.Size = new System.Drawing.Size(192, 48);
            this.musicInfoLabel.TabIndex = 52;
            this.musicInfoLabel.Text = "Bruch Violin Concerto No.1 in G minor, Op.26";
            this.musicInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // stretchButton
            // 
            this.stretchButton.BackColor = System.Drawing.Color.White;
            this.stretchButton.Image = global::TopPanelCtl.Properties.Resources.fullscreencrop1;
            this.stretchButton.Location = new System.Drawing.Point(308, 11);
            this.stretchButton.Name = "stretchButton";
            this.stretchButton.Size = new System.Drawing.Size(40, 34);
            this.stretchButton.TabIndex = 4;
            this.stretchButton.UseVisualStyleBackColor = false;
            this.stretchButton.Click += new System.EventHandler(this.stretchButton_Click);
            // 
            // bannerBox
            // 
            this.bannerBox.Image = global::TopPanelCtl.Properties.Resources.smartsoloistkcrop_resized;
            this.bannerBox.Location = new System.Drawing.Point(0, 0);
            this.bannerBox.Name = "bannerBox";
            this.bannerBox.Size = new System.Drawing.Size(361, 57);
            this.bannerBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.bannerBox.TabIndex = 53;
            this.bannerBox.TabStop = false;
            // 
            // nextMovButton
            // 
            this.nextMovButton.BackColor = System.Drawing.Color.White;
            this.nextMovButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nextMovButton.Image = global::TopPanelCtl.Properties.Resources.changemovtcrop2;
            this.nextMovButton.Location = new System.Drawing.Point(300, 60);
            this.nextMovButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.nextMovButton.Name = "nextMovButton";
            this.nextMovButton.Size = new System.Drawing.Size(40, 40);
            this.nextMovButton.TabIndex = 50;
            this.nextMovButton.TabStop = false;
            this.nextMovButton.UseVisualStyleBackColor = false;
            this.nextMovButton.Click += new System.EventHandler(this.nextMovButton_Click);
            // 
            // prevMovButton
            // 
            this.prevMovButton.BackColor = System.Drawing.Color.White;
            this.prevMovButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.prevMovButton.Image = global::TopPanelCtl.Properties.Resources.changemovtcrop1;
            this.prevMovButton.Location = new System.Drawing.Point(14, 60);
            this.prevMovButton.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.prevMovButton.Name = "prevMovButton";
            this.prevMovButton.Size = new System.Drawing.Size(40, 40);
            this.prevMovButton.TabIndex = 49;
            this.prevMovButton.TabStop = false;
            this.prevMovButton.UseVisualStyleBackColor = false;
            this.prevMovButton.Click += new System.EventHandler(this.prevMovButton_Click);
            // 
            // TopPanelCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.Controls.Add(this.stretchButton);
            this.Controls.Add(this.bannerBox);
            this.Controls.Add(this.musicInfoLabel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.nextMovButton);
            this.Controls.Add(this.prevMovButton);
            this.Name = "TopPanelCtl";
            this.Size = new System.Drawing.Size(361, 121);
            ((System.ComponentModel.ISupportInitialize)(this.bannerBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button nextMovButton;
        private System.Windows.Forms.Button prevMovButton;
        private System.Windows.Forms.Button stretchButton;
        private System.Windows.Forms.Label musicInfoLabel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.PictureBox bannerBox;

    }
}
