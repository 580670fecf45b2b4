/*
 * Hosts the designer canvas and turns menu and toolbar clicks into canvas actions. The constructor
 * prepares route drawing, installs a default window style and merges a culture-specific string
 * dictionary. btnMenu_Click dispatches on each button's Tag. Modal tools clear every button
 * highlight, mark the clicked one, and set the canvas's Operation. One-shot commands such as
 * start, goal and auto nodes call a canvas method directly and leave no highlight. Rotation acts
 * on the canvas's selected items, turning their content and adjusting each item's position and
 * size.
 */
using RboforkApp.Class;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RoboforkApp
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Route drawing is prepared before anything else; DoBeginDeleteRoute repeats this call
            // after clearing, so the canvas always returns to this starting condition.
            MyDesignerCanvas.InitDrawRoute();
            SetDefaultForWindow();
            SetLanguageDictionary();
        }

        /// <summary>
        /// define the required styles in the construct as resource
        /// </summary>
        private void SetDefaultForWindow()
        {
            // WPF allows the metadata for a property to be overridden only once per type in a
            // process, and FindResource throws if no resource keyed by the Window type exists, so
            // this call must run once and only after InitializeComponent has loaded resources.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(System.Windows.Window), new FrameworkPropertyMetadata()
            {
                DefaultValue = this.FindResource(typeof(System.Windows.Window))
            });
        }

        /// <summary>
        /// Set language for form
        /// </summary>
        private void SetLanguageDictionary()
        {
            //We set default language English, and add new language by new resource file dynamic
            ResourceDictionary dict = new ResourceDictionary();
            // The full culture name is matched, so only exactly "ja-JP" selects Japanese; "en-US",
            // a neutral "ja" or any other culture such as "fr-FR" gets the English file.
            switch (System.Threading.Thread.CurrentThread.CurrentCulture.ToString())
            {
                case "en-US":
                    {
                        dict.Source = new Uri("..\\Resources\\LangResources.xaml", UriKind.Relative);
                        break;
                    }
                case "ja-JP":
                    {
                        dict.Source = new Uri("..\\Resources\\LangResources.ja-JP.xaml", UriKind.Relative);
                        break;
                    }
                default:
                    {
                        dict.Source = new Uri("..\\Resources\\LangResources.xaml", UriKind.Relative);
                        break;
                    }
            }
            // Merging into the window's own resources makes the strings resolvable for every
            // element inside this window.
            this.Resources.MergedDictionaries.Add(dict);
        }

        private void OnClickNew(object sender, RoutedEventArgs args)
        {
            // Every canvas child is removed, route drawings included, but the canvas Operation and
            // mouse state are left as they were.
            MyDesignerCanvas.Children.Clear();
        }
        private void OnClickRotateLeft(object sender, RoutedEventArgs args)
        {
            Rotate(-90);
        }

        private void OnClickRotateRight(object sender, RoutedEventArgs args)
        {
            Rotate(90);
        }

        /// <summary>
        /// Called with -90 or 90. Each selected item is turned about its centre by moving it and
        /// swapping its width and height, while the content's LayoutTransform carries the actual
        /// rotation.
        /// </summary>
        private void Rotate(double angle)
        {
            foreach (DesignerItem item in MyDesignerCanvas.SelectedItems)
            {
                // Items whose content is not a FrameworkElement are skipped entirely: neither
                // rotated nor moved or resized.
                FrameworkElement element = item.Content as FrameworkElement;

                if (element != null)
                {
                    // modify the rotate angle 
                    RotateTransform rotation = element.LayoutTransform as RotateTransform;

                    // first, create rotation if it doesn't exist
                    if (rotation == null)
                    {
                        // An existing LayoutTransform that is not a RotateTransform also yields
                        // null above and is replaced here.
                        rotation = new RotateTransform();

                        // LayoutTransform, unlike RenderTransform, makes layout measure the
                        // rotated bounds, matching the swapped item size below.
                        element.LayoutTransform = rotation;
                    }

                    // modify rotate angle
                    rotation.Angle = (rotation.Angle + angle) % 360;

                    // rotate according to the item 
                    Canvas.SetLeft(item, Canvas.GetLeft(item) - ((item.Height - item.Width) / 2));
                    // The shift keeps the centre fixed. For example, Left 10, Top 20, Width 100,
                    // Height 40 gives Left 40 and Top -10; after the swap the centre stays at (60,
                    // 40). Width and Height must hold explicit numbers for this to hold.
                    Canvas.SetTop(item, Canvas.GetTop(item) - ((item.Width - item.Height) / 2));

                    // swap the width and height
                    double height = item.Width;

                    item.Width = item.Height;
                    item.Height = height;

                }
            }
        }

        private void OnClickQuitApp(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            // Tag must be set on every button wired here; a tag matching no case does nothing, not
            // even clearing highlights.
            string strTag = ((Button)sender).Tag.ToString();
            switch (strTag)
            {
                // Each case first resets all highlights, then marks the clicked button with the
                // light blue shade when the tool stays active.
                case "SetupRestriction":
                    {
                        StopFocusAllButton();
                        ((Button)sender).Background = GetBrushesFromHex("#bee6fd");
                        DoBeginSetupRestriction();
                        break;
                    }
                case "SetupRoute":
                    {
                        StopFocusAllButton();
                        ((Button)sender).Background = GetBrushesFromHex("#bee6fd");
                        DoBeginSetupRoute();
                        break;
                    }
                case "MakeRoot":
                    {
                        StopFocusAllButton();
                        ((Button)sender).Background = GetBrushesFromHex("#bee6fd");
                        DoBeginMakeRoot();
                        // Route information is displayed right after the root is built, so it
                        // reflects the new result.
                        DoBeginDspRouteInfo();
                        break;
                    }
                case "SetStart":
                    {
                        StopFocusAllButton();
                        // Start, goal and auto nodes act at once, so their buttons are not
                        // highlighted.
                        DoBeginSetStart();
                        break;
                    }
                case "SetGoal":
                    {
                        StopFocusAllButton();
                        DoBeginSetGoal();
                        break;
                    }
                case "SetAutoNodes":
                    {
                        StopFocusAllButton();

                        DoBeginSetAutoNodes();
                        break;
                    }
                case "SetFreeNodes":
                    {
                        StopFocusAllButton();
                        ((Button)sender).Background = GetBrushesFromHex("#bee6fd");
                        DoBeginSetFreeNodes();
                        break;
                    }
                case "EditNode":
                    {
                        StopFocusAllButton();
                        ((Button)sender).Background = GetBrushesFromHex("#bee6fd");
                        DoBeginEditNode();
                        break;
                    }
                case "DeleteRoute":
                    {
                        StopFocusAllButton();
                        ((Button)sender).Background = GetBrushesFromHex("#bee6fd");
                        DoBeginDeleteRoute();
                        break;
                    }
            }
        }


        #region Function

        private void DoBeginDeleteRoute()
        {
            // Cancel or closing the dialog leaves the route untouched.
            MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show("Do you want delete route?", "Delete route", MessageBoxButton.OKCancel);
            if (messageBoxResult == MessageBoxResult.OK)
            {
                MyDesignerCanvas.ClearRoute();
                // Re-initialising after clearing lets a new route be drawn straight away, as at
                // startup.
                MyDesignerCanvas.InitDrawRoute();
            }
        }

        /// <summary>
        /// Set auto nodes.
        /// </summary>
        private void DoBeginSetAutoNodes()
        {
            MyDesignerCanvas.SetAutoNodes();
        }

        /// <summary>
        /// Set free nodes.
        /// </summary>
        private void DoBeginSetFreeNodes()
        {
            MyDesignerCanvas.Init();
            // Init runs before the mode switch so the new mode starts from a reset canvas.
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawSetFreeNode;
        }

        /// <summary>
        /// Edit node.
        /// </summary>
        private void DoBeginEditNode()
        {
            MyDesignerCanvas.InitNodeInfo_List();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.EditNode;
        }

        private void DoBeginSetGoal()
        {
            MyDesignerCanvas.CreateGoalPoint();
        }

        private void DoBeginSetStart()
        {
            MyDesignerCanvas.CreateStartPoint();
        }

        private void DoBeginMakeRoot()
        {
            // Any earlier root line is removed first so repeated MakeRoot clicks do not leave old
            // lines on the canvas.
            MyDesignerCanvas.Children.Remove(MyDesignerCanvas.pRootLine);
            MyDesignerCanvas.MakeRoot();
        }

        private void DoBeginDspRouteInfo()
        {
            MyDesignerCanvas.DspRouteInfo();
        }

        private void DoBeginSetupRoute()
        {
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawRoute;
        }

        private void DoBeginSetupRestriction()
        {
            MyDesignerCanvas.Init();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawObstract;
            // Mouse state is reset so an interaction left from a previous mode does not carry into
            // obstacle drawing.
            MyDesignerCanvas.mouseState = DesignerCanvas.MouseState.None;
        }

        private Brush GetBrushesFromHex(string hex)
        {
            BrushConverter converter = new BrushConverter();
            // Accepts "#RRGGBB" or "#AARRGGBB"; a six-digit value such as "#bee6fd" is fully
            // opaque.
            Brush myBrush = (Brush)converter.ConvertFromString(hex);
            return myBrush;
        }

        private void StopFocusAllButton()
        {
            // Each listed button is set back to the default grey, so at most one of them stays
            // highlighted after a click.
            btnSetupRestriction.Background = GetBrushesFromHex("#FFDDDDDD");
            btnSetupRoute.Background = GetBrushesFromHex("#FFDDDDDD");
            btnMakeRoot.Background = GetBrushesFromHex("#FFDDDDDD");
            btnSetStart.Background = GetBrushesFromHex("#FFDDDDDD");
            btnSetGoal.Background = GetBrushesFromHex("#FFDDDDDD");
            btnDeleteRoute.Background = GetBrushesFromHex("#FFDDDDDD");
            btnSetFreeNodes.Background = GetBrushesFromHex("#FFDDDDDD");
            btnEditNode.Background = GetBrushesFromHex("#FFDDDDDD");
        }
        #endregion

    }
}
