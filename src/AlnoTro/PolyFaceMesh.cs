/*
 * Builds polyface meshes in model space and reads existing ones back through a per-session cache.
 * Create appends an empty mesh on the named layer and returns its handle. AddVertex and
 * AddTriangle take that handle, open the mesh for writing and append a vertex or a face record.
 * GetObjectIdCollection clears the session's polyface cache, walks model space and nested block
 * references, and stores each mesh's transformed vertex positions and face vertex numbers. Get,
 * GetVertex and GetFace read those cached entries by the index the enumerator returned, not by
 * drawing handle.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using WelneNix;
using SelvaRel;
using System.Collections;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using D = Autodesk.AutoCAD.DatabaseServices;

namespace AlnoTro
{
    public class PolyFaceMesh
    {
        public static long Create(int hSession, string layer_name)
        {
            var session = Civil3DSessions.GetSession(hSession);

            Database db = session.CurrentDatabase;
            Transaction tr = session.CurrentTransaction;

            D.PolyFaceMesh mesh = new D.PolyFaceMesh();
            // Applies the drawing's default entity properties before the layer set below replaces
            // the default one.
            mesh.SetDatabaseDefaults();
            D.BlockTable bt = (D.BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
            D.BlockTableRecord btr = (D.BlockTableRecord)tr.GetObject(bt
                            [D.BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            var lyr = DatabaseServices.CreateOrReturnLayer(layer_name, db, tr);
            mesh.LayerId = lyr;

            // The mesh must be appended and registered with the transaction before AddVertex can
            // find it, since AddVertex opens it from the database by handle.
            var id = btr.AppendEntity(mesh);
            tr.AddNewlyCreatedDBObject(mesh, true);

            return DatabaseServices.ObjectIdToHandle(id);
        }

        public static long AddVertex(int hSession,long mesh_id, double n, double e, double h)
        {
            var session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction tr = session.CurrentTransaction;

            // The handle from Create is turned back into an object id, and the mesh is opened for
            // writing so a vertex can be appended.
            ObjectId objId = DatabaseServices.HandleToObjectId(mesh_id, db);
            var mesh = (D.PolyFaceMesh)tr.GetObject(objId, OpenMode.ForWrite);

            // East goes into X and north into Y, the same order Point.Create uses.
            D.PolyFaceMeshVertex vertex = new PolyFaceMeshVertex(new Point3d(e, n, h));
            // The vertex is appended to the mesh first and then registered with the transaction.
            // Its handle comes from the object id it has once it belongs to the mesh.
            mesh.AppendVertex(vertex);
            tr.AddNewlyCreatedDBObject(vertex, true);
            return DatabaseServices.ObjectIdToHandle(vertex.ObjectId);
        }

        public static long AddTriangle(int hSession,long mesh_id, short v0, short v1, short v2, short v3)
        {
            var session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction tr = session.CurrentTransaction;

            ObjectId objId = DatabaseServices.HandleToObjectId(mesh_id, db);
            var mesh = (D.PolyFaceMesh)tr.GetObject(objId, OpenMode.ForWrite);
            
            // The four values are stored in the drawing as passed, sign included; only the cached
            // Face drops the sign when the mesh is read back.
            FaceRecord record = new FaceRecord(v0, v1, v2, v3);

            mesh.AppendFaceRecord(record);
            tr.AddNewlyCreatedDBObject(record, true);
            return DatabaseServices.ObjectIdToHandle(record.ObjectId);
        }

        public static void GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            D.Database db = session.CurrentDatabase;
            D.Transaction tr = session.CurrentTransaction;

            System.Collections.ArrayList lst = new System.Collections.ArrayList();

            D.BlockTable acBlkTbl = (D.BlockTable)tr.GetObject(db.BlockTableId, D.OpenMode.ForRead);
            D.BlockTableRecord acBlkTblRec = tr.GetObject(acBlkTbl[D.BlockTableRecord.ModelSpace], D.OpenMode.ForRead) as D.BlockTableRecord;

            // Clearing restarts cache indices at zero, so indices from an earlier enumeration
            // point at different meshes afterwards.
            session.Polyfaces.Clear();
            foreach (D.ObjectId objId in acBlkTblRec)
            {
                D.DBObject acEnt = tr.GetObject(objId, D.OpenMode.ForRead);
                if (acEnt is D.PolyFaceMesh)
                {
                    D.PolyFaceMesh acPoly = acEnt as D.PolyFaceMesh;
                    // The session is passed on because reading the mesh's vertices and faces uses
                    // its current transaction.
                    var id = session.Polyfaces.Add(acPoly, Autodesk.AutoCAD.Geometry.Matrix3d.Identity, session);
                    lst.Add(id);
                }
                else if (acEnt is D.BlockReference)
                {
                    var acBlkRef = acEnt as D.BlockReference;
                    ExtractPolyfaces(acBlkRef, session, lst, Autodesk.AutoCAD.Geometry.Matrix3d.Identity);
                }
            }

            enumerator = lst.GetEnumerator();
        }

        /// <summary>
        /// Recurses into nested references, combining each reference's BlockTransform with those of
        /// the outer references.
        /// </summary>
        private static void ExtractPolyfaces(D.BlockReference br, Civil3DSession session, System.Collections.ArrayList list, Autodesk.AutoCAD.Geometry.Matrix3d parent)
        {
            D.BlockTableRecord btr = session.CurrentTransaction.GetObject(br.BlockTableRecord, D.OpenMode.ForWrite) as D.BlockTableRecord;
            // Parent times BlockTransform applies the nearest reference first and the outer ones
            // after. For example, a vertex at (1, 0, 0) in a block rotated 90 degrees about Z and
            // placed at (50, 0, 0) is stored at (50, 1, 0).
            var matrix = parent * br.BlockTransform;

            foreach (D.ObjectId id in btr)
            {
                D.DBObject obj = session.CurrentTransaction.GetObject(id, D.OpenMode.ForRead);
                if (obj is D.PolyFaceMesh)
                {
                    var acPolyFaceMesh = obj as D.PolyFaceMesh;
                    var hndl = session.Polyfaces.Add(acPolyFaceMesh, matrix, session);
                    list.Add(hndl);
                }
                else if (obj is D.BlockReference)
                {
                    var acBlkRef = obj as D.BlockReference;
                    ExtractPolyfaces(acBlkRef, session, list, matrix);
                }
            }
        }

        /// <summary>
        /// The counts come from the cached lists. They describe the mesh as it was at the last
        /// GetObjectIdCollection call and do not include later AddVertex or AddTriangle calls.
        /// </summary>
        public static void Get(int hSession, long handle, out string name, out string layer_name, out int vertex_count, out int face_count, out int color)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            var info = session.Polyfaces.Get(handle);

            name = info.Name;
            layer_name = info.Layer;
            color = info.Color;

            vertex_count = info.Vertices.Count;
            face_count = info.Faces.Count;

        }

        /// <summary>
        /// vertex_id is a zero-based index into the cached vertex list, in the order vertices were
        /// found on the mesh. An out-of-range value makes the lookup throw.
        /// </summary>
        public static void GetVertex(int hSession, long handle, int vertex_id, out double n, out double e, out double h)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            var info = session.Polyfaces.Get(handle);
            // Y is returned as north and X as east, the order AddVertex writes.
            var vertex = info.Vertices[vertex_id];

            n = vertex.Position.Y;
            e = vertex.Position.X;
            h = vertex.Position.Z;
        }

        /// <summary>
        /// face_id indexes the cached faces from zero; the four numbers returned carry no sign.
        /// </summary>
        public static void GetFace(int hSession, long handle, int face_id, out short v0, out short v1, out short v2, out short v3)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            var info = session.Polyfaces.Get(handle);
            var face = info.Faces[face_id];
            
            v0 = face.V0;
            v1 = face.V1;
            v2 = face.V2;
            v3 = face.V3;
        }

        internal class InternalRepresentation
        {
            public string Name { get; private set; }
            public string Layer { get; private set; }
            public List<Vertex> Vertices { get; private set; }
            public List<Face> Faces { get; private set; }
            public int Color { get; private set; }

            public InternalRepresentation(D.PolyFaceMesh mesh, Matrix3d transform, Civil3DSession session)
            {
                Vertices = new List<Vertex>();
                Faces = new List<Face>();
                Name = string.Empty;
                Layer = mesh.Layer;
                Color = mesh.Color.IsByLayer
                    ? Utility.GetByLayerFlag32()
                    : WelneNix.Conversions.ConvertFromSystemColor(mesh.Color.ColorValue);

                // Iterating the mesh yields its subentities. Vertices and face records are sorted
                // into separate lists by type, each in the order met, and any other entity is
                // skipped.
                foreach (D.ObjectId id in mesh)
                {
                    var ent = session.CurrentTransaction.GetObject(id, D.OpenMode.ForRead) as D.Entity;
                    if (ent is D.PolyFaceMeshVertex)
                    {
                        var meshVertex = ent as D.PolyFaceMeshVertex;
                        // Vertex positions are moved into model-space coordinates here. Face
                        // records hold only vertex numbers, so they need no transform.
                        Vertices.Add(new Vertex(meshVertex.Position.TransformBy(transform)));
                    }
                    else if (ent is D.FaceRecord)
                    {
                        var faceRecord = ent as D.FaceRecord;
                        // All four vertex slots are copied for every face record.
                        Faces.Add(new Face(faceRecord.GetVertexAt(0), faceRecord.GetVertexAt(1), faceRecord.GetVertexAt(2), faceRecord.GetVertexAt(3)));
                    }
                }
            }

            public class Vertex
            {
                public CoordPoint Position { get; private set; }

                public Vertex(Point3d position)
                {
                    Position = new CoordPoint(position);
                }
            }

            public class Face
            {
                public short V0 { get; private set; }
                public short V1 { get; private set; }
                public short V2 { get; private set; }
                public short V3 { get; private set; }

                public Face(short v0, short v1, short v2, short v3)
                {
                    // Math.Abs drops the sign, which a face record uses to mark an edge invisible,
                    // and leaves only the vertex number, so -3 becomes 3. A value of
                    // short.MinValue makes Math.Abs throw an OverflowException.
                    V0 = Math.Abs(v0);
                    V1 = Math.Abs(v1);
                    V2 = Math.Abs(v2);
                    V3 = Math.Abs(v3);
                }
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
            /// Returns the list position of the new entry, which Get, GetVertex and GetFace take as
            /// their handle.
            /// </summary>
            public long Add(D.PolyFaceMesh mesh, Matrix3d transform, Civil3DSession session)
            {
                var item = new InternalRepresentation(mesh, transform, session);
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
