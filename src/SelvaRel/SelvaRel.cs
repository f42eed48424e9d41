/*
 * Defines the COM-visible contract through which an outside client works with drawings. It covers
 * application queries, sessions on a named document, LandXML exchange, settings, and the creation
 * and reading of points, polylines, arcs, circles, lines, layers, surfaces, meshes, faces, blocks
 * and text. OpenSession returns an int handle, and most of the other methods take it as hSession.
 * Entities are identified by long ids, which create methods return and getters take back. Id
 * collections come back as IEnumerator out parameters, and surface vertices can also come back as
 * a single TinSurfaceVertex array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.UiLand;

namespace SelvaRel
{
    // =================================================================================================
    //  INTERFACES
    // =================================================================================================

    [ComVisible(true)]
    [Guid("F2BC1982-3798-4DC6-A744-3C2224996766")]
    public interface ISelvatroToCivil3DApplication
    {
        /// <summary>
        /// None of the Application methods takes a session handle.
        /// </summary>
        void Application_ZoomExtents();
        bool Application_Initialize();
        int Application_GetDrawingsCount();
        /// <summary>
        /// Results come back through out parameters, which COM clients see as by-reference
        /// arguments.
        /// </summary>
        void Application_GetDrawingName(int iDrawing, out string sName, out bool bCurrent);
        bool Application_HasDrawing(string sName);
        void Application_IsAcadApplicationActive(out bool bActive, out bool bAeccSupport);
        void Application_SetTopmost();
        /// <summary>
        /// The handle is returned as a 64-bit long.
        /// </summary>
        long Application_GetWindowHandle();
    }

    /// <summary>
    /// Each interface GUID is the id that COM clients bind to, so changing a GUID or reordering the
    /// methods breaks existing clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("FDAAF924-2BE2-4593-ABCF-D9405916BB4B")]
    public interface ISelvatroToCivil3DConnectExchange
    {
        /// <summary>
        /// Export and import both take the session handle.
        /// </summary>
        void Exchange_ExportLandXML(int hSession, string sFileName);
        void Exchange_ImportLandXML(int hSession, string sFileName);
    }

    [ComVisible(true)]
    [Guid("F0195752-DA87-4989-8325-BD66736C1678")]
    public interface ISelvatroToCivil3DConnectSession
    {
        /// <summary>
        /// OpenSession turns a document name into the int handle that the other calls take, and
        /// CloseSession takes that handle back. The lock and transaction calls come as open/close
        /// pairs keyed by the same handle.
        /// </summary>
        int OpenSession(string documentName);
        void CloseSession(int hSession);
        void OpenDocumentLock(int hSession);
        void CloseDocumentLock(int hSession);
        void OpenTransaction(int hSession);
        void CloseTransaction(int hSession);
    }

    [ComVisible(true)]
    [Guid("ADB8F735-EDC3-4305-98A8-FB73D363DA87")]
    public interface ISelvatroToCivil3DImportExportPlugin
    {
        /// <summary>
        /// Coordinates go in n, e, h order throughout this interface. Each create method returns a
        /// long id, which the matching Get, Set and Add methods take back.
        /// </summary>
        long Point_Create(int hSession, string layer_name, double n, double e, double h);
        void Point_Get(int hSession, long handle, out string name, out string layer_name, out double n, out double e, out double h, out int color);
        /// <summary>
        /// Id collections come back as an out IEnumerator, which interop exposes to COM clients as
        /// an IEnumVARIANT. The caller walks it to get each id for the Get methods.
        /// </summary>
        void Point_GetObjectIdCollection(int hSession, out IEnumerator enumerator);

        long Polyline_Create(int hSession, string name, string layer_name, string code_name, bool use3d);
        /// <summary>
        /// The overloads differ only in the extra color, style and width. COM has no overloading,
        /// so each overload reaches COM clients under its own exported name.
        /// </summary>
        long Polyline_Create(int hSession, string name, string layer_name, string code_name, int color, int style, int width, bool use3d);
        /// <summary>
        /// Each vertex carries a bulge alongside its coordinates. In the AutoCAD polyline
        /// convention, a bulge of 0 means a straight segment.
        /// </summary>
        long Polyline_AddPoint(int hSession, long id, double n, double e, double h, double bulge);
        void Polyline_SetColor(int hSession, long id, int color);
        void Polyline_SetStyle(int hSession, long id, int style);
        void Polyline_SetWidth(int hSession, long id, int width);
        void Polyline_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Polyline_Get(int hSession, long handle, out string name, out string layer_name, out int color, out int style, out int width, out bool is3d, out bool isClosed, out int point_count);
        /// <summary>
        /// is3d is an input here, while Polyline_Get returns it as an output.
        /// </summary>
        void Polyline_GetPoint(int hSession, long handle, int point_id, bool is3d, out double n, out double e, out double h, out double bulge);

        long Arc_Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h, double radius, double startAngle, double endAngle);
        long Arc_Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h, double radius, double startAngle, double endAngle, int color, int style, int width);
        void Arc_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Arc_Get(int hSession, long id, out string name, out string layer_name, out double center_n, out double center_e, out double center_h, out double start_angle, out double end_angle, out double radius, out int color, out int style, out int width);

        long Circle_Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h, double radius);
        long Circle_Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h, double radius, int color, int style, int width);
        void Circle_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Circle_Get(int hSession, long id, out string name, out string layer_name, out double center_n, out double center_e, out double center_h, out double radius, out int color, out int style, out int width);

        void Line_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Line_Get(int hSession, long id, out string name, out string layer_name, out double start_n, out double start_e, out double start_h, out double end_n, out double end_e, out double end_h, out int color, out int style, out int width);

        /// <summary>
        /// The longer Layer_Create overload sets all display properties in one call. Layer_Get
        /// returns them in the same order, followed by is_hidden.
        /// </summary>
        long Layer_Create(int hSession, string name);
        long Layer_Create(int hSession, string name, int color, int line_style, int line_width, int point_symbol, int area_fill_style, int area_transparency);
        void Layer_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Layer_Get(int hSession, long layer_id, out string name, out int color, out int line_style, out int line_width, out int point_symbol, out int area_fill_style, out int area_transparency, out bool is_hidden);

        long Surface_Create(int hSession, string name, string layer_name);
        /// <summary>
        /// Points are added by a first and last point number, passed as strings rather than as
        /// coordinates.
        /// </summary>
        void Surface_AddPoints(int hSession, long surface_id, string pt_number_first, string pt_number_last);
        void Surface_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Surface_Get(int hSession, long face_id, out string name, out string layer_name, out int vertex_count);
        /// <summary>
        /// Vertices can be read one at a time by index, using the count that Surface_Get reports,
        /// or all at once with Surface_GetVertices.
        /// </summary>
        void Surface_GetVertex(int hSession, long face_id, int vertex_id, out double n, out double e, out double h);
        TinSurfaceVertex[] Surface_GetVertices(int hSession, long id);

        long PolyFaceMesh_Create(int hSession, string layer_name);
        long PolyFaceMesh_AddVertex(int hSession, long mesh_id, double n, double e, double h);
        /// <summary>
        /// Vertex indices are shorts, so only indices up to 32767 can be passed. Each face takes
        /// four indices, and PolyFaceMesh_GetFace returns the same four.
        /// </summary>
        long PolyFaceMesh_AddTriangle(int hSession, long mesh_id, short v0, short v1, short v2, short v3);
        void PolyFaceMesh_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void PolyFaceMesh_Get(int hSession, long mesh_id, out string name, out string layer_name, out int vertex_count, out int face_count, out int color);
        void PolyFaceMesh_GetVertex(int hSession, long mesh_id, int vertex_id, out double n, out double e, out double h);
        void PolyFaceMesh_GetFace(int hSession, long mesh_id, int face_id, out short v0, out short v1, out short v2, out short v3);

        void Face3D_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Face3D_Get(int hSession, long face_id, out string name, out string layer_name, out int color);
        /// <summary>
        /// This method takes its vertex index as a short, unlike the int indices of the surface and
        /// mesh getters.
        /// </summary>
        void Face3D_GetVertex(int hSession, long face_id, short vertex_id, out double n, out double e, out double h);

        long TopsurvPointBlock_Create(int hSession, string name, string layer_name, double n, double e, double h);
        long CarlsonPointBlock_Create(int hSession, string name, string layer_name, string code_name, double n, double e, double h, string elevation_string, string code_record);
        void CarlsonPointBlock_CreateDefinitions(int hSession);
        long AeccPoint_Create(int hSession, string name, string layer_name, string description, double n, double e, double h);
        long AeccPoint_Create(int hSession, string name, string layer_name, string description, double n, double e, double h, int color, int style);
        void AeccPoint_SetColor(int hSession, long id, int color);
        void AeccPoint_SetStyle(int hSession, long id, int style);
        /// <summary>
        /// The point number comes back as a string, the same form that Surface_AddPoints takes for
        /// its first and last numbers.
        /// </summary>
        string AeccPoint_GetPointNumberAsString(int hSession, long point_id);
        void AeccPoint_Get(int hSession, long handle, out string name, out string layer_name, out double n, out double e, out double h, out string raw_description);
        void AeccPoint_GetObjectIdCollection(int hSession, out IEnumerator enumerator);

        /// <summary>
        /// A definition is created against a block id, but an attribute needs the id of an existing
        /// definition. So Attributes_CreateAttributeDefinition must run first, and its returned id
        /// is passed to Attributes_CreateAttribute.
        /// </summary>
        long Attributes_CreateAttributeDefinition(int hSession, long hBlock, string attr_name, string tag_name, string attr_value, double n, double e, double h, string layer_name, int nAttr, bool bVisible);
        long Attributes_CreateAttribute(int hSession, long hBlockReference, long hAttributeDefinition, string attr_tag, string attr_value, double n, double e, double h);

        long PointSymbol_Create(int hSession, string name, string code_name, double n, double e, double h, int symbol_color, int symbol_type);
        void PointSymbol_CreateDefinitions(int hSession);
        void PointStyle_CreateDefinitions(int hSession);

        /// <summary>
        /// These block creators return the block id and hand back a second id through hLine, so one
        /// call yields two ids.
        /// </summary>
        long TopsurvPolylineBlock_Create(int hSession, string name, string layer_name, double n, double e, double h, bool use3d, out long hLine);
        long TopsurvPolylineBlock_Create(int hSession, string name, string layer_name, double n, double e, double h, int color, int style, int width, bool use3d, out long hLine);
        long TopsurvArcBlock_Create(int hSession, string name, string layer_name, double n, double e, double h, double radius, double startAngle, double endAngle, int color, int style, int width, out long hLine);
        long TopsurvCircleBlock_Create(int hSession, string name, string layer_name, double n, double e, double h, double radius, int color, int style, int width, out long hLine);

        /// <summary>
        /// nPos is a plain int rather than an enum, so the interface puts no limit on its range.
        /// </summary>
        long Text_Write(int hSession, string layer_name, string text, double n, double e, double h, int nPos, int color);
        void Text_WriteInfoText(int hSession, string name, string elevation, string codestyle, string attributes, double n, double e, double h);
        void Text_GetObjectIdCollection(int hSession, out IEnumerator enumerator);
        void Text_Get(int hSession, long id, out string text, out string layer_name, out double n, out double e, out double h, out double text_height, out double rotation_angle, out int insertion_style, out int color);

        /// <summary>
        /// Maps a block reference id to the id of its block, which is the form that
        /// Attributes_CreateAttributeDefinition takes as hBlock.
        /// </summary>
        long Utility_GetBlockIdFromBlockReference(int hSession, long hBlockReference);
        void Utility_Regen(int hSession);

        /// <summary>
        /// These three are the only import/export methods without a session handle, and each
        /// returns a 32-bit int.
        /// </summary>
        int Utility_GetByLayerFlag32();
        int Utility_GetByCodeFlag32();
        int Utility_GetByMask32();
    }

    [ComVisible(true)]
    [Guid("3181B600-E284-42d5-B0B3-60FDBB863169")]
    public interface ISelvatroToCivil3DSettings
    {
        /// <summary>
        /// Units travel as int codes in both directions, and the getters return them through out
        /// parameters.
        /// </summary>
        void Settings_SetDistanceUnits(int hSession, int units);
        void Settings_SetAngleUnits(int hSession, int units);
        void GlobalSettings_SetTextSize(int hSession, double text_size);
        void Settings_GetDistanceUnits(int hSession, out int units);
        void Settings_GetAngleUnits(int hSession, out int units);
    }

    // =================================================================================================
    //  STRUCTS
    // =================================================================================================

    [ComVisible(true)]
    [Guid("D38793BB-1700-4FC5-A1CA-3A191407573F")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct TinSurfaceVertex
    {
        /// <summary>
        /// Three 8-byte doubles are laid out in order with Pack = 1, so X sits at offset 0, Y at 8
        /// and Z at 16, for 24 bytes in all. The explicit R8 marshalling fixes each field's native
        /// type when Surface_GetVertices returns an array of these to COM clients.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public double X;
        [MarshalAs(UnmanagedType.R8)]
        public double Y;
        [MarshalAs(UnmanagedType.R8)]
        public double Z;
    }
}
