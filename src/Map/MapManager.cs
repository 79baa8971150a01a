/*
 * The map state: the active map view, which may be null, and the list of overlap layers, handed
 * out live so callers add and remove layers on it directly.
 */
using System.Collections.Generic;
using TALDANEX.Map.Layers;

namespace TALDANEX.Map.MapView
{
    /// <summary>
    /// 地图：当前激活的地图视图与叠加显示的要素图层
    /// </summary>
    public class MapManager
    {
        private MapView m_ActivedMapview;
        private List<FeatureLayer> m_Overlap = new List<FeatureLayer>();

        public MapView ActivedMapview
        {
            get { return m_ActivedMapview; }
            set { m_ActivedMapview = value; }
        }

        public List<FeatureLayer> Overlap
        {
            get { return m_Overlap; }
        }
    }
}
