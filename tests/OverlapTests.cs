/*
 * Tests of the overlap classes against the ServerCallAgent shown here, which reads overlap.xml
 * from the output folder as its database. Run executes a GetOverlapInfo on sheet D1 for meta class
 * River and waits for its GetFeaturens event. Names reduces the delivered collection to its sorted
 * Name values, so most tests compare one string. The cases cover vector and condition modes,
 * fallback after a failed key query, reprojection, failed downloads and undoing overlap layers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ProjNet.CoordinateSystems;
using TALDANEX.Entities.ConditionEntity;
using TALDANEX.Entities.FeatureEntity;
using TALDANEX.Entities.GeoIssueEntity;
using TALDANEX.Frame;
using TALDANEX.Map.Layers;
using TALDANEX.Server.Agent;
using Xunit;

namespace TALDANEX.Map.Overlap.Tests
{
    public class OverlapTests
    {
        private static readonly string DataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "overlap.xml");

        private static SpecialtySplice Splice(bool vector)
        {
            SpecialtySplice splice = new SpecialtySplice();
            splice.DSID = "D1";
            splice.SetAttrByName("StorageCoordSystemID", "4326");
            // Two corners of the sheet; SearchFeatureByDsKey in the agent takes their bounding
            // rectangle, x 14 to 16 and y -1 to 1, so a point such as (15, 0) lies inside.
            splice.SetAttrByName("Geometry", "14 -1,16 1");
            splice.SetAttrByName("GeometryType", "Polygon");
            splice.SetAttrByName("ISVECTORCOORDDATA", vector);
            splice.SetAttrByName("SystemID", "S1");
            return splice;
        }

        private static Features Run(GetOverlapInfo info, SpecialtySplice splice, CoordSystem.CoordSystem display, string systemID = "S1")
        {
            Features delivered = null;
            FeatureLayer deliveredLayer = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Each call adds a handler; earlier handlers on a reused GetOverlapInfo stay
            // subscribed but only write their own captured locals, so this call still returns the
            // latest delivery.
            info.GetFeaturens += (features, layer) => { delivered = features; deliveredLayer = layer; done.Set(); };
            FeatureLayer featureLayer = new FeatureLayer();
            info.Execute(splice, "River", new Connection(DataFile, systemID), display, featureLayer);
            Assert.True(done.WaitOne(10000));
            Assert.Same(featureLayer, deliveredLayer);
            Assert.Equal("River", delivered.MetaClassName);
            return delivered;
        }

        private static string Names(Features features)
        {
            // Name values arrive as strings, since the agent's ToFeatures stores every column with
            // ToString, so ordering them sorts text.
            return string.Join(",", Enumerable.Range(0, features.Count).Select(i => features[i].GetAttrByName("Name")).OrderBy(n => n));
        }

        [Fact]
        public void VectorModeDeliversTheSheetsFeaturesUntouchedWhenDisplayEqualsStorage()
        {
            CoordSystem.CoordSystem display = new CoordSystem.CoordSystem();
            display.Data = GeographicCoordinateSystem.WGS84.WKT;
            Features features = Run(new GetOverlapInfo("S1"), Splice(true), display);
            Assert.Equal("A,B", Names(features));
            Feature a = Enumerable.Range(0, features.Count).Select(i => features[i]).First(f => (string) f.GetAttrByName("Name") == "A");
            // Exact equality: with display and storage alike the point is expected not to move at
            // all.
            Assert.Equal(new double[] { 15, 0 }, a.Geometry.Points[0]);
        }

        [Fact]
        public void VectorModeAppliesNameValueConditions()
        {
            // The padded " Name = B " is expected to act as Name=B; a null display is passed.
            Assert.Equal("B", Names(Run(new GetOverlapInfo("S1", new[] { " Name = B " }), Splice(true), null)));
        }

        [Fact]
        public void ConditionModeUsesTheSplicesCondition()
        {
            SpecialtySplice splice = Splice(false);
            SimpleCondition condition = new SimpleCondition();
            condition.AttrName = "Name";
            condition.CompareOperator = CompareTypeEnum.In;
            condition.Value = new object[] { "C", "D", "E" };
            splice.Condition = condition;
            Assert.Equal("C,D", Names(Run(new GetOverlapInfo("S1"), splice, null)));
        }

        [Fact]
        public void ConditionModeWithDSKeyMatchesTheKeysOfTheDataset()
        {
            SpecialtySplice splice = Splice(false);
            splice.UseDSKey = true;
            splice.AttrNames = "Name";
            // With Group=g1 and AttrNames Name, dataset D1 is expected to pick features A and C.
            Assert.Equal("A,C", Names(Run(new GetOverlapInfo("S1", new[] { "Group=g1" }), splice, null)));
        }

        [Fact]
        public void FailedDSKeyQueryFallsBackToNoCondition()
        {
            SpecialtySplice splice = Splice(false);
            splice.UseDSKey = true;
            splice.AttrNames = "Name";
            GetOverlapInfo info = new GetOverlapInfo("S1", new[] { "Group=g1" });
            Assert.Equal("A,C", Names(Run(info, splice, null)));
            // NoSuchDataset names no table, so the key query fails; the same instance is then
            // expected to return the unfiltered set.
            splice.DSID = "NoSuchDataset";
            Assert.Equal("A,B,C,D", Names(Run(info, splice, null)));
        }

        [Fact]
        public void FeaturesAreReprojectedIntoTheDisplaySystemAndTagged()
        {
            CoordSystem.CoordSystem display = new CoordSystem.CoordSystem();
            display.Data = "PROJCS[\"UTM 33N\", " + GeographicCoordinateSystem.WGS84.WKT + ", PROJECTION[\"Transverse_Mercator\"], " +
                "PARAMETER[\"latitude_of_origin\", 0], PARAMETER[\"central_meridian\", 15], PARAMETER[\"scale_factor\", 0.9996], " +
                "PARAMETER[\"false_easting\", 500000], PARAMETER[\"false_northing\", 0], UNIT[\"metre\", 1]]";
            // The connection's system id "Client" differs from the "S1" given to GetOverlapInfo;
            // delivered features are expected to carry "Client" as SystemID.
            Features features = Run(new GetOverlapInfo("S1", new[] { "Name=A" }), Splice(true), display, "Client");
            Assert.Equal("Client", features[0].GetAttrByName("SystemID"));
            // Point (15, 0) lies on central meridian 15 and the equator, so it maps to the false
            // easting 500000 and northing 0, checked to three decimals.
            Assert.Equal(500000, features[0].Geometry.Points[0][0], 3);
            Assert.Equal(0, features[0].Geometry.Points[0][1], 3);
        }

        [Fact]
        public void FailedDownloadsRaiseAnEmptyCollectionAndEndProgress()
        {
            // ReadXml in the agent cannot open this path and throws; the download is still
            // expected to raise FeatureLoad with an empty collection and end at Percent 0.99 with
            // message 100%.
            DBVectorCoordDownload download = new DBVectorCoordDownload("D1", "S1", new object[0, 2], "River",
                new Connection(DataFile + ".missing", "S1"), "Polygon", null);
            Features raised = null;
            download.FeatureLoad += features => raised = features;
            download.Execute();
            Assert.Equal(0, raised.Count);
            Assert.Equal(0.99, download.Percent);
            Assert.Equal("100%", download.Message);

            // NoSuchClass names no table, so the agent's lookup gives null and the query throws;
            // an empty collection is again expected.
            OverlapDownload query = new OverlapDownload(Splice(false), new Connection(DataFile, "S1"), "4326", "NoSuchClass", null);
            raised = null;
            query.FeatureLoad += features => raised = features;
            query.Execute();
            Assert.Equal(0, raised.Count);
            Assert.Equal("100%", query.Message);
        }

        [Fact]
        public void OverlapCommandAddsAndRemovesTheLayers()
        {
            Application application = new Application();
            application.Map.ActivedMapview = new MapView.MapView();
            List<FeatureLayer> layers = new List<FeatureLayer> { new FeatureLayer(), new FeatureLayer() };
            OverlapCommand command = new OverlapCommand(layers, application);
            command.Excute();
            Assert.Equal(layers, application.Map.Overlap);
            command.UnExcute();
            Assert.Empty(application.Map.Overlap);

            // With no active map view, Excute and UnExcute are still expected to add and remove
            // the layers.
            application.Map.ActivedMapview = null;
            command.Excute();
            Assert.Equal(layers, application.Map.Overlap);
            command.UnExcute();
            Assert.Empty(application.Map.Overlap);
        }
    }
}
