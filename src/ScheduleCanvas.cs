/*
 * Animates a vehicle along a horizontal schedule lane, one leg at a time between consecutive
 * nodes. CreateSimulation stops a chain that is still running, builds the leg that starts at the
 * first node, sets its playback speed by comparing the leg's on-screen length with the matching
 * map distance, and starts the chain.
 * Each leg's completion handler advances _index and builds the next leg until the goal flag is
 * set, then resets the state. The fields _index, _isGoal, _startPoint, _endPoint and _speed carry
 * state from one call in the chain to the next.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using RoboforkApp.DataModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace RoboforkApp
{
    public class ScheduleCanvas:Canvas
    {
        #region Const
        /// <summary>
        /// Added to a node's Canvas.Left to reach the node's center on the x axis.
        /// </summary>
        private const double RADIUS_NODE = 25;

        #endregion
        #region Properties
        public simulationRobo simulation;

        private VehicleModelList vehicleModelList;

        private Point _startPoint;
        private Point _endPoint;
        private double _speed;

        /// <summary>
        /// The vertical position every leg runs along; it is recomputed from the schedule canvas
        /// height on each CreateSimulation call.
        /// </summary>
        private double COOR_Y = 65;

        /// <summary>
        /// Index of the node where the current leg starts; it also indexes pointMapList, so nodes
        /// and map points must be in the same order.
        /// </summary>
        private int _index;
        /// <summary>
        /// Set once the leg that ends at the last node has been built, and read when that leg's
        /// animation completes.
        /// </summary>
        private bool _isGoal = false;

        private List<ucNode> _lstNode;
        #endregion

        /// <summary>
        /// Builds the first leg, from node 0 to node 1, and starts it. It does nothing with fewer
        /// than two nodes or without the vehicle in the project; pointMapList needs at least as
        /// many points as the nodes used, or the indexing throws.
        /// </summary>
        public void CreateSimulation(List<ucNode> lstNode, ProjectModelList vehicleModel, int vehicleIndex)
        {
            // check coordinate
            if (lstNode.Count < 2 || vehicleIndex >= vehicleModel.VehicleModelList.Count)
            {
                return;
            }

            // A chain that is still running is stopped, so its completions no longer move _index,
            // and the new one starts again from the first node.
            if (simulation != null)
            {
                simulation.storyBoard.Stop(simulation);
            }
            _index = 0;
            _isGoal = false;

            // Remove old robo
            this.Children.Remove(simulation);

            // Centers the lane vertically and lifts it by 15; for example, a canvas height of 130
            // gives COOR_Y = 50.
            COOR_Y = DesignerCanvas.CanvasScheduleHeight / 2 - 15;

            _lstNode = lstNode;
            vehicleModelList = vehicleModel.VehicleModelList[vehicleIndex];

            _startPoint = new Point(Canvas.GetLeft(_lstNode[_index]) + RADIUS_NODE, COOR_Y);
            _endPoint = new Point(Canvas.GetLeft(_lstNode[_index + 1]) + RADIUS_NODE, COOR_Y);

            var scheduleDistance = GetDistance(_startPoint, _endPoint);
            // Measures the same two points in stored map coordinates, so GetSpeed can compare
            // screen length with map length.
            var mapDistance = GetDistance(new Point(vehicleModelList.pointMapList[_index].pointMap_X, vehicleModelList.pointMapList[_index].pointMap_Y),
                new Point( vehicleModelList.pointMapList[_index + 1].pointMap_X, vehicleModelList.pointMapList[_index + 1].pointMap_Y));
            _speed = GetSpeed(mapDistance, scheduleDistance, vehicleModelList.pointMapList[_index].speed_Map);

            // Advancing before the animation starts means the completion handler sees _index at
            // this leg's end node. With three nodes, the first leg moves _index from 0 to 1 and
            // the second moves it to 2, which equals Count - 1, so _isGoal becomes true.
            _index++;

            if (_index == _lstNode.Count - 1)
            {
                _isGoal = true;
            }

            RoboSimulation();
        }

        private void RoboSimulation()
        {
            // A fresh simulationRobo is made for each leg; the previous one has already been
            // removed from Children.
            simulation = new simulationRobo();

            simulation.storyBoard = CreatePathAnimation(_startPoint, _endPoint, _speed);

            this.Children.Add(simulation);
            // Begun in the control's name scope, where the target "fl" is found, and controllable
            // so that a new CreateSimulation can stop it.
            simulation.storyBoard.Begin(simulation, true);
        }

        /// <summary>
        /// Builds a one-segment straight path from startPoint to endPoint and returns a storyboard
        /// that moves a matrix transform along it.
        /// </summary>
        private Storyboard CreatePathAnimation(Point startPoint, Point endPoint, double speed)
        {
            PathGeometry pg = new PathGeometry();
            PathFigure pf = new PathFigure();
            pf.StartPoint = startPoint;

            LineSegment ls = new LineSegment();
            ls.Point = endPoint;
            pf.Segments.Add(ls);

            pg.Figures.Add(pf);
            // Freezing makes the geometry read-only, so it cannot change while the animation reads
            // it.
            pg.Freeze();

            //create animation
            MatrixAnimationUsingPath animation = new MatrixAnimationUsingPath();
            animation.PathGeometry = pg;
            // SpeedRatio multiplies the playback rate, so a larger computed speed finishes the leg
            // sooner. It must be positive, so a speed of 0 plays the leg at the normal rate.
            if (speed > 0)
            {
                animation.SpeedRatio = speed;
            }
            animation.AutoReverse = false;
            // Rotates the matrix to face along the segment, so the vehicle points in its direction
            // of travel.
            animation.DoesRotateWithTangent = true;
            // The lambda reads the _isGoal field when the animation ends. Because the flag is set
            // before RoboSimulation runs, the goal leg sees true.
            animation.Completed += (d, e) => { AnimationCompleted(_isGoal); };

            // Targets the element named "fl", which must be resolvable in the scope where the
            // storyboard is begun.
            Storyboard.SetTargetName(animation, "fl");
            Storyboard.SetTargetProperty(animation, new PropertyPath(MatrixTransform.MatrixProperty));

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(animation);

            return storyboard;
        }

        /// <summary>
        /// Chains the next leg until the goal is reached, then resets the chain state.
        /// </summary>
        private void AnimationCompleted(bool isGoal)
        {
            if (!isGoal)
            {
                this.Children.Remove(simulation);
                // The finished leg's end becomes the next start, so consecutive legs join without
                // a gap.
                _startPoint = _endPoint;
                _endPoint = new Point(Canvas.GetLeft(_lstNode[_index + 1]) + RADIUS_NODE, COOR_Y);

                var scheduleDistance = GetDistance(_startPoint, _endPoint);
                var mapDistance = GetDistance(new Point(vehicleModelList.pointMapList[_index].pointMap_X, vehicleModelList.pointMapList[_index].pointMap_Y),
                    new Point(vehicleModelList.pointMapList[_index + 1].pointMap_X, vehicleModelList.pointMapList[_index + 1].pointMap_Y));
                _speed = GetSpeed(mapDistance, scheduleDistance, vehicleModelList.pointMapList[_index].speed_Map);

                _index++;
                if (_index == _lstNode.Count - 1)
                {
                    _isGoal = true;
                }

                RoboSimulation();
            }
            else
            {
                // Resetting lets a later CreateSimulation start again from the first node.
                _index = 0;
                _speed = 0;
                _isGoal = false;
            }


        }

        /// <summary>
        /// Scales the map speed by screen length over map length. For example, map distance 10,
        /// screen distance 200 and map speed 0.5 give 0.5 * 20 = 10. A zero map distance returns 0
        /// instead of dividing by zero.
        /// </summary>
        private double GetSpeed(double mapDis, double scheDis, double mapSpeed)
        {
            if (mapDis == 0) return 0;
            return mapSpeed * (scheDis/mapDis);
        }

        /// <summary>
        /// Euclidean distance; for example, (0,0) to (3,4) gives 5.
        /// </summary>
        private double GetDistance(Point point1, Point point2)
        {
            var x_dis = point2.X - point1.X;
            var y_dis = point2.Y - point1.Y;

            return Math.Sqrt(x_dis*x_dis + y_dis*y_dis);
        }
    }
}
