/*
 * Links a designer canvas to a schedule canvas, sizes both from their host grids once layout is
 * done, and turns tree-view selections into canvas operations by switching on each item's Tag
 * string. The constructor prepares route drawing and hands the schedule canvas to the designer.
 * Window_Loaded then measures the grids and reads the file. The vehicle and project trees grow at
 * runtime: the trailing "[+]" and separator items are removed, the new items are appended with the
 * same Selected handlers, and the trailing items are put back. Two counters number the new items,
 * and their values carry over from one added item to the next.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RoboforkApp.DataModel;
using System.Windows.Media.Animation;

namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for RoboforkMenuView.xaml
    /// </summary>
    public partial class RoboforkMenu : Window
    {
        #region Variables Declaration
        /// <summary>
        /// Vehicle counter, incremented before each use, so the first vehicle added gets number 16
        /// (header "FK16_#1", Name "FK_16"); AddNewVehicleItem and AddNewProjectItem both advance
        /// it, so numbers keep rising across projects.
        /// </summary>
        public int IndexVehicle = 15;
        /// <summary>
        /// Project counter, incremented before use, so the first added project is headed
        /// "Project[1工場]".
        /// </summary>
        public int IndexProject = 0;
        #endregion

        #region Constructor
        public RoboforkMenu()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because MyDesignerCanvas and MyScheduleCanvas exist
            // only after the XAML is loaded.
            Load_Form();
        }
        void Load_Form()
        {
            MyDesignerCanvas.InitDrawRoute();
            MyDesignerCanvas.scheduleCanvas = MyScheduleCanvas;
        }
        #endregion

        #region FormLoad
        /// <summary>
        /// Sizing waits for Loaded because ActualWidth and ActualHeight are zero before the first
        /// layout pass; ReadFile runs after the scale DataContext is in place.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GetScaleCanVas();
            GetScheduleCanVas();
            MyDesignerCanvas.ReadFile();
        }

        /// <summary>
        /// Scales a logical 1000 x 1000 canvas to the grid's real size, e.g. a grid of 800 x 600
        /// gives scaleWidthCanvas 0.8 and scaleHeightCanvas 0.6, which the designer canvas gets
        /// through its DataContext.
        /// </summary>
        public void GetScaleCanVas()
        {
            double w = 0;
            double h = 0;
            w = this.GridCanVas.ActualWidth;
            h = this.GridCanVas.ActualHeight;
            const double CanvasdWidth = 1000;
            const double CanvasHeight = 1000;
            DataModel.ScaleCanvas a = new DataModel.ScaleCanvas();
            a.scaleWidthCanvas = w / CanvasdWidth;
            a.scaleHeightCanvas = h / CanvasHeight;
            MyDesignerCanvas.DataContext = a;
        }

        /// <summary>
        /// Stores the schedule grid's measured size in members reached through the DesignerCanvas
        /// type rather than an instance.
        /// </summary>
        public void GetScheduleCanVas()
        {
            double w = 0;
            double h = 0;
            w = this.MCGridShedule.ActualWidth;
            h = this.MCGridShedule.ActualHeight;
            DesignerCanvas.CanvasScheduleWidth = w;
            DesignerCanvas.CanvasScheduleHeight = h;
        }
        #endregion

        #region Menu Event

        /// <summary>
        /// Expects the item to carry a Tag; a Tag that matches no case does nothing.
        /// </summary>
        void btnMenu_Selected(object sender, RoutedEventArgs e)
        {
            if (sender as TreeViewItem == null) return;

            switch (((TreeViewItem)sender).Tag.ToString())
            {
                // "NodeTree" uses the New variant, which also re-links the schedule canvas, while
                // "SetFreeNodes" only resets and sets DrawSetFreeNode.
                case "NodeTree":
                    NewDoBeginSetFreeNotes();
                    break;
                case "SetupRestriction":
                    DoBeginSetupRestriction();
                    break;
                case "SetStart":
                    DoBeginSetStart();
                    break;
                case "SetGoal":
                    DoBeginSetGoal();
                    break;
                case "SetupRoute":
                    DoBeginSetupRoute();
                    break;
                case "MakeRoot":
                    DoBeginMakeRoot();
                    break;
                case "DeleteRoute":
                    DoBeginDeleteRoute();
                    break;
                case "SetAutoNodes":
                    DoBeginSetAutoNotes();
                    break;
                case "SetFreeNodes":
                    DoBeginSetFreeNotes();
                    break;
                case "ScheduleRoute":
                    DoBeginSetSchedule();
                    break;
                case "TaskpattermTree":
                    DoBeginTask();
                    break;
                case "InfoFork":
                    LoadInfoFork();
                    break;
                case "InfoNode":
                    LoadInfoNode();
                    break;
            }
        }

        void DoBeginSetSchedule()
        {
            MyDesignerCanvas.SetScheduleRoute();
        }

        /// <summary>
        /// Init runs before the new Operation is set, so the state of the previous operation does
        /// not carry into this mode.
        /// </summary>
        void NewDoBeginSetFreeNotes()
        {
            MyDesignerCanvas.Init();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.NewDrawSetFreeNode;
            MyDesignerCanvas.scheduleCanvas = MyScheduleCanvas;
        }

        /// <summary>
        /// LoadDBFlag is raised before GetInfoFork is called and stays raised until
        /// btnMenu_UnselectedSet gets an item tagged "InfoFork" or "InfoNode".
        /// </summary>
        void LoadInfoFork()
        {
            DesignerCanvas.LoadDBFlag = true;
            MyDesignerCanvas.GetInfoFork();
        }

        void LoadInfoNode()
        {
            DesignerCanvas.LoadDBFlag = true;
            MyDesignerCanvas.GetInfoNode();
        }

        /// <summary>
        /// Only the "InfoFork" and "InfoNode" tags lower LoadDBFlag; items with no Tag, such as the
        /// Work "[+]", Connect, Parameter and Logging items built by AddNewProjectItem, return at
        /// the Tag check.
        /// </summary>
        void btnMenu_UnselectedSet(object sender, RoutedEventArgs e)
        {
            if ((TreeViewItem)sender == null) return;
            if (((TreeViewItem)sender).Tag == null) return;

            string tag = ((TreeViewItem)sender).Tag.ToString();
            switch (tag)
            {
                case "InfoFork":
                    DesignerCanvas.LoadDBFlag = false;
                    break;
                case "InfoNode":
                    DesignerCanvas.LoadDBFlag = false;
                    break;
            }
        }
        /// <summary>
        /// Starts the schedule animation from the designer's schedule nodes, its vehicle model and
        /// the selected vehicle index, so these must be filled in on the designer first.
        /// </summary>
        void DoBeginTask()
        {
            MyScheduleCanvas.CreateSimulation(MyDesignerCanvas.ucScheduleNode_Lst, MyDesignerCanvas.VehicleModel, MyDesignerCanvas.VehicleIndex);
        }
        void DoBeginSetAutoNotes()
        {
            MyDesignerCanvas.SetAutoNodes();
        }
        void DoBeginSetFreeNotes()
        {
            MyDesignerCanvas.Init();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawSetFreeNode;
        }
        /// <summary>
        /// Besides switching to obstacle drawing, resets the mouse state to None so a drag in
        /// progress from another mode is not carried over.
        /// </summary>
        void DoBeginSetupRestriction()
        {
            MyDesignerCanvas.Init();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawObstract;
            MyDesignerCanvas.mouseState = DesignerCanvas.MouseState.None;
        }
        void DoBeginSetStart()
        {
            MyDesignerCanvas.CreateStartPoint();
        }
        void DoBeginSetGoal()
        {
            MyDesignerCanvas.CreateGoalPoint();
        }
        void DoBeginSetupRoute()
        {
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawRoute;
        }
        void DoBeginMakeRoot()
        {
            // The current pRootLine is taken off the canvas before MakeRoot builds a new one.
            MyDesignerCanvas.Children.Remove(MyDesignerCanvas.pRootLine);
            MyDesignerCanvas.MakeRoot();
        }
        void DoBeginDeleteRoute()
        {
            // The route is cleared only on OK; Cancel or closing the box leaves it as it is.
            MessageBoxResult result = MessageBox.Show("Do you want delete route?", "Delete route", MessageBoxButton.OKCancel);
            if (result == MessageBoxResult.OK)
            {
                MyDesignerCanvas.ClearRoute();
            }
        }
        /// <summary>
        /// Only shows which item was selected; the button choice is not acted on.
        /// </summary>
        private void GetPassplanTree(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Selected PassplanTree", "", MessageBoxButton.OKCancel);
        }
        private void SetPassplanTree(object sender, RoutedEventArgs e)
        {

        }
        private void GetNodeTree(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Selected NodeTree", "", MessageBoxButton.OKCancel);
        }
        private void SetNodeTree(object sender, RoutedEventArgs e)
        {

        }
        private void GetFK15Tree(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Selected FK15Tree", "", MessageBoxButton.OKCancel);
        }
        private void SetFK15Tree(object sender, RoutedEventArgs e)
        {

        }

        void GetVehicleAddTree(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Selected VehicleAddTree", "", MessageBoxButton.OKCancel);
        }
        #endregion

        #region VehicleMenu Event
        /// <summary>
        /// Name, Tag and Header of the item are read up front; Tag selects the action, while Name
        /// and Header feed GetDataVehicle.
        /// </summary>
        void btnVehicleItem_Selected(object sender, RoutedEventArgs e)
        {
            if (sender as TreeViewItem == null) return;

            string nameItem = ((TreeViewItem)sender).Name.ToString();  //For Name
            string tag = ((TreeViewItem)sender).Tag.ToString();        //For Type
            string header = ((TreeViewItem)sender).Header.ToString();  //For Name

            // Defaults to the Vehicle item declared in XAML; when the event's OriginalSource is a
            // TreeViewItem, its nearest container in the visual tree is used instead, so a "[+]"
            // under a project's own Vehicle node adds to that list.
            TreeViewItem vehicle = Vehicle;
            if (e.OriginalSource is TreeViewItem)
            {
                ItemsControl i = GetSelectedTreeViewItemParent(e.OriginalSource as TreeViewItem);
                vehicle = i as TreeViewItem;
            }

            switch (tag)
            {
                case "VehicleAddTree":
                    AddNewVehicleItem(vehicle);
                    break;

                case "VehicleItem":
                    GetDataVehicle(nameItem, header);
                    break;
            }
        }
        /// <summary>
        /// Each vehicle list ends with "[+]" followed by a separator, so the two RemoveAt calls
        /// drop the separator and then "[+]". The new vehicle is appended and both items are
        /// re-created, keeping them last. The list needs at least two items, or RemoveAt throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        void AddNewVehicleItem(TreeViewItem treeitem)
        {
            IndexVehicle++;
            treeitem.Items.RemoveAt(treeitem.Items.Count - 1);
            treeitem.Items.RemoveAt(treeitem.Items.Count - 1);

            TreeViewItem item1 = new TreeViewItem();
            item1.Header = "FK" + IndexVehicle.ToString() + "_#1";
            item1.Tag = "VehicleItem";
            item1.FontSize = 14;
            // The new vehicle uses the same handler, so selecting it later reaches the
            // "VehicleItem" case.
            item1.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            item1.IsExpanded = true;
            item1.Name = "FK_" + IndexVehicle.ToString();
            treeitem.Items.Add(item1);

            TreeViewItem item2 = new TreeViewItem();
            item2.Header = "[+]";
            item2.Tag = "VehicleAddTree";
            item2.FontSize = 14;
            item2.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            item2.Name = "VehicleAdd";
            treeitem.Items.Add(item2);

            TreeViewItem item3 = new TreeViewItem();
            item3.Header = "--------------------";
            item3.FontSize = 14;
            item3.Name = "UnderLine";
            treeitem.Items.Add(item3);
        }
        void GetDataVehicle(string nameItem, string header)
        {
            // VehicleItem is set to the item's Name (e.g. "FK_16") before GetdataVehicle is
            // called.
            MyDesignerCanvas.VehicleItem = nameItem;
            MyDesignerCanvas.GetdataVehicle();
            // The Header (e.g. "FK16_#1") becomes the schedule label, "Work [FK16_#1]" and "Task
            // patterm [FK16_#1]".
            LabelSchedule.Content = header;
            WorkVehicle.Content = "Work [" + header + "]";
            TaskpattermTree.Header = "Task patterm [" + header + "]";
        }
        #endregion

        #region ProjectMenu Event
        /// <summary>
        /// Same Name/Tag/Header dispatch as the vehicle tree; "ProjectAddTree" builds a new project
        /// and "ProjectItem" passes the item on to GetDataProject.
        /// </summary>
        void btnProjectItem_Selected(object sender, RoutedEventArgs e)
        {
            if (sender as TreeViewItem == null) return;

            string nameItem = ((TreeViewItem)sender).Name.ToString();  //For Name
            string tag = ((TreeViewItem)sender).Tag.ToString();        //For Type
            string header = ((TreeViewItem)sender).Header.ToString();  //For Name


            switch (tag)
            {
                case "ProjectAddTree":
                    AddNewProjectItem();
                    break;

                case "ProjectItem":
                    GetDataProject(nameItem, header);
                    break;
            }
        }

        /// <summary>
        /// The root list always ends with the "[+New Project]" item, which is removed first and
        /// re-added at the end. In between, a project subtree is appended with Map, Vehicle, Work,
        /// Setting and Logging branches and a separator. For example, with IndexProject 0 and
        /// IndexVehicle 15 the result is "Project[1工場]" with vehicle "FK16_#1".
        /// </summary>
        void AddNewProjectItem()
        {
            IndexProject++;
            ProjectTreeView.Items.RemoveAt(ProjectTreeView.Items.Count - 1);

            TreeViewItem item1 = new TreeViewItem();
            item1.Header = "Project[" + IndexProject + "工場]";
            item1.FontSize = 14;
            item1.Selected += new RoutedEventHandler(btnProjectItem_Selected);
            item1.Name = "Project";
            item1.Tag = "ProjectItem";
            item1.IsExpanded = true;
            ProjectTreeView.Items.Add(item1);

            TreeViewItem item2 = new TreeViewItem();
            item2.Header = "Map";
            item2.FontSize = 14;
            item2.Name = "Map";
            item1.Items.Add(item2);

            TreeViewItem item3 = new TreeViewItem();
            item3.Header = "Setup Restriction";
            item3.FontSize = 14;
            // Map entries reuse btnMenu_Selected with the same Tags as the static menu, so they
            // start the same designer operations.
            item3.Selected += new RoutedEventHandler(btnMenu_Selected);
            item3.Name = "SetupRestriction";
            item3.Tag = "SetupRestriction";
            item2.Items.Add(item3);

            TreeViewItem item4 = new TreeViewItem();
            item4.Header = "Node";
            item4.FontSize = 14;
            item4.Selected += new RoutedEventHandler(btnMenu_Selected);
            item4.Name = "NodeTree";
            item4.Tag = "NodeTree";
            item2.Items.Add(item4);

            TreeViewItem item5 = new TreeViewItem();
            item5.Header = "--------------------";
            item5.FontSize = 14;
            item2.Items.Add(item5);

            TreeViewItem item6 = new TreeViewItem();
            item6.Header = "Vehicle";
            item6.FontSize = 14;
            // Each project's Vehicle node gets its own Name from the project number, e.g.
            // "Vehicle1".
            item6.Name = "Vehicle" + IndexProject.ToString();
            item1.Items.Add(item6);
            // Shares the vehicle counter with AddNewVehicleItem, so a new project's first vehicle
            // continues the running numbering instead of restarting.
            IndexVehicle++;
            TreeViewItem item7 = new TreeViewItem();
            item7.Header = "FK" + IndexVehicle.ToString() + "_#1";
            item7.Tag = "VehicleItem";
            item7.FontSize = 14;
            item7.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            item7.IsExpanded = true;
            item7.Name = "FK_" + IndexVehicle.ToString();
            item6.Items.Add(item7);
            // The vehicle list ends with "[+]" and a separator, the layout AddNewVehicleItem
            // relies on when it removes the last two items.
            item7 = new TreeViewItem();
            item7.Header = "[+]";
            item7.Tag = "VehicleAddTree";
            item7.FontSize = 14;
            item7.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            item7.Name = "VehicleAdd";
            item6.Items.Add(item7);
            item7 = new TreeViewItem();
            item7.Header = "--------------------";
            item7.FontSize = 14;
            item7.Name = "UnderLine";
            item6.Items.Add(item7);

            TreeViewItem item8 = new TreeViewItem();
            item8.Header = "Work";
            item8.FontSize = 14;
            item1.Items.Add(item8);
            TreeViewItem item9 = new TreeViewItem();
            // Uses the same IndexVehicle value as the vehicle just created, so the task pattern
            // header matches that vehicle.
            item9.Header = "Task patterm [FK" + IndexVehicle.ToString() + "_#1]";
            item9.FontSize = 14;
            item9.Name = "TaskpattermTree";
            item9.Tag = "TaskpattermTree";
            item9.Selected += new RoutedEventHandler(btnMenu_Selected);
            item9.IsExpanded = true;
            item8.Items.Add(item9);
            item9 = new TreeViewItem();
            item9.Header = "[+]";
            item9.FontSize = 14;
            // These setting and work items hook btnMenu_UnselectedSet but carry no Tag, so
            // selecting them has no effect there.
            item9.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            item9.Name = "WorkAddTree";
            item8.Items.Add(item9);
            item9 = new TreeViewItem();
            item9.Header = "--------------------";
            item9.FontSize = 14;
            item8.Items.Add(item9);

            TreeViewItem item10 = new TreeViewItem();
            item10.Header = "Setting";
            item10.FontSize = 14;
            item1.Items.Add(item10);
            TreeViewItem item11 = new TreeViewItem();
            item11.Header = "Connect [Wi-Fi]";
            item11.FontSize = 14;
            item11.Name = "ConnectTree";
            item11.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            item11.IsExpanded = true;
            item10.Items.Add(item11);
            item11 = new TreeViewItem();
            item11.Header = "Parameter";
            item11.FontSize = 14;
            item11.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            item11.Name = "ParameterTree";
            item10.Items.Add(item11);
            item11 = new TreeViewItem();
            item11.Header = "--------------------";
            item11.FontSize = 14;
            item10.Items.Add(item11);

            TreeViewItem item12 = new TreeViewItem();
            item12.Header = "Logging";
            item12.Name = "LoggingTree";
            item12.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            item12.FontSize = 14;
            item1.Items.Add(item12);

            TreeViewItem item13 = new TreeViewItem();
            item13.Header = "--------------------";
            item13.FontSize = 14;
            item1.Items.Add(item13);

            TreeViewItem item14 = new TreeViewItem();
            item14.Header = "[+New Project]";
            item14.FontSize = 14;
            item14.Selected += new RoutedEventHandler(btnProjectItem_Selected);
            item14.Name = "NewProjectTree";
            item14.Tag = "ProjectAddTree";
            ProjectTreeView.Items.Add(item14);
        }
        void GetDataProject(string nameItem, string header)
        {

        }
        #endregion

        /// <summary>
        /// Climbs the visual tree one parent at a time, skipping presenters and panels between tree
        /// levels, and returns the first TreeViewItem or TreeView above the item, i.e. the
        /// container whose Items hold it.
        /// </summary>
        public ItemsControl GetSelectedTreeViewItemParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as ItemsControl;
        }
    }
}
