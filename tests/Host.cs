using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SelvaRel;

namespace SelvaRel.Tests
{
    /// <summary>
    /// The host's part: a fresh program state, and a session opened on a drawing the way the
    /// outside client opens one, through the 2014 COM classes.
    /// </summary>
    internal sealed class OpenDrawing : IDisposable
    {
        public readonly CSelvatroToCivil3DConnectSessionImpl2014 Sessions = new CSelvatroToCivil3DConnectSessionImpl2014();
        public readonly CSelvatroToCivil3dImportExportPluginImpl2014 Plugin = new CSelvatroToCivil3dImportExportPluginImpl2014();
        public readonly int H;

        public OpenDrawing(string name = "", bool fresh = true)
        {
            if (fresh)
                CloseAllDrawings();
            if (Application.AcadApplication == null)
                Application.StartProgram();
            H = Sessions.OpenSession(name);
            Sessions.OpenDocumentLock(H);
            Sessions.OpenTransaction(H);
        }

        public Civil3DSession Session { get { return Civil3DSessions.GetSession(H); } }
        public Database Db { get { return Session.CurrentDatabase; } }
        public Transaction Tr { get { return Session.CurrentTransaction; } }

        public static void CloseAllDrawings()
        {
            DocumentCollection documents = Application.DocumentManager;
            foreach (Document d in documents.Cast<Document>().ToList())
                documents.Close(d);
        }

        /// <summary>
        /// Draws an entity as the user would, into model space or into the named block.
        /// </summary>
        public ObjectId Draw(Entity entity, string block = null)
        {
            BlockTable bt = (BlockTable)Tr.GetObject(Db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord btr = (BlockTableRecord)Tr.GetObject(bt[block ?? BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            ObjectId id = btr.AppendEntity(entity);
            Tr.AddNewlyCreatedDBObject(entity, true);
            return id;
        }

        /// <summary>
        /// Defines a block as the user would.
        /// </summary>
        public ObjectId DefineBlock(string name, Autodesk.AutoCAD.Geometry.Point3d origin)
        {
            BlockTable bt = (BlockTable)Tr.GetObject(Db.BlockTableId, OpenMode.ForWrite);
            BlockTableRecord btr = new BlockTableRecord();
            btr.Name = name;
            btr.Origin = origin;
            ObjectId id = bt.Add(btr);
            Tr.AddNewlyCreatedDBObject(btr, true);
            return id;
        }

        /// <summary>
        /// Draws entities in a block whose reference, turned half round at (100, 0), sits in a
        /// second block placed at (0, 50): a point (x, y) of them lands at (100 - x, 50 - y).
        /// </summary>
        public void DrawNested(params Entity[] entities)
        {
            ObjectId inner = DefineBlock("Inner", new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0));
            foreach (Entity entity in entities)
                Draw(entity, "Inner");
            ObjectId outer = DefineBlock("Outer", new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0));
            Draw(new BlockReference(new Autodesk.AutoCAD.Geometry.Point3d(100, 0, 0), inner) { Rotation = Math.PI }, "Outer");
            Draw(new BlockReference(new Autodesk.AutoCAD.Geometry.Point3d(0, 50, 0), outer));
        }

        public T Open<T>(long handle) where T : DBObject
        {
            return (T)Tr.GetObject(WelneNix.DatabaseServices.HandleToObjectId(handle, Db), OpenMode.ForRead);
        }

        /// <summary>
        /// Traces a mark, which also lets the trace writer clear a log left by an earlier run, and
        /// returns the length of the log.
        /// </summary>
        public static int TraceMark()
        {
            AlnoTro.Trace.Message("-- test --");
            return TraceLog.Length;
        }

        public static string TraceLog
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "SelvatroToCivil3dLog.txt");
                return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            }
        }

        public void Dispose()
        {
            Sessions.CloseTransaction(H);
            Sessions.CloseDocumentLock(H);
            Sessions.CloseSession(H);
        }
    }
}
