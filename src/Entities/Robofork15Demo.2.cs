/*
 * Maps one route node to a row of the Robofork15Demo DynamoDB table, with its fork number,
 * last-node flag, lift height, position, vehicle speed and angle.
 */
using Amazon.DynamoDBv2.DataModel;

namespace RoboforkApp.Entities
{
    [DynamoDBTable("Robofork15Demo")]
    public class Robofork15Demo
    {
        private int forkNo;
        private byte lastNodeFlag;
        private int nodeId;
        private double nodeLftHeight;
        private double nodePos_x;
        private double nodePos_y;
        private double nodeVehSpd;
        private double nodeVehAng;

        public int ForkNo { get => forkNo; set => forkNo = value; }
        public byte LastNodeFlag { get => lastNodeFlag; set => lastNodeFlag = value; }
        /// <summary>
        /// NodeID, not ForkNo, is the hash key, so node ids must be unique across all forks, and a
        /// key lookup matches on node id.
        /// </summary>
        [DynamoDBHashKeyAttribute]
        public int NodeID { get => nodeId; set => nodeId = value; }
        public double NodeLftHeight { get => nodeLftHeight; set => nodeLftHeight = value; }
        public double NodePos_x { get => nodePos_x; set => nodePos_x = value; }
        public double NodePos_y { get => nodePos_y; set => nodePos_y = value; }
        public double NodeVehSpd { get => nodeVehSpd; set => nodeVehSpd = value; }
        public double NodeVehAng { get => nodeVehAng; set => nodeVehAng = value; }
    }
}
