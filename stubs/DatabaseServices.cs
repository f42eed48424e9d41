// Stand-in for the CAD program's drawing database (the host cannot be had here): objects with
// handles, symbol tables, blocks, entities and transactions, holding the drawing as real data in
// memory. Only the members that the plug-in, the example and the tests use are declared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Keeps a drawing wholly in memory. The Database gives each object it registers a running
    /// handle and builds its block, layer and line type tables and a Standard text style, and an
    /// ObjectId refers straight to its object. Objects own parts such as table records, block
    /// entities, vertices and attributes, and those parts join a drawing together with their owner.
    /// Transactions hand back the objects themselves, so a change takes effect at once, committed
    /// or not.
    /// </summary>
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public enum LineWeight
    {
        ByLayer = -1, ByBlock = -2, ByLineWeightDefault = -3,
        LineWeight000 = 0, LineWeight030 = 30, LineWeight060 = 60, LineWeight090 = 90,
        LineWeight106 = 106, LineWeight140 = 140, LineWeight200 = 200
    }

    public enum UnitsValue { Undefined = 0, Inches = 1, Feet = 2, Millimeters = 4, Centimeters = 5, Meters = 6 }

    public enum AnnotativeStates { NotApplicable = 0, False = 1, True = 2 }

    public enum AttachmentPoint
    {
        TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6,
        BottomLeft = 7, BottomCenter = 8, BottomRight = 9, BaseLeft = 10
    }

    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2 }

    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }

    public enum MTextFragmentCallbackStatus { Terminate = 0, Continue = 1 }

    public delegate MTextFragmentCallbackStatus MTextFragmentCallback(MTextFragment fragment, object userData);

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; private set; }
    }

    public struct ObjectId
    {
        internal ObjectId(DBObject target) { Target = target; }

        internal DBObject Target { get; private set; }

        public static ObjectId Null { get { return new ObjectId(); } }
        public bool IsNull { get { return Target == null; } }
        public Handle Handle { get { return new Handle(Target.HandleValue); } }
        public Database Database { get { return Target == null ? null : Target.Database; } }
    }

    public class DBObject : IDisposable
    {
        private readonly List<ObjectContext> m_Contexts = new List<ObjectContext>();
        private readonly List<DBObject> m_Owned = new List<DBObject>();

        internal long HandleValue { get; set; }
        public Database Database { get; internal set; }
        public ObjectId ObjectId { get { return Database == null ? ObjectId.Null : new ObjectId(this); } }
        public AnnotativeStates Annotative { get; set; }
        public IList<ObjectContext> Contexts { get { return m_Contexts; } }

        public void AddContext(ObjectContext context) { m_Contexts.Add(context); }
        /// <summary>
        /// Does nothing here. AutoCAD switches a read-open object to write, and throws
        /// eOnLockedLayer for an entity on a locked layer, so here that check happens only in
        /// GetObject.
        /// </summary>
        public void UpgradeOpen() { }

        /// <summary>
        /// Takes part as owned by this object: it joins this object's drawing, now or when this
        /// object does.
        /// </summary>
        internal ObjectId Own(DBObject part)
        {
            m_Owned.Add(part);
            if (Database != null)
                part.AddToDatabase(Database);
            return part.ObjectId;
        }

        internal IEnumerable<DBObject> Owned { get { return m_Owned.ToArray(); } }

        internal IEnumerator OwnedIds() { return Owned.Select(o => o.ObjectId).GetEnumerator(); }

        /// <summary>
        /// Gives this object, and what it owns, a handle in db. An object keeps its first handle.
        /// </summary>
        internal void AddToDatabase(Database db)
        {
            if (Database == null)
                db.Register(this);
            foreach (DBObject part in m_Owned)
                part.AddToDatabase(db);
        }

        /// <summary>
        /// Disposing releases the managed wrapper only; an object in a drawing stays there.
        /// </summary>
        public void Dispose() { }
    }

    public class Entity : DBObject
    {
        public Entity() { SetDatabaseDefaults(); }

        private string m_Layer;

        public Color Color { get; set; }
        public string Linetype { get; set; }

        /// <summary>
        /// A name that the entity's drawing, or the working drawing outside one, lacks throws.
        /// </summary>
        public string Layer
        {
            get { return m_Layer; }
            set
            {
                Database db = Database ?? HostApplicationServices.WorkingDatabase;
                // A missing layer throws KeyNotFoundException here, while AutoCAD throws its own
                // runtime exception with the status eKeyNotFound.
                if (db != null && !((LayerTable)db.LayerTableId.Target).Has(value))
                    throw new KeyNotFoundException("eKeyNotFound: " + value);
                m_Layer = value;
            }
        }
        public LineWeight LineWeight { get; set; }

        public ObjectId LayerId
        {
            set { m_Layer = ((LayerTableRecord)value.Target).Name; }
        }

        public ObjectId LinetypeId
        {
            set { Linetype = ((LinetypeTableRecord)value.Target).Name; }
        }

        /// <summary>
        /// Sets fixed values: layer "0" and ByLayer colour, line type and line weight, and the
        /// constructor above calls it. AutoCAD instead takes the current layer, colour, line type
        /// and line weight from the working drawing's settings.
        /// </summary>
        public void SetDatabaseDefaults()
        {
            Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            m_Layer = "0";
            Linetype = "ByLayer";
            LineWeight = LineWeight.ByLayer;
        }

        /// <summary>
        /// A copy outside the drawing, moved by m.
        /// </summary>
        public Entity GetTransformedCopy(Matrix3d m)
        {
            Entity copy = (Entity)MemberwiseClone();
            copy.Database = null;
            copy.HandleValue = 0;
            copy.TransformBy(m);
            return copy;
        }

        /// <summary>
        /// Entities without an override, such as Polyline, Ellipse, DBPoint, Face and
        /// BlockReference, stay unmoved here, and their transformed copies keep the old geometry;
        /// AutoCAD moves them.
        /// </summary>
        public virtual void TransformBy(Matrix3d m) { }

        // Rotation about Z and uniform scale carried by m.
        internal static double RotationOf(Matrix3d m) { return Math.Atan2(m[1, 0], m[0, 0]); }
        internal static double ScaleOf(Matrix3d m) { return Math.Sqrt(m[0, 0] * m[0, 0] + m[1, 0] * m[1, 0]); }
    }

    public class Curve : Entity { }

    public class Line : Curve
    {
        public Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }

        public override void TransformBy(Matrix3d m)
        {
            StartPoint = StartPoint.TransformBy(m);
            EndPoint = EndPoint.TransformBy(m);
        }
    }

    public class Circle : Curve
    {
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public Point3d Center { get; set; }
        public Vector3d Normal { get; private set; }
        public double Radius { get; set; }

        public override void TransformBy(Matrix3d m)
        {
            Center = Center.TransformBy(m);
            Radius *= ScaleOf(m);
        }
    }

    public class Arc : Curve
    {
        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }

        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public override void TransformBy(Matrix3d m)
        {
            Center = Center.TransformBy(m);
            Radius *= ScaleOf(m);
            StartAngle += RotationOf(m);
            EndAngle += RotationOf(m);
        }
    }

    public class Ellipse : Curve { }

    /// <summary>
    /// A 2D polyline: vertices in its plane with bulges, at one elevation.
    /// </summary>
    public class Polyline : Curve
    {
        private readonly List<Point2d> m_Points = new List<Point2d>();
        private readonly List<double> m_Bulges = new List<double>();

        public double Elevation { get; set; }
        public bool Closed { get; set; }
        public int NumberOfVertices { get { return m_Points.Count; } }

        /// <summary>
        /// The start and end widths are dropped here; AutoCAD stores them for each vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            m_Points.Insert(index, pt);
            m_Bulges.Insert(index, bulge);
        }

        public Point3d GetPoint3dAt(int index) { return new Point3d(m_Points[index].X, m_Points[index].Y, Elevation); }
        public double GetBulgeAt(int index) { return m_Bulges[index]; }
    }

    /// <summary>
    /// A 3D polyline owns its vertices as separate objects; enumerating it yields their ids.
    /// </summary>
    public class Polyline3d : Curve, IEnumerable
    {
        public bool Closed { get; set; }

        public ObjectId AppendVertex(PolylineVertex3d vertex) { return Own(vertex); }

        public IEnumerator GetEnumerator() { return OwnedIds(); }
    }

    public class PolylineVertex3d : Entity
    {
        public PolylineVertex3d(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    public class DBPoint : Entity
    {
        public DBPoint(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    /// <summary>
    /// A 3D face with four corners; a triangle repeats its last corner.
    /// </summary>
    public class Face : Entity
    {
        private readonly Point3d[] m_Corners;

        public Face(Point3d p0, Point3d p1, Point3d p2, Point3d p3) { m_Corners = new[] { p0, p1, p2, p3 }; }

        public Point3d GetVertexAt(short index) { return m_Corners[index]; }
    }

    /// <summary>
    /// A polyface mesh owns its vertices and face records; enumerating it yields their ids in the
    /// order they were appended.
    /// </summary>
    public class PolyFaceMesh : Entity, IEnumerable
    {
        public ObjectId AppendVertex(PolyFaceMeshVertex vertex) { return Own(vertex); }
        public ObjectId AppendFaceRecord(FaceRecord record) { return Own(record); }

        public IEnumerator GetEnumerator() { return OwnedIds(); }
    }

    public class PolyFaceMeshVertex : Entity
    {
        public PolyFaceMeshVertex(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    /// <summary>
    /// Four 1-based vertex numbers of a mesh face; a negative number marks an invisible edge.
    /// </summary>
    public class FaceRecord : Entity
    {
        private readonly short[] m_Vertices;

        public FaceRecord(short v0, short v1, short v2, short v3) { m_Vertices = new[] { v0, v1, v2, v3 }; }

        public short GetVertexAt(short index) { return m_Vertices[index]; }
    }

    public class DBText : Entity
    {
        public DBText()
        {
            TextString = string.Empty;
            Justify = AttachmentPoint.BaseLeft;
        }

        public Point3d Position { get; set; }
        public string TextString { get; set; }
        public double Height { get; set; }
        public double Rotation { get; set; }
        public AttachmentPoint Justify { get; set; }
        public TextHorizontalMode HorizontalMode { get; set; }
        public TextVerticalMode VerticalMode { get; set; }

        /// <summary>
        /// Does nothing here; AutoCAD recomputes the text's position from its alignment point for
        /// justifications other than base left.
        /// </summary>
        public void AdjustAlignment(Database db) { }

        public override void TransformBy(Matrix3d m)
        {
            Position = Position.TransformBy(m);
            Height *= ScaleOf(m);
            Rotation += RotationOf(m);
        }
    }

    public class AttributeDefinition : DBText
    {
        public string Tag { get; set; }
        public string Prompt { get; set; }
        public bool Constant { get; set; }
        public bool Invisible { get; set; }
        public bool Preset { get; set; }
        public bool Verifiable { get; set; }
    }

    public class AttributeReference : DBText
    {
        public string Tag { get; set; }
        public bool Invisible { get; set; }

        /// <summary>
        /// Takes the definition's text, layer and placement, moved by the reference's transform.
        /// </summary>
        public void SetAttributeFromBlock(AttributeDefinition definition, Matrix3d blockTransform)
        {
            Tag = definition.Tag;
            TextString = definition.TextString;
            Layer = definition.Layer;
            Invisible = definition.Invisible;
            Height = definition.Height * ScaleOf(blockTransform);
            Rotation = definition.Rotation + RotationOf(blockTransform);
            Position = definition.Position.TransformBy(blockTransform);
        }
    }

    public class MTextFragment
    {
        internal MTextFragment(string text, Point3d location) { Text = text; Location = location; }
        public string Text { get; private set; }
        public Point3d Location { get; private set; }
    }

    /// <summary>
    /// Multi-line text; "\P" or a line break starts a new line, 5/3 of the text height lower.
    /// </summary>
    public class MText : Entity
    {
        public MText()
        {
            Contents = string.Empty;
            Attachment = AttachmentPoint.TopLeft;
        }

        public Point3d Location { get; set; }
        public string Contents { get; set; }
        public double TextHeight { get; set; }
        public double Rotation { get; set; }
        public AttachmentPoint Attachment { get; set; }
        public ObjectId TextStyleId { get; set; }

        /// <summary>
        /// Only "\P" and line breaks split the text here. Other formatting codes stay in the
        /// fragment text, and nothing wraps at a width. AutoCAD parses the formatting, splits
        /// fragments by it, and wraps lines.
        /// </summary>
        public void ExplodeFragments(MTextFragmentCallback callback)
        {
            string[] lines = Contents.Replace("\\P", "\n").Split('\n');
            double step = TextHeight * 5.0 / 3.0;
            for (int i = 0; i < lines.Length; i++)
            {
                Point3d location = new Point3d(
                    Location.X + i * step * Math.Sin(Rotation),
                    Location.Y - i * step * Math.Cos(Rotation),
                    Location.Z);
                if (callback(new MTextFragment(lines[i], location), null) != MTextFragmentCallbackStatus.Continue)
                    break;
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            Location = Location.TransformBy(m);
            TextHeight *= ScaleOf(m);
            Rotation += RotationOf(m);
        }
    }

    /// <summary>
    /// The attributes of a block reference, which owns them.
    /// </summary>
    public class AttributeCollection : IEnumerable
    {
        private readonly BlockReference m_Owner;

        internal AttributeCollection(BlockReference owner) { m_Owner = owner; }

        public int Count { get { return m_Owner.Owned.Count(); } }

        public ObjectId AppendAttribute(AttributeReference attribute) { return m_Owner.Own(attribute); }

        public IEnumerator GetEnumerator() { return m_Owner.OwnedIds(); }
    }

    /// <summary>
    /// An insertion of a block: the block's origin is placed at Position, turned by Rotation.
    /// </summary>
    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
            AttributeCollection = new AttributeCollection(this);
        }

        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public ObjectId BlockTableRecord { get; private set; }
        public AttributeCollection AttributeCollection { get; private set; }

        public Matrix3d BlockTransform
        {
            get
            {
                Point3d origin = ((BlockTableRecord)BlockTableRecord.Target).Origin;
                return Matrix3d.Displacement(new Vector3d(Position.X, Position.Y, Position.Z))
                    * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, new Point3d(0, 0, 0))
                    * Matrix3d.Displacement(new Vector3d(-origin.X, -origin.Y, -origin.Z));
            }
        }
    }

    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Records by name; names compare without regard to case, and a name can be added only once.
    /// </summary>
    public class SymbolTable : DBObject, IEnumerable
    {
        public bool Has(string name) { return Find(name) != null; }

        public ObjectId this[string name]
        {
            get
            {
                SymbolTableRecord record = Find(name);
                if (record == null)
                    throw new KeyNotFoundException(name);
                return record.ObjectId;
            }
        }

        public ObjectId Add(SymbolTableRecord record)
        {
            if (Has(record.Name))
                throw new ArgumentException("Duplicate record name: " + record.Name);
            return Own(record);
        }

        private SymbolTableRecord Find(string name)
        {
            return Owned.Cast<SymbolTableRecord>().FirstOrDefault(r => string.Equals(r.Name ?? string.Empty, name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator() { return OwnedIds(); }
    }

    public class BlockTable : SymbolTable { }

    public class LayerTable : SymbolTable { }

    public class LinetypeTable : SymbolTable { }

    public class TextStyleTableRecord : SymbolTableRecord { }

    /// <summary>
    /// A block: its entities in block coordinates around Origin.
    /// </summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public static string ModelSpace { get { return "*Model_Space"; } }

        public Point3d Origin { get; set; }

        public ObjectId AppendEntity(Entity entity) { return Own(entity); }

        public IEnumerator<ObjectId> GetEnumerator() { return Owned.Select(o => o.ObjectId).GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public LayerTableRecord()
        {
            Color = Color.FromColorIndex(ColorMethod.ByAci, 7);
            LineWeight = LineWeight.ByLineWeightDefault;
        }

        public bool IsLocked { get; set; }
        public Color Color { get; set; }
        public bool IsHidden { get; set; }
        public ObjectId LinetypeObjectId { get; set; }
        public LineWeight LineWeight { get; set; }
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        private readonly Dictionary<int, double> m_Dashes = new Dictionary<int, double>();

        public string AsciiDescription { get; set; }
        public double PatternLength { get; set; }
        public int NumDashes { get; set; }

        public void SetDashLengthAt(int index, double value) { m_Dashes[index] = value; }
        public double DashLengthAt(int index) { return m_Dashes[index]; }
    }

    public class ObjectContext
    {
        internal ObjectContext(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class ObjectContextCollection
    {
        internal ObjectContextCollection(string name) { Name = name; CurrentContext = new ObjectContext("1:1"); }
        public string Name { get; private set; }
        public ObjectContext CurrentContext { get; private set; }
    }

    public class ObjectContextManager
    {
        private readonly Dictionary<string, ObjectContextCollection> m_Collections = new Dictionary<string, ObjectContextCollection>();

        public ObjectContextCollection GetContextCollection(string name)
        {
            ObjectContextCollection collection;
            if (!m_Collections.TryGetValue(name, out collection))
                m_Collections[name] = collection = new ObjectContextCollection(name);
            return collection;
        }
    }

    public class Transaction : IDisposable
    {
        internal Transaction(TransactionManager manager) { TransactionManager = manager; }

        public TransactionManager TransactionManager { get; private set; }
        public bool IsCommitted { get; private set; }

        public DBObject GetObject(ObjectId id, OpenMode mode) { return TransactionManager.GetObject(id, mode, false); }
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) { return TransactionManager.GetObject(id, mode, openErased); }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { TransactionManager.AddNewlyCreatedDBObject(obj, add); }
        /// <summary>
        /// Only sets a flag, and Dispose below undoes nothing, so changes stay even without a
        /// commit. In AutoCAD, disposing an uncommitted transaction aborts it and rolls back its
        /// changes.
        /// </summary>
        public void Commit() { IsCommitted = true; }
        public void Dispose() { }
    }

    public class TransactionManager
    {
        private readonly Database m_Database;

        internal TransactionManager(Database db) { m_Database = db; }

        public Transaction StartTransaction() { return new Transaction(this); }
        public void QueueForGraphicsFlush() { }

        /// <summary>
        /// Objects are found through their id; a null id, or one of another drawing, throws, and so
        /// does opening an entity on a locked layer for write.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull || id.Database != m_Database)
                throw new InvalidOperationException("eInvalidObjectId");
            Entity entity = id.Target as Entity;
            if (mode == OpenMode.ForWrite && entity != null
                && ((LayerTableRecord)((LayerTable)m_Database.LayerTableId.Target)[entity.Layer].Target).IsLocked)
                throw new InvalidOperationException("eOnLockedLayer");
            return id.Target;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            // Only checks the object's drawing and records nothing here; AutoCAD also registers
            // the object with the transaction, which then commits or aborts it.
            if (obj.Database != m_Database)
                throw new InvalidOperationException("eNotInDatabase");
        }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
    }

    /// <summary>
    /// One drawing: handles, the block, layer, line type and text style tables, and unit settings.
    /// </summary>
    public class Database
    {
        private long m_NextHandle = 1;
        private readonly Dictionary<long, DBObject> m_Objects = new Dictionary<long, DBObject>();

        public Database()
        {
            TransactionManager = new TransactionManager(this);
            ObjectContextManager = new ObjectContextManager();
            BlockTableId = NewTable(new BlockTable(), "*Model_Space", "*Paper_Space");
            LayerTableId = NewTable(new LayerTable(), "0");
            LinetypeTableId = NewTable(new LinetypeTable(), "ByBlock", "ByLayer", "Continuous");
            TextStyleTableRecord standard = new TextStyleTableRecord();
            standard.Name = "Standard";
            Register(standard);
            Textstyle = standard.ObjectId;
            Insunits = UnitsValue.Meters;
        }

        private ObjectId NewTable(SymbolTable table, params string[] names)
        {
            Register(table);
            foreach (string name in names)
            {
                SymbolTableRecord record = table is BlockTable ? new BlockTableRecord()
                    : table is LayerTable ? (SymbolTableRecord)new LayerTableRecord() : new LinetypeTableRecord();
                record.Name = name;
                table.Add(record);
            }
            return table.ObjectId;
        }

        internal IEnumerable<DBObject> Objects { get { return m_Objects.Values; } }

        internal void Register(DBObject obj)
        {
            obj.Database = this;
            obj.HandleValue = m_NextHandle++;
            m_Objects.Add(obj.HandleValue, obj);
        }

        public TransactionManager TransactionManager { get; private set; }
        public ObjectContextManager ObjectContextManager { get; private set; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId LinetypeTableId { get; private set; }
        public ObjectId Textstyle { get; private set; }
        public UnitsValue Insunits { get; set; }
        public int Aunits { get; set; }

        private object m_AcadDatabase;

        /// <summary>
        /// The COM view of this drawing.
        /// </summary>
        public object AcadDatabase
        {
            get { return m_AcadDatabase ?? (m_AcadDatabase = new Autodesk.AutoCAD.Interop.Common.AcadDocumentView(this)); }
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int reserved)
        {
            DBObject obj;
            if (!m_Objects.TryGetValue(handle.Value, out obj))
                throw new ArgumentException("eUnknownHandle");
            return obj.ObjectId;
        }
    }
}
