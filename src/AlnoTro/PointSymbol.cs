namespace AlnoTro
{
    using System;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.DatabaseServices;
    using WelneNix;
    using SelvaRel;

    /// <summary>
    /// Point symbols: one block per symbol type, kept in the session's SymbolBlockDefinitions, and
    /// references to them placed at points. PointStyle names the same blocks as marker symbols.
    /// </summary>
    public class PointSymbol
    {
        /// <summary>
        /// Size of a symbol block in drawing units.
        /// </summary>
        public const double SymbolSize = 1.0;

        /// <summary>
        /// Symbol types run from 0 to SymbolTypeCount - 1.
        /// </summary>
        internal const int SymbolTypeCount = 17;

        /// <summary>
        /// Name of the block of a symbol type; a type outside 0 to 16 throws.
        /// </summary>
        public static string SymbolTypeToString(int symbol_type)
        {
            if (symbol_type < 0 || symbol_type >= SymbolTypeCount)
                throw new ArgumentOutOfRangeException("symbol_type");

            return "SELVATRO_SYMBOL_" + symbol_type.ToString("00");
        }

        /// <summary>
        /// Builds the symbol blocks once per session; a block already in the drawing is reused.
        /// </summary>
        public static void CreateDefinitions(int hSession)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            if (session.SymbolBlockDefinitions != null)
                return;

            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;
            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite);

            Dictionary<string, ObjectId> definitions = new Dictionary<string, ObjectId>();
            for (int i = 0; i < SymbolTypeCount; i++)
            {
                string symbol_name = SymbolTypeToString(i);
                if (bt.Has(symbol_name))
                {
                    definitions.Add(symbol_name, bt[symbol_name]);
                    continue;
                }

                BlockTableRecord btr = new BlockTableRecord();
                btr.Name = symbol_name;
                btr.Origin = new Point3d(0, 0, 0);
                ObjectId btrId = bt.Add(btr);
                trans.AddNewlyCreatedDBObject(btr, true);

                // Placeholder geometry: a circle of diameter SymbolSize around the origin.
                Curve circle = new Autodesk.AutoCAD.DatabaseServices.Circle(new Point3d(0, 0, 0), Vector3d.ZAxis, SymbolSize / 2.0);
                circle.SetDatabaseDefaults();
                btr.AppendEntity(circle);
                trans.AddNewlyCreatedDBObject(circle, true);

                definitions.Add(symbol_name, btrId);
            }
            session.SymbolBlockDefinitions = definitions;
        }

        /// <summary>
        /// Inserts the symbol block of symbol_type at (e, n, h) and returns the reference's handle.
        /// CreateDefinitions must run before.
        /// </summary>
        public static long Create(int hSession, string name, string code_name,
            double n, double e, double h, int symbol_color, int symbol_type)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            ObjectId blockId = session.SymbolBlockDefinitions[SymbolTypeToString(symbol_type)];

            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

            BlockReference reference = new BlockReference(new Point3d(e, n, h), blockId);
            ObjectId id = ms.AppendEntity(reference);
            trans.AddNewlyCreatedDBObject(reference, true);

            // Symbols go to "<code>_Points" like the Carlson point blocks, else to layer "0".
            string layer_name = code_name != string.Empty ? code_name + "_Points" : "0";
            reference.LayerId = DatabaseServices.CreateOrReturnLayer(layer_name, db, trans);

            if ((symbol_color & Utility.GetByLayerFlag32()) == 0)
            {
                reference.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(symbol_color));
            }
            else
            {
                reference.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256);
            }

            return DatabaseServices.ObjectIdToHandle(id);
        }
    }
}
