/*
 * Writes MText notes into the model space of a session's current database and reads text entities
 * back as flat snapshots. Write places one note under a base point, shifted down by a row number,
 * and WriteInfoText stacks four info rows, each on its own info layer. GetObjectIdCollection
 * clears the session's Texts collection, then walks model space and descends into block
 * references, building up their transforms. It stores one snapshot per DBText and one per MText
 * fragment, and its enumerator yields their list indices. Get reads a snapshot by such an index,
 * which stays valid only until the next GetObjectIdCollection clears the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.EnterpriseServices;
using System.Collections;
using WelneNix;
using SelvaRel;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;

namespace AlnoTro
{
    public class Text
    {
        #region Constructor

        /// <summary>
        /// Appends one MText to model space inside the session's current transaction and returns
        /// its handle as Int64. The entity is opened, appended and registered with the transaction
        /// here, but the transaction is not committed in this method.
        /// </summary>
        public static Int64 Write(Int32 hSession, string layer_name, string text, Double n, Double e, Double h, Int32 nPos, Int32 color)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            Database db = session.CurrentDatabase;
            Transaction ts = session.CurrentTransaction;
            GlobalSettings gs = session.CurrentGlobalSettings;

            // e is used as X and n as Y. Rows step downward by one text height plus the font
            // spacing. Example: e=100, n=200, FontDistance=0.5, TextSize=2, nPos=3 gives X=100.5
            // and Y=200-3*2.5=192.5, while nPos=0 puts the text at n itself.
            Point3d pos = new Point3d(new Double[]{ e + gs.FontDistance, n - nPos * (gs.TextSize + gs.FontDistance), h });
            
            MText mtext = new MText();
            mtext.SetDatabaseDefaults();
            mtext.Location = pos;
            mtext.Layer = layer_name;
            mtext.Contents = text;
            mtext.TextHeight = gs.TextSize;
            mtext.Attachment = AttachmentPoint.BottomLeft;
            mtext.Annotative = AnnotativeStates.NotApplicable;

            // If the by-layer flag bit is set in color, the text is made ByLayer (index 256).
            // Otherwise the value is read as a Win32 color and turned into a true color.
            // WriteInfoText passes the flag itself, so info text always takes its layer's color.
            if ((color & Utility.GetByLayerFlag32()) == 0)
            {
                mtext.Color = Autodesk.AutoCAD.Colors.Color.FromColor(Conversions.ConvertFromWin32Color(color));
            }
            else
            {
                mtext.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByLayer, 256);
            }

            // The note uses the database's current text style; height still comes from the global
            // settings.
            mtext.TextStyleId = db.Textstyle;

            BlockTable table = (BlockTable)ts.GetObject(db.BlockTableId, OpenMode.ForRead);
            // Model space must be open for write before AppendEntity. AddNewlyCreatedDBObject must
            // follow it so the transaction tracks the new object.
            BlockTableRecord ms = (BlockTableRecord)ts.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
            ObjectId id = ms.AppendEntity(mtext);
            ts.AddNewlyCreatedDBObject(mtext, true);

            return DatabaseServices.ObjectIdToHandle(id);
        }

        /// <summary>
        /// The info layer is created first if it is missing, so the layer name given to Write
        /// exists. il.Index is passed as the row number, so each kind of info gets a fixed line
        /// under the point.
        /// </summary>
        static void WriteInfoText(Int32 hSession, InfoLayer il, string text, Double n, Double e, Double h)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            
            Database db = session.CurrentDatabase;
            Transaction ts = session.CurrentTransaction;

            InfoLayers.CreateOrReturnInfoLayer(il, string.Empty, db, ts);
            Text.Write(hSession, il.LayerName, text, n, e, h, il.Index, Utility.GetByLayerFlag32());
        }

        /// <summary>
        /// All four strings use the same base point. They land on separate rows only because each
        /// info layer has its own Index, so the order of these calls does not affect placement.
        /// </summary>
        public static void WriteInfoText(Int32 hSession, string name, string elevation, string codestyle, string attributes, Double n, Double e, Double h)
        {
            WriteInfoText(hSession, InfoLayers.NameLayer, name, n, e, h);
            WriteInfoText(hSession, InfoLayers.ElevationLayer, elevation, n, e, h);
            WriteInfoText(hSession, InfoLayers.CodeStyleLayer, codestyle, n, e, h);
            WriteInfoText(hSession, InfoLayers.AttributesLayer, attributes, n, e, h);
        }

        /// <summary>
        /// Rebuilds session.Texts from scratch. The enumerator yields boxed long indices in
        /// traversal order, and these are the values Get expects. Indices from an earlier call no
        /// longer match once Clear runs.
        /// </summary>
        public static void GetObjectIdCollection(Int32 hSession, out IEnumerator enumerator)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            
            Database db = session.CurrentDatabase;
            Transaction ts = session.CurrentTransaction;

            ArrayList list = new ArrayList();

            BlockTable table = (BlockTable)ts.GetObject(db.BlockTableId, OpenMode.ForRead);
            BlockTableRecord ms = ts.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

            session.Texts.Clear();

            // Traversal starts from the identity matrix; each nested block reference multiplies
            // its transform onto it.
            GetTexts(ms, Matrix3d.Identity, session, list);

            enumerator = list.GetEnumerator();
        }

        /// <summary>
        /// Recursive walk: block references go through ExtractTexts, which calls back into this
        /// method with the referenced definition. Entities other than DBText, MText and
        /// BlockReference are skipped.
        /// </summary>
        private static void GetTexts(BlockTableRecord btr, Matrix3d transform, Civil3DSession session, ArrayList list)
        {
            foreach (ObjectId id in btr)
            {
                DBObject o = session.CurrentTransaction.GetObject(id, OpenMode.ForRead);
                if (o is DBText)
                {
                    DBText text = o as DBText;

                    long index = session.Texts.Add(text, transform);
                    list.Add(index);
                }
                else if (o is MText)
                {
                    MText text = o as MText;

                    // Each fragment becomes its own snapshot and index. The fragment supplies text
                    // and location from the transformed copy, while layer, height, rotation,
                    // attachment and color are read from the untransformed entity.
                    MTextFragmentCallback callback = delegate(MTextFragment frag, object data)
                    {
                        long index = session.Texts.Add(text, frag);
                        list.Add(index);
                        return MTextFragmentCallbackStatus.Continue;
                    };

                    // The transformed copy is never added to the database, so it is disposed once
                    // its fragments have been handed to the callback.
                    using (MText transformed = (MText)text.GetTransformedCopy(transform))
                    {
                        transformed.ExplodeFragments(callback);
                    }
                }
                else if (o is BlockReference)
                {
                    //blockreferences aren't real bloks. they reference blok layouts and can point at a specific instance of a content.
                    BlockReference br = o as BlockReference;

                    ExtractTexts(br, session, list, transform);
                }
            }
        }

        private static void ExtractTexts(BlockReference br, Civil3DSession session, ArrayList list, Matrix3d parent)
        {
            BlockTableRecord blockDefinition = session.CurrentTransaction.GetObject(br.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
            // The matrix passed on combines this reference's BlockTransform with the outer ones.
            Matrix3d transform = parent * br.BlockTransform;

            GetTexts(blockDefinition, transform, session, list);
        }

        /// <summary>
        /// handle is an index produced by GetObjectIdCollection, not a database handle. It is cast
        /// to int and used to index the list directly, so an out-of-range value throws.
        /// </summary>
        public static void Get(Int32 hSession, Int64 handle, out string text, out string layer_name, out Double n, out Double e, out Double h, out Double text_height, out Double rotation_angle, out Int32 insertion_style, out Int32 color)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            Text.InternalRepresentation representation = session.Texts.Get(handle);

            text = representation.Text;
            layer_name = representation.Layer;
            // The Y value goes out as n and the X value as e. This matches how Write builds
            // points, with e as X and n as Y.
            n = representation.InsertionPoint.Y;
            e = representation.InsertionPoint.X;
            h = representation.InsertionPoint.Z;
            text_height = representation.TextHeight;
            rotation_angle = representation.RotationAngle;
            insertion_style = representation.InsertionStyle;
            color = representation.Color;
        }

        #endregion
        
        #region Local Types

        internal class InternalRepresentation
        {
            #region Constructors

            /// <summary>
            /// Text, layer, position, height, rotation and justification come from a transformed
            /// copy, so they are in model-space terms for nested blocks. Color is read from the
            /// original, mapped to the by-layer flag or a converted system color.
            /// </summary>
            public InternalRepresentation(DBText text, Matrix3d transform)
            {
                //just to create a copy of an original callout
                using (DBText transformed = (DBText)text.GetTransformedCopy(transform))
                {
                    Text = transformed.TextString;
                    Layer = transformed.Layer;
                    InsertionPoint = new CoordPoint(transformed.Position);
                    TextHeight = transformed.Height;
                    RotationAngle = transformed.Rotation;
                    InsertionStyle = (int)transformed.Justify;
                    Color = (text.Color.IsByLayer) ? Utility.GetByLayerFlag32() : Conversions.ConvertFromSystemColor(text.Color.ColorValue);
                }
            }

            /// <summary>
            /// The snapshot takes its content and location from one fragment and the remaining
            /// values from the owning MText.
            /// </summary>
            public InternalRepresentation(MText text, MTextFragment mtf)
            {
                Text = mtf.Text;
                Layer = text.Layer;
                InsertionPoint = new CoordPoint(mtf.Location);
                TextHeight = text.TextHeight;
                RotationAngle = text.Rotation;
                InsertionStyle = (int)text.Attachment;
                Color = (text.Color.IsByLayer) ? Utility.GetByLayerFlag32() : Conversions.ConvertFromSystemColor(text.Color.ColorValue);
            }

            #endregion

            #region Public Attributes

            public string Text { get; private set; }
            public string Layer { get; private set; }
            public CoordPoint InsertionPoint { get; private set; }
            public Double TextHeight { get; private set; }
            public Double RotationAngle { get; private set; }
            public Int32 InsertionStyle { get; private set; }
            public Int32 Color { get; private set; }

            #endregion
        }

        internal class InternalCollection
        {
            #region Constructors

            public InternalCollection()
            {
                m_Container = new List<Text.InternalRepresentation>();
            }

            #endregion

            #region Public Methods

            public void Clear()
            {
                m_Container.Clear();
            }

            /// <summary>
            /// Returns the slot the snapshot takes, which is the count before adding: the first Add
            /// after Clear returns 0 and the next returns 1. DBText and MText entries share one
            /// numbering.
            /// </summary>
            public Int64 Add(DBText text, Matrix3d transform)
            {
                Text.InternalRepresentation rep = new Text.InternalRepresentation(text, transform);
                Int64 index = m_Container.Count;
                m_Container.Add(rep);

                return index;
            }

            public Int64 Add(MText text, MTextFragment mtf)
            {
                Text.InternalRepresentation rep = new Text.InternalRepresentation(text, mtf);
                Int64 index = m_Container.Count;
                m_Container.Add(rep);

                return index;
            }

            public Text.InternalRepresentation Get(Int64 index)
            {
                return m_Container[(int)index];
            }

            #endregion

            #region Private Attributes

            List<Text.InternalRepresentation> m_Container;

            #endregion
        }
#endregion
    }
}
