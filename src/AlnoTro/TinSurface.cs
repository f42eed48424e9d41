/*
 * Creates Civil 3D TIN surfaces through the COM interop API, adds points to them by point-number
 * range and reads surfaces back as vertex lists. Create gives a new surface a named style, which
 * is set up on first use, and turns on point and point-group definitions. AddPoints then attaches
 * a fresh point group to the surface and rebuilds it. GetObjectIdCollection clears
 * session.TinSurfaces and stores a snapshot of every TIN surface in the document's surface list.
 * It also stores one for every TIN surface inside block definitions referenced from model space,
 * transformed into place. Get, GetVertex and GetVertices read those snapshots by the returned
 * index until the next rebuild.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using System.Collections;
using WelneNix;
using SelvaRel;

using Autodesk.AutoCAD.Interop;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AECC.Interop;
using Autodesk.Aec.PropertyData.Interop;

namespace AlnoTro
{
    #region Definition of TinSurface class. Used with DLLImport in Native Code.

    /// <summary>
    /// Definition of TinSurface class
    /// </summary>
    public class TinSurface
    {
        #region Constructor

        /// <summary>
        /// Returns the new surface's handle, or 0 when the Civil application or its active database
        /// cannot be obtained. UseAddPoint and UsePointGroups are switched on so that later point
        /// groups from AddPoints feed the surface.
        /// </summary>
        public static long Create(Int32 hSession, string name, string layer_name, string description, string style)
        {
            AcadApplication app = Services.GetAcadInstance();
            AeccApplication aeccApp = (AeccApplication)app.GetInterfaceObject(Services.GetAeccApplicationString());

            if (aeccApp != null)
            {
                IAeccDocument doc = (IAeccDocument)aeccApp.ActiveDocument;
                IAeccDatabase database = (IAeccDatabase)aeccApp.ActiveDocument.Database;

                if (database != null)
                {
                    AeccTinCreationData createData = new AeccTinCreationData();
                    createData.Name = name;
                    createData.Layer = layer_name;
                    createData.BaseLayer = layer_name;
                    createData.Description = description;
                    createData.Style = GetOrCreateSelvatroSurfaceStyle(doc);

                    AeccTinSurface surface = doc.Surfaces.AddTinSurface(createData);
                    surface.DefinitionProperties.UseAddPoint = true;
                    surface.DefinitionProperties.UsePointGroups = true;

                    return AeccDatabaseServices.ObjectIdToHandle(surface.ObjectID);
                }
            }

            return 0;
        }

        /// <summary>
        /// surface_id is a handle as returned by Create. Each call creates a new document point
        /// group with a GUID name. Its query includes the number range "first-last", so for example
        /// first "100" and last "250" give "100-250". The group's point count is written to the
        /// command line, and the group is attached to the surface, which is then rebuilt with
        /// Update.
        /// </summary>
        public static void AddPoints(Int32 hSession, long surface_id, string pt_number_first, string pt_number_last)
        {
            AcadApplication app = Services.GetAcadInstance();
            AeccApplication aeccApp = (AeccApplication)app.GetInterfaceObject(Services.GetAeccApplicationString());

            if (aeccApp != null)
            {
                IAeccDocument doc = (IAeccDocument)aeccApp.ActiveDocument;
                IAeccDatabase database = (IAeccDatabase)aeccApp.ActiveDocument.Database;

                if (database != null)
                {
                    long objId = AeccDatabaseServices.HandleToObjectId(surface_id); 
                    AeccTinSurface surface = (AeccTinSurface)database.ObjectIdToObject(objId);

                    // A null result from the handle lookup ends the call without creating a group.
                    if (surface != null)
                    {
                        string pointGroupName = GetNewPointGroupName();
                        AeccPointGroup newGroup = doc.PointGroups.Add(pointGroupName);
                        string strNumber = pt_number_first + "-" + pt_number_last;
                        newGroup.QueryBuilder.IncludeNumbers = strNumber;

                        Civil3DSession civ3dsession = Civil3DSessions.GetSession(hSession);
                        Document acdoc = civ3dsession.CurrentDocument;
                        Editor ed = acdoc.Editor;
                        
                        ed.WriteMessage("AddPoints, group name = " + newGroup.Name + ", num of points= " + newGroup.PointCount.ToString());

                        surface.PointGroups.Add(newGroup);
                        surface.Update();
                    }
                }
            }
            
        }

        /// <summary>
        /// A new GUID string per call keeps each point group name distinct from earlier ones.
        /// </summary>
        public static string GetNewPointGroupName()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The lookup by name is used as an existence test: any exception from the indexer is taken
        /// as a missing style. The style is then added with triangles and the boundary shown in
        /// plan, and contours, points, grid, direction, elevation, slope, slope arrows and
        /// watershed hidden. The name is returned rather than the object, because the creation data
        /// takes a style name.
        /// </summary>
        public static string GetOrCreateSelvatroSurfaceStyle(IAeccDocument oAeccDoc)
        {
            string styleName = "Selvatro Surface Style";
            AeccSurfaceStyle surfaceStyle;

            try
            {
                surfaceStyle = oAeccDoc.SurfaceStyles[styleName];
            }
            catch
            {
                surfaceStyle = oAeccDoc.SurfaceStyles.Add(styleName);

                surfaceStyle.TriangleStyle.DisplayStylePlan.Visible = true;
                surfaceStyle.BoundaryStyle.DisplayExteriorBoundaries = false;
                surfaceStyle.BoundaryStyle.DisplayStylePlan.Visible = true;
                surfaceStyle.BoundaryStyle.DisplayInteriorBoundaries = false;
                surfaceStyle.ContourStyle.MajorContourDisplayStylePlan.Visible = false;
                surfaceStyle.ContourStyle.MinorContourDisplayStylePlan.Visible = false;
                surfaceStyle.ContourStyle.UserContourDisplayStylePlan.Visible = false;
                surfaceStyle.PointStyle.DisplayStylePlan.Visible = false;
                surfaceStyle.GridStyle.DisplayStylePlan.Visible = false;
                surfaceStyle.DirectionStyle.DisplayStylePlan.Visible = false;
                surfaceStyle.ElevationStyle.DisplayStylePlan.Visible = false;
                surfaceStyle.SlopeStyle.DisplayStylePlan.Visible = false;
                surfaceStyle.SlopeArrowStyle.DisplayStylePlan.Visible = false;
                surfaceStyle.WatershedStyle.DisplayStylePlan.Visible = false;
            }

            return styleName;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The two passes sit in separate try blocks, so a failure in the first pass still lets the
        /// block scan run. Exceptions are swallowed, and the enumerator then holds whatever indices
        /// were collected before the failure.
        /// </summary>
        public static void GetObjectIdCollection(Int32 hSession, out IEnumerator enumerator)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            ArrayList list = new ArrayList();

            session.TinSurfaces.Clear();
            
            // Gets a list of all surfaces of the document
            try
            {
                AeccApplication app = session.CurrentAeccApplication;
                IAeccDocument doc = (IAeccDocument)app.ActiveDocument;
                AeccSurfaces surfaces = doc.Surfaces;
                if (surfaces != null)
                {
                    foreach (AeccSurface surface in surfaces)
                    {
                        if (surface is AeccTinSurface)
                        {
                            AeccTinSurface tinSurface = surface as AeccTinSurface;
                            // Surfaces in the document list are stored as they are, with the
                            // identity transform.
                            long index = session.TinSurfaces.Add(tinSurface, Matrix3d.Identity);
                            list.Add(index);
                        }
                    }
                }
            }
            catch { }

            //TIN surfaces exist as Surfaces and as referenced blocks within the Block Table. This code snippet
            //locates referenced TIN surfacies and adds them to the list
            try
            {

                AeccApplication app = session.CurrentAeccApplication;
                IAeccDocument doc = (IAeccDocument)app.ActiveDocument;
                AcadBlocks aeccBlocks = doc.Blocks;
                AcadModelSpace ms = doc.ModelSpace;

                foreach (AcadEntity entity in ms)
                {
                    if (entity is AcadBlockReference)
                    {
                        AcadBlockReference br = entity as AcadBlockReference;
                        // The block definition is looked up by the reference's name. Only its
                        // direct contents are checked; block references nested inside it are not
                        // descended into.
                        AcadBlock aeccBlock = aeccBlocks.Item(br.Name);
                        foreach (object surface in aeccBlock)
                        {
                            if (surface is AeccTinSurface)
                            {
                                AeccTinSurface tinSurface = surface as AeccTinSurface;
                                // The matrix from GetTransformMatrix for this reference and block
                                // is applied to every vertex of the snapshot.
                                Matrix3d bm = WelneNix.AeccDatabaseServices.GetTransformMatrix(br, aeccBlock);
                                long index = session.TinSurfaces.Add(tinSurface, bm);
                                list.Add(index);
                            }
                        }
                    }
                }

            }
            catch { }

            enumerator = list.GetEnumerator();
        }

        /// <summary>
        /// vertex_count is the number of x,y,z triples read from OutputTriangles when the snapshot
        /// was taken.
        /// </summary>
        public static void Get(Int32 hSession, Int64 id, out string name, out string layer_name, out int vertex_count)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            InternalRepresentation representation = session.TinSurfaces.Get(id);

            name = representation.Name;
            layer_name = representation.Layer;
            vertex_count = representation.Vertices.Count;
        }

        /// <summary>
        /// n is taken from Y, e from X and h from Z, the same mapping the Text file uses. vertex_id
        /// indexes the list directly, so an out-of-range value throws.
        /// </summary>
        public static void GetVertex(Int32 hSession, Int64 handle, Int32 vertex_id, out double n, out double e, out double h)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            InternalRepresentation representation = session.TinSurfaces.Get(handle);

            InternalRepresentation.Vertex vertex = representation.Vertices[vertex_id];
            n = vertex.Position.Y;
            e = vertex.Position.X;
            h = vertex.Position.Z;
        }

        /// <summary>
        /// The snapshot lookup is outside the try, so an invalid handle throws to the caller. Any
        /// exception while filling the array returns null instead of a partly filled array.
        /// </summary>
        public static TinSurfaceVertex[] GetVertices(Int32 hSession, Int64 handle)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);

            InternalRepresentation representation = session.TinSurfaces.Get(handle);

            try
            {
                TinSurfaceVertex[] vertices = new TinSurfaceVertex[representation.Vertices.Count];
                int index = 0;
                foreach (InternalRepresentation.Vertex vertex in representation.Vertices)
                {
                    vertices[index].X = vertex.Position.X;
                    vertices[index].Y = vertex.Position.Y;
                    vertices[index].Z = vertex.Position.Z;
                    index++;
                }

                return vertices;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Local Types

        internal class InternalRepresentation
        {
            #region Nested Types

            public class Vertex
            {
                public Vertex(Autodesk.AutoCAD.Geometry.Point3d point)
                {
                    m_Position = new CoordPoint(point);
                }

                public CoordPoint Position { get { return m_Position; } }

                CoordPoint m_Position;
            }
            
            #endregion

            #region Constructor

            /// <summary>
            /// Vertices are built from the flat OutputTriangles array: index cycles 0, 1, 2 to
            /// collect x, y and z. On reaching 3 it builds a point, transforms it, stores it and
            /// resets. Example: [1,2,3,4,5,6,7] gives (1,2,3) and (4,5,6), and the trailing 7 is
            /// dropped. If the value is not an array, the vertex list stays empty.
            /// </summary>
            public InternalRepresentation(AeccTinSurface surface, Matrix3d transform)
            {
                m_Vertices = new List<TinSurface.InternalRepresentation.Vertex>();

                m_Name = surface.Name;
                m_LayerName = surface.Layer;
                object o = surface.OutputTriangles;
                if (o is System.Array)
                {
                    System.Array a = o as System.Array;

                    int index = 0;
                    double x = 0;
                    double y = 0;
                    double z = 0;
                    foreach (double item in a)
                    {
                        switch (index)
                        {
                            case 0:
                                {
                                    x = item;
                                    break;
                                }

                            case 1:
                                {
                                    y = item;
                                    break;
                                }

                            case 2:
                                {
                                    z = item;
                                    break;
                                }
                        }

                        index++;
                        if (index == 3)
                        {
                            index = 0;

                            Point3d point = new Point3d(x, y, z);
                            Vertex vertex = new Vertex(point.TransformBy(transform));

                            m_Vertices.Add(vertex);
                        }
                    }
                }

                // Only the color is read from the surface; Style and Width are always 0 in these
                // snapshots.
                m_Color = Conversions.ConvertFromAcadAcCmColor(surface.TrueColor);
                m_Style = 0;
                m_Width = 0;
            }

            #endregion

            #region Public Properties

            public string Name { get { return m_Name; } }
            public string Layer { get { return m_LayerName; } }
            public List<Vertex> Vertices { get { return m_Vertices; } }
            public int Color { get { return m_Color; } }
            public int Style { get { return m_Style; } }
            public int Width { get { return m_Width; } }

            #endregion

            #region Private Attributes

            string m_Name;
            string m_LayerName;
            List<TinSurface.InternalRepresentation.Vertex> m_Vertices;
            int m_Color;
            int m_Style;
            int m_Width;

            #endregion
        }

        internal class InternalCollection
        {
            #region Constructors

            public InternalCollection()
            {
                m_Container = new List<TinSurface.InternalRepresentation>();
            }

            #endregion

            #region Public Methods

            public void Clear()
            {
                m_Container.Clear();
            }

            /// <summary>
            /// Returns the count before adding, which is the index Get later takes: 0 for the first
            /// surface after Clear.
            /// </summary>
            public long Add(AeccTinSurface surface, Matrix3d transform)
            {
                InternalRepresentation rep = new InternalRepresentation(surface, transform);
                long index = m_Container.Count;
                m_Container.Add(rep);

                return index;
            }

            public InternalRepresentation Get(Int64 index)
            {
                return m_Container[(int)index];
            }

            #endregion

            #region Private Attributes

            List<TinSurface.InternalRepresentation> m_Container;

            #endregion
        }

        #endregion
    }

    #endregion
}
