/*
 * A geometry as a live list of points, each an array with x at index 0 and y at index 1.
 */
using System;
using System.Collections.Generic;

namespace TALDANEX.Entities.Geometries
{
    /// <summary>
    /// 几何图形：x,y 坐标点的序列
    /// </summary>
    [Serializable]
    public class Geometry
    {
        private List<double[]> m_Points = new List<double[]>();

        public List<double[]> Points
        {
            get { return m_Points; }
        }
    }
}
