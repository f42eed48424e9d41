/*
 * Drives the plug-in's block, attribute and point-symbol calls on a drawing opened by OpenDrawing,
 * whose plug-in, handle H, database Db and transaction Tr each call inside a using block shares.
 * Objects are created through the plug-in, which returns their handles as longs. They are then
 * read back either through the plug-in's own getters and ID collections or by opening the handle
 * with Open<T> and checking the host object. BlockOf links the two views by turning a reference
 * handle into its block definition. The expected positions show northing becoming Y and easting
 * becoming X.
 */
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using static SelvaRel.Tests.DrawingTests;

namespace SelvaRel.Tests
{
    public class BlockTests
    {
        /// <summary>
        /// Asks the plug-in for the handle of the reference's block definition and opens that
        /// definition. A handle that is not in the drawing makes the plug-in call throw, as
        /// AHandleThatIsNotInTheDrawing shows.
        /// </summary>
        static BlockTableRecord BlockOf(OpenDrawing d, long reference)
        {
            return d.Open<BlockTableRecord>(d.Plugin.Utility_GetBlockIdFromBlockReference(d.H, reference));
        }

        [Fact]
        public void SurveyBlocks()
        {
            using (var d = new OpenDrawing())
            {
                long point = d.Plugin.TopsurvPointBlock_Create(d.H, "P7", "Survey", 100, 200, 3);
                // The two polyline calls differ in their flag and their argument count.
                // Polyline_GetObjectIdCollection lists both, which is why the count below is 2,
                // and vertices are added through the handle each call gives back.
                long line = d.Plugin.TopsurvPolylineBlock_Create(d.H, "L1", "Survey", 100, 200, 3, false, out long hLine);
                d.Plugin.Polyline_AddPoint(d.H, hLine, 100, 200, 3, 0);
                d.Plugin.Polyline_AddPoint(d.H, hLine, 110, 200, 3, 0);
                d.Plugin.TopsurvPolylineBlock_Create(d.H, "L2", "Kerbs", 0, 0, 0, 0, 0, 0, true, out long hLine3d);
                d.Plugin.Polyline_AddPoint(d.H, hLine3d, 5, 5, 5, 0);
                d.Plugin.TopsurvArcBlock_Create(d.H, "A1", "Survey", 10, 20, 0, 2, 0, 1, 0, 0, 0, out long hArc);
                d.Plugin.TopsurvCircleBlock_Create(d.H, "C1", "Survey", 10, 20, 0, 4, 0, 0, 0, out long hCircle);

                // Locking the Survey layer before the reads shows that the getters below still
                // work on entities of a locked layer.
                var layers = (LayerTable)d.Tr.GetObject(d.Db.LayerTableId, OpenMode.ForRead);
                ((LayerTableRecord)d.Tr.GetObject(layers["Survey"], OpenMode.ForWrite)).IsLocked = true;
                Assert.Equal("P7", BlockOf(d, point).Name);
                Assert.Equal("L1", BlockOf(d, line).Name);
                Assert.Equal("Survey", d.Open<BlockReference>(point).Layer);
                d.Plugin.Point_GetObjectIdCollection(d.H, out var points);
                // Point_Get gives back the northing, easting and height the point was created
                // with: 100, 200 and 3.
                d.Plugin.Point_Get(d.H, Ids(points).Single(), out string name, out string layer, out double n, out double e, out double h, out int color);
                Assert.Equal(new[] { 100.0, 200.0, 3.0 }, new[] { n, e, h });
                d.Plugin.Polyline_GetObjectIdCollection(d.H, out var lines);
                Assert.Equal(2, Ids(lines).Count);
                // Reads vertex 1 of polyline 0, the second point added to L1, at northing 110 and
                // easting 200.
                d.Plugin.Polyline_GetPoint(d.H, 0, 1, false, out n, out e, out h, out double bulge);
                Assert.Equal(new[] { 110.0, 200.0 }, new[] { n, e });
                d.Plugin.Arc_GetObjectIdCollection(d.H, out var arcs);
                d.Plugin.Arc_Get(d.H, Ids(arcs).Single(), out name, out layer, out n, out e, out h, out double start, out double end,
                    out double radius, out color, out int style, out int width);
                // Arc_Get gives back the centre at northing 10 and easting 20 and the radius of 2
                // it was created with.
                Assert.Equal(new[] { 10.0, 20.0, 2.0 }, new[] { n, e, radius });
                d.Plugin.Circle_GetObjectIdCollection(d.H, out var circles);
                Assert.Single(Ids(circles));
                Assert.Equal(4, d.Open<Circle>(hCircle).Radius);
            }
        }

        [Fact]
        public void CarlsonPointBlocksCarryNameElevationAndDescription()
        {
            using (var d = new OpenDrawing())
            {
                // Definitions are made before the reference, which carries its name, elevation
                // text and description as attributes.
                d.Plugin.CarlsonPointBlock_CreateDefinitions(d.H);
                long reference = d.Plugin.CarlsonPointBlock_Create(d.H, "P1", "Survey", "TREE", 100, 200, 3, "3.00", "TREE oak");

                var block = d.Open<BlockReference>(reference);
                // Layers are built from the prefix. TREE gives TREE_Points for the reference,
                // TREE_pntelev for the elevation and TREE_pntno, colour index 3, for the name,
                // while the tags are TREE_PT#, TREE_ELEV2 and TREE_DESC2.
                Assert.Equal("TREE_Points", block.Layer);
                Assert.Equal("Carlson Point Block", BlockOf(d, reference).Name);
                var attributes = block.AttributeCollection.Cast<ObjectId>()
                    .Select(id => (AttributeReference)d.Tr.GetObject(id, OpenMode.ForRead)).ToList();
                Assert.Equal(new[] { "TREE_PT#", "TREE_ELEV2", "TREE_DESC2" }, attributes.Select(a => a.Tag));
                Assert.Equal(new[] { "P1", "3.00", "TREE oak" }, attributes.Select(a => a.TextString));
                Assert.Equal("TREE_pntelev", attributes[1].Layer);
                // The elevation sits one text line plus a gap below the name, placed by the reference.
                Assert.Equal(200 + 10, attributes[1].Position.X, 9);
                Assert.Equal(100 - 20, attributes[1].Position.Y, 9);
                var layers = (LayerTable)d.Tr.GetObject(d.Db.LayerTableId, OpenMode.ForRead);
                var nameLayer = (LayerTableRecord)d.Tr.GetObject(layers["TREE_pntno"], OpenMode.ForRead);
                Assert.Equal(3, nameLayer.Color.ColorIndex);
            }
            // A new session on the same drawing finds the block and its attribute definitions.
            using (var d = new OpenDrawing(fresh: false))
            {
                // Calling CreateDefinitions in a second session must reuse the existing block
                // rather than add a second set, so the definition still holds exactly 3 attribute
                // definitions.
                d.Plugin.CarlsonPointBlock_CreateDefinitions(d.H);
                long reference = d.Plugin.CarlsonPointBlock_Create(d.H, "P2", "Survey", "TREE", 0, 0, 0, "0.00", "TREE");
                Assert.Equal(3, BlockOf(d, reference).Cast<ObjectId>().Count(id => d.Tr.GetObject(id, OpenMode.ForRead) is AttributeDefinition));
            }
        }

        [Fact]
        public void AttributesOnABlockAndItsReference()
        {
            using (var d = new OpenDrawing())
            {
                long reference = d.Plugin.TopsurvPointBlock_Create(d.H, "P2", "Survey", 100, 200, 0);
                long block = d.Plugin.Utility_GetBlockIdFromBlockReference(d.H, reference);
                d.Plugin.Layer_Create(d.H, "Attrs");
                // The definition goes into the block behind the reference, on a newly created
                // layer. The test expects it invisible and with the prompt Owner.
                long definition = d.Plugin.Attributes_CreateAttributeDefinition(d.H, block, "Owner", "OWNER", "-", 100, 200, 0, "Attrs", 1, false);
                // Though given the position 0,0,0, the attribute ends at X 210 and Y 80 for a
                // reference at northing 100 and easting 200. This is the same offset of 10 and -20
                // as the Carlson elevation attribute.
                long attribute = d.Plugin.Attributes_CreateAttribute(d.H, reference, definition, "OWNER", "city", 0, 0, 0);

                var def = d.Open<AttributeDefinition>(definition);
                Assert.True(def.Invisible);
                Assert.Equal("Owner", def.Prompt);
                var attr = d.Open<AttributeReference>(attribute);
                Assert.Equal("city", attr.TextString);
                Assert.Equal(210, attr.Position.X, 9);
                Assert.Equal(80, attr.Position.Y, 9);
                // Creating the attribute also attaches it to the reference, which then holds
                // exactly one.
                Assert.Equal(1, d.Open<BlockReference>(reference).AttributeCollection.Count);
            }
        }

        [Fact]
        public void PointSymbolsAreBlocksPlacedAtThePoint()
        {
            using (var d = new OpenDrawing())
            {
                // Calling CreateDefinitions twice still leaves 17 symbol definitions, so a
                // repeated call does not add duplicates.
                d.Plugin.PointSymbol_CreateDefinitions(d.H);
                d.Plugin.PointSymbol_CreateDefinitions(d.H);
                // Colour 0x0000FF comes out as red 255, so the low byte is red. Index 5 selects
                // block SELVATRO_SYMBOL_05, which holds a single entity.
                long symbol = d.Plugin.PointSymbol_Create(d.H, "P3", "TREE", 100, 200, 3, 0x0000FF, 5);
                // int.MinValue is the value Utility_GetByLayerFlag32 returns, so this reference
                // takes its layer's colour. An empty prefix is accepted here.
                long plain = d.Plugin.PointSymbol_Create(d.H, "P4", "", 0, 0, 0, int.MinValue, 16);

                var reference = d.Open<BlockReference>(symbol);
                // Northing 100 and easting 200 give X 200 and Y 100, with the height kept as Z.
                Assert.Equal(new[] { 200.0, 100.0, 3.0 }, new[] { reference.Position.X, reference.Position.Y, reference.Position.Z });
                Assert.Equal("TREE_Points", reference.Layer);
                Assert.Equal(System.Drawing.Color.FromArgb(255, 0, 0).ToArgb(), reference.Color.ColorValue.ToArgb());
                Assert.Equal("SELVATRO_SYMBOL_05", BlockOf(d, symbol).Name);
                Assert.Single(BlockOf(d, symbol));
                Assert.True(d.Open<BlockReference>(plain).Color.IsByLayer);
                Assert.Equal(17, d.Session.SymbolBlockDefinitions.Count);
                // Valid symbol indices run from 0 to 16, so 17 throws.
                Assert.Throws<System.ArgumentOutOfRangeException>(() => d.Plugin.PointSymbol_Create(d.H, "P5", "", 0, 0, 0, 0, 17));
            }
        }

        [Fact]
        public void AHandleThatIsNotInTheDrawing()
        {
            using (var d = new OpenDrawing())
            {
                // A handle with no object behind it gives a null ObjectId from the lookup, but the
                // plug-in call throws instead of returning a value.
                Assert.True(WelneNix.DatabaseServices.HandleToObjectId(987654, d.Db).IsNull);
                Assert.ThrowsAny<System.Exception>(() => d.Plugin.Utility_GetBlockIdFromBlockReference(d.H, 987654));
            }
        }

        [Fact]
        public void RegenAndFlags()
        {
            using (var d = new OpenDrawing())
            {
                // Regen is measured as one more screen update than the count read before it, plus
                // one editor regen.
                int screens = Autodesk.AutoCAD.ApplicationServices.Core.Application.ScreenUpdates;
                d.Plugin.Utility_Regen(d.H);
                Assert.Equal(screens + 1, Autodesk.AutoCAD.ApplicationServices.Core.Application.ScreenUpdates);
                Assert.Equal(1, d.Session.CurrentDocument.Editor.Regens);
                // The by-layer flag is the top bit, the by-code flag the bit below it, and the
                // mask both together, 0xC0000000.
                Assert.Equal(int.MinValue, d.Plugin.Utility_GetByLayerFlag32());
                Assert.Equal(0x40000000, d.Plugin.Utility_GetByCodeFlag32());
                Assert.Equal(unchecked((int)0xC0000000), d.Plugin.Utility_GetByMask32());
            }
        }
    }
}
