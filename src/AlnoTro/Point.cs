/*
 * Creates drawing points in model space and reads existing ones back through a per-session cache.
 * Create builds a DBPoint from north, east and height, puts it on the named layer and returns its
 * drawing handle. GetObjectIdCollection clears the session's point cache and walks model space and
 * nested block references. It stores each point with its accumulated block transform and returns
 * an enumerator over list indices. Get reads one cached entry by such an index, so the value
 * Create returns is not an id Get accepts.
 */
using System.Collections.Generic;
using SelvaRel;
using WelneNix;
using D = Autodesk.AutoCAD.DatabaseServices;
using G = Autodesk.AutoCAD.Geometry;

namespace AlnoTro
{
    public class Point
    {
        public static long Create(int hSession, string layer_name, double n, double e, double h)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            D.Database db = session.CurrentDatabase;
            D.Transaction tr = session.CurrentTransaction;

            // X takes east and Y takes north, so n=100, e=200 becomes the point (200, 100, h).
            G.Point3d pp = new G.Point3d(e, n, h);
            D.DBPoint acpt = new Autodesk.AutoCAD.DatabaseServices.DBPoint(pp);

            D.BlockTable acBlkTbl = (D.BlockTable)tr.GetObject(db.BlockTableId, D.OpenMode.ForRead);
            D.BlockTableRecord acBlkTblRec = (D.BlockTableRecord)tr.GetObject(acBlkTbl[D.BlockTableRecord.ModelSpace], D.OpenMode.ForWrite);

            // The named layer is looked up, or created when absent, before the point is appended.
            var lyr = WelneNix.DatabaseServices.CreateOrReturnLayer(layer_name, db, tr);
            acpt.LayerId = lyr;

            // The point is appended to model space and then registered with the transaction so the
            // transaction manages it with the model-space change. The new object id is converted
            // to a handle for the caller.
            D.ObjectId acObjId = acBlkTblRec.AppendEntity(acpt);
            tr.AddNewlyCreatedDBObject(acpt, true);

            return WelneNix.DatabaseServices.ObjectIdToHandle(acObjId);
        }

        public static void GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            D.Database db = session.CurrentDatabase;
            D.Transaction tr = session.CurrentTransaction;

            System.Collections.ArrayList lst = new System.Collections.ArrayList();

            D.BlockTable acBlkTbl = (D.BlockTable)tr.GetObject(db.BlockTableId, D.OpenMode.ForRead);
            D.BlockTableRecord acBlkTblRec = tr.GetObject(acBlkTbl[D.BlockTableRecord.ModelSpace], D.OpenMode.ForRead) as D.BlockTableRecord;

            // Clearing restarts the cache indices at zero. Indices are handed out in the order
            // points are found, and points inside a block reference take their place where the
            // reference sits in model space.
            session.Points.Clear();
            foreach (D.ObjectId objId in acBlkTblRec)
            {
                D.DBObject acEnt = tr.GetObject(objId, D.OpenMode.ForRead);
                if (acEnt is D.DBPoint)
                {
                    D.DBPoint acPoint = acEnt as D.DBPoint;
                    var id = session.Points.Add(acPoint, Autodesk.AutoCAD.Geometry.Matrix3d.Identity);
                    lst.Add(id);
                }
                else if (acEnt is D.BlockReference)
                {
                    var acBlkRef = acEnt as D.BlockReference;
                    // Model-space points need no change, so the walk starts from the identity.
                    ExtractPoints(acBlkRef, session, lst, Autodesk.AutoCAD.Geometry.Matrix3d.Identity);
                }
            }

            enumerator = lst.GetEnumerator();
        }

        /// <summary>
        /// Recurses into nested block references, combining each reference's BlockTransform with
        /// those of the outer references.
        /// </summary>
        private static void ExtractPoints(D.BlockReference br, Civil3DSession session, System.Collections.ArrayList list, G.Matrix3d parent)
        {
            D.BlockTableRecord btr = session.CurrentTransaction.GetObject(br.BlockTableRecord, D.OpenMode.ForWrite) as D.BlockTableRecord;
            // Parent times the reference's own transform applies the inner placement first. For
            // example, a point at (1, 0, 0) in a block scaled by 2 and placed at (100, 0, 0) is
            // stored at (102, 0, 0).
            var matrix = parent * br.BlockTransform;

            foreach (D.ObjectId id in btr)
            {
                D.DBObject obj = session.CurrentTransaction.GetObject(id, D.OpenMode.ForRead);
                if (obj is Autodesk.AutoCAD.DatabaseServices.DBPoint)
                {
                    var acDbPoints = obj as Autodesk.AutoCAD.DatabaseServices.DBPoint;
                    var hndl = session.Points.Add(acDbPoints, matrix);
                    list.Add(hndl);
                }
                else if (obj is D.BlockReference)
                {
                    var acBlkRef = obj as D.BlockReference;
                    ExtractPoints(acBlkRef, session, list, matrix);
                }
            }
        }

        /// <summary>
        /// The id is a cache index from GetObjectIdCollection, not a drawing handle such as Create
        /// returns.
        /// </summary>
        public static void Get(int hSession, long id, out string name, out string layer_name, out double n, out double e, out double h, out int color)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            var info = session.Points.Get(id);

            name = info.Name;
            layer_name = info.LayerName;
            color = info.Color;
          
            // N reads Y and E reads X, so a point built by Create with n=100, e=200 reads back as
            // n=100, e=200.
            n = info.N;
            e = info.E;
            h = info.H;
        }

        internal class InternalRepresentation
        {
            /// <summary>
            /// Position is already in model-space coordinates; N, E and H expose it with Y as north
            /// and X as east.
            /// </summary>
            private CoordPoint Position;

            public string Name { get; private set; }
            public string LayerName { get; private set; }
            public int Color { get; private set; }

            public InternalRepresentation(D.DBPoint pt, G.Matrix3d transform)
            {
                Name = string.Empty;
                LayerName = pt.Layer;
                Position = new CoordPoint(pt.Position.TransformBy(transform));
                // A by-layer color is reported as the Utility flag value rather than a resolved
                // color.
                Color = pt.Color.IsByLayer
                    ? Utility.GetByLayerFlag32()
                    : WelneNix.Conversions.ConvertFromSystemColor(pt.Color.ColorValue);
            }

            public double N
            {
                get { return Position.Y; }
            }

            public double E
            {
                get { return Position.X; }
            }

            public double H
            {
                get { return Position.Z; }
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
            /// Returns the new item's list position, which Get later takes as the id; the long is
            /// cast back to int on lookup.
            /// </summary>
            public long Add(D.DBPoint pt, G.Matrix3d transform)
            {
                var item = new InternalRepresentation(pt, transform);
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
