/*
 * Lets a start or end marker be dragged across the canvas by its transparent Thumb while it shows
 * the marker's centre in coordString. Dragging is ignored entirely while
 * DesignerCanvas.isStartDrawRoute is set, and the text is cleared when the drag ends. Unlike
 * ucNode, no data record is moved or saved; only the control's Canvas position changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

    namespace RoboforkApp
    {
        /// <summary>
        /// ucStartEndButton.xaml 的互動邏輯
        /// </summary>
        public partial class ucStartEndButton : UserControl
        {
            public static readonly DependencyProperty buttTextProperty = DependencyProperty.Register(
                "buttText", typeof(string), typeof(ucStartEndButton), new FrameworkPropertyMetadata(string.Empty));

            public static readonly DependencyProperty btnWidthProperty = DependencyProperty.Register(
                "btnWidth", typeof(double), typeof(ucStartEndButton), new FrameworkPropertyMetadata(10.0));

            public static readonly DependencyProperty btnHeightProperty = DependencyProperty.Register(
                "btnHeight", typeof(double), typeof(ucStartEndButton), new FrameworkPropertyMetadata(10.0));

            /// <summary>
            /// Empty except during a drag, when it carries the centre as "(x,y)".
            /// </summary>
            public static readonly DependencyProperty coordStringProperty =
               DependencyProperty.Register("coordString", typeof(string), typeof(ucStartEndButton),
               new FrameworkPropertyMetadata(string.Empty));

            /// <summary>
            /// Set to true by btnHello_MouseDown; nothing in this class resets it.
            /// </summary>
            private bool _isFocus = false;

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
                get
                {
                    return _isFocus;
                }
                set
                {
                    _isFocus = value;
                }
            }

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

            private void tmbThumb_DragDelta(object sender, DragDeltaEventArgs e)
            {
                // While a route is being drawn the marker stays fixed, and no coordinate text is
                // produced either.
                if (DesignerCanvas.isStartDrawRoute)
                {
                    return;
                }
                else
                {
                    double left = Canvas.GetLeft(this);
                    double top = Canvas.GetTop(this);
                    // Each axis moves only if its new value stays strictly between 0 and 1000
                    // minus the marker size. With width 10, a new left of 995 is refused, while
                    // the vertical step may still apply.
                    if (0 < top + e.VerticalChange && top + e.VerticalChange < (1000 - this.btnHeight))
                        Canvas.SetTop(this, top + e.VerticalChange);
                    if (0 < left + e.HorizontalChange && left + e.HorizontalChange < (1000 - this.btnWidth))
                        Canvas.SetLeft(this, left + e.HorizontalChange);
                    // The centre is computed from the left and top read before this step; for
                    // example, left 40 and top 60 with size 10 give "(45,65)".
                    UpdateCoordString(left, top);
                }

            }

            private void UpdateCoordString(double left, double top)
            {
                coordString = "(" + Math.Round(left + btnWidth / 2, 2) + "," + Math.Round((top + btnHeight / 2), 2) + ")";

            }

            private void tmbThumb_DragCompleted(object sender, DragCompletedEventArgs e)
            {

                // Returns coordString to its resting empty value once the drag ends.
                coordString = string.Empty;

            }
        }
    }
