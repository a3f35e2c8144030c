/*
 * Checks the curve dialog: which .cv files it lists, how ticking rows and the number box assign
 * load numbers, the checks OK makes, and deleting and importing curves. It also checks the
 * PercentageCurve editing calls. Curves writes three valid 8-bar curves and four malformed files.
 * Row finds a row by its name in column 3, Click sends a click into one cell, and CurvePixels
 * counts the RoyalBlue pixels that TempoMapCtl draws the active curve with.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Concerto.Tests
{
    public class CurveLoadDialogTests
    {
        static string Curve(string folder, string name, int nBar, string desc = "")
        {
            string file = Path.Combine(folder, name + ".cv");
            // A description line comes first, then the bar count and the number of segments, then
            // one segment per line as start bar, end bar, start percent and end percent. Here the
            // tempo rises from 100 to 120 up to bar 4 and falls back by the last bar.
            File.WriteAllText(file, desc + "\n" + nBar + " 2\n0 4 100 120\n4 " + nBar + " 120 100\n");
            return file;
        }

        static string Curves()
        {
            string folder = Wav.Folder("curves");
            Curve(folder, "a", 8, "Slow start");
            Curve(folder, "b", 8);
            Curve(folder, "c", 8);
            // Each of these breaks the format: words instead of numbers, no bar line, one number
            // only, or fewer segment lines than announced. None of them may be listed.
            File.WriteAllText(Path.Combine(folder, "broken.cv"), "bad\nx y\n");
            File.WriteAllText(Path.Combine(folder, "short.cv"), "no bars\n");
            File.WriteAllText(Path.Combine(folder, "onenumber.cv"), "one number\n8\n");
            File.WriteAllText(Path.Combine(folder, "fewlines.cv"), "few lines\n8 2\n0 4 100 120\n");
            return folder + "/";
        }

        static ListViewItem Row(CSListView list, string name)
        {
            return list.Items.Cast<ListViewItem>().Single(i => i.SubItems[3].Text == name);
        }

        static void Click(CSListView list, ListViewItem row, int column)
        {
            Rectangle cell = row.SubItems[column].Bounds;
            // Column 0 is clicked near its left edge; other columns are clicked at their centre.
            int x = column == 0 ? cell.Left + 2 : cell.Left + cell.Width / 2;
            Ui.Call(list, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, x, cell.Top + cell.Height / 2, 0));
        }

        static int CurvePixels(Control map)
        {
            using (var bmp = new Bitmap(map.Width, map.Height))
            {
                map.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                int n = 0;
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() == Color.RoyalBlue.ToArgb()) n++;
                return n;
            }
        }

        static string[] Numbers(CSListView list, params string[] names)
        {
            return names.Select(n => Row(list, n).SubItems[2].Text).ToArray();
        }

        [Fact]
        public void ListsTicksNumbersAndReturnsTheChosenCurves()
        {
            string folder = Curves();
            var dialog = new CurveLoadDialog(folder, 8);
            DialogResult result = DialogResult.None;
            Ui.Answer(() => result = dialog.ShowDialog(), DialogResult.OK, f =>
            {
                var list = Ui.Get<CSListView>(dialog, "csListView1");
                var map = Ui.Get<TempoMapCtl>(dialog, "tempoMapCtl1");
                Assert.Equal(3, dialog.getItemCount());
                ListViewItem a = Row(list, "a");
                Assert.Equal("Slow start", a.SubItems[4].Text);
                // Column 5 starts with the file's last-write date.
                Assert.StartsWith(File.GetLastWriteTime(folder + "a.cv").ToShortDateString(), a.SubItems[5].Text);

                // A click on a row shows its curve and ticks it with the next number.
                Assert.Equal(0, CurvePixels(map));
                a.Selected = true;
                Click(list, a, 3);
                Assert.True(CurvePixels(map) > 0);
                // A ticked row shows "b" in column 1, and the final check finds the chosen rows by
                // that text.
                Assert.Equal("b", a.SubItems[1].Text);
                Click(list, Row(list, "b"), 1);
                Click(list, Row(list, "c"), 1);
                Assert.Equal(new[] { "1", "2", "3" }, Numbers(list, "a", "b", "c"));
                Click(list, Row(list, "b"), 1);
                // Ticking numbers the rows in order; unticking b frees 2, and c moves down to it.
                Assert.Equal(new[] { "1", "", "2" }, Numbers(list, "a", "b", "c"));

                // The number box offers 1 to 6 less the numbers of the other rows.
                Click(list, Row(list, "c"), 2);
                var box = Ui.Get<ComboBox>(dialog, "idAssignBox");
                Assert.True(box.Visible);
                // a holds 1, so 2 to 6 remain.
                Assert.Equal(new[] { "2", "3", "4", "5", "6" }, box.Items.Cast<string>());
                box.SelectedItem = "5";
                // Enter commits the choice and hides the box.
                Ui.Call(box, "OnKeyUp", new KeyEventArgs(Keys.Enter));
                Assert.False(box.Visible);
                Assert.Equal(new[] { "1", "", "5" }, Numbers(list, "a", "b", "c"));
                // Once numbered by hand, ticking asks for a number and unticking leaves the others.
                Click(list, Row(list, "b"), 1);
                Assert.True(box.Visible);
                // With a at 1 and c at 5, b is offered 2, 3, 4 and 6. OnLeave then commits the
                // choice just as Enter does.
                Assert.Equal(new[] { "2", "3", "4", "6" }, box.Items.Cast<string>());
                box.SelectedItem = "2";
                Ui.Call(box, "OnLeave", EventArgs.Empty);
                Click(list, Row(list, "a"), 1);
                // Unticking a clears only its own number, and c keeps 5.
                Assert.Equal(new[] { "", "2", "5" }, Numbers(list, "a", "b", "c"));
                // Scrolling the list ends an edit too.
                Click(list, Row(list, "c"), 2);
                Assert.True(box.Visible);
                // 0x020A is the Windows mouse-wheel message, and -120 in the high word of wParam
                // is one notch down.
                Ui.Call(list, "WndProc", Message.Create(list.Handle, 0x020A, (IntPtr)(-120 << 16), IntPtr.Zero));
                Assert.False(box.Visible);
                Ui.Get<Button>(dialog, "okButton").PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            var chosen = Enumerable.Range(0, dialog.getItemCount()).Where(i => dialog.getItem(i).SubItems[1].Text == "b");
            // b and c are the rows ticked at OK, and getFilename gives their full paths.
            Assert.Equal(new[] { folder + "b.cv", folder + "c.cv" }, chosen.Select(dialog.getFilename).OrderBy(n => n));
        }

        [Fact]
        public void OkKeepsTheDialogOpenUntilTheNumbersAreRight()
        {
            var dialog = new CurveLoadDialog(Curves(), 8);
            dialog.Show();
            var list = Ui.Get<CSListView>(dialog, "csListView1");
            var ok = Ui.Get<Button>(dialog, "okButton");
            // Each failing OK shows one message and keeps the dialog open. The three failures are
            // nothing ticked, a ticked row without a number, and two rows with the same number.
            Assert.Equal(new[] { "Please check the curves to load." }, Ui.Answer(ok.PerformClick));
            // The tick and the number cells are set directly, without the number box.
            list.SetCheck(Row(list, "a"), 1, true);
            Assert.Equal(new[] { "Index not selected!" }, Ui.Answer(ok.PerformClick));
            Row(list, "a").SubItems[2].Text = "1";
            list.SetCheck(Row(list, "c"), 1, true);
            Row(list, "c").SubItems[2].Text = "1";
            Assert.Equal(new[] { "Duplicate index!" }, Ui.Answer(ok.PerformClick));
            Assert.Equal(DialogResult.None, dialog.DialogResult);
            Row(list, "c").SubItems[2].Text = "2";
            Assert.Empty(Ui.Answer(ok.PerformClick));
            // With distinct numbers, OK closes with no message.
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            dialog.Dispose();
        }

        [Fact]
        public void DeletesAfterAskingAndImportsCurvesOfTheSameBarCount()
        {
            string folder = Curves(), source = Wav.Folder("import");
            var dialog = new CurveLoadDialog(folder, 8);
            dialog.Show();
            var list = Ui.Get<CSListView>(dialog, "csListView1");
            var delete = Ui.Get<Button>(dialog, "deleteButton");
            Row(list, "a").Selected = true;
            Assert.Equal(new[] { "Are you sure?" }, Ui.Answer(delete.PerformClick, DialogResult.No));
            Assert.True(File.Exists(folder + "a.cv"));
            Row(list, "a").Selected = true;
            Ui.Answer(delete.PerformClick, DialogResult.Yes);
            Assert.False(File.Exists(folder + "a.cv"));
            // Deleting removes both the file and its row.
            Assert.Equal(2, dialog.getItemCount());

            var import = Ui.Get<Button>(dialog, "importBtn");
            // Ui.FileDialog answers the open-file dialog with the given file. d has 8 bars, like
            // the dialog, so it is copied in and listed.
            Ui.Answer(import.PerformClick, DialogResult.OK, Ui.FileDialog(Curve(source, "d", 8)));
            Assert.True(File.Exists(folder + "d.cv"));
            Assert.Equal("d", Row(list, "d").SubItems[3].Text);
            // e has 4 bars against the dialog's 8 and is refused as invalid. Importing d a second
            // time clashes with the copy already in the folder.
            Assert.Contains("Ignore e.cv, invalid curve! ", Ui.Answer(import.PerformClick, DialogResult.OK, Ui.FileDialog(Curve(source, "e", 4))));
            Assert.Contains("Ignore d.cv, filename conflict! ", Ui.Answer(import.PerformClick, DialogResult.OK, Ui.FileDialog(Path.Combine(source, "d.cv"))));
            Assert.Equal(3, dialog.getItemCount());
            // The refused file was not copied.
            Assert.False(File.Exists(folder + "e.cv"));
            dialog.Dispose();
        }

        [Fact]
        public void EditingCallsKeepTheCurveContinuous()
        {
            var pc = new PercentageCurve();
            // init(8) gives one segment over bars 0 to 8 at 100 percent, and its end is then
            // raised to 120.
            pc.init(8);
            pc.pCurveValEnd[0] = 120;
            // Cuts at the very start or end of the curve are refused.
            Assert.False(pc.cutLine(0));
            Assert.False(pc.cutLine(8));
            // Cutting at bar 2 interpolates 100 + 20 * 2 / 8 = 105 and joins both halves there.
            Assert.True(pc.cutLine(2));
            Assert.Equal(new[] { 0f, 2f, 2f, 8f }, new[] { pc.pCurveSt[0], pc.pCurveEnd[0], pc.pCurveSt[1], pc.pCurveEnd[1] });
            Assert.Equal(new[] { 100f, 105f, 105f, 120f }, new[] { pc.pCurveValSt[0], pc.pCurveValEnd[0], pc.pCurveValSt[1], pc.pCurveValEnd[1] });
            // cutLineSt inserts a zero-length segment, which removeLine takes out again.
            pc.cutLineSt(2);
            Assert.Equal(3, pc.cnt);
            Assert.Equal(pc.pCurveSt[1], pc.pCurveEnd[1]);
            pc.removeLine(1);
            Assert.Equal(2, pc.cnt);
            // With -1, checkCutLine cuts nothing and returns 0. With segment 1 and bars 4 and 6,
            // it cuts 2..8 into three and returns 3, with 105 + 15 * 2 / 6 = 110 at bar 4.
            Assert.Equal(0, pc.checkCutLine(-1, 4, 6));
            Assert.Equal(3, pc.checkCutLine(1, 4, 6));
            Assert.Equal(new[] { 2f, 4f, 6f }, new[] { pc.pCurveSt[1], pc.pCurveSt[2], pc.pCurveSt[3] });
            Assert.Equal(110f, pc.pCurveValEnd[1], 3);
            Assert.Equal(110f, pc.pCurveValSt[2], 3);
            // Merging joins 4..6 and 6..8 into one segment 4..8 that ends at 120.
            pc.mergeLines(2, 3);
            Assert.Equal(3, pc.cnt);
            Assert.Equal(new[] { 4f, 8f, 120f }, new[] { pc.pCurveSt[2], pc.pCurveEnd[2], pc.pCurveValEnd[2] });

            // Moves start from the copies saved before a drag; values stay within 40 to 160.
            pc.pCurveValSt[2] = 110;
            pc.pCurveStT[2] = 4; pc.pCurveEndT[2] = 8; pc.pCurveValStT[2] = 110; pc.pCurveValEndT[2] = 120;
            // With 1, only the end value moves, from its saved 120 by 10. With -1 below, only the
            // start moves, from 110 to 100, and the end keeps 130.
            pc.shiftLine(2, 1, 10);
            Assert.Equal(new[] { 110f, 130f }, new[] { pc.pCurveValSt[2], pc.pCurveValEnd[2] });
            pc.shiftLine(2, -1, -10);
            Assert.Equal(new[] { 100f, 130f }, new[] { pc.pCurveValSt[2], pc.pCurveValEnd[2] });
            // Moving the whole segment by 1 bar and 60 percent from the saved copies gives bars 5
            // to 9 and values 170 and 180, both clamped to 160.
            pc.moveLine(2, 0, 1f, 60f, 0, 8, -1, 0f);
            Assert.Equal(new[] { 5f, 9f, 160f, 160f }, new[] { pc.pCurveSt[2], pc.pCurveEnd[2], pc.pCurveValSt[2], pc.pCurveValEnd[2] });
            // Moving only the start by -100 clamps 110 - 100 = 10 up to 40, and the start bar
            // comes out as 7, the last argument. The end keeps 9 and 160.
            pc.moveLine(2, -1, 0f, -100f, 0, 8, 1, 7f);
            Assert.Equal(new[] { 7f, 9f, 40f, 160f }, new[] { pc.pCurveSt[2], pc.pCurveEnd[2], pc.pCurveValSt[2], pc.pCurveValEnd[2] });

            // Raising a stretch cuts the segment at its bounds and raises only the inside.
            var q = new PercentageCurve();
            q.init(8);
            // Raising the stretch from bar 2 to 5 at position 3 by 10 cuts the single segment at 2
            // and 5 and lifts only the middle part to 110.
            q.moveLine(3f, 10f, 2, 5);
            Assert.Equal(3, q.cnt);
            Assert.Equal(new[] { 100f, 110f, 110f, 100f }, new[] { q.pCurveValEnd[0], q.pCurveValSt[1], q.pCurveValEnd[1], q.pCurveValSt[2] });
            // A position on the end bound lies outside the stretch: nothing is raised.
            q = new PercentageCurve();
            q.init(8);
            q.moveLine(5f, 10f, 2, 5);
            // The curve is still cut in three, but the part after bar 5 stays at 100.
            Assert.Equal(3, q.cnt);
            Assert.Equal(new[] { 100f, 100f }, new[] { q.pCurveValSt[2], q.pCurveValEnd[2] });
        }
    }
}
