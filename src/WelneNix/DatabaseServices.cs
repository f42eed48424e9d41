using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;

namespace WelneNix
{
    /// <summary>
    /// Static helpers for moving between AutoCAD ObjectIds and handles and for finding or creating
    /// layers.
    /// </summary>
    public class DatabaseServices
    {
        /// <summary>
        /// Convert given handle to ObjectId
        /// </summary>
        /// <param name="hLong">given handle</param>
        /// <param name="db">current database</param>
        /// <returns>ObjectId</returns>
        public static ObjectId HandleToObjectId(long hLong, Database db)
        {
            // Any failure, such as a handle not present in this database, comes back as
            // ObjectId.Null rather than an exception, so callers must test for Null.
            try
            {
                Handle handle = new Handle(hLong);
                // The false argument means an erased object's handle yields no id.
                ObjectId objId = db.GetObjectId(false,handle,0);
                return objId; 
            }
            catch 
            {
                return ObjectId.Null; // something was wrong
            }
        }
        
        /// <summary>
        /// Convert given ObjectId to handle
        /// </summary>
        /// <param name="id">given ObjectId</param>
        /// <returns>handle value</returns>
        public static long ObjectIdToHandle(ObjectId id)
        {
            long aux;
            // A failure reading the handle gives 0, so callers cannot tell a failure from a zero
            // handle.
            try
            {
                aux = id.Handle.Value;
             
            }
            catch 
            {
                aux = 0; // something wrong
            }
            return aux;
        }
        /// <summary>Create layer or return layer if exist</summary>
        /// <param name="layerName">new layer name</param>
        /// <param name="db">Database</param>
        ///  <param name="trans">Transaction</param>
        /// <returns>ObjectId of layer</returns>
        public static ObjectId CreateOrReturnLayer(string layerName, Database db, Transaction trans)
        {
            // An empty name returns ObjectId.Null and creates nothing; a null name is not caught
            // here and reaches the table lookup.
            if(layerName == string.Empty)
                return ObjectId.Null;
            
            ObjectId layerTblId = db.LayerTableId;
            LayerTable layerTbl = (LayerTable)trans.GetObject(layerTblId, OpenMode.ForRead);

            ObjectId id;
            // An existing layer is returned as is; its properties are not touched.
            if (layerTbl.Has(layerName) == true)
            {
                id = layerTbl[layerName];
            }
            else
            {
                id = ObjectId.Null;
                using (LayerTableRecord layerTblRcd = new LayerTableRecord())
                {
                    //  Assign the layer a name
                    layerTblRcd.Name = layerName;
                    // The table was opened for read and must be upgraded before Add, or Add
                    // throws.
                    layerTbl.UpgradeOpen();
                    //  Append the new layer to the layer table and the transaction
                    layerTbl.Add(layerTblRcd);
                    // The record must be registered with the transaction so that it is committed
                    // or rolled back with it.
                    trans.TransactionManager.AddNewlyCreatedDBObject(layerTblRcd, true);
                    id = layerTblRcd.ObjectId;
                }
            }
            
            return id;
        }
        /// <summary>Create layer if not exist</summary>
        /// <param name = "oAeccDoc">Aecc document</param>
        /// <param name = "layer_name">Required layer</param>
        public static void AeccCreateLayer(Autodesk.AECC.Interop.UiLand.IAeccDocument oAeccDoc, string layer_name )
        {
            // Works through the COM layer collection, so it needs no transaction and is
            // independent of the ObjectId overloads above.
            Autodesk.AutoCAD.Interop.Common.AcadLayers layers = oAeccDoc.Layers;
            bool bFound = false;
            foreach (Autodesk.AutoCAD.Interop.Common.AcadLayer  layer in layers)
            {
                // The name comparison is case sensitive and the loop does not stop at a match; a
                // name differing only in case still reaches Add.
                if (layer.Name == layer_name)
                {
                    bFound = true;
                }
            }
            if (!bFound)
            {
                layers.Add(layer_name);
            }
            
        }



    }
}
