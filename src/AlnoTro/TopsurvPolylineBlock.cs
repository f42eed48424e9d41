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
    /// This creates a block holding one empty polyline that the caller later fills with vertices
    /// through the hLine handle.
    /// </summary>
    public class TopsurvPolylineBlock
    {
        // --- Exported methods

        /// <summary>
        /// Create a new polyline block.
        /// </summary>
        /// <param name="name">Line name</param>
        /// <param name="n">Northing of the first vertice</param>
        /// <param name="e">Easting of the first vertice</param>
        /// <param name="h">Height of the first vertice</param>
        public static long Create(int hSession, String name, String layer_name, double n, double e, double h, bool use3d, out long hLine)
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
            // The block name doubles as the line name and must not already exist in the block
            // table.
            newBlock.Name = name;
            // The first vertex becomes both the block origin and the insertion point, so vertices
            // added later in world coordinates line up.
            newBlock.Origin = insertionPoint;

            // Add the new block to the block table
            ObjectId blockID = blockTable.Add(newBlock);
            CurrentTransaction.AddNewlyCreatedDBObject(newBlock, true);

            // Create new block content aligned to base point
            Curve line;

            // The choice between Polyline and Polyline3d is fixed here. Callers filling vertices
            // through hLine must use the type that matches use3d.
            if (!use3d)
            {
                line = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            }
            else
            {
                line = new Polyline3d();
            }

            line.SetDatabaseDefaults();

            // Add the new line to the block definition, add more points below
            ObjectId lineID = newBlock.AppendEntity(line);
            // The polyline starts with no vertices. It is registered now so that its handle can be
            // returned and filled in later.
            CurrentTransaction.AddNewlyCreatedDBObject(line, true);

            // And to model space
            BlockTableRecord ms = (BlockTableRecord)CurrentTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            BlockReference reference = new BlockReference(insertionPoint, blockID);

            ms.AppendEntity(reference);
            CurrentTransaction.AddNewlyCreatedDBObject(reference, true);

            // Create the layer
            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(layer_name, CurrentDatabase, CurrentTransaction);
            reference.LayerId = layer_id;

            // hLine is the handle of the polyline inside the block, and the return value is the
            // model space reference.
            hLine = DatabaseServices.ObjectIdToHandle(lineID);
            return DatabaseServices.ObjectIdToHandle(reference.ObjectId);
        }

        /// <summary>
        /// Create a new polyline block.
        /// </summary>
        /// <param name="name">Line name</param>
        /// <param name="n">Northing of the first vertice</param>
        /// <param name="e">Easting of the first vertice</param>
        /// <param name="h">Height of the first vertice</param>
        public static long Create(int hSession, String name, String layer_name, double n, double e, double h, int color, int style, int width, bool use3d, out long hLine)
        {
            // Get all necessary objects
            Civil3DSession civil3DSession = Civil3DSessions.GetSession(hSession);
            Database CurrentDatabase = civil3DSession.CurrentDatabase;
            Transaction CurrentTransaction = civil3DSession.CurrentTransaction;
            // The global settings provide the label height and offset.
            GlobalSettings gs = civil3DSession.CurrentGlobalSettings;

            // Get block insertion point
            Point3d insertionPoint = new Point3d(e, n, h);

            // Open the Block table for write
            BlockTable blockTable = (BlockTable)CurrentTransaction.GetObject(CurrentDatabase.BlockTableId, OpenMode.ForWrite);

            // Create new block with a block table reference
            BlockTableRecord newBlock = new BlockTableRecord();
            newBlock.Name = name;
            newBlock.Origin = insertionPoint;

            // Add the new block to the block table
            ObjectId blockID = blockTable.Add(newBlock);
            CurrentTransaction.AddNewlyCreatedDBObject(newBlock, true);

            // Create new block content aligned to base point
            Curve line;

            if (!use3d)
            {
                line = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            }
            else
            {
                line = new Polyline3d();
            }

            line.SetDatabaseDefaults();

            // Add the new line to the block definition, add more points below
            ObjectId lineID = newBlock.AppendEntity(line);
            CurrentTransaction.AddNewlyCreatedDBObject(line, true);

            // Add name
            Point3d textLocation = new Point3d(e + gs.FontDistance, n + gs.TextSize + gs.FontDistance, h);
            MText txtLabel = new MText();
            txtLabel.SetDatabaseDefaults();
            txtLabel.Location = textLocation;
            // The label's layer is created here if the drawing lacks it.
            txtLabel.LayerId = DatabaseServices.CreateOrReturnLayer(layer_name, CurrentDatabase, CurrentTransaction);
            txtLabel.Contents = name;
            txtLabel.TextHeight = gs.TextSize;
            txtLabel.TextStyleId = CurrentDatabase.Textstyle;
            newBlock.AppendEntity(txtLabel);
            CurrentTransaction.AddNewlyCreatedDBObject(txtLabel, true);

            // And to model space
            BlockTableRecord ms = (BlockTableRecord)CurrentTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            BlockReference reference = new BlockReference(insertionPoint, blockID);
            ms.AppendEntity(reference);
            CurrentTransaction.AddNewlyCreatedDBObject(reference, true);

            // Create the layer
            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(layer_name, CurrentDatabase, CurrentTransaction);
            reference.LayerId = layer_id;

            // A set sign bit, meaning any negative value, selects ByLayer. Otherwise the value is
            // a Win32 colour.
            if ((color & Utility.GetByLayerFlag32()) == 0) {
                line.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(color));
            }
            else {
                line.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
            }

            if ((style & Utility.GetByLayerFlag32()) == 0) {
                LinetypeTable lineTypeTable = (LinetypeTable)CurrentDatabase.TransactionManager.GetObject(CurrentDatabase.LinetypeTableId, OpenMode.ForWrite, false);
                // The style code is turned into a linetype name. When the name is absent from the
                // table, a standard style is created for it.
                String lineStyle = Polyline.LineTypeToString(style);
                if (lineTypeTable.Has(lineStyle))
                {
                    ObjectId lTypeId = lineTypeTable[lineStyle];
                    line.LinetypeId = lTypeId;
                }
                else
                {
                    ObjectId lTypeId = Polyline.CreateStandardLineStyle(style, lineTypeTable, CurrentTransaction);
                    // A null id from the creation step leaves the line on its default linetype.
                    if (!lTypeId.IsNull) {
                        line.LinetypeId = lTypeId;
                    }
                }
            }
            else {
                line.Linetype = "BYLAYER";
            }

            if ((width & Utility.GetByLayerFlag32()) == 0)
            {
                // Pixel width is converted to a lineweight unless the ByLayer sign bit is set.
                line.LineWeight = Conversions.LineWeightFromPixels(width);
            }
            else {
                line.LineWeight = LineWeight.ByLayer;
            }

            // hLine identifies the polyline inside the definition, and the returned handle is the
            // reference.
            hLine = DatabaseServices.ObjectIdToHandle(lineID);
            return DatabaseServices.ObjectIdToHandle(reference.ObjectId);
        }
    }
}
