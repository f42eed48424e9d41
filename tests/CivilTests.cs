/*
 * Checks the Civil 3D side of the plug-in through a session opened by OpenDrawing: cogo points
 * with their styles, colours and numbers, point and label style definitions, points inside block
 * references, TIN surfaces built from a range of point numbers, and LandXML import and export
 * queued as command lines. Each test writes through Plugin or the exchange classes with the
 * session handle d.H. It then reads back either through the plug-in's getters, which take indexes
 * from a GetObjectIdCollection enumeration, or straight from the Civil objects looked up by
 * handle. The style tests call PointStyle_CreateDefinitions before points name a symbol number.
 */
using System.Linq;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Xunit;
using static SelvaRel.Tests.DrawingTests;

namespace SelvaRel.Tests
{
    public class CivilTests
    {
        /// <summary>
        /// Casts the drawing's AcadDatabase to the Civil document view, which Point and the style,
        /// surface and command checks below read from.
        /// </summary>
        static AcadDocumentView Civil(OpenDrawing d) { return (AcadDocumentView)d.Db.AcadDatabase; }

        /// <summary>
        /// Turns a handle returned by AeccPoint_Create into the Civil point entity, so its style,
        /// label style and colour can be checked directly.
        /// </summary>
        static AeccPointEntity Point(OpenDrawing d, long handle) { return (AeccPointEntity)Civil(d).ObjectIdToObject(handle); }

        [Fact]
        public void CogoPointsWithStylesColoursAndNumbers()
        {
            using (var d = new OpenDrawing())
            {
                d.Plugin.PointStyle_CreateDefinitions(d.H);
                // Arguments are name, layer, description, north, east and height.
                long plain = d.Plugin.AeccPoint_Create(d.H, "P1", "Cogo", "TREE oak", 100, 200, 3);
                long styled = d.Plugin.AeccPoint_Create(d.H, "", "Cogo", "POLE", 110, 210, 4, 0x0000FF, 3);
                d.Plugin.AeccPoint_SetColor(d.H, plain, 0x00FF8000);
                d.Plugin.AeccPoint_SetColor(d.H, styled, int.MinValue);
                d.Plugin.AeccPoint_SetStyle(d.H, plain, 7);

                // Points are numbered from 1 in creation order, whatever name was passed.
                Assert.Equal("1", d.Plugin.AeccPoint_GetPointNumberAsString(d.H, plain));
                Assert.Equal("2", d.Plugin.AeccPoint_GetPointNumberAsString(d.H, styled));
                Assert.Equal("MAGNET Point Style - SELVATRO_SYMBOL_07", Point(d, plain).Style.Name);
                Assert.Equal("SELVATRO_SYMBOL_03", Point(d, styled).Style.MarkerSymbolName);
                Assert.Equal("MAGNET Point Label Style", Point(d, styled).LabelStyle.Name);
                // 0x00FF8000 in Win32 byte order is red 0x00, green 0x80, blue 0xFF, hence
                // FromArgb(0, 128, 255).
                Assert.Equal(System.Drawing.Color.FromArgb(0, 128, 255).ToArgb(), Point(d, plain).Color.ColorValue.ToArgb());
                Assert.True(Point(d, styled).Color.IsByLayer);
                Assert.True(((LayerTable)d.Tr.GetObject(d.Db.LayerTableId, OpenMode.ForRead)).Has("Cogo"));

                d.Plugin.AeccPoint_GetObjectIdCollection(d.H, out var points);
                Assert.Equal(new long[] { 0, 1 }, Ids(points));
                d.Plugin.AeccPoint_Get(d.H, 1, out string name, out string layer, out double n, out double e, out double h, out string description);
                // The point created with an empty name reads back with its number "2" as its name.
                Assert.Equal(new object[] { "2", "Cogo", 110.0, 210.0, 4.0, "POLE" }, new object[] { name, layer, n, e, h, description });
            }
        }

        [Fact]
        public void PointStylesAreBuiltOncePerSessionAndFoundBySymbolType()
        {
            using (var d = new OpenDrawing())
            {
                d.Plugin.PointStyle_CreateDefinitions(d.H);
                d.Plugin.PointStyle_CreateDefinitions(d.H);
                // The second definition call adds nothing, so there are still 17 styles.
                Assert.Equal(17, Civil(d).PointStyles.Cast<AeccPointStyle>().Count());
                Assert.Equal(0.002, Civil(d).PointStyles.Cast<AeccPointStyle>().First().MarkerSize, 9);

                // Symbol 99 matches no definition, and the point is created with no style at all.
                long unknown = d.Plugin.AeccPoint_Create(d.H, "P", "Cogo", "", 0, 0, 0, 0, 99);
                Assert.Null(Point(d, unknown).Style);

                // Single also checks that the two definition calls left exactly one label style.
                var label = (AeccLabelStyle)Civil(d).PointLabelStyles.Cast<AeccLabelStyle>().Single();
                var components = label.TextComponents.Cast<AeccLabelStyleTextComponent>().ToList();
                Assert.Equal(new[] { "Point Name", "Point Elevation", "Point Description" }, components.Select(c => c.Name));
                Assert.Equal("<[Point Elevation]>", components[1].Contents.Value);
                Assert.Equal(2, components[1].Color.Value);
                Assert.Equal(0.01, components[1].BorderStyle.Gap.Value, 9);
            }
            // A new session on the same drawing uses the styles already there.
            using (var d = new OpenDrawing(fresh: false))
            {
                d.Plugin.PointStyle_CreateDefinitions(d.H);
                long point = d.Plugin.AeccPoint_Create(d.H, "Q", "Cogo", "", 0, 0, 0, 0, 5);
                Assert.Equal("SELVATRO_SYMBOL_05", Point(d, point).Style.MarkerSymbolName);
                Assert.Equal("MAGNET Point Label Style", Point(d, point).LabelStyle.Name);
            }
        }

        [Fact]
        public void CogoPointsInABlockArePlacedByTheReference()
        {
            using (var d = new OpenDrawing())
            {
                ObjectId block = d.DefineBlock("Cogo block", new Point3d(1, 0, 0));
                d.Draw(new AeccPointEntity(2, 0, 7) { Name = "inner" }, "Cogo block");
                // Worked example: the point (2, 0, 7) lies 1 along X from the block origin (1, 0,
                // 0). A quarter turn takes that offset to (0, 1), and the reference at (50, 50)
                // gives X 50, Y 51, read below as north 51, east 50 and height 7.
                d.Draw(new BlockReference(new Point3d(50, 50, 0), block) { Rotation = System.Math.PI / 2 });

                d.Plugin.AeccPoint_GetObjectIdCollection(d.H, out var points);
                d.Plugin.AeccPoint_Get(d.H, Ids(points).Single(), out string name, out string layer, out double n, out double e, out double h, out string description);
                Assert.Equal("inner", name);
                Assert.Equal(51, n, 9);
                Assert.Equal(50, e, 9);
                Assert.Equal(7, h, 9);
            }
        }

        [Fact]
        public void TinSurfacesTriangulateTheirNumberRange()
        {
            using (var d = new OpenDrawing())
            {
                // These five points get numbers 1 to 5; the fifth, at elevation 9, lies outside
                // the square.
                d.Plugin.AeccPoint_Create(d.H, "", "Cogo", "", 0, 0, 1);
                d.Plugin.AeccPoint_Create(d.H, "", "Cogo", "", 0, 10, 2);
                d.Plugin.AeccPoint_Create(d.H, "", "Cogo", "", 10, 10, 3);
                d.Plugin.AeccPoint_Create(d.H, "", "Cogo", "", 10, 0, 4);
                d.Plugin.AeccPoint_Create(d.H, "", "Cogo", "", 50, 50, 9);
                long surface = d.Plugin.Surface_Create(d.H, "Ground", "Terrain");
                // The number range is passed as strings, and "1" to "4" picks only the square's
                // corners.
                d.Plugin.Surface_AddPoints(d.H, surface, "1", "4");

                // The editor's last message reports how many points went into the surface.
                Assert.Contains("num of points= 4", d.Session.CurrentDocument.Editor.Messages.Last());
                Assert.False(Civil(d).SurfaceStyles["Selvatro Surface Style"].ContourStyle.MajorContourDisplayStylePlan.Visible);
                d.Plugin.Surface_GetObjectIdCollection(d.H, out var surfaces);
                long id = Ids(surfaces).Single();
                d.Plugin.Surface_Get(d.H, id, out string name, out string layer, out int count);
                // The count of 6 matches the length of the vertex array read below.
                Assert.Equal(new object[] { "Ground", "Terrain", 6 }, new object[] { name, layer, count });
                var vertices = d.Plugin.Surface_GetVertices(d.H, id);
                Assert.Equal(6, vertices.Length);
                Assert.DoesNotContain(vertices, v => v.Z == 9);
                // Vertex X is east and Y is north. For example, X 0 and Y 10 is point 4 (north 10,
                // east 0), so its Z must be 4.
                Assert.All(vertices, v => Assert.Equal(v.X == 0 ? (v.Y == 0 ? 1 : 4) : (v.Y == 10 ? 3 : 2), v.Z));
                d.Plugin.Surface_GetVertex(d.H, id, 0, out double n, out double e, out double h);
                // Surface_GetVertex returns north = Y, east = X, height = Z of the same vertex.
                Assert.Equal(new[] { vertices[0].Y, vertices[0].X, vertices[0].Z }, new[] { n, e, h });
            }
        }

        [Fact]
        public void LandXmlCommandLinesGoToTheDrawing()
        {
            using (var d = new OpenDrawing())
            {
                var exchange = new CSelvatroToCivil3DConnectExchangeImpl2014();
                var commands = Civil(d).Commands;
                exchange.Exchange_ExportLandXML(d.H, "out.xml");
                exchange.Exchange_ExportLandXML(d.H, "");
                exchange.Exchange_ImportLandXML(d.H, "");
                // Nothing is queued by the two exports made before a corridor exists or by the
                // import with an empty path.
                Assert.Empty(commands);

                // Quotes and line breaks are dropped from the path, giving "my site.xml" in the
                // queued command.
                exchange.Exchange_ImportLandXML(d.H, "my \"site\"\r\n.xml");
                ((AeccCorridorsStandIn)Civil(d).Corridors).Add(new AeccCorridorStandIn("Main road"));
                // With a corridor in the drawing, the 2020 export queues its command after the
                // import's, with the newline and quote stripped in the same way.
                new CSelvatroToCivil3DConnectExchangeImpl2020().Exchange_ExportLandXML(d.H, "roads\n\".xml");
                Assert.Equal(new[] { "_.-landxmlin \"my site.xml\" \n", "_.-landxmlout \"roads.xml\" \n" }, commands);
            }
        }
    }
}
