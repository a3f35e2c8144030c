/*
 * A banner-topped panel that shows a music title between previous and next buttons plus a stretch
 * button. On each resize it caches the client size and repositions every child from it. Button
 * clicks are forwarded to public events. setMusicTitle and setFullscreen only change what the
 * label and the stretch button show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TopPanelCtl
{
    public partial class TopPanelCtl : UserControl
    {
        /// <summary>
        /// Client size cached by OnResize; rearrangeLayout reads these values rather than
        /// ClientSize.
        /// </summary>
        int width, height;
        public TopPanelCtl()
        {
            InitializeComponent();
        }

        public void rearrangeLayout()
        {
            bannerBox.Size = new Size(width, height / 2);
            stretchButton.Size = new Size(38, 34);
            stretchButton.Location = new Point(width - 8 - stretchButton.Width, 8);
            prevMovButton.Size = new Size(40, 40);
            prevMovButton.Location = new Point(8, height - 8 - prevMovButton.Height);
            nextMovButton.Size = new Size(40, 40);
            // The Y position uses prevMovButton's height so both movement buttons sit on the same
            // bottom row.
            nextMovButton.Location = new Point(width - 8 - nextMovButton.Width, height - 8 - prevMovButton.Height);
            titleLabel.Location = new Point(8, 8);
            // Leaves 8 px at each edge and beside each button, e.g. width 361 gives 361 - 32 - 40
            // - 40 = 249 px.
            musicInfoLabel.Size = new Size(width - 32 - prevMovButton.Width - nextMovButton.Width, nextMovButton.Height);
            musicInfoLabel.Location = new Point(prevMovButton.Width + 16, prevMovButton.Location.Y);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            width = this.ClientSize.Width;
            height = this.ClientSize.Height;
            rearrangeLayout();
        }

        public void setMusicTitle(String title)
        {
            musicInfoLabel.Text = title;
        }

        /// <summary>
        /// Handlers receive the clicked inner button as sender, not this control.
        /// </summary>
        public event EventHandler prevCB, nextCB, stretchCB;

        private void stretchButton_Click(object sender, EventArgs e)
        {
            if (stretchCB != null)
            {
                stretchCB(sender, e);
            }
        }

        private void prevMovButton_Click(object sender, EventArgs e)
        {
            if (prevCB != null)
            {
                prevCB(sender, e);
            }
        }

        private void nextMovButton_Click(object sender, EventArgs e)
        {
            if (nextCB != null)
            {
                nextCB(sender, e);
            }
        }

        /// <summary>
        /// Only the stretch button's image changes; the caller owns the actual window state.
        /// </summary>
        public void setFullscreen(Boolean fullscreen)
        {
            if (fullscreen)
            {
                stretchButton.Image = global::TopPanelCtl.Properties.Resources.fullscreencrop2;
            }
            else
            {
                stretchButton.Image = global::TopPanelCtl.Properties.Resources.fullscreencrop1;
            }
        }

    }
}
