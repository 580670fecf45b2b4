/*
 * An items control for the designer palette: any item that is not already a ToolboxItem gets a new
 * ToolboxItem as its container, so every entry gets that class's drag behavior.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RoboforkApp
{
    public class Toolbox : ItemsControl
    {
        #region Methods
        /// <summary>
        /// Defaults to 65 by 65; the value is only stored and exposed here.
        /// </summary>
        private Size defaultItemSize = new Size(65.0, 65.0);

        public Size DefaultItemSize
        {
            get { return defaultItemSize; }
            set { defaultItemSize = value; }
        }
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToolboxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            return item is ToolboxItem;
        }
        #endregion
    }
}
