/*
 * Creates attribute definitions inside block definitions and attribute references on block
 * references, each within the session's current transaction and each returning the new object's
 * handle as a long. Definitions are stacked in rows by a slot index, using the session's text size
 * and font spacing. A reference takes its properties and position from a definition moved by the
 * reference's block transform.
 */
namespace AlnoTro
{
    using Autodesk.AutoCAD.DatabaseServices;
    using WelneNix;
    using SelvaRel;
    using Autodesk.AutoCAD.Geometry;

    public class Attributes
    {
        /// <summary>
        /// Places the definition one font distance right of the given point and nAttr rows below
        /// it, each row one text height plus one font distance; with text size 2, font distance 0.5
        /// and nAttr 2 at (0,0) the position is (0.5, -5).
        /// </summary>
        public static long CreateAttributeDefinition(int hSession, long hBlock, string attr_name, string tag_name, string attr_value,
            double n, double e, double h, string layer_name, int nAttr, bool bVisible)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            GlobalSettings gs = session.CurrentGlobalSettings;

            Point3d position = new Point3d(e + gs.FontDistance,
                n - nAttr * (gs.TextSize + gs.FontDistance), h);

            AttributeDefinition attdef = new AttributeDefinition();
            attdef.Position = position;
            attdef.Height = gs.TextSize;
            attdef.Rotation = 0.0;
            attdef.HorizontalMode = TextHorizontalMode.TextLeft;
            attdef.VerticalMode = TextVerticalMode.TextBase;
            attdef.Prompt = attr_name;
            attdef.TextString = attr_value;
            attdef.Tag = tag_name;
            attdef.Layer = layer_name;
            attdef.Invisible = !bVisible;
            attdef.Verifiable = false;
            attdef.Preset = false;
            attdef.Constant = false;

            // hBlock is the handle of a block table record, which is opened for write to receive
            // the definition.
            ObjectId block_id = DatabaseServices.HandleToObjectId(hBlock, db);
            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(block_id, OpenMode.ForWrite);
            ObjectId id = btr.AppendEntity(attdef);

            trans.AddNewlyCreatedDBObject(attdef, true);

            return DatabaseServices.ObjectIdToHandle(id);
        }

        /// <summary>
        /// Places the definition relative to the block origin, with only the row offset applied.
        /// </summary>
        public static long CreateAttributeDefinition(int hSession, long hBlock, string attr_name, string tag_name, string attr_value, string layer_name, int nAttr, bool bVisible)
        {
            return CreateAttributeDefinition(hSession, hBlock, attr_name, tag_name, attr_value, 0, 0, 0, layer_name, nAttr, bVisible);
        }

        /// <summary>
        /// Definition with the code's tag, an empty default value, visible, at the info layer's slot
        /// index, placed relative to the block origin.
        /// </summary>
        public static long CreateAttributeDefinition(int hSession, long hBlock, InfoLayer info_layer, string code_name)
        {
            return CreateAttributeDefinition(hSession, hBlock, info_layer.AttrName, info_layer.GenerateAttributeTag(code_name), "", info_layer.GenerateLayerName(code_name), info_layer.Index, true);
        }

        public static long CreateAttribute(int hSession, long hBlockReference, long hAttributeDefinition, string attr_tag, string attr_value,
            double n, double e, double h)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            Transaction trans = session.CurrentTransaction;

            ObjectId blockRef_id = DatabaseServices.HandleToObjectId(hBlockReference, db);
            BlockReference block_reference = (BlockReference)trans.GetObject(blockRef_id, OpenMode.ForWrite);

            ObjectId attrDef_id = DatabaseServices.HandleToObjectId(hAttributeDefinition, db);
            AttributeDefinition attr_def = (AttributeDefinition)trans.GetObject(attrDef_id, OpenMode.ForWrite);

            AttributeReference attr_ref = new AttributeReference();
            attr_ref.SetDatabaseDefaults();

            // SetAttributeFromBlock copies the definition's properties through the block
            // transform; the position is then set from the transformed definition position, and
            // the given tag and value replace the copied ones before alignment is recomputed
            // against the database.
            attr_ref.SetAttributeFromBlock(attr_def, block_reference.BlockTransform);
            attr_ref.Position = attr_def.Position.TransformBy(block_reference.BlockTransform);

            attr_ref.Tag = attr_tag;
            attr_ref.TextString = attr_value;
            attr_ref.AdjustAlignment(db);

            // The attribute is appended to the reference's collection before it is registered with
            // the transaction, which gives it the object id whose handle is returned.
            block_reference.AttributeCollection.AppendAttribute(attr_ref);

            trans.AddNewlyCreatedDBObject(attr_ref, true);

            return DatabaseServices.ObjectIdToHandle(attr_ref.ObjectId);
        }
    }
}
