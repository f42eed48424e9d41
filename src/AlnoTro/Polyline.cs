/*
 * Creates and edits AutoCAD 2D and 3D polylines in model space for a session looked up by an
 * integer handle, and reads polylines back as snapshots held in that session. The Create overloads
 * append a new curve inside the session's current transaction, put it on the layer picked by
 * GetLayerName and return its entity handle as Int64. AddPoint and the Set methods turn that
 * handle back into an ObjectId and change the curve in the same transaction. GetObjectIdCollection
 * clears session.Polylines and refills it from model space and nested blocks. Get and GetPoint
 * then read those snapshots by the indices it returned, so it must run first. For color, style and
 * width, a value with the Utility.GetByLayerFlag32 bit set means ByLayer.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using WelneNix;

namespace AlnoTro
{
    /// <summary>
    /// This class implements the managed counterpart to the unmanaged Polyline class in SelvatroToCivil3DIE library
    /// </summary>

    public class Polyline
    {

        /// <summary>
        /// Creates a polyline with no vertices, so color, linetype and lineweight keep the database
        /// defaults. Vertices are added later through AddPoint with the returned handle.
        /// </summary>
        public static Int64 Create(int hSession, string name, string layer_name, string code_name, bool use3d)
        {

            // Work goes through the session's current transaction, and nothing here commits it.
            // The new curve only persists if the owner of that transaction commits.
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Database defaultDB = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;
            BlockTable acBlkTbl;

            acBlkTbl = (BlockTable)trans.GetObject(defaultDB.BlockTableId, OpenMode.ForRead);
            BlockTableRecord acBlkTblRec;
            // Model space is opened for write because AppendEntity changes it.
            acBlkTblRec = (BlockTableRecord)trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            Curve curve;
            if (!use3d)
                curve = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            else
                curve = new Polyline3d();
            // Database defaults are applied before appending the curve. The layer they give is
            // replaced a few lines below.
            curve.SetDatabaseDefaults();

            ObjectId acPolyId = acBlkTblRec.AppendEntity(curve);
            // Registering the new entity with the transaction ties its lifetime to that
            // transaction's commit or abort.
            trans.AddNewlyCreatedDBObject(curve, true);

            //create or select the layer    
            string currentLayerName = GetLayerName(layer_name, code_name);

            // The layer name comes from GetLayerName, so a non-empty code_name wins over
            // layer_name.
            ObjectId layerId = WelneNix.DatabaseServices.CreateOrReturnLayer(
                currentLayerName,
                defaultDB,
                trans);

            // Assign the layer to the curve
            curve.LayerId = layerId;

            // A graphics flush is queued only for 3D curves, and on
            // HostApplicationServices.WorkingDatabase rather than on the session database.
            if (use3d)
                HostApplicationServices.WorkingDatabase.TransactionManager.QueueForGraphicsFlush();

            // The Int64 handle is what callers pass back as id to AddPoint, SetColor, SetStyle and
            // SetWidth.
            return WelneNix.DatabaseServices.ObjectIdToHandle(acPolyId);
        }

        /// <summary>
        /// Does the same as the short overload, then applies color, style and width with the same
        /// rules as SetColor, SetStyle and SetWidth, all inside one transaction.
        /// </summary>
        public static Int64 Create(int hSession, string name, string layer_name, string code_name, int color, int style, int width, bool use3d)
        {

            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Database defaultDB = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;
            BlockTable acBlkTbl;

            acBlkTbl = (BlockTable)trans.GetObject(defaultDB.BlockTableId, OpenMode.ForRead);
            BlockTableRecord acBlkTblRec;
            acBlkTblRec = (BlockTableRecord)trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            Curve curve;
            if (!use3d)
                curve = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            else
                curve = new Polyline3d();

            curve.SetDatabaseDefaults();

            ObjectId acPolyId = acBlkTblRec.AppendEntity(curve);
            trans.AddNewlyCreatedDBObject(curve, true);

            //create or select the layer    
            string currentLayerName = GetLayerName(layer_name, code_name);

            ObjectId layerId = WelneNix.DatabaseServices.CreateOrReturnLayer(
                currentLayerName,
                defaultDB,
                trans);

            // Assign the layer to the curve
            curve.LayerId = layerId;

            // Assign the color
            if ((color & Utility.GetByLayerFlag32()) == 0)
                curve.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(color));
            else
                curve.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);

            // Assign style
            if ((style & Utility.GetByLayerFlag32()) == 0)
            {
                // The table is opened for write because a missing Selvatro line type is added to
                // it.
                LinetypeTable ltt = (LinetypeTable)defaultDB.TransactionManager.GetObject(defaultDB.LinetypeTableId, OpenMode.ForWrite, false);
                // LineTypeToString names the linetype record. Once CreateStandardLineStyle has
                // added a record under that name, later calls find it through Has and reuse it
                // instead of adding a second one.
                string lttr_name = LineTypeToString(style);
                if (ltt.Has(lttr_name))
                {
                    ObjectId linestyleId = ltt[lttr_name];
                    curve.LinetypeId = linestyleId;
                }
                else
                {
                    // Returns ObjectId.Null for SOLID. In that case the curve keeps the linetype
                    // that SetDatabaseDefaults gave it.
                    ObjectId linestyleId = CreateStandardLineStyle(style, ltt, trans);
                    if (!linestyleId.IsNull)
                        curve.LinetypeId = linestyleId;
                }
            }
            else
                curve.Linetype = "BYLAYER";


            // Assign width
            if ((width & Utility.GetByLayerFlag32()) == 0)
                curve.LineWeight = Conversions.LineWeightFromPixels(width);
            else
                curve.LineWeight = LineWeight.ByLayer;

            if (use3d)
                HostApplicationServices.WorkingDatabase.TransactionManager.QueueForGraphicsFlush();

            return WelneNix.DatabaseServices.ObjectIdToHandle(acPolyId);
        }


        /// <summary>
        /// For example, layer_name "Survey" with code_name "EDGE" gives "EDGE", while a null or
        /// empty code_name gives "Survey".
        /// </summary>
        private static string GetLayerName(string layer_name, string code_name)
        {
            // Code when used corresponds to Civil3D layer, while layer depends too much on survey settings
            if (!string.IsNullOrEmpty(code_name))
                return code_name;

            return layer_name;
        }

        /// <summary>
        /// Appends one vertex at the end of the curve whose handle is id. The curve kind is found
        /// by trying a 2D cast first and falling back to 3D when the cast fails. Returns 0 for a 2D
        /// polyline and the new vertex's handle for a 3D one. If id names neither kind, the second
        /// cast throws out of the method.
        /// </summary>
        public static Int64 AddPoint(int hSession, Int64 id, Double n, Double e, Double h, Double bulge)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Database defaultDB = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            ObjectId curveId = WelneNix.DatabaseServices.HandleToObjectId(id, defaultDB);
            // Stays 0 on the 2D path, because lightweight polyline vertices are not separate
            // database objects and have no handle.
            Int64 vertex_id = 0;

            try
            {
                Autodesk.AutoCAD.DatabaseServices.Polyline poly = (Autodesk.AutoCAD.DatabaseServices.Polyline)trans.GetObject(curveId, OpenMode.ForWrite);
                // Easting goes to X and northing to Y, so the arguments arrive in n, e order but
                // are stored as (e, n).
                Point2d position = new Point2d(e, n);
                // Using NumberOfVertices as the index appends at the end; the start and end widths
                // are zero.
                poly.AddVertexAt(poly.NumberOfVertices, position, bulge, 0, 0);
                // Elevation belongs to the whole 2D polyline, so each call overwrites it. Points
                // added with h 10 and then 12 leave every vertex at elevation 12.
                poly.Elevation = h;
            }
            catch (System.InvalidCastException)
            {
                Autodesk.AutoCAD.DatabaseServices.Polyline3d poly = (Autodesk.AutoCAD.DatabaseServices.Polyline3d)trans.GetObject(curveId, OpenMode.ForWrite);
                Point3d position = new Point3d(e, n, h);
                // Bulge is not used on this path; 3D vertices only get a position.
                PolylineVertex3d vertex = new PolylineVertex3d(position);
                poly.AppendVertex(vertex);
                // A 3D vertex is its own database object, so after AppendVertex it must be
                // registered with the transaction just like the curve.
                trans.AddNewlyCreatedDBObject(vertex, true);
                vertex_id = WelneNix.DatabaseServices.ObjectIdToHandle(vertex.ObjectId);
            }
            return vertex_id;
        }

        /// <summary>
        /// Always returns 0. The curve is opened as a Curve, so both 2D and 3D polylines are
        /// accepted.
        /// </summary>
        public static Int64 SetColor(int hSession, Int64 id, int color)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Database defaultDB = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            ObjectId curveId = WelneNix.DatabaseServices.HandleToObjectId(id, defaultDB);

            // A color without the ByLayer bit is taken as a Win32 color value and converted to an
            // AutoCAD true color. With the bit set, the color becomes ByLayer, which is color
            // index 256.
            Curve curve = (Curve)trans.GetObject(curveId, OpenMode.ForWrite);

            // Assign the color
            if ((color & Utility.GetByLayerFlag32()) == 0)
                curve.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(color));
            else
                curve.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);

            return 0;
        }

        /// <summary>
        /// Always returns 0. Uses the same linetype lookup as the long Create overload: reuse the
        /// named record, create it if missing, or set "BYLAYER" when the ByLayer bit is present.
        /// </summary>
        public static Int64 SetStyle(int hSession, Int64 id, int style)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Database defaultDB = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            ObjectId curveId = WelneNix.DatabaseServices.HandleToObjectId(id, defaultDB);

            Curve curve = (Curve)trans.GetObject(curveId, OpenMode.ForWrite);

            if ((style & Utility.GetByLayerFlag32()) == 0)
            {
                // The table is opened for write here too, because CreateStandardLineStyle may add
                // a record to it.
                LinetypeTable ltt = (LinetypeTable)defaultDB.TransactionManager.GetObject(defaultDB.LinetypeTableId, OpenMode.ForWrite, false);
                string lttr_name = LineTypeToString(style);
                if (ltt.Has(lttr_name))
                {
                    ObjectId linestyleId = ltt[lttr_name];
                    curve.LinetypeId = linestyleId;
                }
                else
                {
                    ObjectId linestyleId = CreateStandardLineStyle(style, ltt, trans);
                    if (!linestyleId.IsNull)
                        curve.LinetypeId = linestyleId;
                }
            }
            else
                curve.Linetype = "BYLAYER";

            return 0;
        }

        /// <summary>
        /// Always returns 0. A width without the ByLayer bit is treated as pixels and mapped to a
        /// LineWeight by Conversions.LineWeightFromPixels.
        /// </summary>
        public static Int64 SetWidth(int hSession, Int64 id, int width)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Database defaultDB = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            ObjectId curveId = WelneNix.DatabaseServices.HandleToObjectId(id, defaultDB);

            Curve curve = (Curve)trans.GetObject(curveId, OpenMode.ForWrite);

            // Assign width
            if ((width & Utility.GetByLayerFlag32()) == 0)
                curve.LineWeight = Conversions.LineWeightFromPixels(width);
            else
                curve.LineWeight = LineWeight.ByLayer;

            return 0;
        }

        /// <summary>
        /// These names serve both as lookup keys in the LinetypeTable and as the Name of records
        /// created by CreateStandardLineStyle, which keeps lookup and creation in step.
        /// </summary>
        public static string LineTypeToString(int style)
        {
            switch (style)
            {
                case (int)SelvatroLib.LineStyleType.DASHED:
                    return "SELVATRO_DASHED";

                case (int)SelvatroLib.LineStyleType.DASHDOTTED:
                    return "SELVATRO_DASHDOTTED";

                case (int)SelvatroLib.LineStyleType.DASHDOTDOTTED:
                    return "SELVATRO_DASHDOTDOTTED";

                case (int)SelvatroLib.LineStyleType.DOTTED:
                    return "SELVATRO_DOTTED";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Builds and adds a Selvatro line type for a non-solid style. Negative dash lengths are
        /// gaps and zero lengths are dots. Each pattern length is the sum of the absolute dash
        /// values, for example 0.5 + 0.25 = 0.75 for DASHED.
        /// </summary>
        public static ObjectId CreateStandardLineStyle(int style, LinetypeTable ltt, Transaction trans)
        {
            // A solid line needs no linetype record, so nothing is added and the caller keeps the
            // current linetype.
            if (style == (int)SelvatroLib.LineStyleType.SOLID)
                return ObjectId.Null;

            LinetypeTableRecord LTR = new LinetypeTableRecord();
            string lttr_name;
            ObjectId linestyleId;
            switch (style)
            {
                // Known issue: special characters like e.g. [] are not completely supported, so showing blank
                // Solution: allow avoiding using them
                case (int)SelvatroLib.LineStyleType.DASHED:
                    LTR.AsciiDescription = "Dashed __ __ __ __ __ __ __ __ __ __ __ __ __ __ __ __";
                    LTR.PatternLength = 0.75;
                    // NumDashes is set before the dash lengths so that indexes 0 to NumDashes-1
                    // exist for SetDashLengthAt.
                    LTR.NumDashes = 2;
                    LTR.SetDashLengthAt(0, .50);
                    LTR.SetDashLengthAt(1, -.25);
                    break;

                case (int)SelvatroLib.LineStyleType.DASHDOTTED:
                    LTR.AsciiDescription = "DashDotted _ . _ . _ . _ . _ . _ . _ . _ . _";
                    // 0.1 + 0.05 + 0 + 0.05 = 0.2: a dash, a gap, a dot and a gap.
                    LTR.PatternLength = 0.2;
                    LTR.NumDashes = 4;
                    LTR.SetDashLengthAt(0, .1);
                    LTR.SetDashLengthAt(1, -.05);
                    LTR.SetDashLengthAt(2, 0);
                    LTR.SetDashLengthAt(3, -.05);
                    break;

                case (int)SelvatroLib.LineStyleType.DASHDOTDOTTED:
                    LTR.AsciiDescription = "DashDotDotted _ . . _ . . _ . . _ . . _ . . _";
                    // 0.1 + 0.05 + 0 + 0.05 + 0 + 0.05 = 0.25: a dash followed by two dot-and-gap
                    // pairs.
                    LTR.PatternLength = 0.25;
                    LTR.NumDashes = 6;
                    LTR.SetDashLengthAt(0, .1);
                    LTR.SetDashLengthAt(1, -.05);
                    LTR.SetDashLengthAt(2, 0);
                    LTR.SetDashLengthAt(3, -.05);
                    LTR.SetDashLengthAt(4, 0);
                    LTR.SetDashLengthAt(5, -.05);
                    break;

                case (int)SelvatroLib.LineStyleType.DOTTED:
                    LTR.AsciiDescription = "Dotted . . . . . . . . . . . . . . . . . . . .";
                    // 0 + 0.10 = 0.1: one dot followed by one gap.
                    LTR.PatternLength = 0.1;
                    LTR.NumDashes = 2;
                    LTR.SetDashLengthAt(0, 0);
                    LTR.SetDashLengthAt(1, -.10);
                    break;
            }

            lttr_name = LineTypeToString(style);
            LTR.Name = lttr_name;
            linestyleId = ltt.Add(LTR);
            // The new record is added to the table and to the transaction, so it is rolled back if
            // the transaction aborts.
            trans.AddNewlyCreatedDBObject(LTR, true);

            return linestyleId;
        }

        // Return the ids of all objects SelvatroTLib knows in the model space. Do not know how to deal with other kind of objects, so just exclude them
        public static void GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            // Fills session.Polylines with snapshots and returns their indices. Those indices are
            // the handle values that Get and GetPoint expect.
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Database defaultDB = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            System.Collections.ArrayList list = new System.Collections.ArrayList();

            BlockTable bt = (BlockTable)trans.GetObject(defaultDB.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

            // Clearing restarts the indices at 0, so indices returned by an earlier call no longer
            // refer to the same polylines.
            session.Polylines.Clear();

            foreach (ObjectId objectId in btr)
            {

                DBObject obj = trans.GetObject(objectId, OpenMode.ForRead);
                // Top-level entities start from the identity transform. Block references not
                // consumed by TreatObject are expanded recursively; every other entity type is
                // ignored.
                if (TreatObject(obj, session, Matrix3d.Identity, list))
                    continue;

                if (obj is BlockReference)
                {
                    BlockReference br = obj as BlockReference;
                    ExtractBlocks(br, session, list, Matrix3d.Identity);
                }
            }
            // The enumerator yields the boxed Int64 indices in the order the polylines were met.
            enumerator = list.GetEnumerator();
        }

        /// <summary>
        /// Returns true for a lightweight polyline or a Polyline3d, which are stored and listed,
        /// and for an Ellipse, which is consumed without being listed. Returns false for everything
        /// else, including Polyline2d, so the caller can then check whether it is a block
        /// reference.
        /// </summary>
        private static bool TreatObject(
            DBObject obj,
            SelvaRel.Civil3DSession session,
            Matrix3d matrix,
            System.Collections.ArrayList list)
        {
            if (obj is Autodesk.AutoCAD.DatabaseServices.Polyline)
            {
                Autodesk.AutoCAD.DatabaseServices.Polyline pl = obj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                Int64 index = session.Polylines.Add(pl, matrix);
                list.Add(index);
                return true;
            }
            else if (obj is Autodesk.AutoCAD.DatabaseServices.Polyline3d)
            {
                Autodesk.AutoCAD.DatabaseServices.Polyline3d pl3d = obj as Autodesk.AutoCAD.DatabaseServices.Polyline3d;
                Int64 index = session.Polylines.Add(pl3d, matrix, session);
                list.Add(index);
                return true;
            }
            else if (obj is Autodesk.AutoCAD.DatabaseServices.Ellipse)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recurses into nested block definitions. The reference's own BlockTransform is combined
        /// with those of its parents, so entities in nested blocks are placed in world coordinates.
        /// A block referenced several times is read once per reference.
        /// </summary>
        private static void ExtractBlocks(BlockReference br, SelvaRel.Civil3DSession session, System.Collections.ArrayList list, Matrix3d parent)
        {
            BlockTableRecord btr = session.CurrentTransaction.GetObject(br.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
            // For example, an outer reference placed at (100,0) holding an inner reference at
            // (10,0), with no rotation or scale, maps an inner vertex at (1,0) to (111,0).
            Matrix3d matrix = parent * br.BlockTransform;

            foreach (ObjectId objectId in btr)
            {
                DBObject obj = session.CurrentTransaction.GetObject(objectId, OpenMode.ForRead);

                if (TreatObject(obj, session, matrix, list))
                    continue;

                if (obj is BlockReference)
                {
                    BlockReference subbr = obj as BlockReference;
                    ExtractBlocks(subbr, session, list, matrix);
                }
            }

        }

        /// <summary>
        /// Reads a snapshot by the index from GetObjectIdCollection, not by an entity handle. An
        /// index outside the list throws from List indexing. Name is always empty. Style and width
        /// are -1 for 2D snapshots and 0 for 3D ones.
        /// </summary>
        public static void Get(int hSession, Int64 handle, out string name, out string layer_name, out int color, out int style, out int width, out bool is3d, out bool is_closed, out int point_count)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Polyline.InternalRepresentation polyline = session.Polylines.Get(handle);

            name = polyline.Name;
            layer_name = polyline.Layer;
            color = polyline.Color;
            style = polyline.Style;
            width = polyline.Width;
            is3d = polyline.Is3d;
            is_closed = polyline.IsClosed;
            point_count = polyline.Vertices.Count;
        }

        public static void GetPoint(int hSession, Int64 handle, int point_id, bool use3d, out double n, out double e, out double h, out double bulge)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);

            Polyline.InternalRepresentation polyline = session.Polylines.Get(handle);
            // point_id runs from 0 to point_count-1, where point_count comes from Get.
            Polyline.InternalRepresentation.Vertex vertex = polyline.Vertices[point_id];

            bulge = vertex.Position.Bulge;
            // Y goes out as n and X as e, which undoes the swap done in AddPoint.
            n = vertex.Position.Y;
            e = vertex.Position.X;
            // h is the Z of the transformed point, which already includes the block transforms
            // applied when the snapshot was taken.
            h = vertex.Position.Z;
        }
        /// <summary>
        /// Snapshot of one polyline taken when GetObjectIdCollection runs. It holds copied values
        /// and no reference to the entity, so later edits through the Set methods or AddPoint are
        /// not seen until the collection is rebuilt.
        /// </summary>
        internal class InternalRepresentation
        {
            private string m_Name;
            private string m_LayerName;
            private int m_Color;
            private int m_Style;
            private int m_Width;
            private bool m_Is3d;
            private bool m_IsClosed;

            private List<Vertex> m_Vertices;

            public string Name { get { return m_Name; } }
            public string Layer { get { return m_LayerName; } }
            public int Color { get { return m_Color; } }
            public int Style { get { return m_Style; } }
            public int Width { get { return m_Width; } }
            public bool Is3d { get { return m_Is3d; } }
            public bool IsClosed { get { return m_IsClosed; } }

            public List<Vertex> Vertices { get { return m_Vertices; } }

            public class Vertex
            {
                /// <summary>
                /// CoordPoint carries the bulge together with X, Y and Z, so GetPoint can read all
                /// four values from one object.
                /// </summary>
                private CoordPoint m_Position;

                public Vertex(Point3d position, double bulge)
                {
                    // Do not discretize. That would allow remembering solid-wise points, but at SelvatroLib level, the user needs to know area represented
                    m_Position = new CoordPoint(position, bulge);
                }

                public CoordPoint Position { get { return m_Position; } }
            }

            /// <summary>
            /// Each vertex is transformed by the accumulated block matrix, and its bulge is copied
            /// as stored. A ByLayer color is recorded as the flag value; any other color is
            /// converted from a system color. Style and width are fixed at -1.
            /// </summary>
            public InternalRepresentation(Autodesk.AutoCAD.DatabaseServices.Polyline pl, Matrix3d transform)
            {
                m_Vertices = new List<Vertex>();
                
                m_Name = string.Empty;
                m_LayerName = pl.Layer;
                for (int i = 0; i < pl.NumberOfVertices; i++)
                {
                    Vertex vertex = new Vertex(
                        pl.GetPoint3dAt(i).TransformBy(transform),
                        pl.GetBulgeAt(i)
                        );
                    m_Vertices.Add(vertex);
                }
                m_Color = pl.Color.IsByLayer ? Utility.GetByLayerFlag32() : Conversions.ConvertFromSystemColor(pl.Color.ColorValue);
                m_Style = -1;
                m_Width = -1;
                m_Is3d = false;
                m_IsClosed = pl.Closed;
            }

            /// <summary>
            /// Vertices are opened through the session transaction, one ObjectId at a time, in the
            /// polyline's own order. Bulge is 0 because 3D polylines have no arc segments. Style
            /// and width are fixed at 0.
            /// </summary>
            public InternalRepresentation(Autodesk.AutoCAD.DatabaseServices.Polyline3d pl3d, Matrix3d transform, SelvaRel.Civil3DSession session)
            {
                m_Vertices = new List<Vertex>();

                m_Name = string.Empty;
                m_LayerName = pl3d.Layer;
                foreach (ObjectId objectId in pl3d)
                {
                    PolylineVertex3d pl3dvertex = (PolylineVertex3d)session.CurrentTransaction.GetObject(objectId, OpenMode.ForRead);
                    Vertex vertex = new Vertex(
                        pl3dvertex.Position.TransformBy(transform),
                        0
                        );
                    m_Vertices.Add(vertex);
                }
                m_Color = pl3d.Color.IsByLayer ? Utility.GetByLayerFlag32() : Conversions.ConvertFromSystemColor(pl3d.Color.ColorValue);
                m_Style = 0;
                m_Width = 0;
                m_Is3d = true;
                m_IsClosed = pl3d.Closed;
            }
        };

        /// <summary>
        /// Assigns indices by position. Each Add returns the count before insertion, so after Clear
        /// the first polyline gets 0, the next 1, and so on. Get casts the Int64 back to int to
        /// index the list.
        /// </summary>
        internal class InternalCollection
        {
            private List<InternalRepresentation> m_Container;

            public InternalCollection()
            {
                m_Container = new List<InternalRepresentation>();
            }

            public void Clear()
            {
                m_Container.Clear();
            }

            public Int64 Add(Autodesk.AutoCAD.DatabaseServices.Polyline pl, Matrix3d transform)
            {
                InternalRepresentation polyline = new InternalRepresentation(pl, transform);

                Int64 index = m_Container.Count;
                m_Container.Add(polyline);
                return index;
            }

            public Int64 Add(Autodesk.AutoCAD.DatabaseServices.Polyline3d pl3d, Matrix3d transform, SelvaRel.Civil3DSession session)
            {
                InternalRepresentation polyline = new InternalRepresentation(pl3d, transform, session);

                Int64 index = m_Container.Count;
                m_Container.Add(polyline);
                return index;
            }

            public InternalRepresentation Get(Int64 index)
            {
                return m_Container[(int)index];
            }



        };
    }
}
