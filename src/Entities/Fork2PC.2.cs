/*
 * Maps one forklift status record to a row of the DynamoDB table Fork2PCTable through the SDK's
 * object persistence model. By default that model reads and writes each public property as an
 * attribute with the property's name. ForkID is the only key, so each forklift id identifies one
 * row. Fail and flag values are bytes; position, lift height and speed are doubles; GPS data is a
 * string.
 */
using Amazon.DynamoDBv2.DataModel;

namespace RoboforkApp.Entities
{
    /// <summary>
    /// Every load, save, query and delete of this type goes to this table.
    /// </summary>
    [DynamoDBTable("Fork2PCTable")]
    public class Fork2PC
    {
        /// <summary>
        /// Only the public properties are persisted; these fields just back them.
        /// </summary>
        private int forkId;
        private byte angStr;
        private byte failCon1;
        private byte failCon2;
        private byte failHand;
        private byte failHigh;
        private byte failMot1;
        private byte failMot2;
        private byte failMot3;
        private byte failSpd;
        private byte failStr;
        private byte flagBatHi;
        private byte flagBatLo;
        private byte flagEmestp;
        private byte flagErr1;
        private byte flagErr2;
        private byte flagHandy;
        private byte flagReady;
        private byte flagStop;
        private double forkPosX;
        private double forkPosY;
        private double heightLift;
        private double spdVeh;
        private string gpsData;

        /// <summary>
        /// A hash key with no range key, so a key lookup on a ForkID value matches at most one row.
        /// </summary>
        [DynamoDBHashKeyAttribute]
        public int ForkID { get => forkId; set => forkId = value; }
        /// <summary>
        /// Each byte holds 0 to 255, and DynamoDB stores it as a number attribute.
        /// </summary>
        public byte ang_str { get => angStr; set => angStr = value; }
        public byte fail_con1 { get => failCon1; set => failCon1 = value; }
        public byte fail_con2 { get => failCon2; set => failCon2 = value; }
        public byte fail_hand { get => failHand; set => failHand = value; }
        public byte fail_high { get => failHigh; set => failHigh = value; }
        public byte fail_mot1 { get => failMot1; set => failMot1 = value; }
        public byte fail_mot2 { get => failMot2; set => failMot2 = value; }
        public byte fail_mot3 { get => failMot3; set => failMot3 = value; }
        public byte fail_spd { get => failSpd; set => failSpd = value; }
        public byte fail_str { get => failStr; set => failStr = value; }
        public byte flag_bat_hi { get => flagBatHi; set => flagBatHi = value; }
        public byte flag_bat_lo { get => flagBatLo; set => flagBatLo = value; }
        public byte flag_emestp { get => flagEmestp; set => flagEmestp = value; }
        public byte flag_err1 { get => flagErr1; set => flagErr1 = value; }
        public byte flag_err2 { get => flagErr2; set => flagErr2 = value; }
        public byte flag_handy { get => flagHandy; set => flagHandy = value; }
        public byte flag_ready { get => flagReady; set => flagReady = value; }
        public byte flag_stop { get => flagStop; set => flagStop = value; }
        /// <summary>
        /// Position, lift height and speed are stored as doubles, with no unit or range check in
        /// this class.
        /// </summary>
        public double ForkPos_x { get => forkPosX; set => forkPosX = value; }
        public double ForkPos_y { get => forkPosY; set => forkPosY = value; }
        public double height_lift { get => heightLift; set => heightLift = value; }
        public double spd_veh { get => spdVeh; set => spdVeh = value; }
        /// <summary>
        /// Kept as raw text; nothing here parses or checks its format.
        /// </summary>
        public string GPS_data { get => gpsData; set => gpsData = value; }
    }
}
