/*
 * Fills the about dialog from Config when it loads: the edition after the product name, the
 * version number, and a licence line that is shown only when a user name is set.
 */
using System;
using System.Windows.Forms;

namespace Concerto {
    public partial class AboutForm : Form {
        public AboutForm() {
            InitializeComponent();
        }

        private void AboutForm_Load(object sender, EventArgs e) {
            softwareLabel.Text = "Smart Soloist " + Config.version_type;
            numberLabel.Text = Config.version_no;
            licenseLabel.Visible = !(Config.username.Equals(""));
            licenseLabel.Text = "Licensed to " + Config.username;
        }
    }
}
