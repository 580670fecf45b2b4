/*
 * Backs a draggable, named node on the canvas. The transparent Thumb's DragDelta moves the
 * control, mirrors each accepted step into the attached Robofork15Demo record's NodePos values and
 * shows the node's centre in coordString. Movement and double-click editing only happen while
 * IsDragDelta is true. DragCompleted resets the text and, when DesignerCanvas.LoadDBFlag is set,
 * passes the record to Robofork15DemoService.ModifyRobofork15Demo. Double-click either opens
 * UpdateNodeView on that record or raises DesignerCanvas.EditNodeFlag.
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
    /// ucNode.xaml 的互動邏輯
    /// </summary>
    public partial class ucNode : UserControl
    {
        /// <summary>
        /// Registered under the key txtNode, which the txtNode wrapper below reads and writes; the
        /// field's own name does not match that key.
        /// </summary>
        public static readonly DependencyProperty buttTextProperty = DependencyProperty.Register(
            "txtNode", typeof(string), typeof(ucNode), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty btnWidthProperty =  DependencyProperty.Register(
            "btnWidth", typeof(double), typeof(ucNode), new FrameworkPropertyMetadata(10.0));

        public static readonly DependencyProperty btnHeightProperty = DependencyProperty.Register(
            "btnHeight", typeof(double), typeof(ucNode), new FrameworkPropertyMetadata(10.0));

        /// <summary>
        /// Holds the node's centre as "(x,y)" during a drag and is set to NameNode when the drag
        /// ends.
        /// </summary>
        public static readonly DependencyProperty coordStringProperty =
            DependencyProperty.Register("coordString", typeof(string), typeof(ucNode),
            new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Stored as a string that the node's Ellipse binds its Fill to, so it must be a value WPF
        /// can convert to a brush, such as the default Blue.
        /// </summary>
        public static readonly DependencyProperty fillColorProperty =
            DependencyProperty.Register("fillColor", typeof(string), typeof(ucNode),
            new FrameworkPropertyMetadata("Blue"));

        public static readonly DependencyProperty NameNodeProperty = DependencyProperty.Register(
            "NameNode", typeof(string), typeof(ucNode), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// The record shifted by drags and handed to the editor; while it is null, drags still move
        /// the control but change no record.
        /// </summary>
        public Robofork15Demo _dataNode = null;
   

        private bool _isFocus = false;

        /// <summary>
        /// It starts false, so a node cannot be moved or edited until a caller sets IsDragDelta.
        /// </summary>
        private bool _isDragDelta = false;

        public ucNode()
        {
            InitializeComponent();
        }
        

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

        public bool IsFocus
        {
            get
            {
                return _isFocus;
            }
            set
            {
                _isFocus = value;
            }
        }

        public bool IsDragDelta
        {
            get
            {
                return _isDragDelta;
            }
            set
            {
                _isDragDelta = value;
            }
        }

        private void tmbThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_isDragDelta)
            {
                double left = Canvas.GetLeft(this);
                double top = Canvas.GetTop(this);
                // Each axis is checked on its own: the new top must stay strictly above 0 and
                // below 1000 minus btnHeight. With the default height 10, a top of 985 moved down
                // by 10 gives 995, past 990, so only the vertical part of that step is dropped.
                if (0 < top + e.VerticalChange && top + e.VerticalChange < (1000 - this.btnHeight))
                {
                    Canvas.SetTop(this, top + e.VerticalChange);
                    if (_dataNode != null)
                    {
                        // The record's coordinate is shifted by the same accepted delta and
                        // rounded to two decimals, not read back from the canvas.
                        _dataNode.NodePos_y = Math.Round(_dataNode.NodePos_y + e.VerticalChange, 2);
                    }

                }
                if (0 < left + e.HorizontalChange && left + e.HorizontalChange < (1000 - this.btnWidth))
                {
                    Canvas.SetLeft(this, left + e.HorizontalChange);
                    if (_dataNode != null)
                    {
                        _dataNode.NodePos_x = Math.Round(_dataNode.NodePos_x + e.HorizontalChange, 2);
                    }

                } 

                // DragDeltaFlag is raised on every step while LoadDBFlag is off, even on a step
                // whose move was rejected on both axes.
                if (!DesignerCanvas.LoadDBFlag)
                {
                    DesignerCanvas.DragDeltaFlag = true;
                }
                UpdateCoordString(left, top);
            }


            
        }

        /// <summary>
        /// Reports the centre rather than the corner: left 100, top 50 and the default 10 by 10
        /// size give "(105,55)".
        /// </summary>
        private void UpdateCoordString(double left, double top)
        {
            coordString = "(" + Math.Round(left + btnWidth / 2, 2) + "," + Math.Round((top + btnHeight / 2), 2) + ")";

        }

        private void tmbThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {

            coordString = NameNode;
            // Runs after every drag that ends, whether or not IsDragDelta allowed any movement,
            // and only sends the record on when LoadDBFlag is set.
            if (DesignerCanvas.LoadDBFlag)//如果是讀取資料庫的資料
            {
                Robofork15DemoService service = new Robofork15DemoService();
                service.ModifyRobofork15Demo(_dataNode);
            }
        }

        private void tmbThumb_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_isDragDelta)
            {
                if (DesignerCanvas.LoadDBFlag)
                {

                    // The editor is filled from the record's angle, speed and lift height and
                    // receives the record itself; ShowDialog blocks here until the editor closes.
                    UpdateNodeView update = new UpdateNodeView()
                    {
                        txtAngle = { Text = _dataNode.NodeVehAng.ToString() },
                        txtSpeed = { Text = _dataNode.NodeVehSpd.ToString() },
                        txtHight = { Text = _dataNode.NodeLftHeight.ToString() },
                        _dataNode = this._dataNode
                    };
                    update.ShowDialog();

                }
                else
                    DesignerCanvas.EditNodeFlag = true;
            }
        }
    }
}
