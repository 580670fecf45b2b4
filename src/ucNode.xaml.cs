/*
 * A draggable route node on the designer canvas. Dragging its Thumb moves the control within a
 * 1000-unit area and, when a Robofork15Demo record is attached, shifts the record's stored
 * position by the same amounts. When the node has its record, the end of a drag writes the
 * record back to the table. A double-click either opens UpdateNodeView filled with the record's
 * angle, speed and lift height, or sets DesignerCanvas.EditNodeFlag; whether the node has its
 * record decides which path runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RoboforkApp.Entities;
using RoboforkApp.Services;
using RoboforkApp.View;

namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for ucNode.xaml
    /// </summary>
    public partial class ucNode : UserControl
    {
        #region Properties

        /// <summary>
        /// The field is buttTextProperty, but the registered name is "txtNode", which matches the
        /// txtNode wrapper; bindings use the registered name.
        /// </summary>
        public static readonly DependencyProperty buttTextProperty = DependencyProperty.Register("txtNode",
            typeof(string), typeof(ucNode), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty btnWidthProperty = DependencyProperty.Register("btnWidth",
            typeof(Double), typeof(ucNode), new FrameworkPropertyMetadata((double)10));

        public static readonly DependencyProperty btnHeightProperty = DependencyProperty.Register("btnHeight",
            typeof(Double), typeof(ucNode), new FrameworkPropertyMetadata((double)10));

        public static readonly DependencyProperty coordStringProperty = DependencyProperty.Register("coordString",
            typeof(string), typeof(ucNode), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// The fill color is held as a string, with "Blue" as the default.
        /// </summary>
        public static readonly DependencyProperty fillColorProperty = DependencyProperty.Register("fillColor",
            typeof(string), typeof(ucNode), new FrameworkPropertyMetadata("Blue"));

        public static readonly DependencyProperty NameNodeProperty = DependencyProperty.Register("NameNode",
            typeof(string), typeof(ucNode), new FrameworkPropertyMetadata(string.Empty));

        public string NameNode
        {
            get { return GetValue(NameNodeProperty).ToString(); }
            set { SetValue(NameNodeProperty, value); }
        }

        public string txtNode
        {
            get { return GetValue(buttTextProperty).ToString(); }
            set { SetValue(buttTextProperty, value); }
        }

        public double btnWidth
        {
            get { return (double)GetValue(btnWidthProperty); }
            set { SetValue(btnWidthProperty, value); }
        }

        public double btnHeight
        {
            get { return (double)GetValue(btnHeightProperty); }
            set { SetValue(btnHeightProperty, value); }
        }

        public string coordString
        {
            get { return GetValue(coordStringProperty).ToString(); }
            set { SetValue(coordStringProperty, value); }
        }

        public string fillColor
        {
            get { return GetValue(fillColorProperty).ToString(); }
            set { SetValue(fillColorProperty, value); }
        }

        private bool _isFocus = false;

        public bool IsFocus
        {
            get { return _isFocus; }
            set { _isFocus = value; }
        }

        /// <summary>
        /// Gates both dragging and the edit dialog: while false, the node ignores drags and
        /// double-clicks.
        /// </summary>
        private bool _isDragDelta = false;

        public bool IsDragDelta
        {
            get { return _isDragDelta; }
            set { _isDragDelta = value; }
        }

        /// <summary>
        /// The record backing this node. When it is null, drags move only the control.
        /// </summary>
        public Robofork15Demo _dataNode;
        #endregion
        #region Constructor
        public ucNode()
        {
            InitializeComponent();
        }
        #endregion

        #region ThumbEvents

        private void tmbThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_isDragDelta)
            {
                var oldLeft = Canvas.GetLeft(this);
                var oldTop = Canvas.GetTop(this);

                // Each axis is checked on its own, so a drag past the edge on one axis still moves
                // along the other. The top must stay above 0 and below 1000 minus the node height;
                // with a height of 10, a top of 995 is rejected.
                if (0 < oldTop + e.VerticalChange && oldTop + e.VerticalChange < 1000 - btnHeight)
                {
                    Canvas.SetTop(this, oldTop + e.VerticalChange);

                    // update node data
                    if (_dataNode != null) _dataNode.NodePos_y = Math.Round(_dataNode.NodePos_y + e.VerticalChange, 2);
                    
                }

                if (0 < oldLeft + e.HorizontalChange && oldLeft + e.HorizontalChange < 1000 - btnWidth)
                {
                    Canvas.SetLeft(this, oldLeft + e.HorizontalChange);

                    // update node data
                    if (_dataNode != null) _dataNode.NodePos_x = Math.Round(_dataNode.NodePos_x + e.HorizontalChange, 2);
                }

                // Update tracking spot
                if (_dataNode == null)
                {
                    // Raised only for nodes that were not loaded from the database, so the canvas
                    // can react to the move.
                    DesignerCanvas.DragDeltaFlag = true;
                }
            }
        }

        /// <summary>
        /// Computes the control's center; for example, left 40, top 20 and a size of 10 give
        /// "(45,25)".
        /// </summary>
        private void UpdateCoordString(double left, double top)
        {
            coordString = "(" + Math.Round(left + btnWidth / 2, 2) + "," + Math.Round(top + btnHeight / 2, 2) + ")";
        }

        private void tmbThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // After a drag, the label shows the node name again instead of a coordinate.
            coordString = NameNode;
            if (_dataNode != null)
            {
                // Writes the record with the position changes made during the drag; each drag
                // creates a new service, which builds its own DynamoService.
                var service = new Robofork15DemoService();
                service.ModifyRobofork15Demo(_dataNode);
            }
        }
        #endregion

        /// <summary>
        /// Only nodes with dragging enabled respond. A node with its record has it edited in a modal
        /// dialog; otherwise the edit is signaled to the canvas through a flag.
        /// </summary>
        private void tmbThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // if node hidden then not show UpdateView
            if (!_isDragDelta)
            {
                return;
            }

            // Load database
            if (_dataNode != null)
            {
                // ShowDialog blocks until the dialog closes; the dialog receives _dataNode itself
                // along with the current values as text.
                UpdateNodeView updateNodeView = new UpdateNodeView();
                updateNodeView.txtAngle.Text = _dataNode.NodeVehAng.ToString();
                updateNodeView.txtSpeed.Text = _dataNode.NodeVehSpd.ToString();
                updateNodeView.txtHight.Text = _dataNode.NodeLftHeight.ToString();
                updateNodeView._dataNode = _dataNode;
                updateNodeView.ShowDialog();
            }
            else DesignerCanvas.EditNodeFlag = true;
        }
    }
}
