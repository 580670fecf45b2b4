/*
 * Dialog that asks for a new node name. After it closes, the caller reads CreateNodeFlag and
 * NameNode to learn whether Add was pressed and what name was typed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RoboforkApp.View
{
    /// <summary>
    /// Interaction logic for AddNodeView.xaml
    /// </summary>
    public partial class AddNodeView : Window
    {
        public string NameNode = "";
        /// <summary>
        /// Stays false if the window closes by Cancel or by any way other than Add.
        /// </summary>
        public bool CreateNodeFlag = false;

        public AddNodeView()
        {
            InitializeComponent();
        }

        private void btnAddNode_Click(object sender, RoutedEventArgs e)
        {
            CreateNodeFlag = true;
            // Trimmed, so a name of only spaces becomes an empty string.
            NameNode = txtNamNode.Text.Trim();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CreateNodeFlag = false;
            this.Close();
        }
    }
}
