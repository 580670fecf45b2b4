/*
 * Turns a toolbox entry into a drag source. A press records the start point. Once the pointer
 * moves far enough with the left button down, the entry's Content is serialised to XAML and
 * offered as a copy drag under the "DESIGNER_ITEM" format.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;


    namespace RoboforkApp
    {
        public class ToolboxItem : ContentControl
        {
            static ToolboxItem()
            {
                // Makes the control pick up a style keyed by its own type instead of
                // ContentControl's.
                FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolboxItem), new FrameworkPropertyMetadata(typeof(ToolboxItem)));
            }

            /// <summary>
            /// Null when no press is being tracked. Any button press sets it, and the first move
            /// without the left button held clears it.
            /// </summary>
            private Point? dragStartPoint = null;

            protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
            {
                base.OnPreviewMouseDown(e);
                dragStartPoint = new Point?(e.GetPosition(this));

            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    dragStartPoint = null;
                }
                if (dragStartPoint.HasValue)
                {
                    Point position = e.GetPosition(this);
                    // Either axis reaching the system drag threshold is enough to start the drag.
                    if (SystemParameters.MinimumHorizontalDragDistance <= Math.Abs(position.X - dragStartPoint.Value.X) ||
                         SystemParameters.MinimumVerticalDragDistance <= Math.Abs(position.Y - dragStartPoint.Value.Y))
                    {
                        string xaml = XamlWriter.Save(Content);
                        DataObject data = new DataObject("DESIGNER_ITEM", xaml);
                        if (data != null)
                        {
                            DragDrop.DoDragDrop(this, data, DragDropEffects.Copy);
                        }

                    }
                    // Marked handled for any tracked move, even one still below the threshold.
                    e.Handled = true;
                }
            }
        }
    }
