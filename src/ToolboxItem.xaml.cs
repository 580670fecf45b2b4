/*
 * A palette entry that starts a drag-and-drop copy of its content. A mouse press records where it
 * happened. A later move with the left button still down, once it passes the system minimum drag
 * distance, serializes Content to XAML and hands it to DoDragDrop under the "DESIGNER_ITEM"
 * format.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace RoboforkApp
{
    public class ToolboxItem : ContentControl
    {
        #region public static ctor

        static ToolboxItem()
        {
            // Points the default style key at this type, so a theme style for ToolboxItem applies
            // instead of ContentControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem), new FrameworkPropertyMetadata(typeof(ToolboxItem)));
        }
        #endregion

        #region Members

        /// <summary>
        /// Null means no press is pending; it is set on every mouse down.
        /// </summary>
        private Point? dragStartPoint = null;
        #endregion
        #region Methods

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            dragStartPoint = new Point?(e.GetPosition(this));
        }

        // Drag and drop object
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);            
            
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                // A released left button cancels any pending drag.
                dragStartPoint = null;
            }

            if (dragStartPoint.HasValue)
            {            
                Point position = e.GetPosition(this);

                // Movement past the system threshold on either axis starts the drag, so small
                // jitter during a click does not.
                if (SystemParameters.MinimumHorizontalDragDistance <= Math.Abs(position.X - dragStartPoint.Value.X)
                    || SystemParameters.MinimumVerticalDragDistance <= Math.Abs(position.Y - dragStartPoint.Value.Y))
                {

                    // XamlWriter.Save produces a string copy of the content, from which the drop
                    // target can build its own instance.
                    string itemXaml = System.Windows.Markup.XamlWriter.Save(this.Content);

                    DataObject dragData = new DataObject("DESIGNER_ITEM", itemXaml);
                    if (dragData != null)
                        DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy);
                }

                // The move is marked handled whenever a press is pending, even below the
                // threshold.
                e.Handled = true;
            }
        }
        #endregion
    }
}
