using System;
using SelvaRel;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Collections;
using System.Collections.Generic;
using WelneNix;

namespace AlnoTro
{
    /// <summary>
    /// Face3Dオブジェクト（三角メッシュ）
    /// </summary>
    public class Face3D
    {
        /// <summary>
        /// Face3Dオブジェクトハンドルのコレクションを取得する
        /// </summary>
        /// <param name="hSession">セッションハンドル</param>
        /// <param name="enumerator"></param>
        public static void GetObjectIdCollection(Int32 hSession, out IEnumerator enumerator)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            // Face3Dオブジェクトもしくはブロック参照で表示されているFace3Dオブジェクトを取得する
            ArrayList list = new ArrayList();

            // Obtain the block collection in the block table from the
            // current database
            BlockTable acBlkTbl;
            acBlkTbl = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

            // Open the Model space block table record
            BlockTableRecord acBlkTblRec;
            acBlkTblRec = trans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                            OpenMode.ForRead) as BlockTableRecord;

            // Clear the internal storage of the Session Face3D Collection
            session.Faces.Clear();

            // Loop through each object in the Model Space
            foreach (var oid in acBlkTblRec)
            {
                // Open the object
                var ent = trans.GetObject(oid, OpenMode.ForRead);

                // Check for the Face type
                if (ent is Face)
                {
                    var face = ent as Face;

                    // Get the Face Handle
                    long handle = session.Faces.Add(face, Matrix3d.Identity);

                    // Add an entry in the return collection
                    list.Add(handle);
                }
                else if (ent is BlockReference)
                {
                    var bref = ent as BlockReference;

                    // Process the faces inside this BlockReference
                    ExtractFaces(bref, session, list);
                }
            }

            // Return an IEnumerable collection of all the Face3D handles
            enumerator = list.GetEnumerator();
        }

        /// <summary>
        /// ブロック参照内のFace3Dオブジェクトを取得する
        /// </summary>
        /// <param name="br">BlockReference</param>
        /// <param name="session">Civil3D Session</param>
        /// <param name="list">ブロック参照内のFace3D のハンドルを追加するList</param>
        private static void ExtractFaces(BlockReference br, Civil3DSession session, ArrayList list)
        {
            // Each block reference reads its definition again, so a block inserted twice yields
            // two sets of handles, each with its own transform.
            var btr = session.CurrentTransaction.GetObject(br.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
            // BlockTransform maps block-definition coordinates into world space, so each corner is
            // stored already transformed; a vertex (1,0,0) under a reference inserted at (10,5,0)
            // with no rotation or scale is stored as (11,5,0).
            Matrix3d mat = br.BlockTransform;

            // Only faces directly inside the definition are collected; a block reference nested
            // within this block is not opened, so its faces are skipped.
            foreach (ObjectId oid in btr)
            {
                // Let us obtain the Block definition Entity object
                var bent = session.CurrentTransaction.GetObject(oid, OpenMode.ForRead);

                if (bent is Face)
                {
                    var face = bent as Face;

                    // Get the Face Handle
                    long handle = session.Faces.Add(face, mat);

                    // Add an entry in the return collection
                    list.Add(handle);
                }
            }
        }

        /// <summary>
        /// Face3Dオブジェクトの情報を取得する
        /// </summary>
        /// <param name="hSession">セッションハンドル</param>
        /// <param name="handle">Face3Dオブジェクトハンドル</param>
        /// <param name="name">名前</param>
        /// <param name="layer_name">レイヤ名</param>
        /// <param name="color">色</param>
        public static void Get(Int32 hSession, long handle, out string name, out string layer_name, out Int32 color)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            InternalRepresentation face = session.Faces.Get(handle);

            // 名前
            name = face.Name;

            // レイヤ名
            layer_name = face.Layer;

            // 色
            color = face.Color;
        }

        /// <summary>
        /// Face3Dオブジェクトの頂点を取得する
        /// </summary>
        /// <param name="hSession">セッションハンドル</param>
        /// <param name="handle">Face3Dオブジェクトハンドル</param>
        /// <param name="vertex_id">頂点インデックス</param>
        /// <param name="n">Y座標</param>
        /// <param name="e">X座標</param>
        /// <param name="h">Z座標</param>
        public static void GetVertex(Int32 hSession, long handle, Int16 vertex_id, out double n, out double e, out double h)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            InternalRepresentation face = session.Faces.Get(handle);

            // The returned corner is in world coordinates, with any block transform already
            // applied.
            CoordPoint cpoint = face.GetVertexAt(vertex_id);
            n = cpoint.Y;
            e = cpoint.X;
            h = cpoint.Z;
        }

        internal class InternalRepresentation
        {
            public string Name { get; private set; }
            public string Layer { get; private set; }
            public List<Vertex> Vertices { get; private set; }
            public Int32 Color { get; private set; }

            public struct Vertex
            {
                public CoordPoint m_Position;
            }

            public InternalRepresentation(Face face, Matrix3d transform)
            {
                Vertices = new List<Vertex>();

                // Faces carry no name here, so Name is always empty.
                Name = string.Empty;
                Layer = face.Layer;
                // ByLayer colour is passed on as a flag value, not as the layer's actual colour,
                // so the caller must resolve it from the layer name.
                Color = face.Color.IsByLayer ? Utility.GetByLayerFlag32() :
                        Conversions.ConvertFromSystemColor(face.Color.ColorValue);

                // Only corners 0 to 2 are read, so a face's fourth corner is never stored and a
                // quadrilateral face is treated as a triangle.
                for (short i = 0; i < 3; i++)
                {
                    Point3d point = face.GetVertexAt(i);

                    Vertex v = new Vertex();

                    v.m_Position = new CoordPoint(point.TransformBy(transform));

                    Vertices.Add(v);
                }
            }

            public CoordPoint GetVertexAt(Int16 index)
            {
                // Valid indices are 0 to 2; any other value throws ArgumentOutOfRangeException.
                return Vertices[index].m_Position;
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

            public long Add(Face face, Matrix3d transform)
            {
                InternalRepresentation rep = new InternalRepresentation(face, transform);

                // The handle is the face's position in the list: the first face added after Clear
                // gets 0, the third gets 2. Handles stay valid only until the next Clear.
                long handle = m_Container.Count;

                m_Container.Add(rep);

                return handle;
            }

            public InternalRepresentation Get(long index)
            {
                // The handle is cast to int, so it must be a value returned by Add since the last
                // Clear; a handle that is negative or too large throws.
                return m_Container[(int)index];
            }
        }
    }
}
