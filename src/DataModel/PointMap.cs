/*
 * Describes one map point: its map and schedule coordinates, each with its own speed, a color
 * string and a node name. Because it derives from ListNodeInfo, a PointMap carries its own single
 * Mode, Speed, Angle and Height values and also a separate list of ListNodeInfo entries.
 */
using System.Collections.Generic;

namespace RoboforkApp.DataModel
{
    public class PointMap : ListNodeInfo
    {
        private double pointMapX;
        private double pointMapY;
        private double speedMap;
        private double pointScheduleX;
        private double pointScheduleY;
        private double speedSchedule;
        private string colorValue;
        private string nameNodeValue;
        public double pointMap_X { get => pointMapX; set => pointMapX = value; }
        public double pointMap_Y { get => pointMapY; set => pointMapY = value; }
        public double speed_Map { get => speedMap; set => speedMap = value; }
        public double pointSchedule_X { get => pointScheduleX; set => pointScheduleX = value; }
        public double pointSchedule_Y { get => pointScheduleY; set => pointScheduleY = value; }
        public double speed_Schedule { get => speedSchedule; set => speedSchedule = value; }
        public string color { get => colorValue; set => colorValue = value; }
        public string nameNode { get => nameNodeValue; set => nameNodeValue = value; }

        /// <summary>
        /// Starts as an empty list, not null, so entries can be added right after construction.
        /// </summary>
        public List<ListNodeInfo> ListNodeInfo = new List<ListNodeInfo>();
    }
}
