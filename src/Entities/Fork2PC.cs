/*
 * Maps one item of a DynamoDB table keyed by ForkID. It holds a set of byte fields, the fork's x
 * and y position, lift height, speed and a GPS text field. The DynamoDB object-persistence model
 * reads and writes each public property as an attribute of the same name.
 */
using Amazon.DynamoDBv2.DataModel;

namespace RoboforkApp.Entities
{
    /// <summary>
    /// The attribute binds the class to this table name, so every load or save through a
    /// DynamoDBContext goes to that table.
    /// </summary>
    [DynamoDBTable("Fork2PCTable")]
    public class Fork2PC
    {
        /// <summary>
        /// ForkID alone identifies an item, so two objects with the same ForkID refer to the same
        /// stored row.
        /// </summary>
        [DynamoDBHashKey]
        public int ForkID { get; set; }
        public byte ang_str { get; set; }
        public byte fail_con1 { get; set; }
        public byte fail_con2 { get; set; }
        public byte fail_hand { get; set; }
        public byte fail_high { get; set; }
        public byte fail_mot1 { get; set; }
        public byte fail_mot2 { get; set; }
        public byte fail_mot3 { get; set; }
        public byte fail_spd { get; set; }
        public byte fail_str { get; set; }
        public byte flag_bat_hi { get; set; }
        public byte flag_bat_lo { get; set; }
        public byte flag_emestp { get; set; }
        public byte flag_err1 { get; set; }
        public byte flag_err2 { get; set; }
        public byte flag_handy { get; set; }
        public byte flag_ready { get; set; }
        public byte flag_stop { get; set; }
        public double ForkPos_x { get; set; }
        public double ForkPos_y { get; set; }
        public double height_lift { get; set; }
        public double spd_veh { get; set; }
        public string GPS_data { get; set; }
    }
}
