/*
 * Pairs a map X/Y position with a list of node settings; the field named NodeInfo_tmp holds
 * ListNodeInfo items and starts empty.
 */
using System.Collections.Generic;

namespace RoboforkApp.DataModel
{
    public class Node_tmp
    {
        private double pointMapX;
        private double pointMapY;

        public double pointMap_X { get => pointMapX; set => pointMapX = value; }
        public double pointMap_Y { get => pointMapY; set => pointMapY = value; }
        public List<ListNodeInfo> NodeInfo_tmp = new List<ListNodeInfo>(); 
    }
}
