/*
 * Inserts survey points as references to a single point block that carries three attributes: a
 * point name, an elevation string and a code record. CreateDefinitions must run first, since it
 * stores the block's handle in a static field that Create and the definition lookup both turn back
 * into an object id. Create places a reference, puts it on a points layer, ensures one attribute
 * definition per info layer and code inside the block, then attaches one attribute reference per
 * definition. Definition handles are kept in the session by attribute tag so later points reuse
 * them.
 */
namespace AlnoTro
{
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.DatabaseServices;
    using WelneNix;
    using SelvaRel;

    public class CarlsonPointBlock
    {
        /// <summary>
        /// Handle of the point block in the drawing last passed to CreateDefinitions; being static,
        /// it is shared by every session.
        /// </summary>
        public static long BlockDefinition;

        public static void CreateDefinitions(int hSession)
        {
            BlockDefinition = CreateBlockDefinition(hSession);
        }

        public static long Create(int hSession, string name, string layer_name, string code_name,
            double n, double e, double h, string elevation_string, string code_record)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            // Easting maps to X and northing to Y, as in the other creators.
            Point3d position = new Point3d(e, n, h);

            ObjectId blockId = DatabaseServices.HandleToObjectId(BlockDefinition, db);

            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite, false);
            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false);

            BlockReference br = new BlockReference(position, blockId);
            // The reference is given the drawing's current annotation scale.
            ObjectContextCollection occ = db.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES");
            br.AddContext(occ.CurrentContext);

            // Add it to the database
            ObjectId id = btr.AppendEntity(br);
            trans.AddNewlyCreatedDBObject(br, true);

            long lBlockReference = DatabaseServices.ObjectIdToHandle(id);

            // A non-empty code name gives a layer named code plus "_Points", so code "TREE" puts
            // the point on "TREE_Points"; an empty code uses the given layer name.
            ObjectId layer_id = DatabaseServices.CreateOrReturnLayer(GetLayerName(layer_name, code_name), db, trans);
            br.LayerId = layer_id;

            // Definitions are ensured before any attribute reference is made, because each
            // reference is built from a definition handle; these calls also create the info layers
            // the definitions sit on.
            long nameAttDef = CreateOrReturnAttributeDefinition(hSession, InfoLayers.NameLayer, code_name);
            long elevationAttDef = CreateOrReturnAttributeDefinition(hSession, InfoLayers.ElevationLayer, code_name);
            long codeAttDef = CreateOrReturnAttributeDefinition(hSession, InfoLayers.CodeStyleLayer, code_name);

            // Each attribute uses the tag of the matching info layer and code, with the point
            // name, elevation text and code record as values.
            Attributes.CreateAttribute(hSession, lBlockReference, nameAttDef,
                InfoLayers.NameLayer.GenerateAttributeTag(code_name), name, n, e, h);
            Attributes.CreateAttribute(hSession, lBlockReference, elevationAttDef,
                InfoLayers.ElevationLayer.GenerateAttributeTag(code_name), elevation_string, n, e, h);
            Attributes.CreateAttribute(hSession, lBlockReference, codeAttDef,
                InfoLayers.CodeStyleLayer.GenerateAttributeTag(code_name), code_record, n, e, h);

            return lBlockReference;
        }

        private static string GetLayerName(string layer_name, string code_name)
        {
            if (code_name != string.Empty)
            {
                return code_name + "_Points";
            }

            return layer_name;
        }

        /// <summary>
        /// Adds a block holding one point at its origin. A second call on the same drawing returns
        /// the block already there.
        /// </summary>
        private static long CreateBlockDefinition(int hSession)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            Point3d position = new Point3d(0, 0, 0);

            // Create our new block table record...
            BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite, false);
            // Looking the name up first keeps one block per drawing; an existing block is returned
            // as it is, without checking its contents.
            if (bt.Has("Carlson Point Block"))
                return DatabaseServices.ObjectIdToHandle(bt["Carlson Point Block"]);
            BlockTableRecord btr = new BlockTableRecord();

            btr.Name = "Carlson Point Block";
            btr.Origin = position;
            btr.Annotative = AnnotativeStates.False;

            // Add the new block to the block table
            ObjectId btrId = bt.Add(btr);
            trans.AddNewlyCreatedDBObject(btr, true);

            // Add a point entity to the new block
            DBPoint pt = new DBPoint(position);
            btr.AppendEntity(pt);
            trans.AddNewlyCreatedDBObject(pt, true);

            return DatabaseServices.ObjectIdToHandle(btrId);
        }

        /// <summary>
        /// Returns the definition handle for this info layer and code, using first the session
        /// cache, then the point block, and otherwise creating it.
        /// </summary>
        private static long CreateOrReturnAttributeDefinition(int hSession, InfoLayer il, string code_name)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            // The info layer is created first, so the layer a new definition names already exists.
            InfoLayers.CreateOrReturnInfoLayer(il, code_name, db, trans);

            // The tag, built from the info layer and code, is the key for both the session cache
            // and the block search.
            string attr_tag = il.GenerateAttributeTag(code_name);

            try
            {
                //Get global attribute definition
                return session.AttributeDefinitions[attr_tag];
            }
            catch
            {
                //Search the point block for an existing attribute definition
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForWrite);
                // The block is searched for a definition with the same tag, so definitions already
                // in the drawing are found and cached rather than duplicated.
                BlockTableRecord btr = (BlockTableRecord)trans.GetObject(DatabaseServices.HandleToObjectId(BlockDefinition, db), OpenMode.ForRead);
                foreach (ObjectId id in btr)
                {
                    DBObject obj = trans.GetObject(id, OpenMode.ForRead);
                    if (obj is AttributeDefinition)
                    {
                        AttributeDefinition def = obj as AttributeDefinition;
                        if (def.Tag == attr_tag)
                        {
                            long retval = DatabaseServices.ObjectIdToHandle(def.ObjectId);

                            session.AttributeDefinitions.Add(attr_tag, retval);

                            return retval;
                        }
                    }
                }

                //If we can not find attribute definition, we need to create it!
                long hCreatedAttDef = Attributes.CreateAttributeDefinition(hSession, CarlsonPointBlock.BlockDefinition, il, code_name);

                // The new definition is cached under its tag, so the next point with this info
                // layer and code finds it without a block search.
                session.AttributeDefinitions.Add(attr_tag, hCreatedAttDef);

                return hCreatedAttDef;
            }
        }
    }
}
