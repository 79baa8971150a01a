/*
 * A thematic sheet: besides its dataset id, DSKey switch, attribute names and condition, it keeps
 * its outline, storage coordinate system id and other settings as named attributes, as the example
 * and tests set them.
 */
using TALDANEX.Entities.ConditionEntity;

namespace TALDANEX.Entities.GeoIssueEntity
{
    /// <summary>
    /// 专题图幅
    /// </summary>
    public class SpecialtySplice : AttrEntity
    {
        private string m_DSID;
        private bool m_UseDSKey;
        private string m_AttrNames;
        /// <summary>
        /// The tests set this only on sheets whose ISVECTORCOORDDATA is false.
        /// </summary>
        private Condition m_Condition;

        // 数据集id
        public string DSID
        {
            get { return m_DSID; }
            set { m_DSID = value; }
        }

        // 数据驱动图：按DSKey查询条件
        public bool UseDSKey
        {
            get { return m_UseDSKey; }
            set { m_UseDSKey = value; }
        }

        // DSKey取值所比较的属性名
        public string AttrNames
        {
            get { return m_AttrNames; }
            set { m_AttrNames = value; }
        }

        public Condition Condition
        {
            get { return m_Condition; }
            set { m_Condition = value; }
        }
    }
}
