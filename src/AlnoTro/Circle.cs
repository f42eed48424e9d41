/*
 * Creates circles in the model space of a session's current drawing and reads back circles from
 * model space, including circles nested inside block references. Create places a circle at
 * (easting, northing, height) with a Z-axis normal, puts it on the layer chosen by GetLayerName
 * and returns its handle; the longer overload also sets colour, linetype and lineweight.
 * GetObjectIdCollection clears the session's circle collection, fills it with world-space
 * snapshots and returns their indices. Get then reads one snapshot by such an index. The indices
 * stay valid only until the next GetObjectIdCollection call clears the collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AlnoTro
{
public class Circle
{
    /// <summary>
    /// Works inside the session's current transaction and returns the new circle's handle as a
    /// long. The name argument is not written to the circle.
    /// </summary>
    public static long Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h, double radius)
    {
        SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
        Database database = session.CurrentDatabase;
        Transaction transaction = session.CurrentTransaction;

        BlockTable bt = (BlockTable)transaction.GetObject(database.BlockTableId, OpenMode.ForRead);
        // Model space is opened for write because the new entity is appended to it.
        BlockTableRecord btr = (BlockTableRecord)transaction.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

        // X takes easting and Y takes northing. For example, n = 5000, e = 2000, h = 12 gives the
        // point (2000, 5000, 12).
        Point3d center = new Point3d(e, n, h);
        Vector3d vect = Vector3d.ZAxis;
        Curve cir = new Autodesk.AutoCAD.DatabaseServices.Circle(center, vect, radius);

        // Database defaults are applied before appending. The layer is then replaced below; other
        // properties keep these defaults.
        cir.SetDatabaseDefaults();
        ObjectId obId = btr.AppendEntity(cir);
        // Registers the circle with the transaction so that it is committed or aborted together
        // with the session's other changes.
        transaction.AddNewlyCreatedDBObject(cir, true);

        //layer
        ObjectId layerObjectId = WelneNix.DatabaseServices.CreateOrReturnLayer(GetLayerName(layer_name, code_name), database, transaction);
        cir.LayerId = layerObjectId;

        return WelneNix.DatabaseServices.ObjectIdToHandle(obId);
    }

    /// <summary>
    /// Color, style and width each carry either an explicit value or the ByLayer flag bit; each is
    /// tested separately against that bit.
    /// </summary>
    public static long Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h, double radius, int color, int style, int width)
    {
        SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
        Database database = session.CurrentDatabase;
        Transaction transaction = session.CurrentTransaction;

        BlockTable bt = (BlockTable)transaction.GetObject(database.BlockTableId, OpenMode.ForRead);
        BlockTableRecord btr = (BlockTableRecord)transaction.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

        Point3d center = new Point3d(e, n, h);
        Vector3d vect = Vector3d.ZAxis;
        Curve cir = new Autodesk.AutoCAD.DatabaseServices.Circle(center, vect, radius);

        cir.SetDatabaseDefaults();
        ObjectId obId = btr.AppendEntity(cir);
        transaction.AddNewlyCreatedDBObject(cir, true);

        //layer
        ObjectId layerObjectId = WelneNix.DatabaseServices.CreateOrReturnLayer(GetLayerName(layer_name, code_name), database, transaction);
        cir.LayerId = layerObjectId;

        //color
        if ((color & Utility.GetByLayerFlag32()) == 0)
        {
            // The flag bit is clear, so the Win32 colour value is converted to a true colour.
            cir.Color = Color.FromColor(WelneNix.Conversions.ConvertFromWin32Color(color));
        }
        else
        {
            // Change the color of the entity to ByLayer
            cir.Color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        }
        //linetype
        if ((style & Utility.GetByLayerFlag32()) == 0)
        {
            // Opened for write because CreateStandardLineStyle may add a new linetype record when
            // the name is not found.
            LinetypeTable lineTypeTable = (LinetypeTable)database.TransactionManager.GetObject(database.LinetypeTableId, OpenMode.ForWrite, false);
            string styleName = Polyline.LineTypeToString(style);
            if (lineTypeTable.Has(styleName))
            {
                ObjectId lineTypeId = lineTypeTable[styleName];
                cir.LinetypeId = lineTypeId;
            }
            else
            {
                // If creation returns a null id, the circle keeps the linetype it got from
                // SetDatabaseDefaults.
                ObjectId lineTypeId = Polyline.CreateStandardLineStyle(style, lineTypeTable, transaction);
                if (!lineTypeId.IsNull)
                {
                    cir.LinetypeId = lineTypeId;
                }
            }
        }
        else
        {
            // Change the linetype of the entity to ByLayer
            cir.Linetype = "BYLAYER";
        }

        if ((width & Utility.GetByLayerFlag32()) == 0)
        {
            // Width is a pixel count that is converted to the nearest lineweight.
            cir.LineWeight = WelneNix.Conversions.LineWeightFromPixels(width);
        }
        else
        {
            // Change the lineweight of the entity to ByLayer
            cir.LineWeight = LineWeight.ByLayer;
        }

        return WelneNix.DatabaseServices.ObjectIdToHandle(obId);
    }

    /// <summary>
    /// A non-empty code name always takes precedence over the layer name.
    /// </summary>
    private static string GetLayerName(string layer_name, string code_name)
    {
        // A null or empty code name falls back to layer_name, which is passed on unchanged even
        // when it is empty too.
        if (!string.IsNullOrEmpty(code_name))
        {
            return code_name;
        }

        return layer_name;
    }


    /// <summary>
    /// The enumerator yields boxed long indices into session.Circles, not ObjectIds. They follow
    /// model-space order, and circles inside a block reference are inserted at the point where that
    /// reference is met.
    /// </summary>
    public static void GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
    {
        SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
        Database database = session.CurrentDatabase;
        Transaction transaction = session.CurrentTransaction;

        ArrayList ids = new ArrayList();

        BlockTable bt = (BlockTable)transaction.GetObject(database.BlockTableId, OpenMode.ForRead);
        BlockTableRecord btr = transaction.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

        // Clearing restarts numbering at 0, so indices returned by an earlier call now refer to
        // different snapshots or are out of range.
        session.Circles.Clear();

        foreach (ObjectId obId in btr)
        {
            DBObject dbo = transaction.GetObject(obId, OpenMode.ForRead);
            if (dbo is Autodesk.AutoCAD.DatabaseServices.Circle)
            {
                // A circle whose snapshot throws is skipped. The exception occurs before the list
                // append, so the indices stay contiguous.
                try
                {
                    Autodesk.AutoCAD.DatabaseServices.Circle cir = dbo as Autodesk.AutoCAD.DatabaseServices.Circle;
                    long index = session.Circles.Add(cir, Matrix3d.Identity);
                    ids.Add(index);
                }
                catch (System.Exception)
                {
                }
            }
            else if (dbo is BlockReference)
            {
                BlockReference br = dbo as BlockReference;
                // Top-level references start from the identity, so their own BlockTransform
                // becomes the first level.
                ExtractCircles(br, session, ids, Matrix3d.Identity);
            }
        }

        enumerator = ids.GetEnumerator();
    }

    /// <summary>
    /// This recurses through nested block references. Each circle is placed with the transform of
    /// its immediate reference combined with those of the outer references, tm.
    /// </summary>
    private static void ExtractCircles(Autodesk.AutoCAD.DatabaseServices.BlockReference br, SelvaRel.Civil3DSession session, ArrayList list, Matrix3d parent)
    {
        BlockTableRecord btr = session.CurrentTransaction.GetObject(br.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
        // For example, an outer reference translated by (10,0,0) around an inner one translated by
        // (0,5,0) reports a circle at the inner block's origin at (10,5,0).
        Matrix3d tm = parent * br.BlockTransform;

        // The definition is walked once per reference, so a block inserted twice yields two
        // separate sets of snapshots.
        foreach (ObjectId obId in btr)
        {
            DBObject dbo = session.CurrentTransaction.GetObject(obId, OpenMode.ForRead);
            if (dbo is Autodesk.AutoCAD.DatabaseServices.Circle)
            {
                try
                {
                    Autodesk.AutoCAD.DatabaseServices.Circle cir = dbo as Autodesk.AutoCAD.DatabaseServices.Circle;
                    long index = session.Circles.Add(cir, tm);
                    list.Add(index);
                }
                catch (System.Exception)
                {
                }
            }
            else if (dbo is BlockReference)
            {
                BlockReference brr = dbo as BlockReference;
                ExtractCircles(brr, session, list, tm);
            }
        }
    }

    /// <summary>
    /// The handle is an index from GetObjectIdCollection, not a drawing handle; an index outside
    /// the collection throws from the List indexer.
    /// </summary>
    public static void Get(int hSession, long handle, out string name, out string layer_name, out double center_n, out double center_e, out double center_h, out double radius, out int color, out int style, out int width)
    {
        SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
        InternalRepresentation cir = session.Circles.Get(handle);
        name = cir.Name;
        layer_name = cir.Layer;
        // Center.X holds easting and Center.Y holds northing, as in Create.
        center_n = cir.Center.Y;
        center_e = cir.Center.X;
        center_h = cir.Center.Z;
        radius = cir.Radius;
        color = cir.Color;
        style = cir.Style;
        width = cir.Width;
    }

    /// <summary>
    /// A value snapshot of a circle in world coordinates; later edits to the drawing entity do not
    /// change it.
    /// </summary>
    internal class InternalRepresentation
    {
        public InternalRepresentation(Autodesk.AutoCAD.DatabaseServices.Circle circle, Matrix3d transform)
        {
            // The transform is applied to a temporary copy, leaving the drawing entity untouched.
            // The copy is never added to the database, and the using block disposes it.
            using (Autodesk.AutoCAD.DatabaseServices.Circle c = (Autodesk.AutoCAD.DatabaseServices.Circle)circle.GetTransformedCopy(transform))
            {
                // The snapshot records no name and no linetype or lineweight: Name is empty and
                // Style and Width are 0.
                Name = string.Empty;
                Layer = c.Layer;
                Center = new CoordPoint(c.Center);
                Radius = c.Radius;
                // ByLayer gives the library's ByLayer flag, any other colour its Win32 value.
                Color = c.Color.IsByLayer ? Utility.GetByLayerFlag32() : WelneNix.Conversions.ConvertFromSystemColor(c.Color.ColorValue);
                Style = 0;
                Width = 0;
            }
        }

        public string Name { get; private set; }
        public string Layer { get; private set; }
        public CoordPoint Center { get; private set; }
        public double Radius { get; private set; }
        public int Color { get; private set; }
        public int Style { get; private set; }
        public int Width { get; private set; }
    }

    /// <summary>
    /// Snapshots are stored in a list, and each snapshot's position in the list serves as its
    /// index.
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
        public long Add(Autodesk.AutoCAD.DatabaseServices.Circle circle, Matrix3d transform)
        {
            InternalRepresentation ir = new InternalRepresentation(circle, transform);
            // The index is the count before appending, so indices run 0, 1, 2 and so on.
            long i = m_Container.Count;
            m_Container.Add(ir);
            return i;
        }

        public InternalRepresentation Get(long index)
        {
            return m_Container[(int)index];
        }

        private List<InternalRepresentation> m_Container;
    }
}
}
