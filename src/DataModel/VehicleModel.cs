/*
 * Builds a nested model: VehicleModelList adds a vehicle name and a point list to PointMap, and
 * VehicleModel adds a list of VehicleModelList entries.
 */
using System.Collections.Generic;

namespace RoboforkApp.DataModel
{
    public class VehicleModelList : PointMap
    {
        string vehicleName;
        public string VehicleName { get => vehicleName; set => vehicleName = value; }
        public List<PointMap> pointMapList = new List<PointMap>();
    }

    public class VehicleModel : VehicleModelList
    {
        public List<VehicleModelList> VehicleModelList = new List<VehicleModelList>();
    }
}
