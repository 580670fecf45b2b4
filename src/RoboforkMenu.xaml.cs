/*
 * Main window code-behind that turns tree-view selections into actions on the map canvas
 * (MyDesignerCanvas) and the schedule canvas (MyScheduleCanvas). Each tree item carries a Tag, and
 * the Selected/Unselected handlers switch on it to put the canvas into a drawing mode, load data,
 * or run a simulation. The "[+]" and "[+New Project]" items build new vehicle and project subtrees
 * at runtime, so vehicle and project numbers come from counters kept on this window. The
 * constructor links the two canvases. Window_Loaded runs after the first layout pass, measures the
 * real grid sizes, loads the canvas file and shows the first map.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace RoboforkApp
{
    /// <summary>
    /// Interaction logic for RoboforkMenuView.xaml
    /// </summary>
    public partial class RoboforkMenu : Window
    {
        /// <summary>
        /// Logical map size, matching the 1000x1000 MCGrid in the XAML. The on-screen scale is
        /// actual size divided by this value.
        /// </summary>
        private const double CanvasWidth = 1000;
        private const double CanvasHeight = 1000;
        /// <summary>
        /// Shared helper whose GetSelectedTreeViewItemParent is used to walk up the tree from a
        /// selected vehicle item.
        /// </summary>
        private Commons.Common cm = new Commons.Common();

        /// <summary>
        /// Last vehicle number handed out. It starts at 15 because the XAML already declares FK_15,
        /// so the first added vehicle becomes FK16/FK_16. Every project also uses this one counter.
        /// </summary>
        public int IndexVehicle = 15;
        /// <summary>
        /// Number of projects added at runtime. The first added project is named "Project1"; the
        /// XAML project "ProjectAAA" is not counted.
        /// </summary>
        public int IndexProject = 0;
       

        public RoboforkMenu()
        {
            InitializeComponent();

            // Runs right after InitializeComponent, so the named XAML elements exist, but before
            // layout, so their sizes are not yet known.
            Load_Form();
          

        }
        private void Load_Form()
        {
         

            MyDesignerCanvas.InitDrawRoute();

            // Gives the map canvas a reference to the schedule canvas declared beside it in the
            // same grid.
            MyDesignerCanvas.scheduleCanvas = this.MyScheduleCanvas;

            // Gives the XAML project, ProjectAAA (the canvas's default ProjectItem), its entry in
            // the model, as AddNewProjectItem does for every added project.
            MyDesignerCanvas.AddNewProjectItem();

        }
        /// <summary>
        /// Sizes are read here rather than in the constructor because ActualWidth/ActualHeight stay
        /// 0 until WPF's first layout pass. The scale and schedule size are stored before ReadFile
        /// and the map background are applied.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {   
            GetScaleCanVas();

            GetScheduleCanVas();

            MyDesignerCanvas.ReadFile();
            DisplayMap_1();
                   

        }

        /// <summary>
        /// Computes the scale by dividing the measured grid size by 1000 and binds it to the canvas
        /// as DataContext. Example: a GridCanVas of 1200x800 gives scaleWidthCanvas 1.2 and
        /// scaleHeightCanvas 0.8. The two axes are scaled independently, so the aspect ratio is not
        /// kept.
        /// </summary>
        public void GetScaleCanVas()
        {
            double w = this.GridCanVas.ActualWidth;
            double h = this.GridCanVas.ActualHeight;

            DataModel.ScaleCanvas sc = new DataModel.ScaleCanvas();
            sc.scaleWidthCanvas = (w / CanvasWidth);
            sc.scaleHeightCanvas = (h / CanvasHeight);
            MyDesignerCanvas.DataContext = sc;

        }
        /// <summary>
        /// Stores the schedule grid's measured size in DesignerCanvas's static properties, so it is
        /// shared by every DesignerCanvas instance. MCGridShedule is bound in XAML to
        /// MyScheduleCanvas's actual size.
        /// </summary>
        public void GetScheduleCanVas()
        {
            double w = this.MCGridShedule.ActualWidth;
            double h = this.MCGridShedule.ActualHeight;

            DesignerCanvas.CanvasScheduleWidth = w;
            DesignerCanvas.CanvasScheduleHeight = h;
           

        }
        /// <summary>
        /// The decoded bitmap is painted as the background brush of the 1000x1000 MCGrid. The pack
        /// URI names a resource compiled into the application.
        /// </summary>
        private void DisplayMap_1()
        {
            ImageBrush ib = new System.Windows.Media.ImageBrush();

                ib.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Images/mapindex.png", UriKind.Absolute));

                //Apply the brush to the page background.
                MCGrid.Background = ib;

        }
        /// <summary>
        /// Same as DisplayMap_1 but with the other map image. GetDataVehicle chooses between the
        /// two.
        /// </summary>
        private void DisplayMap_2()
        {
            ImageBrush ib = new System.Windows.Media.ImageBrush();

            ib.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/Images/map.png", UriKind.Absolute));

            //Apply the brush to the page background.
            MCGrid.Background = ib;

        }


        /// <summary>
        /// Routes a map-menu item to its canvas action by Tag; tags with no case do nothing.
        /// "NodeTree" and "SetFreeNodes" both reset the canvas but set different modes
        /// (NewDrawSetFreeNode versus DrawSetFreeNode). The sender is the item that owns the
        /// handler, which is not always the item the user clicked.
        /// </summary>
        private void btnMenu_Selected(object sender, RoutedEventArgs e)
        {

            if (sender as TreeViewItem == null)
            {
                return;
            }

            TreeViewItem tr = (TreeViewItem)(sender);
            string strTag = tr.Tag.ToString();

            switch (strTag)
            {

                case "NodeTree":
                    NewDoBeginSetFreeNodes();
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
                    DoBeginSetAutoNodes();
                    break;

                case "SetFreeNodes":
                    DoBeginSetFreeNodes();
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
        private void DoBeginSetSchedule()
        {

            MyDesignerCanvas.SetScheduleRoute();

            
        }
       
        /// <summary>
        /// Unlike DoBeginSetFreeNodes, this also reassigns scheduleCanvas after Init, repeating the
        /// link made in Load_Form.
        /// </summary>
        private void NewDoBeginSetFreeNodes()
        {
            MyDesignerCanvas.Init();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.NewDrawSetFreeNode;
            MyDesignerCanvas.scheduleCanvas = this.MyScheduleCanvas;
        }
        /// <summary>
        /// LoadDBFlag is static and is raised before GetInfoFork runs. btnMenu_UnselectedSet lowers
        /// it when the "Fork" or "Node" item loses selection, so it stays true only while one of
        /// them is selected.
        /// </summary>
        private void LoadInfoFork()
        {
            DesignerCanvas.LoadDBFlag = true;
           
            MyDesignerCanvas.GetInfoFork();
        }
        private void LoadInfoNode()
        {
            DesignerCanvas.LoadDBFlag = true;

            MyDesignerCanvas.GetInfoNode();
        }
        /// <summary>
        /// Clears LoadDBFlag for the two Load DB items. Several XAML and runtime items also use
        /// this handler for their Selected event; their tags (or a missing tag) match no case, so
        /// for them it does nothing.
        /// </summary>
        private void btnMenu_UnselectedSet(object sender, RoutedEventArgs e)
        {

            if (sender as TreeViewItem == null)
            {
                return;
            }

            TreeViewItem tr = (TreeViewItem)(sender);
            string strTag = Convert.ToString(tr.Tag);

            switch (strTag)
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
        /// Simulates the vehicle schedule with the canvas's schedule-node list and the project
        /// model at ProjectIndex. ProjectIndex must therefore be a valid position in
        /// ProjectModelList; AddNewProjectItem sets it to the new project.
        /// </summary>
        private void DoBeginTask()
        {            

                MyScheduleCanvas.CreateSimulation(
                                                    MyDesignerCanvas.ucScheduleNode_Lst,
                                                    MyDesignerCanvas.ProjectModel.ProjectModelList[MyDesignerCanvas.ProjectIndex],
                                                   MyDesignerCanvas.VehicleIndex
                                                    );

        }
        
        private void DoBeginSetAutoNodes()
        {
            MyDesignerCanvas.SetAutoNodes();
        }

        private void DoBeginSetFreeNodes()
        {
            MyDesignerCanvas.Init();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawSetFreeNode;
        }

       
        /// <summary>
        /// Besides resetting the canvas and entering obstacle-drawing mode, this also clears
        /// mouseState so no earlier drag carries into the new mode.
        /// </summary>
        private void DoBeginSetupRestriction()
        {
            MyDesignerCanvas.Init();
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawObstract;
            MyDesignerCanvas.mouseState = DesignerCanvas.MouseState.None;
        }

        private void DoBeginSetStart()
        {
            MyDesignerCanvas.CreateStartPoint();
        }

        private void DoBeginSetGoal()
        {
            MyDesignerCanvas.CreateGoalPoint();
        }

        /// <summary>
        /// Only switches the mode; unlike the other drawing modes there is no Init call, so what is
        /// already on the canvas stays.
        /// </summary>
        private void DoBeginSetupRoute()
        {
            MyDesignerCanvas.Operation = DesignerCanvas.OperationState.DrawRoute;
        }

        private void DoBeginMakeRoot()
        {
            // The current pRootLine is taken off the canvas before MakeRoot runs, so selecting
            // "MakeRoot" again does not leave the previous line in Children.
            MyDesignerCanvas.Children.Remove(MyDesignerCanvas.pRootLine);
            MyDesignerCanvas.MakeRoot();
        }

        private void DoBeginDeleteRoute()
        {
            
            // The route is cleared only on OK; Cancel or closing the box leaves it as it is.
            MessageBoxResult rc = MessageBox.Show("Do you want delete route?", "Delete route", MessageBoxButton.OKCancel);
            if (rc == MessageBoxResult.OK)
            {
                MyDesignerCanvas.ClearRoute();
            }
        }


       
        /// <summary>
        /// These Get handlers only show a box naming the tree that was selected, and the Set
        /// handlers have empty bodies.
        /// </summary>
        private void GetPassplanTree(object sender, RoutedEventArgs e)
        {

            MessageBox.Show("Selected PassplanTree", "", MessageBoxButton.OKCancel);

        }
        private void SetPassplanTree(object sender, RoutedEventArgs e)
        {

        }
        private void GetNodeTree(object sender, RoutedEventArgs e)
        {

            MessageBox.Show("Selected NodeTree", "", MessageBoxButton.OKCancel);

        }
        private void SetNodeTree(object sender, RoutedEventArgs e)
        {

        }
        private void GetFK15Tree(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Selected FK15Tree", "", MessageBoxButton.OKCancel);
        }
        private void SetFK15Tree(object sender, RoutedEventArgs e)
        {

        }
        private void GetVehicleAddTree(object sender, RoutedEventArgs e)
        {

            MessageBox.Show("Selected VehicleAddTree", "", MessageBoxButton.OKCancel);

        }
        /// <summary>
        /// Handles vehicle items and their "[+]" item. The group defaults to the XAML Vehicle node
        /// and the project name to "ProjectAAA". When the event's original source is a
        /// TreeViewItem, the helper's result becomes the group passed to AddNewVehicleItem.
        /// Applying the helper again to that group gives the item whose Name is used as the project
        /// name.
        /// </summary>
        private void btnVehicleItem_Selected(object sender, RoutedEventArgs e)
        {
            if (sender as TreeViewItem == null)
            {
                return;
            }

            TreeViewItem treeitem = (TreeViewItem)sender;
            string strItem = treeitem.Name.ToString();
            string strTag = treeitem.Tag.ToString();
            string strHeader = treeitem.Header.ToString();

            string strProjectItem = "ProjectAAA";
            TreeViewItem parentTreeItem = this.Vehicle;

            TreeViewItem originalSource = e.OriginalSource as TreeViewItem;
            if (originalSource != null)
            {
                parentTreeItem = cm.GetSelectedTreeViewItemParent(originalSource) as TreeViewItem;
            }

            if (parentTreeItem != null)
            {
                TreeViewItem projectTreeItem = cm.GetSelectedTreeViewItemParent(parentTreeItem) as TreeViewItem;
                strProjectItem = projectTreeItem.Name.ToString();
            }

            switch (strTag)
            {
                case "VehicleAddTree":
                    AddNewVehicleItem(parentTreeItem);
                    break;

                case "VehicleItem":
                    GetDataVehicle(strProjectItem, strItem, strHeader); 
                    break;  

                
            }

        }
        /// <summary>
        /// Keeps "[+]" and the divider as the last two children: it removes them, appends the new
        /// vehicle, then re-adds fresh copies. Example: with IndexVehicle at 16 the new item gets
        /// header "FK17_#1" and Name "FK_17". The group must already end with those two items; with
        /// fewer than two children, RemoveAt(-1) throws ArgumentOutOfRangeException.
        /// </summary>
        private void AddNewVehicleItem(TreeViewItem treeitem)
        {
            

            IndexVehicle += 1;

            treeitem.Items.RemoveAt(treeitem.Items.Count - 1);
            treeitem.Items.RemoveAt(treeitem.Items.Count - 1);


            TreeViewItem tr1 = new TreeViewItem();
            tr1.Header = "FK" + IndexVehicle.ToString() + "_#1";
            tr1.Tag = "VehicleItem";
            tr1.FontSize = 13;
            // New vehicle and "[+]" items use the same handler as the XAML ones, so they can be
            // selected and can add further vehicles.
            tr1.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            tr1.IsExpanded = true;
            tr1.Name = "FK_" + IndexVehicle.ToString();
            treeitem.Items.Add(tr1);

            TreeViewItem tr6 = new TreeViewItem();
            tr6.Header = "[+]";
            tr6.Tag = "VehicleAddTree";
            tr6.FontSize = 13;
            tr6.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            tr6.Name = "VehicleAdd";
            treeitem.Items.Add(tr6);

            TreeViewItem tr8 = new TreeViewItem();
            tr8.Header = "--------------------";
            tr8.FontSize = 13;
            tr8.Name = "UnderLine";
            treeitem.Items.Add(tr8);

        }

        /// <summary>
        /// Only FK_15 shows mapindex.png; every other vehicle Name shows map.png. The project and
        /// vehicle names are stored on the canvas before GetdataVehicle is called. The header text,
        /// e.g. "FK16_#1", then relabels the schedule label, the work label ("Work [FK16_#1]") and
        /// the XAML task-pattern item.
        /// </summary>
        private void GetDataVehicle(String ProjectItem, String VehicleItem,String VehicleHeader)
        {
            if (VehicleItem == "FK_15")
            {
                DisplayMap_1();
            }
            else 
            {
                DisplayMap_2();
            }

            MyDesignerCanvas.ProjectItem = ProjectItem;
            MyDesignerCanvas.VehicleItem = VehicleItem;

            MyDesignerCanvas.GetdataVehicle();

            LabelSchedule.Content = VehicleHeader;
            WorkVehicle.Content = "Work [" + VehicleHeader + "]";
            TaskpattermTree.Header = "Task patterm [" + VehicleHeader + "]";



        }

        /// <summary>
        /// Selected bubbles up from descendants, and the sender is still this project item.
        /// Selecting any child therefore also arrives here with tag "ProjectItem", which
        /// deliberately does nothing. Only the "[+New Project]" item's own tag adds a project.
        /// </summary>
        private void btnProjectItem_Selected(object sender, RoutedEventArgs e)
        {
            if (sender as TreeViewItem == null)
            {
                return;
            }

            TreeViewItem treeitem = (TreeViewItem)sender;
            string strTag = treeitem.Tag.ToString();

            switch (strTag)
            {
                case "ProjectAddTree":
                    AddNewProjectItem();
                    break;

                case "ProjectItem":
                    break;


            }



        }
        /// <summary>
        /// Builds a full project subtree in place of the trailing "[+New Project]" item, then
        /// appends a fresh one so it stays last. Example: with IndexProject at 0 this creates
        /// header "Project[1工場]", Name "Project1" and group Name "Vehicle1". Unlike the XAML
        /// project, the new subtree has no Load DB, Alert or Help items.
        /// </summary>
        private void AddNewProjectItem()
        {
            IndexProject += 1;

            // Removes the last tree item, which is the "[+New Project]" entry as long as nothing
            // else has been appended after it.
            ProjectTreeView.Items.RemoveAt(ProjectTreeView.Items.Count - 1);

            TreeViewItem tr1 = new TreeViewItem();
            tr1.Header = "Project[" + IndexProject + "工場]";
            tr1.FontSize = 13;
            tr1.Selected += new RoutedEventHandler(btnProjectItem_Selected);
            tr1.Name = "Project" + IndexProject;
            tr1.Tag = "ProjectItem";
            tr1.IsExpanded = true;

            ProjectTreeView.Items.Add(tr1);

            TreeViewItem tr2 = new TreeViewItem();
            tr2.Header = "Map";
            tr2.FontSize = 13;
            tr2.Name = "Map";

            tr1.Items.Add(tr2);

            TreeViewItem tr21 = new TreeViewItem();
            tr21.Header = "Setup Restriction";
            tr21.FontSize = 13;
            tr21.Selected += new RoutedEventHandler(btnMenu_Selected);
            tr21.Name = "SetupRestriction";
            tr21.Tag = "SetupRestriction";

            tr2.Items.Add(tr21);

            TreeViewItem tr22 = new TreeViewItem();
            tr22.Header = "Node";
            tr22.FontSize = 13;
            tr22.Selected += new RoutedEventHandler(btnMenu_Selected);
            tr22.Name = "NodeTree";
            tr22.Tag = "NodeTree";
            tr2.Items.Add(tr22);

            TreeViewItem tr24 = new TreeViewItem();
            tr24.Header = "--------------------";
            tr24.FontSize = 13;
            tr2.Items.Add(tr24);

            TreeViewItem tr3 = new TreeViewItem();
            tr3.Header = "Vehicle";
            tr3.FontSize = 13;
            tr3.Name = "Vehicle" + IndexProject;

            tr1.Items.Add(tr3);

            // The vehicle counter is shared across projects. Example: after one vehicle (FK16) is
            // added under ProjectAAA, a new project's first vehicle is FK17.
            IndexVehicle += 1;

            TreeViewItem tr31 = new TreeViewItem();
            tr31.Header = "FK" + IndexVehicle.ToString() + "_#1";
            tr31.Tag = "VehicleItem";
            tr31.FontSize = 13;
            tr31.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            tr31.IsExpanded = true;
            tr31.Name = "FK_" + IndexVehicle.ToString();
            tr3.Items.Add(tr31);

            TreeViewItem tr36 = new TreeViewItem();
            tr36.Header = "[+]";
            tr36.Tag = "VehicleAddTree";
            tr36.FontSize = 13;
            tr36.Selected += new RoutedEventHandler(btnVehicleItem_Selected);
            tr36.Name = "VehicleAdd";
            tr3.Items.Add(tr36);

            TreeViewItem tr38 = new TreeViewItem();
            tr38.Header = "--------------------";
            tr38.FontSize = 13;
            tr38.Name = "UnderLine";
            tr3.Items.Add(tr38);


            TreeViewItem tr4 = new TreeViewItem();
            tr4.Header = "Work";
            tr4.FontSize = 13;

            tr1.Items.Add(tr4);

            TreeViewItem tr41 = new TreeViewItem();
            tr41.Header = "Task patterm [FK" + IndexVehicle.ToString() + "_#1]";
            tr41.FontSize = 13;
            tr41.Name = "TaskpattermTree";
            tr41.Tag = "TaskpattermTree";
            tr41.Selected += new RoutedEventHandler(btnMenu_Selected);
            tr41.IsExpanded = true;

            tr4.Items.Add(tr41);

            TreeViewItem tr46 = new TreeViewItem();
            tr46.Header = "[+]";
            tr46.FontSize = 13;
            // Like the XAML "[+]" under Work, this item's Selected event goes to
            // btnMenu_UnselectedSet. It has no Tag, so selecting it does nothing.
            tr46.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            tr46.Name="WorkAddTree";

            tr4.Items.Add(tr46);

            TreeViewItem tr48 = new TreeViewItem();
            tr48.Header = "--------------------";
            tr48.FontSize = 13;

            tr4.Items.Add(tr48);

            TreeViewItem tr5 = new TreeViewItem();
            tr5.Header = "Setting";
            tr5.FontSize = 13;

            tr1.Items.Add(tr5);

            TreeViewItem tr51 = new TreeViewItem();
            tr51.Header = "Connect [Wi-Fi]";
            tr51.FontSize = 13;
            tr51.Name = "ConnectTree";         
            tr51.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            tr51.IsExpanded = true;
            
            tr5.Items.Add(tr51);

            TreeViewItem tr52 = new TreeViewItem();
            tr52.Header = "Parameter";
            tr52.FontSize = 13;
            tr52.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            tr52.Name = "ParameterTree";

            tr5.Items.Add(tr52);

            TreeViewItem tr53 = new TreeViewItem();
            tr53.Header = "--------------------";
            tr53.FontSize = 13;

            tr5.Items.Add(tr53);

            TreeViewItem tr6 = new TreeViewItem();
            tr6.Header = "Logging";
            tr6.Name = "LoggingTree";
            tr6.Selected += new RoutedEventHandler(btnMenu_UnselectedSet);
            tr6.FontSize = 13;

            tr1.Items.Add(tr6);

            TreeViewItem tr13 = new TreeViewItem();
            tr13.Header = "--------------------";
            tr13.FontSize = 13;

            tr1.Items.Add(tr13);

            TreeViewItem tr7 = new TreeViewItem();
            tr7.Header = "[+New Project]";
            tr7.FontSize = 13;
            tr7.Selected += new RoutedEventHandler(btnProjectItem_Selected);
            tr7.Name = "NewProjectTree";
            tr7.Tag = "ProjectAddTree";

            ProjectTreeView.Items.Add(tr7);

            // Points the canvas at the new project, adds its project entry and sets ProjectIndex
            // to that entry, which DoBeginTask later uses to index ProjectModelList.
            MyDesignerCanvas.ProjectItem = tr1.Name;
            MyDesignerCanvas.AddNewProjectItem();
            MyDesignerCanvas.GetIndexProject();

        }
    }
}
