// Stand-in for the COM interfaces of the CAD program's Civil part (the host cannot be had here).
// The interfaces and enums that src/Autodesk/AECC/Interop/Land/AeccLandC3D2014.cs declares are
// not declared again. Types that the plug-in never names have plain names of our own.
using System.Collections;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AECC.Interop.Land
{
    /// <summary>
    /// One generic property interface stands for every label property value here. COM interop types
    /// cannot be generic, so the real library declares separate property interfaces per value type.
    /// </summary>
    public interface AeccLabelProperty<T>
    {
        T Value { get; set; }
    }

    public interface AeccPoints : IEnumerable
    {
        AeccPoint Add(object location);
    }

    public interface AeccPoint : AcadEntity
    {
        long ObjectID { get; }
        int Number { get; }
        string Name { get; set; }
        string Description { get; set; }
        string RawDescription { get; }
        string Layer { get; set; }
        double Easting { get; }
        double Northing { get; }
        double Elevation { get; }
        AeccPointStyle Style { get; set; }
        AeccLabelStyle LabelStyle { get; set; }
        AcadAcCmColor TrueColor { get; set; }
    }

    public interface AeccPointStyles : IEnumerable
    {
        AeccPointStyle this[object index] { get; }
        AeccPointStyle Add(string name);
    }

    public interface AeccPointStyle
    {
        string Name { get; }
        AeccMarkerDisplayType MarkerType { get; set; }
        string MarkerSymbolName { get; set; }
        AeccMarkerSizeType MarkerSizeType { get; set; }
        double MarkerSize { get; set; }
    }

    public interface AeccSettingsRoot
    {
        AeccSettingsDrawing DrawingSettings { get; }
    }

    public interface AeccSettingsDrawing
    {
        AeccSettingsUnitZone UnitZoneSettings { get; }
    }

    public interface AeccSettingsUnitZone
    {
        double DrawingScale { get; set; }
    }

    public interface AeccLabelStyles : IEnumerable
    {
        AeccLabelStyle this[object index] { get; }
        AeccLabelStyle Add(string name);
    }

    public interface AeccLabelStyle
    {
        string Name { get; }
        AeccLabelStyleTextComponents TextComponents { get; }
    }

    public interface AeccLabelStyleTextComponents : IEnumerable
    {
        int Count { get; }
        AeccLabelStyleTextComponent Add(string name);
        void Remove(object index);
    }

    public interface AeccLabelStyleTextComponent
    {
        string Name { get; }
        AeccLabelProperty<string> Contents { get; }
        AeccLabelProperty<AeccAnchorLocationType> AnchorPoint { get; }
        AeccLabelProperty<AeccTextAttachmentType> Attachment { get; }
        AeccLabelProperty<double> Height { get; }
        AeccLabelProperty<int> Color { get; }
        AeccLabelStyleTextBorder BorderStyle { get; }
    }

    public interface AeccLabelStyleTextBorder
    {
        AeccLabelProperty<double> Gap { get; }
    }

    public interface AeccSurfaces : IEnumerable
    {
        AeccTinSurface AddTinSurface(AeccTinCreationData data);
    }

    public interface AeccSurface : AcadEntity
    {
        string Name { get; }
        string Layer { get; }
    }

    public interface AeccTinSurface : AeccSurface
    {
        long ObjectID { get; }
        string Description { get; }
        string StyleName { get; }
        AeccTinSurfaceDefinitionProperties DefinitionProperties { get; }
        AeccSurfacePointGroups PointGroups { get; }
        object OutputTriangles { get; }
        AcadAcCmColor TrueColor { get; }
        void Update();
    }

    public interface AeccTinSurfaceDefinitionProperties
    {
        bool UseAddPoint { get; set; }
        bool UsePointGroups { get; set; }
    }

    public interface AeccSurfacePointGroups : IEnumerable
    {
        void Add(AeccPointGroup group);
    }

    public class AeccTinCreationData
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Layer { get; set; }
        public string BaseLayer { get; set; }
        public string Style { get; set; }
    }

    public interface AeccPointGroups : IEnumerable
    {
        AeccPointGroup Add(string name);
    }

    public interface AeccPointGroup
    {
        string Name { get; }
        int PointCount { get; }
        AeccPointGroupQueryBuilder QueryBuilder { get; }
    }

    public interface AeccPointGroupQueryBuilder
    {
        string IncludeNumbers { get; set; }
    }

    public interface AeccSurfaceStyles : IEnumerable
    {
        AeccSurfaceStyle this[object index] { get; }
        AeccSurfaceStyle Add(string name);
    }

    public interface AeccSurfaceStyle
    {
        string Name { get; }
        AeccSurfaceSubStyle TriangleStyle { get; }
        AeccSurfaceBoundaryStyle BoundaryStyle { get; }
        AeccSurfaceContourStyle ContourStyle { get; }
        AeccSurfaceSubStyle PointStyle { get; }
        AeccSurfaceSubStyle GridStyle { get; }
        AeccSurfaceSubStyle DirectionStyle { get; }
        AeccSurfaceSubStyle ElevationStyle { get; }
        AeccSurfaceSubStyle SlopeStyle { get; }
        AeccSurfaceSubStyle SlopeArrowStyle { get; }
        AeccSurfaceSubStyle WatershedStyle { get; }
    }

    public interface AeccDisplayStyle
    {
        bool Visible { get; set; }
    }

    public interface AeccSurfaceSubStyle
    {
        AeccDisplayStyle DisplayStylePlan { get; }
    }

    public interface AeccSurfaceBoundaryStyle : AeccSurfaceSubStyle
    {
        bool DisplayExteriorBoundaries { get; set; }
        bool DisplayInteriorBoundaries { get; set; }
    }

    public interface AeccSurfaceContourStyle
    {
        AeccDisplayStyle MajorContourDisplayStylePlan { get; }
        AeccDisplayStyle MinorContourDisplayStylePlan { get; }
        AeccDisplayStyle UserContourDisplayStylePlan { get; }
    }

    public interface AeccAlignment
    {
        AeccAlignmentEntities Entities { get; }
    }

    public interface AeccAlignmentEntities : IEnumerable { }

    public interface AeccAlignmentEntity
    {
        AeccAlignmentEntityType Type { get; }
    }

    public interface AeccAlignmentStretch : AeccAlignmentEntity
    {
        double StartingStation { get; }
        double EndingStation { get; }
        double Length { get; }
    }

    public interface AeccAlignmentTangent : AeccAlignmentStretch { }

    public interface AeccAlignmentArc : AeccAlignmentStretch { }

    public interface AeccAlignmentSpiral : AeccAlignmentStretch { }

    public interface AeccProfile
    {
        AeccProfileEntities Entities { get; }
    }

    public interface AeccProfileEntities : IEnumerable { }

    public interface IAeccProfileCurve { }
}

namespace Autodesk.AECC.Interop.UiLand
{
    public interface AeccApplication
    {
        AcadDocument ActiveDocument { get; }
        void ZoomExtents();
    }

    public interface AeccDocument : IAeccDocument { }
}

namespace Autodesk.AECC.Interop.Roadway
{
    public interface AeccCorridors : IEnumerable
    {
        int Count { get; }
    }

    public interface AeccCorridor
    {
        string Name { get; }
        AeccBaselines Baselines { get; }
    }

    public interface AeccBaselines : IEnumerable
    {
        int Count { get; }
    }

    public interface AeccBaseline
    {
        Autodesk.AECC.Interop.Land.AeccAlignment Alignment { get; }
        Autodesk.AECC.Interop.Land.AeccProfile Profile { get; }
        AeccBaselineRegions BaselineRegions { get; }
    }

    public interface AeccBaselineRegions : IEnumerable { }

    public interface AeccBaselineRegion
    {
        double StartStation { get; }
        double EndStation { get; }
        AeccAppliedAssemblies AppliedAssemblies { get; }
    }

    public interface AeccAppliedAssemblies
    {
        int Count { get; }
        double[] Stations { get; }
        AeccAppliedAssembly Item(int index);
    }

    public interface AeccAppliedAssembly
    {
        AeccCalculatedPoints GetPoints();
    }

    public interface AeccCalculatedPoints : IEnumerable { }

    public interface AeccCalculatedPoint
    {
        object StationOffsetElevationToSubassembly { get; }
        AeccCorridorCodes CorridorCodes { get; }
    }

    public interface AeccCorridorCodes : IEnumerable { }
}

namespace Autodesk.AECC.Interop.UiRoadway
{
    public interface AeccRoadwayApplication
    {
        AcadDocument ActiveDocument { get; }
    }

    public interface AeccRoadwayDocument : IAcadDocument
    {
        Autodesk.AECC.Interop.Roadway.AeccCorridors Corridors { get; }
    }
}
