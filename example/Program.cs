/*
 * Runs the overlap flow against the server named on the command line. It describes sheet D1 by two
 * corner points stored in system 4326 and asks GetOverlapInfo for its River features in the
 * display system queried by id 32633, printing each delivered feature's attributes and points. It
 * then adds two layers to a new application's map through OverlapCommand, undoes that, and prints
 * the overlap layer count after each step.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TALDANEX.Entities.FeatureEntity;
using TALDANEX.Entities.GeoIssueEntity;
using TALDANEX.Frame;
using TALDANEX.Map.Layers;
using TALDANEX.Server.Agent;

namespace TALDANEX.Map.Overlap.Example
{
    /// <summary>
    /// 取图幅 D1 中的河流要素，转换到 UTM 33N 显示，再把图层叠加到地图并撤销
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            // args[0] is the server address, which the ServerCallAgent shown here opens as the
            // path of its XML data file; without an argument this throws IndexOutOfRangeException.
            Connection connection = new Connection(args[0], "S1");
            SpecialtySplice splice = new SpecialtySplice();
            splice.DSID = "D1";
            splice.SetAttrByName("StorageCoordSystemID", "4326");
            // Two corner points in "x y,x y" form; the agent's SearchFeatureByDsKey takes their
            // bounding rectangle, here x 15 to 16.5 and y 46 to 47.
            splice.SetAttrByName("Geometry", "15 46,16.5 47");
            splice.SetAttrByName("GeometryType", "Polygon");
            splice.SetAttrByName("ISVECTORCOORDDATA", true);
            CoordSystem.CoordSystem display = new CoordSystem.CoordSystem();
            display.Data = new ServerCallAgent(connection).QueryCoordSysData("32633");

            // Delivery may come after Execute returns, so Main blocks on this event for up to 10
            // seconds and otherwise reports that nothing came.
            ManualResetEvent delivered = new ManualResetEvent(false);
            GetOverlapInfo info = new GetOverlapInfo("S1");
            info.GetFeaturens += delegate(Features features, FeatureLayer featureLayer)
            {
                Console.WriteLine("{0}: {1} features", features.MetaClassName, features.Count);
                for (int i = 0; i < features.Count; i++)
                {
                    foreach (KeyValuePair<string, object> attr in features[i].Attributes)
                        Console.Write("{0}={1} ", attr.Key, attr.Value);
                    foreach (double[] point in features[i].Geometry.Points)
                        Console.Write("({0:F1} {1:F1}) ", point[0], point[1]);
                    Console.WriteLine();
                }
                delivered.Set();
            };
            FeatureLayer layer = new FeatureLayer();
            info.Execute(splice, "River", connection, display, layer);
            if (!delivered.WaitOne(10000))
                Console.WriteLine("no features delivered");

            Application application = new Application();
            application.Map.ActivedMapview = new MapView.MapView();
            OverlapCommand command = new OverlapCommand(new List<FeatureLayer> { layer, new FeatureLayer() }, application);
            command.Excute();
            Console.WriteLine("overlap layers after Excute: {0}", application.Map.Overlap.Count);
            command.UnExcute();
            Console.WriteLine("overlap layers after UnExcute: {0}", application.Map.Overlap.Count);
        }
    }
}
