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
    /// This creates a block holding a point and its name label, inserted once in model space. The
    /// label size and offset come from the session's global settings.
    /// </summary>
    public class TopsurvPointBlock
    {
        // --- Exported methods

        /// <summary>
        /// Create a new point block.
        /// </summary>
        /// <param name="name">Point name</param>
        /// <param name="n">Northing</param>
        /// <param name="e">Easting</param>
        /// <param name="h">Height</param>
        public static long Create(int hSession, String name, String layer_name, double n, double e, double h)
        {
            // Get all necessary objects
            Civil3DSession civil3DSession = Civil3DSessions.GetSession(hSession);
            Database CurrentDatabase = civil3DSession.CurrentDatabase;
            Transaction CurrentTransaction = civil3DSession.CurrentTransaction;
            // The global settings supply the text size and offset used to place the label.
            GlobalSettings gs = civil3DSession.CurrentGlobalSettings;

            // Get block insertion point
            Point3d insertionPoint = new Point3d(e, n, h);

            // Open the Block table for write
            BlockTable blockTable = (BlockTable)CurrentTransaction.GetObject(CurrentDatabase.BlockTableId, OpenMode.ForWrite);

            // Create new block with a block table reference
            BlockTableRecord newBlock = new BlockTableRecord();
            newBlock.Name = name;
            newBlock.Origin = insertionPoint;
            // The definition is marked NotApplicable, yet the reference below still receives the
            // current annotation scale context.
            newBlock.Annotative = AnnotativeStates.NotApplicable;

            // Add the new block to the block table
            ObjectId blockID = blockTable.Add(newBlock);
            CurrentTransaction.AddNewlyCreatedDBObject(newBlock, true);

            // Create new block content aligned to base point
            DBPoint pt = new DBPoint(insertionPoint);

            // Add the new point to the block definition
            newBlock.AppendEntity(pt);
            CurrentTransaction.AddNewlyCreatedDBObject(pt, true);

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
            // The current annotation scale is added to the reference before it is appended to
            // model space.
            ObjectContextCollection contextCollection = CurrentDatabase.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES");
            reference.AddContext(contextCollection.CurrentContext);
            ms.AppendEntity(reference);
            CurrentTransaction.AddNewlyCreatedDBObject(reference, true);

            // Create the layer
            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(layer_name, CurrentDatabase, CurrentTransaction);
            reference.LayerId = layer_id;

            // Only the reference handle comes back. The point's own id is not returned.
            return DatabaseServices.ObjectIdToHandle(reference.ObjectId);
        }
    }
}
