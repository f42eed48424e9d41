/*
 * Exposes the AlnoTro drawing operations to COM clients as one serviced component that implements
 * ISelvatroToCivil3DImportExportPlugin. Each member passes its arguments unchanged and in the same
 * order to a static method of the AlnoTro class named by its prefix, then returns that method's
 * result or out values. The component keeps no state of its own. An hSession integer comes first
 * in every member except the three Utility flag getters, and the static classes use it to pick the
 * session, the way Layer resolves it to a database and a transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using SelvaRel;
using AlnoTro;

namespace SelvaRel
{
  /// <summary>
  /// The Guid fixes the COM class identifier and the ProgId fixes the name clients use to create
  /// the object. Changing either one leaves clients registered against the current values unable to
  /// find the class.
  /// </summary>
  [Guid("203BF9B5-8171-42C6-A81D-5E877F27C423")]
  [ProgId("TalveTra.CSelvatroToCivil3DImportExportPluginImpl2014")]
  [ComVisible(true)]
  public class CSelvatroToCivil3dImportExportPluginImpl2014 : ServicedComponent, ISelvatroToCivil3DImportExportPlugin
  {
    #region Point Interface Members

    /// <summary>
    /// Takes only a layer name and north, east and height coordinates, and returns the long
    /// produced by Point.Create.
    /// </summary>
    public long Point_Create(int hSession, string layer_name, double n, double e, double h)
    {
      return Point.Create(hSession, layer_name, n, e, h);
    }

    public void Point_Get(int hSession, long handle, out string name,
      out string layer_name, out double n, out double e, out double h, out int color)
    {
      // Point.Get fills all six out values, including a color integer, which this wrapper returns
      // untouched.
      Point.Get(hSession, handle, out name, out layer_name, out n, out e, out h, out color);
    }

    public void Point_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      // The enumerator comes straight from Point.GetObjectIdCollection, so what it yields is
      // decided there. Layer's version, by comparison, yields boxed long handles.
      Point.GetObjectIdCollection(hSession, out enumerator);
    }

    #endregion

    #region Polyline Interface Members

    /// <summary>
    /// This overload has no color, style or width, and the overload below passes those three
    /// integers to Polyline.Create as well.
    /// </summary>
    public long Polyline_Create(int hSession, string name, string layer_name, string code_name, bool use3d)
    {
      return Polyline.Create(hSession, name, layer_name, code_name, use3d);
    }

    public long Polyline_Create(int hSession, string name, string layer_name, string code_name, int color, int style, int width, bool use3d)
    {
      return Polyline.Create(hSession, name, layer_name, code_name, color, style, width, use3d);
    }

    public long Polyline_AddPoint(int hSession, long id, double n, double e, double h, double bulge)
    {
      // Adds one vertex with its bulge to the polyline named by id, and returns the long from
      // Polyline.AddPoint.
      return Polyline.AddPoint(hSession, id, n, e, h, bulge);
    }

    public void Polyline_SetColor(int hSession, long id, int color)
    {
      // The three setters each change a single property of an existing polyline identified by id,
      // one call per property.
      Polyline.SetColor(hSession, id, color);
    }

    public void Polyline_SetStyle(int hSession, long id, int style)
    {
      Polyline.SetStyle(hSession, id, style);
    }

    public void Polyline_SetWidth(int hSession, long id, int width)
    {
      Polyline.SetWidth(hSession, id, width);
    }

    public void Polyline_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      Polyline.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Polyline_Get(int hSession, long handle, out string name,
      out string layer_name, out int color, out int style, out int width, out bool is3d,
      out bool is_closed, out int point_count)
    {
      // Returns the polyline's summary, including point_count, and Polyline_GetPoint then reads
      // single vertices by point_id.
      Polyline.Get(hSession, handle, out name, out layer_name, out color,
        out style, out width, out is3d, out is_closed, out point_count);
    }

    public void Polyline_GetPoint(int hSession, long handle, int point_id, bool use3d,
      out double n, out double e, out double h, out double bulge)
    {
      // use3d is passed along with point_id, so the caller chooses it per vertex read, separately
      // from the polyline's is3d flag returned by Polyline_Get.
      Polyline.GetPoint(hSession, handle, point_id, use3d, out n, out e, out h, out bulge);
    }

    #endregion

    #region Arc Interface Members

    public long Arc_Create(int hSession, string name, string layer_name, string code_name,
      double n, double e, double h, double radius, double startAngle, double endAngle
      )
    {
      // Both arc overloads pass n, e, h, radius and the two angles in this order. The longer one
      // adds color, style and width.
      return Arc.Create(hSession, name, layer_name, code_name,
        n, e, h, radius, startAngle, endAngle);
    }

    public long Arc_Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h,
      double radius, double startAngle, double endAngle, int color, int style, int width)
    {
      return Arc.Create(hSession, name, layer_name, code_name, n, e, h, radius, startAngle, endAngle, color, style, width);
    }

    public void Arc_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      // Arc_Get returns the centre as center_n, center_e and center_h, and the start and end
      // angles come before the radius, unlike the order in Arc_Create.
      Arc.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Arc_Get(int hSession, long id, out string name,
      out string layer_name, out double center_n, out double center_e, out double center_h,
      out double start_angle, out double end_angle, out double radius,
      out int color, out int style, out int width)
    {
      Arc.Get(hSession, id, out name, out layer_name, out center_n, out center_e, out center_h,
        out start_angle, out end_angle, out radius, out color, out style, out width);
    }

    #endregion

    #region Circle Interface Members

    public long Circle_Create(int hSession, string name, string layer_name, string code_name,
      double n, double e, double h, double radius)
    {
      // This works like the arc overloads, with a single radius and no angles, and the longer
      // overload adds color, style and width.
      return Circle.Create(hSession, name, layer_name, code_name, n, e, h, radius);
    }

    public long Circle_Create(int hSession, string name, string layer_name, string code_name,
      double n, double e, double h, double radius, int color, int style, int width)
    {
      return Circle.Create(hSession, name, layer_name, code_name, n, e, h, radius, color, style, width);
    }

    public void Circle_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      Circle.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Circle_Get(int hSession, long id, out string name,
      out string layer_name, out double center_n, out double center_e, out double center_h,
      out double radius, out int color, out int style, out int width)
    {
      Circle.Get(hSession, id, out name, out layer_name, out center_n, out center_e, out center_h,
        out radius, out color, out style, out width);
    }

    #endregion

    #region Line Interface Members

    public void Line_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      // The Line region only reads lines: it offers a handle collection and Line_Get, but no
      // create member.
      Line.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Line_Get(int hSession, long id, out string name,
      out string layer_name, out double start_n, out double start_e, out double start_h,
      out double end_n, out double end_e, out double end_h,
      out int color, out int style, out int width)
    {
      Line.Get(hSession, id, out name, out layer_name, out start_n, out start_e, out start_h,
        out end_n, out end_e, out end_h, out color, out style, out width);
    }

    #endregion

    #region Layer Interface Members

    public long Layer_Create(int hSession, string name)
    {
      // Layer.Create with just a name creates or reuses the layer and sets none of its properties.
      return Layer.Create(hSession, name);

    }

    public long Layer_Create(int hSession, string name, int color, int line_style,
      int line_width, int point_symbol, int area_fill_style, int area_transparency)
    {
      // Layer.Create converts color from its Win32 form and width from pixels, and maps line_style
      // to a linetype, adding the linetype when the table lacks it.
      return Layer.Create(hSession, name, color, line_style, line_width, point_symbol,
        area_fill_style, area_transparency);
    }

    public void Layer_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      Layer.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Layer_Get(int hSession, long layer_id, out string name,
      out int color, out int line_style, out int line_width, out int point_symbol,
      out int area_fill_style, out int area_transparency, out bool is_hidden)
    {
      // layer_id is a handle like those from Layer_Create or Layer_GetObjectIdCollection.
      // Layer.Get fills only name, color and is_hidden, and the other four outs come back as zero.
      Layer.Get(hSession, layer_id, out name, out color,
        out line_style, out line_width, out point_symbol,
        out area_fill_style, out area_transparency, out is_hidden);
    }

    #endregion

    #region TinSurface Interface Members

    public long Surface_Create(int hSession, string name, string layer_name)
    {
      // Surface_Create has no code-name parameter, so String.Empty is passed for both trailing
      // arguments of TinSurface.Create.
      return TinSurface.Create(hSession, name, layer_name, String.Empty, String.Empty);
    }

    public void Surface_AddPoints(int hSession, long surface_id, string pt_number_first, string pt_number_last)
    {
      // Points are added to the surface by a first and a last point number given as strings, not
      // by coordinates.
      TinSurface.AddPoints(hSession, surface_id, pt_number_first, pt_number_last);
    }

    public void Surface_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      TinSurface.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Surface_Get(int hSession, long id, out string name, out string layer_name,
      out int vertex_count)
    {
      TinSurface.Get(hSession, id, out name, out layer_name, out vertex_count);
    }

    public void Surface_GetVertex(int hSession, long id, int vertex_id,
      out double n, out double e, out double h)
    {
      // Reads one vertex by vertex_id, with the count coming from Surface_Get. Surface_GetVertices
      // returns every vertex in one array.
      TinSurface.GetVertex(hSession, id, vertex_id, out n, out e, out h);
    }

    public TinSurfaceVertex[] Surface_GetVertices(int hSession, long id)
    {
      return TinSurface.GetVertices(hSession, id);
    }

    #endregion

    #region PolyFaceMesh Interface Members
    public long PolyFaceMesh_Create(int hSession, string layer_name)
    {
      // Creating a mesh takes only a layer name. Vertices and faces are then added through
      // separate calls that refer to the mesh by mesh_id.
      return PolyFaceMesh.Create(hSession, layer_name);
    }

    public long PolyFaceMesh_AddVertex(int hSession, long mesh_id,
       double n, double e, double h)
    {
      return PolyFaceMesh.AddVertex(hSession, mesh_id, n, e, h);
    }

    public long PolyFaceMesh_AddTriangle(int hSession, long mesh_id,
      short v0, short v1, short v2, short v3)
    {
      // Faces are given as four short vertex numbers rather than coordinates, and
      // PolyFaceMesh_GetFace returns them in the same four shorts.
      return PolyFaceMesh.AddTriangle(hSession, mesh_id, v0, v1, v2, v3);
    }

    public void PolyFaceMesh_GetObjectIdCollection(int hSession,
      out IEnumerator enumerator)
    {
      PolyFaceMesh.GetObjectIdCollection(hSession, out enumerator);
    }

    public void PolyFaceMesh_Get(int hSession, long mesh_id,
      out string name, out string layer_name, out int vertex_count, out int face_count,
      out int color)
    {
      PolyFaceMesh.Get(hSession, mesh_id, out name, out layer_name, out vertex_count,
        out face_count, out color);
    }

    public void PolyFaceMesh_GetVertex(int hSession, long mesh_id,
      int vertex_id, out double n, out double e, out double h)
    {
      PolyFaceMesh.GetVertex(hSession, mesh_id, vertex_id, out n, out e, out h);
    }

    public void PolyFaceMesh_GetFace(int hSession,
      long mesh_id, int face_id, out short v0, out short v1, out short v2, out short v3)
    {
      PolyFaceMesh.GetFace(hSession, mesh_id, face_id, out v0, out v1, out v2, out v3);
    }
    #endregion

    #region Face3D Interface Members
    public void Face3D_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      // The Face3D region only reads faces, and individual corners are addressed by a short
      // vertex_id.
      Face3D.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Face3D_Get(int hSession, long face_id, out string name,
      out string layer_name, out int color)
    {
      Face3D.Get(hSession, face_id, out name, out layer_name, out color);
    }

    public void Face3D_GetVertex(int hSession, long face_id, short vertex_id,
      out double n, out double e, out double h)
    {
      Face3D.GetVertex(hSession, face_id, vertex_id, out n, out e, out h);
    }
    #endregion
    #region Blocks Interface Members

    public long TopsurvPointBlock_Create(int hSession, string name, string layer_name,
      double n, double e, double h)
    {
      // The Topsurv point block takes a name, a layer and coordinates. The Carlson variant below
      // also takes a code name, an elevation string and a code record.
      return TopsurvPointBlock.Create(hSession, name, layer_name, n, e, h);
    }

    public long CarlsonPointBlock_Create(int hSession, string name, string layer_name, string code_name,
      double n, double e, double h,
      string elevation_string, string code_record)
    {
      return CarlsonPointBlock.Create(hSession, name, layer_name, code_name,
        n, e, h,
        elevation_string, code_record);
    }

    public void CarlsonPointBlock_CreateDefinitions(int hSession)
    {
      // Block definitions are created through this separate entry point, which takes only the
      // session.
      CarlsonPointBlock.CreateDefinitions(hSession);
    }

    #endregion

    #region AEccPoint Interface Members

    public long AeccPoint_Create(int hSession, string name, string layer_name,
      string description, double n, double e, double h)
    {
      // Both AeccPoint overloads take a description string, and the longer one adds color and
      // style, which the two setters below can also change later.
      return AeccPoint.Create(hSession, name, layer_name, description, n, e, h);
    }

    public long AeccPoint_Create(int hSession, string name, string layer_name,
      string description, double n, double e, double h,
      int color, int style)
    {
      return AeccPoint.Create(hSession, name, layer_name, description, n, e, h, color, style);
    }

    public void AeccPoint_SetColor(int hSession, long id, int color)
    {
      AeccPoint.SetColor(hSession, id, color);
    }

    public void AeccPoint_SetStyle(int hSession, long id, int style)
    {
      AeccPoint.SetStyle(hSession, id, style);
    }

    public string AeccPoint_GetPointNumberAsString(int hSession, long point_id)
    {
      // Returns the point number of the point identified by point_id as a string.
      return AeccPoint.GetPointNumberAsString(hSession, point_id);
    }

    public void AeccPoint_Get(int hSession, long handle, out string name,
      out string layer_name, out double n, out double e, out double h,
      out string raw_description)
    {
      // The description comes back through the raw_description out value.
      AeccPoint.Get(hSession, handle, out name, out layer_name, out n, out e, out h,
        out raw_description);
    }

    #endregion

    #region AEccPoint GetObjectIdCollection and Get Interface Members

    public void AeccPoint_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      AeccPoint.GetObjectIdCollection(hSession, out enumerator);
    }

    #endregion

    #region PointSymbol Interface Members

    public long PointSymbol_Create(int hSession, string name, string code_name,
      double n, double e, double h, int symbol_color, int symbol_type)
    {
      // Takes no layer name, unlike the other create members. It takes a code name plus a symbol
      // color and a symbol type integer.
      return PointSymbol.Create(hSession, name, code_name,
        n, e, h, symbol_color, symbol_type);
    }

    public void PointSymbol_CreateDefinitions(int hSession)
    {
      PointSymbol.CreateDefinitions(hSession);
    }

    #endregion

    #region PointStyle Interface Members

    public void PointStyle_CreateDefinitions(int hSession)
    {
      // PointStyle offers only a definition-creating entry point here, taking the session alone.
      PointStyle.CreateDefinitions(hSession);
    }

    #endregion

    #region Attributes Interface Members

    public long Attributes_CreateAttributeDefinition(int hSession, long hBlock, string attr_name, string tag_name, string attr_value, double n, double e, double h, string layer_name, int nAttr, bool bVisible)
    {
      // Takes the handle of a block and returns a long for the new attribute definition, with
      // visibility and nAttr passed through.
      return Attributes.CreateAttributeDefinition(hSession, hBlock, attr_name, tag_name, attr_value,
        n, e, h,
        layer_name, nAttr, bVisible);
    }

    public long Attributes_CreateAttribute(int hSession, long hBlockReference, long hAttributeDefinition, string attr_tag, string attr_value, double n, double e, double h)
    {
      // Takes a block reference handle and an attribute definition handle, such as the long
      // returned by Attributes_CreateAttributeDefinition, plus the tag, value and position.
      return Attributes.CreateAttribute(hSession, hBlockReference, hAttributeDefinition, attr_tag, attr_value, n, e, h);
    }
    #endregion

    #region TopsurvPolylineBlock Interface Members

    public long TopsurvPolylineBlock_Create(int hSession, string name,
      string layer_name, double n, double e, double h, bool use3d, out long hLine)
    {
      // Returns one long and also hands back a second one in hLine. The overload below adds color,
      // style and width before use3d.
      return TopsurvPolylineBlock.Create(hSession, name,
        layer_name, n, e, h, use3d, out hLine);
    }

    public long TopsurvPolylineBlock_Create(int hSession, string name,
      string layer_name, double n, double e, double h,
      int color, int style, int width, bool use3d, out long hLine)
    {
      return TopsurvPolylineBlock.Create(hSession, name,
        layer_name, n, e, h, color, style, width, use3d, out hLine);
    }

    #endregion

    #region TopsurvArcBlock Interface Members

    public long TopsurvArcBlock_Create(int hSession, string name, string layer_name,
      double n, double e, double h, double radius, double startAngle, double endAngle,
      int color, int style, int width, out long hLine)
    {
      // The arc and circle block members follow the same pattern: a return value plus hLine, with
      // color, style and width always required.
      return TopsurvArcBlock.Create(hSession, name, layer_name,
        n, e, h, radius, startAngle, endAngle, color, style, width, out hLine);
    }

    #endregion

    #region TopsurvCircleBlock Interface Members

    public long TopsurvCircleBlock_Create(int hSession, string name, string layer_name,
      double n, double e, double h, double radius, int color, int style, int width,
      out long hLine)
    {
      return TopsurvCircleBlock.Create(hSession, name, layer_name,
        n, e, h, radius, color, style, width, out hLine);
    }

    #endregion

    #region Text Interface Members

    public long Text_Write(int hSession, string layer_name, string text, double n, double e, double h,
      int nPos, int color)
    {
      // Writes a text at n, e, h with an integer position code nPos and a color integer.
      return Text.Write(hSession, layer_name, text, n, e, h, nPos, color);
    }

    public void Text_WriteInfoText(int hSession, string name, string elevation, string codestyle, string attributes,
      double n, double e, double h)
    {
      // Takes four separate strings for name, elevation, code style and attributes at one
      // position, all handed to Text.WriteInfoText.
      Text.WriteInfoText(hSession, name, elevation, codestyle, attributes, n, e, h);
    }

    #endregion

    #region Text GetObjectIdCollection and Get Interface Members

    public void Text_GetObjectIdCollection(int hSession, out IEnumerator enumerator)
    {
      Text.GetObjectIdCollection(hSession, out enumerator);
    }

    public void Text_Get(int hSession, long id, out string text, out string layer_name,
      out double n, out double e, out double h,
      out double text_height, out double rotation_angle,
      out int insertion_style,
      out int color)
    {
      // Text_Get returns height, rotation angle and insertion style along with position and color.
      Text.Get(hSession, id, out text, out layer_name, out n, out e, out h,
        out text_height, out rotation_angle, out insertion_style,
        out color);
    }

    #endregion

    #region Utility Interface Members

    public long Utility_GetBlockIdFromBlockReference(int hSession,
      long hBlockReference)
    {
      // Converts a block reference handle into the id of its block as a long.
      return Utility.GetBlockIdFromBlockReference(hSession, hBlockReference);
    }

    public int Utility_GetByLayerFlag32()
    {
      // The three flag getters take no session and return whatever integer Utility produces.
      return Utility.GetByLayerFlag32();
    }

    public int Utility_GetByCodeFlag32()
    {
      return Utility.GetByCodeFlag32();
    }

    public int Utility_GetByMask32()
    {
      return Utility.GetByMask32();
    }

    public void Utility_Regen(int hSession)
    {
      // Regen takes only the session and returns nothing.
      Utility.Regen(hSession);
    }

    #endregion
  }
}
