/*
 * Works on the session chosen by hSession: maps a block reference handle to its block definition's
 * handle, refreshes the screen and active editor, and supplies 32-bit flag values; the shape
 * create methods test colour, style and width against GetByLayerFlag32 to pick by-layer settings.
 */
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
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace AlnoTro
{
    public class Utility
    {
        // --- Exported methods

        /// <summary>
        /// Get block id from block reference
        /// </summary>
        /// <param name="hBlockReference">Block reference</param>
        /// <returns>Block id</returns>
        public static long GetBlockIdFromBlockReference(int hSession, long hBlockReference)
        {
            Civil3DSession civil3DSession = Civil3DSessions.GetSession(hSession);
            Database CurrentDatabase = civil3DSession.CurrentDatabase;
            Transaction CurrentTransaction = civil3DSession.CurrentTransaction;

            ObjectId blockReferenceId = DatabaseServices.HandleToObjectId(hBlockReference, CurrentDatabase);
            // This throws if the handle does not refer to a BlockReference.
            BlockReference blockReference = (BlockReference)CurrentTransaction.GetObject(blockReferenceId, OpenMode.ForRead);
            // BlockTableRecord is the id of the referenced definition, returned as a handle just
            // like the input.
            return DatabaseServices.ObjectIdToHandle(blockReference.BlockTableRecord);
        }

        /// <summary>
        /// Regenerate all
        /// </summary>
        public static void Regen(int hSession)
        {
            // Refreshes AutoCAD drawing
            Application.UpdateScreen();

            // Try to regenerate active viewport
            if (Application.DocumentManager.MdiActiveDocument != null)
            {
                // Runs only when a document is active, so with no open drawing only the
                // application window is updated.
                Application.DocumentManager.MdiActiveDocument.Editor.UpdateScreen();
                Application.DocumentManager.MdiActiveDocument.Editor.Regen();
            }
        }

        public static int GetByLayerFlag32()
        {
            // Only the sign bit, 0x80000000, so ANDing a value with it is nonzero exactly when the
            // value is negative; 255 keeps its own colour while -1 means by layer.
            return System.Int32.MinValue;
        }

        public static int GetByCodeFlag32()
        {
            return 0x40000000;
        }

        public static int GetByMask32()
        {
            // Both flag bits, 0xC0000000, since bit 30 and the sign bit do not overlap.
            return (GetByLayerFlag32() | GetByCodeFlag32());
        }

    }
}
