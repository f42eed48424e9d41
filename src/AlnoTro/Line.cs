/*
 * Collects the Line entities in model space, including those inside block references at any depth,
 * into the session's line cache with model-space endpoints, so callers can read them back by
 * index. GetObjectIdCollection clears the cache, walks model space and returns an enumerator over
 * the indices that Add hands out. ExtractLines does the same walk inside each block definition,
 * carrying the combined transform. Get reads from that same cache, so an index only means
 * something until the next GetObjectIdCollection call on the session refills it.
 */
using System.Collections.Generic;
using SelvaRel;
using WelneNix;
using D = Autodesk.AutoCAD.DatabaseServices;
using G = Autodesk.AutoCAD.Geometry;

namespace AlnoTro
{
    public class Line
    {
        public static void GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            D.Database db = session.CurrentDatabase;
            D.Transaction tr = session.CurrentTransaction;

            System.Collections.ArrayList lst = new System.Collections.ArrayList();

            D.BlockTable acBlkTbl = (D.BlockTable)tr.GetObject(db.BlockTableId, D.OpenMode.ForRead);
            D.BlockTableRecord acBlkTblRec = tr.GetObject(acBlkTbl[D.BlockTableRecord.ModelSpace], D.OpenMode.ForRead) as D.BlockTableRecord;

            // Clearing restarts the indices at zero, so the enumerator lists 0, 1, 2 and so on in
            // the order lines are met. Indices from an earlier call then point at new entries.
            session.Lines.Clear();
            foreach (D.ObjectId objId in acBlkTblRec)
            {
                D.DBObject acEnt = tr.GetObject(objId, D.OpenMode.ForRead);
                if (acEnt is Autodesk.AutoCAD.DatabaseServices.Line)
                {
                    D.Line acLine = acEnt as Autodesk.AutoCAD.DatabaseServices.Line;
                    var id = session.Lines.Add(acLine, Autodesk.AutoCAD.Geometry.Matrix3d.Identity);
                    lst.Add(id);
                }
                else if (acEnt is D.BlockReference)
                {
                    var acBlkRef = acEnt as D.BlockReference;
                    // Model space itself has no placement, so the walk into the block starts from
                    // the identity.
                    ExtractLines(acBlkRef, session, lst, Autodesk.AutoCAD.Geometry.Matrix3d.Identity);
                }
            }

            enumerator = lst.GetEnumerator();
        }

        /// <summary>
        /// Walks a block definition recursively. Each nested level combines its own
        /// BlockTransform with those of the outer references.
        /// </summary>
        private static void ExtractLines(D.BlockReference br, Civil3DSession session, System.Collections.ArrayList list, G.Matrix3d parent)
        {
            D.BlockTableRecord btr = session.CurrentTransaction.GetObject(br.BlockTableRecord, D.OpenMode.ForWrite) as D.BlockTableRecord;
            // The outer transform is on the left, so the reference's own transform acts on a point
            // first and the outer ones after. For example, an outer reference moved by (10, 0, 0)
            // holding an inner one moved by (0, 5, 0) puts a line start at the block origin at
            // (10, 5, 0).
            var matrix = parent * br.BlockTransform;

            foreach (D.ObjectId id in btr)
            {
                D.DBObject obj = session.CurrentTransaction.GetObject(id, D.OpenMode.ForRead);
                if (obj is Autodesk.AutoCAD.DatabaseServices.Line)
                {
                    var acLine = obj as Autodesk.AutoCAD.DatabaseServices.Line;
                    var hndl = session.Lines.Add(acLine, matrix);
                    list.Add(hndl);
                }
                else if (obj is D.BlockReference)
                {
                    var acBlkRef = obj as D.BlockReference;
                    ExtractLines(acBlkRef, session, list, matrix);
                }
            }
        }

        /// <summary>
        /// Reads a cached line by an index the enumerator produced; an index outside the current
        /// list makes the lookup throw.
        /// </summary>
        public static void Get(int hSession, long handle, out string name, out string layer_name, out double start_n, out double start_e, out double start_h,
                                   out  double end_n, out double end_e, out double end_h, out int color, out int style, out int width)
        {

            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            var info = session.Lines.Get(handle);

            name = info.Name;
            layer_name = info.Layer;
            // Y is reported as the north value and X as east, matching the (e, n, h) order used
            // when points are created.
            start_n = info.Start.Y;
            start_e = info.Start.X;
            start_h = info.Start.Z;
            end_n = info.End.Y;
            end_e = info.End.X;
            end_h = info.End.Z;
            color = info.Color;
            style = info.Style;
            width = info.Width;
        }

        internal class InternalRepresentation
        {
            public string Name { get; private set; }
            public string Layer { get; private set; }
            public CoordPoint Start { get; private set; }
            public CoordPoint End { get; private set; }
            public int Color { get; private set; }
            public int Style { get; private set; }
            public int Width { get; private set; }

            public InternalRepresentation(D.Line line, G.Matrix3d transform)
            {
                // Name is left empty and Style and Width are fixed at -1, so only layer, endpoints
                // and color carry values taken from the drawing line.
                Name = string.Empty;
                Layer = line.Layer;
                // Endpoints are moved into model-space coordinates here, so later reads need
                // neither the drawing nor the block references.
                Start = new CoordPoint(line.StartPoint.TransformBy(transform));
                End = new CoordPoint(line.EndPoint.TransformBy(transform));
                // A by-layer color is reported as the flag value from Utility, not as the layer's
                // actual color; other colors are converted from their system color value.
                Color = line.Color.IsByLayer
                    ? Utility.GetByLayerFlag32()
                    : WelneNix.Conversions.ConvertFromSystemColor(line.Color.ColorValue);
                Style = -1;
                Width = -1;
            }
        }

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

            /// <summary>
            /// Returns the position the item takes in the list, which is the value Get expects.
            /// With two items stored, the next Add returns 2.
            /// </summary>
            public long Add(D.Line line, G.Matrix3d transform)
            {
                var item = new InternalRepresentation(line, transform);
                long index = m_Container.Count;
                m_Container.Add(item);
                return index;
            }

            public InternalRepresentation Get(long index)
            {
                return m_Container[(int)index];
            }
        }
    }
}
