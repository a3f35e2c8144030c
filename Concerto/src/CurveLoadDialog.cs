/*
 * Lets the user pick tempo curves from the .cv files in a directory and give each picked curve a
 * bin number from 1 to 6. Loading reads each file into the pc array and adds a list row for each
 * file that parses, whose hidden last column holds the curve's index in pc; the tempo map shows
 * the clicked row's curve. Clicks on the check or bin columns either renumber bins automatically
 * through arrangeID or, once the drop-down editor has been opened, let the user pick bins by hand
 * through StartEdit and EndEdit. OK closes the dialog only when checked rows exist and carry
 * distinct bins; callers then read rows through getItemCount, getItem and getFilename.
 */
using System;
using System.Windows.Forms;

namespace Concerto
{
    public partial class CurveLoadDialog : Form
    {
        /// <summary>
        /// Directory holding the .cv files; importBtn_Click appends a bare file name to it, so it
        /// is expected to end with a separator.
        /// </summary>
        private string path;
        /// <summary>
        /// Curves parsed from the directory, indexed by the number stored in each row's hidden
        /// column 6.
        /// </summary>
        private PercentageCurve[] pc;        
        /// <summary>
        /// False means bins are numbered automatically by arrangeID; StartEdit sets it, switching
        /// check clicks to manual editing until no row is checked any more.
        /// </summary>
        private bool indexEditFlag = false;
        /// <summary>
        /// Bar count that imported files must match.
        /// </summary>
        private int nbar;
        /// <summary>
        /// Armed when the selection changes so the next content click can check the newly selected
        /// row.
        /// </summary>
        private bool toAutoCheckOnClick;
        /// <summary>
        /// Sub-item currently covered by the drop-down editor; EndEdit writes the chosen bin into
        /// it and clears it.
        /// </summary>
        ListViewItem.ListViewSubItem sub;
        private int lastSelectedItem;     
        private CSListView csListView1;
        private ColumnHeader dummyHeader;
        private ColumnHeader loadHeader;
        private ColumnHeader idHeader;
        private ColumnHeader titleHeader;
        private ColumnHeader descHeader;
        private ColumnHeader dateHeader;
        private TempoMapCtl tempoMapCtl1;
        private Button backButton;
        private Button okButton;
        private ComboBox idAssignBox;
        private ColumnHeader hidHeader;
        private Button deleteButton;
        private Button importBtn;
        private OpenFileDialog importFileDialog;
      
        public CurveLoadDialog(string p, int n)
        {            
            // Stored before InitializeComponent, since the Load handler that reads them runs only
            // after construction.
            path = p;
            nbar = n;
            InitializeComponent();          		
        }
        private void CurveLoadDialog_Load(object sender, EventArgs e)
        {
            tempoMapCtl1.prepareLayout();
            loadFileList();
        }
        private void csListView1_ContentClick(object sender, CSListView.ListViewContentClickEventArgs e)
        {            
            
            // Column 6 holds the pc index, so any click first makes that row's curve the active
            // one in the tempo map.
            if (tempoMapCtl1.setActiveCurve(int.Parse(csListView1.Items[e.Item.Index].SubItems[6].Text)))
                tempoMapCtl1.zoomToAll();

            // Column 1 is the check column, treated as checked when its text is "b"; column 2 is
            // the bin column, editable only on checked rows.
            if (e.ColumnIndex == 2 && csListView1.Items[e.Item.Index].SubItems[1].Text == "b") {
                StartEdit(e.Item, e.ColumnIndex);                                        
            }
            else if (e.ColumnIndex == 1 && !indexEditFlag) {
                arrangeID(e.Item.Index);            
            }
            else if (e.ColumnIndex == 1 && indexEditFlag)
            {
                // In manual mode an unchecked row loses its bin, and automatic numbering resumes
                // only once every row is unchecked.
                if (csListView1.Items[e.Item.Index].SubItems[1].Text.Equals(""))
                {
                    csListView1.Items[e.Item.Index].SubItems[2].Text = "";
                    for (int i = 0; i < csListView1.Items.Count; i++)
                    {
                        if(!csListView1.Items[i].SubItems[1].Text.Equals(""))
                            return;
                    }
                    indexEditFlag = false;
                }
                else
                {
                    // Opening the editor on column 2 lets the user choose the newly checked row's
                    // bin.
                    StartEdit(e.Item, 2);
                }
            }
            else if (toAutoCheckOnClick && !csListView1.IsChecked(csListView1.Items[lastSelectedItem].SubItems[1])) {
                
                // A click elsewhere on a row just selected and still unchecked checks it and gives
                // it a bin as if its check box had been clicked.
                toAutoCheckOnClick = false;
                csListView1.SetCheck(csListView1.Items[lastSelectedItem],1,true);
                if (indexEditFlag) {                    
                    StartEdit(e.Item, 2);
                }
                else {                                        
                    arrangeID(e.Item.Index);
                }
            }
         }
        /// <summary>
        /// Maps a list row to its curve's file through the hidden pc index, so it stays correct
        /// even when rows and pc slots differ in order.
        /// </summary>
        public string getFilename(int id)
        {
            int pcIndex = int.Parse(csListView1.Items[id].SubItems[6].Text);
            return pc[pcIndex].filename;
        }
        /// <summary>
        /// In automatic mode bins stay packed as 1..n over the checked rows; e.g. with rows on bins
        /// 1, 2 and 3, unchecking the row on 2 clears it and moves the row on 3 down to 2.
        /// </summary>
        private void arrangeID(int cid)
        {
            int j;
            if (csListView1.Items[cid].SubItems[1].Text.Equals("b")) {
                // A newly checked row takes the count of checked rows, itself included, so with
                // two rows already on 1 and 2 it gets 3.
                int c = 0;
                for (j = 0; j < csListView1.Items.Count; j++)
                {
                    if (csListView1.Items[j].SubItems[1].Text.Equals("b"))
                        ++c;
                }
                csListView1.Items[cid].SubItems[2].Text = c.ToString();
                return;
            }
            // Relies on the unchecked row still holding its numeric bin from when it was checked.
            int id = short.Parse(csListView1.Items[cid].SubItems[2].Text);
            for (j = 0; j < csListView1.Items.Count; j++) {
                if (j == cid) {
                    csListView1.Items[j].SubItems[2].Text = "";
                }
                else {
                    if (csListView1.Items[j].SubItems[1].Text.Equals("b") && id < short.Parse(csListView1.Items[j].SubItems[2].Text)) {
                        csListView1.Items[j].SubItems[2].Text = (short.Parse(csListView1.Items[j].SubItems[2].Text) - 1).ToString();
                    }
                }
            }
        }
        public int getItemCount() {
            return csListView1.Items.Count;
        }
        public ListViewItem getItem(int id) {
            return csListView1.Items[id];
        }
        /// <summary>
        /// Rebuilds the list and pc from disk; called on load, after a delete and after an import
        /// that copied something.
        /// </summary>
        private void loadFileList() {
            csListView1.Items.Clear();
            checkDir();
            string[] fileList;
            fileList = System.IO.Directory.GetFiles(path, "*.cv");
            pc = new PercentageCurve[fileList.Length];
            int i = 0;
            // i advances only when a file parses, so a file that fails leaves its slot to be
            // reused by the next file and row numbers match pc indices of the good curves.
            foreach (string filename in fileList) {
                if (loadCurve(i, filename))
                {
                    addItem(false, "", pc[i].name, pc[i].desc, pc[i].date, i.ToString());
                    i++;
                }                
            }
            // The bar count of the first curve is passed to the tempo map, and -1 leaves no curve
            // active until a row is clicked.
            if (i != 0)
            {
                tempoMapCtl1.passCurves(pc.Length, pc, pc[0].nBar);
                tempoMapCtl1.setActiveCurve(-1);
            }
        }
        /// <summary>
        /// Sub-items in order: check (0 and 1 through AddCheckedSubItem), bin 2, title 3,
        /// description 4, date 5, pc index 6, matching the column headers.
        /// </summary>
        private void addItem(bool check, string id, string title, string desc, string date, string hid) {
            ListViewItem newItem = new ListViewItem();
            csListView1.AddCheckedSubItem(newItem, check);
            newItem.SubItems.Add(id);      
            newItem.SubItems.Add(title);
            newItem.SubItems.Add(desc);    
            newItem.SubItems.Add(date);
            newItem.SubItems.Add(hid);
            csListView1.Items.Add(newItem);
        }              
        private void checkDir()
        {
            System.IO.DirectoryInfo myDirectory;
            myDirectory = new System.IO.DirectoryInfo(path);
            if (!myDirectory.Exists) myDirectory.Create();
        }
        private string toShortFileName(string path)
        {
            // Strips directory and extension, e.g. "dir/slow.rit.cv" gives "slow.rit"; LastIndexOf
            // keeps inner dots.
            path = System.IO.Path.GetFileName(path);
            int id = path.LastIndexOf(".");
            path = path.Substring(0, id);
            return path;            
        }
        private bool loadCurve(int i, string filename) {

            this.checkDir();
            
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
            if (!fileInfo.Exists) return false;
            
            System.IO.StreamReader strIn = new System.IO.StreamReader(filename);
            
            try{
                pc[i] = new PercentageCurve();
                pc[i].setFilename(filename);
                // Date column text comes from the file's last write time, not from its contents.
                pc[i].setDate(fileInfo.LastWriteTime.ToShortDateString() + " " + fileInfo.LastWriteTime.ToShortTimeString());
                pc[i].setName(toShortFileName(filename));
                pc[i].setDesc(strIn.ReadLine());
                
                int j;
                string str = strIn.ReadLine();
                // A file with only a description line is rejected.
                if (str == null) {
                    strIn.Close();
                    return false;
                }
                string[] strarr = str.Split(" ".ToCharArray());
                
                pc[i].nBar = int.Parse(strarr[0]);
                pc[i].cnt = int.Parse(strarr[1]);

                for (j = 0; j < pc[i].cnt; j++) {
                    str = strIn.ReadLine();
                    strarr = str.Split(" ".ToCharArray());
                    pc[i].pCurveSt[j] = (float)double.Parse(strarr[0]);
                    pc[i].pCurveEnd[j] = (float)double.Parse(strarr[1]);
                    pc[i].pCurveValSt[j] = (float)double.Parse(strarr[2]);
                    pc[i].pCurveValEnd[j] = (float)double.Parse(strarr[3]);
                }
                strIn.Close();

            }
            catch (System.FormatException)
            {
                strIn.Close();
                return false;
            }
            catch (System.IO.IOException)
            {
                strIn.Close();
                return false;
            }
            catch (System.Exception)
            {
                strIn.Close();
                return false;
            }
            return true;
        }
        private void StartEdit(ListViewItem item, int id) {
            
            // Border width shifts the overlay so it lines up with the cell inside the list's
            // frame.
            int edge = 0;
            if (csListView1.BorderStyle == BorderStyle.FixedSingle)  edge = 1;
            else if (csListView1.BorderStyle == BorderStyle.Fixed3D) edge = 2;
                        
            sub = item.SubItems[id];
            int w = sub.Bounds.Width;            
            int h = sub.Bounds.Height;
            // Sub-item bounds are relative to the list, so the list's own position is added to
            // place the combo box on the form.
            int x = edge + csListView1.Left + sub.Bounds.Left;
            int y = csListView1.Top + sub.Bounds.Top;

            // Bounds of sub-item 0 span the whole row in WinForms, so the first column's width is
            // used instead.
            if (id == 0) w = csListView1.Columns[0].Width;

            idAssignBox.Location = new System.Drawing.Point(x, y);
            idAssignBox.Size = new System.Drawing.Size(w, h);
            initIDAssignBox(sub.Text);
            // An empty bin preselects the lowest free bin, when any is free.
            if (sub.Text.Equals("")) {
                if(idAssignBox.Items.Count != 0)
                    idAssignBox.Text = (string)idAssignBox.Items[0];
            }
            else
            {
                idAssignBox.Text = sub.Text;
            }
            idAssignBox.Visible = true;
            idAssignBox.BringToFront();
            idAssignBox.Select();
            idAssignBox.SelectAll();
            // Opening the editor once switches the dialog to manual bin assignment.
            indexEditFlag = true;            
            
        }
        /// <summary>
        /// Offers bins 1 to 6 that no row holds, plus the current value t so a row can keep its own
        /// bin; e.g. rows on 1 and 3, editing the row on 3, gives 2, 3, 4, 5, 6.
        /// </summary>
        private void initIDAssignBox(string t) {

            idAssignBox.Items.Clear();
            
            for (int i = 1; i <= 6; i++) {

                int j;
                for (j = 0; j < csListView1.Items.Count; j++) {
                    if (csListView1.Items[j].SubItems[2].Text.Equals(i.ToString())) break;
                }
                if (j == csListView1.Items.Count || t.Equals(i.ToString())) 
                    idAssignBox.Items.Add(i.ToString());                
            }
        }
        /// <summary>
        /// Safe to call repeatedly: once sub is cleared, later calls only hide the box.
        /// </summary>
        private void EndEdit() {
            idAssignBox.Visible = false;
            if (sub != null) sub.Text = idAssignBox.Text;
            sub = null;
            idAssignBox.Text = "";
            
        }
        private void idAssignBox_SelectedIndexChanged(object sender, EventArgs e)
        {

        }      
        private void csListView1_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse press or scroll on the list commits the edit, since the overlay would
            // otherwise sit over the wrong cell.
            EndEdit();
        }
        private void csListView1_Scroll(object sender, EventArgs e)
        {
            EndEdit();
        }
        private void idAssignBox_Leave(object sender, EventArgs e)
        {
            EndEdit();
        }
        private void idAssignBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter commits the chosen bin.
            if (e.KeyCode == Keys.Enter || e.KeyCode==Keys.Return) EndEdit();
        }
        private void okButton_Click(object sender, EventArgs e)
        {
            
            // check if all curves were labeled 

            int i, j;
            bool anyChecked = false;

            for (i = 0; i < csListView1.Items.Count; i++) {
                if (csListView1.Items[i].SubItems[1].Text.Equals("b")) {
                    if (csListView1.Items[i].SubItems[2].Text.Equals("")) {                        
                        MessageBox.Show("Index not selected!", "Warning",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // okButton has no DialogResult of its own, so None keeps the dialog open
                        // and OK at the end closes it.
                        DialogResult = DialogResult.None;                        
                        return;
                    }
                    else {
                        // Comparing with every earlier row is enough because unchecked rows
                        // normally hold an empty bin.
                        for (j = 0; j < i; j++) {                            
                            if (csListView1.Items[i].SubItems[2].Text.Equals(csListView1.Items[j].SubItems[2].Text))
                            {
                                MessageBox.Show("Duplicate index!", "Warning", 
                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                DialogResult = DialogResult.None;
                                return;                                 
                            }
                        }                        
                    }
                    anyChecked = true;                    
                }
            }

            // At least one checked row is required.
            if (!anyChecked) {                
                MessageBox.Show("Please check the curves to load.", "Information",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.None;
                return;
            }

            DialogResult = DialogResult.OK;
        }
        private void csListView1_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (csListView1.SelectedItems.Count == 0)
            {
                deleteButton.Enabled = false;
                return;
            }

            deleteButton.Enabled = true;

            // MultiSelect is off, so at most one row is selected.
            lastSelectedItem = csListView1.SelectedIndices[0];
            toAutoCheckOnClick = true;
    
        }
        private void deleteButton_Click(object sender, EventArgs e) {

            // Deletes the curve files on disk after confirmation.
            DialogResult answer = MessageBox.Show("Are you sure?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer == DialogResult.No) {
                // On No the selection and focus go back to the list so Delete stays usable.
                csListView1.Items[lastSelectedItem].Selected = true;
                csListView1.Select();
                return;
            }
            for (int i = 0; i < csListView1.SelectedItems.Count; i++)            
                System.IO.File.Delete(this.getFilename(csListView1.SelectedIndices[i]));
            
            // Reloading rebuilds pc and the row indices, so lastSelectedItem is stale and Delete
            // is disabled until a new selection.
            loadFileList();
            deleteButton.Enabled = false;
        }
        private void csListView1_Leave(object sender, EventArgs e) {
            
        }
        /// <summary>
        /// Reads the bar count from the first field of the second line, the same place loadCurve
        /// reads nBar; any failure returns -1.
        /// </summary>
        private int getNBar(string filename) {
            System.IO.StreamReader strIn = new System.IO.StreamReader(filename);
            try {
                strIn.ReadLine();
                string str = strIn.ReadLine();
                string[] strarr = str.Split(" ".ToCharArray());
                strIn.Close();
                return int.Parse(strarr[0]);
            }
            catch {    
            }
            strIn.Close();
            return -1;
        }
        private void importBtn_Click(object sender, EventArgs e)
        {
            bool copied = false;

	        // The dialog allows several files at once; each is checked and copied on its own.
	        if(importFileDialog.ShowDialog() == DialogResult.OK){
		        // open multiple files
		        foreach(string s in importFileDialog.FileNames){
			        
			        string shortFilename = System.IO.Path.GetFileName(s);
                    int n = this.getNBar(s);

                    // Files whose bar count differs from the one this dialog was opened with are
                    // skipped with a warning.
                    if (nbar != n) {
                        MessageBox.Show("Ignore "+shortFilename+", invalid curve! ", "Warning",
				                MessageBoxButtons.OK, MessageBoxIcon.Warning);                        
                    }
                    else {

                        try { // copy
                            // File.Copy without overwrite fails when the name already exists in
                            // the directory; that and any other copy failure are reported as a
                            // name conflict.
                            System.IO.File.Copy(s, path + shortFilename); copied = true;
                        }
                        catch {
                            MessageBox.Show("Ignore " + shortFilename + ", filename conflict! ", "Warning",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
		        }                	           
                // The list is rebuilt only if at least one file was copied.
                if (copied) this.loadFileList(); // refresh
	        }            
        }
        private void csListView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
       
        }
	}
}
