/*
 * Animates a simulationRobo along a horizontal row of schedule nodes, one segment at a time.
 * CreateSimulation sets up the first segment, and the Completed event of each segment's animation
 * computes the next one and adds a fresh simulationRobo, until the goal node. The speed of each
 * segment scales the map speed by the ratio of schedule distance to map distance. Shared fields
 * hold the current segment's endpoints, the next index, the goal flag and the node list between
 * these callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RoboforkApp.DataModel;

namespace RoboforkApp
{
    public class ScheduleCanvas : Canvas
    {
        #region Variable Declaration
        /// <summary>
        /// Every animated point lies on y = 65; adding RADIUS_NODE to a node's Canvas.Left gives
        /// its centre x.
        /// </summary>
        const double COOR_Y = 65;
        const double RADIUS_NODE = 25;

        public simulationRobo simulation;
        RoboforkApp.DataModel.VehicleModelList vehicleModelList;
        Point _startPoint;
        Point _endPoint;
        bool _isGoal = false;
        double _speed;
        int _index;
        List<ucNode> _lstNode;

        #endregion

        #region Public Methods
        /// <summary>
        /// Needs at least two canvas children, otherwise it returns. It also needs at least two
        /// nodes and a pointMapList indexed in step with them. Resetting _index and _isGoal and
        /// removing the old simulation lets a new call restart from the first node. With exactly
        /// two nodes, _index becomes 1, which equals Count - 1, so only one segment runs.
        /// </summary>
        public void CreateSimulation(List<ucNode> lstNode, VehicleModel vehicleModel, int vehicleIndex)
        {
            if (this.Children.Count < 2) return;
            _index = 0;                                                                     //Start again from the first node
            _isGoal = false;
            this.Children.Remove(simulation);
            _lstNode = lstNode;
            vehicleModelList = vehicleModel.VehicleModelList[vehicleIndex];
            _startPoint = new Point(Canvas.GetLeft(_lstNode[_index]) + RADIUS_NODE, COOR_Y);
            _endPoint = new Point(Canvas.GetLeft(_lstNode[_index + 1]) + RADIUS_NODE, COOR_Y);

            double distance = GetDistance(_startPoint, _endPoint);                          //Get Schedule distace
            double mapDistance = GetDistance(new Point(vehicleModelList.pointMapList[_index].pointMap_X,
                                                       vehicleModelList.pointMapList[_index].pointMap_Y),
                                             new Point(vehicleModelList.pointMapList[_index + 1].pointMap_X,
                                                       vehicleModelList.pointMapList[_index + 1].pointMap_Y));
            // For example, a map distance of 10, a schedule distance of 200 and a speed_Map of 2
            // give a speed of 2 * (200 / 10) = 40.
            _speed = GetSpeed(mapDistance, distance, vehicleModelList.pointMapList[_index].speed_Map);
            _index++;
            if (_index == _lstNode.Count - 1)
            {
                _isGoal = true;
            }
            RoboSimulation();
        }
        private void RoboSimulation()
        {
            simulation = new simulationRobo();
            simulation.storyBoard = CreatPathAnimation(_startPoint, _endPoint, _speed);
            this.Children.Add(simulation);
        }

        /// <summary>
        /// Builds a single straight-line path and animates the Matrix of a MatrixTransform on the
        /// element named "fl", turning it along the line's tangent.
        /// </summary>
        private Storyboard CreatPathAnimation(Point startPoint, Point endPoit, double speed)
        {
            PathGeometry pGeomtry = new PathGeometry();
            PathFigure pFigure = new PathFigure();
            pFigure.StartPoint = startPoint;

            LineSegment s1 = new LineSegment();
            s1.Point = endPoit;
            pFigure.Segments.Add(s1);

            pGeomtry.Figures.Add(pFigure);
            pGeomtry.Freeze();

            MatrixAnimationUsingPath mPath = new MatrixAnimationUsingPath();
            mPath.PathGeometry = pGeomtry;
            // A speed of 0 (from a zero map distance) leaves SpeedRatio at its default of 1.
            if (speed > 0) mPath.SpeedRatio = speed;                                        //SpeedRatio must be positive
            mPath.AutoReverse = false;
            mPath.DoesRotateWithTangent = true;
            // The lambda reads the _isGoal field when the animation ends, not when it is created.
            mPath.Completed += (param0, param1) => { AnimationCompleted(_isGoal); };

            Storyboard.SetTargetName(mPath, "fl");
            Storyboard.SetTargetProperty(mPath, new PropertyPath(MatrixTransform.MatrixProperty));

            return new Storyboard() { Children = { mPath } };
        }

        /// <summary>
        /// Off goal, removes the finished simulation, starts the next segment at the old endpoint,
        /// recomputes the speed from the map points at _index and _index + 1, advances the index
        /// and starts a new simulation. At the goal, it only resets the counters and leaves the
        /// last simulation on the canvas.
        /// </summary>
        void AnimationCompleted(bool isGoal)
        {
            if (!isGoal)
            {
                this.Children.Remove(simulation);

                _startPoint = _endPoint;
                _endPoint = new Point(Canvas.GetLeft(_lstNode[_index + 1]) + RADIUS_NODE, COOR_Y);           //New Endpoint

                double distance = GetDistance(_startPoint, _endPoint);                          //Get Schedule distace
                double mapDistance = GetDistance(new Point(vehicleModelList.pointMapList[_index].pointMap_X,
                                                       vehicleModelList.pointMapList[_index].pointMap_Y),
                                             new Point(vehicleModelList.pointMapList[_index + 1].pointMap_X,
                                                       vehicleModelList.pointMapList[_index + 1].pointMap_Y));
                _speed = GetSpeed(mapDistance, distance, vehicleModelList.pointMapList[_index].speed_Map);                    //Calculator New Speed

                _index++;
                if (_index == _lstNode.Count - 1)
                {
                    _isGoal = true;
                }
                RoboSimulation();
            }
            else
            {
                _index = 0;
                _speed = 0;
                _isGoal = false;
            }
        }
        private double GetSpeed(double mapDis, double scheDis, double mapSpeed)
        {
            // A zero map distance returns 0 rather than dividing by zero.
            if (mapDis == 0) return 0;
            return mapSpeed * (scheDis / mapDis);
        }

        /// <summary>
        /// Euclidean distance; because both schedule points share COOR_Y, this equals the absolute
        /// difference in x.
        /// </summary>
        private double GetDistance(Point point1, Point point2)
        {
            double x1 = point2.X - point1.X;
            double y1 = point2.Y - point1.Y;
            return Math.Sqrt(x1 * x1 + y1 * y1);
        }

        #endregion
    }
}
