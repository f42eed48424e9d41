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
    /// This does the same as the arc block with a full circle. It shares the ByLayer sign-bit
    /// convention for colour, style and width.
    /// </summary>
    public class TopsurvCircleBlock
    {
        // --- Exported methods

        /// <summary>
        /// Create a new circle block.
        /// </summary>
        /// <param name="name">Name of the block.</param>
        /// <param name="n">Northing of circle center</param>
        /// <param name="e">Easting of circle center</param>
        /// <param name="h">Height of circle center</param>
        /// <param name="radius">Circle radius</param>
        public static long Create(int hSession, string name, string layer_name, double n, double e, double h, double radius, int color, int style, int width, out long hLine)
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
            // A duplicate block name makes the Add below fail. Nothing is replaced.
            newBlock.Name = name;
            // Setting the origin to the centre lets the reference at that same point show the
            // circle at its world position.
            newBlock.Origin = insertionPoint;

            // Add the new block to the block table
            ObjectId blockID = blockTable.Add(newBlock);
            CurrentTransaction.AddNewlyCreatedDBObject(newBlock, true);

            // Create new block content aligned to base point
            Vector3d normal = Vector3d.ZAxis;
            Curve circle = new Autodesk.AutoCAD.DatabaseServices.Circle(insertionPoint, normal, radius);
            circle.SetDatabaseDefaults();

            // Add the new circle to the block definition
            ObjectId circleID = newBlock.AppendEntity(circle);
            CurrentTransaction.AddNewlyCreatedDBObject(circle, true);

            // And to model space
            BlockTableRecord ms = (BlockTableRecord)CurrentTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            BlockReference reference = new BlockReference(insertionPoint, blockID);
            ms.AppendEntity(reference);
            CurrentTransaction.AddNewlyCreatedDBObject(reference, true);

            // Create the layer
            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(layer_name, CurrentDatabase, CurrentTransaction);
            reference.LayerId = layer_id;

            // A negative color, that is with the sign bit set, means ByLayer. Otherwise the value
            // is a Win32 RGB colour.
            if ((color & Utility.GetByLayerFlag32()) == 0)
            {
                circle.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(color));
            }
            else
            {
                // Index 256 together with the ByLayer method follows the layer colour.
                circle.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
            }

            if ((style & Utility.GetByLayerFlag32()) == 0)
            {
                LinetypeTable lineTypeTable = (LinetypeTable)CurrentDatabase.TransactionManager.GetObject(CurrentDatabase.LinetypeTableId, OpenMode.ForWrite, false);
                String lineStyle = Polyline.LineTypeToString(style);
                if (lineTypeTable.Has(lineStyle))
                {
                    ObjectId lTypeId = lineTypeTable[lineStyle];
                    circle.LinetypeId = lTypeId;
                }
                else
                {
                    // This creates the missing linetype. If the result is null, the circle keeps
                    // its default linetype.
                    ObjectId lTypeId = Polyline.CreateStandardLineStyle(style, lineTypeTable, CurrentTransaction);
                    if (!lTypeId.IsNull)
                    {
                        circle.LinetypeId = lTypeId;
                    }
                }
            }
            else
            {
                circle.Linetype = "BYLAYER";
            }

            if ((width & Utility.GetByLayerFlag32()) == 0)
            {
                // Pixel widths are mapped to AutoCAD lineweights. The sign bit selects ByLayer
                // instead.
                circle.LineWeight = Conversions.LineWeightFromPixels(width);
            }
            else
            {
                circle.LineWeight = LineWeight.ByLayer;
            }

            // hLine identifies the circle inside the definition, and the return value identifies
            // the model space reference.
            hLine = DatabaseServices.ObjectIdToHandle(circleID);
            return DatabaseServices.ObjectIdToHandle(reference.ObjectId);
        }
    }
}
