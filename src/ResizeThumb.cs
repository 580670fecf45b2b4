/*
 * Resizes every selected DesignerItem on a DesignerCanvas together when this thumb is dragged.
 * DragStarted finds the item through the thumb's DataContext and takes the canvas as that item's
 * visual parent. Each DragDelta first scans the selection for the smallest left and top and for
 * the least room any item has above its minimum size. It then applies one clamped change to all
 * selected items, and the thumb's own alignment decides which edges move.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using RboforkApp.Class;

namespace RoboforkApp
{
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// Both fields are set at drag start and read by every delta; if either stays null, drags
        /// do nothing.
        /// </summary>
        private DesignerItem designerItem;
        private DesignerCanvas designerCanvas;

        public ResizeThumb()
        {
            DragStarted += new DragStartedEventHandler(this.ResizeThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(this.ResizeThumb_DragDelta);
        }

        private void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.designerItem = this.DataContext as DesignerItem;

            if (this.designerItem != null)
            {
                // Only a DesignerCanvas that is the item's direct visual parent is used.
                this.designerCanvas = VisualTreeHelper.GetParent(this.designerItem) as DesignerCanvas;
            }
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The thumb's own item must also be selected, because the change is applied to the
            // whole selection.
            if (this.designerItem != null && this.designerCanvas != null && this.designerItem.IsSelected)
            {
                double minLeft, minTop, minDeltaVertical, minDeltaHorizontal;
                minLeft = minTop = minDeltaVertical = minDeltaHorizontal = double.MaxValue;

                foreach (DesignerItem item in this.designerCanvas.SelectedItems)
                {
                    minLeft = Math.Min(Canvas.GetLeft(item), minLeft);
                    minTop = Math.Min(Canvas.GetTop(item), minTop);

                    // This is the room an item has to shrink before it reaches its minimum, and
                    // the smallest room in the selection limits every item: heights 100 and 40
                    // with minimum 30 give 70 and 10, so no item may shrink by more than 10.
                    minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
                    minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
                }

                foreach (DesignerItem item in this.designerCanvas.SelectedItems)
                {
                    switch (this.VerticalAlignment)
                    {
                        case System.Windows.VerticalAlignment.Bottom:
                            {
                                // Dragging the bottom edge up gives a negative change, which
                                // shrinks the item: a change of -25 with 10 room gives a delta of
                                // 10, so the height drops by 10. Growing is not capped.
                                double dragDelta = Math.Min(-e.VerticalChange, minDeltaVertical);
                                item.Height = item.ActualHeight - dragDelta;
                                break;
                            }
                        case System.Windows.VerticalAlignment.Top:
                            {
                                // The Max keeps the topmost item from moving above 0: with minTop
                                // 5, a change of -20 becomes -5, so the items move up 5 and grow
                                // by 5; the top moves by the same delta the height loses.
                                double dragDelta = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);
                                Canvas.SetTop(item, Canvas.GetTop(item) + dragDelta);
                                item.Height = item.ActualHeight - dragDelta;
                                break;
                            }
                    }

                    switch (this.HorizontalAlignment)
                    {
                        case System.Windows.HorizontalAlignment.Left:
                            {
                                // Works like the top edge, with minLeft keeping the leftmost item
                                // at or to the right of 0.
                                double dragDelta = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
                                Canvas.SetLeft(item, Canvas.GetLeft(item) + dragDelta);
                                item.Width = item.ActualWidth - dragDelta;
                                break;
                            }
                        case System.Windows.HorizontalAlignment.Right:
                            {
                                double dragDelta = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
                                item.Width = item.ActualWidth - dragDelta;
                                break;
                            }
                    }
                }
                // The drag is marked handled only when a resize was applied.
                e.Handled = true;
            }
        }
    }
}
