/*
 * Lets the user edit the list of movement modes of one node, kept in a DataTable behind the grid
 * while the dialog is open. The caller fills NodeInf_List before the window is shown, and the
 * Loaded event then copies each entry into ListModeDataTable with a 1-based NO column. Add and
 * Delete change only the table, so nothing reaches NodeInf_Lst until Save rebuilds that list from
 * the table rows and closes the window. Cancel sets ExitFlg and closes without touching the list,
 * so the caller can tell the two outcomes apart.
 */
using RoboforkApp.DataModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for EditNodeWindow.xaml
    /// </summary>
    public partial class EditNodeWindow : Window
    {
        public string txtMode;
        public string txtMode1;
        public string txtMode2;
        public string txtMode3;
        public string _txtMode
        {
            get{ return txtMode;}
            set{ txtMode=value;} 
        }
        public string _txtMode1
        {
            get { return txtMode1; }
        }
        public string _txtMode2
        {
            get { return txtMode2; }
        }
        public string _txtMode3
        {
            get { return txtMode3; }
        }
        /// <summary>
        /// True only after the Cancel button closed the window; closing by the title bar or by Save
        /// leaves it false.
        /// </summary>
        public bool _ExitFlg
        {
            get {  return ExitFlg ; }
        }
        /// <summary>
        /// Same list as NodeInf_Lst. It is read in Load_Form and refilled in place by
        /// NewDoBeginSave, so a caller holding the reference sees the saved modes.
        /// </summary>
        public List<ListNodeInfo> NodeInf_List
        {
            get {
                return NodeInf_Lst;
            }
            set {
                NodeInf_Lst = value;
            }
        }
        /// <summary>
        /// Working copy shown in the grid. Its columns are added in Load_Form, and SPEED, ANGLE and
        /// HIGHT hold text, so values appear exactly as typed until they are parsed on save.
        /// </summary>
        public DataTable ListModeDataTable = new DataTable();
        /// <summary>
        /// Wraps the table as the grid's ItemsSource, so rows added to or removed from the table
        /// show up without rebinding.
        /// </summary>
        private DataView SourceDataView { get; set; }
        public bool ExitFlg = false;
        public List<ListNodeInfo> NodeInf_Lst = new List<ListNodeInfo>();
        public EditNodeWindow()
        {
            InitializeComponent();
        }

       
        /// <summary>
        /// Runs once the window is shown, so NodeInf_List must be set before then for its entries
        /// to appear in the grid.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Load_Form();
        }

        public void Load_Form()
        {
            int SelectedIndex = -1;
            // The column order matters, because Rows.Add here and in CreateMode passes the values
            // by position in this order.
            ListModeDataTable.Columns.Add("NO", typeof(int));
            ListModeDataTable.Columns.Add("MODE", typeof(String));
            ListModeDataTable.Columns.Add("SPEED", typeof(String));
            ListModeDataTable.Columns.Add("ANGLE", typeof(String));
            ListModeDataTable.Columns.Add("HIGHT", typeof(String));
            ListModeDataTable.Columns.Add("MODESELECTED", typeof(double));

            String str_cbMode = "";
            String str_Speed = "";
            String str_Angle = "";
            String str_Height = "";
            int i_ModeSelected = 0;
            if (NodeInf_Lst.Count > 0)
            {
                for (int i=0;i< NodeInf_Lst.Count;i++)
                {
                    str_cbMode = NodeInf_Lst[i].Mode;
                    str_Speed = NodeInf_Lst[i].Speed.ToString();
                    str_Angle = NodeInf_Lst[i].Angle.ToString();
                    str_Height = NodeInf_Lst[i].Height.ToString();
                    i_ModeSelected = NodeInf_Lst[i].ModeSelected;
                    // NO is the 1-based position in the list, so the third entry gets 3.
                    ListModeDataTable.Rows.Add(i + 1, NodeInf_Lst[i].Mode, str_Speed, str_Angle, str_Height, i_ModeSelected);
                }
                   
            }
            for (int i = 0; i < ListModeDataTable.Rows.Count; i++)
            {
                if (ListModeDataTable.Rows[i]["MODESELECTED"].ToString()=="1")
                {
                    SelectedIndex = i;
                }
            }
            SourceDataView = new DataView(ListModeDataTable);
            ListEditNodeData.ItemsSource = SourceDataView;
            // The saved mode starts selected, so a save without a click keeps it.
            ListEditNodeData.SelectedIndex = SelectedIndex;
            cbMode.Focus();
            cbMode.Text = "";
            // The numeric fields start at "0", so they pass checkFloat before the user types
            // anything.
            txtSpeed.Text = "0";
            txtAngle.Text = "0";
            txtHight.Text = "0";
        }

        /// <summary>
        /// Every button routes here, and the Tag string set in the XAML picks the action; a Tag
        /// that matches no case does nothing.
        /// </summary>
        private void btnEditNode_Click(object sender, RoutedEventArgs e)
        {
            String str_tag = ((Button)sender).Tag.ToString();
            switch (str_tag)
            {
                case "ADDMODE":
                    // Speed, angle and height must all pass checkFloat before a mode is added, and
                    // the mode text and the speed must also be non-blank.
                    if ((checkFloat(txtSpeed.Text)) && (checkFloat(txtAngle.Text)) && (checkFloat(txtHight.Text)))
                    {
                        if ((cbMode.Text.Trim() != "") && (txtSpeed.Text.Trim() != ""))
                        {
                            CreateMode();
                            clearField();
                        }
                        else
                        {
                            MessageBox.Show("Please Check Again!");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Please Check Again!");
                    }
                    break;
                case "DELETEMODE":
                    DeleteMode();
                    break;
                case "No":
                    ExitFlg = true;
                    this.Close();
                    break;
                case "Save":
                    // Only the entry fields are checked here, although only the table rows are
                    // saved, so a bad value left typed in a field blocks the save.
                    if ((checkFloat(txtSpeed.Text)) && (checkFloat(txtAngle.Text)) && (checkFloat(txtHight.Text)))
                    {
                        
                            NewDoBeginSave();
                            MessageBox.Show("Data is saved");
                            this.Close();
                        
                    }
                    else
                    {
                        MessageBox.Show("Please Check Again!");
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes the grid's selected row, or the last row when nothing is selected, then
        /// renumbers NO so it stays 1..n.
        /// </summary>
        public void DeleteMode()
        {
            int selIndex = -1;
            selIndex = ListEditNodeData.SelectedIndex;
            if (selIndex < 0)
            {
                selIndex = ListModeDataTable.Rows.Count - 1;
            }
            // Reached only when the table is empty, so Delete on an empty list does nothing.
            if (selIndex < 0)
            {
                return;
            }
            else
            {
                ListModeDataTable.Rows[selIndex].Delete();
                // AcceptChanges removes the deleted row from Rows, so the renumbering loop sees
                // only the remaining rows. For example, deleting the second of three rows leaves
                // NO values 1 and 3, which then become 1 and 2.
                ListModeDataTable.AcceptChanges();

                for (int i = 0; i < ListModeDataTable.Rows.Count; i++)
                {
                    ListModeDataTable.Rows[i]["NO"] = i + 1;
                }
                ListModeDataTable.AcceptChanges();
            }

        }
        /// <summary>
        /// Appends the entry fields as a new row numbered after the last one, so with 4 rows the
        /// new one gets NO 5; its MODESELECTED starts at 0.
        /// </summary>
        public void CreateMode()
        {
            int rowCnt = ListModeDataTable.Rows.Count;
            ListModeDataTable.Rows.Add(rowCnt + 1, cbMode.Text, txtSpeed.Text, txtAngle.Text, txtHight.Text, 0);
            ListModeDataTable.AcceptChanges();
        }
        /// <summary>
        /// Rebuilds NodeInf_Lst from the table in row order. A blank SPEED, ANGLE or HIGHT cell
        /// leaves that ListNodeInfo property at its default.
        /// </summary>
        public void NewDoBeginSave()
        {
            int SelectedIndex = 0;
            // The grid's selection decides which mode is marked. With no selection this is -1, so
            // every entry gets ModeSelected 0.
            SelectedIndex = ListEditNodeData.SelectedIndex;
            NodeInf_Lst.Clear();
            for (int i = 0; i < ListModeDataTable.Rows.Count; i++)
            {
                ListNodeInfo NodeInfo = new ListNodeInfo();
                NodeInfo.Mode = ListModeDataTable.Rows[i]["MODE"].ToString();
                if (ListModeDataTable.Rows[i]["SPEED"].ToString() != "")
                {
                    NodeInfo.Speed = double.Parse(ListModeDataTable.Rows[i]["SPEED"].ToString());
                }
                if (ListModeDataTable.Rows[i]["ANGLE"].ToString() != "")
                {
                    NodeInfo.Angle = double.Parse(ListModeDataTable.Rows[i]["ANGLE"].ToString());
                }
                if (ListModeDataTable.Rows[i]["HIGHT"].ToString() != "")
                {
                    NodeInfo.Height = double.Parse(ListModeDataTable.Rows[i]["HIGHT"].ToString());
                }
                // When a row is selected, exactly one entry gets ModeSelected 1; for example,
                // selecting the second row marks index 1.
                if (i == SelectedIndex)
                {
                    NodeInfo.ModeSelected = 1;
                }
                else
                {
                    NodeInfo.ModeSelected = 0;
                }
                NodeInf_Lst.Add(NodeInfo);
            }
        }
        #region logic
        /// <summary>
        /// Accepts only unsigned digits with at most one decimal point, so "1.5" and "12" pass
        /// while ".", "-1" and "1e3" fail; an empty string also matches.
        /// </summary>
        public bool checkFloat(string st)
        {
            bool res = false;
            Regex rex = new Regex(@"^(?:[0-9]+(?:\.[0-9]*)?|\.[0-9]+)?$");
            res = rex.IsMatch(st);
            return res;
        }
        /// <summary>
        /// Resets the entry fields to the same state Load_Form leaves them in.
        /// </summary>
        public void clearField()
        {
            cbMode.Text = "";
            txtSpeed.Text = "0";
            txtAngle.Text = "0";
            txtHight.Text = "0";
        }
        #endregion

        /// <summary>
        /// A blank numeric field reverts to "0" when focus leaves it; the angle and height handlers
        /// below do the same.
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
