/*
 * Hosts a path shape with a matrix transform and exposes a Storyboard through a dependency
 * property, so callers can hand the control an animation to play.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for simulationRobo.xaml
    /// </summary>
    public partial class simulationRobo : UserControl
    {
        /// <summary>
        /// The default is one Storyboard instance, so every control that never sets this property
        /// shares that same object.
        /// </summary>
        public static readonly DependencyProperty storyBoardProperty =
        DependencyProperty.Register("storyBoard",
        typeof(Storyboard), typeof(simulationRobo), new FrameworkPropertyMetadata(new Storyboard()));

        public simulationRobo()
        {
            InitializeComponent();
        }

        public Storyboard storyBoard
        {
            get { return (Storyboard)GetValue(storyBoardProperty); }
            set { SetValue(storyBoardProperty, value); }
        }
    }
}
