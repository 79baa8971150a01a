/*
 * Runs a data-set-key feature query on the server as a PooledThread task, turns the returned bytes
 * into a Features collection and hands it to FeatureLoad subscribers. The constructor only stores
 * the query inputs. Execute, which overrides the PooledThread entry point, builds the
 * ServerCallAgent, sends the query, parses the reply and raises the event. It also records its
 * progress through its own IProgress members.
 */
using System;
using System.IO;
using TALDANEX.Map.Store;
using TALDANEX.Server.Agent;
using TALDANEX.Thread;
using TALDANEX.Types;
using TALDANEX.Entities.FeatureEntity;

namespace TALDANEX.Map.Overlap
{
    public class DBVectorCoordDownload : PooledThread, IProgress
    {
        // 任务里程碑事件
        private ObjectStore.FeatureLoadHander m_featureLoadhander = null;
        /// <summary>
        /// Subscribers are kept in m_featureLoadhander and are called with the loaded or empty
        /// collection from inside Execute.
        /// </summary>
        public event ObjectStore.FeatureLoadHander FeatureLoad
        {
            add { m_featureLoadhander += value; }
            remove { m_featureLoadhander -= value; }
        }

        // 触发任务里程碑事件
        void OnFeatureLoad(Features features)
        {
            // With no subscriber the event is skipped, and the loaded collection is then dropped.
            if (m_featureLoadhander != null)
            {
                m_featureLoadhander(features);
            }
        }
        
        /// <summary>
        /// Nothing is sent to the server here; m_AppAgent is created only when Execute runs.
        /// </summary>
        public DBVectorCoordDownload(string dskID, string dskSystemID, object[,] param, string metaClassName,
                                     Connection connection, string geometryType, string geometry)
        {
            // 图幅工作空间ID
            m_DskID = dskID;
            m_DskSystemID = dskSystemID;
            m_param = param;
            m_MetaClassName = metaClassName;
            m_connection = connection;
            m_GeometryType = geometryType;
            m_Geometry = geometry;
        }

        /// <summary>
        ///  线程执行
        /// </summary>
        public override void Execute()
        {
            // Any failure, whether network, empty result or stream parse, is caught, and
            // FeatureLoad is then raised with an empty collection.
            try
            {
                // 空间图层子线程调用系统发布的Webservice服务
                this.ProgressBegin("1%");
                m_AppAgent = new ServerCallAgent(m_connection);

                this.Progress(0.4, "40%");

                // 条件查询
                byte[] result = m_AppAgent.SearchFeatureByDsKey(m_DskID, m_param, m_MetaClassName, m_DskSystemID, m_GeometryType, m_Geometry);
                // A null reply makes the MemoryStream constructor throw ArgumentNullException,
                // which the catch turns into an empty result.
                MemoryStream ms = new MemoryStream(result);
                Features vFeatures = new Features();
                vFeatures.LoadFromStream(ms);
                this.Progress(0.8, "80%");

                OnFeatureLoad(vFeatures);
            }
            catch (Exception)
            {
                OnFeatureLoad(new Features());
            }
            // This runs on both the success and the failure path, after the event handlers have
            // returned.
            this.Progress(0.99, "99%");
            this.ProgressEnd();
        }

        #region IProgress 成员

        private string m_Name = "";
        /// <summary>
        /// This is the last fraction passed to Progress, between 0 and 0.99 here, not a value from
        /// 0 to 100.
        /// </summary>
        public double Percent
        {
            get { return m_Count; }
        }

        public string Name
        {
            get { return m_Name; }
        }

        private string m_Message = String.Empty;
        public string Message
        {
            get { return m_Message; }
        }

        public void ProgressBegin(string Mesg)
        {
            m_Message = Mesg;
        }

        private double m_Count = 0;
        public void Progress(double percent, string Mesg)
        {
            m_Count = percent;
            m_Message = Mesg;
            // DoEvents pumps pending Windows Forms messages on the calling thread before
            // returning.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Only the message changes here; Percent stays at the last value passed to Progress (0.99
        /// after Execute).
        /// </summary>
        public void ProgressEnd()
        {
            m_Message = "100%";
        }

        #endregion

        #region 私有成员变量

        // 数据集标识
        private string m_DskID;
        private string m_DskSystemID;
        /// <summary>
        /// Each row is a name/value pair, with the name in column 0 and the value in column 1, as
        /// built by GetOverlapInfo.GetCoordData.
        /// </summary>
        private object[,] m_param;
        private string m_MetaClassName;
        // 空间图层请求WebService服务
        private ServerCallAgent m_AppAgent;
        private string m_GeometryType;
        private string m_Geometry;
        private Connection m_connection;

        #endregion
    }
}
