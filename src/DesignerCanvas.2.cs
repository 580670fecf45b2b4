using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Shapes;

using System.Collections.Generic;

using System.Collections;
using System.IO;

using RoboforkApp;
using RoboforkApp.DataModel;
using RoboforkApp.Entities;
using RoboforkApp.Services;
using RoboforkApp.View;
using RoboforkApp.AWS;
using RoboforkApp.Parameter;

namespace RoboforkApp
{
    /// <summary>
    /// Canvas subclass whose fields hold the whole editing state; the mouse overrides read
    /// Operation, mouseState and the static flags to decide which workflow a click or a drag
    /// belongs to.
    /// </summary>
    public class DesignerCanvas : Canvas
    {
        #region PUBLIC VARIABLE

        #region -- SETUP GEOMETRY --

        /// <summary>
        /// Obstacle rectangles in creation order; currentShape indexes into this list, and
        /// SetHitType scans it front to back, so where rectangles overlap the earliest one added is
        /// the one picked.
        /// </summary>
        private List<Rectangle> shapeList = new List<Rectangle>();

        /// <summary>
        /// InitDrawRoute sets the brushes of these Paths and binds pLine, pCurverLine, pRedNode and
        /// pYellowNode to the groups of the same name, so adding or moving geometry in a group
        /// redraws it without touching the Path itself.
        /// </summary>
        public System.Windows.Shapes.Path pLine = new System.Windows.Shapes.Path();
        public System.Windows.Shapes.Path pRootLine = new System.Windows.Shapes.Path();
        public System.Windows.Shapes.Path pCurverLine = new System.Windows.Shapes.Path();
        public System.Windows.Shapes.Path pRedNode = new System.Windows.Shapes.Path();
        public System.Windows.Shapes.Path pYellowNode = new System.Windows.Shapes.Path();

        /// <summary>
        /// gGrpLine holds the route as LineGeometry segments in drawing order, the last one being
        /// the segment that follows the mouse; the mouse handlers cast its children to
        /// LineGeometry, so no other geometry type may be added to it.
        /// </summary>
        public GeometryGroup gGrpLine = new GeometryGroup();
        public GeometryGroup gGrpRootLine = new GeometryGroup();
        public GeometryGroup gGrpCurverLine = new GeometryGroup();
        /// <summary>
        /// gGrpRedNode gets an ellipse at each corner where the route turns; AutoEditLine compares
        /// its count with the segment count to tell whether the last corner still lacks one.
        /// </summary>
        public GeometryGroup gGrpRedNode = new GeometryGroup();
        public GeometryGroup gGrpYellowNode = new GeometryGroup();
        /// <summary>
        /// Rebuilt by InitNodeInfo_List as start point, blue nodes, goal point; each Mode string
        /// holds '_'-separated "key:value" items that SaveChanged stores and DspRouteInfo prints.
        /// </summary>
        private List<NodeInfo> NodeInfo_List = new List<NodeInfo>();

        public System.Windows.Shapes.Path pScheduleNode = new System.Windows.Shapes.Path();
        public System.Windows.Shapes.Path pScheduleLine = new System.Windows.Shapes.Path();
        /// <summary>
        /// gGrpScheduleNode holds one ellipse per blue node at the same index; CreateVehicleNode
        /// reads its child i for blue node i, so it has to be rebuilt by SetScheduleRoute before
        /// the model is written after a node is added.
        /// </summary>
        public GeometryGroup gGrpScheduleNode = new GeometryGroup();
        public GeometryGroup gGrpScheduleLine = new GeometryGroup();

        /// <summary>
        /// Matched by exact string against VehicleName in GetIndexVehicle, and used as the name of
        /// a new entry when CreateVehicleNode has to append one.
        /// </summary>
        public string VehicleItem = "FK_15";
        public VehicleModel VehicleModel = new VehicleModel();
        /// <summary>
        /// Index of the current vehicle in VehicleModel.VehicleModelList; GetIndexVehicle sets it
        /// to the list count when VehicleItem is not found, which CreateVehicleNode treats as
        /// "append a new entry".
        /// </summary>
        public int VehicleIndex = 0;
        /// <summary>
        /// These two strings are written into PointMap.color and compared on load: a stored point
        /// whose color equals ColorNode_Insert is put back into IndexNodeInsert_List, and the rest
        /// count as appended nodes.
        /// </summary>
        public string ColorNode_Add = "Blue";
        public string ColorNode_Insert = "Brown";

        /// <summary>
        /// Draws the straight lines joining consecutive blue nodes; segment j of gGrpNewLine runs
        /// from node j to node j+1, which execCreateNode relies on when it inserts a node clicked
        /// on segment j at index j+1.
        /// </summary>
        public System.Windows.Shapes.Path pNewLine = new System.Windows.Shapes.Path();
        public GeometryGroup gGrpNewLine = new GeometryGroup();
        /// <summary>
        /// One Mode string per blue node, kept at the same index by appends in
        /// NewInitNodeInfo_List, inserts in execCreateNode and removals in DeleteNode;
        /// NewSaveChanged finds an entry by exact coordinates.
        /// </summary>
        private List<NewNodeInfo> NewNodeInfo_List = new List<NewNodeInfo>();
        /// <summary>
        /// Per-node coordinates and edited ListNodeInfo entries, index-aligned with gGrpBlueNode;
        /// NewDspRouteInfo prints it and CreateVehicleNode copies entry i into the model point for
        /// node i.
        /// </summary>
        private List<Node_tmp> Lst_Node_tmp = new List<Node_tmp>();
        /// <summary>
        /// Number labels created by SetFreeNodes and NewSetFreeNodes; SetFreeNodes finds a node's
        /// label again by its fixed offset from the node centre.
        /// </summary>
        private List<TextBlock> NodeNo = new List<TextBlock>();
        /// <summary>
        /// The draggable control drawn for each blue node, at the same index as its ellipse; the
        /// drag follow-up in OnPreviewMouseUp moves ellipse i to the centre of control i.
        /// </summary>
        private List<ucNode> ucNode_Lst = new List<ucNode>();
        /// <summary>
        /// Controls on scheduleCanvas, one per schedule ellipse; SetScheduleRoute and ClearCanvas
        /// remove them from that canvas before clearing the list, so none are left drawn after a
        /// rebuild.
        /// </summary>
        public List<ucNode> ucScheduleNode_Lst = new List<ucNode>();
        /// <summary>
        /// Next node number, starting at 1: node additions raise it and deletions lower it, so stt
        /// &gt; 1 means a node existed before the one being added and a connecting line is due.
        /// GetdataVehicle resets it to 1 and counts it up again per loaded node.
        /// </summary>
        private int stt = 1;

        /// <summary>
        /// Centres of nodes that were inserted into an existing line; lookups compare coordinates
        /// exactly, so when a node moves its entry has to move with it, as the drag follow-up does,
        /// or the node loses its insert colour on the next save.
        /// </summary>
        private List<ListIndexNodeInsert> IndexNodeInsert_List = new List<ListIndexNodeInsert>();
        /// <summary>
        /// Node names keyed by the node centre and matched exactly like IndexNodeInsert_List; when
        /// two entries share a centre, the lookups in BindBlueNode2ucNode and CreateVehicleNode
        /// keep the last one.
        /// </summary>
        private List<ListNameNode> NameNode_List = new List<ListNameNode>();

        /// <summary>
        /// Separate canvas for the proportional schedule view; SetScheduleRoute, CreateScheduleNode
        /// and ReDrawAllNode2 add to and remove from its Children.
        /// </summary>
        public ScheduleCanvas scheduleCanvas = new ScheduleCanvas();

        /// <summary>
        /// gGrpBlueNode is the master list of route nodes: each EllipseGeometry centre is a node
        /// position and the child order is the route order that all index-aligned lists follow.
        /// </summary>
        public System.Windows.Shapes.Path pBlueNode = new System.Windows.Shapes.Path();
        private GeometryGroup gGrpBlueNode = new GeometryGroup();

        #endregion

        #region -- SETUP OPERATOR --
        public System.Windows.Shapes.Path pFreeNode = new System.Windows.Shapes.Path();
        /// <summary>
        /// Chooses which branch of the mouse handlers runs; ProcessEndRoute sets it back to None
        /// once the route reaches the goal.
        /// </summary>
        public OperationState Operation = OperationState.None;
        /// <summary>
        /// None means the pointer is only hovering and OnMouseMove keeps updating the cursor; Draw
        /// and Drag tell a rectangle being created from one being moved or resized.
        /// </summary>
        public MouseState mouseState = MouseState.None;
        /// <summary>
        /// Set on mouse down and left alone while a button is held, so a resize keeps using the
        /// edge or corner that was grabbed even after the pointer leaves that 10-pixel band.
        /// </summary>
        private HitType MouseHitType = HitType.None;
        private int indicatorAligment = 2;

        /// <summary>
        /// Both indicators are built by Init; the obstacle mouse-down branch writes to them
        /// straight away, so Init has to run before DrawObstract is used.
        /// </summary>
        private TextBlock shapePosIndicator;
        private TextBlock shapeSizeIndicator;
        /// <summary>
        /// Index in gGrpLine of the segment that currently follows the mouse; set to the last child
        /// after each click adds a new segment.
        /// </summary>
        private int currentLine;
        /// <summary>
        /// Created once by CreateStartPoint and CreateGoalPoint; IsEndRoute returns false while
        /// _goalPoint is null, so a route cannot end before a goal exists.
        /// </summary>
        private ucStartEndButton _startPoint;
        private ucNode _ucNodeFree;
        private ucStartEndButton _goalPoint;
        private ucDisplayCoordinate _displayAxiPosition;
        /// <summary>
        /// Index into shapeList of the rectangle being drawn or moved; reset to 0 when nothing is
        /// hit, so code reading shapeList[currentShape] relies on the list being non-empty.
        /// </summary>
        public int currentShape;
        /// <summary>
        /// Shared anchor: the fixed corner of a rectangle being drawn, the start of the route
        /// segment following the mouse, or the last click position for node operations.
        /// </summary>
        private Point StartDrawPoint;
        /// <summary>
        /// During route drawing, the snapped end point of the current segment; during an obstacle
        /// drag, the pointer position at the last accepted move, from which the next delta is
        /// measured.
        /// </summary>
        private Point LastPoint;

        #endregion

        #region ENUM

        /// <summary>
        /// Where the pointer is relative to a rectangle; SetHitType treats a band 10 pixels wide
        /// inside each edge as that edge, and the overlap of two bands as a corner.
        /// </summary>
        private enum HitType
        {
            /// <summary>
            /// mouse is outside any shape
            /// </summary>
            None,

            /// <summary>
            /// mouse is over the shape but not near its edges
            /// </summary>
            Body,

            /// <summary>
            /// mouse is near the shape's top-left corner
            /// </summary>
            UL,

            /// <summary>
            /// mouse is near the shape's top-right corner
            /// </summary>
            UR,

            /// <summary>
            /// mouse is near the shape's bottom-right corner
            /// </summary>
            LR,

            /// <summary>
            /// mouse is near the shape's bottom-left corner
            /// </summary>
            LL,

            /// <summary>
            /// mouse is near the shape's left edge
            /// </summary>
            L,

            /// <summary>
            /// mouse is near the shape's right edge
            /// </summary>
            R,

            /// <summary>
            /// mouse is near the shape's top edge
            /// </summary>
            T,

            /// <summary>
            /// mouse is near the shape's bottom edge
            /// </summary>
            B

        }

        /// <summary>
        /// Centre of a node inserted into an existing line; found again by exact coordinate
        /// comparison, not by index.
        /// </summary>
        public struct ListIndexNodeInsert
        {
            public double X;
            public double Y;
        }

        /// <summary>
        /// Centre of a node together with its user-given name; matched to a node by exact
        /// coordinate comparison.
        /// </summary>
        public struct ListNameNode
        {
            public double X;
            public double Y;
            public string nameNode;
        }

        #region MyRegion

        public enum OperationState
        {
            /// <summary>
            /// not drawing anything nor dragging any shapes
            /// </summary>
            None,

            /// <summary>
            /// add new obstacle on canvas
            /// </summary>
            DrawObstract,

            /// <summary>
            /// add new route on canvas
            /// </summary>
            DrawRoute,

            /// <summary>
            /// draw free nodes on route created
            /// </summary>
            DrawSetFreeNode,

            /// <summary>
            /// edit existing node
            /// </summary>
            EditNode,

            /// <summary>
            /// draw free nodes on route created
            /// </summary>
            NewDrawSetFreeNode
        }

        /// <summary>
        /// None: hovering; Draw: a new rectangle is being sized from StartDrawPoint; Drag: an
        /// existing rectangle is being moved or resized from LastPoint.
        /// </summary>
        public enum MouseState
        {
            None,
            Draw,
            Drag
        }

        /// <summary>
        /// Mode text entered for one blue node, kept at that node's index in NewNodeInfo_List.
        /// </summary>
        public struct NewNodeInfo
        {
            public double X;
            public double Y;
            public string Mode;
        }

        /// <summary>
        /// Route entry for one point; each Mode field is empty or a '_'-separated list of
        /// "key:value" items, and DspRouteInfo prints one row per item.
        /// </summary>
        public struct NodeInfo
        {
            public double X;
            public double Y;
            public string Mode1;
            public string Mode2;
            public string Mode3;
        }
        #endregion

        #endregion

        #region -- SETUP CONSTANT --

        /// <summary>
        /// Radius of every node ellipse and the half-width of the square CheckIsNode uses to decide
        /// whether a click is on a node; AutoEditLine also adds it to the goal button's corner.
        /// </summary>
        private const double RADIUS_NODE = 25;
        /// <summary>
        /// Radius of route arcs and the distance DrawCurver and SetAutoNodes keep between a route
        /// corner and the nearest node.
        /// </summary>
        private const double RADIUS_CURVER_LINE = 130;
        /// <summary>
        /// Spacing between the nodes DrawAutoNodes places along a segment.
        /// </summary>
        private const double DISTANCE_AUTO_NODES = 100;
        private const double DISTANCE_START_NODES = 30;
        private const double DISTANCE_END_NODES = 30;
        /// <summary>
        /// Minimum gap along a line that CheckFreeNodes keeps between a new node and an existing
        /// node on the same row or column.
        /// </summary>
        private const double DISTANCE_FREE_NODES = 40;

        private const double STROKE_ROOT_LINE = 6;
        private const double STROKE_LINE = 4;
        private const double STROKE_NODE = 1;

        /// <summary>
        /// Factor DistanceCalculate applies to canvas distances before they are printed with "mm";
        /// two points 3 units apart show as 300mm.
        /// </summary>
        private const double DISTANCE_RATIO = 100;

        /// <summary>
        /// 17 is half of the 34-unit control size, so subtracting it from a node centre puts the
        /// ucNode's centre on the node, and adding it to a control's corner gives the centre back.
        /// </summary>
        private const double UCNODE_SETLEFT = 17; 
        private const double UCNODE_SETTOP = 17; 
        private const double UCNODE_WIDTH = 34; 
        private const double UCNODE_HEIGHT = 34;

        /// <summary>
        /// Used both as the side length of the start and goal buttons and as the left and right
        /// margin of the schedule line.
        /// </summary>
        public const double NodeSchedule_X = 50;

        #endregion

        #region flag select

        /// <summary>
        /// Static, so shared by every DesignerCanvas: isStartDrawRoute lets clicks build the route,
        /// and isGoalDrawRoute makes further route clicks return at once after the goal is reached.
        /// </summary>
        public static bool isStartDrawRoute = false;
        public static bool isGoalDrawRoute = false;

        /// <summary>
        /// While true, appended nodes get no name dialog and an empty name; ReadFile sets it to
        /// false after its import so later clicks ask for a name.
        /// </summary>
        public static bool readMapFan = true;
        /// <summary>
        /// Size of scheduleCanvas, set from outside; SetScheduleRoute places the line at half the
        /// height and spreads nodes across the width less two margins.
        /// </summary>
        public static double CanvasScheduleWidth = 0;
        public static double CanvasScheduleHeight = 0;
        /// <summary>
        /// One-shot requests consumed by OnPreviewMouseUp, which performs the edit or drag
        /// follow-up and clears the flag.
        /// </summary>
        public static bool EditNodeFlag = false;
        public static bool DragDeltaFlag = false;

        /// <summary>
        /// While set, OnPreviewMouseDown ignores clicks entirely.
        /// </summary>
        public static bool LoadDBFlag = false;
        /// <summary>
        /// False until the first click in NewDrawSetFreeNode; that first click creates a node
        /// without checking buttons, later clicks look at which button was pressed.
        /// </summary>
        public static bool isDrawingNode = false;
        public static bool isDragNode = false; 
        #endregion

        #endregion evnet

        #region CANVAS FUNCTIONS

        #region -- INIT CONTROLS --

        /// <summary>
        /// Creates the two indicator text blocks once; later calls keep the existing ones, so
        /// calling it again is harmless.
        /// </summary>
        public void Init()
        {
            if (shapePosIndicator == null)
            {
                shapePosIndicator = new TextBlock
                {
                    Foreground = Brushes.Black,
                    Background = Brushes.Transparent,
                    FontSize = 20
                };
            }

            if (shapeSizeIndicator == null)
            {
                shapeSizeIndicator = new TextBlock
                {
                    Foreground = Brushes.Black,
                    Background = Brushes.Transparent,
                    FontSize = 20
                };
            }
        }

        #endregion

        #region -- SHAPES SIZING --

        /// <summary>
        /// determine the type of operation that the mouse is about to perform
        /// </summary>
        private HitType SetHitType(Point point)
        {
            // With no rectangles there is nothing to hit; currentShape is reset so it cannot point
            // past the end.
            if (shapeList.Count == 0)
            {
                currentShape = 0;
                return HitType.None;
            }

            // The first rectangle containing the point wins; the bounds test is inclusive, so a
            // point exactly on the border counts as inside.
            for (int i = 0; i < shapeList.Count; i++)
            {
                Rectangle shape = shapeList[i];
                double left = Canvas.GetLeft(shape),
                        top = Canvas.GetTop(shape),
                        right = left + shape.Width,
                        bottom = top + shape.Height;

                if (point.X < left || point.X > right || point.Y < top || point.Y > bottom)
                {
                    continue;
                }
                currentShape = i;

                // The left band is tested before the right band and the top before the bottom.
                // Example: rectangle left 100, top 50, 200 by 80; point (105, 125) gives 105-100 =
                // 5 < 10 and 130-125 = 5 < 10, so LL. In a rectangle under 20 wide the bands
                // overlap and the left one takes precedence.
                if (point.X - left < 10)
                {
                    if (point.Y - top < 10)
                    {
                        return HitType.UL;
                    }
                    if (bottom - point.Y < 10)
                    {
                        return HitType.LL;
                    }
                    return HitType.L;
                }

                if (right - point.X < 10)
                {
                    if (point.Y - top < 10)
                    {
                        return HitType.UR;
                    }
                    if (bottom - point.Y < 10)
                    {
                        return HitType.LR;
                    }
                    return HitType.R;
                }

                if (point.Y - top < 10)
                {
                    return HitType.T;
                }
                if (bottom - point.Y < 10)
                {
                    return HitType.B;
                }
                return HitType.Body;
            }

            // The point lies outside every rectangle.
            currentShape = 0;
            return HitType.None;
        }

        /// <summary>
        /// set the mouse cursor based on the current type of mouse hit
        /// </summary>
        private void SetMouseCursor()
        {
            System.Windows.Input.Cursor cursor = Cursors.Arrow;

            switch (MouseHitType)
            {
                case HitType.None:
                    cursor = Cursors.Arrow;
                    break;
                case HitType.Body:
                    cursor = Cursors.ScrollAll;
                    break;
                case HitType.UL:
                case HitType.LR:
                    cursor = Cursors.SizeNWSE;
                    break;
                case HitType.LL:
                case HitType.UR:
                    cursor = Cursors.SizeNESW;
                    break;
                case HitType.T:
                case HitType.B:
                    cursor = Cursors.SizeNS;
                    break;
                case HitType.L:
                case HitType.R:
                    cursor = Cursors.SizeWE;
                    break;
            }

            // Sets the cursor only when it changes, avoiding a property write on every mouse move.
            if (this.Cursor != cursor)
            {
                this.Cursor = cursor;
            }
        }

        #endregion

        #region -- SELECTION --

        /// <summary>
        /// return a collection of all currently selected designer items
        /// </summary>
        public IEnumerable<DesignerItem> SelectedItems
        {
            // Filters the canvas children each time the sequence is enumerated, so it reflects the
            // selection at that moment.
            get { return this.Children.OfType<DesignerItem>().Where(item => item.IsSelected); }
        }

        /// <summary>
        /// clear the selection (nothing selected)
        /// </summary>
        public void DeselectAll()
        {
        }

        #endregion

        #region -- MOUSE HANDELERS --

        /// <summary>
        /// handler for MouseButtonDown event
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // The hit test comes first so the obstacle branch knows whether the click starts a new
            // rectangle or grabs an existing one; the cursor is refreshed to match.
            MouseHitType = SetHitType(Mouse.GetPosition(this));
            SetMouseCursor();
            if (Operation == OperationState.DrawRoute && isStartDrawRoute)
            {
                // Once the goal has been reached, further route clicks do nothing.
                if (isGoalDrawRoute)
                {
                    return;
                }
                // Route clicks only count on empty canvas, not over an obstacle. From here on
                // gGrpLine is expected to hold at least one segment already.
                if (MouseHitType == HitType.None)
                {
                    LineGeometry lineGeometry;
                    // With a single segment, its end is fixed at the snapped LastPoint and tested
                    // against the goal.
                    if (gGrpLine.Children.Count == 1)
                    {
                        lineGeometry = (LineGeometry)gGrpLine.Children[0];
                        lineGeometry.EndPoint = LastPoint;
                        if (IsEndRoute(_goalPoint, lineGeometry))
                        {
                            isGoalDrawRoute = true;
                            ProcessEndRoute();
                            return;
                        }
                    }
                    else if (IsCurverNode((LineGeometry)gGrpLine.Children[currentLine - 1], (LineGeometry)gGrpLine.Children[currentLine]))
                    {
                        // With two or more segments, a turn between the previous and the current
                        // segment keeps both and marks the corner with a red node at the current
                        // segment's start.
                        lineGeometry = (LineGeometry)gGrpLine.Children[currentLine];
                        lineGeometry.EndPoint = LastPoint;
                        AddNode(lineGeometry.StartPoint, gGrpRedNode);
                        if (IsEndRoute(_goalPoint, lineGeometry))
                        {
                            isGoalDrawRoute = true;
                            ProcessEndRoute();
                            return;
                        }
                    }
                    else
                    {
                        // No turn: the current segment continues the previous one in a straight
                        // line, so it is dropped and the previous one is stretched to LastPoint.
                        // Example: previous (0,0)-(100,0), current (100,0)-(250,0); both lie on Y
                        // 0, so the current one is removed and the previous becomes (0,0)-(250,0).
                        gGrpLine.Children.RemoveAt(currentLine);
                        lineGeometry = (LineGeometry)gGrpLine.Children[currentLine - 1];
                        lineGeometry.EndPoint = LastPoint;
                        if (IsEndRoute(_goalPoint, lineGeometry))
                        {
                            isGoalDrawRoute = true;
                            ProcessEndRoute();
                            return;
                        }
                    }
                    // Starts a zero-length segment at the clicked point; OnMouseMove stretches it,
                    // and currentLine is pointed at it.
                    DrawLine(LastPoint, LastPoint, gGrpLine);
                    StartDrawPoint = LastPoint;
                    mouseState = MouseState.Draw;
                    currentLine = gGrpLine.Children.Count - 1;
                    return;
                }
            }



            else if (Operation == OperationState.DrawSetFreeNode)
            {
                // A pressed right button switches SetFreeNodes to delete mode; otherwise the click
                // adds a node.
                bool CheckRight = false;
                if (IsStopDrawRoute(e)) CheckRight = true;
                this.StartDrawPoint = e.MouseDevice.GetPosition(this);
                SetFreeNodes(StartDrawPoint, CheckRight);

            }

            else if (Operation == OperationState.EditNode)
            {
                Point node_edited = e.MouseDevice.GetPosition(this);
            }
            else if (Operation == OperationState.DrawObstract)
            {

                // A click on empty canvas starts a 1x1 rectangle at the pointer; OnMouseMove in
                // Draw state then sizes it from this corner.
                if (MouseHitType == HitType.None)
                {
                    Rectangle rectangle = new Rectangle();
                    rectangle.Width = 1;
                    rectangle.Height = 1;
                    rectangle.Stroke = Brushes.Blue;
                    rectangle.StrokeThickness = 1;
                    rectangle.Fill = new SolidColorBrush(Colors.LightCyan);
                    StartDrawPoint = e.MouseDevice.GetPosition(this);
                    rectangle.SetValue(Canvas.LeftProperty, StartDrawPoint.X);
                    rectangle.SetValue(Canvas.TopProperty, StartDrawPoint.Y);
                    this.Children.Add(rectangle);
                    this.shapeList.Add(rectangle);
                    mouseState = MouseState.Draw;
                    currentShape = shapeList.Count() - 1;

                    // Display current pos and size
                    double curPosX = Canvas.GetLeft(shapeList[currentShape]);
                    double curPosY = Canvas.GetTop(shapeList[currentShape]);
                    // Position indicator at the top-left corner and size indicator at the
                    // bottom-right corner, both offset by indicatorAligment; OnMouseUp removes
                    // them again.
                    shapePosIndicator.Text = "(" + Math.Round(curPosX, 0) + "," + Math.Round(curPosY, 0) + ")";
                    shapePosIndicator.SetValue(Canvas.LeftProperty, curPosX + indicatorAligment);
                    shapePosIndicator.SetValue(Canvas.TopProperty, curPosY + indicatorAligment);

                    int shapeWidth = (int)shapeList[currentShape].Width;
                    int shapeHeight = (int)shapeList[currentShape].Height;
                    shapeSizeIndicator.Text = "(" + Math.Round((double)shapeWidth, 0) + "," + Math.Round((double)shapeHeight, 0) + ")";
                    shapeSizeIndicator.SetValue(Canvas.LeftProperty, (curPosX + indicatorAligment) + shapeWidth);
                    shapeSizeIndicator.SetValue(Canvas.TopProperty, (curPosY + indicatorAligment) + shapeHeight);

                    this.Children.Add(shapePosIndicator);
                    this.Children.Add(shapeSizeIndicator);
                    return;
                }

                // Change Shape Color
                if (shapeList.Count() != 0) shapeList[currentShape].Fill = new SolidColorBrush(Colors.LightCyan);

                // Display current pos and size
                double curPosX1 = Canvas.GetLeft(shapeList[currentShape]);
                // Reached only when the click hit a rectangle, since the empty case returned
                // above, so shapeList is non-empty; the light fill marks the rectangle being moved
                // until OnMouseUp sets it back to blue.
                double curPosY1 = Canvas.GetTop(shapeList[currentShape]);
                shapePosIndicator.Text = "(" + Math.Round(curPosX1, 0) + "," + Math.Round(curPosY1, 0) + ")";
                shapePosIndicator.SetValue(Canvas.LeftProperty, curPosX1 + indicatorAligment);
                shapePosIndicator.SetValue(Canvas.TopProperty, curPosY1 + indicatorAligment);

                int shapeWidth1 = (int)shapeList[currentShape].Width;
                int shapeHeight1 = (int)shapeList[currentShape].Height;
                shapeSizeIndicator.Text = "(" + Math.Round((double)shapeWidth1, 0) + "," + Math.Round((double)shapeHeight1, 0) + ")";
                shapeSizeIndicator.SetValue(Canvas.LeftProperty, (curPosX1 + indicatorAligment) + shapeWidth1);
                shapeSizeIndicator.SetValue(Canvas.TopProperty, (curPosY1 + indicatorAligment) + shapeHeight1);

                this.Children.Add(shapePosIndicator);
                this.Children.Add(shapeSizeIndicator);

                // Base point for the deltas OnMouseMove applies while dragging.
                LastPoint = Mouse.GetPosition(this);
                mouseState = MouseState.Drag;
            }
            // Marks the event handled so it does not bubble further up the element tree.
            e.Handled = true;
        }

        /// <summary>
        /// handler for MouseMove event 
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // With no operation in progress only the hover cursor is updated.
            if (mouseState == MouseState.None)
            {
                MouseHitType = SetHitType(Mouse.GetPosition(this));
                SetMouseCursor();
            }
            else if (Operation == OperationState.DrawRoute && isStartDrawRoute)
            {
                // Rubber-bands the current segment, forcing it horizontal or vertical by whichever
                // axis the pointer moved further. Example: StartDrawPoint (100,100), pointer
                // (160,120): |60| ≥ |20|, so LastPoint is (160, start Y); on a tie the segment
                // stays horizontal.
                LineGeometry lineGeometry = (LineGeometry)gGrpLine.Children[currentLine];
                Point mosPosition = Mouse.GetPosition(this);
                double x = mosPosition.X - StartDrawPoint.X;
                double y = mosPosition.Y - StartDrawPoint.Y;
                double newx = lineGeometry.StartPoint.X;
                double newy = lineGeometry.StartPoint.Y;
                if (x != 0 || y != 0)
                {
                    if (Math.Abs(x) >= Math.Abs(y))
                    {
                        newx = mosPosition.X;
                    }
                    else
                    {
                        newy = mosPosition.Y;
                    }
                }
                LastPoint = new Point(newx, newy);
                lineGeometry.EndPoint = LastPoint;
                DisplayCoordinate(LastPoint);
            }
            else if (Operation == OperationState.DrawObstract)
            {
                if (mouseState == MouseState.Drag)
                {
                    // Deltas are measured from LastPoint; a handle on the left or top edge moves
                    // the origin and shrinks the size by the same amount, so the opposite edge
                    // stays put.
                    Point mosPosition = Mouse.GetPosition(this);
                    double x = mosPosition.X - LastPoint.X;
                    double y = mosPosition.Y - LastPoint.Y;
                    double left = Canvas.GetLeft(shapeList[currentShape]);
                    double top = Canvas.GetTop(shapeList[currentShape]);
                    double width = shapeList[currentShape].Width;
                    double height = shapeList[currentShape].Height;
                    switch (MouseHitType)
                    {
                        case HitType.Body:
                            left += x;
                            top += y;
                            break;
                        case HitType.UL:
                            left += x;
                            top += y;
                            width -= x;
                            height -= y;
                            break;
                        case HitType.UR:
                            top += y;
                            width += x;
                            height -= y;
                            break;
                        case HitType.LR:
                            width += x;
                            height += y;
                            break;
                        case HitType.LL:
                            left += x;
                            width -= x;
                            height += y;
                            break;
                        case HitType.L:
                            left += x;
                            width -= x;
                            break;
                        case HitType.R:
                            width += x;
                            break;
                        case HitType.B:
                            height += y;
                            break;
                        case HitType.T:
                            top += y;
                            height -= y;
                            break;
                    }
                    // A move that would make width or height zero or negative is dropped and
                    // LastPoint kept, so the next delta is measured from the last accepted
                    // position. Example: width 5, R handle, x = -8 gives -3, so nothing changes.
                    if (width > 0 && height > 0)
                    {
                        Canvas.SetLeft(shapeList[currentShape], left);
                        Canvas.SetTop(shapeList[currentShape], top);
                        shapeList[currentShape].Width = width;
                        shapeList[currentShape].Height = height;
                        LastPoint = mosPosition;
                    }
                }
                else if (mouseState == MouseState.Draw)
                {
                    // Normalises the rectangle so it grows from its minimum corner whichever way
                    // the pointer went. Example: start (200,200), pointer (150,260): x = -50 gives
                    // left 150, width 50; y = 60 gives top 200, height 60.
                    Point mosPosition = Mouse.GetPosition(this);
                    double x = mosPosition.X - StartDrawPoint.X;
                    double y = mosPosition.Y - StartDrawPoint.Y;
                    double posX = Canvas.GetLeft(shapeList[currentShape]);
                    double posY = Canvas.GetTop(shapeList[currentShape]);
                    double left = StartDrawPoint.X;
                    double top = StartDrawPoint.Y;
                    double width = x;
                    double height = y;
                    if (x < 0)
                    {
                        left = mosPosition.X;
                        width = -x;
                    }
                    if (y < 0)
                    {
                        top = mosPosition.Y;
                        height = -y;
                    }
                    Canvas.SetLeft(shapeList[currentShape], left);
                    Canvas.SetTop(shapeList[currentShape], top);
                    shapeList[currentShape].Width = width;
                    shapeList[currentShape].Height = height;
                }

                // Display current pos and size
                double curPosX = Canvas.GetLeft(shapeList[currentShape]);
                double curPosY = Canvas.GetTop(shapeList[currentShape]);
                // The indicators follow the rectangle on every move in both Draw and Drag states.
                shapePosIndicator.Text = "(" + Math.Round(curPosX, 0) + "," + Math.Round(curPosY, 0) + ")";
                shapePosIndicator.SetValue(Canvas.LeftProperty, curPosX + indicatorAligment);
                shapePosIndicator.SetValue(Canvas.TopProperty, curPosY + indicatorAligment);

                int shapeWidth = (int)shapeList[currentShape].Width;
                int shapeHeight = (int)shapeList[currentShape].Height;
                shapeSizeIndicator.Text = "(" + Math.Round((double)shapeWidth, 0) + "," + Math.Round((double)shapeHeight, 0) + ")";
                shapeSizeIndicator.SetValue(Canvas.LeftProperty, (curPosX + indicatorAligment) + shapeWidth);
                shapeSizeIndicator.SetValue(Canvas.TopProperty, (curPosY + indicatorAligment) + shapeHeight);
            }
            e.Handled = true;
        }

        /// <summary>
        /// handler for MouseUp event
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // Ends an obstacle draw or drag: the fill turns blue, the indicators are emptied and
            // removed, and the state returns to hovering.
            if (Operation == OperationState.DrawObstract)
            {
                if (shapeList.Count() != 0) shapeList[currentShape].Fill = new SolidColorBrush(Colors.Blue);
                // Clear all position and size indicator texts
                shapePosIndicator.Text = "";
                shapeSizeIndicator.Text = "";
                this.Children.Remove(shapePosIndicator);
                this.Children.Remove(shapeSizeIndicator);

                mouseState = MouseState.None;
                currentShape = 0;
            }
            e.Handled = true;
        }

        /// <summary>
        /// handler for PreviewMouseUp event
        /// </summary>
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            EllipseGeometry ellipseGeometry;
            bool isNodeFound = false;
            // The release point is stored first because both follow-ups below start from it.
            this.StartDrawPoint = e.MouseDevice.GetPosition(this);
            // A pending edit request opens the editor for the node under the release point; the
            // flag is cleared so it runs once per request.
            if (EditNodeFlag)
            {
                execEditNode(this.StartDrawPoint);
                EditNodeFlag = false;
            }
            else if (DragDeltaFlag)
            {
                // After a node control was dragged, every blue ellipse is moved to the centre of
                // the control with the same index, so the geometry catches up with the controls.
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    for (int j = 0; j < ucNode_Lst.Count; j++)
                    {
                        if (j == i)
                        {
                            _ucNodeFree = ucNode_Lst[j];
                            isNodeFound = true;
                        }
                    }
                    if (isNodeFound)
                    {
                        ellipseGeometry = (EllipseGeometry)gGrpBlueNode.Children[i];
                        double top = Canvas.GetTop(_ucNodeFree);
                        double left = Canvas.GetLeft(_ucNodeFree);
                        mouseState = MouseState.Draw;
                        // The control's corner plus 17 on each axis is its centre, the inverse of
                        // the placement in CreateMapNode.
                        this.StartDrawPoint = new Point(left + UCNODE_SETLEFT, top + UCNODE_SETTOP);
                        Point oldCenter = ellipseGeometry.Center;
                        ellipseGeometry.Center = new Point(left + UCNODE_SETLEFT, top + UCNODE_SETTOP);
                        // Insert markers and names are keyed by exact coordinates, so they are
                        // found by the old centre and rewritten with the new one; skipping this
                        // would cost the node its colour and name on the next save.
                        int k = IndexNodeInsert_List.FindIndex(n => n.X == oldCenter.X && n.Y == oldCenter.Y);
                        if (k >= 0)                                                     //The insert marker and the name move with the node
                        {
                            ListIndexNodeInsert indexInsert = new ListIndexNodeInsert();
                            indexInsert.X = StartDrawPoint.X;
                            indexInsert.Y = StartDrawPoint.Y;
                            IndexNodeInsert_List[k] = indexInsert;
                        }
                        k = NameNode_List.FindIndex(n => n.X == oldCenter.X && n.Y == oldCenter.Y);
                        if (k >= 0)
                        {
                            ListNameNode nodeName = NameNode_List[k];
                            nodeName.X = StartDrawPoint.X;
                            nodeName.Y = StartDrawPoint.Y;
                            NameNode_List[k] = nodeName;
                        }
                        // Removing and re-adding the control puts it on top of the lines that are
                        // drawn later.
                        this.Children.Remove(_ucNodeFree);
                        this.Children.Add(_ucNodeFree);
                    }
                }
                // Lines, the vehicle model (through ReDrawAllNode) and the schedule view are
                // rebuilt from the new positions.
                ReDrawAllNode();
                SetScheduleRoute();
                DragDeltaFlag = false;
            }
        }

        /// <summary>
        /// handler for PreviewMouseDown event
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // While data is loading, clicks do not edit nodes.
            if (LoadDBFlag) return;
            if (Operation == OperationState.NewDrawSetFreeNode)
            {
                // The first click creates a node without looking at the buttons; it may still
                // become an insertion if it falls on an existing line.
                if (isDrawingNode == false)
                {
                    isDrawingNode = true;
                    mouseState = MouseState.Draw;
                    this.StartDrawPoint = e.MouseDevice.GetPosition(this);
                    execCreateNode(this.StartDrawPoint);
                    CreateVehicleNode();
                }
                else
                {
                    bool CheckRight = false;
                    bool CheckLeft = false;

                    // The right button takes precedence when both buttons are pressed.
                    if (IsMouseLeftClick(e)) CheckLeft = true;
                    if (IsStopDrawRoute(e)) CheckRight = true;

                    this.StartDrawPoint = e.MouseDevice.GetPosition(this);

                    if (CheckRight)
                    {
                        execDeleteNode(this.StartDrawPoint);
                        CreateVehicleNode();
                    }
                    else if (CheckLeft) //Left Click left mouse -- draw node
                    {
                        // A left click inside an existing node's square is ignored, so this path
                        // does not stack a second node on the same spot.
                        for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                        {
                            EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[i];
                            Point node = n1.Center;
                            bool Check1 = CheckIsNode(this.StartDrawPoint, node, RADIUS_NODE);
                            if (Check1)
                            {
                                return;
                            }
                        }
                        // The vehicle model is rewritten after each change so its point list
                        // matches the canvas.
                        execCreateNode(this.StartDrawPoint);
                        CreateVehicleNode();
                    }
                }
            }
        }

        #endregion

        #region Old Methods

        /// <summary>
        /// True when the point lies strictly inside the button's square of side NodeSchedule_X.
        /// </summary>
        private bool IsStartEndRoute(ucStartEndButton _ucStartEndButton, Point currentPoint)
        {
            if (_ucStartEndButton == null)
            {
                return false;
            }
            double left = Canvas.GetLeft(_ucStartEndButton);
            double top = Canvas.GetTop(_ucStartEndButton);
            if (currentPoint.X < left + NodeSchedule_X && currentPoint.X > left
                && currentPoint.Y < top + NodeSchedule_X && currentPoint.Y > top)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stops route drawing, snaps the last segment to the goal centre, removes the coordinate
        /// readout and re-adds the goal button so it is drawn above the route.
        /// </summary>
        private void ProcessEndRoute()
        {
            Operation = OperationState.None;
            AutoEditLine();
            this.Children.Remove(_displayAxiPosition);
            this.Children.Remove(_goalPoint);
            this.Children.Add(_goalPoint);
        }
        /// <summary>
        /// Decides whether a segment touches the goal button. For a vertical segment the end X must
        /// fall in the button's column and the segment's Y span must not lie wholly above or below
        /// it; horizontal segments are checked the same way with the axes swapped. Example: button
        /// at left 600, top 80, side 50; segment (300,100)-(620,100): 100 lies between 80 and 130,
        /// and 620 is not left of 600, so true.
        /// </summary>
        private bool IsEndRoute(ucStartEndButton _ucStartEndButton, LineGeometry lineGeometry)
        {
            if (_ucStartEndButton == null)
            {
                return false;
            }
            double left = Canvas.GetLeft(_ucStartEndButton);
            double top = Canvas.GetTop(_ucStartEndButton);
            Point startPoint = lineGeometry.StartPoint;
            Point endPoint = lineGeometry.EndPoint;
            if (IsVerticalLine(lineGeometry))
            {
                if (endPoint.X < left || endPoint.X > left + NodeSchedule_X)
                {
                    return false;
                }
                if (startPoint.Y > top + NodeSchedule_X && endPoint.Y > top + NodeSchedule_X)
                {
                    return false;
                }
                if (startPoint.Y < top && endPoint.Y < top)
                {
                    return false;
                }
            }
            else
            {
                if (endPoint.Y < top || endPoint.Y > top + NodeSchedule_X)
                {
                    return false;
                }
                if (startPoint.X > left + NodeSchedule_X && endPoint.X > left + NodeSchedule_X)
                {
                    return false;
                }
                if (startPoint.X < left && endPoint.X < left)
                {
                    return false;
                }
            }
            return true;
        }

        #region -- MAKE ROOT --

        /// <summary>
        /// Make gGrpLine highlight
        /// </summary>
        public void MakeRoot()
        {
            // Does nothing without a route; otherwise restyles the route Path as a thicker red
            // line.
            if (gGrpLine.Children.Count == 0) return;
            pLine.Stroke = new SolidColorBrush(Colors.Red);
            pLine.StrokeThickness = STROKE_ROOT_LINE;
        }

        #endregion

        #region -- AUTOEDIT LINE --

        /// <summary>
        /// Snaps the last route segment onto the goal centre: the goal button is NodeSchedule_X
        /// (50) wide, so its corner plus RADIUS_NODE (25) is its centre.
        /// </summary>
        private void AutoEditLine()
        {
            double pointValue;
            int currentItems = gGrpLine.Children.Count - 1;
            double top = Canvas.GetTop(_goalPoint) + RADIUS_NODE;
            double left = Canvas.GetLeft(_goalPoint) + RADIUS_NODE;
            LineGeometry lineGeometry = (LineGeometry)gGrpLine.Children[currentItems];
            LineGeometry preLine = (LineGeometry)gGrpLine.Children[currentItems];
            // Merges a final segment that only continues the one before it, so the snapping below
            // works on the real last turn.
            if (gGrpLine.Children.Count > 1)
            {
                preLine = (LineGeometry)gGrpLine.Children[currentItems - 1];
                if (!IsCurverNode(preLine, lineGeometry))
                {
                    preLine.EndPoint = lineGeometry.EndPoint;
                    gGrpLine.Children.RemoveAt(currentItems);
                    currentItems -= 1;
                    lineGeometry = (LineGeometry)gGrpLine.Children[currentItems];
                }
            }
            // One red node exists per turn already marked; when currentItems is one more than the
            // red count, the last turn is still unmarked. Example: three segments give
            // currentItems 2; with one red node, a second is added at the last segment's start.
            if (currentItems == gGrpRedNode.Children.Count + 1)
            {
                AddNode(lineGeometry.StartPoint, gGrpRedNode);
            }
            // The segment already ends exactly on the goal centre.
            if (lineGeometry.EndPoint.X == left && lineGeometry.EndPoint.Y == top)
            {
                return;
            }
            // A vertical last segment is moved onto the goal's column and ended at its centre, and
            // the previous segment's end is moved to the same X so the corner stays joined; the
            // horizontal case does the same on the goal's row.
            if (IsVerticalLine(lineGeometry))
            {
                pointValue = lineGeometry.StartPoint.Y;
                lineGeometry.StartPoint = new Point(left, pointValue);
                lineGeometry.EndPoint = new Point(left, top);
                if (gGrpLine.Children.Count > 1)
                {
                    preLine = (LineGeometry)gGrpLine.Children[currentItems - 1];
                    pointValue = preLine.EndPoint.Y;
                    preLine.EndPoint = new Point(left, pointValue);
                }
            }
            else
            {
                pointValue = lineGeometry.StartPoint.X;
                lineGeometry.StartPoint = new Point(pointValue, top);
                lineGeometry.EndPoint = new Point(left, top);
                if (gGrpLine.Children.Count > 1)
                {
                    preLine = (LineGeometry)gGrpLine.Children[currentItems - 1];
                    pointValue = preLine.EndPoint.X;
                    preLine.EndPoint = new Point(pointValue, top);
                }
            }
            // The last red node sits on the corner that may just have moved, so it is moved to the
            // new start point.
            if (IsCurverNode(preLine, lineGeometry))
            {
                EllipseGeometry node = (EllipseGeometry)gGrpRedNode.Children[gGrpRedNode.Children.Count - 1];
                node.Center = lineGeometry.StartPoint;
            }
        }
        #endregion

        #region -- CONDITION --

        /// <summary>
        /// A turn is anything but a straight continuation: false when the old segment is horizontal
        /// and the new one ends on the same Y, or vertical and the new one ends on the same X. Only
        /// the new segment's end is compared, because its start is the old segment's end.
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
        /// <summary>
        /// Reports the right button; callers use it to switch a click to delete mode.
        /// </summary>
        private bool IsStopDrawRoute(MouseEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reports the left button; OnPreviewMouseDown uses it to add a node.
        /// </summary>
        private bool IsMouseLeftClick(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region -- DRAW CURVER --

        /// <summary>
        /// Finds the point RADIUS_CURVER_LINE back from the corner along the old segment and the
        /// point the same distance forward along the new one, and marks each with a yellow node
        /// when its segment is longer than that radius. Example: old (100,500)-(100,200) runs
        /// upward, giving (100,330); new (100,200)-(400,200) runs right, giving (230,200); both are
        /// 300 long, so both nodes are added.
        /// </summary>
        private void DrawCurver(LineGeometry oldLine, LineGeometry newLine)
        {
            double radius = RADIUS_CURVER_LINE;
            Point node;
            if (IsVerticalLine(oldLine))
            {
                if (oldLine.StartPoint.Y > oldLine.EndPoint.Y)
                    node = new Point(oldLine.EndPoint.X, oldLine.EndPoint.Y + radius);
                else
                    node = new Point(oldLine.EndPoint.X, oldLine.EndPoint.Y - radius);
            }
            else
            {

                if (oldLine.StartPoint.X > oldLine.EndPoint.X)
                    node = new Point(oldLine.EndPoint.X + radius, oldLine.EndPoint.Y);

                else
                    node = new Point(oldLine.EndPoint.X - radius, oldLine.EndPoint.Y);
            }

            Point node1;
            if (IsVerticalLine(newLine))
            {
                if (newLine.StartPoint.Y > newLine.EndPoint.Y)
                    node1 = new Point(newLine.StartPoint.X, newLine.StartPoint.Y - radius);
                else
                    node1 = new Point(newLine.StartPoint.X, newLine.StartPoint.Y + radius);
            }
            else
            {

                if (newLine.StartPoint.X > newLine.EndPoint.X)
                    node1 = new Point(newLine.StartPoint.X - radius, newLine.StartPoint.Y);

                else
                    node1 = new Point(newLine.StartPoint.X + radius, newLine.StartPoint.Y);
            }
            if (GetDistance(oldLine.StartPoint, oldLine.EndPoint) > RADIUS_CURVER_LINE)
            {
                AddNode(node, gGrpYellowNode);
            }
            if (GetDistance(newLine.StartPoint, newLine.EndPoint) > RADIUS_CURVER_LINE)
            {
                AddNode(node1, gGrpYellowNode);
            }
        }

        #endregion

        #region -- IMPLEMENT ROUTE --

        /// <summary>
        /// Sets stroke colours and widths and binds each Path to its group through Data; only the
        /// four route Paths are added here, the node line and blue nodes being added by the methods
        /// that draw them. WPF refuses to add a Path that is already a child of this canvas, so
        /// ClearRoute has to run before a second call.
        /// </summary>
        public void InitDrawRoute()
        {
            //NEW DRAW LINE
            pNewLine.Stroke = new SolidColorBrush(Colors.Red);
            pNewLine.StrokeThickness = STROKE_LINE;
            pNewLine.Data = gGrpNewLine;  //PATH SEGMENT

            //SET SCHEDULE
            pScheduleLine.Stroke = new SolidColorBrush(Colors.Red);
            pScheduleLine.StrokeThickness = STROKE_LINE;
            pScheduleLine.Data = gGrpScheduleLine;  //PATH SEGMENT

            //IMPLEMENT ROUTE
            pLine.Stroke = new SolidColorBrush(Colors.Blue);
            pLine.StrokeThickness = STROKE_LINE;
            pLine.Data = gGrpLine;  //PATH SEGMENT

            //SET LINE A
            pCurverLine.Stroke = Brushes.Red;
            pCurverLine.StrokeThickness = STROKE_LINE;
            pCurverLine.Data = gGrpCurverLine;

            //3 NODE
            pRedNode.Stroke = new SolidColorBrush(Colors.Blue);
            pRedNode.Fill = new SolidColorBrush(Colors.Red);
            pRedNode.StrokeThickness = STROKE_NODE;
            pRedNode.Data = gGrpRedNode;

            pYellowNode.Stroke = new SolidColorBrush(Colors.Blue);
            pYellowNode.Fill = new SolidColorBrush(Colors.Yellow);
            pYellowNode.StrokeThickness = STROKE_NODE;
            pYellowNode.Data = gGrpYellowNode;

            //SET NODE
            pBlueNode.Stroke = new SolidColorBrush(Colors.Blue);
            pBlueNode.Fill = new SolidColorBrush(Colors.LightBlue);
            pBlueNode.StrokeThickness = STROKE_NODE;
            pBlueNode.Data = gGrpBlueNode;

            this.Children.Add(pLine);
            this.Children.Add(pCurverLine);
            this.Children.Add(pRedNode);
            this.Children.Add(pYellowNode);
        }

        /// <summary>
        /// Resets the route flags, empties every route and node group and removes their Paths, so
        /// InitDrawRoute can add them again.
        /// </summary>
        public void ClearRoute()
        {
            isStartDrawRoute = false;
            isGoalDrawRoute = false;
            gGrpLine.Children.Clear();
            gGrpRootLine.Children.Clear();
            gGrpCurverLine.Children.Clear();
            gGrpRedNode.Children.Clear();
            gGrpYellowNode.Children.Clear();
            gGrpBlueNode.Children.Clear();
            this.Children.Remove(pLine);
            this.Children.Remove(pRootLine);
            this.Children.Remove(pCurverLine);
            this.Children.Remove(pRedNode);
            this.Children.Remove(pYellowNode);
            this.Children.Remove(pBlueNode);
        }
        /// <summary>
        /// Appends, so the new segment becomes the last child; callers that find segments by
        /// position depend on this order.
        /// </summary>
        private void DrawLine(Point startPoint, Point endPoint, GeometryGroup geometryGroup)
        {
            LineGeometry lineGeometry = new LineGeometry();
            lineGeometry.StartPoint = startPoint;
            lineGeometry.EndPoint = endPoint;
            geometryGroup.Children.Add(lineGeometry);
        }
        /// <summary>
        /// Adds a small, stroked arc of radius RADIUS_CURVER_LINE between the two points, bending
        /// in the given sweep direction.
        /// </summary>
        private void DrawCurverLine(Point startPoint, Point endPoint, SweepDirection sweepDirection, GeometryGroup geometryGroup)
        {
            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = startPoint;
            pathFigure.Segments.Add(new ArcSegment(
                               endPoint, new Size(RADIUS_CURVER_LINE, RADIUS_CURVER_LINE),
                               90,
                               false,
                               sweepDirection,
                               true
                               ));
            pathGeometry.Figures.Add(pathFigure);
            geometryGroup.Children.Add(pathGeometry);
        }
        /// <summary>
        /// Appends a circle of radius RADIUS_NODE; being appended, its index equals the group's
        /// previous count.
        /// </summary>
        private void AddNode(Point centerPoit, GeometryGroup geometryGroup)
        {
            double radius = RADIUS_NODE;
            geometryGroup.Children.Add(new EllipseGeometry(centerPoit, radius, radius));
        }
        /// <summary>
        /// Exact X equality, so a zero-length segment counts as vertical.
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
            double _x = point2.X - point1.X;
            double _y = point2.Y - point1.Y;
            return Math.Sqrt(_x * _x + _y * _y);
        }
        private bool IsValidPoint(Point point)
        {
            return true;
        }
        #endregion
        #region DISPLAY POINTER ON CANVAS

        /// <summary>
        /// Creates the coordinate readout on first use and adds it to the canvas then; later calls
        /// only update what it shows.
        /// </summary>
        private void DisplayCoordinate(Point point)
        {
            if (_displayAxiPosition == null)
            {
                _displayAxiPosition = new ucDisplayCoordinate();
                this.Children.Add(_displayAxiPosition);
            }
            _displayAxiPosition.Display(point);
        }

        #endregion

        #region HANDLE PLUS FREE NODE

        /// <summary>
        /// Replaces all blue nodes with evenly spaced ones along the route, keeping
        /// RADIUS_CURVER_LINE clear of each corner and DISTANCE_START_NODES or DISTANCE_END_NODES
        /// clear of the route ends. A one-segment route has no corners, so the corner clearance
        /// shrinks to the end clearance.
        /// </summary>
        public void SetAutoNodes()
        {
            double nodeStart = DISTANCE_START_NODES;
            double nodeEnd = DISTANCE_END_NODES;
            double nodeRoute = RADIUS_CURVER_LINE;
            gGrpBlueNode.Children.Clear();

            // CHECK TOLERANCE CURVE
            if (gGrpLine.Children.Count == 1) nodeRoute = nodeEnd;
            //
            if (gGrpLine.Children.Count > 0)
            {
                for (int i = 0; i < gGrpLine.Children.Count; i++)
                {
                    LineGeometry lineGeometry = (LineGeometry)gGrpLine.Children[i];
                    // The first segment is walked backwards, from its corner end toward the route
                    // start, so the corner clearance applies at the corner and the start clearance
                    // at the start.
                    if (i == 0)
                    {
                        Point startPoint = lineGeometry.EndPoint;
                        Point endPoint = lineGeometry.StartPoint;
                        DrawAutoNodes(startPoint, endPoint, nodeRoute, nodeStart);
                    }
                    else if (i == gGrpLine.Children.Count - 1 && i > 0)
                    {
                        Point startPoint = lineGeometry.StartPoint;
                        Point endPoint = lineGeometry.EndPoint;
                        DrawAutoNodes(startPoint, endPoint, nodeRoute, nodeEnd);
                    }
                    else
                    {
                        Point startPoint = lineGeometry.StartPoint;
                        Point endPoint = lineGeometry.EndPoint;
                        DrawAutoNodes(startPoint, endPoint, nodeRoute, nodeRoute);
                    }
                }
            }
        }

        /// <summary>
        /// drawAutoNodes
        /// </summary>
        private void DrawAutoNodes(Point startNode, Point endNode, double radiusStart, double radiusEnd)
        {
            double distanceToBeInsert = DISTANCE_AUTO_NODES;
            double totalDistance;
            Point newNode;
            if (startNode.X == endNode.X)
            {
                if (startNode.Y > endNode.Y)
                {
                    totalDistance = startNode.Y - radiusStart;
                    if (totalDistance - distanceToBeInsert > endNode.Y + radiusEnd)
                    {

                        do
                        {
                            totalDistance -= distanceToBeInsert;
                            // The fixed coordinate is taken from endNode; on an axis-aligned
                            // segment both ends share it.
                            newNode = new Point(endNode.X, totalDistance);
                            AddNode(newNode, gGrpBlueNode);
                        } while (totalDistance > endNode.Y + radiusEnd + distanceToBeInsert);
                    }
                }
                else
                {
                    totalDistance = startNode.Y + radiusStart;
                    if (totalDistance + distanceToBeInsert < endNode.Y - radiusEnd)
                    {
                        do
                        {
                            totalDistance += distanceToBeInsert;
                            newNode = new Point(endNode.X, totalDistance);
                            AddNode(newNode, gGrpBlueNode);
                        } while (totalDistance < endNode.Y - radiusEnd - distanceToBeInsert);
                    }
                }
            }
            else
            {
                if (startNode.X > endNode.X)
                {
                    totalDistance = startNode.X - radiusStart;
                    if (totalDistance - distanceToBeInsert > endNode.X + radiusEnd)
                    {

                        do
                        {
                            totalDistance -= distanceToBeInsert;
                            newNode = new Point(totalDistance, endNode.Y);
                            AddNode(newNode, gGrpBlueNode);
                        } while (totalDistance > endNode.X + radiusEnd + distanceToBeInsert);
                    }
                }
                else
                {
                    totalDistance = startNode.X + radiusStart;
                    if (totalDistance + distanceToBeInsert < endNode.X - radiusEnd)
                    {
                        do
                        {
                            totalDistance += distanceToBeInsert;
                            newNode = new Point(totalDistance, endNode.Y);
                            AddNode(newNode, gGrpBlueNode);
                        } while (totalDistance < endNode.X - radiusEnd - distanceToBeInsert);
                    }
                }
            }
        }

        /// <summary>
        /// draw set nodes newly by right mouse button
        /// </summary>
        public void SetFreeNodes(Point FreeNode, bool RightClick)
        {
            double nodeStart = DISTANCE_START_NODES;
            double nodeEnd = DISTANCE_END_NODES;
            double nodeRadius = RADIUS_NODE;
            double nodeFreeRedius = RADIUS_CURVER_LINE + RADIUS_NODE;
            bool isNodeFound = false;

            if (RightClick) //right click right mouse --delete node
            {
                if (gGrpBlueNode.Children.Count > 0)
                {
                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[i];
                        Point node = n1.Center;
                        // Both branches run the same square test, so the first node in order whose
                        // square holds the click is the one found either way.
                        if (FreeNode.X == node.X)
                        {
                            if (CheckIsNode(FreeNode, node, nodeRadius))
                            {
                                isNodeFound = true;
                            }
                        }
                        else
                        {
                            if (CheckIsNode(FreeNode, node, nodeRadius))
                            {
                                isNodeFound = true;
                            }
                        }
                        if (isNodeFound)
                        {
                            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("Do You Delete This Node?", "Delete Node", System.Windows.MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                gGrpBlueNode.Children.RemoveAt(i);
                                // The label was placed 12.5 left of and 37.5 above the centre, so
                                // it is found again with the same offsets.
                                TextBlock textletter = NodeNo.FirstOrDefault(t => Canvas.GetLeft(t) == node.X - 12.5 && Canvas.GetTop(t) == node.Y - 37.5);
                                if (textletter != null)                                     //The node's own label goes, and the rest are numbered again
                                {
                                    this.Children.Remove(textletter);
                                    NodeNo.Remove(textletter);
                                    stt -= 1;
                                    // The remaining labels are renumbered 1..n in list order and
                                    // stt drops by one, so the next label follows on.
                                    for (int j = 0; j < NodeNo.Count; j++) NodeNo[j].Text = (j + 1).ToString();
                                }
                                // Lines touching the removed node are collected walking backwards,
                                // and inserting at the front keeps their far ends in forward
                                // order; only when exactly two ends remain are they joined.
                                // Example: lines A-B and B-C, deleting B leaves ends [A, C] and
                                // draws A-C.
                                List<Point> ends = new List<Point>();                       //Its lines go, and the nodes they led to are joined
                                for (int j = gGrpCurverLine.Children.Count - 1; j >= 0; j--)
                                {
                                    LineGeometry line = (LineGeometry)gGrpCurverLine.Children[j];
                                    if (line.StartPoint == node || line.EndPoint == node)
                                    {
                                        ends.Insert(0, line.StartPoint == node ? line.EndPoint : line.StartPoint);
                                        gGrpCurverLine.Children.RemoveAt(j);
                                    }
                                }
                                if (ends.Count == 2) DrawLine(ends[0], ends[1], gGrpCurverLine);
                                return;
                            }
                            // Cancel leaves everything as it was and stops looking at further
                            // nodes.
                            return;
                        }
                    }
                }
            }
            else //left click right mouse --draw node
            {
                // A left click inside an existing node's square does nothing.
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Point node = n1.Center;
                    bool Check1 = CheckIsNode(FreeNode, node, RADIUS_NODE);
                    if (Check1)
                    {
                        return;
                    }
                }
                System.Windows.MessageBoxResult resultAdd = System.Windows.MessageBox.Show("Do You Want To Add This Node?", "Add Node", System.Windows.MessageBoxButton.OKCancel);
                if (resultAdd == MessageBoxResult.OK)
                {
                    AddNode(FreeNode, gGrpBlueNode);
                    TextBlock textletter = new TextBlock();
                    textletter.Text = stt.ToString();
                    textletter.FontSize = 17;
                    textletter.Foreground = new SolidColorBrush(Colors.Red);
                    Canvas.SetLeft(textletter, FreeNode.X - 12.5);
                    Canvas.SetTop(textletter, FreeNode.Y - 37.5);
                    this.Children.Add(textletter);
                    NodeNo.Add(textletter);
                    // stt > 1 means a node existed before this one, so the second-last and last
                    // ellipses are joined by a line.
                    if (stt > 1)
                    {
                        int lastnode = gGrpBlueNode.Children.Count;
                        EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[lastnode - 2];
                        Point node1 = n1.Center;
                        n1 = (EllipseGeometry)gGrpBlueNode.Children[lastnode - 1];
                        Point node2 = n1.Center;
                        DrawLine(node1, node2, gGrpCurverLine);
                    }
                    stt += 1;
                }
            }
            // Reached when the branches above did not return. For each route segment whose line
            // lies within RADIUS_NODE of the click across its direction, the click is snapped onto
            // that line and CheckFreeNodes decides whether a node fits there; the margins depend
            // on whether the segment is first, last or in between.
            if (gGrpLine.Children.Count > 0)
            {
                for (int i = 0; i < gGrpLine.Children.Count; i++)
                {
                    LineGeometry n1 = (LineGeometry)gGrpLine.Children[i];
                    if (IsVerticalLine(n1))
                    {
                        // Only the cross-axis distance is tested here; CheckFreeNodes checks that
                        // the point lies within the segment's length.
                        if (FreeNode.X < n1.EndPoint.X + nodeRadius && FreeNode.X > n1.EndPoint.X - nodeRadius)
                        {
                            FreeNode.X = n1.EndPoint.X;
                            if (i == 0)
                            {
                                if (CheckFreeNodes(n1, FreeNode, nodeStart, nodeFreeRedius))
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else if (i == gGrpLine.Children.Count - 1 && i > 0)
                            {
                                if (CheckFreeNodes(n1, FreeNode, nodeFreeRedius, nodeEnd))
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else
                            {
                                if (CheckFreeNodes(n1, FreeNode, nodeFreeRedius, nodeFreeRedius))
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (FreeNode.Y < n1.EndPoint.Y + nodeRadius && FreeNode.Y > n1.EndPoint.Y - nodeRadius)
                        {
                            FreeNode.Y = n1.EndPoint.Y;
                            if (i == 0)
                            {
                                if (CheckFreeNodes(n1, FreeNode, nodeStart, nodeFreeRedius))
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else if (i == gGrpLine.Children.Count - 1 && i > 0)
                            {
                                if (CheckFreeNodes(n1, FreeNode, nodeFreeRedius, nodeEnd))
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                            else
                            {
                                if (CheckFreeNodes(n1, FreeNode, nodeFreeRedius, nodeFreeRedius))
                                {
                                    AddNode(FreeNode, gGrpBlueNode);
                                }
                            }
                        }
                    }
                }
            }


        }
        /// <summary>
        /// Accepts a position on a segment only if it lies between the segment's ends less the two
        /// margins and is not within DISTANCE_FREE_NODES of an existing node on the same row or
        /// column. Example: segment (0,0)-(500,0) with margins 30 and 155 lets X from 30 to 345
        /// through; with a node at (200,0), X 230 lies between 160 and 240 and is refused, while X
        /// 250 is accepted.
        /// </summary>
        public bool CheckFreeNodes(LineGeometry lineNode, Point Freenode, double radiusStart, double radiusEnd)
        {
            double nodeFreeRedius = DISTANCE_FREE_NODES;
            double nodeRadius = RADIUS_NODE;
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
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Point node = n1.Center;
                    // Existing nodes that share neither X nor Y with the new point are not
                    // checked.
                    if (Freenode.X == node.X)
                    {
                        if (CheckIsNode(Freenode, node, nodeRadius))
                        {
                            return false;
                        }
                        if (Freenode.Y < node.Y + nodeFreeRedius && Freenode.Y > node.Y - nodeFreeRedius)
                        {
                            return false;
                        }
                    }
                    else if (Freenode.Y == node.Y)
                    {
                        if (CheckIsNode(Freenode, node, nodeRadius))
                        {
                            return false;
                        }
                        if (Freenode.X < node.X + nodeFreeRedius && Freenode.X > node.X - nodeFreeRedius)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// A square test, not a circle: true when both coordinates are strictly within radiusNode
        /// of the node. Example: node (100,100), radius 25: (124,124) is inside although beyond the
        /// circle, while (125,100) is outside.
        /// </summary>
        public bool CheckIsNode(Point FreeNode, Point Node, double radiusNode)
        {
            if (FreeNode.X < Node.X + radiusNode && FreeNode.X > Node.X - radiusNode &&
            FreeNode.Y < Node.Y + radiusNode && FreeNode.Y > Node.Y - radiusNode)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region HANDLE ROUTE INFORMATION

        /// <summary>
        /// Rebuilds the list as start point, then every blue node, then the goal point, all with
        /// empty modes. When blue nodes exist it reads the first segment of gGrpNewLine and the
        /// first and last segments of gGrpLine, so both groups must be non-empty.
        /// </summary>
        public void InitNodeInfo_List()
        {
            NodeInfo_List = new List<NodeInfo>();
            if (gGrpBlueNode.Children.Count > 0)
            {
                LineGeometry lineGeometry = (LineGeometry)gGrpNewLine.Children[0];
                Point point = lineGeometry.StartPoint;
                NodeInfo n0 = new NodeInfo();
                n0.X = point.X;
                n0.Y = point.Y;
                n0.Mode1 = "";
                n0.Mode2 = "";
                n0.Mode3 = "";
                NodeInfo_List.Add(n0);
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    EllipseGeometry ellipseGeometry = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Point point2 = ellipseGeometry.Center;
                    NodeInfo n1 = new NodeInfo();
                    n1.X = point2.X;
                    n1.Y = point2.Y;
                    n1.Mode1 = "";
                    n1.Mode2 = "";
                    n1.Mode3 = "";
                    NodeInfo_List.Add(n1);
                }
                lineGeometry = (LineGeometry)gGrpLine.Children[gGrpLine.Children.Count - 1];
                Point point1 = lineGeometry.EndPoint;
                NodeInfo n2 = new NodeInfo();
                n2.X = point1.X;
                n2.Y = point1.Y;
                n2.Mode1 = "";
                n2.Mode2 = "";
                n2.Mode3 = "";
                NodeInfo_List.Add(n2);

                lineGeometry = (LineGeometry)gGrpLine.Children[0];
                Point point2_0 = lineGeometry.StartPoint;
                Point point2_1 = lineGeometry.EndPoint;
                // When the nodes came from SetAutoNodes, those on the first segment were generated
                // from its corner end back toward the start, so the leading run of entries on the
                // first segment's line is reversed to list them from the start outward. Example:
                // first segment on Y 0 with nodes at X 430, 330, 230, 130 becomes 130, 230, 330,
                // 430.
                List<NodeInfo> temp = new List<NodeInfo>();
                if (point2_0.X == point2_1.X)
                {
                    for (int i = 1; i < NodeInfo_List.Count; i++)
                    {
                        if (NodeInfo_List[i].X == point2_1.X) temp.Add(NodeInfo_List[i]);
                        else break;
                    }
                }
                if (point2_0.Y == point2_1.Y)
                {
                    for (int i = 1; i < NodeInfo_List.Count; i++)
                    {
                        if (NodeInfo_List[i].Y == point2_1.Y) temp.Add(NodeInfo_List[i]);
                        else break;
                    }
                }
                for (int i = 0; i < temp.Count; i++)
                {
                    NodeInfo_List[i + 1] = temp[temp.Count - 1 - i];
                }
            }
        }

        /// <summary>
        /// save node edited
        /// </summary>
        public void SaveChanged(double x, double y, string st1, string st2, string st3)
        {
            for (int i = 0; i < this.NodeInfo_List.Count; i++)
            {
                NodeInfo node;
                node = new NodeInfo();
                node = this.NodeInfo_List[i];
                if (node.X == x && node.Y == y)
                {
                    node.Mode1 = st1;
                    node.Mode2 = st2;
                    node.Mode3 = st3;
                    this.NodeInfo_List[i] = node;
                    return;
                }
            }
        }
        /// <summary>
        /// Clears the route grid and writes one block per entry: S, G or the index in column 0 and
        /// the coordinates in column 1, then one row per mode item. An item keyed "Mode" becomes
        /// the distance to the next entry in mm, 0 at the goal; any other item prints as "key
        /// value", so it needs a ':' or reading part [1] fails.
        /// </summary>
        public void DspRouteInfo()
        {
            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.Children.Clear();
            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.RowDefinitions.Clear();
            if (NodeInfo_List.Count != 0)
            {
                int RowIdx = 0;// row index;
                string label_cont = "";
                for (int i = 0; i < NodeInfo_List.Count; i++)
                {
                    NodeInfo node;
                    node = new NodeInfo();
                    node = NodeInfo_List[i];
                    if (i == 0)
                    {
                        label_cont = "S";
                    }
                    else if (i == NodeInfo_List.Count - 1)
                    {
                        label_cont = "G";
                    }
                    else
                    {
                        label_cont = i.ToString();
                    }
                    AddLabeltoGrid(RowIdx, 0, label_cont);
                    label_cont = node.X + ", " + node.Y;//point infomation
                    AddLabeltoGrid(RowIdx, 1, label_cont);
                    char deler = '_';
                    string[] split;
                    if (node.Mode1 != "" && node.Mode1 != null)
                    {
                        deler = '_';
                        // Example: Mode1 "Mode:1_Speed:3" on an entry 2 units in X from the next
                        // gives the rows "MOVE 200mm" and "Speed 3".
                        foreach (string i1 in node.Mode1.Split(deler))
                        {
                            RowIdx++;
                            deler = ':';
                            if (i1.Split(deler)[0] == "Mode")
                            {
                                double distance = 0;
                                if (i == NodeInfo_List.Count - 1)
                                {
                                    distance = 0;
                                }
                                else
                                {
                                    distance = DistanceCalculate(NodeInfo_List[i].X, NodeInfo_List[i].Y,
                                                                 NodeInfo_List[i + 1].X, NodeInfo_List[i + 1].Y);
                                }
                                label_cont = "MOVE " + distance + "mm";
                            }
                            else
                            {
                                label_cont = i1.Split(deler)[0] + " " + i1.Split(deler)[1];
                            }
                            AddLabeltoGrid(RowIdx, 1, label_cont);
                        }
                    }
                    if (node.Mode2 != "" && node.Mode2 != null)
                    {
                        deler = '_';
                        foreach (string i1 in node.Mode2.Split(deler))
                        {
                            RowIdx++;
                            deler = ':';
                            if (i1.Split(deler)[0] == "Mode")
                            {
                                double distance = 0;
                                if (i == NodeInfo_List.Count - 1)
                                {
                                    distance = 0;
                                }
                                else
                                {
                                    distance = DistanceCalculate(NodeInfo_List[i].X, NodeInfo_List[i].Y,
                                                                 NodeInfo_List[i + 1].X, NodeInfo_List[i + 1].Y);
                                }
                                label_cont = "MOVE " + distance + "mm";
                            }
                            else
                            {
                                label_cont = i1.Split(deler)[0] + " " + i1.Split(deler)[1];
                            }
                            AddLabeltoGrid(RowIdx, 1, label_cont);
                        }
                    }
                    if (node.Mode3 != "" && node.Mode3 != null)
                    {
                        deler = '_';
                        foreach (string i1 in node.Mode3.Split(deler))
                        {
                            RowIdx++;
                            deler = ':';
                            if (i1.Split(deler)[0] == "Mode")
                            {
                                double distance = 0;
                                if (i == NodeInfo_List.Count - 1)
                                {
                                    distance = 0;
                                }
                                else
                                {
                                    distance = DistanceCalculate(NodeInfo_List[i].X, NodeInfo_List[i].Y,
                                                                 NodeInfo_List[i + 1].X, NodeInfo_List[i + 1].Y);
                                }
                                label_cont = "MOVE " + distance + "mm";
                            }
                            else
                            {
                                label_cont = i1.Split(deler)[0] + " " + i1.Split(deler)[1];
                            }

                            
                            AddLabeltoGrid(RowIdx, 1, label_cont);
                        }
                    }
                    // Moves past the last row this entry used, so the next entry starts on a fresh
                    // row.
                    RowIdx++; //break every point
                }
            }
        }
        /// <summary>
        /// Only axis-aligned pairs get a distance; a diagonal pair gives 0. Example: (1,2) and
        /// (1,5) give 3 × 100 = 300.
        /// </summary>
        public double DistanceCalculate(double _X1, double _Y1, double _X2, double _Y2)
        {
            double result = 0;
            if (_X1 == _X2)
            {
                result = Math.Abs(_Y1 - _Y2) * DISTANCE_RATIO;
            }
            else if (_Y1 == _Y2)
            {
                result = Math.Abs(_X1 - _X2) * DISTANCE_RATIO;
            }
            return result;
        }
        /// <summary>
        /// Adds row definitions until RowIdx exists, then appends a bordered label at that cell;
        /// labels are not removed here, so callers clear the grid first.
        /// </summary>
        public void AddLabeltoGrid(int RowIdx, int ColIdx, string Content)
        {
            while (((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.RowDefinitions.Count <= RowIdx)                  //One row per index
            {
                RowDefinition rowDef1 = new RowDefinition();
                ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.RowDefinitions.Add(rowDef1);
            }

            // Add Name
            Label namel = new Label();
            namel.Content = Content;
            namel.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            namel.Foreground = new SolidColorBrush(Colors.Black);
            namel.Background = new SolidColorBrush(Colors.White);
            namel.BorderBrush = new SolidColorBrush(Colors.LightGray);
            namel.BorderThickness = new Thickness(1);

            Grid.SetRow(namel, RowIdx);
            Grid.SetColumn(namel, ColIdx);
            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.Children.Add(namel);

        }

        #endregion

        #region CREATE POINT

        /// <summary>
        /// Does nothing once the goal is reached; otherwise stops route drawing and creates the
        /// goal button once, at a fixed position.
        /// </summary>
        public void CreateGoalPoint()
        {
            if (isGoalDrawRoute)
            {
                return;
            }
            isStartDrawRoute = false;
            if (_goalPoint == null)
            {
                _goalPoint = new ucStartEndButton();
                _goalPoint.btnWidth = NodeSchedule_X;
                _goalPoint.btnHeight = NodeSchedule_X;
                _goalPoint.buttText = "G";
                Canvas.SetLeft(_goalPoint, 675);
                Canvas.SetTop(_goalPoint, 75);
                this.Children.Add(_goalPoint);
            }
        }
        /// <summary>
        /// Same as CreateGoalPoint for the start button.
        /// </summary>
        public void CreateStartPoint()
        {
            if (isGoalDrawRoute)
            {
                return;
            }
            isStartDrawRoute = false;
            if (_startPoint == null)
            {
                _startPoint = new ucStartEndButton();
                _startPoint.btnWidth = NodeSchedule_X;
                _startPoint.btnHeight = NodeSchedule_X;
                _startPoint.buttText = "S";
                Canvas.SetLeft(_startPoint, 75);
                Canvas.SetTop(_startPoint, 675);
                this.Children.Add(_startPoint);
            }
        }

        #endregion

        #region NEW GEOMETRY

        /// <summary>
        /// Free-node editing variant: a right click deletes the node under it through DeleteNode
        /// after confirmation, a left click on a node opens its editor, and a left click elsewhere
        /// adds a numbered node joined by a line to the previous one, then appends its mode entry
        /// and refreshes the route grid.
        /// </summary>
        public void NewSetFreeNodes(Point FreeNode, bool RightClick)
        {
            double nodeRadius = RADIUS_NODE;
            bool isNodeFound = false;

            if (RightClick) //right click right mouse --delete node
            {
                if (gGrpBlueNode.Children.Count > 0)
                {
                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[i];
                        Point node = n1.Center;
                        if (FreeNode.X == node.X)
                        {
                            if (CheckIsNode(FreeNode, node, nodeRadius))
                            {
                                isNodeFound = true;
                            }
                        }
                        else
                        {
                            if (CheckIsNode(FreeNode, node, nodeRadius))
                            {
                                isNodeFound = true;
                            }
                        }
                        if (isNodeFound)
                        {
                            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("Do You Delete This Node?", "Delete Node", System.Windows.MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                DeleteNode(i);
                                return;
                            }
                            return;
                        }
                    }
                }
            }
            else //left click right mouse --draw node
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Point node = n1.Center;
                    bool Check1 = CheckIsNode(FreeNode, node, RADIUS_NODE);
                    if (Check1)
                    {
                        NewEditNode(node);
                        NewDspRouteInfo();
                        return;
                    }
                }
                System.Windows.MessageBoxResult resultAdd = System.Windows.MessageBox.Show("Do You Want To Add This Node?", "Add Node", System.Windows.MessageBoxButton.OKCancel);
                if (resultAdd == MessageBoxResult.OK)
                {
                    AddNode(FreeNode, gGrpBlueNode);

                    TextBlock textletter = new TextBlock();
                    textletter.Text = stt.ToString();
                    textletter.FontSize = 35;
                    textletter.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    textletter.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    textletter.Foreground = new SolidColorBrush(Colors.Red);
                    Canvas.SetLeft(textletter, FreeNode.X - 12.5);
                    Canvas.SetTop(textletter, FreeNode.Y - 37.5);
                    this.Children.Add(textletter);
                    NodeNo.Add(textletter);
                    if (stt > 1)
                    {
                        int lastnode = gGrpBlueNode.Children.Count;
                        EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[lastnode - 2];
                        Point node1 = n1.Center;
                        n1 = (EllipseGeometry)gGrpBlueNode.Children[lastnode - 1];
                        Point node2 = n1.Center;

                        DrawLine(node1, node2, gGrpNewLine);

                        // pBlueNode and the labels are removed and added again after the new line
                        // so they are drawn above it; the loops read NodeNo[0..lastnode-1], so
                        // NodeNo must hold a label per node.
                        this.Children.Remove(pBlueNode);
                        for (int i = 0; i < lastnode; i++)
                        {
                            this.Children.Remove(NodeNo[i]);
                        }
                        this.Children.Add(pBlueNode);
                        for (int i = 0; i < lastnode; i++)
                        {
                            this.Children.Add(NodeNo[i]);
                        }
                    }
                    stt += 1;
                    NewInitNodeInfo_List();
                    NewDspRouteInfo();
                }
            }
        }

        /// <summary>
        /// Removes node i and its entries from every index-aligned list. The last node only loses
        /// its final connecting line; any other node makes all lines be rebuilt from the remaining
        /// ellipses.
        /// </summary>
        public void DeleteNode(int i)
        {
            LineGeometry lineGeometry = new LineGeometry();
            if (i == gGrpBlueNode.Children.Count - 1)
            {
                if (gGrpNewLine.Children.Count > 0)
                {
                    // With n nodes there are n-1 lines, and the last one, index i-1, ends at node
                    // i.
                    gGrpNewLine.Children.RemoveAt(i - 1);
                }
                ucNode _ucNode = new ucNode();
                _ucNode = ucNode_Lst[i];
                this.Children.Remove(_ucNode);
                ucNode_Lst.RemoveAt(i);
                gGrpBlueNode.Children.RemoveAt(i);
            }
            else
            {
                gGrpNewLine.Children.Clear();
                this.Children.Remove(pNewLine);
                gGrpBlueNode.Children.RemoveAt(i);
                for (int j = 0; j < gGrpBlueNode.Children.Count - 1; j++)
                {
                    EllipseGeometry en1 = (EllipseGeometry)gGrpBlueNode.Children[j];
                    Point point1 = en1.Center;
                    en1 = (EllipseGeometry)gGrpBlueNode.Children[j + 1];
                    Point point2 = en1.Center;
                    DrawLine(point1, point2, gGrpNewLine);
                }
                this.Children.Add(pNewLine);
                // Each later control takes the number of the one before it, then control i is
                // removed, so the numbers stay consecutive. Example: labels 1,2,3,4, deleting
                // index 1 sets control 3 to "3" and control 2 to "2", leaving 1,2,3.
                for (int j = ucNode_Lst.Count - 1; j > i; j--)
                {
                    ucNode_Lst[j].txtNode = ucNode_Lst[j - 1].txtNode;
                }
                this.Children.Remove(ucNode_Lst[i]);
                ucNode_Lst.RemoveAt(i);
                for (int j = 0; j < ucNode_Lst.Count; j++)
                {
                    this.Children.Remove(ucNode_Lst[j]);
                    this.Children.Add(ucNode_Lst[j]);
                }
            }
            // Lst_Node_tmp and NewNodeInfo_List must hold an entry at i, as they are kept aligned
            // with the ellipses.
            Lst_Node_tmp.RemoveAt(i);
            NewNodeInfo_List.RemoveAt(i);
            NewDspRouteInfo();
            stt -= 1;
        }

        /// <summary>
        /// Rebuilds the line between each pair of consecutive ellipses, none for zero or one node,
        /// re-adds the line Path and then every control so the controls are drawn above the lines,
        /// and rewrites the vehicle model.
        /// </summary>
        public void ReDrawAllNode()
        {
            LineGeometry lineGeometry = new LineGeometry();
            gGrpNewLine.Children.Clear();
            this.Children.Remove(pNewLine);
            for (int j = 0; j < gGrpBlueNode.Children.Count - 1; j++)
            {
                EllipseGeometry en1 = (EllipseGeometry)gGrpBlueNode.Children[j];
                Point point1 = en1.Center;
                en1 = (EllipseGeometry)gGrpBlueNode.Children[j + 1];
                Point point2 = en1.Center;
                DrawLine(point1, point2, gGrpNewLine);
            }
            this.Children.Add(pNewLine);
            for (int j = 0; j < ucNode_Lst.Count; j++)
            {
                this.Children.Remove(ucNode_Lst[j]);
                this.Children.Add(ucNode_Lst[j]);
            }
            CreateVehicleNode();
        }


        /// <summary>
        /// Appends an empty mode entry for the last ellipse only, so it has to follow an append to
        /// gGrpBlueNode; insertions add their own entry at the right index instead.
        /// </summary>
        public void NewInitNodeInfo_List()
        {
            if (gGrpBlueNode.Children.Count > 0)
            {
                int Lastnode = gGrpBlueNode.Children.Count - 1;
                Point point;
                EllipseGeometry node = (EllipseGeometry)gGrpBlueNode.Children[Lastnode];
                point = node.Center;
                NewNodeInfo n = new NewNodeInfo();
                n.X = point.X;
                n.Y = point.Y;
                n.Mode = "";
                NewNodeInfo_List.Add(n);
            }
        }

        /// <summary>
        /// Opens the node editor for the first node whose square contains the point. The point is
        /// snapped to the exact centre because stored vehicle points are matched by exact
        /// coordinates; their info entries are copied into the dialog, and after it closes the
        /// dialog's list replaces Lst_Node_tmp[i] and the model is rewritten.
        /// </summary>
        public void NewEditNode(Point node_edited)
        {
            EllipseGeometry ellipseGeometry;
            Point point;
            double nodeRadius = RADIUS_NODE;
            bool Check = false;
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    ellipseGeometry = (EllipseGeometry)gGrpBlueNode.Children[i];
                    point = ellipseGeometry.Center;
                    if (CheckIsNode(node_edited, point, nodeRadius))
                    {
                        Check = true;
                    }
                    if (Check)
                    {
                        node_edited.X = point.X;
                        node_edited.Y = point.Y;
                        EditNodeWindow map_Edt1 = new EditNodeWindow();

                        List<ListNodeInfo> NodeInf_tmp_List = new List<ListNodeInfo>();
                        // Reads the current vehicle entry, so VehicleIndex has to name an existing
                        // entry here.
                        if (VehicleModel.VehicleModelList[VehicleIndex].pointMapList.Count > 0)
                        {
                            for (int i1 = 0; i1 < VehicleModel.VehicleModelList[VehicleIndex].pointMapList.Count; i1++)
                            {
                                double X1 = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].pointMap_X;
                                double Y1 = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].pointMap_Y;
                                if (node_edited.X == X1 && node_edited.Y == Y1)
                                {
                                    if (VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].ListNodeInfo.Count > 0)
                                    {
                                        for (int j = 0; j < VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].ListNodeInfo.Count; j++)
                                        {
                                            ListNodeInfo node_infro = new ListNodeInfo();
                                            node_infro.Mode = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].ListNodeInfo[j].Mode;
                                            node_infro.Speed = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].ListNodeInfo[j].Speed;
                                            node_infro.Angle = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].ListNodeInfo[j].Angle;
                                            node_infro.Height = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].ListNodeInfo[j].Height;
                                            node_infro.ModeSelected = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i1].ListNodeInfo[j].ModeSelected;
                                            NodeInf_tmp_List.Add(node_infro);
                                        }
                                        map_Edt1.NodeInf_List = NodeInf_tmp_List;
                                    }
                                }
                            }
                        }

                        // ShowDialog blocks until the editor closes.
                        map_Edt1.ShowDialog();
                        string _txtMode = map_Edt1._txtMode;
                        List<ListNodeInfo> NodeInf_List = map_Edt1.NodeInf_List;
                        Lst_Node_tmp[i].NodeInfo_tmp.Clear(); 
                        for (int i1 = 0; i1 < NodeInf_List.Count; i1++)
                        {
                            ListNodeInfo node_tmp1 = new ListNodeInfo();
                            node_tmp1 = NodeInf_List[i1];
                            Lst_Node_tmp[i].NodeInfo_tmp.Add(node_tmp1);
                        }
                        CreateVehicleNode();

                        bool _ExitFlg = map_Edt1._ExitFlg;
                        // The mode text is saved only when the dialog did not report an exit; the
                        // info entries above are copied either way.
                        if (_ExitFlg == false)
                        {
                            NewSaveChanged(node_edited.X, node_edited.Y, _txtMode);
                        }
                        return;
                    }
                }
            }
        }

        #endregion

        #region -- SAVE SPEED OF NODE --

        /// <summary>
        /// Stores the mode on the first entry at exactly (x, y); with no match nothing changes.
        /// </summary>
        public void NewSaveChanged(double x, double y, string st)
        {
            for (int i = 0; i < this.NewNodeInfo_List.Count; i++)
            {
                NewNodeInfo node;
                node = new NewNodeInfo();
                node = this.NewNodeInfo_List[i];
                if (node.X == x && node.Y == y)
                {
                    node.Mode = st;
                    this.NewNodeInfo_List[i] = node;
                    return;
                }
            }
        }

        #endregion


        #region -- DISPLAY ROUTE INFORMATION --

        /// <summary>
        /// Clears the route grid and writes each node as its number with "LAT x", then "LOC y" on
        /// the next row, then one "SPD" row per info entry with a non-zero speed. Example: a node
        /// with entries of speed 0 and 5 uses three rows, the last showing "SPD 5 Km/h".
        /// </summary>
        public void NewDspRouteInfo()
        {
            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.Children.Clear();
            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.RowDefinitions.Clear();
            int RowIdx = 0;// row index;
            string label_cont = "";

            if (Lst_Node_tmp.Count != 0)
            {
                for (int i = 0; i < Lst_Node_tmp.Count; i++)
                {
                    label_cont = (i + 1).ToString();
                    AddLabeltoGrid(RowIdx, 0, label_cont);

                    label_cont = ("LAT " + Lst_Node_tmp[i].pointMap_X);
                    AddLabeltoGrid(RowIdx, 1, label_cont);

                    RowIdx = RowIdx + 1;
                    label_cont = ("LOC " + Lst_Node_tmp[i].pointMap_Y);
                    AddLabeltoGrid(RowIdx, 1, label_cont);
                    if (Lst_Node_tmp[i].NodeInfo_tmp.Count != 0)
                    {
                        foreach (ListNodeInfo node_nodeinfo in Lst_Node_tmp[i].NodeInfo_tmp)
                        {
                            if (node_nodeinfo.Speed != 0)
                            {
                                RowIdx++;
                                label_cont = "SPD " + node_nodeinfo.Speed + " Km/h";
                                AddLabeltoGrid(RowIdx, 1, label_cont);
                            }
                        }
                    }

                    RowIdx++; //break every point
                }
            }
        }

        #endregion

        #region EDIT-DELETE-NEW GEOMOTRY 

        /// <summary>
        /// Check to delete node
        /// </summary>
        private void execDeleteNode(Point FreeNode)
        {
            double nodeRadius = RADIUS_NODE;

            if (this.gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < this.gGrpBlueNode.Children.Count; i++)
                {
                    EllipseGeometry n1 = (EllipseGeometry)this.gGrpBlueNode.Children[i];
                    Point node = n1.Center;
                    // Both branches do the same, so the X comparison does not change which node is
                    // found.
                    if (FreeNode.X == node.X)
                    {
                        if (CheckIsNode(FreeNode, node, nodeRadius))
                        {
                            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("Do You Delete This Node?", "Delete Node", System.Windows.MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                DeleteNode(i);
                                SetScheduleRoute();
                                return;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (CheckIsNode(FreeNode, node, nodeRadius))
                        {
                            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show("Do You Delete This Node?", "Delete Node", System.Windows.MessageBoxButton.OKCancel);
                            if (result == MessageBoxResult.OK)
                            {
                                DeleteNode(i);
                                SetScheduleRoute();
                                return;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check to edit node
        /// </summary>
        private void execEditNode(Point FreeNode)
        {
            EllipseGeometry node;
            Point point;
            for (int i = 0; i < this.gGrpBlueNode.Children.Count; i++)
            {
                node = (EllipseGeometry)this.gGrpBlueNode.Children[i];
                point = node.Center;
                bool Check1 = CheckIsNode(FreeNode, point, RADIUS_NODE);
                if (Check1)
                {
                    NewEditNode(point);
                    NewDspRouteInfo();
                    return;
                }
            }
        }

        /// <summary>
        /// Check to create node
        /// </summary>
        private void execCreateNode(Point FreeNode)
        {
            bool Check = false;
            string name_Node = "";
            if (gGrpNewLine.Children.Count > 0)
            {
                for (int j = 0; j < gGrpNewLine.Children.Count; j++) //check line
                {
                    LineGeometry n1 = (LineGeometry)gGrpNewLine.Children[j];
                    Point line1 = n1.StartPoint;
                    Point line2 = n1.EndPoint;
                    // Lines are tested in order and the first one near the click decides;
                    // cancelling the dialog returns without appending a node either.
                    bool check1 = this.PointInLine(FreeNode, line1, line2, 17);
                    if (check1)
                    {
                        AddNodeView map_Edt1 = new AddNodeView();
                        map_Edt1.ShowDialog();

                        Check = map_Edt1.CreateNodeFlag;
                        name_Node = map_Edt1.NameNode;
                        if (Check)
                        {
                            // The click is moved onto the line, and the node goes in at index j+1,
                            // between the two nodes line j joins, in every index-aligned list.
                            Point newNodePoint = ConvertNodeinLine(FreeNode, line1, line2);
                            FreeNode = newNodePoint;

                            CreateMapNode(FreeNode, j + 1, ColorNode_Insert, name_Node);

                            gGrpBlueNode.Children.Insert(j + 1,new EllipseGeometry(FreeNode, RADIUS_NODE, RADIUS_NODE));

                            SetLoc_NodeInfoList(FreeNode, j + 1);

                            // The schedule is rebuilt before ReDrawAllNode because ReDrawAllNode
                            // rewrites the model, which reads the schedule ellipse at each node's
                            // index.
                            SetScheduleRoute();

                            // Recorded as inserted so the node keeps ColorNode_Insert when saved
                            // and reloaded.
                            ListIndexNodeInsert indexInsert = new ListIndexNodeInsert();
                            indexInsert.X = FreeNode.X;
                            indexInsert.Y = FreeNode.Y;
                            IndexNodeInsert_List.Add(indexInsert);

                            ListNameNode nameNode = new ListNameNode();
                            nameNode.X = FreeNode.X;
                            nameNode.Y = FreeNode.Y;
                            nameNode.nameNode = name_Node;
                            NameNode_List.Add(nameNode);

                            // Numbers every control 1..n again after the insertion and moves them
                            // above the lines.
                            for (int j1 = 0; j1 < ucNode_Lst.Count; j1++)
                            {
                                ucNode_Lst[j1].txtNode = (j1 + 1).ToString().Trim();
                                this.Children.Remove(ucNode_Lst[j1]);
                                this.Children.Add(ucNode_Lst[j1]);
                            }
                            ReDrawAllNode();
                            stt += 1;
                            NewNodeInfo newInfo = new NewNodeInfo();                        //Mode entry of the inserted node, at its index
                            newInfo.X = FreeNode.X;
                            newInfo.Y = FreeNode.Y;
                            newInfo.Mode = "";
                            NewNodeInfo_List.Insert(j + 1, newInfo);
                            NewDspRouteInfo();
                            return;
                        }
                        return;
                    }
                }
            }

            // Appended node: it goes after the last one in every list.
            if (readMapFan == true)
            {
                CreateMapNode(FreeNode, gGrpBlueNode.Children.Count, ColorNode_Add, name_Node);

                ListNameNode nameNode = new ListNameNode();
                nameNode.X = FreeNode.X;
                nameNode.Y = FreeNode.Y;
                nameNode.nameNode = name_Node;
                NameNode_List.Add(nameNode);

                gGrpBlueNode.Children.Insert(gGrpBlueNode.Children.Count, new EllipseGeometry(FreeNode, RADIUS_NODE, RADIUS_NODE));
                SetLoc_NodeInfoList(FreeNode, gGrpBlueNode.Children.Count - 1);

                // The schedule is rebuilt at once so gGrpScheduleNode has an ellipse for the new
                // node before a later CreateVehicleNode reads it.
                SetScheduleRoute();
                // With an earlier node present, every connecting line is redrawn and the controls
                // are renumbered and put above them.
                if (stt > 1)
                {
                    gGrpNewLine.Children.Clear();
                    this.Children.Remove(pNewLine);
                    for (int j = 0; j < gGrpBlueNode.Children.Count - 1; j++)
                    {
                        EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[j];
                        Point node1 = n1.Center;
                        n1 = (EllipseGeometry)gGrpBlueNode.Children[j + 1];
                        Point node2 = n1.Center;
                        DrawLine(node1, node2, gGrpNewLine);
                    }
                    this.Children.Add(pNewLine);

                    for (int j = 0; j < ucNode_Lst.Count; j++)
                    {
                        ucNode_Lst[j].txtNode = (j + 1).ToString().Trim();
                        this.Children.Remove(ucNode_Lst[j]);
                        this.Children.Add(ucNode_Lst[j]);
                    }
                }
                stt += 1;
                // Appends the mode entry for the new last node.
                NewInitNodeInfo_List();
                NewDspRouteInfo();
            }
            else
            {
                // Outside file import the user names the node first; cancelling adds nothing.
                AddNodeView map_Edt1 = new AddNodeView();
                map_Edt1.ShowDialog();

                Check = map_Edt1.CreateNodeFlag;
                name_Node = map_Edt1.NameNode;
                if (Check)
                {
                    CreateMapNode(FreeNode, gGrpBlueNode.Children.Count, ColorNode_Add, name_Node);

                    ListNameNode nameNode = new ListNameNode();
                    nameNode.X = FreeNode.X;
                    nameNode.Y = FreeNode.Y;
                    nameNode.nameNode = name_Node;
                    NameNode_List.Add(nameNode);

                    gGrpBlueNode.Children.Insert(gGrpBlueNode.Children.Count, new EllipseGeometry(FreeNode, RADIUS_NODE, RADIUS_NODE));
                    SetLoc_NodeInfoList(FreeNode, gGrpBlueNode.Children.Count - 1);
                    SetScheduleRoute();
                    if (stt > 1)
                    {
                        gGrpNewLine.Children.Clear();
                        this.Children.Remove(pNewLine);

                        for (int j = 0; j < gGrpBlueNode.Children.Count - 1; j++)
                        {

                            EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[j];
                            Point node1 = n1.Center;
                            n1 = (EllipseGeometry)gGrpBlueNode.Children[j + 1];
                            Point node2 = n1.Center;
                            DrawLine(node1, node2, gGrpNewLine);
                        }

                        this.Children.Add(pNewLine);

                        for (int j = 0; j < ucNode_Lst.Count; j++)
                        {
                            ucNode_Lst[j].txtNode = (j + 1).ToString().Trim();
                            this.Children.Remove(ucNode_Lst[j]);
                            this.Children.Add(ucNode_Lst[j]);
                        }
                    }
                    stt += 1;
                    NewInitNodeInfo_List();
                    NewDspRouteInfo();
                }
            }
        }

        /// <summary>
        /// Create ucMap
        /// </summary>
        public void CreateMapNode(Point FreeNode, int stt, string Color, string NameNode)
        {
            ucNode map = new ucNode();
            map.btnWidth = UCNODE_WIDTH;
            map.btnHeight = UCNODE_HEIGHT;
            map.txtNode = (stt + 1).ToString();
            map.coordString = NameNode;
            map.NameNode = NameNode;
            map.fillColor = Color;
            map.IsDragDelta = true;
            Canvas.SetLeft(map, FreeNode.X - UCNODE_SETLEFT);
            Canvas.SetTop(map, FreeNode.Y - UCNODE_SETTOP);
            this.Children.Add(map);
            ucNode_Lst.Insert(stt, map);
        }
        /// <summary>
        /// Inserts the node's coordinates at index stt in Lst_Node_tmp, keeping it aligned with the
        /// ellipses.
        /// </summary>
        public void SetLoc_NodeInfoList(Point FreeNode, int stt)
        {
            Node_tmp node = new Node_tmp();
            node.pointMap_X = FreeNode.X;
            node.pointMap_Y = FreeNode.Y;
            Lst_Node_tmp.Insert(stt, node);
        }

        /// <summary>
        /// Creates one control per ellipse, coloured as inserted when its centre is in
        /// IndexNodeInsert_List and named from NameNode_List; it appends through CreateMapNode, so
        /// ucNode_Lst has to start empty, as GetdataVehicle arranges.
        /// </summary>
        public void BindBlueNode2ucNode()
        {
            string NameNode = "";
            bool isInsert = false;
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    isInsert = false;
                    NameNode = "";
                    EllipseGeometry n1 = (EllipseGeometry)gGrpBlueNode.Children[i];
                    Point node = n1.Center;
                    if (NameNode_List.Count > 0)
                    {
                        for (int j = 0; j < NameNode_List.Count; j++)
                        {
                            if (node.X == NameNode_List[j].X && node.Y == NameNode_List[j].Y)
                            {
                                NameNode = NameNode_List[j].nameNode;
                            }
                        }
                    }
                    if (IndexNodeInsert_List.Count > 0)
                    {
                        for (int j = 0; j < IndexNodeInsert_List.Count; j++)
                        {
                            if (node.X == IndexNodeInsert_List[j].X && node.Y == IndexNodeInsert_List[j].Y)
                            {
                                isInsert = true;
                            }
                        }
                    }
                    if (isInsert)
                    {
                        CreateMapNode(node, i, ColorNode_Insert, NameNode);
                    }
                    else
                    {
                        CreateMapNode(node, i, ColorNode_Add, NameNode);
                    }

                }
            }
        }

        /// <summary>
        /// Moves a clicked point onto a line. For vertical or horizontal lines the cross coordinate
        /// is taken from the line; otherwise the result lies on l1→l2 at the click's distance from
        /// l1, which all four sign branches compute as l1 + d1·(l2 − l1)/d. Example: l1 (0,0), l2
        /// (30,40), d 50; a click at (10,5) has d1 ≈ 11.18, giving about (6.71, 8.94).
        /// </summary>
        public Point ConvertNodeinLine(Point point, Point l1, Point l2)
        {
            Point ConvertP;
            ConvertP = new Point();

            double x1 = 0;
            double y1 = 0;
            double d = 0;
            double d1 = 0;

            d = DistanceTo(l1, l2);
            d1 = DistanceTo(l1, point);
            if (l1.X == l2.X)
            {
                x1 = l1.X;
                y1 = point.Y;
            }
            else if (l1.Y == l2.Y)
            {
                x1 = point.X;
                y1 = l1.Y;
            }
            else
            {

                if (l1.X < l2.X)
                {
                    if (l1.Y < l2.Y)
                    {
                        y1 = l1.Y + d1 * (l2.Y - l1.Y) / d;
                        x1 = l1.X + d1 * (l2.X - l1.X) / d;
                    }
                    else
                    {
                        y1 = l1.Y - d1 * (l1.Y - l2.Y) / d;
                        x1 = l1.X + d1 * (l2.X - l1.X) / d;
                    }
                }
                else
                {
                    if (l1.Y < l2.Y)
                    {
                        y1 = l1.Y + d1 * (l2.Y - l1.Y) / d;
                        x1 = l1.X - d1 * (l1.X - l2.X) / d;
                    }
                    else
                    {
                        y1 = l1.Y - d1 * (l1.Y - l2.Y) / d;
                        x1 = l1.X - d1 * (l1.X - l2.X) / d;
                    }
                }
            }
            ConvertP.X = x1;
            ConvertP.Y = y1;
            return ConvertP;
        }

        /// <summary>
        /// Euclidean distance between the two points.
        /// </summary>
        public static double DistanceTo(Point point1, Point point2)
        {
            double _x = point2.X - point1.X;
            double _y = point2.Y - point1.Y;
            return Math.Sqrt(_x * _x + _y * _y);
        }

        /// <summary>
        /// Check if a Node points Line
        /// </summary>
        public bool PointInLine(Point point, Point l1, Point l2, double radius)
        {
            double distance = 0;
            bool CheckPoint = false;

            if (l1.X < l2.X)
            {
                if (l1.Y < l2.Y)
                {
                    if (point.X > l1.X - radius && point.X < l2.X + radius &&
                    point.Y > l1.Y - radius && point.Y < l2.Y + radius)
                    {
                        CheckPoint = true;
                    }
                }
                else
                {
                    if (point.X > l1.X - radius && point.X < l2.X + radius &&
                    point.Y < l1.Y + radius && point.Y > l2.Y - radius)
                    {
                        CheckPoint = true;
                    }
                }
            }
            else
            {
                if (l1.Y < l2.Y) // Diagonal
                {
                    if (point.X < l1.X + radius && point.X > l2.X - radius &&
                    point.Y > l1.Y - radius && point.Y < l2.Y + radius)
                    {
                        CheckPoint = true;
                    }
                }
                else
                {
                    if (point.X < l1.X + radius && point.X > l2.X - radius &&
                    point.Y < l1.Y + radius && point.Y > l2.Y - radius)
                    {
                        CheckPoint = true;
                    }
                }
            }

            if (CheckPoint == false)
            {
                return false;
            }

            distance = DistanceFromPointToLine(point, l1, l2);
            if (distance > radius)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Perpendicular distance from point to the infinite line through l1 and l2: the absolute
        /// cross product of l2−l1 and l1−point divided by the segment length.
        /// </summary>
        public static double DistanceFromPointToLine(Point point, Point l1, Point l2)
        {
            return Math.Abs((l2.X - l1.X) * (l1.Y - point.Y)
                    - (l1.X - point.X) * (l2.Y - l1.Y))
                    / Math.Sqrt(Math.Pow(l2.X - l1.X, 2) + Math.Pow(l2.Y - l1.Y, 2));
        }

        #endregion

        #region SET SCHEDULE

        /// <summary>
        /// Lays the blue nodes out on scheduleCanvas as a horizontal line at half its height: the
        /// map gaps between consecutive nodes are scaled so their sum fills the width between two
        /// NodeSchedule_X margins, then numbered, non-draggable controls are added. Each run starts
        /// by removing the previous schedule, so the result has one schedule node per blue node.
        /// </summary>
        public void SetScheduleRoute()
        {
            EllipseGeometry ellipseGeometry;
            Point startPoint;
            Point endPoint;
            Point node = new Point();
            double X = NodeSchedule_X;
            double Y = CanvasScheduleHeight / 2;
            double Width = CanvasScheduleWidth - NodeSchedule_X - NodeSchedule_X;


            if (ucScheduleNode_Lst.Count > 0)
            {
                for (int i = 0; i < ucScheduleNode_Lst.Count; i++)
                {
                    ucNode _ucNode = new ucNode();
                    _ucNode = ucScheduleNode_Lst[i];
                    scheduleCanvas.Children.Remove(_ucNode);
                }
                ucScheduleNode_Lst.Clear();
            }
            gGrpScheduleNode.Children.Clear();
            gGrpScheduleLine.Children.Clear();
            if (scheduleCanvas.simulation != null)
            {
                scheduleCanvas.Children.Remove(scheduleCanvas.simulation);
            }
            // Gap between consecutive nodes: the axis difference for aligned pairs, the Euclidean
            // distance otherwise.
            List<double> distantsList = new List<double>();
            if (gGrpBlueNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                {
                    ellipseGeometry = (EllipseGeometry)gGrpBlueNode.Children[i];
                    endPoint = ellipseGeometry.Center;
                    if (i >= 1)
                    {
                        ellipseGeometry = (EllipseGeometry)gGrpBlueNode.Children[i - 1];
                        startPoint = ellipseGeometry.Center;
                        if (startPoint.X == endPoint.X)
                        {
                            double distant = Math.Abs(startPoint.Y - endPoint.Y);
                            distantsList.Add(distant);
                        }
                        else if (startPoint.Y == endPoint.Y)
                        {
                            double distant = Math.Abs(startPoint.X - endPoint.X);
                            distantsList.Add(distant);
                        }
                        else
                        {
                            double _x = endPoint.X - startPoint.X;
                            double _y = endPoint.Y - startPoint.Y;
                            double distant = Math.Sqrt(_x * _x + _y * _y);
                            distantsList.Add(distant);
                        }
                    }

                }
            }
            if (distantsList.Count > 0)
            {
                double distanceSum = 0;
                for (int i = 0; i < distantsList.Count; i++)
                {
                    distanceSum += distantsList[i];
                }
                // Example: gaps 100 and 300 on a 500-wide canvas give Width 400 and sum 400, so
                // the nodes land at X 50, 150 and 450; on a 900-wide canvas the scale is 2 and
                // they land at 50, 250 and 850.
                for (int i = 0; i < distantsList.Count; i++)
                {
                    double distanceRatio = distantsList[i] * (Width / distanceSum);
                    distantsList[i] = distanceRatio;
                }
            }

            if (gGrpBlueNode.Children.Count > 0)
            {
                node.X = X;
                node.Y = Y;
                AddNode(node, gGrpScheduleNode);
            }

            double distanceIndex = X;
            for (int i = 0; i < distantsList.Count; i++)
            {
                node.Y = Y;
                distanceIndex += distantsList[i];
                node.X = distanceIndex;

                AddNode(node, gGrpScheduleNode);
            }
            if (gGrpScheduleNode.Children.Count > 0)
            {
                for (int i = 0; i < gGrpScheduleNode.Children.Count; i++)
                {
                    ellipseGeometry = (EllipseGeometry)gGrpScheduleNode.Children[i];
                    endPoint = ellipseGeometry.Center;
                    if (i > 0)
                    {
                        ellipseGeometry = (EllipseGeometry)gGrpScheduleNode.Children[i - 1];
                        startPoint = ellipseGeometry.Center;
                        // Joins each schedule node to the one before it.
                        DrawLine(endPoint, startPoint, gGrpScheduleLine);
                    }
                    CreateScheduleNode(endPoint, i + 1);

                }
            }
        }

        /// <summary>
        /// Create schedule node
        /// </summary>
        private void CreateScheduleNode(Point point, int indexNode)
        {
            ucNode mapSchedule = new ucNode();
            mapSchedule.btnWidth = UCNODE_WIDTH;
            mapSchedule.btnHeight = UCNODE_HEIGHT;
            mapSchedule.txtNode = indexNode.ToString();
            mapSchedule.IsDragDelta = false;
            Canvas.SetLeft(mapSchedule, (point.X - 17));
            Canvas.SetTop(mapSchedule, (point.Y - 17));
            scheduleCanvas.Children.Add(mapSchedule);
            this.ucScheduleNode_Lst.Add(mapSchedule);
        }

        #endregion

        #region SET TRUCK AND DATA

        /// <summary>
        /// Picks the last entry whose name equals VehicleItem; with no match VehicleIndex becomes
        /// the list count, and with an empty list it is 0, which is also the count.
        /// </summary>
        public void GetIndexVehicle()
        {
            bool Add_New = false;
            if (VehicleModel.VehicleModelList.Count > 0)
            {
                for (int i = 0; i < VehicleModel.VehicleModelList.Count; i++)
                {
                    if (VehicleItem == VehicleModel.VehicleModelList[i].VehicleName)
                    {
                        VehicleIndex = i;
                        Add_New = true;
                    }
                }
                if (Add_New == false)
                {
                    VehicleIndex = VehicleModel.VehicleModelList.Count;
                }
            }
            else
            {
                VehicleIndex = 0;
            }
        }
        /// <summary>
        /// Reloads the canvas from the selected vehicle: when the model has entries it clears every
        /// node list and rebuilds ellipses, mode entries, insert markers, names, info entries and
        /// schedule ellipses from the stored points, then binds controls, redraws lines, rebuilds
        /// the schedule and refreshes the grid. An unknown vehicle name only clears, and the
        /// ReDrawAllNode call then appends an empty entry for it.
        /// </summary>
        public void GetdataVehicle()
        {
            string nameNode = "";
            GetIndexVehicle();
            if (VehicleModel.VehicleModelList.Count > 0)
            {
                for (int i = 0; i < ucNode_Lst.Count; i++)
                {
                    this.Children.Remove(ucNode_Lst[i]);
                }
                gGrpNewLine.Children.Clear();
                this.Children.Remove(pNewLine);
                ucNode_Lst.Clear();
                Lst_Node_tmp.Clear();
                gGrpBlueNode.Children.Clear();
                gGrpScheduleNode.Children.Clear();
                IndexNodeInsert_List.Clear();
                NameNode_List.Clear();
                NewNodeInfo_List.Clear();
                stt = 1;
                if (VehicleIndex < VehicleModel.VehicleModelList.Count)
                {
                    if (VehicleModel.VehicleModelList[VehicleIndex].pointMapList.Count > 0)
                    {
                        for (int i = 0; i < VehicleModel.VehicleModelList[VehicleIndex].pointMapList.Count; i++)
                        {
                            double X = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].pointMap_X;
                            double Y = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].pointMap_Y;
                            nameNode = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].nameNode;
                            Point point = new Point(X, Y);
                            AddNode(point, gGrpBlueNode);
                            NewInitNodeInfo_List();                                         //Mode entry and number, as for an added node
                            stt += 1;
                            if (VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].color == ColorNode_Insert)
                            {
                                ListIndexNodeInsert indexInsert = new ListIndexNodeInsert();
                                indexInsert.X = X;
                                indexInsert.Y = Y;
                                IndexNodeInsert_List.Add(indexInsert);
                            }

                            //Node name
                            ListNameNode nodeName = new ListNameNode();
                            nodeName.X = X;
                            nodeName.Y = Y;
                            nodeName.nameNode = nameNode;
                            NameNode_List.Add(nodeName);

                            Node_tmp node = new Node_tmp();
                            node.pointMap_X = X;
                            node.pointMap_Y = Y;
                            foreach (ListNodeInfo nodeinFo in VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].ListNodeInfo)
                            {
                                node.NodeInfo_tmp.Add(nodeinFo);
                            }
                            Lst_Node_tmp.Add(node);

                            X = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].pointSchedule_X;
                            Y = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].pointSchedule_Y;
                            point = new Point(X, Y);
                            // Stored schedule positions are loaded so that the ReDrawAllNode call
                            // below, which rewrites the model, finds a schedule ellipse for every
                            // node; SetScheduleRoute then recomputes them.
                            AddNode(point, gGrpScheduleNode);
                            nameNode = VehicleModel.VehicleModelList[VehicleIndex].pointMapList[i].nameNode;
                        }
                    }
                }
            }

            BindBlueNode2ucNode();
            ReDrawAllNode();
            SetScheduleRoute();
            NewDspRouteInfo();

        }


        /// <summary>
        /// Writes the canvas nodes into the model: an existing vehicle entry has its point list
        /// cleared and refilled, otherwise a new entry named VehicleItem is appended, and when
        /// VehicleIndex held the old count, as GetIndexVehicle leaves it, it now points at that
        /// entry. Each point gets map and schedule coordinates, insert colour, name and the node's
        /// info entries.
        /// </summary>
        public void CreateVehicleNode()
        {
            EllipseGeometry ellipseGeometry;
            Point node;
            ListNodeInfo node_tmp = new ListNodeInfo(); //node_infor
            VehicleModelList NodeInfo_Temp = new VehicleModelList();

            bool Check = false;
            string nameNode = "";

            if (VehicleModel.VehicleModelList.Count > 0 && VehicleIndex < VehicleModel.VehicleModelList.Count)
            {
                if (VehicleModel.VehicleModelList[VehicleIndex].pointMapList.Count > 0)
                {
                    VehicleModel.VehicleModelList[VehicleIndex].pointMapList.Clear();
                }
                if (gGrpBlueNode.Children.Count > 0)
                {
                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        Check = false;
                        nameNode = "";
                        ellipseGeometry = (EllipseGeometry)gGrpBlueNode.Children[i];
                        node = ellipseGeometry.Center;
                        PointMap pointMap = new PointMap();
                        pointMap.pointMap_X = node.X;
                        pointMap.pointMap_Y = node.Y;
                        // speed_Map starts at 1; in this branch a node with info entries takes the
                        // first entry's Speed instead.
                        pointMap.speed_Map = 1;
                        if (IndexNodeInsert_List.Count > 0)
                        {
                            for (int j = 0; j < IndexNodeInsert_List.Count; j++)
                            {
                                if (node.X == IndexNodeInsert_List[j].X && node.Y == IndexNodeInsert_List[j].Y) Check = true;
                            }
                        }
                        if (Check)
                        {
                            pointMap.color = ColorNode_Insert;
                        }
                        else
                        {
                            pointMap.color = ColorNode_Add;
                        }

                        //Node Name
                        if (NameNode_List.Count > 0)
                        {
                            for (int j = 0; j < NameNode_List.Count; j++)
                            {
                                if (node.X == NameNode_List[j].X && node.Y == NameNode_List[j].Y) nameNode = NameNode_List[j].nameNode;
                            }
                        }
                        pointMap.nameNode = nameNode;

                        // Schedule ellipse i is read for node i, so gGrpScheduleNode must hold at
                        // least as many ellipses as gGrpBlueNode.
                        ellipseGeometry = (EllipseGeometry)gGrpScheduleNode.Children[i];
                        node = ellipseGeometry.Center;
                        pointMap.pointSchedule_X = node.X;
                        pointMap.pointSchedule_Y = node.Y;
                        pointMap.speed_Schedule = 0.2;
                        foreach (ListNodeInfo nodeinFo in Lst_Node_tmp[i].NodeInfo_tmp)
                        {
                            node_tmp = nodeinFo;
                            pointMap.ListNodeInfo.Add(node_tmp);

                            // Assigns the first entry's speed; repeating it per entry gives the
                            // same value.
                            pointMap.speed_Map = Lst_Node_tmp[i].NodeInfo_tmp[0].Speed;
                        }
                        VehicleModel.VehicleModelList[VehicleIndex].pointMapList.Add(pointMap);
                    }
                }
            }
            else
            {
                NodeInfo_Temp.VehicleName = VehicleItem;
                if (gGrpBlueNode.Children.Count > 0)
                {
                    for (int i = 0; i < gGrpBlueNode.Children.Count; i++)
                    {
                        Check = false;
                        nameNode = "";
                        ellipseGeometry = (EllipseGeometry)gGrpBlueNode.Children[i];
                        node = ellipseGeometry.Center;
                        PointMap pointMap = new PointMap();
                        pointMap.pointMap_X = node.X;
                        pointMap.pointMap_Y = node.Y;
                        pointMap.speed_Map = 1;
                        if (IndexNodeInsert_List.Count > 0)
                        {
                            for (int j = 0; j < IndexNodeInsert_List.Count; j++)
                            {
                                if (node.X == IndexNodeInsert_List[j].X && node.Y == IndexNodeInsert_List[j].Y) Check = true;
                            }
                        }
                        if (Check)
                        {
                            pointMap.color = ColorNode_Insert;
                        }
                        else
                        {
                            pointMap.color = ColorNode_Add;
                        }

                        //Node Name
                        if (NameNode_List.Count > 0)
                        {
                            for (int j = 0; j < NameNode_List.Count; j++)
                            {
                                if (node.X == NameNode_List[j].X && node.Y == NameNode_List[j].Y) nameNode = NameNode_List[j].nameNode;
                            }
                        }
                        pointMap.nameNode = nameNode;

                        foreach (ListNodeInfo nodeinFo in Lst_Node_tmp[i].NodeInfo_tmp)
                        {
                            node_tmp = nodeinFo;
                            pointMap.ListNodeInfo.Add(node_tmp);
                        }

                        ellipseGeometry = (EllipseGeometry)gGrpScheduleNode.Children[i];
                        node = ellipseGeometry.Center;
                        pointMap.pointSchedule_X = node.X;
                        pointMap.pointSchedule_Y = node.Y;
                        pointMap.speed_Schedule = 0.2;
                        NodeInfo_Temp.pointMapList.Add(pointMap);
                    }
                }
                VehicleModel.VehicleModelList.Add(NodeInfo_Temp);
            }
        }

        #endregion

        /// <summary>
        /// Imports nodes from a tab-separated file at a path relative to the working directory:
        /// fields 1 and 3 of each line are parsed as X and Y, so every line needs at least four
        /// fields and numbers double.Parse accepts in the current culture. Each point goes through
        /// execCreateNode, so a point near an existing line still brings up the insert dialog.
        /// </summary>
        public void ReadFile()
        {
            Point node;
            string[] readLine = File.ReadAllLines("Mapfan\\MapFan.index");
            foreach (var line in readLine)
            {
                var tabLine = line.Split('\t');
                double x = double.Parse(tabLine[1]);
                double y = double.Parse(tabLine[3]);
                node = new Point(x, y);

                execCreateNode(node);
            }
            SetScheduleRoute();
            ReDrawAllNode2();
            // After the import, new clicks ask for a node name.
            readMapFan = false;
            CreateVehicleNode();
        }

        /// <summary>
        /// Schedule-canvas counterpart of ReDrawAllNode: redraws the lines joining consecutive
        /// schedule ellipses and re-adds the line Path and then the controls, so the controls stay
        /// on top.
        /// </summary>
        public void ReDrawAllNode2()
        {
            LineGeometry lineGeometry = new LineGeometry();
            gGrpScheduleLine.Children.Clear();
            scheduleCanvas.Children.Remove(pScheduleLine);
            for (int j = 0; j < gGrpScheduleNode.Children.Count - 1; j++)
            {
                EllipseGeometry en1 = (EllipseGeometry)gGrpScheduleNode.Children[j];
                Point point1 = en1.Center;
                en1 = (EllipseGeometry)gGrpScheduleNode.Children[j + 1];
                Point point2 = en1.Center;
                DrawLine(point1, point2, gGrpScheduleLine);
            }
            scheduleCanvas.Children.Add(pScheduleLine);
            for (int j = 0; j < ucScheduleNode_Lst.Count; j++)
            {
                scheduleCanvas.Children.Remove(ucScheduleNode_Lst[j]);
                scheduleCanvas.Children.Add(ucScheduleNode_Lst[j]);
            }
        }

        #region GET AWS INFO

        /// <summary>
        /// Shows the record whose ForkID is 1 in the route grid as five label rows; when there is
        /// none it returns before clearing, so the grid keeps its previous content.
        /// </summary>
        public void GetInfoFork()
        {
            Fork2PCTableService serviceFork = new Fork2PCTableService();
            var fork = serviceFork.GetAllFork2PCs().Where(x => x.ForkID == 1);

            if (fork.Count() == 0) return;
            Fork2PC _fork = fork.ElementAt(0);

            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.Children.Clear();
            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.RowDefinitions.Clear();
            int RowIdx = 0;
            AddLabeltoGrid(RowIdx, 0, "ID");
            AddLabeltoGrid(RowIdx, 1, _fork.ForkID.ToString());

            RowIdx = RowIdx + 1;
            AddLabeltoGrid(RowIdx, 0, "LAT");
            AddLabeltoGrid(RowIdx, 1, _fork.ForkPos_x.ToString());

            RowIdx = RowIdx + 1;
            AddLabeltoGrid(RowIdx, 0, "LOC");
            AddLabeltoGrid(RowIdx, 1, _fork.ForkPos_y.ToString());

            RowIdx = RowIdx + 1;
            AddLabeltoGrid(RowIdx, 0, "SPD");
            AddLabeltoGrid(RowIdx, 1, _fork.spd_veh.ToString() + "Km/h");

            RowIdx = RowIdx + 1;
            AddLabeltoGrid(RowIdx, 0, "GPS");
            AddLabeltoGrid(RowIdx, 1, _fork.GPS_data);
        }

        /// <summary>
        /// Loads the records with ForkNo 1 in NodeID order, clears the canvas, and for each adds a
        /// draggable control centred on its position plus three grid rows for X, Y and speed. Only
        /// controls are created here, so gGrpBlueNode stays empty after ClearCanvas.
        /// </summary>
        public void GetInfoNode()
        {
            Robofork15DemoService NodeService = new Robofork15DemoService();
            var nodes = NodeService.GetAllRobofork15Demos().Where(x => x.ForkNo == 1).OrderBy(x => x.NodeID);

            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.Children.Clear();
            ((RoboforkMenu)System.Windows.Application.Current.MainWindow).grdRouteInfo.RowDefinitions.Clear();

            ClearCanvas();

            int RowIdx = 0;
            ucNode mapNode;
            foreach (Robofork15Demo node in nodes)
            {
                mapNode = new ucNode();
                mapNode.txtNode = node.NodeID.ToString();
                mapNode.IsDragDelta = true;
                mapNode._dataNode = node;
                Canvas.SetLeft(mapNode, node.NodePos_x - 17);
                Canvas.SetTop(mapNode, node.NodePos_y - 17);


                
                ucNode_Lst.Add(mapNode);
                this.Children.Add(mapNode);

                AddLabeltoGrid(RowIdx, 0, node.NodeID.ToString());
                AddLabeltoGrid(RowIdx, 1, "LAT: " + node.NodePos_x.ToString());

                RowIdx = RowIdx + 1;
                AddLabeltoGrid(RowIdx, 1, "LOC: " + node.NodePos_y.ToString());

                RowIdx = RowIdx + 1;
                AddLabeltoGrid(RowIdx, 1, "SPD: " + node.NodeVehSpd.ToString() + "Km/h");

                RowIdx = RowIdx + 1;
            }
        }

        /// <summary>
        /// Removes the node controls, connecting lines and schedule controls from their canvases
        /// and empties the geometry groups and lists they are indexed by.
        /// </summary>
        public void ClearCanvas()


        {
            for (int i = 0; i < ucNode_Lst.Count; i++)
            {
                this.Children.Remove(ucNode_Lst[i]);
            }
            gGrpNewLine.Children.Clear();
            this.Children.Remove(pNewLine);
            ucNode_Lst.Clear();
            Lst_Node_tmp.Clear();
            gGrpBlueNode.Children.Clear();
            gGrpScheduleNode.Children.Clear();
            IndexNodeInsert_List.Clear();
            if (ucScheduleNode_Lst.Count > 0)
            {
                for (int i = 0; i < ucScheduleNode_Lst.Count; i++)
                {
                    ucNode _ucNode = new ucNode();
                    _ucNode = ucScheduleNode_Lst[i];
                    scheduleCanvas.Children.Remove(_ucNode);
                }
                ucScheduleNode_Lst.Clear();
            }
            gGrpScheduleNode.Children.Clear();
            gGrpScheduleLine.Children.Clear();
        }

        #endregion

        #endregion
        #endregion FUNCTION
    }
}
