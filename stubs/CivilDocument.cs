// Stand-in for the Civil part of the CAD program (the host cannot be had here): the Civil view of
// a drawing with its COGO points, point and label styles, point groups, TIN surfaces, surface
// styles and corridors. COGO points and surfaces are entities of the drawing; surfaces are
// triangulated by NetTopologySuite's Delaunay builder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.Roadway;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Interop.Common
{
    public partial class AcadDocumentView : AeccDocument, AeccRoadwayDocument, IAeccDatabase
    {
        private readonly NamedList<AeccPointStyle> m_PointStyles = new NamedList<AeccPointStyle>(n => new AeccPointStyleStandIn(n));
        private readonly NamedList<AeccLabelStyle> m_LabelStyles = new NamedList<AeccLabelStyle>(n => new AeccLabelStyleStandIn(n));
        private readonly NamedList<AeccSurfaceStyle> m_SurfaceStyles = new NamedList<AeccSurfaceStyle>(n => new AeccSurfaceStyleStandIn(n));
        private readonly AeccSettingsStandIn m_Settings = new AeccSettingsStandIn();
        private AeccPointGroupsStandIn m_PointGroups;
        private readonly AeccCorridorsStandIn m_Corridors = new AeccCorridorsStandIn();

        public AeccPoints Points { get { return new AeccPointsStandIn(this); } }
        public AeccPointStyles PointStyles { get { return m_PointStyles; } }
        public AeccLabelStyles PointLabelStyles { get { return m_LabelStyles; } }
        public AeccSurfaceStyles SurfaceStyles { get { return m_SurfaceStyles; } }
        public AeccSettingsRoot Settings { get { return m_Settings; } }
        public AeccPointGroups PointGroups { get { return m_PointGroups ?? (m_PointGroups = new AeccPointGroupsStandIn(this)); } }
        public AeccSurfaces Surfaces { get { return new AeccSurfacesStandIn(this); } }
        public AeccCorridors Corridors { get { return m_Corridors; } }

        /// <summary>
        /// The object whose ObjectID (its handle) is given; an unknown one throws.
        /// </summary>
        public object ObjectIdToObject(long objectId) { return Drawing.GetObjectId(false, new Handle(objectId), 0).Target; }

        internal IEnumerable<T> InModelSpace<T>()
        {
            BlockTable bt = Table<BlockTable>(Drawing, Drawing.BlockTableId);
            return ((BlockTableRecord)bt[BlockTableRecord.ModelSpace].Target).Select(id => id.Target).OfType<T>();
        }

        internal ObjectId AppendToModelSpace(Entity entity)
        {
            BlockTable bt = Table<BlockTable>(Drawing, Drawing.BlockTableId);
            return ((BlockTableRecord)bt[BlockTableRecord.ModelSpace].Target).AppendEntity(entity);
        }

        internal int NextPointNumber()
        {
            return Drawing.Objects.OfType<AeccPointEntity>().Select(p => p.Number).DefaultIfEmpty(0).Max() + 1;
        }
    }
}

namespace Autodesk.AECC.Interop.Land
{
    using Autodesk.AutoCAD.Interop.Common;

    /// <summary>
    /// Items by name; Add throws for a name already there, the indexer for a missing one.
    /// </summary>
    public class NamedList<T> : AeccPointStyles, AeccLabelStyles, AeccSurfaceStyles
    {
        private readonly Func<string, T> m_Create;
        private readonly List<KeyValuePair<string, T>> m_Items = new List<KeyValuePair<string, T>>();

        internal NamedList(Func<string, T> create) { m_Create = create; }

        /// <summary>
        /// A missing name throws InvalidOperationException from First here, where the COM
        /// collection reports a missing item through a COMException.
        /// </summary>
        public T this[string name] { get { return m_Items.First(i => i.Key == name).Value; } }

        public T Add(string name)
        {
            if (m_Items.Any(i => i.Key == name))
                throw new ArgumentException("A style of this name exists: " + name);
            T item = m_Create(name);
            m_Items.Add(new KeyValuePair<string, T>(name, item));
            return item;
        }

        AeccPointStyle AeccPointStyles.Add(string name) { return (AeccPointStyle)Add(name); }
        AeccLabelStyle AeccLabelStyles.Add(string name) { return (AeccLabelStyle)Add(name); }
        AeccSurfaceStyle AeccSurfaceStyles.Add(string name) { return (AeccSurfaceStyle)Add(name); }
        /// <summary>
        /// These indexers cast the index to string, so a numeric index throws InvalidCastException
        /// in this stub, while the COM style collections accept a name or a numeric position.
        /// </summary>
        AeccSurfaceStyle AeccSurfaceStyles.this[object index] { get { return (AeccSurfaceStyle)this[(string)index]; } }
        AeccPointStyle AeccPointStyles.this[object index] { get { return (AeccPointStyle)this[(string)index]; } }
        AeccLabelStyle AeccLabelStyles.this[object index] { get { return (AeccLabelStyle)this[(string)index]; } }

        public IEnumerator GetEnumerator() { return m_Items.Select(i => i.Value).GetEnumerator(); }
    }

    public class AeccLabelPropertyStandIn<T> : AeccLabelProperty<T>
    {
        public T Value { get; set; }
    }

    public class AcadAcCmColorStandIn : AcadAcCmColor
    {
        public AcColorMethod ColorMethod { get; set; }
        public int Red { get; private set; }
        public int Green { get; private set; }
        public int Blue { get; private set; }

        public void SetRGB(int red, int green, int blue)
        {
            ColorMethod = AcColorMethod.acColorMethodByRGB;
            Red = red; Green = green; Blue = blue;
        }

        /// <summary>
        /// Any color that is not ByLayer becomes ByRGB here, and To turns every method but ByLayer
        /// into an RGB color, so index and ByBlock colors do not survive a round trip. AutoCAD's
        /// AcadAcCmColor keeps those color methods.
        /// </summary>
        internal static AcadAcCmColor From(Autodesk.AutoCAD.Colors.Color color)
        {
            AcadAcCmColorStandIn value = new AcadAcCmColorStandIn();
            value.SetRGB(color.ColorValue.R, color.ColorValue.G, color.ColorValue.B);
            if (color.IsByLayer)
                value.ColorMethod = AcColorMethod.acColorMethodByLayer;
            return value;
        }

        internal static Autodesk.AutoCAD.Colors.Color To(AcadAcCmColor value)
        {
            return value.ColorMethod == AcColorMethod.acColorMethodByLayer
                ? Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByLayer, 256)
                : Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.FromArgb(value.Red, value.Green, value.Blue));
        }
    }

    /// <summary>
    /// A COGO point: an entity of the drawing at (Easting, Northing, Elevation).
    /// </summary>
    public class AeccPointEntity : Entity, AeccPoint
    {
        public AeccPointEntity(double easting, double northing, double elevation)
        {
            Location = new Point3d(easting, northing, elevation);
            Name = Description = string.Empty;
        }

        public Point3d Location { get; set; }
        public long ObjectID { get { return HandleValue; } }
        public int Number { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// RawDescription simply mirrors Description in this stub, whereas Civil 3D keeps the raw
        /// description apart from the full description derived from it.
        /// </summary>
        public string RawDescription { get { return Description; } }
        public double Easting { get { return Location.X; } }
        public double Northing { get { return Location.Y; } }
        public double Elevation { get { return Location.Z; } }
        public AeccPointStyle Style { get; set; }
        public AeccLabelStyle LabelStyle { get; set; }

        public AcadAcCmColor TrueColor
        {
            get { return AcadAcCmColorStandIn.From(Color); }
            set { Color = AcadAcCmColorStandIn.To(value); }
        }
    }

    /// <summary>
    /// The COGO points in model space; Add places a new one there with the next free number.
    /// </summary>
    public class AeccPointsStandIn : AeccPoints
    {
        private readonly AcadDocumentView m_Document;

        internal AeccPointsStandIn(AcadDocumentView document) { m_Document = document; }

        public AeccPoint Add(object location)
        {
            double[] xyz = (double[])location;
            AeccPointEntity point = new AeccPointEntity(xyz[0], xyz[1], xyz[2]);
            point.Number = m_Document.NextPointNumber();
            m_Document.AppendToModelSpace(point);
            return point;
        }

        public IEnumerator GetEnumerator() { return m_Document.InModelSpace<AeccPoint>().GetEnumerator(); }
    }

    public class AeccPointStyleStandIn : AeccPointStyle
    {
        internal AeccPointStyleStandIn(string name) { Name = name; }
        public string Name { get; private set; }
        public AeccMarkerDisplayType MarkerType { get; set; }
        public string MarkerSymbolName { get; set; }
        public AeccMarkerSizeType MarkerSizeType { get; set; }
        public double MarkerSize { get; set; }
    }

    public class AeccSettingsStandIn : AeccSettingsRoot, AeccSettingsDrawing, AeccSettingsUnitZone
    {
        internal AeccSettingsStandIn() { DrawingScale = 1.0; }
        public AeccSettingsDrawing DrawingSettings { get { return this; } }
        public AeccSettingsUnitZone UnitZoneSettings { get { return this; } }
        public double DrawingScale { get; set; }
    }

    /// <summary>
    /// A label style starts with one text component showing the point name.
    /// </summary>
    public class AeccLabelStyleStandIn : AeccLabelStyle, AeccLabelStyleTextComponents
    {
        private readonly List<AeccLabelStyleTextComponent> m_Components = new List<AeccLabelStyleTextComponent>();

        internal AeccLabelStyleStandIn(string name)
        {
            Name = name;
            Add("Label").Contents.Value = "<[Name]>";
        }

        public string Name { get; private set; }
        public AeccLabelStyleTextComponents TextComponents { get { return this; } }
        public int Count { get { return m_Components.Count; } }

        public AeccLabelStyleTextComponent Add(string name)
        {
            AeccLabelStyleTextComponent component = new AeccLabelStyleTextComponentStandIn(name);
            m_Components.Add(component);
            return component;
        }

        public void Remove(object index) { m_Components.RemoveAt(Convert.ToInt32(index)); }

        public IEnumerator GetEnumerator() { return m_Components.GetEnumerator(); }
    }

    public class AeccLabelStyleTextComponentStandIn : AeccLabelStyleTextComponent, AeccLabelStyleTextBorder
    {
        internal AeccLabelStyleTextComponentStandIn(string name)
        {
            Name = name;
            Contents = new AeccLabelPropertyStandIn<string>();
            AnchorPoint = new AeccLabelPropertyStandIn<AeccAnchorLocationType>();
            Attachment = new AeccLabelPropertyStandIn<AeccTextAttachmentType>();
            Height = new AeccLabelPropertyStandIn<double>();
            Color = new AeccLabelPropertyStandIn<int>();
            Gap = new AeccLabelPropertyStandIn<double>();
        }

        public string Name { get; private set; }
        public AeccLabelProperty<string> Contents { get; private set; }
        public AeccLabelProperty<AeccAnchorLocationType> AnchorPoint { get; private set; }
        public AeccLabelProperty<AeccTextAttachmentType> Attachment { get; private set; }
        public AeccLabelProperty<double> Height { get; private set; }
        public AeccLabelProperty<int> Color { get; private set; }
        public AeccLabelStyleTextBorder BorderStyle { get { return this; } }
        public AeccLabelProperty<double> Gap { get; private set; }
    }

    public class AeccPointGroupsStandIn : AeccPointGroups
    {
        private readonly AcadDocumentView m_Document;
        private readonly List<AeccPointGroup> m_Groups = new List<AeccPointGroup>();

        internal AeccPointGroupsStandIn(AcadDocumentView document) { m_Document = document; }

        public AeccPointGroup Add(string name)
        {
            AeccPointGroup group = new AeccPointGroupStandIn(m_Document, name);
            m_Groups.Add(group);
            return group;
        }

        public IEnumerator GetEnumerator() { return m_Groups.GetEnumerator(); }
    }

    /// <summary>
    /// The COGO points whose numbers IncludeNumbers names: numbers and ranges such as "1,4,100-250".
    /// </summary>
    public class AeccPointGroupStandIn : AeccPointGroup, AeccPointGroupQueryBuilder
    {
        private readonly AcadDocumentView m_Document;

        internal AeccPointGroupStandIn(AcadDocumentView document, string name)
        {
            m_Document = document;
            Name = name;
            IncludeNumbers = string.Empty;
        }

        public string Name { get; private set; }
        public string IncludeNumbers { get; set; }
        public AeccPointGroupQueryBuilder QueryBuilder { get { return this; } }
        public int PointCount { get { return Points.Count(); } }

        public IEnumerable<AeccPoint> Points
        {
            get { return m_Document.InModelSpace<AeccPoint>().Where(p => Includes(p.Number)); }
        }

        private bool Includes(int number)
        {
            foreach (string part in IncludeNumbers.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] range = part.Split('-');
                int first = int.Parse(range[0].Trim());
                int last = int.Parse(range[range.Length - 1].Trim());
                if (number >= first && number <= last)
                    return true;
            }
            return false;
        }
    }

    public class AeccSurfacesStandIn : AeccSurfaces
    {
        private readonly AcadDocumentView m_Document;

        internal AeccSurfacesStandIn(AcadDocumentView document) { m_Document = document; }

        public AeccTinSurface AddTinSurface(AeccTinCreationData data)
        {
            // The surface's layer is made when the drawing lacks it.
            if (!((LayerTable)m_Document.Drawing.LayerTableId.Target).Has(data.Layer))
                m_Document.Layers.Add(data.Layer);
            AeccTinSurfaceEntity surface = new AeccTinSurfaceEntity(data);
            m_Document.AppendToModelSpace(surface);
            return surface;
        }

        public IEnumerator GetEnumerator() { return m_Document.InModelSpace<AeccSurface>().GetEnumerator(); }
    }

    /// <summary>
    /// A TIN surface entity; Update triangulates the points of its point groups.
    /// </summary>
    public class AeccTinSurfaceEntity : Entity, AeccTinSurface, AeccTinSurfaceDefinitionProperties, AeccSurfacePointGroups
    {
        private readonly List<AeccPointGroup> m_Groups = new List<AeccPointGroup>();
        private double[] m_Triangles = new double[0];

        public AeccTinSurfaceEntity(AeccTinCreationData data)
        {
            Name = data.Name;
            Description = data.Description;
            StyleName = data.Style;
            Layer = data.Layer;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public string StyleName { get; private set; }
        public long ObjectID { get { return HandleValue; } }
        public bool UseAddPoint { get; set; }
        public bool UsePointGroups { get; set; }
        public AeccTinSurfaceDefinitionProperties DefinitionProperties { get { return this; } }
        public AeccSurfacePointGroups PointGroups { get { return this; } }
        public AcadAcCmColor TrueColor { get { return AcadAcCmColorStandIn.From(Color); } }

        /// <summary>
        /// x, y, z of each corner, three corners a triangle.
        /// </summary>
        public object OutputTriangles { get { return m_Triangles; } }

        public void Add(AeccPointGroup group) { m_Groups.Add(group); }

        public IEnumerator GetEnumerator() { return m_Groups.GetEnumerator(); }

        /// <summary>
        /// Update here reads the points of the added groups regardless of UsePointGroups and
        /// UseAddPoint, and re-reads their current members each time. Triangle corners are matched
        /// back to the sites by X and Y to recover Z, so when two points share X and Y, the first
        /// one's elevation is used.
        /// </summary>
        public void Update()
        {
            var sites = m_Groups.OfType<AeccPointGroupStandIn>().SelectMany(g => g.Points)
                .Select(p => new NetTopologySuite.Geometries.CoordinateZ(p.Easting, p.Northing, p.Elevation)).ToList();
            var builder = new NetTopologySuite.Triangulate.DelaunayTriangulationBuilder();
            builder.SetSites(sites.ToArray());
            var triangles = builder.GetTriangles(new NetTopologySuite.Geometries.GeometryFactory());
            var corners = new List<double>();
            for (int i = 0; i < triangles.NumGeometries; i++)
            {
                foreach (var c in triangles.GetGeometryN(i).Coordinates.Take(3))
                {
                    var site = sites.First(s => s.X == c.X && s.Y == c.Y);
                    corners.AddRange(new[] { site.X, site.Y, site.Z });
                }
            }
            m_Triangles = corners.ToArray();
        }
    }

    public class AeccDisplayStyleStandIn : AeccDisplayStyle, AeccSurfaceBoundaryStyle
    {
        public bool Visible { get; set; }
        public AeccDisplayStyle DisplayStylePlan { get { return this; } }
        public bool DisplayExteriorBoundaries { get; set; }
        public bool DisplayInteriorBoundaries { get; set; }
    }

    public class AeccSurfaceContourStyleStandIn : AeccSurfaceContourStyle
    {
        public AeccDisplayStyle MajorContourDisplayStylePlan { get; } = new AeccDisplayStyleStandIn();
        public AeccDisplayStyle MinorContourDisplayStylePlan { get; } = new AeccDisplayStyleStandIn();
        public AeccDisplayStyle UserContourDisplayStylePlan { get; } = new AeccDisplayStyleStandIn();
    }

    /// <summary>
    /// A surface style; each sub-style has its own plan display.
    /// </summary>
    public class AeccSurfaceStyleStandIn : AeccSurfaceStyle
    {
        internal AeccSurfaceStyleStandIn(string name) { Name = name; }

        public string Name { get; private set; }
        public AeccSurfaceSubStyle TriangleStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceBoundaryStyle BoundaryStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceContourStyle ContourStyle { get; } = new AeccSurfaceContourStyleStandIn();
        public AeccSurfaceSubStyle PointStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceSubStyle GridStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceSubStyle DirectionStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceSubStyle ElevationStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceSubStyle SlopeStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceSubStyle SlopeArrowStyle { get; } = new AeccDisplayStyleStandIn();
        public AeccSurfaceSubStyle WatershedStyle { get; } = new AeccDisplayStyleStandIn();
    }
}

namespace Autodesk.AECC.Interop.Roadway
{
    /// <summary>
    /// The corridors of a drawing; the host's part adds them.
    /// </summary>
    public class AeccCorridorsStandIn : AeccCorridors
    {
        private readonly List<AeccCorridor> m_Corridors = new List<AeccCorridor>();

        public int Count { get { return m_Corridors.Count; } }

        public void Add(AeccCorridor corridor) { m_Corridors.Add(corridor); }

        public IEnumerator GetEnumerator() { return m_Corridors.GetEnumerator(); }
    }

    public class AeccCorridorStandIn : AeccCorridor
    {
        public AeccCorridorStandIn(string name) { Name = name; }
        public string Name { get; private set; }
        /// <summary>
        /// Baselines is always null in this stub, while Civil 3D gives the corridor's baseline
        /// collection, so code that walks baselines fails with a NullReferenceException here.
        /// </summary>
        public AeccBaselines Baselines { get { return null; } }
    }
}
