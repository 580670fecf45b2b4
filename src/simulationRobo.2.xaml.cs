/*
 * User control that draws the vehicle as a Path and exposes a Storyboard dependency property, so
 * the animation can be supplied by binding or from code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RoboforkApp
{
    public partial class simulationRobo : UserControl
    {
        /// <summary>
        /// The default Storyboard in the metadata is created once and shared by every instance that
        /// never sets its own value.
        /// </summary>
        public static readonly DependencyProperty storyBoardProperty = DependencyProperty.Register("storyBoard", typeof(Storyboard), typeof(simulationRobo),
          new FrameworkPropertyMetadata(new Storyboard()));
        public Storyboard storyBoard
        {
            get
            {
                return (Storyboard)GetValue(storyBoardProperty);
            }
            set
            {
                SetValue(storyBoardProperty, value);
            }
        }

        public simulationRobo()
        {
            InitializeComponent();
        }
    }
}
