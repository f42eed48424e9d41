/*
 * Groups COM entry points for drawing objects by kind: points, polylines, arcs, circles, lines,
 * layers, TIN surfaces, polyface meshes, 3D faces, several block types, attributes, text and
 * utilities. Create methods return a long of the same type as the id or handle parameter that the
 * matching Get and setter methods accept. GetObjectIdCollection methods hand back a non-generic
 * enumerator through an out parameter for walking the objects of one kind. Several kinds have a
 * short and a long Create overload, the long one adding color, style and width. Bulk methods take
 * flat arrays, so many values cross COM in one call.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

namespace SelvaRel
{
    /// <summary>
    /// COM-visible facade for reading and creating drawing objects. Each method forwards unchanged
    /// to the matching AlnoTro class, and none catches exceptions, so any failure
    /// surfaces to the COM caller. Every call takes the session handle returned by OpenSession as
    /// its first argument; a handle of int.MinValue means the session never opened and should not
    /// be passed here.
    /// </summary>
    [Guid("FD40AACF-277C-45AD-AC6D-1538A47AA34C")]
    [ProgId("ZallaNor.CSelvatroToCivil3DImportExportPluginImpl2020")]
    [ComVisible(true)]
    public class CSelvatroToCivil3dImportExportPluginImpl2020 : ServicedComponent, ISelvatroToCivil3DImportExportPlugin
    {
        #region Point functions

        public long Point_Create(int hSession, string layer_name,
                                        double n, double e, double h)
        {
            // The layer name and the n, e and h values pass through unchanged, and the long result
            // is whatever AlnoTro.Point.Create returns; Point_Get takes a long handle of the same
            // type.
            return AlnoTro.Point.Create(hSession, layer_name, n, e, h);
        }

        public void Point_Get(int hSession, long handle, out string name, out string layer_name,
                             out double n, out double e, out double h, out int color)
        {
            // All six results, including color as an int, are out parameters assigned by
            // AlnoTro.Point.Get, so a COM caller gets every field from one call.
            AlnoTro.Point.Get(hSession, handle, out name, out layer_name, out n, out e, out h, out color);
        }

        public void Point_GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            // The enumerator is non-generic, so each element reaches the caller typed as object
            // and must be cast; it is returned as AlnoTro produces it, without being walked here.
            AlnoTro.Point.GetObjectIdCollection(hSession,  out enumerator);
        }
        #endregion

        #region Polyline functions

        public long Polyline_Create(int hSession, string name, string layer_name, 
                                        string code_name, bool use3d, bool closed)
        {
            // Shorter overload: color, style and width are not passed, so whatever
            // AlnoTro.Polyline.Create does for them applies.
            return AlnoTro.Polyline.Create(hSession, name, layer_name, 
                                        code_name, use3d, closed);
        }

        public long Polyline_Create(int hSession, string name, string layer_name,
                                        string code_name, int color, int style,
                                        int width, bool use3d, bool closed)
        {
            // Same as the overload above, with explicit int color, style and width forwarded in
            // that order after code_name.
            return AlnoTro.Polyline.Create(hSession, name, layer_name, 
                                        code_name, color, style, width, use3d, closed);
        }

        public long Polyline_AddPoint(int hSession, long id, double n, double e,
                                         double h, double bulge)
        {
            // Adds one vertex per call to the polyline given by id; bulge is forwarded with the n,
            // e, h values and the long result is returned unchanged.
            return AlnoTro.Polyline.AddPoint(hSession, id, n, e, 
                                                        h, bulge);
        }

        /// <summary>
        /// SetColor, SetStyle and SetWidth each change one attribute by id, matching the three
        /// extra parameters of the longer Create overload.
        /// </summary>
        public void Polyline_SetColor(int hSession, long id, int color)
        {
            AlnoTro.Polyline.SetColor(hSession, id, color);
        }

        public void Polyline_SetStyle(int hSession, long id, int style)
        {
            AlnoTro.Polyline.SetStyle(hSession, id, style);
        }

        public void Polyline_SetWidth(int hSession, long id, int width)
        {
            AlnoTro.Polyline.SetWidth(hSession, id, width);
        }

        public void Polyline_GetObjectIdCollection(int hSession, 
                                        out System.Collections.IEnumerator enumerator)
        {
            // Works like Point_GetObjectIdCollection, scoped to AlnoTro.Polyline.
            AlnoTro.Polyline.GetObjectIdCollection(hSession, 
                                                                 out enumerator);
        }

        public void Polyline_Get(int hSession, long handle,  out string name, 
                                 out string layer_name, out int color, 
                                 out int style, out int width, out bool is3d,
                                 out bool is_closed, out int point_count)
        {
            // point_count comes back with the header fields; individual vertices are then read
            // with Polyline_GetPoint, passing a point_id.
            AlnoTro.Polyline.Get(hSession, handle, out name,  
                                  out layer_name, out color, out style, out width,
                                  out is3d, out is_closed, out point_count);
        }

        public void Polyline_GetPoint(int hSession, long handle, int point_id,
                                      bool use3d, out double n, out double e,
                                      out double h, out double bulge)
        {
            // use3d is an input here, not an output, and is forwarded so AlnoTro.Polyline.GetPoint
            // receives the caller's choice; bulge comes back alongside the n, e, h values.
            AlnoTro.Polyline.GetPoint(hSession, handle, point_id,
                                                        use3d, out n, out e, out h,
                                                        out bulge);
        }

        #endregion

        #region Arc functions

        public long Arc_Create(int hSession, string name, string layer_name, string code_name,
                               double n, double e, double h,
                               double radius, double startAngle, double endAngle)
        {
            // radius, startAngle and endAngle follow n, e, h; nothing is converted here, so the
            // angle units are whatever AlnoTro.Arc.Create uses.
            return AlnoTro.Arc.Create(hSession, name, layer_name, code_name,
                                                      n, e, h,
                                                      radius, startAngle, endAngle);
        }

        public long Arc_Create(int hSession, string name, string layer_name, string code_name,
                               double n, double e, double h,
                               double radius, double startAngle, double endAngle, 
                               int color, int style, int width)
        {
            // The longer overload appends color, style and width after endAngle.
            return AlnoTro.Arc.Create(hSession, name, layer_name, code_name,
                                                      n, e, h, radius, 
                                                      startAngle, endAngle,
                                                      color, style, width);
        }
        
        public void Arc_GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            // Same enumerator contract as the other GetObjectIdCollection methods.
            AlnoTro.Arc.GetObjectIdCollection(hSession, out enumerator);
        }

        public void Arc_Get(int hSession, long id, out string name, out string layer_name, 
                            out double center_n, out double center_e, out double center_h,
                            out double start_angle, out double end_angle, out double radius,
                            out int color, out int style, out int width)
        {
            // The output order is the center values, then start_angle and end_angle, then radius,
            // which differs from the Create parameter order, where radius comes before the angles.
            AlnoTro.Arc.Get(hSession, id, out name, out layer_name,
                                            out center_n, out center_e, out center_h,
                                            out start_angle, out end_angle, out radius,
                                            out color, out style, out width);
        }

        #endregion

        #region Circle functions

        public long Circle_Create(int hSession, string name, string layer_name, string code_name,
                               double n, double e, double h, double radius)
        {
            // Circle creation mirrors Arc_Create without the angles; the shorter overload leaves
            // color, style and width to AlnoTro.Circle.Create.
            return AlnoTro.Circle.Create(hSession, name, layer_name, code_name,
                                                         n, e, h, radius);
        }

        public long Circle_Create(int hSession, string name, string layer_name, string code_name,
                               double n, double e, double h, double radius, 
                               int color, int style, int width)
        {
            return AlnoTro.Circle.Create(hSession, name, layer_name, code_name,
                                                         n, e, h, radius, 
                                                         color, style, width);
        }
        
        public void Circle_GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            AlnoTro.Circle.GetObjectIdCollection(hSession, out enumerator);
        }

        public void Circle_Get(int hSession, long id, out string name, out string layer_name, 
                               out double center_n, out double center_e, out double center_h,
                                out double radius, out int color, out int style, out int width)
        {
            // Returns the center, the radius and the three display ints in one call.
            AlnoTro.Circle.Get(hSession, id, out name, out layer_name,
                                               out center_n, out center_e, out center_h,
                                                out radius, out color, out style, out width);
        }

        #endregion

        #region Line functions

        public void Line_GetObjectIdCollection(int hSession, 
                                        out System.Collections.IEnumerator enumerator)
        {
            AlnoTro.Line.GetObjectIdCollection(hSession, 
                out enumerator);
        }

        public void Line_Get(int hSession, long id, out string name, out string layer_name, 
                               out double start_n, out double start_e, out double start_h,
                               out double end_n, out double end_e, out double end_h, 
                               out int color, out int style, out int width)
        {
            // Both endpoints come back as separate start and end n, e, h triples, followed by
            // color, style and width.
            AlnoTro.Line.Get(hSession, id, out name, out layer_name,
                                                out start_n, out start_e, out start_h,
                                                out end_n, out end_e, out end_h,
                                                out color, out style, out width);
        }

        #endregion

        #region Layer functions

        public long Layer_Create(int hSession, string name)
        {
            // Creates a layer by name only; the longer overload below also forwards color, line
            // style, line width, point symbol, area fill style and area transparency.
            return AlnoTro.Layer.Create(hSession, name);
        }

        public long Layer_Create(int hSession, string name, int color, int line_style, 
                                     int line_width, int point_symbol,
                                     int area_fill_style,  int area_transparency)
        {
            // All six int properties are forwarded in the same order in which Layer_Get returns
            // them.
            return AlnoTro.Layer.Create(hSession, name, color, line_style, 
                                         line_width, point_symbol, 
                                         area_fill_style, area_transparency);
        }

        public void Layer_GetObjectIdCollection(int hSession, 
                                        out System.Collections.IEnumerator enumerator)
        {
            // Same enumerator contract as the other GetObjectIdCollection methods.
            AlnoTro.Layer.GetObjectIdCollection(hSession, 
                out enumerator);
        }

        public void Layer_Get(int hSession, long layer_id, out string name, out int color, 
            out int line_style, out int line_width, 
            out int point_symbol, out int area_fill_style, 
            out int area_transparency, out bool is_hidden)
        {
            // is_hidden can only be read through this class: Layer_Get reports it, but neither
            // Layer_Create overload takes it.
            AlnoTro.Layer.Get(hSession, layer_id, out name,
                out color, out line_style, out line_width, 
                out point_symbol, out area_fill_style, out area_transparency,
                out is_hidden);
        }

        #endregion

        #region TIN surface functions

        public long Surface_Create(int hSession, string name, string layer_name)
        {
            // The two trailing arguments of AlnoTro.TinSurface.Create are fixed to string.Empty,
            // so callers of this method cannot supply them.
            return AlnoTro.TinSurface.Create(hSession, name, layer_name, string.Empty, string.Empty);
        }

        public void Surface_AddVertices(int hSession, long surface_id, double[] vertices)
        {
            // vertices is one flat double array forwarded as is; its grouping and length rules are
            // those of AlnoTro.TinSurface.AddVertices, and nothing is checked here.
            AlnoTro.TinSurface.AddVertices(hSession, surface_id, vertices);
        }

        public void Surface_AddBreakline(int hSession, long surface_id, 
                                            double[] coords, int type)
        {
            // coords has the same flat-array form, and type is an int passed through unchanged.
            AlnoTro.TinSurface.AddBreakline(hSession, surface_id, coords, 
                                                         type);
        }

        public void Surface_GetObjectIdCollection(int hSession, 
                                        out System.Collections.IEnumerator enumerator)
        {
            AlnoTro.TinSurface.GetObjectIdCollection(hSession, 
                                                                 out enumerator);
        }

        public void Surface_Get(int hSession, long id, out string name, 
                                 out string layer_name, out int vertex_count)
        {
            // vertex_count pairs with Surface_GetVertex for reading one vertex at a time.
            AlnoTro.TinSurface.Get(hSession, id, out name, out layer_name,
                                  out vertex_count);
        }

        public void Surface_GetVertex(int hSession, long id, int vertex_id,
                                      out double n, out double e, out double h)
        {
            // Reads one vertex by vertex_id per call; Surface_GetVertices returns them all in a
            // single call instead.
            AlnoTro.TinSurface.GetVertex(hSession, id, vertex_id, 
                                                        out n, out e, out h);
        }

        public TinSurfaceVertex[] Surface_GetVertices(int hSession, long id)
        {
            // Returns AlnoTro.TinSurface.GetVertices' array of TinSurfaceVertex as the method
            // result rather than through out parameters.
            return AlnoTro.TinSurface.GetVertices(hSession, id);
        }

        #endregion

        #region Polyface mesh methods

        public long PolyFaceMesh_Create(int hSession, string layer_name)
        {
            // Creates a mesh from a layer name alone; no name parameter is taken, although
            // PolyFaceMesh_Get reports one.
            return AlnoTro.PolyFaceMesh.Create(hSession, layer_name);
        }

        public long PolyFaceMesh_AddVertex(int hSession, long mesh_id, double n, double e,
                                                        double h)
        {
            // Adds a single vertex and returns a long, while PolyFaceMesh_AddVertices takes a flat
            // double array and returns nothing.
            return AlnoTro.PolyFaceMesh.AddVertex(hSession, mesh_id,
                                                                       n, e, h);
        }

        public void PolyFaceMesh_AddVertices(int hSession, long mesh_id, double[] vertices)
        {
            AlnoTro.PolyFaceMesh.AddVertices(hSession, mesh_id, vertices);
        }

        public long PolyFaceMesh_AddTriangle(int hSession, long mesh_id, 
                               short v0, short v1, short v2, short v3)
        {
            // The four v parameters are short, so only values up to 32767 can be passed; a value
            // such as 40000 does not fit and cannot be given to this call.
            return AlnoTro.PolyFaceMesh.AddTriangle(hSession, 
                                                    mesh_id, v0, v1, v2, v3);
        }

        public void PolyFaceMesh_AddTriangles(int hSession, long mesh_id, 
                                                            short [] triangles)
        {
            // triangles is a flat short array forwarded unchanged, so each entry has the same
            // 32767 ceiling.
            AlnoTro.PolyFaceMesh.AddTriangles(hSession, mesh_id,
                                                              triangles);
        }

        public void PolyFaceMesh_GetObjectIdCollection(int hSession, 
                                        out System.Collections.IEnumerator enumerator)
        {
            AlnoTro.PolyFaceMesh.GetObjectIdCollection(hSession, 
                                                                 out enumerator);
        }

        public void PolyFaceMesh_Get(int hSession, long mesh_id, out string name, 
                                     out string layer_name, 
                                     out int vertex_count, out int face_count,
                                     out int color)
        {
            // vertex_count and face_count come back alongside name, layer and color; the per-item
            // readers below take int indices.
            AlnoTro.PolyFaceMesh.Get(hSession, mesh_id, out name,
                                        out layer_name, out vertex_count, 
                                        out face_count, out color);
        }

        public void PolyFaceMesh_GetVertex(int hSession, long mesh_id, int vertex_id, 
                                                out double n, out double e, out double h)
        {
            AlnoTro.PolyFaceMesh.GetVertex(hSession, mesh_id, 
                                                           vertex_id, out n, out e, out h);
        }

        public void PolyFaceMesh_GetFace(int hSession, long mesh_id, int face_id, 
                               out short v0, out short v1, out short v2, out short v3)
        {
            // face_id is an int, but the four values per face come back as short, matching the
            // types that PolyFaceMesh_AddTriangle accepts.
            AlnoTro.PolyFaceMesh.GetFace(hSession, mesh_id, face_id, 
                                                                out v0, out v1, out v2, out v3);
        }

        #endregion

        #region 3D face methods

        public void Face3D_GetObjectIdCollection(int hSession, 
                                        out System.Collections.IEnumerator enumerator)
        {
            // 3D faces can only be enumerated and read through this class: their header fields and
            // vertices.
            AlnoTro.Face3D.GetObjectIdCollection(hSession, 
                                                                 out enumerator);
        }

        public void Face3D_Get(int hSession, long face_id, out string name, 
                               out string layer_name, out int color)
        {
            AlnoTro.Face3D.Get(hSession, face_id, out name, 
                                                       out layer_name, out color);
        }

        public void Face3D_GetVertex(int hSession, long face_id, short vertex_id, 
                                                out double n, out double e, out double h)
        {
            // Unlike the other vertex readers, vertex_id is a short here.
            AlnoTro.Face3D.GetVertex(hSession, face_id, vertex_id, out n, out e, out h);
        }

        #endregion

        #region TopSurv point block members

        public long TopsurvPointBlock_Create(int hSession, string name, string layer_name,
                                            double n, double e, double h)
        {
            // Takes a name, a layer and one n, e, h position and returns AlnoTro's long result;
            // this block type has no color or style parameters.
            return AlnoTro.TopsurvPointBlock.Create(hSession, name, layer_name,
                                            n, e, h);
        }

        #endregion

        #region Carlson point block members

        public long CarlsonPointBlock_Create(int hSession, string name, string layer_name,
                                             string code_name, double n, double e, double h,
                                             string elevation_string, string code_record)
        {
            // elevation_string and code_record are passed as strings beside the numeric h, and the
            // result is AlnoTro's long value.
            return AlnoTro.CarlsonPointBlock.Create(hSession, name, layer_name,
                                                        code_name, n, e, h,
                                                        elevation_string, code_record);
        }

        public void CarlsonPointBlock_CreateDefinitions(int hSession)
        {
            // Takes only the session and returns nothing; any failure inside
            // AlnoTro.CarlsonPointBlock.CreateDefinitions propagates as an exception.
            AlnoTro.CarlsonPointBlock.CreateDefinitions(hSession);
        }

        #endregion

        #region Aecc point methods

        public long AeccPoint_Create(int hSession, string name, string layer_name,
                                string description, double n, double e, double h)
        {
            // description is a caller-supplied string; AeccPoint_Get returns a field named
            // raw_description.
            return AlnoTro.AeccPoint.Create(hSession, name, layer_name,
                                                            description, n, e, h);
        }

        public long AeccPoint_Create(int hSession, string name, string layer_name,
                                        string description, double n, double e, double h,
                                        int color, int style)
        {
           // Adds color and style but no width, unlike the Polyline, Arc and Circle overloads.
           return AlnoTro.AeccPoint.Create(hSession, name, layer_name,
                                            description, n, e, h,
                                            color, style);
        }

        /// <summary>
        /// AeccPoint_SetColor and AeccPoint_SetStyle change one attribute of an existing point by
        /// its long id.
        /// </summary>
        public void AeccPoint_SetColor(int hSession, long id, int color)
        {
            AlnoTro.AeccPoint.SetColor(hSession, id, color);
        }

        public void AeccPoint_SetStyle(int hSession, long id, int style)
        {
            AlnoTro.AeccPoint.SetStyle(hSession, id, style);
        }

        public void AeccPoint_Get(int hSession, long handle, out string name, 
                        out string layer_name, out double n, out double e, out double h,
                        out string raw_description)
        {
            // AeccPoint_Get reports no color or style, so values set through the setters above
            // cannot be read back here.
            AlnoTro.AeccPoint.Get(hSession, handle, out name, out layer_name,
                out n, out e, out h, out raw_description);
        }

        public void AeccPoint_GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            AlnoTro.AeccPoint.GetObjectIdCollection(hSession, 
                                                                 out enumerator);
        }

        #endregion

        #region PointSymbol members

        public long PointSymbol_Create(int hSession, string name,
                                        string code_name, double n, double e, double h,
                                        int symbol_color, int symbol_type)
        {
            // symbol_color and symbol_type are two ints forwarded after the position; no layer
            // name is taken.
            return AlnoTro.PointSymbol.Create(hSession, name,
                                            code_name, n, e, h, 
                                            symbol_color, symbol_type);
        }

        public void PointSymbol_CreateDefinitions(int hSession)
        {
            // Like the other CreateDefinitions methods, this takes only the session handle.
            AlnoTro.PointSymbol.CreateDefinitions(hSession);
        }
        #endregion


        #region PointStyle

        public void PointStyle_CreateDefinitions(int hSession)
        {
            AlnoTro.PointStyle.CreateDefinitions(hSession);
        }

        #endregion

        #region Attributes

        public long Attributes_CreateAttributeDefinition(int hSession, long hBlock, string attr_name,
                                                         string tag_name, string attr_value, double n, double e, 
                                                         double h, string layer_name, int nAttr, bool bVisible)
        {
            // Takes a long hBlock and returns a long whose type matches the hAttributeDefinition
            // parameter of Attributes_CreateAttribute; nAttr and bVisible are forwarded last.
            return AlnoTro.Attributes.CreateAttributeDefinition(hSession, hBlock, attr_name,
                                                            tag_name, attr_value, n, e, h, 
                                                            layer_name, nAttr, bVisible);
        }

        public long Attributes_CreateAttribute(int hSession, long hBlockReference, long hAttributeDefinition,
                                               string attr_tag, string attr_value, double n, double e, 
                                               double h)
        {
            // Needs both a block reference and an attribute definition handle, each forwarded as a
            // long without validation here.
            return AlnoTro.Attributes.CreateAttribute(hSession, hBlockReference, hAttributeDefinition,
                                                                    attr_tag, attr_value, n, e, h);
        }

        #endregion

        #region TopSurv line block members

        public long TopsurvPolylineBlock_Create(int hSession, string name, 
                                string layer_name, double n, double e, double h,
                                bool use3d, bool closed, out long hLine)
        {
           // Returns one long as the method result and a second long, hLine, through an out
           // parameter, so the caller receives two handles from one call.
           return AlnoTro.TopsurvPolylineBlock.Create(hSession, name, 
                                                layer_name, n, e, h,
                                               use3d, closed, out hLine);
        }

        public long TopsurvPolylineBlock_Create(int hSession, string name, 
                                    string layer_name, double n, double e, double h,
                                    int color, int style, int width,
                                    bool use3d, bool closed, out long hLine)
        {
            // The longer overload inserts color, style and width before use3d and closed.
            return AlnoTro.TopsurvPolylineBlock.Create(hSession, name, 
                                                layer_name, n, e, h,
                                                color, style, width,
                                                use3d, closed, out hLine);
        }

        #endregion

        #region TopSurv arc block members

        public long TopsurvArcBlock_Create(int hSession, string name, 
                                string layer_name, double n, double e, 
                                 double h, double radius, double startAngle,
                                double endAngle, int color, int style, int width,
                                out long hLine)
        {
            // The arc block has only one overload, so color, style and width are always required,
            // and hLine is returned alongside the result.
            return AlnoTro.TopsurvArcBlock.Create(hSession, name, 
                                                layer_name, n, e, h, radius,
                                                startAngle, endAngle, color, style,
                                                width, out hLine);
        }

        #endregion

        #region TopSurv circle block members

        public long TopsurvCircleBlock_Create(int hSession, string name, 
                                string layer_name, double n, double e, double h,
                                double radius, int color, int style, int width,
                                out long hLine)
        {
            // Same shape as TopsurvArcBlock_Create, without the two angles.
            return AlnoTro.TopsurvCircleBlock.Create(hSession, name, 
                                                layer_name, n, e,
                                                h, radius, color, style, width,
                                                out hLine);
        }
    
        #endregion

        #region Text members

        public long Text_Write(int hSession, string layer_name, 
                                        string text, double n, double e, double h,
                                        int nPos, int color)
        {
            // nPos and color are ints forwarded after the position, and the long result is
            // returned unchanged.
            return AlnoTro.Text.Write(hSession, layer_name, 
                                        text, n, e, h, nPos, color);
        }

        public void Text_WriteInfoText(int hSession, string name, string elevation,
                                       string codestyle, string attributes, double n, double e, double h)
        {
            // Returns nothing, so unlike Text_Write no id for the written text reaches the caller;
            // elevation, codestyle and attributes are passed as strings.
            AlnoTro.Text.WriteInfoText(hSession, name, elevation, 
                                            codestyle,  attributes, n, e, h);
        }
        public void Text_GetObjectIdCollection(int hSession, out System.Collections.IEnumerator enumerator)
        {
            AlnoTro.Text.GetObjectIdCollection(hSession, out enumerator);
        }

        public void Text_Get(int hSession, long id, out string text, out string layer_name,
                             out double n, out double e, out double h, out double text_height,
                             out double rotation_angle, out int insertion_style, out int color)
        {
            // Besides text and position, this returns text_height, rotation_angle and
            // insertion_style, which Text_Write does not take as inputs.
            AlnoTro.Text.Get(hSession, id, out text, out layer_name, out n,
                    out e, out h, out text_height, out rotation_angle, out insertion_style, out color);
        }

        #endregion

        #region Utility members

        public long Utility_GetBlockIdFromBlockReference(int hSession, long hBlockReference)
        {
            // Forwards the block reference handle and returns AlnoTro's long result; this needs
            // the session handle, unlike the three flag getters below.
            return AlnoTro.Utility.GetBlockIdFromBlockReference(hSession, hBlockReference);
        }

        /// <summary>
        /// GetByLayerFlag32, GetByCodeFlag32 and GetByMask32 take no session handle, so they can be
        /// called before OpenSession.
        /// </summary>
        public int Utility_GetByLayerFlag32()
        {
            return AlnoTro.Utility.GetByLayerFlag32();
        }

        public int Utility_GetByCodeFlag32()
        {
            return AlnoTro.Utility.GetByCodeFlag32();
        }

        public int Utility_GetByMask32()
        {
            return AlnoTro.Utility.GetByMask32();
        }

        public void Utility_Regen(int hSession)
        {
            // Returns nothing; exceptions from AlnoTro.Utility.Regen propagate to the COM caller.
            AlnoTro.Utility.Regen(hSession);
        }

        #endregion
    }
}
