/*
 * Holds a width and a height scale factor for the drawing canvas as two plain doubles, with no
 * checks on the values set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace RoboforkApp.DataModel
{
    class ScaleCanvas
    {
        private double _scaleWidthCanvas;
        private double _scaleHeightCanvas;
        
        
        /// <summary>
        /// Sets nothing, so both scale factors stay 0 until a caller assigns them.
        /// </summary>
        public ScaleCanvas()
        {
        }
        

        public double scaleWidthCanvas
        {
            get { return _scaleWidthCanvas; }
            set { _scaleWidthCanvas = value; }
        }

        public double scaleHeightCanvas
        {
            get { return _scaleHeightCanvas; }
            set { _scaleHeightCanvas = value; }
        }
    }
}
