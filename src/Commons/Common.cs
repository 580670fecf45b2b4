/*
 * Helpers for finding a tree item's parent in the WPF visual tree and for converting map distances
 * and points by a scale factor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RoboforkApp.Commons
{
    public class Common
    {
        public ItemsControl GetSelectedTreeViewItemParent (TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            // Climbs the visual tree past non-item elements until it reaches the enclosing
            // TreeViewItem or the TreeView itself.
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as ItemsControl;
        }
        /// <summary>
        /// Divides a map distance by the display distance, for example 5000 / 1000 = 5.
        /// </summary>
        public double ConvertScaleMap(double distance, double displayDistance)
        {
            return distance / displayDistance;
        }
        public double ConvertPointMap(double x, double scale)
        {
            // Scales a coordinate by multiplying, for example 5 * 0.2 = 1.
            return x * scale;
        }
    }
}
