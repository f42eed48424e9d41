using System; // Exception
using System.Collections.Generic; // List<T>
using System.Windows.Forms; // Clipboard
using System.Linq; // Last()
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.GraphicsInterface;
using SelvaRel;
using WelneNix;

namespace AlnoTro
{
    /// <summary>
    /// Each call defines a new block named by the caller and inserts one reference to it in model
    /// space, all inside the session's current transaction. Nothing is committed here.
    /// </summary>
    public class TopsurvArcBlock
    {
        // --- Exported methods

        /// <summary>
        /// Create a new arc block.
        /// </summary>
        /// <param name="name">Name of the block.</param>
        /// <param name="n">Northing of arc center</param>
        /// <param name="e">Easting of arc center</param>
        /// <param name="h">Height of arc center</param>
        /// <param name="radius">Arc radius</param>
        /// <param name="startAngle">Start angle in radians</param>
        /// <param name="endAngle">End angle in radians</param>
        public static long Create(int hSession, string name, string layer_name, double n, double e, double h, double radius, double startAngle, double endAngle, int color, int style, int width, out long hLine)
        {
            // Get all necessary objects
            Civil3DSession civil3DSession = Civil3DSessions.GetSession(hSession);
            Database CurrentDatabase = civil3DSession.CurrentDatabase;
            Transaction CurrentTransaction = civil3DSession.CurrentTransaction;

            // Get block insertion point
            Point3d insertionPoint = new Point3d(e, n, h);

            // Open the Block table for write
            BlockTable blockTable = (BlockTable)CurrentTransaction.GetObject(CurrentDatabase.BlockTableId, OpenMode.ForWrite);

            // Create new block with a block table reference
            BlockTableRecord newBlock = new BlockTableRecord();
            // Block names must be unique in the block table, so a name already in use makes the
            // Add below fail.
            newBlock.Name = name;
            // The block origin and the reference position are the same point, so the arc keeps its
            // world coordinates when inserted.
            newBlock.Origin = insertionPoint;

            // Add the new block to the block table
            ObjectId blockID = blockTable.Add(newBlock);
            // Registering the record with the transaction must follow Add, otherwise the new
            // record is not committed or disposed with the transaction.
            CurrentTransaction.AddNewlyCreatedDBObject(newBlock, true);

            // Create new block content aligned to base point
            Curve arc = new Autodesk.AutoCAD.DatabaseServices.Arc(insertionPoint, radius, startAngle, endAngle);
            arc.SetDatabaseDefaults();

            // Add the new arc to the block definition
            ObjectId arcID = newBlock.AppendEntity(arc);
            CurrentTransaction.AddNewlyCreatedDBObject(arc, true);

            // And to model space
            BlockTableRecord ms = (BlockTableRecord)CurrentTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            BlockReference reference = new BlockReference(insertionPoint, blockID);
            ms.AppendEntity(reference);
            CurrentTransaction.AddNewlyCreatedDBObject(reference, true);

            // Create the layer
            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(layer_name, CurrentDatabase, CurrentTransaction);
            reference.LayerId = layer_id;

            // Bit 31 of color set (any negative value) means ByLayer, and the low bits then carry
            // no colour.
            if ((color & Utility.GetByLayerFlag32()) == 0)
            {
                arc.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(color));
            }
            else
            {
                // Colour index 256 is the ByLayer index, matching the ByLayer method.
                arc.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
            }

            // The same sign-bit test as for colour applies to style. Only when it is clear is the
            // value a linetype code.
            if ((style & Utility.GetByLayerFlag32()) == 0)
            {
                LinetypeTable lineTypeTable = (LinetypeTable)CurrentDatabase.TransactionManager.GetObject(CurrentDatabase.LinetypeTableId, OpenMode.ForWrite, false);
                String lineStyle = Polyline.LineTypeToString(style);
                if (lineTypeTable.Has(lineStyle))
                {
                    ObjectId lTypeId = lineTypeTable[lineStyle];
                    arc.LinetypeId = lTypeId;
                }
                else
                {
                    // An unknown linetype is created on demand. A null id leaves the arc on the
                    // linetype it got from the database defaults.
                    ObjectId lTypeId = Polyline.CreateStandardLineStyle(style, lineTypeTable, CurrentTransaction);
                    if (!lTypeId.IsNull)
                    {
                        arc.LinetypeId = lTypeId;
                    }
                }
            }
            else
            {
                arc.Linetype = "BYLAYER";
            }

            // The width is given in pixels and converted to a lineweight. A set sign bit means
            // ByLayer instead.
            if ((width & Utility.GetByLayerFlag32()) == 0)
            {
                arc.LineWeight = Conversions.LineWeightFromPixels(width);
            }
            else
            {
                arc.LineWeight = LineWeight.ByLayer;
            }

            // Two handles come back to the caller. The one returned is the reference in model
            // space, and hLine is the arc inside the block definition.
            hLine = DatabaseServices.ObjectIdToHandle(arcID);
            return DatabaseServices.ObjectIdToHandle(reference.ObjectId);
        }
    }
}
