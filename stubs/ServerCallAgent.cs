// Stand-in for the middle-tier web service: answers every call from the XML data file whose path is
// the connection's server address. Each element is a row, its name the table: CoordSys (ID, Data),
// one table per meta class (SystemID, DSID, attributes, Geometry "x y,x y"), and one per dataset id
// (its key in the first column).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TALDANEX.Entities.ConditionEntity;
using TALDANEX.Entities.FeatureEntity;
using TALDANEX.Entities.Geometries;

namespace TALDANEX.Server.Agent
{
    public class ServerCallAgent
    {
        private DataSet m_Data = new DataSet();

        public ServerCallAgent(Connection connection)
        {
            m_Data.ReadXml(connection.ServerAddress);
        }

        public string QueryCoordSysData(string id)
        {
            foreach (DataRow row in m_Data.Tables["CoordSys"].Rows)
            {
                if (row["ID"].ToString() == id)
                    return row["Data"].ToString();
            }
            return null;
        }

        /// <summary>
        /// 数据集、系统及每个 (名称, 值) 参数都相符，且有点落在图幅外包矩形内的要素，序列化为字节
        /// </summary>
        public byte[] SearchFeatureByDsKey(string dsKey, object[,] param, string metaClassName, string systemID,
                                           string geometryType, string geometry)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["DSID"] = dsKey;
            values["SystemID"] = systemID;
            for (int i = 0; i < param.GetLength(0); i++)
                values[param[i, 0].ToString()] = param[i, 1];
            Features features = new Features();
            features.MetaClassName = metaClassName;
            Geometry sheet = ParseGeometry(geometry);
            foreach (Feature feature in ToFeatures(Select(metaClassName, values)))
            {
                if (sheet == null || feature.Geometry != null && feature.Geometry.Points.Exists(p => Inside(sheet, p)))
                    features.Append(feature);
            }
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, features);
            return stream.ToArray();
        }

        /// <summary>
        /// 该系统中满足条件的要素；无条件时为全部要素
        /// </summary>
        public Features SearchFeaturByCondition(string metaClassName, Condition condition, string systemID, string coordSystemID)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["SystemID"] = systemID;
            SimpleCondition simple = condition as SimpleCondition;
            Features result = new Features();
            result.MetaClassName = metaClassName;
            foreach (Feature feature in ToFeatures(Select(metaClassName, values)))
            {
                if (simple == null || Array.IndexOf((object[]) simple.Value, feature.GetAttrByName(simple.AttrName)) >= 0)
                    result.Append(feature);
            }
            return result;
        }

        /// <summary>
        /// 数据集表中与要素每个属性都相符的行
        /// </summary>
        public DataTable OpenDSKeyParam(string dsID, Feature feature, string systemID)
        {
            Dictionary<string, object> values = new Dictionary<string, object>(feature.Attributes);
            values["SystemID"] = systemID;
            DataTable result = m_Data.Tables[dsID].Clone();
            foreach (DataRow row in Select(dsID, values))
                result.ImportRow(row);
            return result;
        }

        // 表中每个给定名称的值都相符的行；名称 MetaClassName 指表名
        private List<DataRow> Select(string tableName, Dictionary<string, object> values)
        {
            DataTable table = m_Data.Tables[tableName];
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in table.Rows)
            {
                bool match = true;
                foreach (KeyValuePair<string, object> pair in values)
                {
                    string actual = pair.Key == "MetaClassName" ? table.TableName
                        : table.Columns.Contains(pair.Key) ? row[pair.Key].ToString() : null;
                    match &= actual != null && actual == Convert.ToString(pair.Value);
                }
                if (match)
                    rows.Add(row);
            }
            return rows;
        }

        private static List<Feature> ToFeatures(List<DataRow> rows)
        {
            List<Feature> features = new List<Feature>();
            foreach (DataRow row in rows)
            {
                Feature feature = new Feature();
                feature.MetaClassName = row.Table.TableName;
                foreach (DataColumn column in row.Table.Columns)
                {
                    if (column.ColumnName == "Geometry")
                        feature.Geometry = ParseGeometry(row[column].ToString());
                    else
                        feature.SetAttrByName(column.ColumnName, row[column].ToString());
                }
                features.Add(feature);
            }
            return features;
        }

        // "x y,x y" 形式的坐标串
        private static Geometry ParseGeometry(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            Geometry geometry = new Geometry();
            foreach (string point in text.Split(','))
            {
                string[] xy = point.Trim().Split(' ');
                geometry.Points.Add(new double[] { double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture) });
            }
            return geometry;
        }

        // 点是否落在图幅的外包矩形内
        private static bool Inside(Geometry sheet, double[] point)
        {
            for (int axis = 0; axis < 2; axis++)
            {
                if (!sheet.Points.Exists(p => p[axis] <= point[axis]) || !sheet.Points.Exists(p => p[axis] >= point[axis]))
                    return false;
            }
            return true;
        }
    }
}
