/*
 * Builds the Civil 3D point styles and the single point label style cached on a session, and looks
 * styles up again by symbol index. CreateDefinitions fills session.AeccPointStyles with one entry
 * per symbol type from CreateSelvatroPointStyle, and stores the label style from
 * CreateSelvatroPointLabelStyle. Each helper reuses the style of that name in the active drawing
 * or adds it, then overwrites its settings. Marker size and label text height are both
 * PointSymbol.SymbolSize doubled and divided by the drawing scale times 1000. GetAeccPointStyle
 * only reads the cache, so it returns null until CreateDefinitions has filled it or when the key
 * is absent.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;


namespace AlnoTro
{
    public class PointStyle
    {
        /// <summary>
        /// Each cache is built only while it is null, so repeated calls on one session keep the
        /// first styles. A failed label style leaves AeccPointLabelStyle null, so the next call
        /// tries to build it again.
        /// </summary>
        public static void  CreateDefinitions(int hSession)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
            if (session.AeccPointStyles == null)
            {
                session.AeccPointStyles = new Dictionary<string, AeccPointStyle>();

                // One style per symbol type, keyed by the symbol's string, which is also the
                // marker symbol name the style points to.
                for (int i = 0; i < PointSymbol.SymbolTypeCount; i++)
                {
                    string sType = string.Empty;
                    // Index 15 is not converted and gets the empty key. Any Add failure, such as a
                    // duplicate key, is swallowed and that style is left out.
                    if (i != 15)
                    {
                        sType = PointSymbol.SymbolTypeToString(i);
                    }
                    try
                    {
                        session.AeccPointStyles.Add(sType, CreateSelvatroPointStyle(hSession, sType));
                    }
                    catch { }
                }
            }
            if (session.AeccPointLabelStyle == null)
            {
                try
                {
                    session.AeccPointLabelStyle = CreateSelvatroPointLabelStyle(hSession);
                }
                catch (System.Exception)
                {
                }
            }

            
        }
        /// <summary>
        /// The style name is the fixed prefix plus symbol_name, so the empty key of index 15 gives
        /// the bare prefix with a trailing separator. A reused style gets its marker settings
        /// rewritten just like a new one.
        /// </summary>
        private static AeccPointStyle CreateSelvatroPointStyle(int hSession, string symbol_name)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
            
            
            AeccApplication acApplication = session.CurrentAeccApplication;
            
            AeccDocument acDocument = (AeccDocument)acApplication.ActiveDocument;
            
            string aeccPointStyleName = "MAGNET Point Style - " + symbol_name;

            AeccPointStyles aeccPointStyles = acDocument.PointStyles;
            AeccPointStyle aeccPointStyle;
            // The indexer throws when the drawing has no style of that name, and the style is
            // then added.
            try
            {
                aeccPointStyle = aeccPointStyles[aeccPointStyleName];
            }
            catch
            {
                aeccPointStyle = aeccPointStyles.Add(aeccPointStyleName);
            }
            
            aeccPointStyle.MarkerType = AeccMarkerDisplayType.aeccUseSymbolForMarker;
            aeccPointStyle.MarkerSymbolName = symbol_name;
            aeccPointStyle.MarkerSizeType = AeccMarkerSizeType.aeccDrawingScale;
            // SymbolSize doubled, divided by DrawingScale times 1000; for example SymbolSize 2.5
            // with DrawingScale 1 gives 5 / 1000 = 0.005, and DrawingScale 500 gives 5 / 500000 =
            // 0.00001.
            aeccPointStyle.MarkerSize = (PointSymbol.SymbolSize*2.0 / (acDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingScale * 1000));


            return aeccPointStyle;
        }

        /// <summary>
        /// Finds or adds the one named label style, removes all its text components and adds three:
        /// name, elevation and description, each sized and spaced from the drawing scale and
        /// coloured from the matching InfoLayers layer.
        /// </summary>
        private static AeccLabelStyle CreateSelvatroPointLabelStyle(int hSession)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
            AeccApplication acApplication = session.CurrentAeccApplication;
            AeccDocument acDocument = (AeccDocument)acApplication.ActiveDocument;
            
            string aeccPointLabelStyleName = "MAGNET Point Label Style" ;
            AeccLabelStyles aeccLabelStyles = acDocument.PointLabelStyles;
            AeccLabelStyle aeccLabelStyle;
            try
            {
                aeccLabelStyle = aeccLabelStyles[aeccPointLabelStyleName];
            }
            catch
            {
                aeccLabelStyle = aeccLabelStyles.Add(aeccPointLabelStyleName);
            }
            
            // clear all default settings
            int iCount = aeccLabelStyle.TextComponents.Count;
            // Removing from the last index down keeps the remaining lower indexes valid while the
            // collection shrinks.
            for (int i = (iCount - 1); i >= 0; i--)
            {
                aeccLabelStyle.TextComponents.Remove(i);
            }
            
            double dTextSize = PointSymbol.SymbolSize * 2.0 / (acDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingScale * 1000);
            // Border gap from the global FontDistance, scaled the same way as the text height;
            // FontDistance 2 at DrawingScale 1 gives 0.002.
            double dRoom = session.CurrentGlobalSettings.FontDistance / (acDocument.Settings.DrawingSettings.UnitZoneSettings.DrawingScale * 1000);

            // add name text component by default
            AeccLabelStyleTextComponent aeccTextName = aeccLabelStyle.TextComponents.Add("Point Name");
            aeccTextName.Contents.Value = "<[Name]>";

            // The three components share the marker's right side: the name hangs from the
            // top-right anchor upward, the elevation is centred on the middle-right anchor and the
            // description hangs below the bottom-right anchor.
            aeccTextName.AnchorPoint.Value = AeccAnchorLocationType.aeccAnchorTopRight;
            aeccTextName.Attachment.Value = AeccTextAttachmentType.aeccAttachTextBottomLeft;
            aeccTextName.Height.Value = dTextSize;

            aeccTextName.Color.Value = InfoLayers.NameLayer.LayerColor;

            aeccTextName.BorderStyle.Gap.Value = dRoom;

            // add elevation text component by default
            AeccLabelStyleTextComponent aeccTextElev = aeccLabelStyle.TextComponents.Add("Point Elevation");
            
            aeccTextElev.Contents.Value = "<[Point Elevation]>";
            aeccTextElev.AnchorPoint.Value = AeccAnchorLocationType.aeccAnchorMiddleRight;
            aeccTextElev.Attachment.Value = AeccTextAttachmentType.aeccAttachTextMiddleLeft;
            aeccTextElev.Height.Value = dTextSize;
            aeccTextElev.Color.Value = InfoLayers.ElevationLayer.LayerColor;

            aeccTextElev.BorderStyle.Gap.Value = dRoom;


            // add description text component by default
            AeccLabelStyleTextComponent aeccTextDesc = aeccLabelStyle.TextComponents.Add("Point Description");
            
            aeccTextDesc.Contents.Value = "<[Full Description]>";
            aeccTextDesc.AnchorPoint.Value = AeccAnchorLocationType.aeccAnchorBottomRight;
            aeccTextDesc.Attachment.Value = AeccTextAttachmentType.aeccAttachTextTopLeft;
            aeccTextDesc.Height.Value = dTextSize;
            aeccTextDesc.Color.Value = InfoLayers.CodeStyleLayer.LayerColor;

            aeccTextDesc.BorderStyle.Gap.Value = dRoom;
            


            return aeccLabelStyle;
        }
        
        /// <summary>
        /// Maps the style number to its symbol string and reads the cache; any failure, such as an
        /// unknown key or a cache not yet built, is caught and gives null.
        /// </summary>
        public static AeccPointStyle GetAeccPointStyle(int hSession, int style)
        {
            SelvaRel.Civil3DSession session = SelvaRel.Civil3DSessions.GetSession(hSession);
            try
            {
                string symbol_str = PointSymbol.SymbolTypeToString(style);
                return session.AeccPointStyles[symbol_str];
            }
            catch
            {
                return null;
            }
        }
    }
}
