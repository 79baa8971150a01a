/*
 * A coordinate system held as its WKT text. Two instances are equal only when that text is
 * identical. Transform reprojects a geometry from this system into another by building a ProjNet
 * transformation from both texts on every call and replacing each point in place.
 */
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using TALDANEX.Entities.Geometries;

namespace TALDANEX.CoordSystem
{
    /// <summary>
    /// 坐标系统，Data 为其 WKT 定义
    /// </summary>
    public class CoordSystem
    {
        private string m_Data;

        public string Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public override bool Equals(object obj)
        {
            CoordSystem other = obj as CoordSystem;
            return other != null && m_Data == other.m_Data;
        }

        public override int GetHashCode()
        {
            return m_Data == null ? 0 : m_Data.GetHashCode();
        }

        /// <summary>
        /// 把几何图形的每个点从本坐标系统转换到目标坐标系统
        /// </summary>
        public void Transform(Geometry geometry, CoordSystem target)
        {
            CoordinateSystemFactory factory = new CoordinateSystemFactory();
            // Both Data values must be WKT that ProjNet can parse; unparsable text makes this step
            // throw before any point has changed.
            MathTransform transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(
                factory.CreateFromWkt(m_Data), factory.CreateFromWkt(target.m_Data)).MathTransform;
            for (int i = 0; i < geometry.Points.Count; i++)
            {
                geometry.Points[i] = transform.Transform(geometry.Points[i]);
            }
        }
    }
}
