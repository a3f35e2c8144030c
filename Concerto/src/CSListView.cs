/*
 * Extends the stock ListView so chosen columns show centred check boxes, drawn from each cell's
 * text, and reports clicks and scrolling as events. AddCheckedSubItem appends the cell and records
 * its column index in checkColumns. The draw and click overrides then check that list for every
 * row. A click hit-tests the row, flips the cell's text through SetCheck, which repaints, and then
 * notifies ContentClick subscribers. WndProc raises Scroll after the base control has handled
 * scroll-bar and wheel messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Concerto
{
    /// <summary>
    /// A ListView with check cells: a cell added by AddCheckedSubItem holds "b" when ticked and ""
    /// when not, and is drawn as a check box. A click on a row toggles the check cell it hit,
    /// then raises ContentClick.
    /// </summary>
    public class CSListView : ListView
    {
        public delegate void ListViewContentClickHandler(object sender, ListViewContentClickEventArgs e);

        public class ListViewContentClickEventArgs : EventArgs
        {
            public ListViewItem Item;
            public int ColumnIndex;

            public ListViewContentClickEventArgs(ListViewItem item, int columnIndex)
            {
                Item = item;
                ColumnIndex = columnIndex;
            }
        }

        private const string CHECKED = "b";
        private const int WM_HSCROLL = 0x0114;
        private const int WM_VSCROLL = 0x0115;
        private const int WM_MOUSEWHEEL = 0x020A;
        /// <summary>
        /// Column indexes drawn as check boxes in every row. One call to AddCheckedSubItem makes
        /// that column a check column for all rows, and duplicates are never stored.
        /// </summary>
        private List<int> checkColumns = new List<int>();

        public event ListViewContentClickHandler ContentClick;
        public event EventHandler Scroll;

        public CSListView()
        {
            this.OwnerDraw = true;
        }

        public void AddCheckedSubItem(ListViewItem item, bool check)
        {
            // The index is the count before the add, and the item text counts as cell 0: an item
            // with text and two cells has Count 3, so the new cell is column 3.
            if (!checkColumns.Contains(item.SubItems.Count))
                checkColumns.Add(item.SubItems.Count);
            item.SubItems.Add(check ? CHECKED : "");
        }

        public bool IsChecked(ListViewItem.ListViewSubItem subItem)
        {
            return subItem.Text == CHECKED;
        }

        public void SetCheck(ListViewItem item, int column, bool check)
        {
            item.SubItems[column].Text = check ? CHECKED : "";
            Invalidate();
        }

        /// <summary>
        /// With OwnerDraw on, headers are owner drawn too, so setting DrawDefault hands them back
        /// to the stock renderer.
        /// </summary>
        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            if (!checkColumns.Contains(e.ColumnIndex))
            {
                e.DrawDefault = true;
                return;
            }
            e.DrawBackground();
            Size box = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.UncheckedNormal);
            // Centres the glyph in the cell: a cell 60 wide at left 100, with a glyph 13 wide,
            // puts the glyph at x = 100 + 23 = 123.
            Point at = new Point(e.Bounds.Left + (e.Bounds.Width - box.Width) / 2, e.Bounds.Top + (e.Bounds.Height - box.Height) / 2);
            CheckBoxRenderer.DrawCheckBox(e.Graphics, at, IsChecked(e.SubItem) ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ListViewHitTestInfo hit = HitTest(e.Location);
            if (hit.Item == null || hit.SubItem == null)
                return;
            int column = hit.Item.SubItems.IndexOf(hit.SubItem);
            if (checkColumns.Contains(column))
                SetCheck(hit.Item, column, !IsChecked(hit.SubItem));
            // ContentClick fires for any column hit, not only check columns, and it fires after
            // any toggle, so handlers see the new state.
            if (ContentClick != null)
                ContentClick(this, new ListViewContentClickEventArgs(hit.Item, column));
        }

        protected override void WndProc(ref Message m)
        {
            // The base call runs first, so the list has handled the message before Scroll handlers
            // run.
            base.WndProc(ref m);
            if ((m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL || m.Msg == WM_MOUSEWHEEL) && Scroll != null)
                Scroll(this, EventArgs.Empty);
        }
    }
}
