/*
 * Shows a point's coordinates next to that point. Display marks the control as shown and moves it
 * 10 units right of and below the point. It also writes the point, rounded to two decimals, as
 * "(x, y)" into coordString, which the markup's multi-binding combines with IsDisplay.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

    namespace RoboforkApp
    {
        /// <summary>
        /// ucDisplayCoordinate.xaml 的互動邏輯
        /// </summary>
        public partial class ucDisplayCoordinate : UserControl
        {     
            public static readonly DependencyProperty coordStringProperty =
                DependencyProperty.Register("coordString", typeof(string), typeof(ucDisplayCoordinate),
                new FrameworkPropertyMetadata(string.Empty));

            /// <summary>
            /// A plain CLR field; in this class only Display sets it, and only to true.
            /// </summary>
            private bool _isDisplay = false;

            public ucDisplayCoordinate()
            {
                InitializeComponent();
            }

            public string coordString
            {
                get { return GetValue(coordStringProperty).ToString(); }
                set { SetValue(coordStringProperty, value); }
            }

            public bool IsDisplay
           {
               get
               {
                   return _isDisplay;
               }
               set
               {
                   _isDisplay = value;
               }
            }

            private void UpdateCoordString(double X, double Y)
            {
                coordString = "(" + Math.Round(X, 2) + ", " + Math.Round(Y, 2) + ")";

            }

            private void UpdateCoordString(Point point)
            {
                coordString = "(" + Math.Round(point.X, 2) + ", " + Math.Round(point.Y, 2) + ")";

            }

            /// <summary>
            /// For the point (123.456, 78.9), the control goes to left 133.456 and top 88.9, and
            /// the text becomes "(123.46, 78.9)".
            /// </summary>
            private void UpdatePosition(Point point)
            {
                Canvas.SetTop(this, point.Y + 10);
                Canvas.SetLeft(this, point.X + 10);

                UpdateCoordString(point);

            }

            public void Display(Point point)
            {
                this.IsDisplay = true;
                UpdatePosition(point);
            }

        }
    }
