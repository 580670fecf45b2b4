/*
 * Edits one route node's name and its list of movement modes. The caller sets NodeInf_List,
 * NameNode, LAT and LOC before showing the window. On load, Load_Form copies each ListNodeInfo
 * into a row of ListModeDataTable, and the grid shows that table through a DataView, so Add and
 * Delete change the table and the grid follows. Save rebuilds NodeInf_Lst from the table rows,
 * marks one row as the selected mode, writes the first three rows to txtMode1 to txtMode3 and
 * copies the edited name back to NameNode. No closes with ExitFlg set instead and leaves the list
 * untouched.
 */
using RoboforkApp.DataModel;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace RoboforkApp
{
    public partial class EditNodeWindow : Window
    {
        /// <summary>
        /// Backs the grid through SourceDataView; its rows, not the entry fields, are what Save
        /// turns back into ListNodeInfo objects.
        /// </summary>
        public DataTable ListModeDataTable = new DataTable();
        public string txtMode;
        public string txtMode1;
        public string txtMode2;
        public string txtMode3;
        private DataView SourceDataView { get; set; }

        /// <summary>
        /// Stays false unless the No button closed the window, so after closing, _ExitFlg tells a
        /// cancel apart from a save.
        /// </summary>
        public bool ExitFlg = false;
        public List<ListNodeInfo> NodeInf_Lst = new List<ListNodeInfo>();

        public EditNodeWindow()
        {
            InitializeComponent();
        }

        public string _txtMode
        {
            set { txtMode = value; }
            get { return this.txtMode; }
        }
        public string _txtMode1
        {
            get { return this.txtMode1; }
        }
        public string _txtMode2
        {
            get { return this.txtMode2; }
        }
        public string _txtMode3
        {
            get { return this.txtMode3; }
        }
        public bool _ExitFlg
        {
            get { return this.ExitFlg; }
        }
        public List<ListNodeInfo> NodeInf_List
        {
            // The setter keeps the caller's list reference, so the Clear and Add calls in
            // NewDoBeginSave change that same list object.
            set { NodeInf_Lst = value; }
            get { return this.NodeInf_Lst; }
        }
        public string NameNode
        {
            get;
            set;
        }
        public string LAT
        {
            get;
            set;
        }
        public string LOC
        {
            get;
            set;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Load_Form();
        }
        /// <summary>
        /// Columns are added every time this runs, so it must run only once per window; a second
        /// call would fail on the duplicate column names.
        /// </summary>
        public void Load_Form()
        {
            int findIndex = -1;
            ListModeDataTable.Columns.Add("NO", typeof(int));
            ListModeDataTable.Columns.Add("MODE", typeof(string));
            ListModeDataTable.Columns.Add("SPEED", typeof(string));
            ListModeDataTable.Columns.Add("ANGLE", typeof(string));
            ListModeDataTable.Columns.Add("HIGHT", typeof(string));
            ListModeDataTable.Columns.Add("MODESELECTED", typeof(double)); // No user see this column

            if (NodeInf_Lst.Count > 0)
            {
                for (int i = 0; i < NodeInf_Lst.Count; i++)
                {
                    string Mode;
                    string Speed;
                    string Angle;
                    string Height;
                    int Selected;
                    Mode = NodeInf_Lst[i].Mode;
                    Speed = NodeInf_Lst[i].Speed.ToString();
                    Angle = NodeInf_Lst[i].Angle.ToString();
                    Height = NodeInf_Lst[i].Height.ToString();
                    Selected = NodeInf_Lst[i].ModeSelected;
                    // NO is a one-based position, so three nodes give rows numbered 1, 2 and 3;
                    // the numbers are turned into text to fit the string columns.
                    ListModeDataTable.Rows.Add((i + 1), Mode, Speed, Angle, Height, Selected);
                }
            }
            for (int i = 0; i < ListModeDataTable.Rows.Count; i++)
            {
                if (ListModeDataTable.Rows[i]["MODESELECTED"].ToString() == "1")
                {
                    findIndex = i;
                }
            }
            SourceDataView = new DataView(ListModeDataTable);
            ListEditNodeData.ItemsSource = SourceDataView;
            // The saved mode starts selected, so a save without a click keeps it.
            ListEditNodeData.SelectedIndex = findIndex;
            txtNameNode.Text = NameNode;
            txtNameNode.Focus();
            txtLAT.Content = LAT;
            txtLOC.Content = LOC;
            // The entry fields start with a blank mode and "0" for each number, values that
            // already pass checkFloat.
            cbMode.Text = "";
            txtSpeed.Text = "0";
            txtAngle.Text = "0";
            txtHight.Text = "0";
        }
        private void btnEditNode_Click(object sender, RoutedEventArgs e)
        {
            // Each case must match a button's Tag value in the XAML exactly; any other tag falls
            // through and does nothing.
            switch (((Button)sender).Tag.ToString())
            {
                case "ADDMODE":
                    // checkFloat accepts an empty string, so the blank check below is what stops
                    // an empty mode or speed; a blank angle or height can still get through.
                    if (checkFloat(txtSpeed.Text) == false || checkFloat(txtAngle.Text) == false || checkFloat(txtHight.Text) == false)
                    {
                        MessageBox.Show("Please Check Again!");
                        return;
                    }

                    if (cbMode.Text.Trim() == "" || txtSpeed.Text.Trim() == "")
                    {
                        MessageBox.Show("Please Check Again!");
                        return;
                    }
                    CreateMode();
                    clearField();
                    break;
                case "DELETEMODE":
                    DeleteMode();
                    break;
                case "No":
                    ExitFlg = true;
                    this.Close();
                    break;
                case "Save":
                    // Only the entry fields are checked here; the values that get saved come from
                    // the table rows.
                    if (checkFloat(txtSpeed.Text) == false || checkFloat(txtAngle.Text) == false || checkFloat(txtHight.Text) == false)
                    {
                        MessageBox.Show("Please Check Again!");
                        return;
                    }
                    NewDoBeginSave();
                    MessageBox.Show("Data is saved");
                    this.Close();
                    break;
            }
        }
        public void DeleteMode()
        {
            // With no grid selection the last row is removed; on an empty table the index becomes
            // -1 and nothing is removed.
            int selectedIndex = ListEditNodeData.SelectedIndex;
            if (selectedIndex < 0)
            {
                selectedIndex = ListModeDataTable.Rows.Count - 1;
            }
            if (selectedIndex < 0)
            {
                return;
            }
            ListModeDataTable.Rows[selectedIndex].Delete();
            // AcceptChanges takes the deleted row out of Rows, so the loop below sees only live
            // rows; a row that is only marked deleted would throw when its NO cell is written.
            ListModeDataTable.AcceptChanges();
            // Renumbers NO so it stays one-based with no gaps: deleting row 2 of 3 turns 1, 3 into
            // 1, 2.
            for (int i = 0; i < ListModeDataTable.Rows.Count; i++)
            {
                ListModeDataTable.Rows[i]["NO"] = i + 1;
            }
            ListModeDataTable.AcceptChanges();
        }
        public void CreateMode()
        {
            // A new row gets the next number, e.g. 3 when two rows exist, and ModeSelected 0; the
            // selected mode is decided only on save.
            int addNO = ListModeDataTable.Rows.Count;
            ListModeDataTable.Rows.Add((addNO + 1), cbMode.Text, txtSpeed.Text, txtAngle.Text, txtHight.Text, 0);
            ListModeDataTable.AcceptChanges();
        }
        public void NewDoBeginSave()
        {
            // The grid's selected row becomes the chosen mode, or the first row when nothing is
            // selected; every other row gets 0, so a non-empty table always yields exactly one
            // selected mode.
            int selectedIndex = ListEditNodeData.SelectedIndex;
            if (selectedIndex < 0)
            {
                selectedIndex = 0;
            }
            // The list is rebuilt from scratch in grid order, so an empty table leaves it empty.
            NodeInf_Lst.Clear();
            for (int i = 0; i < ListModeDataTable.Rows.Count; i++)
            {
                ListNodeInfo tmpNodeInf = new ListNodeInfo();
                tmpNodeInf.Mode = ListModeDataTable.Rows[i]["MODE"].ToString();
                // Blank cells are skipped, which leaves that property at whatever value a new
                // ListNodeInfo has.
                if (ListModeDataTable.Rows[i]["SPEED"].ToString() != "")
                {
                    tmpNodeInf.Speed = double.Parse(ListModeDataTable.Rows[i]["SPEED"].ToString());
                }
                if (ListModeDataTable.Rows[i]["ANGLE"].ToString() != "")
                {
                    tmpNodeInf.Angle = double.Parse(ListModeDataTable.Rows[i]["ANGLE"].ToString());
                }
                if (ListModeDataTable.Rows[i]["HIGHT"].ToString() != "")
                {
                    tmpNodeInf.Height = double.Parse(ListModeDataTable.Rows[i]["HIGHT"].ToString());
                }
                if (i == selectedIndex)
                {
                    tmpNodeInf.ModeSelected = 1;
                }
                else
                {
                    tmpNodeInf.ModeSelected = 0;
                }
                NodeInf_Lst.Add(tmpNodeInf);

                // The first three rows also become txtMode1 to txtMode3, as '_'-separated
                // Key:value items, the form DesignerCanvas.DspRouteInfo lists.
                string mode = "Mode:" + tmpNodeInf.Mode + "_Speed:" + tmpNodeInf.Speed + "_Angle:" + tmpNodeInf.Angle + "_Height:" + tmpNodeInf.Height;
                if (i == 0) txtMode1 = mode;
                else if (i == 1) txtMode2 = mode;
                else if (i == 2) txtMode3 = mode;
            }
            NameNode = txtNameNode.Text;
        }
        public bool checkFloat(string st)
        {
            // For example, "12.5", "7", "3.", ".5" and "" match, while ".", "-1", "1e3" and "1,5"
            // do not.
            var regex = new Regex(@"^(?:[0-9]+(?:\.[0-9]*)?|\.[0-9]+)?$"); //match a non-negative number with optional decimal.
            return regex.IsMatch(st);
        }
        public void clearField()
        {
            cbMode.Text = "";
            txtSpeed.Text = "0";
            txtAngle.Text = "0";
            txtHight.Text = "0";
        }

        /// <summary>
        /// Like the two handlers below, refills a field with "0" when focus leaves it blank, so the
        /// numeric fields are not left empty.
        /// </summary>
        private void txtSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtSpeed.Text.Trim() == "")
            {
                txtSpeed.Text = "0";
            }
        }

        private void txtAngle_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtAngle.Text.Trim() == "")
            {
                txtAngle.Text = "0";
            }

        }

        private void txtHight_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtHight.Text.Trim() == "")
            {
                txtHight.Text = "0";
            }
        }
    }
}
