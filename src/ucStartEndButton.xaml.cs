/*
 * A draggable start or end marker for a route. Dragging moves it inside the same 1000-unit area as
 * route nodes, but only while no route is being drawn. During the drag, coordString shows the
 * marker's center, and finishing the drag clears it. The mouse handlers only set IsFocus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for ucStartEndButton.xaml
    /// </summary>
    public partial class ucStartEndButton : UserControl
    {
        #region Properties

        public static readonly DependencyProperty buttTextProperty = DependencyProperty.Register("buttText", typeof(string), typeof(ucStartEndButton), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty btnWidthProperty = DependencyProperty.Register("btnWidth", typeof(Double), typeof(ucStartEndButton), new FrameworkPropertyMetadata((double)10));

        public static readonly DependencyProperty btnHeightProperty = DependencyProperty.Register("btnHeight", typeof(Double), typeof(ucStartEndButton), new FrameworkPropertyMetadata((double)10));

        public static readonly DependencyProperty coordStringProperty = DependencyProperty.Register("coordString",
            typeof(string), typeof(ucStartEndButton), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Set to true on mouse down; nothing in this class sets it back to false.
        /// </summary>
        private bool _isFocus = false;
        #endregion
        #region Constructor
        public ucStartEndButton()
        {
            InitializeComponent();
        }

        public string buttText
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

        public bool IsFocus
        {
            get { return _isFocus; }
            set { _isFocus = value; }
        }
        #endregion
        #region ButtonDownEvents
        /// <summary>
        /// Marks the marker as focused when the mouse is pressed on it.
        /// </summary>
        private void btnHello_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isFocus = true;
        }

        private void btnHello_MouseUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void btnHello_MouseMove(object sender, MouseEventArgs e)
        {
            
            
        }
        #endregion

        #region ThumbEvents

        private void tmbThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // While DesignerCanvas.isStartDrawRoute is true, the marker stays where it is and its
            // label is not updated.
            if (DesignerCanvas.isStartDrawRoute)
            {
                return;
            }

            var oldLeft = Canvas.GetLeft(this);
            var oldTop = Canvas.GetTop(this);

            // Each axis is checked separately, with the same limits as route nodes: above 0 and
            // below 1000 minus the marker's size on that axis.
            if (0 < oldTop + e.VerticalChange && oldTop + e.VerticalChange < 1000 - btnHeight)
            {
                Canvas.SetTop(this, oldTop + e.VerticalChange);
            }

            if (0 < oldLeft + e.HorizontalChange && oldLeft + e.HorizontalChange < 1000 - btnWidth)
            {
                Canvas.SetLeft(this, oldLeft + e.HorizontalChange);
            }

            UpdateCoordString(oldLeft, oldTop);
        }

        private void UpdateCoordString(double left, double top)
        {
            // Label text is the marker's center; for example, left 100, top 50 and a size of 10
            // give "(105,55)".
            coordString = "(" + Math.Round(left + btnWidth / 2, 2) + "," + Math.Round(top + btnHeight / 2, 2) + ")";
        }

        private void tmbThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Clears the label once the drag ends, so it shows only while dragging.
            coordString = string.Empty;
        }
        #endregion
    }
}
