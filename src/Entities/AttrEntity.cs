/*
 * A serializable bag of attributes keyed by name, the base of features and sheets; setting a name
 * again overwrites it, and reading a name that was never set gives null rather than throwing.
 */
using System;
using System.Collections.Generic;

namespace TALDANEX.Entities
{
    /// <summary>
    /// 按名称保存属性的实体，要素与图幅共用
    /// </summary>
    [Serializable]
    public class AttrEntity
    {
        private Dictionary<string, object> m_Attributes = new Dictionary<string, object>();

        public IDictionary<string, object> Attributes
        {
            get { return m_Attributes; }
        }

        public object GetAttrByName(string name)
        {
            object value;
            m_Attributes.TryGetValue(name, out value);
            return value;
        }

        public void SetAttrByName(string name, object value)
        {
            m_Attributes[name] = value;
        }
    }
}
