/*
 * Dialog that edits the lift height, speed and angle of one Robofork15Demo node and writes the
 * node back through Robofork15DemoService. The caller assigns _dataNode before showing the window.
 * Leaving a box blank turns it into "0". Save first checks all three boxes with checkFloat and
 * only then parses them into the node, persists it and closes. Cancel closes without touching the
 * node.
 */
using RoboforkApp.Entities;
using RoboforkApp.Services;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace RoboforkApp.View
{
    /// <summary>
    /// Interaction logic for UpdateNodeView.xaml
    /// </summary>
    public partial class UpdateNodeView : Window
    {
        /// <summary>
        /// The node is changed in place, so the caller's object holds the new values after Save. If
        /// it is null, Save closes the window without storing anything.
        /// </summary>
        public Robofork15Demo _dataNode;
        public UpdateNodeView()
        {
            InitializeComponent();
        }
        private void txtSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            // Filling a blank box with "0" lets the later parse store 0 for it.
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
        private void btnEditNode_Click(object sender, RoutedEventArgs e)
        {
            // The Tag values "Cancel" and "Save" are set on the buttons in the XAML. Any other tag
            // does nothing.
            switch ((sender as Button).Tag.ToString())
            {
                case "Cancel":
                    Close();
                    break;
                case "Save":
                    if(false == checkFloat(txtSpeed.Text) || false == checkFloat(txtAngle.Text) || false == checkFloat(txtHight.Text))
                    {
                        MessageBox.Show("Please check input data!");
                    }
                    else
                    {
                        ExecUpdateNode();
                        Close();
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// check allow enter float number only
        /// </summary>
        /// <param name="st">string text</param>
        /// <returns>true: allow//false: not allow</returns>
        public bool checkFloat(string st) 
        {
            // Accepts digits with an optional dot and fraction, such as "12.5", "3." or ".5". It
            // rejects a sign, an exponent or spaces, so "-1", "1e3" and " 2" fail.
            Regex rx = new Regex(@"^[0-9]*(?:\.[0-9]*)?$");//Khong con dau tru
            return rx.IsMatch(st);
        }
        private void ExecUpdateNode()
        {
            if (_dataNode != null)
            {
                Double dTmp = 0;
                // dTmp is reused for each field. TryParse sets it to 0 when parsing fails, so a
                // failed field stores 0, not the previous field's value.
                Double.TryParse(txtHight.Text, out dTmp);
                _dataNode.NodeLftHeight = dTmp;
                Double.TryParse(txtSpeed.Text, out dTmp);
                _dataNode.NodeVehSpd = dTmp;
                Double.TryParse(txtAngle.Text, out dTmp);
                _dataNode.NodeVehAng = dTmp;
                
                // Persisting happens only after all three values are written into the node.
                Robofork15DemoService robofork15DemoService = new Robofork15DemoService();
                robofork15DemoService.ModifyRobofork15Demo(_dataNode);

   
            }
        }  
    }
}
