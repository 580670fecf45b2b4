/*
 * Resizes every selected item on the canvas together when a resize handle is dragged. DragStarted
 * records the item the thumb belongs to and that item's parent canvas, and DragDelta uses them to
 * apply one shared change to all selected items. The thumb's own VerticalAlignment and
 * HorizontalAlignment tell which edge it sits on. The change is clamped so that no item shrinks
 * below its MinHeight or MinWidth and, for the top and left edges, none moves past the canvas
 * origin.
 */
using System;
using RoboforkApp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace RoboforkApp
{
    /// <summary>
    /// An extension to the default sizing-thumb. Respects the minimum height and width
    /// of the DesignerItems we'll resize.
    /// </summary>
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// Set at each drag start from DataContext. It is null when the thumb is not bound to a
        /// DesignerItem, and then drags do nothing.
        /// </summary>
        private DesignerItem designerItem;
        /// <summary>
        /// Found only when the canvas is the item's direct visual parent; otherwise it stays null
        /// and resizing is skipped.
        /// </summary>
        private DesignerCanvas designerCanvas;

        public ResizeThumb()
        {
            DragStarted += new DragStartedEventHandler(ResizeThumb_DragStarted);
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
        }

        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.designerItem = this.DataContext as DesignerItem;
            if (this.designerItem != null)
            {
                this.designerCanvas = VisualTreeHelper.GetParent(this.designerItem) as DesignerCanvas;
            }
        }

        /// <summary>
        /// Handles the DragDelta event of the Thumb control. Resizes the selected designeritems
        /// </summary>
        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (this.designerItem != null && this.designerCanvas != null)
            {
                if (this.designerItem.IsSelected)
                {
                    // These hold the smallest left and top positions and the smallest spare size
                    // over the whole selection, so one clamped delta fits every item.
                    double minLeft = double.MaxValue;
                    double minTop = double.MaxValue;
                    double minDeltaVertical = double.MaxValue;
                    double minDeltaHorizontal = double.MaxValue;

                    // we only resize DesignerItems
                    foreach (DesignerItem item in this.designerCanvas.SelectedItems)
                    {
                        // determine if we can resize or there's an item becomming too small.
                        minLeft = Math.Min(Canvas.GetLeft(item), minLeft);
                        minTop = Math.Min(Canvas.GetTop(item), minTop);


                        // Spare height is how far an item may still shrink; for example,
                        // ActualHeight 50 with MinHeight 30 leaves 20.
                        minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
                        minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
                    }

                    if (designerItem.IsSelected)
                    {
                        foreach (DesignerItem item in this.designerCanvas.SelectedItems)
                        {
                            switch (this.VerticalAlignment)
                            {
                                // Bottom edge: dragging down grows the items, and dragging up
                                // shrinks them by at most the spare height. For example, a change
                                // of -30 with 20 spare shrinks every item by 20.
                                case System.Windows.VerticalAlignment.Bottom:
                                    // we can only resize to a minimal height, 
                                    // so we need to take the maximum amount we can apply
                                    double top = Math.Min(-e.VerticalChange, minDeltaVertical);
                                    item.Height = item.ActualHeight - (top);
                                    break;
                                // Top edge: the change moves the top and shrinks the height by the
                                // same amount. It is limited below by -minTop, so no item goes
                                // above 0, and above by the spare height. For example, with minTop
                                // 10 a change of -25 becomes -10, which moves the items up 10 and
                                // grows them by 10.
                                case System.Windows.VerticalAlignment.Top:

                                    // we've clicked on the top-thumb, check if we can move to minimal height.
                                    double gridtop = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);

                                    // update height & position
                                    Canvas.SetTop(item, Canvas.GetTop(item) + gridtop);
                                    item.Height = item.ActualHeight - (gridtop);

                                    break;
                            }

                            switch (this.HorizontalAlignment)
                            {
                                // The left edge works like the top edge, bounded by minLeft and
                                // the spare width.
                                case System.Windows.HorizontalAlignment.Left:
                                    // check if we can move left

                                    double gridLeft = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
                                    // update width & position
                                    Canvas.SetLeft(item, Canvas.GetLeft(item) + gridLeft);
                                    item.Width = item.ActualWidth - (gridLeft);
                                    break;
                                // The right edge works like the bottom edge, with the spare width
                                // as the limit.
                                case System.Windows.HorizontalAlignment.Right:
                                    // we can only resize to a minimal size
                                    double gridLeft1 = Math.Min(-e.HorizontalChange, minDeltaHorizontal);

                                    item.Width = item.ActualWidth - (gridLeft1);

                                    break;
                            }

                        }

                    }
                    // The drag is marked handled only when the thumb's item is selected.
                    e.Handled = true;
                }
            }
        }
    }
}
