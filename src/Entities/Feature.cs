/*
 * A feature: a named attribute bag that also records its meta class name and its geometry,
 * serializable so whole feature collections can pass through BinaryFormatter.
 */
using System;
using TALDANEX.Entities.Geometries;

namespace TALDANEX.Entities.FeatureEntity
{
    /// <summary>
    /// 要素：元数据类名、属性与几何图形
    /// </summary>
    [Serializable]
    public class Feature : AttrEntity
    {
        private string m_MetaClassName;
        private Geometry m_Geometry;

        public string MetaClassName
        {
            get { return m_MetaClassName; }
            set { m_MetaClassName = value; }
        }

        public Geometry Geometry
        {
            get { return m_Geometry; }
            set { m_Geometry = value; }
        }
    }
}
