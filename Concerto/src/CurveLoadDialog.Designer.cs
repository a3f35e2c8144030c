namespace Concerto
{
    partial class CurveLoadDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurveLoadDialog));
            this.backButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.idAssignBox = new System.Windows.Forms.ComboBox();
            this.deleteButton = new System.Windows.Forms.Button();
            this.importBtn = new System.Windows.Forms.Button();
            this.importFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tempoMapCtl1 = new Concerto.TempoMapCtl();
            this.csListView1 = new CSListView();
            this.dummyHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.loadHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.idHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.titleHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.descHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.dateHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.hidHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SuspendLayout();
            // 
            // backButton
            // 
            this.backButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.backButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.backButton.Location = new System.Drawing.Point(852, 808);
            this.backButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(256, 51);
            this.backButton.TabIndex = 8;
            this.backButton.Text = "Cancel";
            this.backButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            this.okButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okButton.Location = new System.Drawing.Point(555, 808);
            this.okButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(255, 51);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // idAssignBox
            // 
            this.idAssignBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.idAssignBox.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idAssignBox.FormattingEnabled = true;
            this.idAssignBox.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.idAssignBox.Location = new System.Drawing.Point(96, 43);
            this.idAssignBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.idAssignBox.Name = "idAssignBox";
            this.idAssignBox.Size = new System.Drawing.Size(67, 35);
            this.idAssignBox.TabIndex = 10;
            this.idAssignBox.Visible = false;
            this.idAssignBox.SelectedIndexChanged += new System.EventHandler(this.idAssignBox_SelectedIndexChanged);
            this.idAssignBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.idAssignBox_KeyUp);
            this.idAssignBox.Leave += new System.EventHandler(this.idAssignBox_Leave);
            // 
            // deleteButton
            // 
            this.deleteButton.Enabled = false;
            this.deleteButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deleteButton.Location = new System.Drawing.Point(1532, 808);
            this.deleteButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(135, 51);
            this.deleteButton.TabIndex = 11;
            this.deleteButton.Text = "Delete";
            this.deleteButton.UseVisualStyleBackColor = true;
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // importBtn
            // 
            this.importBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.importBtn.Location = new System.Drawing.Point(1388, 808);
            this.importBtn.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.importBtn.Name = "importBtn";
            this.importBtn.Size = new System.Drawing.Size(135, 51);
            this.importBtn.TabIndex = 12;
            this.importBtn.Text = "Import";
            this.importBtn.UseVisualStyleBackColor = true;
            this.importBtn.Click += new System.EventHandler(this.importBtn_Click);
            // 
            // importFileDialog
            // 
            this.importFileDialog.Filter = "Curve File | *.cv";
            this.importFileDialog.Multiselect = true;
            this.importFileDialog.Title = "Import Curves";
            // 
            // tempoMapCtl1
            //             
            this.tempoMapCtl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tempoMapCtl1.Location = new System.Drawing.Point(3, 515);
            this.tempoMapCtl1.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.tempoMapCtl1.Name = "tempoMapCtl1";
            this.tempoMapCtl1.Size = new System.Drawing.Size(1662, 282);
            this.tempoMapCtl1.TabIndex = 9;
            // 
            // csListView1
            // 
            this.csListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.dummyHeader,
            this.loadHeader,
            this.idHeader,
            this.titleHeader,
            this.descHeader,
            this.dateHeader,
            this.hidHeader});            
            this.csListView1.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.csListView1.FullRowSelect = true;
            this.csListView1.Location = new System.Drawing.Point(3, 3);
            this.csListView1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.csListView1.MultiSelect = false;
            this.csListView1.Name = "csListView1";
            this.csListView1.Size = new System.Drawing.Size(1662, 509);
            this.csListView1.TabIndex = 1;
            this.csListView1.UseCompatibleStateImageBehavior = false;
            this.csListView1.View = System.Windows.Forms.View.Details;
            this.csListView1.Scroll += new System.EventHandler(this.csListView1_Scroll);
            this.csListView1.ContentClick += new CSListView.ListViewContentClickHandler(this.csListView1_ContentClick);
            this.csListView1.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.csListView1_ItemSelectionChanged);
            this.csListView1.SelectedIndexChanged += new System.EventHandler(this.csListView1_SelectedIndexChanged);
            this.csListView1.Leave += new System.EventHandler(this.csListView1_Leave);
            this.csListView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.csListView1_MouseDown);
            // 
            // dummyHeader
            // 
            this.dummyHeader.DisplayIndex = 5;
            this.dummyHeader.Text = "";
            this.dummyHeader.Width = 0;
            // 
            // loadHeader
            // 
            this.loadHeader.DisplayIndex = 0;
            this.loadHeader.Text = "Load";
            this.loadHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;            
            // 
            // idHeader
            // 
            this.idHeader.DisplayIndex = 1;
            this.idHeader.Text = "Bin #";
            this.idHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.idHeader.Width = 45;
            // 
            // titleHeader
            // 
            this.titleHeader.DisplayIndex = 2;
            this.titleHeader.Text = "Filename";
            this.titleHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.titleHeader.Width = 240;
            // 
            // descHeader
            // 
            this.descHeader.DisplayIndex = 3;
            this.descHeader.Text = "Description";
            this.descHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.descHeader.Width = 560;
            // 
            // dateHeader
            // 
            this.dateHeader.DisplayIndex = 4;
            this.dateHeader.Text = "Date Modified";
            this.dateHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.dateHeader.Width = 200;
            // 
            // hidHeader
            // 
            this.hidHeader.Text = "";
            this.hidHeader.Width = 0;
            // 
            // CurveLoadDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1668, 865);
            this.Controls.Add(this.importBtn);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.idAssignBox);            
            this.Controls.Add(this.tempoMapCtl1);
            this.Controls.Add(this.backButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.csListView1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CurveLoadDialog";
            this.Text = "Load tempo curves";
            this.Load += new System.EventHandler(this.CurveLoadDialog_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
