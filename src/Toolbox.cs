/*
 * An ItemsControl that wraps each item in a new ToolboxItem unless the item already is one, so
 * every entry gains the drag behaviour.
 */
using System.Windows;
using System.Windows.Controls;

    namespace RoboforkApp
    {
        public class Toolbox : ItemsControl
        {
            /// <summary>
            /// Defaults to 65 by 65; this class only stores it.
            /// </summary>
            private Size defaultItemSize = new Size(65, 65);

            public Size DefaultItemSize
            {
                get
                {
                    return defaultItemSize;
                }
                set
                {
                    defaultItemSize = value;
                }
            }

            protected override DependencyObject GetContainerForItemOverride()
            {
                return new ToolboxItem();
            }

            protected override bool IsItemItsOwnContainerOverride(object item)
            {
                return item is ToolboxItem;
            }
        }
    }
