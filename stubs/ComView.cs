// Stand-in for the CAD program's COM view of a drawing (the host cannot be had here): the same
// drawing data as the database, seen through the COM interfaces.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Interop.Common
{
    public class AcadDatabaseView : AcadDatabase
    {
        internal AcadDatabaseView(Database db) { Database = db; }

        public Database Database { get; private set; }

        public AcadModelSpace ModelSpace { get { return Block(BlockTableRecord.ModelSpace); } }

        internal AcadBlockView Block(string name)
        {
            BlockTable bt = (BlockTable)Database.BlockTableId.Target;
            return new AcadBlockView((BlockTableRecord)bt[name].Target);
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
