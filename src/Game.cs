namespace TorvaVel
{
    public class Game
    {
        public string name = "";
        public string title = "";
        public string description = "";
        public string icon = "";
        public string path = "";
    }
}
