/*
 * Holds every drawing mode of the route planner in one WPF Canvas subclass, together with the
 * waypoint data behind it. The mouse overrides branch on Operation and mouseState. OnMouseDown,
 * OnMouseMove and OnMouseUp draw and resize obstacle rectangles and draw orthogonal route lines
 * that snap onto the goal button. OnPreviewMouseDown and OnPreviewMouseUp create, insert, delete,
 * edit and re-sync waypoints. Waypoints live in structures that share one index (gGrpBlueNode
 * geometry, ucNode_Lst controls, Lst_Node_tmp map data), and each change rebuilds the connecting
 * polyline, the proportional schedule line and the route info grid. CreateVehicleNode writes the
 * nodes into ProjectModel, converting display pixels to map values through PointMapStart and
 * Scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using RoboforkApp.View;
using RoboforkApp.DataModel;
using RoboforkApp.Entities;
using RoboforkApp.Services;
using RboforkApp.Class;

namespace RoboforkApp
{
    /// <summary>
    /// A canvas for the designer
    /// </summary>
    public class DesignerCanvas : Canvas
    {


        /// <summary>
        /// Each Path renders whatever is in the GeometryGroup that InitDrawRoute assigns to its
        /// Data, so the rest of the class edits only the groups' Children and the paths redraw on
        /// their own.
        /// </summary>
        public Path pLine = new Path();
        public Path pRootLine = new Path();
        public Path pCurverLine = new Path();
        public Path pRedNode = new Path();
        public Path pYellowNode = new Path();

        /// <summary>
        /// Route geometry: gGrpLine holds the orthogonal LineGeometry segments of the drawn route,
        /// gGrpRedNode one circle per corner, gGrpYellowNode and gGrpCurverLine extra markers and
        /// lines; every entry is added through DrawLine or AddNode.
        /// </summary>
        public GeometryGroup gGrpLine = new GeometryGroup();
        public GeometryGroup gGrpRootLine = new GeometryGroup();
        public GeometryGroup gGrpCurverLine = new GeometryGroup();
        public GeometryGroup gGrpRedNode = new GeometryGroup();
        public GeometryGroup gGrpYellowNode = new GeometryGroup();

        /// <summary>
        /// RADIUS_NODE is both the radius of drawn node circles and the half-size of the square hit
        /// test in CheckIsNode; RADIUS_CURVER_LINE is the clearance kept around route corners when
        /// nodes are generated or placed.
        /// </summary>
        const double RADIUS_NODE = 25;
        const double RADIUS_CURVER_LINE = 130;

        /// <summary>
        /// Spacings in display pixels: DISTANCE_AUTO_NODES is the step between generated nodes, the
        /// START and END values keep nodes off the two route ends, and DISTANCE_FREE_NODES is the
        /// least gap a placed node keeps to another node on the same axis.
        /// </summary>
        const double DISTANCE_AUTO_NODES = 100;
        const double DISTANCE_START_NODES = 30;
        const double DISTANCE_END_NODES = 30;
        const double DISTANCE_FREE_NODES = 40;

        /// <summary>
        /// DISTANCE_RATIO turns a pixel distance into the millimetre figure DspRouteInfo prints;
        /// for example, nodes 12 pixels apart show as MOVE 1200mm.
        /// </summary>
        const double STROKE_ROOT_LINE = 6;
        const double STROKE_LINE = 4;
        const double STROKE_NODE = 1;
        const double DISTANCE_RATIO = 100;

        /// <summary>
        /// These offsets centre a 34 by 34 ucNode on a node point: its top-left corner goes 17
        /// pixels up and left of the centre, and OnPreviewMouseUp adds 17 back to recover the
        /// centre after a drag.
        /// </summary>
        const double UCNODE_SETLEFT = 17;
        const double UCNODE_SETTOP = 17;
        const double UCNODE_WIDTH = 34;
        const double UCNODE_HEIGHT = 34;

        /// <summary>
        /// The same centring for the 24 by 24 schedule controls, offset by 12 pixels on each axis.
        /// </summary>
        const double UCSCHEDULENODE_SETLEFT = 12;
        const double UCSCHEDULENODE_SETTOP = 12;
        const double UCSCHEDULENODE_WIDTH = 24;
        const double UCSCHEDULENODE_HEIGHT = 24;

        /// <summary>
        /// NodeSchedule_X is both the left and right margin of the schedule line and the 50-pixel
        /// size of the start and goal buttons, so IsEndRoute uses it as the side of the goal hit
        /// box.
        /// </summary>
        public const double NodeSchedule_X = 50;
        /// <summary>
        /// DISTANCEMAPDISPLAY is the display span in pixels that getScaleMap spreads the map range
        /// over.
        /// </summary>
        const double DISTANCEMAPDISPLAY = 1000;

        /// <summary>
        /// Obstacle rectangles in drawing order; SetHitType searches them in this order and
        /// currentShape indexes into this list.
        /// </summary>
        List<Rectangle> shapeList = new List<Rectangle>();
        TextBlock shapePosIndicator;
        TextBlock shapeSizeIndicator;

        public int currentShape;

        /// <summary>
        /// StartDrawPoint anchors the rectangle or route segment being drawn and is reused as the
        /// last click position; LastPoint holds the snapped route end or the previous drag position
        /// that deltas are measured from.
        /// </summary>
        Point StartDrawPoint;
        Point LastPoint;

        /// <summary>
        /// Map range of the display: pixel x corresponds to PointMapStart_X + x * Scale_X, and the
        /// same holds for Y; ReadFile and GetdataVehicle overwrite these values.
        /// </summary>
        public double PointMapStart_X = 127.85783428698775;
        public double PointMapStart_Y = 26.336094486866543;
        public double PointMapEnd_X = 128.85783428698775;
        public double PointMapEnd_Y = 27.336094486866543;
        /// <summary>
        /// Scale stays 0 until getScaleMap runs, and ConvertPointActualToDisplay divides by it, so
        /// map data must not be converted to the display before a scale exists.
        /// </summary>
        public double Scale_X = 0;
        public double Scale_Y = 0;

        /// <summary>
        /// Schedule geometry is drawn on scheduleCanvas, not on this canvas; SetScheduleRoute
        /// rebuilds both groups.
        /// </summary>
        public Path pScheduleNode = new Path();
        public Path pScheduleLine = new Path();
        public GeometryGroup gGrpScheduleNode = new GeometryGroup();
        public GeometryGroup gGrpScheduleLine = new GeometryGroup();

        /// <summary>
        /// VehicleItem and ProjectItem are the names that GetIndexProject and GetIndexVehicle look
        /// up to set the indices; ColorNode_Add and ColorNode_Insert are the color strings stored
        /// per node and compared again on load.
        /// </summary>
        public string VehicleItem = "FK_15";
        public int VehicleIndex = 0;
        public string ColorNode_Add = "Blue";
        public string ColorNode_Insert = "Brown";
        public int ProjectIndex = 0;
        public string ProjectItem = "ProjectAAA";
        /// <summary>
        /// In-memory store of projects, vehicles and their node lists; CreateVehicleNode writes it,
        /// and GetdataVehicle and NewEditNode read it, always through ProjectIndex and
        /// VehicleIndex.
        /// </summary>
        public ProjectModel ProjectModel = new ProjectModel();

        /// <summary>
        /// Polyline joining consecutive waypoints; it is always rebuilt from scratch out of
        /// gGrpBlueNode rather than patched.
        /// </summary>
        public Path pNewLine = new Path();
        public GeometryGroup gGrpNewLine = new GeometryGroup();

        /// <summary>
        /// One Mode entry per appended waypoint, matched by exact display coordinates in
        /// NewSaveChanged.
        /// </summary>
        private List<NewNodeInfo> NewNodeInfo_List = new List<NewNodeInfo>();
        /// <summary>
        /// Map coordinates and node info list per waypoint, at the same index as gGrpBlueNode and
        /// ucNode_Lst; DeleteNode, NewEditNode and the drag handler all index these lists with one
        /// i.
        /// </summary>
        private List<Node_tmp> Lst_Node_tmp = new List<Node_tmp>();
        /// <summary>
        /// Number labels created by SetFreeNodes and NewSetFreeNodes, each at a fixed offset from
        /// its node's centre; nodes from SetAutoNodes have none.
        /// </summary>
        private List<TextBlock> NodeNo = new List<TextBlock>();
        /// <summary>
        /// Draggable controls, one per waypoint, in route order; the number each shows is its index
        /// plus one.
        /// </summary>
        private List<ucNode> ucNode_Lst = new List<ucNode>();
        public List<ucNode> ucScheduleNode_Lst = new List<ucNode>();
        /// <summary>
        /// stt is the number for the next waypoint: it starts at 1, grows after each add and
        /// shrinks in DeleteNode, and stt &gt; 1 means an earlier node exists to connect to.
        /// </summary>
        private int stt = 1;
        /// <summary>
        /// Display coordinates of waypoints that were inserted into an existing segment; an exact X
        /// and Y match decides whether a node gets ColorNode_Insert or ColorNode_Add.
        /// </summary>
        private List<ListIndexNodeInsert> IndexNodeInsert_List = new List<ListIndexNodeInsert>();
        /// <summary>
        /// Waypoint names keyed by display coordinates; lookups compare X and Y exactly, so an
        /// entry must be rewritten whenever its node moves, as OnPreviewMouseUp does.
        /// </summary>
        private List<ListNameNode> NameNode_List = new List<ListNameNode>();

        public ScheduleCanvas scheduleCanvas = new ScheduleCanvas();

        public Path pBlueNode = new Path();
        private GeometryGroup gGrpBlueNode = new GeometryGroup();
        public Path pActualNode = new Path();
        private GeometryGroup gGrpActualNode = new GeometryGroup();
        public Path pFreeNode = new Path();

        /// <summary>
        /// Operation selects which branch of the mouse handlers runs. mouseState None means no
        /// gesture is in progress, so moves only update the hover cursor; Draw and Drag mark a
        /// gesture in progress.
        /// </summary>
        public OperationState Operation = OperationState.None;
        public MouseState mouseState = MouseState.None;
        private HitType MouseHitType = HitType.None;
        /// <summary>
        /// Pixel offset of the indicator text from the rectangle corners.
        /// </summary>
        private int indicatorAlignment = 2;

        /// <summary>
        /// readMapFan stays true until ReadFile runs, and while it is true appended waypoints skip
        /// the name dialog; like the other static flags it is shared by every instance.
        /// </summary>
        public static bool readMapFan = true;
        /// <summary>
        /// Size of the schedule canvas; SetScheduleRoute computes the line span from the width and
        /// the line's Y from the height, so both must be set before it runs.
        /// </summary>
        public static double CanvasScheduleWidth = 0;
        public static double CanvasScheduleHeight = 0;
        /// <summary>
        /// EditNodeFlag and DragDeltaFlag are one-shot requests that OnPreviewMouseUp carries out
        /// and clears; while LoadDBFlag is set, OnPreviewMouseDown ignores clicks.
        /// </summary>
        public static bool EditNodeFlag = false;
        public static bool DragDeltaFlag = false;
        public static bool LoadDBFlag = false;
        public static bool isDragNode = false;

        /// <summary>
        /// Progress of the current mouse gesture.
        /// </summary>
        public enum MouseState
        {
            None, Draw, Drag
        }

        /// <summary>
        /// DrawObstract draws rectangles, DrawRoute draws the orthogonal route, DrawSetFreeNode
        /// feeds clicks to SetFreeNodes, and NewDrawSetFreeNode sends clicks to the waypoint
        /// editing in OnPreviewMouseDown.
        /// </summary>
        public enum OperationState
        {
            None, DrawObstract, DrawRoute, DrawSetFreeNode, EditNode, NewDrawSetFreeNode
        }

        /// <summary>
        /// Initialize the Canvas
        /// </summary>
        public void Init()
        {
            //Placeholder for the shape editors
            if (shapePosIndicator == null)
            {
                // Each indicator is created only once, so repeated Init calls keep the same
                // instances; Init must run before the first obstacle mouse-down, which writes
                // their Text.
                shapePosIndicator = new TextBlock { Foreground = Brushes.Black, Background = Brushes.Transparent, FontSize = 20 };
            }

            if (shapeSizeIndicator == null)
            {
                shapeSizeIndicator = new TextBlock { Foreground = Brushes.Black, Background = Brushes.Transparent, FontSize = 20 };
            }
        }

        /// <summary>
        /// Part of an obstacle rectangle under the pointer: the body, a corner (UL, UR, LR, LL) or
        /// an edge (L, R, T, B).
        /// </summary>
        private enum HitType
        {
            None, Body, UL, UR, LR, LL, L, R, T, B
        };


        /// <summary>
        /// Route drawing runs only while isStartDrawRoute is set and isGoalDrawRoute is not; a
        /// click on the start button sets the first flag, reaching the goal sets the second, and
        /// ClearRoute resets both.
        /// </summary>
        public static bool isStartDrawRoute = false;
        public static bool isGoalDrawRoute = false;

        /// <summary>
        /// Index in gGrpLine of the segment that currently follows the mouse.
        /// </summary>
        int currentLine;

        /// <summary>
        /// The start and goal buttons are created once and kept; _ucNodeFree is the control being
        /// re-synced in OnPreviewMouseUp, and _displayAxiPosition is the coordinate readout.
        /// </summary>
        ucStartEndButton _startPoint = null;
        ucNode _ucNodeFree = null;
        ucStartEndButton _goalPoint = null;
        ucDisplayCoordinate _displayAxiPosition;

        /// <summary>
        /// Hit-tests obstacles: the first rectangle whose bounds hold the point becomes
        /// currentShape, and a 10-pixel band inside its border picks an edge or a corner. For a
        /// rectangle at left 100, top 50, size 200 by 100, the point (105, 55) is UL, (200, 145) is
        /// B and (200, 100) is Body.
        /// </summary>
        HitType SetHitType(Point point)
        {
            if (shapeList.Count == 0)
            {
                currentShape = 0;
                return HitType.None;
            }

            // The bounds tests are inclusive, and list order decides which rectangle wins where
            // rectangles overlap.
            for (int i = 0; i < shapeList.Count; i++)
            {
                Rectangle r = shapeList[i];
                double left = Canvas.GetLeft(r);
                double top = Canvas.GetTop(r);
                double right = left + r.Width;
                double bottom = top + r.Height;

                if ((point.X < left)) continue;
                if ((point.X > right)) continue;
                if ((point.Y < top)) continue;
                if ((point.Y > bottom)) continue;

                currentShape = i;
                // Left and right edges are tested before top and bottom, so a point in both bands
                // becomes a corner instead of a side.
                if (point.X - left < 10)
                {
                    // left edge
                    if (point.Y - top < 10)
                        return HitType.UL;
                    if (bottom - point.Y < 10)
                        return HitType.LL;
                    return HitType.L;
                }

                if (right - point.X < 10)
                {
                    // right edge
                    if (point.Y - top < 10)
                        return HitType.UR;
                    if (bottom - point.Y < 10)
                        return HitType.LR;
                    return HitType.R;
                }

                if (point.Y - top < 10) return HitType.T;
                if (bottom - point.Y < 10) return HitType.B;
                return HitType.Body;
            }
            // With no hit, currentShape falls back to 0, so callers must check for HitType.None
            // before using the index.
            currentShape = 0;
            return HitType.None;
        }

        /// <summary>
        /// Maps the last hit type to a resize or move cursor: the NW-SE arrows for UL and LR, NE-SW
        /// for UR and LL, vertical for T and B, horizontal for L and R.
        /// </summary>
        void SetMouseCursor()
        {
            // See what cursor we should display
            Cursor desired = Cursors.Arrow;
            switch (MouseHitType)
            {
                case HitType.None:
                    desired = Cursors.Arrow;
                    break;
                case HitType.Body:
                    desired = Cursors.ScrollAll;
                    break;
                case HitType.UL:
                case HitType.LR:
                    desired = Cursors.SizeNWSE;
                    break;
                case HitType.UR:
                case HitType.LL:
                    desired = Cursors.SizeNESW;
                    break;

                case HitType.T:
                case HitType.B:
                    desired = Cursors.SizeNS;
                    break;
                case HitType.L:
                case HitType.R:
                    desired = Cursors.SizeWE;
                    break;
            }

            // Cursor is assigned only when it changes, which avoids a redundant property set on
            // every mouse move.
            if (Cursor != desired) Cursor = desired;

        }


        /// <summary>
        /// Get the selected items
        /// </summary>
        public IEnumerable<DesignerItem> SelectedItems
        {
            // A deferred LINQ query, so each enumeration re-reads Children and the IsSelected
            // state at that moment.
            get
            {
                return this.Children.OfType<DesignerItem>().Where(item => item.IsSelected);
            }
        }

        /// <summary>
        /// Remove all the selected adorners
        /// </summary>
        public void DeselectAll()
        {
            foreach (DesignerItem item in SelectedItems)
            {
                item.IsSelected = false;
            }
        }


        /// <summary>
        /// Mouse down event handler to start selecting items on the Canvas or to deselect if clicking
        /// on the the canvas background
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // The hit type is computed before branching, because both the route branch and the
            // obstacle branch decide on it.
            MouseHitType = SetHitType(Mouse.GetPosition(this));
            SetMouseCursor();

            #region Auto Drawline
            // In route mode each click ends the segment that follows the mouse and starts the next
            // one; gGrpLine must already hold a segment at currentLine when this runs.
            if (Operation == OperationState.DrawRoute && isStartDrawRoute == true)
            {
                // Once the goal has been reached, further clicks do not change the route.
                if (isGoalDrawRoute == true)
                {
                    return;
                }

                // Clicks on an obstacle rectangle do not add route points.
                if (MouseHitType == HitType.None)
                {
                    if (gGrpLine.Children.Count == 1)
                    {
                        // With a single segment there is no corner to test, so the segment is
                        // fixed at the snapped end and checked against the goal box.
                        LineGeometry lg = (LineGeometry)gGrpLine.Children[0];
                        lg.EndPoint = LastPoint;
                        if (IsEndRoute(_goalPoint, lg) == true)
                        {
                            isGoalDrawRoute = true;
                            ProcessEndRoute();
                            return;
                        }
                    }
                    else if (IsCurverNode((LineGeometry)gGrpLine.Children[currentLine - 1], (LineGeometry)gGrpLine.Children[currentLine]))
                    {
                        // The last two segments form a turn, so the current segment is kept and a
                        // red node marks the corner at its start.
                        LineGeometry lg = (LineGeometry)gGrpLine.Children[currentLine];
                        lg.EndPoint = LastPoint;
                        AddNode(lg.StartPoint, gGrpRedNode);

                        if (IsEndRoute(_goalPoint, lg) == true)
                        {
                            isGoalDrawRoute = true;
                            ProcessEndRoute();
                            return;
                        }
                    }
                    else
                    {
                        // The new segment continues the previous one in a straight line, so it is
                        // dropped and the previous one is stretched. For example, (0,0)-(100,0)
                        // followed by (100,0)-(200,0) becomes the single segment (0,0)-(200,0).
                        gGrpLine.Children.RemoveAt(currentLine);
                        LineGeometry lg = (LineGeometry)gGrpLine.Children[currentLine - 1];
                        lg.EndPoint = LastPoint;

                        if (IsEndRoute(_goalPoint, lg) == true)
                        {
                            isGoalDrawRoute = true;
                            ProcessEndRoute();
                            return;
                        }
                    }

                    // Starts a zero-length segment at the click point, which OnMouseMove then
                    // stretches; currentLine moves to this new last entry.
                    DrawLine(LastPoint, LastPoint, gGrpLine);
                    StartDrawPoint = LastPoint;
                    mouseState = MouseState.Draw;
                    currentLine = gGrpLine.Children.Count - 1;
                    return;
                }

            }
            #endregion

            #region SetFreeNode
            else if (Operation == OperationState.DrawSetFreeNode)
            {
                // A pressed right button turns the click into a delete request in SetFreeNodes;
                // otherwise the click adds a node.
                bool rightClick = false;
                if (IsStopDrawRoute(e))
                    rightClick = true;

                StartDrawPoint = e.MouseDevice.GetPosition(this);

                SetFreeNodes(StartDrawPoint, rightClick);
            }
            #endregion

            #region EditNode
            else if (Operation == OperationState.EditNode)
            {
                Point FreeNode = e.MouseDevice.GetPosition(this);

                // A click on a blue node opens its editor; on Save the window's modes are stored
                // on the node's NodeInfo_List entry and the grid is refreshed, while No changes
                // nothing.
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    Point Node = ((EllipseGeometry)gGrpBlueNode.Children[i]).Center;
                    if (CheckIsNode(FreeNode, Node, RADIUS_NODE))
                    {
                        EditNodeWindow enw = new EditNodeWindow();
                        enw.LAT = Node.X.ToString();
                        enw.LOC = Node.Y.ToString();
                        enw.ShowDialog();
                        if (enw._ExitFlg == false)
                        {
                            SaveChanged(Node.X, Node.Y, enw._txtMode1, enw._txtMode2, enw._txtMode3);
                            DspRouteInfo();
                        }
                        break;
                    }
                }
            }
            #endregion

            #region Obstacle
            else if (Operation == OperationState.DrawObstract)
            {
                #region NewBlock

                // A click on empty space starts a new 1 by 1 rectangle at the pointer, makes it
                // currentShape and enters Draw, so OnMouseMove grows it from StartDrawPoint.
                if (MouseHitType == HitType.None)
                {
                    Rectangle r = new Rectangle();
                    r.Width = 1;
                    r.Height = 1;
                    r.Stroke = Brushes.Blue;
                    r.StrokeThickness = 1;
                    r.Fill = new SolidColorBrush(Colors.LightCyan);
                    StartDrawPoint = e.MouseDevice.GetPosition(this);
                    r.SetValue(Canvas.LeftProperty, StartDrawPoint.X);
                    r.SetValue(Canvas.TopProperty, StartDrawPoint.Y);
                    Children.Add(r);
                    shapeList.Add(r);
                    mouseState = MouseState.Draw;
                    currentShape = shapeList.Count() - 1;

                    double left = Canvas.GetLeft(shapeList[currentShape]);
                    double top = Canvas.GetTop(shapeList[currentShape]);

                    shapePosIndicator.Text =
                        "(" + Math.Round(left, 0) + "," + Math.Round(top, 0) + ")";
                    shapePosIndicator.SetValue(Canvas.LeftProperty, left + indicatorAlignment);
                    shapePosIndicator.SetValue(Canvas.TopProperty, top + indicatorAlignment);


                    double width = (int)shapeList[currentShape].Width;
                    double height = (int)shapeList[currentShape].Height;

                    shapeSizeIndicator.Text =
                        "(" + Math.Round(width, 0) + "," + Math.Round(height, 0) + ")";
                    shapeSizeIndicator.SetValue(Canvas.LeftProperty, left + indicatorAlignment + width);
                    shapeSizeIndicator.SetValue(Canvas.TopProperty, top + indicatorAlignment + height);

                    // The indicators are added here and removed in OnMouseUp, so they must not
                    // already be children when a mouse-down reaches this point.
                    Children.Add(shapePosIndicator);
                    Children.Add(shapeSizeIndicator);
                    return;
                }

                #endregion


                #region OnSelectBlock
                else
                {
                    // A click on an existing rectangle selects it: it is tinted, its indicators
                    // are shown, and Drag starts with LastPoint as the origin of the deltas.
                    if (shapeList.Count() != 0) shapeList[currentShape].Fill = new SolidColorBrush(Colors.LightCyan);

                    double left = Canvas.GetLeft(shapeList[currentShape]);
                    double top = Canvas.GetTop(shapeList[currentShape]);

                    shapePosIndicator.Text =
                        "(" + Math.Round(left, 0) + "," + Math.Round(top, 0) + ")";
                    shapePosIndicator.SetValue(Canvas.LeftProperty, left + indicatorAlignment);
                    shapePosIndicator.SetValue(Canvas.TopProperty, top + indicatorAlignment);

                    double width = (int)shapeList[currentShape].Width;
                    double height = (int)shapeList[currentShape].Height;

                    shapeSizeIndicator.Text =
                        "(" + Math.Round(width, 0) + "," + Math.Round(height, 0) + ")";
                    shapeSizeIndicator.SetValue(Canvas.LeftProperty, left + indicatorAlignment + width);
                    shapeSizeIndicator.SetValue(Canvas.TopProperty, top + indicatorAlignment + height);

                    Children.Add(shapePosIndicator);
                    Children.Add(shapeSizeIndicator);

                    this.LastPoint = Mouse.GetPosition(this);
                    mouseState = MouseState.Drag;

                }

                #endregion
            }

            #endregion
            // Marking the event handled stops it from bubbling past the canvas.
            e.Handled = true;
        }

        /// <summary>
        /// Mouse move event handler for dragging a selection rectangle on the Canvas
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // With no gesture in progress, a move only updates the hover cursor.
            if (mouseState == MouseState.None)
            {
                MouseHitType = SetHitType(Mouse.GetPosition(this));
                SetMouseCursor();
            }
            #region Auto Drawline

            else if (Operation == OperationState.DrawRoute && isStartDrawRoute == true)
            {
                // The route segment snaps to the dominant axis of the pointer's offset from
                // StartDrawPoint, which keeps every segment horizontal or vertical. With the
                // segment starting at (100,100) and the pointer at (180,120), |80| >= |20|, so the
                // end becomes (180,100).
                LineGeometry lg = (LineGeometry)gGrpLine.Children[currentLine];

                Point mouseNow = Mouse.GetPosition(this);
                double shiftX = mouseNow.X - StartDrawPoint.X;
                double shiftY = mouseNow.Y - StartDrawPoint.Y;

                double x = lg.StartPoint.X;
                double y = lg.StartPoint.Y;

                if (shiftX != 0 || shiftY != 0)
                {
                    if (Math.Abs(shiftX) >= Math.Abs(shiftY))
                    {
                        x = mouseNow.X;
                    }
                    else
                    {
                        y = mouseNow.Y;
                    }
                }

                // LastPoint keeps the snapped end, and the next mouse-down commits it.
                LastPoint = new Point(x, y);
                lg.EndPoint = LastPoint;
                DisplayCoordinate(LastPoint);
            }
            #endregion


            #region Obstacle

            else if (Operation == OperationState.DrawObstract)
            {
                // Drag applies the pointer delta since LastPoint according to the grabbed part.
                // Dragging UL by (-10,-5) moves the corner by (-10,-5) and grows the rectangle by
                // 10 by 5, so the opposite corner stays put.
                if (mouseState == MouseState.Drag)
                {
                    Point mouseNow = Mouse.GetPosition(this);
                    double shiftX = mouseNow.X - LastPoint.X;
                    double shiftY = mouseNow.Y - LastPoint.Y;

                    double x = Canvas.GetLeft(shapeList[currentShape]);
                    double y = Canvas.GetTop(shapeList[currentShape]);
                    double width = shapeList[currentShape].Width;
                    double height = shapeList[currentShape].Height;

                    switch (MouseHitType)
                    {
                        case HitType.Body:
                            x += shiftX;
                            y += shiftY;
                            break;
                        case HitType.UL:
                            x += shiftX;
                            y += shiftY;
                            width -= shiftX;
                            height -= shiftY;
                            break;
                        case HitType.UR:
                            y += shiftY;
                            width += shiftX;
                            height -= shiftY;
                            break;
                        case HitType.LR:
                            width += shiftX;
                            height += shiftY;
                            break;
                        case HitType.LL:
                            x += shiftX;
                            width -= shiftX;
                            height += shiftY;
                            break;
                        case HitType.L:
                            x += shiftX;
                            width -= shiftX;
                            break;
                        case HitType.R:
                            width += shiftX;
                            break;
                        case HitType.B:
                            height += shiftY;
                            break;
                        case HitType.T:
                            y += shiftY;
                            height -= shiftY;
                            break;
                    }
                    // Don't use negative width or height
                    if ((width > 0) && (height > 0))
                    {
                        // Update the shape
                        Canvas.SetLeft(shapeList[currentShape], x);
                        Canvas.SetTop(shapeList[currentShape], y);
                        shapeList[currentShape].Width = width;
                        shapeList[currentShape].Height = height;
                        // LastPoint advances only when the new size is applied, so a step that
                        // would make the width or height zero or negative is carried into the next
                        // move's delta.
                        LastPoint = mouseNow;

                    }
                }
                else if (mouseState == MouseState.Draw)
                {
                    // Draw spans the rectangle from StartDrawPoint to the pointer; when the
                    // pointer is left of or above the anchor, the corner moves to the pointer and
                    // the size uses the absolute offset, so Width and Height stay positive.
                    Point mouseNow = Mouse.GetPosition(this);
                    double shiftX = mouseNow.X - StartDrawPoint.X;
                    double shiftY = mouseNow.Y - StartDrawPoint.Y;

                    double x2 = StartDrawPoint.X;
                    double y2 = StartDrawPoint.Y;
                    double x = shiftX;
                    double y = shiftY;

                    if (shiftX < 0)
                    {
                        x2 = mouseNow.X;
                        x = -shiftX;
                    }

                    if (shiftY < 0)
                    {
                        y2 = mouseNow.Y;
                        y = -shiftY;
                    }
                    Canvas.SetLeft(shapeList[currentShape], x2);
                    Canvas.SetTop(shapeList[currentShape], y2);
                    shapeList[currentShape].Width = x;
                    shapeList[currentShape].Height = y;
                }

                //Update indicator
                double left = Canvas.GetLeft(shapeList[currentShape]);
                // The indicators follow the rectangle: the position text sits at its top-left
                // corner and the size text at its bottom-right corner.
                double top = Canvas.GetTop(shapeList[currentShape]);

                shapePosIndicator.Text =
                    "(" + Math.Round(left, 0) + "," + Math.Round(top, 0) + ")";
                shapePosIndicator.SetValue(Canvas.LeftProperty, left + indicatorAlignment);
                shapePosIndicator.SetValue(Canvas.TopProperty, top + indicatorAlignment);

                double sizeWidth = (int)shapeList[currentShape].Width;
                double sizeHeight = (int)shapeList[currentShape].Height;

                shapeSizeIndicator.Text =
                    "(" + Math.Round(sizeWidth, 0) + "," + Math.Round(sizeHeight, 0) + ")";
                shapeSizeIndicator.SetValue(Canvas.LeftProperty, left + indicatorAlignment + sizeWidth);
                shapeSizeIndicator.SetValue(Canvas.TopProperty, top + indicatorAlignment + sizeHeight);
            }
            #endregion

            e.Handled = true;
        }


        /// <summary>
        /// Mouse up event handler for completing the selection process
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (Operation == OperationState.DrawObstract)
            {
                // On release a rectangle turns solid blue, which marks it as finished; the
                // indicators are removed, and the gesture state and currentShape are reset.
                if (shapeList.Count() != 0) shapeList[currentShape].Fill = new SolidColorBrush(Colors.Blue);

                shapePosIndicator.Text = "";
                shapeSizeIndicator.Text = "";
                Children.Remove(shapePosIndicator);
                Children.Remove(shapeSizeIndicator);

                mouseState = MouseState.None;
                currentShape = 0;
            }

            e.Handled = true;
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);

            // The preview (tunnelling) event runs before the bubbling mouse-up, and the release
            // point is saved for the edit and drag branches.
            StartDrawPoint = e.MouseDevice.GetPosition(this);

            EllipseGeometry eg;
            bool flagNode = false;
            if (EditNodeFlag)
            {
                // An edit request opens the editor for the node under the release point; the flag
                // is cleared so only one editor opens per request.
                execEditNode(StartDrawPoint);
                EditNodeFlag = false;

            }
            else if (DragDeltaFlag)
            {
                // After a drag, every node index that has a control is re-synced from that
                // control's Canvas position, because the controls, not the geometry, are what the
                // user moves.
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    // This inner loop amounts to taking ucNode_Lst[i] when that index exists.
                    for (int j = 0; j < ucNode_Lst.Count; j++)
                    {
                        if (j == i)
                        {
                            _ucNodeFree = ucNode_Lst[j];
                            flagNode = true;
                        }
                    }

                    if (flagNode)
                    {
                        eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                        eg.Center = new Point(StartDrawPoint.X, StartDrawPoint.Y);

                        //get co-ord of ucnode
                        double top = Canvas.GetTop(_ucNodeFree);
                        double left = Canvas.GetLeft(_ucNodeFree);

                        mouseState = MouseState.Draw;

                        {
                            // Adding the centring offsets to the control's top-left corner gives
                            // its centre, and that centre overwrites both the ellipse centre and
                            // StartDrawPoint.
                            StartDrawPoint = new Point(left + UCNODE_SETLEFT, top + UCNODE_SETTOP);
                            eg.Center = new Point(left + UCNODE_SETLEFT, top + UCNODE_SETTOP);
                        }

                        //Remove and reSet Children Element
                        Children.Remove(_ucNodeFree);
                        // Removing and re-adding the control moves it to the end of Children, so
                        // it draws above the lines and the other controls.
                        Children.Add(_ucNodeFree);

                        // Map coordinates are recomputed from the new display centre. With Scale_X
                        // 0.001 and PointMapStart_X 10, a centre at x 500 stores 10.5.
                        Lst_Node_tmp[i].pointMap_X = ConvertPointDisplayToActual(StartDrawPoint.X, Scale_X, PointMapStart_X);
                        Lst_Node_tmp[i].pointMap_Y = ConvertPointDisplayToActual(StartDrawPoint.Y, Scale_Y, PointMapStart_Y);
                        // ListNameNode is a struct, so the entry is rebuilt and written back: the
                        // name stays, and the coordinates move so that later exact-match lookups
                        // still find it.
                        ListNameNode lnn = new ListNameNode();
                        ListNameNode lnn1 = NameNode_List[i];
                        lnn.X = StartDrawPoint.X;
                        lnn.Y = StartDrawPoint.Y;
                        lnn.nameNode = lnn1.nameNode;
                        NameNode_List[i] = lnn;
                        // An inserted node's marker moves with it in the same way, so the node
                        // keeps ColorNode_Insert when it is saved.
                        int k = IndexNodeInsert_List.FindIndex(n => n.X == lnn1.X && n.Y == lnn1.Y);
                        if (k >= 0)
                        {
                            ListIndexNodeInsert lin = new ListIndexNodeInsert();
                            lin.X = StartDrawPoint.X;
                            lin.Y = StartDrawPoint.Y;
                            IndexNodeInsert_List[k] = lin;
                        }

                    }
                }

                // The rebuild order is polyline plus persistence (inside ReDrawAllNode), then the
                // info grid, then the schedule line; the node count does not change during a drag,
                // so the index-aligned lists stay matched.
                ReDrawAllNode();
                NewDspRouteInfo();

                SetScheduleRoute();

                DragDeltaFlag = false;
            }
        }

        #region Draw Node
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // While data is loading, clicks are ignored entirely.
            if (LoadDBFlag) return;

            if (Operation == OperationState.NewDrawSetFreeNode)
            {
                #region NewDrawnode
                // The first click in this mode always creates a node and sets isDrawingNode, so
                // later clicks can delete or create.
                if (isDrawingNode == false)
                {
                    isDrawingNode = true;
                    mouseState = MouseState.Draw;
                    StartDrawPoint = e.MouseDevice.GetPosition(this);
                    execCreateNode(StartDrawPoint);
                    CreateVehicleNode();
                }
                else
                {
                    bool isStopDraw = false;
                    bool isCreateNode = false;

                    // Both tests read the button state at the time of the event, and a right press
                    // wins over a left press when both are down.
                    if (IsMouseLeftClick(e))
                        isCreateNode = true;

                    if (IsStopDrawRoute(e))
                        isStopDraw = true;

                    StartDrawPoint = e.MouseDevice.GetPosition(this);

                    if (isStopDraw == true)
                    {
                        execDeleteNode(StartDrawPoint);
                        CreateVehicleNode();
                    }
                    else if (isCreateNode == true)
                    {
                        // A left click within 25 pixels, on either axis, of an existing node is
                        // ignored instead of creating an overlapping node.
                        for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                        {
                            EllipseGeometry eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                            Point Node = eg.Center;
                            bool FlagNode = CheckIsNode(StartDrawPoint, Node, RADIUS_NODE);
                            if (FlagNode)
                            {
                                return;
                            }
                        }
                        // CreateVehicleNode follows every change, so ProjectModel always mirrors
                        // the canvas.
                        execCreateNode(StartDrawPoint);
                        CreateVehicleNode();
                    }

                }
                #endregion
            }
            #region StartRoute
            // In route mode a left click on the start button begins the route at the button's
            // centre. It is taken here because the button's thumb handles the click itself; moves
            // then stretch this first segment and OnMouseDown adds the corners.
            else if (Operation == OperationState.DrawRoute && isStartDrawRoute == false && IsMouseLeftClick(e)
                && IsStartEndRoute(_startPoint, e.MouseDevice.GetPosition(this)))
            {
                isStartDrawRoute = true;
                StartDrawPoint = new Point(Canvas.GetLeft(_startPoint) + RADIUS_NODE, Canvas.GetTop(_startPoint) + RADIUS_NODE);
                LastPoint = StartDrawPoint;
                DrawLine(StartDrawPoint, StartDrawPoint, gGrpLine);
                currentLine = gGrpLine.Children.Count - 1;
                mouseState = MouseState.Draw;
            }
            // While the route is drawn, a click on the goal button goes to the route drawing in
            // OnMouseDown, which ends the route there; it is marked handled so that the button's
            // thumb does not take it.
            else if (Operation == OperationState.DrawRoute && isStartDrawRoute == true
                && IsStartEndRoute(_goalPoint, e.MouseDevice.GetPosition(this)))
            {
                OnMouseDown(e);
                e.Handled = true;
            }
            #endregion
        }
        #endregion

        private bool IsStartEndRoute(ucStartEndButton _ucStartEndButton, Point currentPoint)
        {
            if (_ucStartEndButton is null) return false;

            double left = Canvas.GetLeft(_ucStartEndButton);
            double top = Canvas.GetTop(_ucStartEndButton);

            if (currentPoint.X < left + NodeSchedule_X && currentPoint.X > left && currentPoint.Y < top + NodeSchedule_X && currentPoint.Y > top)
            {

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Ends route drawing: leaves DrawRoute, fits the last segment onto the goal centre,
        /// removes the coordinate readout, so that the next route makes a new one, and re-adds the
        /// goal button so it draws above the route.
        /// </summary>
        private void ProcessEndRoute()
        {
            Operation = OperationState.None;
            AutoEditLine();
            Children.Remove(_displayAxiPosition);
            _displayAxiPosition = null;
            Children.Remove(_goalPoint);
            Children.Add(_goalPoint);
        }

        /// <summary>
        /// Tests whether the segment reaches the 50-pixel goal box: its end must lie in the box
        /// across the segment's direction, and its span along the segment must not lie wholly on
        /// one side of the box. With the goal at left 675, top 75, a horizontal segment at Y 100
        /// from X 600 to 700 passes, while one from 600 to 650 fails because both ends are left of
        /// 675.
        /// </summary>
        private bool IsEndRoute(ucStartEndButton _ucStartEndButton, LineGeometry lineGeometry)
        {
            if (_ucStartEndButton is null) return false;

            double left = Canvas.GetLeft(_ucStartEndButton);
            double top = Canvas.GetTop(_ucStartEndButton);

            Point startPoint = lineGeometry.StartPoint;
            Point endPoint = lineGeometry.EndPoint;

            if (IsVerticalLine(lineGeometry))
            {
                if (endPoint.X < left || endPoint.X > left + NodeSchedule_X)
                    return false;

                if (startPoint.Y > top + NodeSchedule_X && endPoint.Y > top + NodeSchedule_X)
                    return false;

                if (startPoint.Y < top && endPoint.Y < top)
                    return false;
            }
            else
            {
                if (endPoint.Y < top || endPoint.Y > top + NodeSchedule_X)
                    return false;

                if (startPoint.X > left + NodeSchedule_X && endPoint.X > left + NodeSchedule_X)
                    return false;

                if (startPoint.X < left && endPoint.X < left)
                    return false;
            }

            return true;
        }

        public static bool isDrawingNode = false;

        /// <summary>
        /// Restyles the drawn route as the final route, red and 6 pixels wide; it does nothing if
        /// no segment exists.
        /// </summary>
        public void MakeRoot()
        {
            if (gGrpLine.Children.Count == 0)
                return;

            pLine.Stroke = new SolidColorBrush(Colors.Red);
            pLine.StrokeThickness = STROKE_ROOT_LINE;
        }

        /// <summary>
        /// Fits the route's last segment onto the goal centre. It first merges a final straight
        /// continuation into the previous segment. It then adds a corner node if one is missing and
        /// shifts the last segment sideways so it ends at the centre. Finally the previous
        /// segment's end and the last red node follow, so the route stays joined at that corner.
        /// </summary>
        private void AutoEditLine()
        {
            double neededDistance;
            int neededLine = gGrpLine.Children.Count - 1;
            // The goal button is 50 pixels square, so adding 25 to its left and top gives its
            // centre; for the default position (675, 75) that is (700, 100).
            double neededEndY = Canvas.GetTop(_goalPoint) + RADIUS_NODE;
            double neededEndX = Canvas.GetLeft(_goalPoint) + RADIUS_NODE;

            LineGeometry currentLine = (LineGeometry)gGrpLine.Children[neededLine];
            LineGeometry lastLine = (LineGeometry)gGrpLine.Children[neededLine];

            // If the last two segments are collinear, they become one, so the fitting below always
            // works on a real last leg.
            if (gGrpLine.Children.Count > 1)
            {
                lastLine = (LineGeometry)gGrpLine.Children[neededLine - 1];
                if (IsCurverNode(lastLine, currentLine) == false)
                {
                    lastLine.EndPoint = currentLine.EndPoint;
                    gGrpLine.Children.RemoveAt(neededLine);
                    neededLine--;
                    currentLine = (LineGeometry)gGrpLine.Children[neededLine];
                }
            }

            // Each corner between segments carries one red node, so a last-segment index equal to
            // the red count plus one means the corner before the last segment has none yet. For
            // example, three segments have last index 2; with a single red node, 2 == 1 + 1 and
            // the missing node is added.
            if (neededLine == gGrpRedNode.Children.Count + 1)
            {
                AddNode(currentLine.StartPoint, gGrpRedNode);
            }

            // A segment that already ends exactly on the goal centre needs no adjustment.
            if (currentLine.EndPoint.X == neededEndX && currentLine.EndPoint.Y == neededEndY)
                return;

            if (IsVerticalLine(currentLine))
            {
                // A vertical last segment moves to the goal's X and ends at the goal's Y; the
                // previous segment's end takes the same X, so the corner stays joined. A segment
                // from (690,300) to (690,120) becomes (700,300)-(700,100).
                neededDistance = currentLine.StartPoint.Y;
                currentLine.StartPoint = new Point(neededEndX, neededDistance);
                currentLine.EndPoint = new Point(neededEndX, neededEndY);
                if (gGrpLine.Children.Count > 1)
                {
                    lastLine = (LineGeometry)gGrpLine.Children[neededLine - 1];
                    neededDistance = lastLine.EndPoint.Y;
                    lastLine.EndPoint = new Point(neededEndX, neededDistance);
                }
            }
            else
            {
                neededDistance = currentLine.StartPoint.X;
                currentLine.StartPoint = new Point(neededDistance, neededEndY);
                currentLine.EndPoint = new Point(neededEndX, neededEndY);
                if (gGrpLine.Children.Count > 1)
                {
                    lastLine = (LineGeometry)gGrpLine.Children[neededLine - 1];
                    neededDistance = lastLine.EndPoint.X;
                    lastLine.EndPoint = new Point(neededDistance, neededEndY);
                }
            }

            // At a real turn, the last red node moves to the shifted corner.
            if (IsCurverNode(lastLine, currentLine))
            {
                EllipseGeometry eg = (EllipseGeometry)gGrpRedNode.Children[gGrpRedNode.Children.Count - 1];
                eg.Center = currentLine.StartPoint;
            }
        }

        /// <summary>
        /// Returns false when newLine ends on the same horizontal or vertical line as oldLine,
        /// meaning the route keeps straight; any other end counts as a turn.
        /// </summary>
        private bool IsCurverNode(LineGeometry oldLine, LineGeometry newLine)
        {
            if (oldLine.StartPoint.Y == oldLine.EndPoint.Y && oldLine.StartPoint.Y == newLine.EndPoint.Y)
            {
                return false;
            }
            else if (oldLine.StartPoint.X == oldLine.EndPoint.X && oldLine.StartPoint.X == newLine.EndPoint.X)
            {
                return false;
            }
            return true;
        }

        private bool IsStopDrawRoute(MouseEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                return true;
            }
            return false;
        }

        private bool IsMouseLeftClick(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                return true;
            }
            return false;
        }

        private void DrawCurver(LineGeometry oldLine, LineGeometry newLine)
        {
            double delta = RADIUS_CURVER_LINE;
            Point endPt;
            if (IsVerticalLine(oldLine))
            {
                if (oldLine.StartPoint.Y > oldLine.EndPoint.Y)
                    endPt = new Point(oldLine.EndPoint.X, oldLine.EndPoint.Y + delta);
                else
                    endPt = new Point(oldLine.EndPoint.X, oldLine.EndPoint.Y - delta);
            }
            else
            {
                if (oldLine.StartPoint.X > oldLine.EndPoint.X)
                    endPt = new Point(oldLine.EndPoint.X + delta, oldLine.EndPoint.Y);
                else
                    endPt = new Point(oldLine.EndPoint.X - delta, oldLine.EndPoint.Y);
            }

            Point startPt;
            if (IsVerticalLine(newLine))
            {
                if (newLine.StartPoint.Y > newLine.EndPoint.Y)
                    startPt = new Point(newLine.StartPoint.X, newLine.StartPoint.Y - delta);
                else
                    startPt = new Point(newLine.StartPoint.X, newLine.StartPoint.Y + delta);
            }
            else
            {
                if (newLine.StartPoint.X > newLine.EndPoint.X)
                    startPt = new Point(newLine.StartPoint.X - delta, newLine.StartPoint.Y);
                else
                    startPt = new Point(newLine.StartPoint.X + delta, newLine.StartPoint.Y);
            }

            if (GetDistance(oldLine.StartPoint, oldLine.EndPoint) > RADIUS_CURVER_LINE)
            {
                AddNode(endPt, gGrpYellowNode);
            }

            if (GetDistance(newLine.StartPoint, newLine.EndPoint) > RADIUS_CURVER_LINE)
            {
                AddNode(startPt, gGrpYellowNode);
            }
        }

        public void InitDrawRoute()
        {

            // Styles every route path and binds each one to its geometry group; only the four
            // route paths are added to this canvas here, while the polyline is added by the node
            // code.
            pNewLine.Stroke = new SolidColorBrush(Colors.Red);
            pNewLine.StrokeThickness = STROKE_LINE;
            pNewLine.Data = gGrpNewLine;

            pScheduleLine.Stroke = new SolidColorBrush(Colors.Red);
            pScheduleLine.StrokeThickness = STROKE_LINE;
            pScheduleLine.Data = gGrpScheduleLine;

            pLine.Stroke = new SolidColorBrush(Colors.Blue);
            pLine.StrokeThickness = STROKE_LINE;
            pLine.Data = gGrpLine;

            pCurverLine.Stroke = Brushes.Red;
            pCurverLine.StrokeThickness = STROKE_LINE;
            pCurverLine.Data = gGrpCurverLine;


            pRedNode.Stroke = new SolidColorBrush(Colors.Blue);
            pRedNode.Fill = new SolidColorBrush(Colors.Red);
            pRedNode.StrokeThickness = STROKE_NODE;
            pRedNode.Data = gGrpRedNode;


            pYellowNode.Stroke = new SolidColorBrush(Colors.Blue);
            pYellowNode.Fill = new SolidColorBrush(Colors.Yellow);
            pYellowNode.StrokeThickness = STROKE_NODE;
            pYellowNode.Data = gGrpYellowNode;

            pBlueNode.Stroke = new SolidColorBrush(Colors.Blue);
            pBlueNode.Fill = new SolidColorBrush(Colors.LightBlue);
            pBlueNode.StrokeThickness = STROKE_NODE;
            pBlueNode.Data = gGrpBlueNode;


            Children.Add(pLine);
            Children.Add(pCurverLine);
            Children.Add(pRedNode);
            Children.Add(pYellowNode);
        }

        public void ClearRoute()
        {
            // Resets both route flags and empties all route and waypoint geometry, then detaches
            // the paths; InitDrawRoute must run again before the route can be drawn.
            isStartDrawRoute = false;
            isGoalDrawRoute = false;
            gGrpLine.Children.Clear();
            gGrpRootLine.Children.Clear();
            gGrpCurverLine.Children.Clear();
            gGrpRedNode.Children.Clear();
            gGrpYellowNode.Children.Clear();
            gGrpBlueNode.Children.Clear();
            Children.Remove(pLine);
            Children.Remove(pRootLine);
            Children.Remove(pCurverLine);
            Children.Remove(pRedNode);
            Children.Remove(pYellowNode);
            Children.Remove(pBlueNode);
        }

        private void DrawLine(Point startPoint, Point endPoint, GeometryGroup geometryGroup)
        {
            LineGeometry lg = new LineGeometry();
            lg.StartPoint = startPoint;
            lg.EndPoint = endPoint;

            geometryGroup.Children.Add(lg);
        }

        private void DrawCurverLine(Point startPoint, Point endPoint, SweepDirection sweepDirection, GeometryGroup geometryGroup)
        {
            PathGeometry pg = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = startPoint;
            pf.Segments.Add(new ArcSegment(endPoint, new Size(RADIUS_CURVER_LINE, RADIUS_CURVER_LINE), 90, false, sweepDirection, true));
            pg.Figures.Add(pf);

            geometryGroup.Children.Add(pg);
        }

        /// <summary>
        /// Appends a 25-pixel circle, so a group's node order is the order of AddNode calls.
        /// </summary>
        private void AddNode(Point centerPoint, GeometryGroup geometryGroup)
        {
            double r = RADIUS_NODE;
            geometryGroup.Children.Add(new EllipseGeometry(centerPoint, r, r));
        }

        /// <summary>
        /// Exact X equality decides direction, so a zero-length segment counts as vertical.
        /// </summary>
        private bool IsVerticalLine(LineGeometry line)
        {
            if (line.StartPoint.X == line.EndPoint.X)
            {
                return true;
            }
            return false;
        }

        private double GetDistance(Point point1, Point point2)
        {
            double x = point2.X - point1.X;
            double y = point2.Y - point1.Y;

            return Math.Sqrt(x * x + y * y);
        }

        private bool IsValidPoint(Point point)
        {
            return true;
        }

        /// <summary>
        /// The coordinate readout is created and added on first use and then only updated.
        /// </summary>
        private void DisplayCoordinate(Point point)
        {
            if (_displayAxiPosition is null)
            {
                _displayAxiPosition = new ucDisplayCoordinate();
                Children.Add(_displayAxiPosition);
            }
            _displayAxiPosition.Display(point);
        }

        /// <summary>
        /// Fills gGrpBlueNode with generated nodes along every route segment and replaces any
        /// previous set. Route ends keep 30 pixels of clearance and corners keep the curve radius,
        /// except that a single-segment route uses 30 at both ends.
        /// </summary>
        public void SetAutoNodes()
        {
            double r1 = DISTANCE_START_NODES;
            double r2 = DISTANCE_END_NODES;
            double r0 = RADIUS_CURVER_LINE;

            gGrpBlueNode.Children.Clear();
            Children.Remove(pBlueNode);
            Children.Add(pBlueNode);
            if (gGrpLine.Children.Count == 1)
                r0 = r2;

            if (gGrpLine.Children.Count > 0)
            {
                for (int i = 0; i < gGrpLine.Children.Count; i++)
                {
                    LineGeometry lg = (LineGeometry)gGrpLine.Children[i];

                    if (i == 0)
                    {
                        Point startNode;
                        Point endNode;
                        endNode = lg.EndPoint;
                        startNode = lg.StartPoint;
                        // The first segment is walked from its end back towards the start, so its
                        // nodes are generated from the first corner outward; InitNodeInfo_List
                        // later reverses that run.
                        DrawAutoNodes(endNode, startNode, r0, r1);
                        continue;
                    }

                    if (i == gGrpLine.Children.Count - 1 && i > 0)
                    {
                        Point startNode;
                        Point endNode;

                        startNode = lg.StartPoint;
                        endNode = lg.EndPoint;
                        DrawAutoNodes(startNode, endNode, r0, r2);
                        continue;
                    }

                    {
                        Point startNode;
                        Point endNode;

                        startNode = lg.StartPoint;
                        endNode = lg.EndPoint;
                        DrawAutoNodes(startNode, endNode, r0, r0);
                        continue;
                    }
                }

            }
        }

        /// <summary>
        /// Places nodes every 100 pixels from startNode towards endNode, keeping radiusStart clear
        /// of the start and radiusEnd clear of the end. On a horizontal segment from X 0 to X 500
        /// with radii 30 and 130, x starts at 30 and nodes land at 130, 230 and 330; the loop stops
        /// because 330 is not below 500 - 130 - 100 = 270.
        /// </summary>
        private void DrawAutoNodes(Point startNode, Point endNode, double radiusStart, double radiusEnd)
        {
            double distance = DISTANCE_AUTO_NODES;
            double x;
            Point freePt;

            if (startNode.X == endNode.X)
            {
                if (startNode.Y > endNode.Y)
                {
                    x = startNode.Y - radiusStart;
                    // The pre-check stops a segment that is too short for even one step from
                    // getting any node, because the do-while would otherwise add one.
                    if (x - distance > endNode.Y + radiusEnd)
                    {
                        do
                        {
                            x -= distance;
                            freePt = new Point(endNode.X, x);
                            AddNode(freePt, gGrpBlueNode);
                        } while (x > endNode.Y + radiusEnd + distance);
                    }
                }
                else
                {
                    x = startNode.Y + radiusStart;
                    if (x + distance < endNode.Y - radiusEnd)
                    {
                        do
                        {
                            x += distance;
                            freePt = new Point(endNode.X, x);
                            AddNode(freePt, gGrpBlueNode);
                        } while (x < endNode.Y - radiusEnd - distance);
                    }
                }
            }
            else
            {
                if (startNode.X > endNode.X)
                {
                    x = startNode.X - radiusStart;
                    if (x - distance > endNode.X + radiusEnd)
                    {
                        do
                        {
                            x -= distance;
                            freePt = new Point(x, endNode.Y);
                            AddNode(freePt, gGrpBlueNode);
                        } while (x > endNode.X + radiusEnd + distance);
                    }
                }
                else
                {
                    x = startNode.X + radiusStart;
                    if (x + distance < endNode.X - radiusEnd)
                    {
                        do
                        {
                            x += distance;
                            freePt = new Point(x, endNode.Y);
                            AddNode(freePt, gGrpBlueNode);
                        } while (x < endNode.X - radiusEnd - distance);
                    }
                }
            }

        }

        public void SetFreeNodes(Point FreeNode, bool RightClick)
        {
            double r1 = DISTANCE_START_NODES;
            double r2 = DISTANCE_END_NODES;
            double r0 = RADIUS_NODE;
            // A corner must keep the curve radius plus a node radius clear: 130 + 25 = 155 pixels.
            double r3 = RADIUS_CURVER_LINE + RADIUS_NODE;
            EllipseGeometry eg;
            Point Node;
            bool FlagNode = false;
            Children.Remove(pBlueNode);
            Children.Add(pBlueNode);

            #region RightClick
            // A right click deletes the first node whose 25-pixel square holds the point, after
            // confirmation, together with its number label, and the method returns whether or not
            // the user confirmed.
            if (RightClick)
            {
                if (gGrpBlueNode.Children.Count > 0)
                {
                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                        Node = eg.Center;
                        if (FreeNode.X == Node.X)
                        {

                            if (CheckIsNode(FreeNode, Node, r0))
                            {
                                FlagNode = true;
                            }
                        }
                        else
                        {
                            if (CheckIsNode(FreeNode, Node, r0))
                            {
                                FlagNode = true;
                            }
                        }

                        if (FlagNode)
                        {
                            //Delete Node info list
                            MessageBoxResult Result1 = MessageBox.Show("Do You Delete This Node?", "Delete Node", MessageBoxButton.OKCancel);
                            if (Result1 == MessageBoxResult.OK)
                            {
                                gGrpBlueNode.Children.RemoveAt(i);

                                // The node's number label, if it has one, sits 12.5 pixels left of
                                // its centre and 37.5 above it; stt drops with it, and the labels
                                // left are numbered again from 1.
                                TextBlock txt = NodeNo.FirstOrDefault(t => Canvas.GetLeft(t) == Node.X - 12.5 && Canvas.GetTop(t) == Node.Y - 37.5);
                                if (txt != null)
                                {
                                    Children.Remove(txt);
                                    NodeNo.Remove(txt);
                                    stt--;
                                    for (int j = 0; j < NodeNo.Count; j++)
                                    {
                                        NodeNo[j].Text = (j + 1).ToString();
                                    }
                                }

                                // The lines that joined the node go with it, and the two nodes
                                // they led to are joined instead.
                                List<Point> ends = new List<Point>();
                                for (int j = gGrpCurverLine.Children.Count - 1; j >= 0; j--)
                                {
                                    LineGeometry lg = (LineGeometry)gGrpCurverLine.Children[j];
                                    if (lg.StartPoint == Node || lg.EndPoint == Node)
                                    {
                                        ends.Insert(0, lg.StartPoint == Node ? lg.EndPoint : lg.StartPoint);
                                        gGrpCurverLine.Children.RemoveAt(j);
                                    }
                                }
                                if (ends.Count == 2)
                                {
                                    DrawLine(ends[0], ends[1], gGrpCurverLine);
                                }
                            }
                            return;
                        }
                    }
                }
            }
            #endregion

            #region LeftClick

            else
            {
                //Node exist in BlueNode or not
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    // A left click on an existing node does nothing.
                    eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Node = eg.Center;
                    bool IsNode = CheckIsNode(FreeNode, Node, RADIUS_NODE);
                    if (IsNode)
                    {
                        return;
                    }
                }

                MessageBoxResult Result = MessageBox.Show("Do You Want To Add This Node?", "Add Node", MessageBoxButton.OKCancel);
                if (Result == MessageBoxResult.OK)
                {
                    // After confirmation the node is appended, with a red number label taken from
                    // stt.
                    AddNode(FreeNode, gGrpBlueNode);

                    TextBlock txt = new TextBlock();
                    txt.Text = stt.ToString();
                    txt.FontSize = 17;
                    txt.Foreground = new SolidColorBrush(Colors.Red);
                    // The label is placed 12.5 pixels left of the node centre and 37.5 pixels
                    // above it, which puts it above the 25-pixel circle.
                    Canvas.SetLeft(txt, FreeNode.X - 12.5);
                    Canvas.SetTop(txt, FreeNode.Y - 37.5);
                    Children.Add(txt);
                    NodeNo.Add(txt);

                    // From the second node on, the new node is joined to the one before it with a
                    // straight line in gGrpCurverLine.
                    if (stt > 1)
                    {
                        int count = gGrpBlueNode.Children.Count;
                        eg = (EllipseGeometry)gGrpBlueNode.Children[count - 2];
                        Point Point1 = eg.Center;
                        eg = (EllipseGeometry)gGrpBlueNode.Children[count - 1];
                        Point Point2 = eg.Center;
                        DrawLine(Point1, Point2, gGrpCurverLine);
                    }

                    stt++;
                }

            }
            #endregion

            #region Free Nodes GreenNode
            // This pass runs after either click branch that did not return. For each route segment
            // whose axis lies within 25 pixels of the point, it snaps the point onto the segment
            // and adds a node if CheckFreeNodes accepts the spot. FreeNode is modified in place,
            // so later segments test the snapped point.
            if (gGrpLine.Children.Count > 0)
            {
                LineGeometry lg;

                for (int i = 0; i < gGrpLine.Children.Count; i++)
                {
                    lg = (LineGeometry)gGrpLine.Children[i];
                    if (IsVerticalLine(lg))
                    {
                        if (FreeNode.X < lg.EndPoint.X + r0 && FreeNode.X > lg.EndPoint.X - r0)
                        {
                            FreeNode.X = lg.EndPoint.X;
                            if (i == 0)
                            {
                                // The clearances depend on the segment's place in the route: 30 at
                                // the route start, 30 at the route end, 155 at every corner.
                                bool flg = CheckFreeNodes(lg, FreeNode, r1, r3);
                                if (flg)
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else if (i == gGrpLine.Children.Count - 1 && i > 0)
                            {
                                bool flg = CheckFreeNodes(lg, FreeNode, r3, r2);
                                if (flg)
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else
                            {
                                bool flg = CheckFreeNodes(lg, FreeNode, r3, r3);
                                if (flg)
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (FreeNode.Y < lg.EndPoint.Y + r0 && FreeNode.Y > lg.EndPoint.Y - r0)
                        {
                            FreeNode.Y = lg.EndPoint.Y;
                            if (i == 0)
                            {
                                bool flg = CheckFreeNodes(lg, FreeNode, r1, r3);
                                if (flg)
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else if (i == gGrpLine.Children.Count - 1 && i > 0)
                            {
                                bool flg = CheckFreeNodes(lg, FreeNode, r3, r2);
                                if (flg)
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else
                            {
                                bool flg = CheckFreeNodes(lg, FreeNode, r3, r3);
                                if (flg)
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                        }
                    }


                }
            }

            #endregion
        }


        /// <summary>
        /// Accepts a point only if it lies on the segment's span inset by radiusStart and
        /// radiusEnd, and no node sharing its X or Y is within 40 pixels. On a horizontal segment
        /// from X 0 to X 500 with radii 30 and 155, X must lie in [30, 345]; X 200 is rejected if a
        /// node at Y 100 sits at X 230, because 30 &lt; 40.
        /// </summary>
        public bool CheckFreeNodes(LineGeometry lineNode, Point Freenode, double radiusStart, double radiusEnd)
        {
            double Dis_FreeNode = DISTANCE_FREE_NODES;
            double radius_Node = RADIUS_NODE;

            if (IsVerticalLine(lineNode))
            {
                if (lineNode.StartPoint.Y < lineNode.EndPoint.Y)
                {
                    if (Freenode.Y < lineNode.StartPoint.Y + radiusStart || Freenode.Y > lineNode.EndPoint.Y - radiusEnd)
                    {
                        return false;
                    }
                }
                else
                {
                    if (Freenode.Y > lineNode.StartPoint.Y - radiusStart || Freenode.Y < lineNode.EndPoint.Y + radiusEnd)
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (lineNode.StartPoint.X < lineNode.EndPoint.X)
                {
                    if (Freenode.X < lineNode.StartPoint.X + radiusStart || Freenode.X > lineNode.EndPoint.X - radiusEnd)
                    {
                        return false;
                    }
                }
                else
                {
                    if (Freenode.X > lineNode.StartPoint.X - radiusStart || Freenode.X < lineNode.EndPoint.X + radiusEnd)
                    {
                        return false;
                    }

                }
            }

            //Blue Nodes
            EllipseGeometry eg;
            Point Node;
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Node = eg.Center;
                    if (Freenode.X == Node.X)
                    {
                        if (CheckIsNode(Freenode, Node, radius_Node))
                        {
                            return false;
                        }


                        // Nodes on the same axis must keep a gap of at least DISTANCE_FREE_NODES;
                        // nodes on neither axis are not checked for a gap.
                        if (Freenode.Y < Node.Y + Dis_FreeNode && Freenode.Y > Node.Y - Dis_FreeNode)
                        {
                            return false;
                        }
                    }
                    else if (Freenode.Y == Node.Y)
                    {
                        if (CheckIsNode(Freenode, Node, radius_Node))
                        {
                            return false;
                        }

                        if (Freenode.X < Node.X + Dis_FreeNode && Freenode.X > Node.X - Dis_FreeNode)
                        {
                            return false;
                        }
                    }

                }
            }
            return true;

        }

        /// <summary>
        /// Hit test on an open square of half-size radiusNode around Node. With Node (100,100) and
        /// radius 25, (124,80) hits but (125,100) does not, because the bounds are strict.
        /// </summary>
        public bool CheckIsNode(Point FreeNode, Point Node, double radiusNode)
        {
            if ((FreeNode.X < Node.X + radiusNode && FreeNode.X > Node.X - radiusNode &&
                FreeNode.Y < Node.Y + radiusNode && FreeNode.Y > Node.Y - radiusNode))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Route table data: the start point, every blue node, then an end entry, each with three
        /// Mode strings that SaveChanged fills.
        /// </summary>
        private List<NodeInfo> NodeInfo_List = new List<NodeInfo>();

        /// <summary>
        /// NodeInfo is a struct, so changing a list entry means copying it out, editing the copy
        /// and assigning it back.
        /// </summary>
        public struct NodeInfo
        {
            public double X;
            public double Y;
            public string Mode1;
            public string Mode2;
            public string Mode3;
        }


        /// <summary>
        /// Rebuilds NodeInfo_List from scratch with empty modes. When blue nodes exist, gGrpLine
        /// must hold at least one segment, because the start and the end are read from the route.
        /// </summary>
        public void InitNodeInfo_List()
        {
            NodeInfo_List = new List<NodeInfo>();
            Point start;
            Point end;

            if (gGrpBlueNode.Children.Count > 0)
            {
                LineGeometry lsStart = (LineGeometry)gGrpLine.Children[0];
                start = (lsStart.StartPoint);
                NodeInfo nDataStart;
                nDataStart.X = start.X;
                nDataStart.Y = start.Y;
                nDataStart.Mode1 = "";
                nDataStart.Mode2 = "";
                nDataStart.Mode3 = "";
                NodeInfo_List.Add(nDataStart);

                Point tmpNode;

                for (int j = 0; j < gGrpBlueNode.Children.Count; j++)
                {
                    EllipseGeometry egTmpNode = (EllipseGeometry)gGrpBlueNode.Children[j];
                    tmpNode = egTmpNode.Center;
                    NodeInfo nData;
                    nData.X = tmpNode.X;
                    nData.Y = tmpNode.Y;
                    nData.Mode1 = "";
                    nData.Mode2 = "";
                    nData.Mode3 = "";
                    NodeInfo_List.Add(nData);
                }

                LineGeometry lsEnd = (LineGeometry)gGrpLine.Children[gGrpLine.Children.Count - 1];
                end = (lsEnd.EndPoint);
                NodeInfo nDataEnd;
                nDataEnd.X = end.X;
                nDataEnd.Y = end.Y;
                nDataEnd.Mode1 = "";
                nDataEnd.Mode2 = "";
                nDataEnd.Mode3 = "";
                NodeInfo_List.Add(nDataEnd);



                // Reverses the run of entries that lie on the first route segment, because
                // SetAutoNodes generated them from the corner back towards the start. On a
                // vertical first segment going from Y 400 to Y 100, nodes stored as Y 250, 350 are
                // rewritten as 350, 250, which is the travel order.
                LineGeometry lgLastLine = (LineGeometry)gGrpLine.Children[0];
                Point startPoint1 = lgLastLine.StartPoint;
                Point endPoint1 = lgLastLine.EndPoint;
                List<NodeInfo> t = new List<NodeInfo>();
                if (startPoint1.X == endPoint1.X)
                {
                    for (int i = 1; i < NodeInfo_List.Count; i++)
                    {
                        if (NodeInfo_List[i].X != endPoint1.X)
                            break;

                        t.Add(NodeInfo_List[i]);
                    }
                }

                if (startPoint1.Y == endPoint1.Y)
                {
                    for (int i = 1; i < NodeInfo_List.Count; i++)
                    {
                        if (NodeInfo_List[i].Y != endPoint1.Y)
                            break;

                        t.Add(NodeInfo_List[i]);
                    }
                }


                for (int i = 0; i < t.Count; i++)
                {
                    NodeInfo_List[i + 1] = t[t.Count - 1 - i];

                }
            }
        }

        /// <summary>
        /// Stores the three mode strings on the first entry whose coordinates match exactly;
        /// without an exact match nothing changes.
        /// </summary>
        public void SaveChanged(double x, double y, string st1, string st2, string st3)
        {
            for (int i = 0; i < NodeInfo_List.Count; i++)
            {
                NodeInfo nInfo = NodeInfo_List[i];

                if (nInfo.X == x && nInfo.Y == y)
                {
                    nInfo.Mode1 = st1;
                    nInfo.Mode2 = st2;
                    nInfo.Mode3 = st3;
                    NodeInfo_List[i] = nInfo;
                    return;
                }
            }

        }

        /// <summary>
        /// The route info grid of the window that holds this canvas, RoboforkMenu or MainWindow.
        /// </summary>
        private Grid grdRouteInfo
        {
            get { return (Grid)Window.GetWindow(this).FindName("grdRouteInfo"); }
        }

        /// <summary>
        /// Lists NodeInfo_List in the window's route grid: column 0 shows S, the index or G, and
        /// column 1 shows the coordinates, followed by one row per mode item.
        /// </summary>
        public void DspRouteInfo()
        {
            //Grid designer
            grdRouteInfo.Children.Clear();
            grdRouteInfo.RowDefinitions.Clear();
            if (NodeInfo_List.Count == 0)
                return;

            int idx = 0;
            string content = "";

            for (int i = 0; i < NodeInfo_List.Count; i++)
            {
                NodeInfo nInfo = NodeInfo_List[i];

                if (i == 0)
                {
                    content = "S";
                }
                else if (i == NodeInfo_List.Count - 1)
                {
                    content = "G";
                }
                else
                {
                    content = i.ToString();

                }
                AddLabeltoGrid(idx, 0, content);

                content = nInfo.X + ", " + nInfo.Y;
                AddLabeltoGrid(idx, 1, content);

                #region lstmode1
                // Each mode string is '_'-separated key:value items. The key Mode becomes a MOVE
                // row with the distance to the next node, and any other item prints as key and
                // value. "Mode:1_Speed:5" gives "MOVE 1200mm" (next node 12 pixels away on one
                // axis) and "Speed 5"; an item without ':' makes the [1] index throw.
                if (nInfo.Mode1 != "" && nInfo.Mode1 != null)
                {
                    char[] spl = { '_' };
                    string[] arrmode1 = nInfo.Mode1.Split(spl);
                    foreach (string item in arrmode1)
                    {
                        idx++;
                        spl = new char[] { ':' };
                        if (item.Split(spl)[0] == "Mode")
                        {
                            double point = 0;
                            // The last entry has no next node, so its MOVE distance is 0.
                            if (i == NodeInfo_List.Count - 1)
                            {
                                point = 0;
                            }
                            else
                            {
                                point = DistanceCalculate(NodeInfo_List[i].X, NodeInfo_List[i].Y, NodeInfo_List[i + 1].X, NodeInfo_List[i + 1].Y);
                            }

                            content = "MOVE " + point.ToString() + "mm";
                        }
                        else
                            content = item.Split(spl)[0] + " " + item.Split(spl)[1];

                        AddLabeltoGrid(idx, 1, content);
                    }


                }
                #endregion



                #region lstmode2
                if (nInfo.Mode2 != "" && nInfo.Mode2 != null)
                {
                    char[] spl = { '_' };
                    string[] arrmode2 = nInfo.Mode2.Split(spl);
                    foreach (string item in arrmode2)
                    {
                        idx++;
                        spl = new char[] { ':' };
                        if (item.Split(spl)[0] == "Mode")
                        {
                            double point = 0;
                            if (i == NodeInfo_List.Count - 1)
                            {
                                point = 0;
                            }
                            else
                            {
                                point = DistanceCalculate(NodeInfo_List[i].X, NodeInfo_List[i].Y, NodeInfo_List[i + 1].X, NodeInfo_List[i + 1].Y);
                            }

                            content = "MOVE " + point.ToString() + "mm";
                        }
                        else
                            content = item.Split(spl)[0] + " " + item.Split(spl)[1];

                        AddLabeltoGrid(idx, 1, content);
                    }


                }
                #endregion


                #region lstmode3
                if (nInfo.Mode3 != "" && nInfo.Mode3 != null)
                {
                    char[] spl = { '_' };
                    string[] arrmode3 = nInfo.Mode3.Split(spl);
                    foreach (string item in arrmode3)
                    {
                        idx++;
                        spl = new char[] { ':' };
                        if (item.Split(spl)[0] == "Mode")
                        {
                            double point = 0;
                            if (i == NodeInfo_List.Count - 1)
                            {
                                point = 0;
                            }
                            else
                            {
                                point = DistanceCalculate(NodeInfo_List[i].X, NodeInfo_List[i].Y, NodeInfo_List[i + 1].X, NodeInfo_List[i + 1].Y);
                            }

                            content = "MOVE " + point.ToString() + "mm";
                        }
                        else
                            content = item.Split(spl)[0] + " " + item.Split(spl)[1];

                        AddLabeltoGrid(idx, 1, content);
                    }


                }
                #endregion
                // idx is advanced per mode item and once more per node, so each node's rows follow
                // directly after the previous node's rows.
                idx++;

            }
        }

        /// <summary>
        /// Axis-aligned distance scaled by DISTANCE_RATIO: (0,0) to (0,12) gives 1200. A pair that
        /// differs on both axes returns 0.
        /// </summary>
        public double DistanceCalculate(double _X1, double _Y1, double _X2, double _Y2)
        {
            double distance = 0;

            if (_X1 == _X2)
            {
                distance = Math.Abs(_Y1 - _Y2) * DISTANCE_RATIO;
            }
            else if (_Y1 == _Y2)
            {
                distance = Math.Abs(_X1 - _X2) * DISTANCE_RATIO;
            }

            return distance;
        }
        /// <summary>
        /// Places a bordered label at the given row and column of the route grid. Rows are added
        /// only up to the index used, so the labels of one row share it; the callers clear the rows
        /// together with the labels.
        /// </summary>
        public void AddLabeltoGrid(int RowIdx, int ColIdx, string Content)
        {
            while (grdRouteInfo.RowDefinitions.Count <= RowIdx)
            {
                RowDefinition r = new RowDefinition();
                grdRouteInfo.RowDefinitions.Add(r);
            }

            Label lbl = new Label();
            lbl.Content = Content;
            lbl.Margin = new Thickness(0, 0, 0, 0);
            lbl.Foreground = new SolidColorBrush(Colors.Black);
            lbl.Background = new SolidColorBrush(Colors.White);
            lbl.BorderBrush = new SolidColorBrush(Colors.LightGray);
            lbl.BorderThickness = new Thickness(1);

            Grid.SetRow(lbl, RowIdx);
            Grid.SetColumn(lbl, ColIdx);
            grdRouteInfo.Children.Add(lbl);

        }
        /// <summary>
        /// Creates the goal button once, at a fixed position with a 50-pixel square; the call does
        /// nothing after the goal has been reached, and it clears isStartDrawRoute.
        /// </summary>
        public void CreateGoalPoint()
        {
            if (isGoalDrawRoute == true)
            {
                return;
            }
            isStartDrawRoute = false;
            if (_goalPoint is null)
            {
                _goalPoint = new ucStartEndButton();
                _goalPoint.btnWidth = NodeSchedule_X;
                _goalPoint.btnHeight = NodeSchedule_X;
                _goalPoint.buttText = "G";
                Canvas.SetLeft(_goalPoint, 675);
                Canvas.SetTop(_goalPoint, 75);
                Children.Add(_goalPoint);
            }
        }
        /// <summary>
        /// The same for the start button, placed at the opposite corner of the default layout.
        /// </summary>
        public void CreateStartPoint()
        {
            if (isGoalDrawRoute == true)
            {
                return;
            }
            isStartDrawRoute = false;
            if (_startPoint is null)
            {
                _startPoint = new ucStartEndButton();
                _startPoint.btnWidth = NodeSchedule_X;
                _startPoint.btnHeight = NodeSchedule_X;
                _startPoint.buttText = "S";
                Canvas.SetLeft(_startPoint, 75);
                Canvas.SetTop(_startPoint, 675);
                Children.Add(_startPoint);
            }
        }


        #region LIST NODE

        /// <summary>
        /// The structs below are value types, so the lists that hold them are updated by replacing
        /// whole entries.
        /// </summary>
        public struct NewNodeInfo
        {
            public double X;
            public double Y;
            public string Mode;
        }

        public struct ListIndexNodeInsert
        {
            public double X;
            public double Y;
        }

        public struct ListNameNode
        {
            public double X;
            public double Y;
            public string nameNode;
            
        }
        #endregion
        public DesignerCanvas()
        {
        }

        /// <summary>
        /// Waypoint editing through clicks. A right click deletes a hit node through DeleteNode
        /// after confirmation. A left click on a node opens its editor. A left click on empty space
        /// appends a numbered node, joins it to the previous one and refreshes the node info and
        /// the grid.
        /// </summary>
        public void NewSetFreeNodes(Point FreeNode, bool RightClick)
        {
            double r0 = RADIUS_NODE;
            EllipseGeometry eg;
            Point Node;
            bool FlagNode = false;

            #region RightClick
            if (RightClick)
            {
                if (gGrpBlueNode.Children.Count > 0)
                {
                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                        Node = eg.Center;
                        if (CheckIsNode(FreeNode, Node, r0))
                        {
                            FlagNode = true;
                        }

                        if (FlagNode)
                        {
                            MessageBoxResult Result1 = MessageBox.Show("Do You Delete This Node?", "Delete Node", MessageBoxButton.OKCancel);
                            if (Result1 == MessageBoxResult.OK)
                            {
                                DeleteNode(i);
                            }
                            return;
                        }
                    }
                }
            }
            #endregion

            #region LeftClick
            else
            {
                //Existing node opens the edit window
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Node = eg.Center;
                    if (CheckIsNode(FreeNode, Node, RADIUS_NODE))
                    {
                        NewEditNode(Node);
                        NewDspRouteInfo();
                        return;
                    }
                }

                MessageBoxResult Result = MessageBox.Show("Do You Want To Add This Node?", "Add Node", MessageBoxButton.OKCancel);
                if (Result == MessageBoxResult.OK)
                {
                    AddNode(FreeNode, gGrpBlueNode);

                    TextBlock txt = new TextBlock();
                    txt.Text = stt.ToString();
                    // These labels use a larger font than SetFreeNodes but the same offset from
                    // the node centre.
                    txt.FontSize = 35;
                    txt.VerticalAlignment = VerticalAlignment.Center;
                    txt.HorizontalAlignment = HorizontalAlignment.Center;
                    txt.Foreground = new SolidColorBrush(Colors.Red);
                    Canvas.SetLeft(txt, FreeNode.X - 12.5);
                    Canvas.SetTop(txt, FreeNode.Y - 37.5);
                    Children.Add(txt);
                    NodeNo.Add(txt);

                    if (stt > 1)
                    {
                        int count = gGrpBlueNode.Children.Count;
                        eg = (EllipseGeometry)gGrpBlueNode.Children[count - 2];
                        Point Point1 = eg.Center;
                        eg = (EllipseGeometry)gGrpBlueNode.Children[count - 1];
                        Point Point2 = eg.Center;
                        DrawLine(Point1, Point2, gGrpNewLine);

                        //Bring nodes and numbers to front
                        Children.Remove(pBlueNode);
                        for (int j = 0; j < count; j++)
                        {
                            Children.Remove(NodeNo[j]);
                        }
                        // The node path and all number labels are removed and re-added after the
                        // polyline changes, so they draw above the lines.
                        Children.Add(pBlueNode);
                        for (int j = 0; j < count; j++)
                        {
                            Children.Add(NodeNo[j]);
                        }
                    }

                    stt++;
                    NewInitNodeInfo_List();
                    NewDspRouteInfo();
                }
            }
            #endregion
        }

        /// <summary>
        /// Deletes waypoint i from the index-aligned lists and renumbers the rest. For the last
        /// node only its incoming polyline segment goes; otherwise the whole polyline is rebuilt
        /// from the remaining nodes. gGrpBlueNode, ucNode_Lst, Lst_Node_tmp and NameNode_List must
        /// all hold index i.
        /// </summary>
        public void DeleteNode(int i)
        {
            EllipseGeometry eg;

            if (i == gGrpBlueNode.Children.Count - 1)
            {
                if (gGrpNewLine.Children.Count > 0)
                {
                    gGrpNewLine.Children.RemoveAt(i - 1);
                }

                ucNode ucNode_tmp = ucNode_Lst[i];
                Children.Remove(ucNode_tmp);
                ucNode_Lst.RemoveAt(i);
                gGrpBlueNode.Children.RemoveAt(i);
            }
            else
            {
                //Clean gGrpNewLine
                gGrpNewLine.Children.Clear();
                Children.Remove(pNewLine);

                gGrpBlueNode.Children.RemoveAt(i);

                //redraw line
                for (int j = 0; j < gGrpBlueNode.Children.Count - 1; j++)
                {
                    eg = (EllipseGeometry)gGrpBlueNode.Children[j];
                    Point Node1 = eg.Center;

                    eg = (EllipseGeometry)gGrpBlueNode.Children[j + 1];
                    Point Node2 = eg.Center;

                    DrawLine(Node1, Node2, gGrpNewLine);
                }

                Children.Add(pNewLine);
                // Every later control takes its predecessor's label before index i is removed.
                // Labels 1,2,3,4 with i = 1 become 1,3→2,4→3, and after the removal the list reads
                // 1,2,3.
                for (int j = ucNode_Lst.Count - 1; j > i; j--)
                {
                    ucNode_Lst[j].txtNode = ucNode_Lst[j - 1].txtNode;
                }

                Children.Remove(ucNode_Lst[i]);
                ucNode_Lst.RemoveAt(i);

                //re Draw ucNode
                for (int j = 0; j < ucNode_Lst.Count; j++)
                {
                    Children.Remove(ucNode_Lst[j]);
                    Children.Add(ucNode_Lst[j]);
                }
            }

            // Lst_Node_tmp, NameNode_List and NewNodeInfo_List lose the same index, the grid
            // refreshes, and stt drops so the next appended node gets the next free number.
            Lst_Node_tmp.RemoveAt(i);
            NameNode_List.RemoveAt(i);
            NewNodeInfo_List.RemoveAt(i);
            NewDspRouteInfo();
            stt--;
        }

        /// <summary>
        /// Rebuilds the polyline from consecutive blue node centres and brings every waypoint
        /// control to the front. The path is removed before it is added, because adding a UIElement
        /// that is already a child throws. It ends with CreateVehicleNode, so every redraw also
        /// persists the nodes.
        /// </summary>
        public void ReDrawAllNode()
        {
            gGrpNewLine.Children.Clear();
            Children.Remove(pNewLine);

            for (int i = 0; i < gGrpBlueNode.Children.Count - 1; i++)
            {
                EllipseGeometry eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                Point Node1 = eg.Center;

                eg = (EllipseGeometry)gGrpBlueNode.Children[i + 1];
                Point Node2 = eg.Center;
                DrawLine(Node1, Node2, gGrpNewLine);
            }
            Children.Add(pNewLine);

            //redraw
            for (int i = 0; i < ucNode_Lst.Count; i++)
            {
                Children.Remove(ucNode_Lst[i]);
                Children.Add(ucNode_Lst[i]);
            }

            CreateVehicleNode();
        }

        /// <summary>
        /// Appends a mode entry only for the last blue node, so it must be called once right after
        /// each node is appended.
        /// </summary>
        public void NewInitNodeInfo_List()
        {
            if (gGrpBlueNode.Children.Count > 0)
            {
                int n = gGrpBlueNode.Children.Count - 1;
                Point tmpNode;
                EllipseGeometry egTmpNode = (EllipseGeometry)gGrpBlueNode.Children[n];
                tmpNode = egTmpNode.Center;
                NewNodeInfo nData;
                nData.X = tmpNode.X;
                nData.Y = tmpNode.Y;
                nData.Mode = "";
                NewNodeInfo_List.Add(nData);
            }
        }

        /// <summary>
        /// Opens the editor for the node hit by node_edited. The window is prefilled from the
        /// stored point whose map coordinates match the node exactly. Afterwards the node's name,
        /// control, info list and stored data are replaced, and the method returns after the first
        /// hit.
        /// </summary>
        public void NewEditNode(Point node_edited)
        {
            EllipseGeometry eg;
            Point Node;

            double radius_Node = RADIUS_NODE;
            bool FlagNode = false;

            //check node_edited in eg
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Node = eg.Center;
                    if (CheckIsNode(node_edited, Node, radius_Node))
                    {
                        FlagNode = true;
                    }

                    if (FlagNode)
                    {
                        // The edit point snaps to the node centre, so the lookups below use
                        // exactly the coordinates stored for the node.
                        node_edited.X = Node.X;
                        node_edited.Y = Node.Y;
                        EditNodeWindow enw = new EditNodeWindow();
                        List<ListNodeInfo> lstNodeInf = new List<ListNodeInfo>();

                        if (ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList.Count > 0)
                        {
                            for (int j = 0; j < ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList.Count; j++)
                            {
                                double pointMap_X = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].pointMap_X;
                                double pointMap_Y = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].pointMap_Y;

                                Point Node_tmp = new Point();
                                Node_tmp.X = ConvertPointDisplayToActual(node_edited.X, Scale_X, PointMapStart_X);
                                Node_tmp.Y = ConvertPointDisplayToActual(node_edited.Y, Scale_Y, PointMapStart_Y);

                                // The exact comparison holds because the stored coordinates were
                                // produced by the same ConvertPointDisplayToActual call on the
                                // same centre and scale.
                                if (Node_tmp.X == pointMap_X && Node_tmp.Y == pointMap_Y)
                                {
                                    if (ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].ListNodeInfo.Count > 0)
                                    {
                                        for (int k = 0; k < ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].ListNodeInfo.Count; k++)
                                        {
                                            ListNodeInfo listNodeInf = new ListNodeInfo();

                                            listNodeInf.Mode = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].ListNodeInfo[k].Mode;

                                            listNodeInf.Speed = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].ListNodeInfo[k].Speed;

                                            listNodeInf.Angle = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].ListNodeInfo[k].Angle;

                                            listNodeInf.Height = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].ListNodeInfo[k].Height;

                                            listNodeInf.ModeSelected = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].ListNodeInfo[k].ModeSelected;

                                            lstNodeInf.Add(listNodeInf);
                                        }
                                        enw.NodeInf_List = lstNodeInf;

                                    }
                                    enw.NameNode = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[j].nameNode;

                                    enw.LAT = pointMap_X.ToString();
                                    enw.LOC = pointMap_Y.ToString();



                                }
                            }

                        }
                        // ShowDialog blocks until the window closes, so everything below reads the
                        // values the user left.
                        enw.ShowDialog();

                        string NameNode = enw.NameNode;
                        ListNameNode nameNode_tmp = new ListNameNode();
                        nameNode_tmp.X = Node.X;
                        nameNode_tmp.Y = Node.Y;
                        nameNode_tmp.nameNode = NameNode;
                        // Index i of NameNode_List is replaced, which relies on NameNode_List
                        // being in waypoint order.
                        NameNode_List[i] = nameNode_tmp;

                        #region DrawChangeNode

                        // The old control is removed and CreateMapNode inserts a new one at the
                        // same index, which shows the new name and the color stored for this node.
                        Children.Remove(ucNode_Lst[i]);
                        ucNode_Lst.RemoveAt(i);

                        string Color = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].color;
                        CreateMapNode(Node, i, Color, NameNode);

                        //Lst_Node_tmp edit
                        string mode = enw._txtMode;
                        List<ListNodeInfo> lstNodeInfo_tmp = enw.NodeInf_List;

                        // The node's info list is replaced by the window's list, entry by entry.
                        Lst_Node_tmp[i].NodeInfo_tmp.Clear();
                        for (int k = 0; k < lstNodeInfo_tmp.Count; k++)
                        {
                            Lst_Node_tmp[i].NodeInfo_tmp.Add(lstNodeInfo_tmp[k]);
                        }


                        // The edited node is persisted first; the mode text is saved only if the
                        // window's exit flag is false.
                        CreateVehicleNode();
                        bool cancel = enw._ExitFlg;
                        //Edit NodeInfo_list

                        if (cancel == false)
                        {
                            NewSaveChanged(node_edited.X, node_edited.Y, mode);
                        }

                        #endregion
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// Stores the mode on the first entry whose coordinates match exactly; without a match
        /// nothing changes.
        /// </summary>
        public void NewSaveChanged(double x, double y, string st)
        {
            for (int i = 0; i < NewNodeInfo_List.Count; i++)
            {
                NewNodeInfo nInfo = NewNodeInfo_List[i];
                if (nInfo.X == x && nInfo.Y == y)
                {
                    nInfo.Mode = st;
                    NewNodeInfo_List[i] = nInfo;
                    return;
                }
            }
        }

        /// <summary>
        /// Lists every waypoint in the route grid: the number and LAT value on one row, LOC on the
        /// next, then one SPD row per info item that has a non-zero Speed and ModeSelected equal to
        /// 1. For two nodes where the first has one such item, rows 0 to 2 belong to node 1 and
        /// rows 3 and 4 to node 2.
        /// </summary>
        public void NewDspRouteInfo()
        {
            //Grid designer
            grdRouteInfo.Children.Clear();
            grdRouteInfo.RowDefinitions.Clear();
            int idx = 0;
            string content = "";

            if(Lst_Node_tmp.Count != 0)
            {
                for (int i = 0; i < Lst_Node_tmp.Count; i++)
                {
                    content = (i + 1).ToString();
                    AddLabeltoGrid(idx, 0, content);
                    content = "LAT " + Lst_Node_tmp[i].pointMap_X;
                    AddLabeltoGrid(idx, 1, content);
                    idx++;
                    content = "LOC " + Lst_Node_tmp[i].pointMap_Y;
                    AddLabeltoGrid(idx, 1, content);
                    
                    if (Lst_Node_tmp[i].NodeInfo_tmp.Count != 0)
                    {
                        foreach (ListNodeInfo item in Lst_Node_tmp[i].NodeInfo_tmp)
                        {
                            if (item.Speed != 0 && item.ModeSelected == 1)
                            {
                                idx++;
                                content = "SPD " + item.Speed.ToString() + " Km/h";
                                AddLabeltoGrid(idx, 1, content);
                            }

                        }
                    }
                    idx++;
                }
            }
        }

        /// <summary>
        /// Right-click delete in the editing mode: the first node whose 25-pixel square holds the
        /// point is deleted after confirmation, and the schedule line is rebuilt; the caller then
        /// persists the change.
        /// </summary>
        private void execDeleteNode(Point FreeNode)
        {
            double r0 = RADIUS_NODE;
            EllipseGeometry eg;
            Point Node;
            bool FlagNode = false;

            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Node = eg.Center;
                    if (FreeNode.X == Node.X)
                    {

                        if (CheckIsNode(FreeNode, Node, r0))
                        {
                            FlagNode = true;
                        }
                    }
                    else
                    {
                        if (CheckIsNode(FreeNode, Node, r0))
                        {
                            FlagNode = true;
                        }
                    }

                    if (FlagNode)
                    {
                        //Delete Node info list
                        MessageBoxResult Result1 = MessageBox.Show("Do You Delete This Node?", "Delete Node", MessageBoxButton.OKCancel);
                        if (Result1 == MessageBoxResult.OK)
                        {
                            DeleteNode(i);
                            SetScheduleRoute();
                        }


                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the editor for the first node under the point and refreshes the grid; a click away
        /// from every node does nothing.
        /// </summary>
        private void execEditNode(Point FreeNode)
        {
            EllipseGeometry eg;
            Point Node;

            //Node exist in BlueNode or not
            for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
            {
                eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                Node = eg.Center;
                bool IsNode = CheckIsNode(FreeNode, Node, RADIUS_NODE);
                if (IsNode)
                {
                    // open window edit node
                    NewEditNode(Node);
                    NewDspRouteInfo();
                    return;
                }
            }
        }

        /// <summary>
        /// Adds a waypoint at the click. A click within 17 pixels of a polyline segment offers to
        /// insert a named node into that segment at the next index. Any other click appends a node
        /// at the end: directly with an empty name while readMapFan is true, otherwise through the
        /// name dialog.
        /// </summary>
        private void execCreateNode(Point FreeNode)
        {
            bool CreateNodeFlag = false;
            string NameNode = "";

            if (gGrpNewLine.Children.Count > 0)
            {
                for (int i = 0; i < gGrpNewLine.Children.Count; i++)
                {
                    LineGeometry lg = (LineGeometry)gGrpNewLine.Children[i];
                    Point Node1 = lg.StartPoint;
                    Point Node2 = lg.EndPoint;
                    // The 17-pixel tolerance matches half the width of a waypoint control.
                    bool PointInLine_tmp = PointInLine(FreeNode, Node1, Node2, 17);


                    if (PointInLine_tmp)
                    {
                        AddNodeView addNodeView = new AddNodeView();
                        addNodeView.ShowDialog();
                        CreateNodeFlag = addNodeView.CreateNodeFlag;
                        NameNode = addNodeView.NameNode;

                        if (CreateNodeFlag)
                        {
                            // The inserted node is moved onto the segment, so the polyline keeps
                            // its shape.
                            FreeNode = ConvertNodeinLine(FreeNode, Node1, Node2);

                            ////add ucNode_Lst
                            CreateMapNode(FreeNode, i + 1, ColorNode_Insert, NameNode);

                            #region gGrpBlueNode

                            // The control, the geometry and the map data are all inserted at i +
                            // 1, which keeps the three lists index-aligned.
                            gGrpBlueNode.Children.Insert(i + 1, new EllipseGeometry(FreeNode, RADIUS_NODE, RADIUS_NODE));
                            SetLoc_NodeInfoList(FreeNode, i + 1);

                            // The schedule is rebuilt right after the geometry insert, so the
                            // schedule nodes match the blue nodes one for one before
                            // CreateVehicleNode reads them by index.
                            SetScheduleRoute();
                            
                            #endregion

                            //List
                            #region List Index Change Color
                            ListIndexNodeInsert indexNodeInsert = new ListIndexNodeInsert();
                            indexNodeInsert.X = FreeNode.X;
                            indexNodeInsert.Y = FreeNode.Y;
                            IndexNodeInsert_List.Add(indexNodeInsert);
                            #endregion


                            #region List Index Node
                            ListNameNode listNameNode = new ListNameNode();
                            listNameNode.X = FreeNode.X;
                            listNameNode.Y = FreeNode.Y;
                            listNameNode.nameNode = NameNode;
                            NameNode_List.Insert(i + 1, listNameNode);
                            #endregion

                            //change index ucNode

                            for (int j = 0; j < ucNode_Lst.Count; j++)
                            {
                                // The inserted node shifts every later node, so all controls are
                                // renumbered from their indices and brought to the front.
                                ucNode_Lst[j].txtNode = (j+1).ToString();
                                Children.Remove(ucNode_Lst[j]);
                                Children.Add(ucNode_Lst[j]);

                            }

                            ReDrawAllNode();
                            stt++;

                            //Get Lng, Lat
                            // The mode entry is for the inserted node and goes to its index;
                            // NewInitNodeInfo_List would add one for the last node.
                            NewNodeInfo nData;
                            nData.X = FreeNode.X;
                            nData.Y = FreeNode.Y;
                            nData.Mode = "";
                            NewNodeInfo_List.Insert(i + 1, nData);
                            NewDspRouteInfo();
                            return;

                        }
                        // If the dialog is cancelled, the method returns without falling through
                        // to append a node.
                        return;
                    }



                }
            }

            #region Get Flag ReadMap Fan Or Not Draw Node
            if (readMapFan == true)
            {
                CreateMapNode(FreeNode, gGrpBlueNode.Children.Count, ColorNode_Add, NameNode);

                #region lstNameNode
                ListNameNode listNameNode = new ListNameNode();
                listNameNode.X = FreeNode.X;
                listNameNode.Y = FreeNode.Y;
                listNameNode.nameNode = NameNode;
                NameNode_List.Add(listNameNode);
                #endregion


                // Inserting at Count appends; the map data entry then goes to the same last index.
                gGrpBlueNode.Children.Insert(gGrpBlueNode.Children.Count, new EllipseGeometry(FreeNode, RADIUS_NODE, RADIUS_NODE));
                SetLoc_NodeInfoList(FreeNode, gGrpBlueNode.Children.Count - 1);
                SetScheduleRoute();
                // From the second node on, the polyline is rebuilt and the controls are renumbered
                // and brought to the front.
                if (stt > 1)
                {
                    gGrpNewLine.Children.Clear();
                    this.Children.Remove(pNewLine);

                    for (int i = 0; i < gGrpBlueNode.Children.Count - 1; i++)
                    {
                        EllipseGeometry eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                        Point Node1 = eg.Center;

                        eg = (EllipseGeometry)gGrpBlueNode.Children[i + 1];
                        Point Node2 = eg.Center;
                        DrawLine(Node1, Node2, gGrpNewLine);
                    }
                    this.Children.Add(pNewLine);

                    //redraw
                    for (int i = 0; i < ucNode_Lst.Count; i++)
                    {
                        ucNode_Lst[i].txtNode = (i + 1).ToString();
                        Children.Remove(ucNode_Lst[i]);
                        Children.Add(ucNode_Lst[i]);

                    }
                }

                stt++;
                //Get Lng, Lat
                NewInitNodeInfo_List();
                NewDspRouteInfo();
            }
            else
            {
                // After a map has been read, appending a node asks for its name first, and a
                // cancel adds nothing.
                AddNodeView addNodeView = new AddNodeView();
                addNodeView.ShowDialog();
                CreateNodeFlag = addNodeView.CreateNodeFlag;
                NameNode = addNodeView.NameNode;

                if (CreateNodeFlag)
                {
                    CreateMapNode(FreeNode, gGrpBlueNode.Children.Count, ColorNode_Add, NameNode);
                    #region lstNameNode
                    ListNameNode listNameNode = new ListNameNode();
                    listNameNode.X = FreeNode.X;
                    listNameNode.Y = FreeNode.Y;
                    listNameNode.nameNode = NameNode;
                    NameNode_List.Add(listNameNode);
                    #endregion


                    gGrpBlueNode.Children.Insert(gGrpBlueNode.Children.Count, new EllipseGeometry(FreeNode, RADIUS_NODE, RADIUS_NODE));
                    SetLoc_NodeInfoList(FreeNode, gGrpBlueNode.Children.Count - 1);
                    SetScheduleRoute();
                    if (stt > 1)
                    {
                        gGrpNewLine.Children.Clear();
                        this.Children.Remove(pNewLine);

                        for (int i = 0; i < gGrpBlueNode.Children.Count - 1; i++)
                        {
                            EllipseGeometry eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                            Point Node1 = eg.Center;

                            eg = (EllipseGeometry)gGrpBlueNode.Children[i + 1];
                            Point Node2 = eg.Center;
                            DrawLine(Node1, Node2, gGrpNewLine);
                        }
                        this.Children.Add(pNewLine);

                        for (int i = 0; i < ucNode_Lst.Count; i++)
                        {
                            ucNode_Lst[i].txtNode = (i + 1).ToString();
                            Children.Remove(ucNode_Lst[i]);
                            Children.Add(ucNode_Lst[i]);

                        }
                    }

                    stt++;
                    //Get Lng, Lat
                    NewInitNodeInfo_List();
                    NewDspRouteInfo();

                }
            }
            #endregion




        }

        /// <summary>
        /// Creates a 34-pixel control centred on the point, labels it stt + 1 and inserts it into
        /// ucNode_Lst at stt, so stt must be between 0 and the list's count.
        /// </summary>
        public void CreateMapNode(Point FreeNode, int stt, string Color, string NameNode)
        {

            ucNode ucNode = new ucNode();
            ucNode.btnWidth = UCNODE_WIDTH;
            ucNode.btnHeight = UCNODE_HEIGHT;
            ucNode.txtNode = (stt +1).ToString();
            ucNode.coordString = NameNode;
            ucNode.NameNode = NameNode;
            ucNode.fillColor = Color;
            ucNode.IsDragDelta = true;
            Canvas.SetLeft(ucNode, FreeNode.X - UCNODE_SETLEFT);
            Canvas.SetTop(ucNode, FreeNode.Y - UCNODE_SETTOP);

            Children.Add(ucNode);
            ucNode_Lst.Insert(stt,ucNode);
        }

        /// <summary>
        /// Converts the display point to map coordinates and inserts the entry into Lst_Node_tmp at
        /// the same index as the node.
        /// </summary>
        public void SetLoc_NodeInfoList(Point FreeNode, int stt)
        {
            Node_tmp nDataNode1 = new Node_tmp();
            nDataNode1.pointMap_X = ConvertPointDisplayToActual(FreeNode.X, Scale_X, PointMapStart_X);
            nDataNode1.pointMap_Y = ConvertPointDisplayToActual(FreeNode.Y, Scale_Y, PointMapStart_Y);
            Lst_Node_tmp.Insert(stt, nDataNode1);
        }

        /// <summary>
        /// Recreates a control for every blue node, in order. The name comes from an exact
        /// coordinate match in NameNode_List, and the color depends on whether the node's
        /// coordinates appear in IndexNodeInsert_List.
        /// </summary>
        public void BindBlueNode2ucNode()
        {
            string NameNode = "";
            bool isInsertNode;
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    //from
                    isInsertNode = false;
                    NameNode = "";
                    EllipseGeometry eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Point Node = eg.Center;

                    if(NameNode_List.Count > 0)
                    {
                        for (int j = 0; j < NameNode_List.Count; j++)
                        {
                            if (Node.X == NameNode_List[j].X && Node.Y == NameNode_List[j].Y)
                            {
                                NameNode = NameNode_List[j].nameNode;
                            }

                        }
                    }
                    

                    if (IndexNodeInsert_List.Count > 0)
                    {
                        for (int j = 0; j < IndexNodeInsert_List.Count; j++)
                        {
                            if (Node.X == IndexNodeInsert_List[j].X && Node.Y == IndexNodeInsert_List[j].Y)
                            {
                                isInsertNode = true;
                            }
                        }
                    }

                    if (isInsertNode == true)
                    {
                        CreateMapNode(Node, i, ColorNode_Insert, NameNode);
                    }
                    else
                    {
                        CreateMapNode(Node, i, ColorNode_Add, NameNode);
                    }

                }
            }
        }

        /// <summary>
        /// Moves a point onto a segment. Vertical and horizontal segments keep the click's
        /// coordinate along the segment, so (0,0)-(100,0) turns (40,12) into (40,0). On a diagonal,
        /// all four branches compute l1 plus (l2 - l1) times the click's distance from l1 over the
        /// segment length: with l1 (0,0), l2 (30,40) and a click 10 from l1, the result is (6,8).
        /// </summary>
        public Point ConvertNodeinLine(Point point, Point l1, Point l2)
        {
            
            Point returnPoint = new Point();
            double x = 0;
            double y = 0;
            double distanceL1L2 = DistanceTo(l1, l2);
            double distancePointL1 = DistanceTo(l1, point);

            if (l1.X == l2.X)
            {
                x = l1.X;
                y = point.Y;
            }
            else if (l1.Y == l2.Y)
            {
                x = point.X;
                y = l1.Y;
            }
            else
            {
                if (l1.X < l2.X)
                {
                    if (l1.Y < l2.Y)
                    {
                        y = l1.Y + distancePointL1 * (l2.Y - l1.Y) / (distanceL1L2);
                        x = l1.X + distancePointL1 * (l2.X - l1.X) / (distanceL1L2);
                    }
                    else
                    {
                        y = l1.Y - distancePointL1 * (l1.Y - l2.Y) / (distanceL1L2);
                        x = l1.X + distancePointL1 * (l2.X - l1.X) / (distanceL1L2);
                    }

                }
                else
                {
                    if (l1.Y < l2.Y)
                    {
                        y = l1.Y + distancePointL1 * (l2.Y - l1.Y) / (distanceL1L2);
                        x = l1.X - distancePointL1 * (l1.X - l2.X) / (distanceL1L2);
                    }
                    else
                    {
                        y = l1.Y - distancePointL1 * (l1.Y - l2.Y) / (distanceL1L2);
                        x = l1.X - distancePointL1 * (l1.X - l2.X) / (distanceL1L2);
                    }

                }
            }

            returnPoint.X = x;
            returnPoint.Y = y;
            return returnPoint;
        }

        #region function test line
        /// <summary>
        /// Euclidean distance between the two points.
        /// </summary>
        public static double DistanceTo(Point point1, Point point2)
        {
            double a = point2.X - point1.X;
            double b = point2.Y - point1.Y;
            return Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// True when the point lies in the segment's bounding box widened by radius and within
        /// radius of the segment's line. For (0,0)-(100,0) with radius 17, (50,10) is 10 away and
        /// hits, while (50,20) falls outside the box.
        /// </summary>
        public bool PointInLine(Point point, Point l1, Point l2, double radius)
        {
            double Distance_tmp = 0;
            bool In_Sq = false;
            if (l1.X < l2.X)
            {
                if (l1.Y < l2.Y)
                {
                    if (point.X > (l1.X - radius) && point.X < (l2.X + radius) &&
                    point.Y > (l1.Y - radius) && point.Y < (l2.Y + radius))
                    {
                        In_Sq = true;
                    }
                }
                else
                {
                    if (point.X > (l1.X - radius) && point.X < (l2.X + radius) &&
                    point.Y < (l1.Y + radius) && point.Y > (l2.Y - radius))
                    {
                        In_Sq = true;
                    }
                }
            }
            else
            {
                if (l1.Y < l2.Y)
                {
                    if (point.X < (l1.X + radius) && point.X > (l2.X - radius) &&
                    point.Y > (l1.Y - radius) && point.Y < (l2.Y + radius))
                    {
                        In_Sq = true;
                    }
                }
                else
                {
                    if (point.X < (l1.X + radius) && point.X > (l2.X - radius) &&
                    point.Y < (l1.Y + radius) && point.Y > (l2.Y - radius))
                    {
                        In_Sq = true;
                    }
                }
            }

            if (In_Sq == false) return false;

            Distance_tmp = DistanceFromPointToLine(point, l1, l2);

            if (Distance_tmp > radius) return false;

            return true;
        }

        /// <summary>
        /// Perpendicular distance from the point to the infinite line through l1 and l2: the
        /// absolute cross product divided by the segment length.
        /// </summary>
        public static double DistanceFromPointToLine(Point point, Point l1, Point l2)
        {
            return Math.Abs(((l2.X - l1.X) * (l1.Y - point.Y) - (l1.X - point.X) * (l2.Y - l1.Y))) / Math.Sqrt(Math.Pow(l2.X - l1.X, 2) + Math.Pow(l2.Y - l1.Y, 2));
        }

        #endregion

        #region test schedule
        /// <summary>
        /// Rebuilds the schedule line: one node per blue node at half the canvas height, with gaps
        /// proportional to the waypoint distances. The span runs from x = 50 to width - 50. With
        /// width 1100 and waypoint distances 100 and 300, the span is 1000, so the gaps scale to
        /// 250 and 750 and the nodes sit at 50, 300 and 1050.
        /// </summary>
        public void SetScheduleRoute()
        {


            #region SetAutoNode

            EllipseGeometry eg;
            Point point1;
            Point point2;
            Point Pt_tmp = new Point();
            double r1 = NodeSchedule_X;
            double y = CanvasScheduleHeight / 2;
            double x1 = CanvasScheduleWidth - NodeSchedule_X - NodeSchedule_X;

            double distance;

            List<double> lstDistance = new List<double>();

            double distanceTotal;

            #region RemoveScheduleNode
            // The previous schedule controls and the simulation element are removed from
            // scheduleCanvas first, so each rebuild starts empty.
            if (ucScheduleNode_Lst.Count > 0)
            {
                for (int i = 0; i < ucScheduleNode_Lst.Count; i++)
                {
                    scheduleCanvas.Children.Remove(ucScheduleNode_Lst[i]);
                }
                ucScheduleNode_Lst.Clear();
            }
            #endregion

            #region gGrpScheduleNode
            gGrpScheduleNode.Children.Clear();
            gGrpScheduleLine.Children.Clear();
            if (scheduleCanvas.simulation != null)
            {
                scheduleCanvas.Children.Remove(scheduleCanvas.simulation);
            }
            #endregion

            #region get distance
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                    point2 = eg.Center;

                    if (i >= 1)
                    {
                        eg = (EllipseGeometry)gGrpBlueNode.Children[i - 1];
                        point1 = eg.Center;

                        // Axis-aligned pairs use a plain coordinate difference and other pairs use
                        // the Euclidean length; both give the straight-line distance.
                        if (point1.X == point2.X)
                        {
                            distance = Math.Abs(point1.Y - point2.Y);

                            lstDistance.Add(distance);
                        }
                        else if (point1.Y == point2.Y)
                        {
                            distance = Math.Abs(point1.X - point2.X);
                            lstDistance.Add(distance);
                        }
                        else
                        {
                            double dX = point2.X - point1.X;
                            double dY = point2.Y - point1.Y;
                            distance = Math.Sqrt((dX * dX) + (dY * dY));
                            lstDistance.Add(distance);
                        }

                    }
                }
            }

            if (lstDistance.Count > 0)
            {
                distanceTotal = 0;
                for (int i = 0; i < lstDistance.Count; i++)
                {
                    distanceTotal += lstDistance[i];
                }

                for (int i = 0; i < lstDistance.Count; i++)
                {
                    lstDistance[i] = lstDistance[i] * (x1 / distanceTotal);
                }
            }


            // The first schedule node sits at the left margin, and each later one is placed at the
            // running sum of the scaled gaps.
            if (gGrpBlueNode.Children.Count > 0)
            {
                Pt_tmp.X = r1;
                Pt_tmp.Y = y;
                AddNode(Pt_tmp, gGrpScheduleNode);
            }

            x1 = r1;
            for (int i = 0; i < lstDistance.Count; i++)
            {
                Pt_tmp.Y = y;
                x1 += lstDistance[i];
                Pt_tmp.X = x1;
                AddNode(Pt_tmp, gGrpScheduleNode);
            }
            #endregion

            #region draw line in Node
            // Each schedule node after the first is joined to the one before it and gets a
            // numbered control, numbered from 1.
            if (gGrpScheduleNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpScheduleNode.Children.Count; i++)
                {
                    eg = (EllipseGeometry)gGrpScheduleNode.Children[i];
                    point1 = eg.Center;
                    if (i > 0)
                    {
                        eg = (EllipseGeometry)gGrpScheduleNode.Children[i - 1];
                        point2 = eg.Center;

                        DrawLine(point1, point2, gGrpScheduleLine);
                    }

                    CreateScheduleNode(point1, (i + 1));
                }

            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Creates a 24-pixel schedule control centred on the point; it cannot be dragged, and it
        /// is tracked in ucScheduleNode_Lst so the next rebuild can remove it.
        /// </summary>
        private void CreateScheduleNode(Point point, int indexNode)
        {

            ucNode ucNode_tmp = new ucNode();
            ucNode_tmp.btnWidth = UCSCHEDULENODE_WIDTH;
            ucNode_tmp.btnHeight = UCSCHEDULENODE_HEIGHT;
            ucNode_tmp.txtNode = indexNode.ToString();
            ucNode_tmp.IsDragDelta = false;
            Canvas.SetLeft(ucNode_tmp, point.X - UCSCHEDULENODE_SETLEFT);
            Canvas.SetTop(ucNode_tmp, point.Y - UCSCHEDULENODE_SETTOP);

            scheduleCanvas.Children.Add(ucNode_tmp);
            ucScheduleNode_Lst.Add(ucNode_tmp);
        }
        #endregion

        /// <summary>
        /// Sets ProjectIndex to the last project whose name equals ProjectItem. With no match it is
        /// set to the list count, one past the end, and a project has to be appended before
        /// anything indexes it; with an empty list it is 0.
        /// </summary>
        public void GetIndexProject()
        {
            bool IsNullProject = false;

            if (ProjectModel.ProjectModelList.Count > 0)
            {
                for (int i = 0; i < ProjectModel.ProjectModelList.Count; i++)
                {
                    if (ProjectItem == ProjectModel.ProjectModelList[i].ProjectName)
                    {
                        ProjectIndex = i;
                        IsNullProject = true;

                    }
                }
                if (!IsNullProject)
                {
                    ProjectIndex = ProjectModel.ProjectModelList.Count;

                }
            }
            else
            {
                ProjectIndex = 0;
            }
        }
        /// <summary>
        /// Sets VehicleIndex to the last vehicle in the current project whose name equals
        /// VehicleItem. With no match it is the list count, which CreateVehicleNode treats as a
        /// vehicle to append. ProjectModelList[ProjectIndex] must exist when this runs.
        /// </summary>
        public void GetIndexVehicle()
        {
            bool IsNullVehicle = false;
            if (ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList.Count > 0)
            {
                for (int i = 0; i < ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList.Count; i++)
                {
                    if (VehicleItem == ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[i].VehicleName)
                    {
                        VehicleIndex = i;
                        IsNullVehicle = true;
                    }

                }
                if (!IsNullVehicle)
                {
                    VehicleIndex = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList.Count;

                }

            }
            else
            {
                VehicleIndex = 0;
            }
        }

        /// <summary>
        /// Loads the current vehicle's nodes onto the canvas. The indices are resolved, all node
        /// state is cleared, and the vehicle's map range and stored points are read, converted from
        /// map values to display pixels. Controls, polyline, schedule and grid are then rebuilt.
        /// Scale_X and Scale_Y must be non-zero, or the conversion divides by zero.
        /// </summary>
        public void GetdataVehicle()
        {
            string NameNode = "";
            GetIndexProject();
            if (ProjectModel.ProjectModelList.Count > 0)
            {
                GetIndexVehicle();
                #region Clean data
                for (int i = 0; i < ucNode_Lst.Count; i++)
                {
                    Children.Remove(ucNode_Lst[i]);
                }
                gGrpNewLine.Children.Clear();
                Children.Remove(pNewLine);

                ucNode_Lst.Clear();
                Lst_Node_tmp.Clear();
                gGrpBlueNode.Children.Clear();
                gGrpScheduleNode.Children.Clear();
                IndexNodeInsert_List.Clear();
                NameNode_List.Clear();
                NewNodeInfo_List.Clear();
                stt = 1;
                #endregion
                if(VehicleIndex < ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList.Count)
                {
                    PointMapStart_X = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapStart_X;
                    PointMapStart_Y = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapStart_Y;
                    PointMapEnd_X = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapEnd_X;
                    PointMapEnd_Y = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapEnd_Y;
                    if (ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList.Count > 0)
                    {
                        for (int i = 0; i < ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList.Count; i++)
                        {
                            //show map
                            double pointMap_X = ConvertPointActualToDisplay(ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].pointMap_X, Scale_X, PointMapStart_X);
                            double pointMap_Y = ConvertPointActualToDisplay(ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].pointMap_Y, Scale_Y, PointMapStart_Y);

                            NameNode = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].nameNode;


                            Point Node1 = new Point(pointMap_X, pointMap_Y);
                            AddNode(Node1, gGrpBlueNode);
                            // Each loaded node gets its mode entry and its number, as an
                            // appended one does.
                            NewInitNodeInfo_List();
                            stt++;

                            #region ListNode Insert Color
                            // A stored color equal to ColorNode_Insert marks the node as an
                            // inserted one, so its control keeps that color after rebinding.
                            if (ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].color == ColorNode_Insert)
                            {
                                ListIndexNodeInsert indexNodeInsert = new ListIndexNodeInsert();
                                indexNodeInsert.X = pointMap_X;
                                indexNodeInsert.Y = pointMap_Y;
                                IndexNodeInsert_List.Add(indexNodeInsert);
                            }
                            #endregion

                            #region List_NameNode
                            ListNameNode listNameNode = new ListNameNode();
                            listNameNode.X = pointMap_X;
                            listNameNode.Y = pointMap_Y;
                            listNameNode.nameNode = NameNode;
                            NameNode_List.Add(listNameNode);
                            #endregion


                            // show map data list

                            Node_tmp nTmp = new Node_tmp();
                            // The map coordinates are recomputed from the display position, so
                            // they equal what CreateVehicleNode will write back for the same node.
                            nTmp.pointMap_X = ConvertPointDisplayToActual(pointMap_X, Scale_X, PointMapStart_X);
                            nTmp.pointMap_Y = ConvertPointDisplayToActual(pointMap_Y, Scale_Y, PointMapStart_Y);

                            foreach (ListNodeInfo item in ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].ListNodeInfo)
                            {
                                nTmp.NodeInfo_tmp.Add(item);
                            }
                            Lst_Node_tmp.Add(nTmp);

                            //show sche
                            pointMap_X = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].pointSchedule_X;
                            pointMap_Y = ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList[i].pointSchedule_Y;
                            Node1 = new Point(pointMap_X, pointMap_Y);
                            // Loading the stored schedule points gives ReDrawAllNode, whose
                            // CreateVehicleNode runs before SetScheduleRoute, a schedule node for
                            // every blue node.
                            AddNode(Node1, gGrpScheduleNode);
                        }
                    }

                }
            }

            #region ReadNodeCanvas from list data



            #region BindIndexChanged(State Map)

            // Order matters: controls first, then the polyline plus persistence, then a recomputed
            // schedule that replaces the loaded schedule points, and finally the grid.
            BindBlueNode2ucNode();
            #endregion

            #region Redraw Node And Line And Schedule nodeline
            ReDrawAllNode();
            #endregion


            SetScheduleRoute();

            NewDspRouteInfo();


            #endregion

        }

        /// <summary>
        /// Writes the canvas nodes into ProjectModel under ProjectIndex and VehicleIndex. An
        /// existing vehicle gets its map range updated and its point list rebuilt; otherwise a new
        /// vehicle is built and appended. gGrpScheduleNode and Lst_Node_tmp must have at least as
        /// many entries as gGrpBlueNode, because they are indexed with the same i.
        /// </summary>
        public void CreateVehicleNode()
        {
            EllipseGeometry eg;
            Point Node;

            VehicleModelList vehicleModel = new VehicleModelList();
            bool isInsertNode = false;
            string NameNode = "";


            // An empty store gets a first project named ProjectItem, which only lines up with
            // ProjectIndex 0.
            if (ProjectModel.ProjectModelList.Count == 0)
            {
                ProjectModelList prjModel = new ProjectModelList();
                prjModel.ProjectName = ProjectItem;
                ProjectModel.ProjectModelList.Add(prjModel);
            }

            //vehicle exist
            if (ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList.Count > 0 && VehicleIndex < ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList.Count)
            {
                #region define vehicle pointstart end map
                ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapStart_X = PointMapStart_X;
                ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapStart_Y = PointMapStart_Y;
                ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapEnd_X = PointMapEnd_X;
                ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapEnd_Y = PointMapEnd_Y;
                #endregion

                //delete node exist
                if (ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList.Count > 0)
                {
                    // The vehicle's point list is cleared and refilled in canvas order, which
                    // keeps pointMapList[i] aligned with waypoint i for NewEditNode.
                    ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList.Clear();
                }

                if (gGrpBlueNode.Children.Count > 0)
                {
                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        isInsertNode = false;
                        NameNode = "";
                        eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                        Node = eg.Center;
                        #region pointMap_X, pointMap_Y
                        PointMap pointMapTmp = new PointMap();
                        pointMapTmp.pointMap_X = ConvertPointDisplayToActual(Node.X, Scale_X, PointMapStart_X);
                        pointMapTmp.pointMap_Y = ConvertPointDisplayToActual(Node.Y, Scale_Y, PointMapStart_Y);
                        // speed_Map starts at 1; when the node has info items, the loop below sets
                        // it to the first item's Speed.
                        pointMapTmp.speed_Map = 1;

                        if (IndexNodeInsert_List.Count > 0)
                        {
                            for (int j = 0; j < IndexNodeInsert_List.Count; j++)
                            {
                                if (Node.X == IndexNodeInsert_List[j].X && Node.Y == IndexNodeInsert_List[j].Y)
                                    isInsertNode = true;
                            }
                        }

                        if (isInsertNode == true)
                        {
                            pointMapTmp.color = ColorNode_Insert;
                        }
                        else
                        {
                            pointMapTmp.color = ColorNode_Add;
                        }

                        if (NameNode_List.Count > 0)
                        {
                            for (int j = 0; j < NameNode_List.Count; j++)
                            {
                                if (Node.X == NameNode_List[j].X && Node.Y == NameNode_List[j].Y)
                                    NameNode = NameNode_List[j].nameNode;
                            }
                        }

                        pointMapTmp.nameNode = NameNode;

                        #endregion

                        #region pointSchedule_X, pointSchedule_Y
                        // The schedule position comes from the schedule node at the same index,
                        // and speed_Schedule is a fixed 0.2.
                        eg = (EllipseGeometry)gGrpScheduleNode.Children[i];
                        Node = eg.Center;

                        pointMapTmp.pointSchedule_X = Node.X;
                        pointMapTmp.pointSchedule_Y = Node.Y;
                        pointMapTmp.speed_Schedule = 0.2;
                        #endregion


                        #region Write LstNodeInfo
                        {
                            foreach (ListNodeInfo item in Lst_Node_tmp[i].NodeInfo_tmp)
                            {
                                pointMapTmp.ListNodeInfo.Add(item);
                                pointMapTmp.speed_Map = Lst_Node_tmp[i].NodeInfo_tmp[0].Speed;
                            }
                        }
                        #endregion

                        ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList[VehicleIndex].pointMapList.Add(pointMapTmp);
                    }
                }

            }
            else
            {
                vehicleModel.VehicleName = VehicleItem;
                #region vehicle pointstart end map
                vehicleModel.pointMapStart_X = PointMapStart_X;
                vehicleModel.pointMapStart_Y = PointMapStart_Y;
                vehicleModel.pointMapEnd_X = PointMapEnd_X;
                vehicleModel.pointMapEnd_Y = PointMapEnd_Y;
                #endregion
                if (gGrpBlueNode.Children.Count > 0)
                {

                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        isInsertNode = false;
                        NameNode = "";
                        eg = (EllipseGeometry)gGrpBlueNode.Children[i];
                        Node = eg.Center;
                        #region pointMap_X, pointMap_Y
                        PointMap pointMapTmp = new PointMap();
                        pointMapTmp.pointMap_X = ConvertPointDisplayToActual(Node.X, Scale_X, PointMapStart_X);
                        pointMapTmp.pointMap_Y = ConvertPointDisplayToActual(Node.Y, Scale_Y, PointMapStart_Y);
                        pointMapTmp.speed_Map = 1;

                        if (IndexNodeInsert_List.Count > 0)
                        {
                            for (int j = 0; j < IndexNodeInsert_List.Count; j++)
                            {
                                if (Node.X == IndexNodeInsert_List[j].X && Node.Y == IndexNodeInsert_List[j].Y)
                                    isInsertNode = true;
                            }
                        }

                        if (isInsertNode == true)
                        {
                            pointMapTmp.color = ColorNode_Insert;
                        }
                        else
                        {
                            pointMapTmp.color = ColorNode_Add;
                        }
                        if (NameNode_List.Count > 0)
                        {
                            for (int j = 0; j < NameNode_List.Count; j++)
                            {
                                if (Node.X == NameNode_List[j].X && Node.Y == NameNode_List[j].Y)
                                    NameNode = NameNode_List[j].nameNode;
                            }
                        }

                        pointMapTmp.nameNode = NameNode;

                        #endregion

                        #region Write LstNodeInfo
                        {
                            foreach (ListNodeInfo item in Lst_Node_tmp[i].NodeInfo_tmp)
                            {
                                pointMapTmp.ListNodeInfo.Add(item);
                            }
                        }
                        #endregion



                        #region pointSchedule_X, pointSchedule_Y
                        eg = (EllipseGeometry)gGrpScheduleNode.Children[i];
                        Node = eg.Center;

                        pointMapTmp.pointSchedule_X = Node.X;
                        pointMapTmp.pointSchedule_Y = Node.Y;
                        pointMapTmp.speed_Schedule = 0.2;

                        #endregion
                        vehicleModel.pointMapList.Add(pointMapTmp);
                    }
                }
                // The new vehicle lands at the old list count, which equals VehicleIndex when
                // GetIndexVehicle found no match, so the next call takes the update branch.
                ProjectModel.ProjectModelList[ProjectIndex].VehicleModelList.Add(vehicleModel);
            }




        }

        /// <summary>
        /// Reads the map range from a tab-separated file at a path relative to the working
        /// directory. The first row gives the start from columns 1 and 3, and every later row
        /// overwrites the end, so the last row wins. Double.Parse uses the current culture, and a
        /// row with fewer than four fields throws. Afterwards the scale is computed, the schedule
        /// line redrawn, and readMapFan cleared.
        /// </summary>
        public void ReadFile()
        {

            bool firstRow = true;
            string[] row = System.IO.File.ReadAllLines(@"Mapfan\MapFan.index");
            foreach (string r in row)
            {
                string[] textdata = r.Split('\t');
                if (firstRow)
                {
                    PointMapStart_X = Double.Parse(textdata[1]);
                    PointMapStart_Y = Double.Parse(textdata[3]);
                    firstRow = false;
                }
                else
                {
                    PointMapEnd_X = Double.Parse(textdata[1]);
                    PointMapEnd_Y = Double.Parse(textdata[3]);
                }

            }

            getScaleMap();

            ReDrawAllNode2();
            readMapFan = false;
        }

        /// <summary>
        /// Redraws the schedule line between the existing schedule nodes and brings the schedule
        /// controls to the front; it does not move any node.
        /// </summary>
        public void ReDrawAllNode2()
        {
            gGrpScheduleLine.Children.Clear();
            scheduleCanvas.Children.Remove(pScheduleLine);
            for (int i = 0; i < gGrpScheduleNode.Children.Count - 1; i++)
            {
                EllipseGeometry eg = (EllipseGeometry)gGrpScheduleNode.Children[i];
                Point Node1 = eg.Center;

                eg = (EllipseGeometry)gGrpScheduleNode.Children[i + 1];
                Point Node2 = eg.Center;
                DrawLine(Node1, Node2, gGrpScheduleLine);
            }
            scheduleCanvas.Children.Add(pScheduleLine);

            //redraw
            for (int i = 0; i < ucScheduleNode_Lst.Count; i++)
            {
                scheduleCanvas.Children.Remove(ucScheduleNode_Lst[i]);
                scheduleCanvas.Children.Add(ucScheduleNode_Lst[i]);

            }

        }

        /// <summary>
        /// Shows the fork whose ForkID is 1 in the route grid as ID, LAT, LOC, SPD and GPS rows.
        /// With no such fork the grid is left untouched.
        /// </summary>
        public void GetInfoFork()
        {
            Fork2PCTableService service = new Fork2PCTableService();
            var Fk = service.GetAllFork2PCs().Where(x =>x.ForkID == 1);
            if(Fk.Count() == 0)
            return;
            Fork2PC _fkInfo = Fk.ElementAt(0);
            //Grid designer
            grdRouteInfo.Children.Clear();
            grdRouteInfo.RowDefinitions.Clear();
            
            // Add info fork
            int idx = 0;
            AddLabeltoGrid(idx, 0, "ID");
            AddLabeltoGrid(idx, 1, _fkInfo.ForkID.ToString());
            idx++;

            AddLabeltoGrid(idx, 0, "LAT");
            AddLabeltoGrid(idx, 1, _fkInfo.ForkPos_x.ToString());
            idx++;

            AddLabeltoGrid(idx, 0, "LOC");
            AddLabeltoGrid(idx, 1, _fkInfo.ForkPos_y.ToString());
            idx++;

            AddLabeltoGrid(idx, 0, "SPD");
            AddLabeltoGrid(idx, 1, _fkInfo.spd_veh.ToString() + "Km/h");
            idx++;

            AddLabeltoGrid(idx, 0, "GPS");
            AddLabeltoGrid(idx, 1, _fkInfo.GPS_data);
            
        }

        /// <summary>
        /// Replaces the canvas and the grid with the nodes of fork number 1, ordered by NodeID.
        /// Each node becomes a draggable control placed at its stored position used directly as
        /// display pixels, and gets a row each for its ID and LAT, its LOC and its SPD.
        /// </summary>
        public void GetInfoNode()
        {
            Robofork15DemoService service = new Robofork15DemoService();
            var Nd = service.GetAllRobofork15Demos().Where(x =>x.ForkNo == 1).OrderBy(x => x.NodeID);

            //Grid designer
            grdRouteInfo.Children.Clear();
            grdRouteInfo.RowDefinitions.Clear();

            //Clean canvas
            ClearCanvas();


            // Add info Node
            int idx = 0;
            foreach (Robofork15Demo item in Nd)
            {
                #region add nodeinfo to Canvas
                ucNode ucnode = new ucNode();
                ucnode.txtNode = item.NodeID.ToString();
                ucnode.IsDragDelta = true;
                ucnode._dataNode = item;
                Canvas.SetLeft(ucnode, item.NodePos_x - UCNODE_SETLEFT);
                Canvas.SetTop(ucnode, item.NodePos_y - UCNODE_SETTOP);
                ucNode_Lst.Add(ucnode);
                Children.Add(ucnode);
                #endregion


                AddLabeltoGrid(idx, 0, item.NodeID.ToString());

                AddLabeltoGrid(idx, 1, "LAT: " + item.NodePos_x.ToString());
                idx++;

                AddLabeltoGrid(idx, 1, "LOC: " + item.NodePos_y.ToString());
                idx++;

                AddLabeltoGrid(idx, 1, "SPD: " + item.NodeVehSpd.ToString() + "Km/h");
                idx++;

            }
        }

        /// <summary>
        /// Removes every waypoint control and schedule control and empties the polyline, waypoint,
        /// map-data, insert-marker and schedule collections, without touching ProjectModel.
        /// </summary>
        public void ClearCanvas()
        {
            for (int i = 0; i < ucNode_Lst.Count; i++)
            {
                Children.Remove(ucNode_Lst[i]);
            }
            gGrpNewLine.Children.Clear();
            Children.Remove(pNewLine);

            ucNode_Lst.Clear();
            Lst_Node_tmp.Clear();
            gGrpBlueNode.Children.Clear();
            gGrpScheduleNode.Children.Clear();
            IndexNodeInsert_List.Clear();

            if (ucScheduleNode_Lst.Count > 0)
            {
                for (int i = 0; i < ucScheduleNode_Lst.Count; i++)
                {
                    scheduleCanvas.Children.Remove(ucScheduleNode_Lst[i]);
                }
                ucScheduleNode_Lst.Clear();
            }
            gGrpScheduleNode.Children.Clear();
            gGrpScheduleLine.Children.Clear();

        }

        /// <summary>
        /// Appends a project named ProjectItem without checking for an existing name; with a
        /// duplicate, GetIndexProject then picks the later entry, because it keeps the last match.
        /// </summary>
        public void AddNewProjectItem()
        {
            ProjectModelList prjModel = new ProjectModelList();
            prjModel.ProjectName = ProjectItem;
            ProjectModel.ProjectModelList.Add(prjModel);
        }

        /// <summary>
        /// Scale per display pixel is the map range divided by 1000. A start of 10 and an end of 11
        /// give 0.001, so display 500 corresponds to 10.5.
        /// </summary>
        public void getScaleMap()
        {
            Scale_X = ConvertScaleMap((PointMapEnd_X - PointMapStart_X), DISTANCEMAPDISPLAY);
            Scale_Y = ConvertScaleMap((PointMapEnd_Y - PointMapStart_Y), DISTANCEMAPDISPLAY);


        }

        public double ConvertScaleMap(double distance, double displayDistance)
        {
            return distance / displayDistance;
        }

        /// <summary>
        /// Display to map: pointStart + x * scale; with scale 0.001 and start 10, x 250 gives
        /// 10.25.
        /// </summary>
        public double ConvertPointDisplayToActual(double x, double scale, double pointStart)
        {
            return pointStart + (x * scale);
        }

        /// <summary>
        /// Map to display, the inverse of the line above: (x - pointStart) / scale; 10.25 gives 250
        /// with the same values, and a zero scale divides by zero.
        /// </summary>
        public double ConvertPointActualToDisplay(double x, double scale, double pointStart)
        {
            return ((x - pointStart) / scale);
        }
    }
}
