/*
 * Plain data classes for the route planner. A ProjectModel holds projects. Each project holds
 * vehicles, each vehicle holds map points, and each point holds node settings. Through
 * inheritance, a vehicle is also a PointMap and a ListNodeInfo, so it carries point and node
 * fields itself. Every list field starts as an empty list on a new object.
 */
using System.Collections.Generic;

namespace RoboforkApp.DataModel
{
    /// <summary>
    /// It inherits ProjectName and VehicleModelList, and adds a list of further projects.
    /// </summary>
    public class ProjectModel : ProjectModelList
    {
        public List<ProjectModelList> ProjectModelList = new List<ProjectModelList>();
    }

    /// <summary>
    /// It has no access modifier, so it is internal and usable only inside this assembly.
    /// </summary>
    class ScaleCanvas
    {
        public double scaleWidthCanvas { get; set; }
        public double scaleHeightCanvas { get; set; }
    }

    public class ListNodeInfo
    {
        public string Mode { get; set; }
        public double Speed { get; set; }
        public double Angle { get; set; }
        public double Height { get; set; }
        public int ModeSelected { get; set; }
    }
    public class NodeInfo_tmp
    {
        public string Mode { get; set; }
        public double Speed { get; set; }
        public double Angle { get; set; }
        public double Height { get; set; }
    }

    /// <summary>
    /// It inherits Mode, Speed, Angle, Height and ModeSelected, and also holds its own list of
    /// ListNodeInfo entries.
    /// </summary>
    public class PointMap : ListNodeInfo
    {
        public double pointMap_X { get; set; }
        public double pointMap_Y { get; set; }
        public double speed_Map { get; set; }

        public double pointSchedule_X { get; set; }
        public double pointSchedule_Y { get; set; }
        public double speed_Schedule { get; set; }
        public string color { get; set; }
        public string nameNode { get; set; }
        public List<ListNodeInfo> ListNodeInfo = new List<ListNodeInfo>();
       
    }
    public class Node_tmp
    {
        public double pointMap_X { get; set; }
        public double pointMap_Y { get; set; }
        /// <summary>
        /// The field named NodeInfo_tmp holds ListNodeInfo items, not the NodeInfo_tmp class.
        /// </summary>
        public List<ListNodeInfo> NodeInfo_tmp = new List<ListNodeInfo>();

    }

    public class ProjectModelList
    {
        public string ProjectName { get; set; }
        public List<VehicleModelList> VehicleModelList = new List<VehicleModelList>();
    }

    /// <summary>
    /// Being a PointMap, a vehicle has both its own pointMapList and the inherited ListNodeInfo
    /// list.
    /// </summary>
    public class VehicleModelList : PointMap
    {
        public string VehicleName { get; set; }
        public double pointMapStart_X { get; set; }
        public double pointMapStart_Y { get; set; }


        public double pointMapEnd_X { get; set; }
        public double pointMapEnd_Y { get; set; }
        public List<PointMap> pointMapList = new List<PointMap>();
    }
}
