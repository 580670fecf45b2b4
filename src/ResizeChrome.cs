/*
 * Control with no logic of its own; its static constructor makes WPF look up its default style by
 * the ResizeChrome type.
 */
using System.Windows;
using System.Windows.Controls;

namespace RoboforkApp
{
    public class ResizeChrome : Control
    {
        static ResizeChrome()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeChrome), new FrameworkPropertyMetadata(typeof(ResizeChrome)));
        }
    }

}
