/*
 * Builds AutoCAD arcs in model space for a session found by an integer handle, and reads arcs back
 * as plain values. Create works inside the session's current transaction, maps northing, easting
 * and height to Y, X and Z, and returns the new entity's handle as a long. GetObjectIdCollection
 * rebuilds the session's arc cache from model space and from nested block references, storing each
 * arc already moved into world coordinates. Get then reads one cached entry by its position. Get
 * must therefore follow GetObjectIdCollection on the same session, and a later collection call
 * renumbers every entry.
 */
namespace AlnoTro
{
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Colors;
    using System.Collections.Generic;
    using System.Collections;
    using WelneNix;
    using SelvaRel;

    public class Arc
    {
        /// <summary>
        /// Adds an arc to model space and returns its handle; the session must already have an open
        /// transaction, since the arc is only registered with it here and not committed.
        /// </summary>
        public static long Create(int hSession, string name, string layer_name, string code_name,
            double n, double e, double h, double radius, double startAngle, double endAngle)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
            BlockTableRecord btr = (BlockTableRecord)
                trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);

            // Easting goes to X and northing to Y, so n=100, e=200, h=5 gives a centre at (200,
            // 100, 5); the angles are passed through unchanged.
            Point3d center = new Point3d(e, n, h);
            Curve arc = new Autodesk.AutoCAD.DatabaseServices.Arc(center, radius, startAngle, endAngle);
            // Defaults are applied before appending, and the layer set below then replaces the
            // default layer; adding the arc to the transaction means it is written when that
            // transaction commits.
            arc.SetDatabaseDefaults();
            ObjectId id = btr.AppendEntity(arc);
            trans.AddNewlyCreatedDBObject(arc, true);

            // A non-empty code name wins over the layer name, and the layer is created if the
            // drawing lacks it.
            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(GetLayerName(layer_name, code_name), db, trans);
            arc.LayerId = layer_id;

            return DatabaseServices.ObjectIdToHandle(id);
        }

        /// <summary>
        /// Same steps as the basic overload, then sets colour, linetype and lineweight, each of
        /// which falls back to by-layer when its value carries the by-layer flag bit.
        /// </summary>
        public static long Create(int hSession, string name, string layer_name, string code_name,
    double n, double e, double h, double radius, double startAngle, double endAngle,
    int color, int style, int width)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
            BlockTableRecord btr = (BlockTableRecord)
                trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);

            Point3d center = new Point3d(e, n, h);
            Curve arc = new Autodesk.AutoCAD.DatabaseServices.Arc(center, radius, startAngle, endAngle);
            arc.SetDatabaseDefaults();
            ObjectId id = btr.AppendEntity(arc);
            trans.AddNewlyCreatedDBObject(arc, true);

            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(GetLayerName(layer_name, code_name), db, trans);
            arc.LayerId = layer_id;

            // Any value with the by-layer flag bit set counts as by-layer, whatever its other
            // bits; otherwise the value is read as a Win32 colour.
            if ((color & Utility.GetByLayerFlag32()) == 0)
            {
                arc.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(color));
            }
            else
            {
                arc.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 256);
            }

            if ((style & Utility.GetByLayerFlag32()) == 0)
            {
                // The linetype table is opened for write so that a missing standard linetype can
                // be added to it.
                LinetypeTable lt = (LinetypeTable)db.TransactionManager.GetObject(db.LinetypeTableId, OpenMode.ForWrite, false);

                string ltstr = Polyline.LineTypeToString(style);

                if (lt.Has(ltstr))
                {
                    ObjectId ltype_id = lt[ltstr];
                    arc.LinetypeId = ltype_id;
                }
                else
                {
                    // When the named linetype is not in the drawing it is created; if creation
                    // gives a null id, the arc keeps the linetype from its database defaults.
                    ObjectId ltype_id = Polyline.CreateStandardLineStyle(style, lt, trans);
                    if (ltype_id.IsNull == false)
                        arc.LinetypeId = ltype_id;
                }
            }
            else
            {
                arc.Linetype = "BYLAYER";
            }

            if ((width & Utility.GetByLayerFlag32()) == 0)
            {
                // The width is read as pixels and converted to a lineweight.
                arc.LineWeight = Conversions.LineWeightFromPixels(width);
            }
            else
            {
                arc.LineWeight = LineWeight.ByLayer;
            }

            return DatabaseServices.ObjectIdToHandle(id);
        }

        private static string GetLayerName(string layer_name, string code_name)
        {
            if (!string.IsNullOrEmpty(code_name))
            {
                return code_name;
            }
            return layer_name;
        }

        /// <summary>
        /// Fills the session's arc cache and returns an enumerator over boxed long indices into it,
        /// one per stored arc, in model-space order, with the arcs of each block reference listed
        /// where that reference appears.
        /// </summary>
        public static void GetObjectIdCollection(int hSession, out IEnumerator enumerator)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            ArrayList idArray = new ArrayList();

            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
            BlockTableRecord btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead, false) as BlockTableRecord;

            // The cache is emptied first, so indices restart at 0 and indices from an earlier call
            // may now point at different arcs.
            session.Arcs.Clear();

            foreach (ObjectId id in btr)
            {
                DBObject obj = trans.GetObject(id, OpenMode.ForRead);
                if (obj is Autodesk.AutoCAD.DatabaseServices.Arc)
                {
                    // An arc whose cached form can't be built is skipped; because the cache adds
                    // an entry only after building it, the returned indices stay contiguous.
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.Arc arc = obj as Autodesk.AutoCAD.DatabaseServices.Arc;
                        long ind = session.Arcs.Add(arc, Matrix3d.Identity);

                        idArray.Add(ind);
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                }
                else
                    if (obj is BlockReference)
                    {
                        BlockReference br = obj as BlockReference;
                        // Model-space references start from the identity transform; each
                        // reference's own transform is applied inside ExtractArcs.
                        ExtractArcs(br, session, idArray, Matrix3d.Identity);
                    }
            }

            enumerator = idArray.GetEnumerator();
        }

        /// <summary>
        /// Adds the arcs of one block definition, recursing into nested references. Each arc is
        /// placed with the reference's BlockTransform, combined with those of the outer references.
        /// </summary>
        private static void ExtractArcs(BlockReference br,
            Civil3DSession session, ArrayList list, Matrix3d parent)
        {
            BlockTableRecord block_table_record = session.CurrentTransaction.GetObject(br.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
            // The parent transform is applied after the reference's own, so with an outer
            // reference moved by (10,0,0) holding an inner one moved by (0,5,0), an arc centred on
            // the inner block origin lands at (10,5,0).
            Matrix3d matrix = parent * br.BlockTransform;
            foreach (ObjectId id in block_table_record)
            {
                DBObject obj = session.CurrentTransaction.GetObject(id, OpenMode.ForRead);
                if (obj is Autodesk.AutoCAD.DatabaseServices.Arc)
                {
                    try
                    {
                        Autodesk.AutoCAD.DatabaseServices.Arc arc = obj as Autodesk.AutoCAD.DatabaseServices.Arc;
                        long ind = session.Arcs.Add(arc, matrix);
                        list.Add(ind);
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                }
                else
                    if (obj is BlockReference)
                    {
                        BlockReference oldBr = obj as BlockReference;
                        ExtractArcs(oldBr, session, list, matrix);
                    }
            }
        }

        /// <summary>
        /// Snapshot of one arc in world coordinates, holding plain values copied from a transformed
        /// copy of the arc.
        /// </summary>
        internal class InternalRepresentation
        {
            public InternalRepresentation(Autodesk.AutoCAD.DatabaseServices.Arc arc, Matrix3d transform)
            {
                // The transformed copy is a temporary entity outside the database, so it is
                // disposed once its values are copied, and the source arc stays where it is.
                using (Autodesk.AutoCAD.DatabaseServices.Arc arc_copy = (Autodesk.AutoCAD.DatabaseServices.Arc)arc.GetTransformedCopy(transform))
                {
                    Name = string.Empty;

                    Layer = arc_copy.Layer;

                    this.Center = new CoordPoint(arc_copy.Center);
                    this.StartAngle = arc_copy.StartAngle;
                    this.EndAngle = arc_copy.EndAngle;
                    this.Radius = arc_copy.Radius;

                    // A by-layer arc reports the by-layer flag, any other colour its Win32 value.
                    this.Color = arc_copy.Color.IsByLayer ? Utility.GetByLayerFlag32() : Conversions.ConvertFromSystemColor(arc_copy.Color.ColorValue);
                    this.Style = 0;
                    this.Width = 0;
                }
            }
            public string Name { get; private set; }

            public string Layer { get; private set; }

            public CoordPoint Center { get; private set; }

            public double StartAngle { get; private set; }

            public double EndAngle { get; private set; }

            public double Radius { get; private set; }

            public int Color { get; private set; }
            public int Style { get; private set; }
            public int Width { get; private set; }
        }

        /// <summary>
        /// The handle argument is an index taken from GetObjectIdCollection's enumerator, not a
        /// drawing handle; an index outside the cache throws.
        /// </summary>
        public static void Get(int hSession, long handle, out string name, out string layer_name, out double center_n, out double center_e, out double center_h,
            out double start_angle, out double end_angle, out double radius, out int color, out int style, out int width)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            InternalRepresentation info = session.Arcs.Get(handle);

            name = info.Name;
            layer_name = info.Layer;

            // Y is returned as northing and X as easting, the mapping Create uses.
            center_n = info.Center.Y;
            center_e = info.Center.X;
            center_h = info.Center.Z;

            start_angle = info.StartAngle;
            end_angle = info.EndAngle;
            radius = info.Radius;

            color = info.Color;
            style = info.Style;
            width = info.Width;
        }
        /// <summary>
        /// Ordered list of cached arcs, where an entry's index is its position in the list.
        /// </summary>
        internal class InternalCollection
        {
            public InternalCollection()
            {
                m_Container = new List<InternalRepresentation>();
            }

            public void Clear()
            {
                m_Container.Clear();
            }

            /// <summary>
            /// Returns the index the new item takes, which is the count before adding; the item is
            /// built first, so a failed build leaves the list unchanged.
            /// </summary>
            public long Add(Autodesk.AutoCAD.DatabaseServices.Arc arc, Matrix3d transform)
            {
                InternalRepresentation item = new InternalRepresentation(arc, transform);
                long count = m_Container.Count;

                m_Container.Add(item);

                return count;
            }

            public InternalRepresentation Get(long index)
            {
                // The long index is narrowed to int for the list lookup.
                return m_Container[(int)index];
            }

            private List<InternalRepresentation> m_Container;
        }
    }
}
