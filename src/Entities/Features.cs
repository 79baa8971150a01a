/*
 * A serializable collection of features of one meta class, filled by Append or by reading a
 * collection that was serialized with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace TALDANEX.Entities.FeatureEntity
{
    /// <summary>
    /// 同一元数据类的要素集合
    /// </summary>
    [Serializable]
    public class Features
    {
        private string m_MetaClassName;
        private List<Feature> m_Features = new List<Feature>();

        public string MetaClassName
        {
            get { return m_MetaClassName; }
            set { m_MetaClassName = value; }
        }

        public int Count
        {
            get { return m_Features.Count; }
        }

        public Feature this[int index]
        {
            get { return m_Features[index]; }
        }

        public void Append(Feature feature)
        {
            m_Features.Add(feature);
        }

        /// <summary>
        /// 从服务器返回的二进制流（序列化的要素集合）读取要素
        /// </summary>
        public void LoadFromStream(Stream stream)
        {
            // The stream must hold a serialized Features, else the cast throws; loaded features
            // are appended after any already held, while the meta class name is replaced by the
            // loaded one.
            Features loaded = (Features) new BinaryFormatter().Deserialize(stream);
            m_MetaClassName = loaded.m_MetaClassName;
            m_Features.AddRange(loaded.m_Features);
        }
    }
}
