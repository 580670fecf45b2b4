/*
 * Dialog that edits a node's lift height, vehicle speed and vehicle angle. Blank boxes are filled
 * with "0" when they lose focus. Save checks all three against the number pattern and, only if
 * every one passes, parses them into the node and hands it to the service to be stored. Cancel
 * just closes the window.
 */
using System;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using RoboforkApp.Entities;
using RoboforkApp.Services;

namespace RoboforkApp.View
{
    /// <summary>
    /// Interaction logic for UpdateNodeView.xaml
    /// </summary>
    public partial class UpdateNodeView : Window
    {
        /// <summary>
        /// The caller must set this before Save; if it is null, Save closes the window without
        /// storing anything.
        /// </summary>
        public Robofork15Demo _dataNode;
        public UpdateNodeView()
        {
            InitializeComponent();
        }

        private void txtSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtSpeed.Text.Trim() == "") txtSpeed.Text = "0";
        }

        private void txtAngle_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtAngle.Text.Trim() == "") txtAngle.Text = "0";
        }

        private void txtHight_LostFocus(object sender, RoutedEventArgs e)
        {
            if (txtHight.Text.Trim() == "") txtHight.Text = "0";
        }

        /// <summary>
        /// Both buttons share this handler and are told apart by their Tag string; any other tag
        /// does nothing.
        /// </summary>
        private void btnEditNode_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var tag = button.Tag.ToString();
            switch (tag)
            {
                case "Cancel":
                    this.Close();
                    break;
                case "Save":
                    if (checkFloat(txtSpeed.Text) == true && checkFloat(txtAngle.Text) == true
                        && checkFloat(txtHight.Text) == true)
                    {
                        ExecUpdateNode();
                        this.Close();
                    }
                    else
                        MessageBox.Show("Please check input data!");
                    break;
            }
        }

        public bool checkFloat(string st)
        {
            bool blTemp = false;
            // Accepts only unsigned decimal digits with at most one dot, so "12.5", "12." and ".5"
            // pass while "-1" and "1e3" fail.
            Regex re = new Regex("^[0-9]*(?:\\.[0-9]*)?$");
            blTemp = re.IsMatch(st);
            return (blTemp);
        }

        private void ExecUpdateNode()
        {

            if (_dataNode != null)
            {
                double tempDouble = 0;

                // TryParse writes 0 to tempDouble when parsing fails, so a value that passes the
                // pattern but not the parse, such as ".", is stored as 0 and no earlier value
                // carries over.
                double.TryParse(this.txtHight.Text, out tempDouble);

                _dataNode.NodeLftHeight = tempDouble;
                
                    double.TryParse(this.txtSpeed.Text, out tempDouble);

                    _dataNode.NodeVehSpd = tempDouble;
                double.TryParse(this.txtAngle.Text, out tempDouble);

                _dataNode.NodeVehAng = tempDouble;
                
                Robofork15DemoService service = new Robofork15DemoService();
                service.ModifyRobofork15Demo(_dataNode);
            }
        }
    }
}
