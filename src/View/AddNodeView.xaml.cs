/*
 * Dialog that asks for a node name. After it closes, the caller reads CreateNodeFlag to tell Add
 * from Cancel, and reads NameNode for the trimmed text.
 */
using System;
using System.Windows;

namespace RoboforkApp.View
{
    /// <summary>
    /// Interaction logic for AddNodeView.xaml
    /// </summary>
    public partial class AddNodeView : Window
    {
        public string NameNode = "";
        public Boolean CreateNodeFlag = false;
        public AddNodeView()
        {
            InitializeComponent();
        }
        private void btnAddNode_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close. Closing from the title bar leaves it false, the same
            // as Cancel.
            CreateNodeFlag = true;
            // Trimming can leave an empty name, and it is returned as is.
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
