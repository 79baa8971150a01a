/*
 * Runs a condition-based feature search on the server as a PooledThread task and delivers the
 * result through FeatureLoad. The constructor reads the system ID from the map sheet and creates
 * the ServerCallAgent up front. Execute sends the meta class name, condition, system ID and
 * coordinate system ID, and gets a Features object back directly instead of a byte stream.
 * Messages are set only through ProgressBegin and ProgressEnd, while Progress changes only the
 * percent.
 */
using TALDANEX.CoordSystem;
using TALDANEX.Entities.GeoIssueEntity;
using TALDANEX.Map.Store;
using TALDANEX.Server.Agent;
using TALDANEX.Thread;
using TALDANEX.Types;
using TALDANEX.Entities.FeatureEntity;
using TALDANEX.Entities.ConditionEntity;

namespace TALDANEX.Map.Overlap
{
    public class OverlapDownload : PooledThread, IProgress
    {
        // 任务里程碑事件
        private ObjectStore.FeatureLoadHander m_featureLoadhander = null;
        public event ObjectStore.FeatureLoadHander FeatureLoad
        {
            add { m_featureLoadhander += value; }
            remove { m_featureLoadhander -= value; }
        }

        // 系统ID
        public string SystemID
        {
            get { return m_SysID; }
            // Setting this before Execute runs changes the system ID sent with the query.
            set { m_SysID = value; }
        }

        // 触发任务里程碑事件
        void OnFeatureLoad(Features features)
        {
            if (m_featureLoadhander != null)
            {
                m_featureLoadhander(features);
            }
        }

        public OverlapDownload(SpecialtySplice SpecialtySplice, Connection connection,
                                      string CoordSystemID,string MetaClassName,Condition condition)
        {
            // 服务器连接对象
            m_connection = connection;
            m_SpecialtySplice = SpecialtySplice;
            // The sheet must have a SystemID attribute; a null one throws NullReferenceException
            // here, before the thread starts.
            m_SysID = SpecialtySplice.GetAttrByName("SystemID").ToString();
            m_CoordSystemID = CoordSystemID;
            m_MetaClassName = MetaClassName;
            appAgent = new ServerCallAgent(m_connection);
            m_Condition = condition;
        }

        #region 线程操作

        /// <summary>
        /// 线程执行
        /// </summary>
        public override void Execute()
        {
            // A failed query leaves the empty collection, which FeatureLoad then delivers.
            this.ProgressBegin("1%");

            // The collection is reset on each run so that a failed query does not resend an
            // earlier result.
            m_features = new Features();
            //调用无法绑定后流的原因在于，无法将流送到中间层webservice服务器上去。可以把二进制转换为字符串发送过去，同时再解析到空间图层上去
            try
            {
                m_features = appAgent.SearchFeaturByCondition(m_MetaClassName, m_Condition, m_SysID, m_CoordSystemID);
            }
            catch (System.Exception)
            {
            }

            // The message is "100%" before handlers run; Percent stays 0 because Progress is never
            // called here.
            this.ProgressBegin("100%");
            OnFeatureLoad(m_features);
            this.ProgressEnd();
        }

        #endregion
        #region IProgress 成员

        private string m_Name = "";
        public double Percent
        {
            get { return m_Count; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        private string m_Message = string.Empty;
        public string Message
        {
            get { return m_Message; }
        }

        public void ProgressBegin(string Mesg)
        {
            m_Message = Mesg;
        }

        private double m_Count = 0;
        /// <summary>
        /// Only the percent is stored; the message argument is ignored and no messages are pumped.
        /// </summary>
        public void Progress(double percent, string Mesg)
        {
            m_Count = percent;
        }

        public void ProgressEnd()
        {
            m_Message = "100%";
        }

        #endregion

        #region 私用成员变量

        // 要素的集合
        private Features m_features = null;

        private bool m_IsLoaded = false;
        private string m_CoordSystemID;
        private string m_SysID;
        private string m_MetaClassName;

        // 服务器连接
        private Connection m_connection;
        // 数据集体集合
        private SpecialtySplice m_SpecialtySplice;
        // 调用服务器端WebService服务
        private ServerCallAgent appAgent;

        #endregion
        private bool isLoad = true;
        private Condition m_Condition;
    }
}
