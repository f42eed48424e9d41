// Stand-in for the CAD program's COM view of a drawing (the host cannot be had here): the same
// drawing data as the database, seen through the COM interfaces. One view per drawing serves as
// its COM document and its COM database.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Interop.Common
{
    public partial class AcadDocumentView : AcadDocument, AcadDatabase
    {
        private readonly List<string> m_Commands = new List<string>();

        internal AcadDocumentView(Database db) { Drawing = db; }

        public Database Drawing { get; private set; }
        public AcadDatabase Database { get { return this; } }
        public string Name { get { return Document.Name; } }
        public bool Active { get { return Application.DocumentManager.MdiActiveDocument == Document; } }
        public AcadModelSpace ModelSpace { get { return (AcadModelSpace)Blocks.Item(BlockTableRecord.ModelSpace); } }
        public AcadBlocks Blocks { get { return new AcadBlocksView(Drawing); } }
        public AcadLayers Layers { get { return new AcadLayersView(Drawing); } }

        /// <summary>
        /// The command lines sent to this drawing, in order.
        /// </summary>
        public IList<string> Commands { get { return m_Commands; } }

        public void SendCommand(string command) { m_Commands.Add(command); }

        private Document Document { get { return Application.DocumentManager.GetDocument(Drawing); } }

        internal static T Table<T>(Database db, ObjectId id) where T : SymbolTable
        {
            return (T)db.TransactionManager.GetObject(id, OpenMode.ForRead, false);
        }
    }

    public class AcadBlocksView : AcadBlocks
    {
        private readonly Database m_Drawing;

        internal AcadBlocksView(Database db) { m_Drawing = db; }

        /// <summary>
        /// A block by name; a missing one throws.
        /// </summary>
        public AcadBlock Item(object index)
        {
            BlockTable bt = AcadDocumentView.Table<BlockTable>(m_Drawing, m_Drawing.BlockTableId);
            return new AcadBlockView((BlockTableRecord)bt[(string)index].Target);
        }
    }

    public class AcadLayerView : AcadLayer
    {
        internal AcadLayerView(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class AcadLayersView : AcadLayers
    {
        private readonly Database m_Drawing;

        internal AcadLayersView(Database db) { m_Drawing = db; }

        private LayerTable Table { get { return AcadDocumentView.Table<LayerTable>(m_Drawing, m_Drawing.LayerTableId); } }

        /// <summary>
        /// A layer by name; a missing one throws.
        /// </summary>
        public AcadLayer Item(object index)
        {
            return new AcadLayerView(((LayerTableRecord)Table[(string)index].Target).Name);
        }

        public AcadLayer Add(string name)
        {
            LayerTableRecord record = new LayerTableRecord();
            record.Name = name;
            Table.Add(record);
            return new AcadLayerView(name);
        }

        public IEnumerator GetEnumerator()
        {
            return Table.Cast<ObjectId>().Select(id => new AcadLayerView(((LayerTableRecord)id.Target).Name)).GetEnumerator();
        }
    }

    public class AcadBlockView : AcadModelSpace
    {
        private readonly BlockTableRecord m_Record;

        internal AcadBlockView(BlockTableRecord record) { m_Record = record; }

        public string Name { get { return m_Record.Name; } }
        public object Origin { get { return new[] { m_Record.Origin.X, m_Record.Origin.Y, m_Record.Origin.Z }; } }

        /// <summary>
        /// Block references come as AcadBlockReference, entities that are COM objects themselves
        /// as they are, and other entities as plain AcadEntity views.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (ObjectId id in m_Record)
            {
                BlockReference reference = id.Target as BlockReference;
                if (reference != null)
                    yield return new AcadBlockReferenceView(reference);
                else if (id.Target is AcadEntity)
                    yield return id.Target;
                else
                    yield return new AcadEntityView();
            }
        }
    }

    public class AcadEntityView : AcadEntity { }

    public class AcadBlockReferenceView : AcadBlockReference
    {
        private readonly BlockReference m_Reference;

        internal AcadBlockReferenceView(BlockReference reference) { m_Reference = reference; }

        public string Name { get { return ((BlockTableRecord)m_Reference.BlockTableRecord.Target).Name; } }
        public object InsertionPoint { get { return new[] { m_Reference.Position.X, m_Reference.Position.Y, m_Reference.Position.Z }; } }
        public double Rotation { get { return m_Reference.Rotation; } }
    }
}
