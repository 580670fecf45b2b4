/*
 * Holds the same mode, speed, angle and height values as ListNodeInfo but has no ModeSelected;
 * each property reads and writes its own backing field.
 */
namespace RoboforkApp.DataModel
{
    public class NodeInfo_tmp
    {
        private string mode;
        private double speed;
        private double angle;
        private double height;

        public string Mode { get => mode; set => mode = value; }
        public double Speed { get => speed; set => speed = value; }
        public double Angle { get => angle; set => angle = value; }
        public double Height { get => height; set => height = value; }
    }
}
