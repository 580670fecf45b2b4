/*
 * Maps one route node stored in DynamoDB: its fork number, last-node flag, map position, lift
 * height, speed and angle. NodeID is the only key.
 */
using Amazon.DynamoDBv2.DataModel;

namespace RoboforkApp.Entities
{
    [DynamoDBTable("Robofork15Demo")] //Please check if you use different table for your instance
    public class Robofork15Demo
    {
        public int ForkNo { get; set; }
         public byte LastNodeFlag { get; set; }
         /// <summary>
         /// Only NodeID identifies the item, so nodes with equal NodeID share one row even when
         /// ForkNo differs.
         /// </summary>
         [DynamoDBHashKey] //Partition key
         public int NodeID { get; set; }
         public double NodeLftHeight { get; set; }
         public double NodePos_x { get; set; }
         public double NodePos_y { get; set; }
         public double NodeVehSpd { get; set; }
         public double NodeVehAng { get; set; }
    }
}
