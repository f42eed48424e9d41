/*
 * Checks the plug-in's plain AutoCAD entities (layers, points, 2D and 3D polylines, arcs, circles,
 * lines, polyface meshes, 3D faces and texts), both as the plug-in writes them and as the user
 * draws them with OpenDrawing's Draw, DefineBlock and DrawNested. Each Get*ObjectIdCollection call
 * numbers what it finds 0, 1, 2 and so on, including entities reached through block references,
 * and the matching Get call takes such an index. Coordinates are read in world space after the
 * block transforms, with north = Y and east = X. Colours use Win32 byte order and int.MinValue as
 * the ByLayer flag, named by the Red and ByLayer constants.
 */
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace SelvaRel.Tests
{
    public class DrawingTests
    {
        /// <summary>
        /// Drains an enumerator returned by a Get*ObjectIdCollection call, unboxing each Current as
        /// a long, and leaves it at its end, so it reads each collection once. CivilTests shares it
        /// through using static.
        /// </summary>
        internal static List<long> Ids(IEnumerator enumerator)
        {
            var ids = new List<long>();
            while (enumerator.MoveNext())
                ids.Add((long)enumerator.Current);
            return ids;
        }

        const int ByLayer = int.MinValue;
        const int Red = 0x0000FF; // Win32 order: red in the low byte

        [Fact]
        public void LayersAreCreatedOrReturnedAndRead()
        {
            using (var d = new OpenDrawing())
            {
                long walls = d.Plugin.Layer_Create(d.H, "Walls");
                // Creating an existing layer name returns that layer's handle instead of adding a
                // second one.
                Assert.Equal(walls, d.Plugin.Layer_Create(d.H, "Walls"));
                // After the name come colour, line style and width, then three zeros, in the order
                // Layer_Get returns them.
                long roads = d.Plugin.Layer_Create(d.H, "Roads", Red, (int)SelvatroLib.LineStyleType.DASHED, 3, 0, 0, 0);

                d.Plugin.Layer_GetObjectIdCollection(d.H, out var layers);
                // Three entries: Walls once, Roads, and one layer that was already in the drawing.
                Assert.Equal(3, Ids(layers).Count);
                d.Plugin.Layer_Get(d.H, roads, out string name, out int color, out int style, out int width,
                    out int symbol, out int fill, out int transparency, out bool hidden);
                Assert.Equal("Roads", name);
                Assert.Equal(Red, color);
                Assert.False(hidden);
                var record = d.Open<LayerTableRecord>(roads);
                // Width 3 becomes LineWeight090, and the DASHED style becomes the linetype
                // SELVATRO_DASHED.
                Assert.Equal(LineWeight.LineWeight090, record.LineWeight);
                Assert.Equal("SELVATRO_DASHED", ((SymbolTableRecord)d.Tr.GetObject(record.LinetypeObjectId, OpenMode.ForRead)).Name);
            }
        }

        [Fact]
        public void PointsAreCreatedAndFoundInBlocksPlacedByTheReference()
        {
            using (var d = new OpenDrawing())
            {
                d.Plugin.Point_Create(d.H, "Survey", 100, 200, 3);
                ObjectId block = d.DefineBlock("P", new Point3d(1, 1, 0));
                d.Draw(new DBPoint(new Point3d(2, 1, 5)), "P");
                d.Draw(new BlockReference(new Point3d(10, 20, 0), block) { Rotation = System.Math.PI / 2 });
                d.DrawNested(new DBPoint(new Point3d(1, 2, 3)));

                d.Plugin.Point_GetObjectIdCollection(d.H, out var points);
                var ids = Ids(points);
                // Index 0 is the plug-in's point, 1 the one in the rotated block, and 2 the doubly
                // nested one.
                Assert.Equal(new long[] { 0, 1, 2 }, ids);
                d.Plugin.Point_Get(d.H, 0, out string name, out string layer, out double n, out double e, out double h, out int color);
                Assert.Equal(new object[] { "Survey", 100.0, 200.0, 3.0, ByLayer }, new object[] { layer, n, e, h, color });
                d.Plugin.Point_Get(d.H, 1, out name, out layer, out n, out e, out h, out color);
                Assert.Equal(21, n, 9);
                Assert.Equal(10, e, 9);
                Assert.Equal(5, h, 9);
                d.Plugin.Point_Get(d.H, 2, out name, out layer, out n, out e, out h, out color);
                // DrawNested maps (x, y) to (100 - x, 50 - y), so (1, 2, 3) reads as north 48,
                // east 99.
                Assert.Equal(48, n, 9);
                Assert.Equal(99, e, 9);
            }
        }

        [Fact]
        public void EachEnumerationRenewsTheIndexes()
        {
            using (var d = new OpenDrawing())
            {
                d.Plugin.Point_Create(d.H, "A", 1, 1, 0);
                d.Plugin.Point_GetObjectIdCollection(d.H, out var first);
                d.Plugin.Point_Create(d.H, "B", 2, 2, 0);
                d.Plugin.Point_GetObjectIdCollection(d.H, out var second);
                // The first enumeration was taken before B existed and still holds only index 0,
                // even though it is read after B was created.
                Assert.Equal(new long[] { 0 }, Ids(first));
                Assert.Equal(new long[] { 0, 1 }, Ids(second));
                // Index 1 resolves against the newer enumeration, so it is B. The first string of
                // Point_Create comes back as the layer.
                d.Plugin.Point_Get(d.H, 1, out string name, out string layer, out double n, out double e, out double h, out int color);
                Assert.Equal("B", layer);
            }
        }

        [Fact]
        public void PolylinesTwoAndThreeDimensional()
        {
            using (var d = new OpenDrawing())
            {
                long flat = d.Plugin.Polyline_Create(d.H, "pl", "Roads", "", false);
                // Arguments after the handle are north, east, height and bulge; on the flat
                // polyline each call returns 0.
                Assert.Equal(0, d.Plugin.Polyline_AddPoint(d.H, flat, 10, 20, 1, 0.5));
                Assert.Equal(0, d.Plugin.Polyline_AddPoint(d.H, flat, 30, 40, 2, 0));
                long spatial = d.Plugin.Polyline_Create(d.H, "pl3", "Roads", "Kerb", Red, (int)SelvatroLib.LineStyleType.SOLID, 2, true);
                // The same call on the 3D polyline returns a nonzero value.
                Assert.NotEqual(0, d.Plugin.Polyline_AddPoint(d.H, spatial, 10, 20, 1, 0.5));
                d.Plugin.Polyline_AddPoint(d.H, spatial, 30, 40, 2, 0);
                var nested = new Polyline();
                nested.AddVertexAt(0, new Point2d(1, 2), 0, 0, 0);
                d.DrawNested(nested);

                d.Plugin.Polyline_GetObjectIdCollection(d.H, out var lines);
                Assert.Equal(new long[] { 0, 1, 2 }, Ids(lines));
                d.Plugin.Polyline_Get(d.H, 0, out string name, out string layer, out int color, out int style, out int width,
                    out bool is3d, out bool closed, out int count);
                // A new polyline reads ByLayer colour, is not 3D, and counts its two added points.
                Assert.Equal(new object[] { "Roads", ByLayer, false, 2 }, new object[] { layer, color, is3d, count });
                d.Plugin.Polyline_GetPoint(d.H, 0, 0, false, out double n, out double e, out double h, out double bulge);
                // A 2D polyline has one elevation, the last point's.
                Assert.Equal(new[] { 10.0, 20.0, 2.0, 0.5 }, new[] { n, e, h, bulge });

                d.Plugin.Polyline_Get(d.H, 1, out name, out layer, out color, out style, out width, out is3d, out closed, out count);
                Assert.Equal(new object[] { "Kerb", Red, true, 2 }, new object[] { layer, color, is3d, count });
                d.Plugin.Polyline_GetPoint(d.H, 1, 0, true, out n, out e, out h, out bulge);
                // The 3D polyline keeps each vertex's own height, 1 here, and reads bulge 0 even
                // though 0.5 was passed.
                Assert.Equal(new[] { 10.0, 20.0, 1.0, 0.0 }, new[] { n, e, h, bulge });
                // Width 2 becomes LineWeight060.
                Assert.Equal(LineWeight.LineWeight060, d.Open<Polyline3d>(spatial).LineWeight);
                // The nested polyline's vertex (1, 2) maps to north 48, east 99.
                d.Plugin.Polyline_GetPoint(d.H, 2, 0, false, out n, out e, out h, out bulge);
                Assert.Equal(48, n, 9);
                Assert.Equal(99, e, 9);
            }
        }

        [Fact]
        public void PolylineColourStyleAndWidthFollowTheByLayerFlag()
        {
            using (var d = new OpenDrawing())
            {
                long first = d.Plugin.Polyline_Create(d.H, "a", "L", "", false);
                long second = d.Plugin.Polyline_Create(d.H, "b", "L", "", false);
                d.Plugin.Polyline_SetColor(d.H, first, 0x00FF8000);
                d.Plugin.Polyline_SetColor(d.H, second, ByLayer | Red);
                d.Plugin.Polyline_SetStyle(d.H, first, (int)SelvatroLib.LineStyleType.DASHDOTTED);
                d.Plugin.Polyline_SetStyle(d.H, second, (int)SelvatroLib.LineStyleType.DASHDOTTED);
                d.Plugin.Polyline_SetWidth(d.H, first, 4);
                d.Plugin.Polyline_SetWidth(d.H, second, ByLayer);

                d.Plugin.Polyline_GetObjectIdCollection(d.H, out var lines);
                Ids(lines);
                d.Plugin.Polyline_Get(d.H, 0, out string name, out string layer, out int color, out int style, out int width,
                    out bool is3d, out bool closed, out int count);
                Assert.Equal(0x00FF8000, color);
                d.Plugin.Polyline_Get(d.H, 1, out name, out layer, out color, out style, out width, out is3d, out closed, out count);
                Assert.Equal(ByLayer, color);

                var a = d.Open<Polyline>(first);
                var b = d.Open<Polyline>(second);
                Assert.Equal("SELVATRO_DASHDOTTED", a.Linetype);
                Assert.Equal("SELVATRO_DASHDOTTED", b.Linetype);
                Assert.Equal(LineWeight.LineWeight106, a.LineWeight);
                Assert.Equal(LineWeight.ByLayer, b.LineWeight);
                var table = (LinetypeTable)d.Tr.GetObject(d.Db.LinetypeTableId, OpenMode.ForRead);
                var dashDot = (LinetypeTableRecord)d.Tr.GetObject(table["SELVATRO_DASHDOTTED"], OpenMode.ForRead);
                // The plug-in defines SELVATRO_DASHDOTTED with four dashes in a 0.2 pattern.
                Assert.Equal(4, dashDot.NumDashes);
                Assert.Equal(0.2, dashDot.PatternLength);

                d.Plugin.Polyline_SetStyle(d.H, first, (int)SelvatroLib.LineStyleType.SOLID);
                // Passing ByLayer as the style resets the linetype to BYLAYER, while the SOLID
                // call above leaves SELVATRO_DASHDOTTED on the first polyline.
                d.Plugin.Polyline_SetStyle(d.H, second, ByLayer);
                Assert.Equal("SELVATRO_DASHDOTTED", a.Linetype);
                Assert.Equal("BYLAYER", b.Linetype);
            }
        }

        [Fact]
        public void ArcsAndCircles()
        {
            using (var d = new OpenDrawing())
            {
                d.Plugin.Arc_Create(d.H, "a", "Arcs", "", 100, 200, 1, 5, 0, 1);
                d.Plugin.Arc_Create(d.H, "a", "Arcs", "Code", 100, 200, 1, 5, 0, 1, ByLayer, ByLayer, ByLayer);
                d.Plugin.Circle_Create(d.H, "c", "Circles", "", 10, 20, 0, 3);
                d.Plugin.Circle_Create(d.H, "c", "Circles", "Code", 10, 20, 0, 3, Red, (int)SelvatroLib.LineStyleType.DOTTED, 1);
                d.DrawNested(new Arc(new Point3d(1, 2, 0), 1, 0, 1), new Circle(new Point3d(1, 2, 0), new Vector3d(0, 0, 1), 1));

                d.Plugin.Arc_GetObjectIdCollection(d.H, out var arcs);
                Assert.Equal(new long[] { 0, 1, 2 }, Ids(arcs));
                d.Plugin.Arc_Get(d.H, 1, out string name, out string layer, out double n, out double e, out double h,
                    out double start, out double end, out double radius, out int color, out int style, out int width);
                // The inputs 100, 200, 1, 5, 0, 1 read back as north 100, east 200, height 1,
                // start 0, end 1 and radius 5. Radius goes in fourth and comes out last.
                Assert.Equal(new object[] { "Code", 100.0, 200.0, 1.0, 0.0, 1.0, 5.0 }, new object[] { layer, n, e, h, start, end, radius });
                d.Plugin.Arc_Get(d.H, 2, out name, out layer, out n, out e, out h, out start, out end, out radius, out color, out style, out width);
                // The nested arc's centre (1, 2) maps to north 48, east 99.
                Assert.Equal(48, n, 9);
                Assert.Equal(99, e, 9);

                d.Plugin.Circle_GetObjectIdCollection(d.H, out var circles);
                Assert.Equal(new long[] { 0, 1, 2 }, Ids(circles));
                d.Plugin.Circle_Get(d.H, 0, out name, out layer, out n, out e, out h, out radius, out color, out style, out width);
                // Circle arguments are north, east, height and radius; the circle with an empty
                // fourth string stays on "Circles".
                Assert.Equal(new object[] { "Circles", 10.0, 20.0, 3.0 }, new object[] { layer, n, e, radius });
                d.Plugin.Circle_Get(d.H, 2, out name, out layer, out n, out e, out h, out radius, out color, out style, out width);
                Assert.Equal(48, n, 9);
                Assert.Equal(99, e, 9);
            }
        }

        [Fact]
        public void LinesDrawnByTheUserAreReadAlsoFromNestedBlocks()
        {
            using (var d = new OpenDrawing())
            {
                d.Plugin.Layer_Create(d.H, "Edges");
                d.Draw(new Line(new Point3d(0, 0, 0), new Point3d(3, 4, 5)) { Layer = "Edges" });
                d.DrawNested(new Line(new Point3d(1, 0, 0), new Point3d(2, 0, 0)));

                d.Plugin.Line_GetObjectIdCollection(d.H, out var lines);
                Assert.Equal(new long[] { 0, 1 }, Ids(lines));
                d.Plugin.Line_Get(d.H, 0, out string name, out string layer, out double sn, out double se, out double sh,
                    out double en, out double ee, out double eh, out int color, out int style, out int width);
                // The end point (3, 4, 5) reads as north 4, east 3, height 5, and this user-drawn
                // line's style reads -1.
                Assert.Equal(new object[] { "Edges", 4.0, 3.0, 5.0, -1 }, new object[] { layer, en, ee, eh, style });
                d.Plugin.Line_Get(d.H, 1, out name, out layer, out sn, out se, out sh, out en, out ee, out eh, out color, out style, out width);
                // The nested line's start (1, 0) maps to (99, 50) and its end (2, 0) to (98, 50),
                // so east goes 99 to 98 at north 50.
                Assert.Equal(50, sn, 9);
                Assert.Equal(99, se, 9);
                Assert.Equal(98, ee, 9);
            }
        }

        [Fact]
        public void PolyfaceMeshes()
        {
            using (var d = new OpenDrawing())
            {
                long mesh = d.Plugin.PolyFaceMesh_Create(d.H, "Terrain");
                d.Plugin.PolyFaceMesh_AddVertex(d.H, mesh, 0, 0, 1);
                d.Plugin.PolyFaceMesh_AddVertex(d.H, mesh, 0, 10, 2);
                d.Plugin.PolyFaceMesh_AddVertex(d.H, mesh, 10, 0, 3);
                d.Plugin.PolyFaceMesh_AddTriangle(d.H, mesh, 1, -2, 3, 0);
                var nested = new PolyFaceMesh();
                d.DrawNested(nested);
                nested.AppendVertex(new PolyFaceMeshVertex(new Point3d(1, 2, 3)));

                d.Plugin.PolyFaceMesh_GetObjectIdCollection(d.H, out var meshes);
                Assert.Equal(new long[] { 0, 1 }, Ids(meshes));
                d.Plugin.PolyFaceMesh_Get(d.H, 0, out string name, out string layer, out int vertices, out int faces, out int color);
                Assert.Equal(new object[] { "Terrain", 3, 1 }, new object[] { layer, vertices, faces });
                // Vertex index 1 is the second vertex added, read back unchanged as north 0, east
                // 10, height 2.
                d.Plugin.PolyFaceMesh_GetVertex(d.H, 0, 1, out double n, out double e, out double h);
                Assert.Equal(new[] { 0.0, 10.0, 2.0 }, new[] { n, e, h });
                d.Plugin.PolyFaceMesh_GetFace(d.H, 0, 0, out short v0, out short v1, out short v2, out short v3);
                Assert.Equal(new short[] { 1, 2, 3, 0 }, new[] { v0, v1, v2, v3 });
                d.Plugin.PolyFaceMesh_GetVertex(d.H, 1, 0, out n, out e, out h);
                Assert.Equal(48, n, 9);
                Assert.Equal(99, e, 9);
            }
        }

        [Fact]
        public void FacesDrawnByTheUserAreReadAlsoFromBlocks()
        {
            using (var d = new OpenDrawing())
            {
                var p = new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 1) };
                d.Plugin.Layer_Create(d.H, "Faces");
                d.Draw(new Face(p[0], p[1], p[2], p[2]) { Layer = "Faces" });
                ObjectId block = d.DefineBlock("F", new Point3d(0, 0, 0));
                d.Draw(new Face(p[0], p[1], p[2], p[2]), "F");
                // The reference at (10, 5) is unrotated and the block origin is 0, so vertex 2 (0,
                // 1, 1) lands at (10, 6, 1), read as north 6, east 10.
                d.Draw(new BlockReference(new Point3d(10, 5, 0), block));

                d.Plugin.Face3D_GetObjectIdCollection(d.H, out var faces);
                // Only two faces are found, the model-space one and the one through the reference,
                // so the face inside the block definition is not counted again.
                Assert.Equal(new long[] { 0, 1 }, Ids(faces));
                d.Plugin.Face3D_Get(d.H, 0, out string name, out string layer, out int color);
                Assert.Equal("Faces", layer);
                d.Plugin.Face3D_GetVertex(d.H, 1, 2, out double n, out double e, out double h);
                Assert.Equal(new[] { 6.0, 10.0, 1.0 }, new[] { n, e, h });
            }
        }

        [Fact]
        public void TextsSingleLineMultiLineInfoTextsAndInBlocks()
        {
            using (var d = new OpenDrawing())
            {
                d.Plugin.Layer_Create(d.H, "Notes");
                d.Plugin.Layer_Create(d.H, "Labels");
                // The \P break makes the plug-in report two texts, read back at indexes 0 and 1.
                d.Plugin.Text_Write(d.H, "Notes", "first\\Psecond", 0, 0, 0, 0, Red);
                // The info text takes indexes 2 to 5, between the two lines above (0 and 1) and
                // the block texts at 6 and 7, which add up to the 8 entries checked below.
                d.Plugin.Text_WriteInfoText(d.H, "P1", "12.5", "TREE", "", 0, 0, 0);
                ObjectId block = d.DefineBlock("T", new Point3d(0, 0, 0));
                d.Draw(new DBText { TextString = "inside", Position = new Point3d(1, 0, 0), Height = 2, Layer = "Labels" }, "T");
                d.Draw(new BlockReference(new Point3d(0, 10, 0), block));
                d.DrawNested(new DBText { TextString = "deep", Position = new Point3d(1, 2, 0), Height = 2 });

                d.Plugin.Text_GetObjectIdCollection(d.H, out var texts);
                var ids = Ids(texts);
                Assert.Equal(8, ids.Count);
                var read = new List<string>();
                foreach (long id in ids)
                {
                    d.Plugin.Text_Get(d.H, id, out string text, out string layer, out double n, out double e, out double h,
                        out double height, out double rotation, out int style, out int color);
                    // Each entry is formatted as text@layer@north,east for the string checks
                    // below.
                    read.Add(text + "@" + layer + "@" + n + "," + e);
                }
                Assert.Equal("first@Notes@0,10", read[0]);
                // The second line reads at some negative north, which the pattern accepts without
                // fixing its value.
                Assert.Matches("^second@Notes@-[0-9.]+,10$", read[1]);
                Assert.Equal("P1@pntno@0,10", read[2]);
                Assert.Equal("TREE@pntdesc@-40,10", read[4]);
                // "inside" at (1, 0) in a block referenced at (0, 10) lands at (1, 10), read as
                // north 10, east 1.
                Assert.Equal("inside@Labels@10,1", read[6]);
                // "deep" stays on layer "0", and (1, 2) maps to north 48, east 99.
                Assert.Equal("deep@0@48,99", read[7]);
                var layers = (LayerTable)d.Tr.GetObject(d.Db.LayerTableId, OpenMode.ForRead);
                Assert.True(layers.Has("pntattrs"));
            }
        }
    }
}
