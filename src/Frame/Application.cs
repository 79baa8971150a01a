/*
 * A client application owning one MapManager, created with it and never replaced.
 */
using TALDANEX.Map.MapView;

namespace TALDANEX.Frame
{
    /// <summary>
    /// 客户端应用程序
    /// </summary>
    public class Application
    {
        private MapManager m_Map = new MapManager();

        public MapManager Map
        {
            get { return m_Map; }
        }
    }
}
