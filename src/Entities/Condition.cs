/*
 * Query conditions: an abstract base with one kind, a comparison of a single attribute, whose only
 * operator is In.
 */
namespace TALDANEX.Entities.ConditionEntity
{
    public enum CompareTypeEnum
    {
        In
    }

    /// <summary>
    /// 查询条件
    /// </summary>
    public abstract class Condition
    {
    }

    /// <summary>
    /// 单个属性的比较条件
    /// </summary>
    public class SimpleCondition : Condition
    {
        private string m_MetaClassName;
        private string m_AttrName;
        private CompareTypeEnum m_CompareOperator;
        /// <summary>
        /// For In, the ServerCallAgent shown here casts Value to object[] and keeps a feature when
        /// its attribute equals any element, e.g. { "C", "D", "E" } keeps features whose attribute
        /// is C, D or E.
        /// </summary>
        private object m_Value;

        public string MetaClassName
        {
            get { return m_MetaClassName; }
            set { m_MetaClassName = value; }
        }

        public string AttrName
        {
            get { return m_AttrName; }
            set { m_AttrName = value; }
        }

        public CompareTypeEnum CompareOperator
        {
            get { return m_CompareOperator; }
            set { m_CompareOperator = value; }
        }

        public object Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
