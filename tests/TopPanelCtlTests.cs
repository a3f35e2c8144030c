/*
 * Tests the top panel control on its own: its three buttons raise their events in click order, the
 * title label takes the text it is given, the full-screen state swaps the stretch button's image,
 * and a resize keeps the buttons on the right edge with the title between them.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Concerto.Tests
{
    public class TopPanelCtlTests
    {
        [Fact]
        public void ButtonsTitleFullscreenAndLayout()
        {
            var panel = new TopPanelCtl.TopPanelCtl();
            using (Ui.Host(panel))
            {
                string raised = "";
                panel.stretchCB += (s, e) => raised += "stretch ";
                panel.prevCB += (s, e) => raised += "prev ";
                panel.nextCB += (s, e) => raised += "next ";
                foreach (string b in new[] { "stretchButton", "prevMovButton", "nextMovButton" })
                    Ui.Get<Button>(panel, b).PerformClick();
                Assert.Equal("stretch prev next ", raised);

                panel.setMusicTitle("Movement II");
                Assert.Equal("Movement II", Ui.Get<Label>(panel, "musicInfoLabel").Text);

                var stretch = Ui.Get<Button>(panel, "stretchButton");
                Color normal = Ui.Pixel(stretch.Image);
                panel.setFullscreen(true);
                Assert.NotEqual(normal, Ui.Pixel(stretch.Image));
                panel.setFullscreen(false);
                Assert.Equal(normal, Ui.Pixel(stretch.Image));

                panel.Size = new Size(400, 130);
                // At 400 by 130 the stretch button sits 46 px from the right edge, the next button
                // 48 px from the right and bottom edges, and the title spans x 56 to 344.
                Assert.Equal(new Point(354, 8), stretch.Location);
                Assert.Equal(new Point(352, 82), Ui.Get<Button>(panel, "nextMovButton").Location);
                Assert.Equal(new Rectangle(56, 82, 288, 40), Ui.Get<Label>(panel, "musicInfoLabel").Bounds);
            }
        }
    }
}
