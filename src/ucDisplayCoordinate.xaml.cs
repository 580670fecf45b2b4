/*
 * Shows a coordinate label next to a point: Display marks the control as shown, moves it 10 units
 * right of and below the point on its parent Canvas, and writes the point into coordString as "(x,
 * y)" rounded to two decimals. coordString is a dependency property, so its changes raise property
 * notifications for anything bound to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for ucDisplayCoordinate.xaml
    /// </summary>
    public partial class ucDisplayCoordinate : UserControl
    {
        public static readonly DependencyProperty coordStringProperty = DependencyProperty.Register("coordString",
            typeof(string), typeof(ucDisplayCoordinate), new FrameworkPropertyMetadata(string.Empty));

        #region Properties

        public string coordString
        {
            // Returns the stored value as text; until it is set, this is the empty default from
            // the metadata.
            get { return GetValue(coordStringProperty).ToString(); }
            set { SetValue(coordStringProperty, value); }
        }

        private bool _isDisplay = false;

        public bool IsDisplay
        {
            get { return _isDisplay; }
            set { _isDisplay = value; }
        }
        #endregion

        #region Constructor
        public ucDisplayCoordinate()
        {
            InitializeComponent();
        }
        #endregion

        private void UpdateCoordString(double X, double Y)
        {
            coordString = "(" + Math.Round(X, 2) + ", " + Math.Round(Y, 2) + ")";
        }

        private void UpdateCoordString(Point point)
        {
            // Rounds each axis to two decimals; for example, (12.3456, 7) becomes "(12.35, 7)".
            coordString = "(" + Math.Round(point.X, 2) + ", " + Math.Round(point.Y,2) + ")";
        }

        private void UpdatePosition(Point point)
        {
            // The 10-unit offset keeps the label from covering the point itself.
            Canvas.SetTop(this, point.Y + 10);
            Canvas.SetLeft(this, point.X + 10);
            UpdateCoordString(point);
        }

        public void Display(Point point)
        {
            // IsDisplay only records that the label was shown; nothing here hides the control.
            IsDisplay = true;
            UpdatePosition(point);
        }
    }
}
