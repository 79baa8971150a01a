/*
 * Fetches the overlap-analysis features for a map sheet in the background, brings them into the
 * display coordinate system and passes them, together with a target layer, to GetFeaturens
 * subscribers. Execute reads the storage coordinate system and the geometry filter from the
 * sheet's attributes. If ISVECTORCOORDDATA is set, it starts a DBVectorCoordDownload with
 * name/value parameters. Otherwise it builds a Condition and starts an OverlapDownload. Both
 * downloads call GetFeaturesInfo through FeatureLoad, and that method reads the fields Execute
 * set, so a later Execute on the same instance changes what a pending result is converted with and
 * sent to.
 */
using System;
using System.Data;

using TALDANEX.CoordSystem;
using TALDANEX.Entities.ConditionEntity;
using TALDANEX.Entities.FeatureEntity;
using TALDANEX.Entities.GeoIssueEntity;
using TALDANEX.Map.Layers;
using TALDANEX.Map.MapView;
using TALDANEX.Map.Store;
using TALDANEX.Server.Agent;
using TALDANEX.Entities.Geometries;
using System.Runtime.CompilerServices;


namespace TALDANEX.Map.Overlap
{
    ///// <summary>
    ///// 获取叠加分析对象信息类
    ///// </summary>
    public class GetOverlapInfo
    {
        // 多播委托
        private eventFeaturens m_GetFeaturens;
        /// <summary>
        /// Handlers get the result collection and the layer that was passed to the latest Execute.
        /// </summary>
        public delegate void eventFeaturens(Features features,FeatureLayer featureLayer);

        public event eventFeaturens GetFeaturens
        {
            // MethodImplOptions.Synchronized locks the instance while a handler is added or
            // removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {m_GetFeaturens += value;}
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {m_GetFeaturens -= value;}
        }
        public GetOverlapInfo(string systemID)
        {
            m_System = systemID;
        }

        /// <summary>
        /// Each entry is a "name=value" string; GetCoordData and GetCondition split it on '='.
        /// </summary>
        public GetOverlapInfo(string systemID, string[] Condition)
        {
            m_System = systemID;
            m_Condition = Condition;
        }

        /// <summary>
        /// 获取图幅的叠加分析要素
        /// </summary>
        /// <param name="splice">图幅</param>
        /// <param name="metaClassName">数据集元数据</param>
        /// <param name="connection">连接服务器</param>
        /// <param name="DisplayCoordSystem">显示的坐标系统</param>
        public void Execute(SpecialtySplice splice, String metaClassName, Connection connection, CoordSystem.CoordSystem DisplayCoordSystem,FeatureLayer featureLayer)
        {
            m_MetaClassName = metaClassName;
            m_FeatureLayer = featureLayer;
            // 连接当前系统服务器数据库
            m_Connection = connection;
            m_DisplayCoordSystem = DisplayCoordSystem;
            m_AppAgent = new ServerCallAgent(m_Connection);
            // If the attribute is missing, m_StorageCoordSystemID keeps its earlier value, which
            // is null on the first call, and that value is still sent to QueryCoordSysData.
            if (splice.GetAttrByName("StorageCoordSystemID") != null)
                m_StorageCoordSystemID = splice.GetAttrByName("StorageCoordSystemID").ToString();
            m_StorageCoordSystem = new CoordSystem.CoordSystem();
            // The storage system is loaded before the download starts, because GetFeaturesInfo
            // compares against it.
            m_StorageCoordSystem.Data = m_AppAgent.QueryCoordSysData(m_StorageCoordSystemID);
            if (splice.GetAttrByName("Geometry") != null)
                m_Geometry = splice.GetAttrByName("Geometry").ToString();
            if (splice.GetAttrByName("GeometryType") != null)
                m_GeometryType = splice.GetAttrByName("GeometryType").ToString();

            // The attribute must be a boxed bool; a null or another type throws here before any
            // download starts.
            if ((bool)splice.GetAttrByName("ISVECTORCOORDDATA"))
            {
                // 矢量模式数据提取
                GetCoordData(splice); 
            }
            else
            {
                // 影像模式数据提取 
                GetConditionInfo(splice);
            }
        }

        private void GetCoordData(SpecialtySplice splice)
        {
            string dsID = splice.DSID; //数据集id
           //DsKey和条件分析结合
            object[,] param = null;
            // With no conditions, param is [["MetaClassName", meta]]. With {"A = 1", "B=2"}, param
            // is [["A","1"],["B","2"]], and the meta class name is passed to the download only as
            // its own argument.
            if (m_Condition == null || m_Condition.Length == 0)
            {
                param = new object[1, 2];
                param[0, 0] = "MetaClassName";
                param[0, 1] = m_MetaClassName;
            }
            else
            {
                param = new object[m_Condition.Length, 2];
                for(int j=0;j<m_Condition.Length;j++)
                {
                    // Only the first two parts are used, so "a=b=c" gives the value "b". An entry
                    // without '=' makes coll[1] throw IndexOutOfRangeException, which is not
                    // caught here.
                    string[] coll = m_Condition[j].Split('=');
                    param[j, 0] = coll[0].Trim();
                    param[j, 1] = coll[1].Trim();
                }
            }
            DBVectorCoordDownload download = new DBVectorCoordDownload(dsID, m_System, param, m_MetaClassName, m_Connection, m_GeometryType, m_Geometry);
            download.FeatureLoad += new ObjectStore.FeatureLoadHander(GetFeaturesInfo);
            // Execute returns before any results exist; they arrive later in GetFeaturesInfo.
            download.Start();
        }

        private void GetConditionInfo(SpecialtySplice splice)
        {
            Condition vCondition = GetCondition(splice);
            // The condition from GetCondition may be null when the DS key query failed.
            OverlapDownload download = new OverlapDownload(splice, m_Connection, m_StorageCoordSystemID, m_MetaClassName, vCondition);
            download.FeatureLoad += new ObjectStore.FeatureLoadHander(GetFeaturesInfo);
            download.Start();
        }

        private void GetFeaturesInfo(Features features)
        {
            // A new collection is built on each callback, replacing any earlier m_Features.
            m_Features = new Features();
            m_Features.MetaClassName = m_MetaClassName;
            // Conversion happens only when a display system is set and differs from the storage
            // one. Otherwise the incoming collection object is passed on unchanged. Features with
            // no geometry are appended without getting a SystemID.
            if (m_DisplayCoordSystem != null && !m_DisplayCoordSystem.Equals(m_StorageCoordSystem))
            {
                for (int i = 0; i < features.Count; i++)
                {
                    Feature vFeature = features[i];
                    if (vFeature.Geometry != null)
                    {
                        if (!m_DisplayCoordSystem.Equals(m_StorageCoordSystem))
                        {
                            vFeature.SetAttrByName("SystemID", m_Connection.SystemID);
                            // 转换坐标
                            m_StorageCoordSystem.Transform(vFeature.Geometry, m_DisplayCoordSystem);
                        }
                    }
                    m_Features.Append(vFeature);
                }
            }
            else
            {
                m_Features = features;
            }
            // Subscribers get the result together with the layer stored by the latest Execute.
            if (m_GetFeaturens != null)
                m_GetFeaturens(m_Features,m_FeatureLayer);
        }

        /// <summary>
        /// For DS-key sheets, the condition attributes are set on a probe Feature and the server is
        /// asked for a DataTable. The first-column values then become an In list on
        /// splice.AttrNames. For example, rows 3 and 7 give AttrName In {3, 7}, and an empty table
        /// gives In with an empty array rather than null.
        /// </summary>
        private Condition GetCondition(SpecialtySplice splice)
        {
            Condition result = null;
            //数据驱动图 根据DSKey查询获取SpecialtySplice的条件
            if (splice.UseDSKey)
            {
                // A failed DS key query is swallowed; table then stays null, which yields a null
                // condition.
                table = null;
                try
                {
                    Feature feature = new Feature();
                    if (m_Condition != null && m_Condition.Length > 0)
                    {
                        feature.MetaClassName = m_MetaClassName;
                        for (int i = 0; i < m_Condition.Length; i++)
                        {
                            string[] coll = m_Condition[i].Split('=');
                            string attrName = coll[0].Trim();
                            string attrVal = coll[1].Trim();
                            feature.SetAttrByName(attrName, attrVal);
                        }
                    }
                    table = m_AppAgent.OpenDSKeyParam(splice.DSID, feature, m_System);
                }
                catch (Exception)
                {
                }

                if (table != null)
                {
                    keyValues = new object[table.Rows.Count];
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        keyValues[i] = table.Rows[i][0];
                    }
                    result = new SimpleCondition();
                    ((SimpleCondition) result).MetaClassName = m_MetaClassName;
                    ((SimpleCondition) result).AttrName = splice.AttrNames;
                    ((SimpleCondition) result).CompareOperator = CompareTypeEnum.In;
                    ((SimpleCondition) result).Value = keyValues;
                }
            }
            else
            {
                // Sheets that don't use a DS key supply their own condition, which is returned as
                // is.
                result = splice.Condition;
            }
            return result;
        }

        #region 私有成员变量

        private string m_System;
        private string m_MetaClassName;
        private Features m_Features;
        private Connection m_Connection;
        private ServerCallAgent m_AppAgent;
        private FeatureLayer m_FeatureLayer;
        /// <summary>
        /// table and keyValues are overwritten on each GetCondition call.
        /// </summary>
        private DataTable table = null;
        private string[] m_Condition = null;
        private object[] keyValues;
        private CoordSystem.CoordSystem m_DisplayCoordSystem;    // 显示的坐标系统
        private string m_StorageCoordSystemID;
        private CoordSystem.CoordSystem m_StorageCoordSystem;    // 存储的坐标系统

        private string m_GeometryType;
        private string m_Geometry;

        #endregion
    }
}
