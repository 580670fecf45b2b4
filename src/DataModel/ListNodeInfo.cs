/*
 * Plain mutable holder for one node's settings: mode text, speed, angle, lift height and a
 * selected-mode index. PointMap inherits these fields and also keeps a list of these entries.
 */
namespace RoboforkApp.DataModel
{
    public class ListNodeInfo
    {
        private string mode;
        private double speed;
        private double angle;
        private double height;
        private int modeSelected;
        public string Mode { get => mode; set => mode = value; }
        public double Speed { get => speed; set => speed = value; }
        public double Angle { get => angle; set => angle = value; }
        public double Height { get => height; set => height = value; }
        public int ModeSelected { get => modeSelected; set => modeSelected = value; }
    }
}
