/*
 * Adorner that draws a single ResizeChrome over a ContentControl. The chrome gets the adorned item
 * as its DataContext and is arranged to fill the adorner's whole bounds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;

namespace RoboforkApp
{
    /// <summary>
    /// An Adorner Class that lets the User Resize user controls bounds
    /// </summary>
    public class ResizeAdorner : Adorner
    {
        VisualCollection visuals;
        ResizeChrome chrome;

        protected override int VisualChildrenCount
        {
            get
            {
                return visuals.Count;
            }
        }

        public ResizeAdorner(ContentControl designerItem)
            : base(designerItem)
        {
            //setup the chrome
            chrome = new ResizeChrome();
            // Making this adorner the collection's parent makes the chrome a visual child, which
            // VisualChildrenCount and GetVisualChild then report.
            visuals = new VisualCollection(this);
            visuals.Add(chrome);

            chrome.DataContext = designerItem;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            //arranges the chrome
            chrome.Arrange(new Rect(arrangeBounds));
            // Returning the given size keeps the adorner exactly as large as the space it was
            // given.
            return arrangeBounds;
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }
    }

}
