/*
 * An item placed on a DesignerCanvas: content that can be selected, so that the canvas lists it in
 * SelectedItems and ResizeThumb and MainWindow.Rotate act on it.
 */
using System.Windows.Controls;

namespace RboforkApp.Class
{
    public class DesignerItem : ContentControl
    {
        /// <summary>
        /// True while the item belongs to the canvas selection; DeselectAll clears it.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
