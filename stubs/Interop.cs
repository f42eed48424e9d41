// Stand-in for the CAD program's COM interfaces (the host cannot be had here). The interfaces
// that src/Autodesk/AECC/Interop/Land/AeccLandC3D2014.cs declares are not declared again; these
// derive from them as the host's do.
using System.Collections;

namespace Autodesk.AutoCAD.Interop
{
    public interface AcadApplication
    {
        bool Visible { get; set; }
        AcadDocuments Documents { get; }
        long HWND { get; }
        object GetInterfaceObject(string progId);
        object ListArx();
    }

    public interface AcadDocument : IAcadDocument { }

    public interface AcadDocuments : IAcadDocuments { }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public enum AcColorMethod
    {
        acColorMethodByLayer = 192,
        acColorMethodByBlock = 193,
        acColorMethodByRGB = 194,
        acColorMethodByACI = 195
    }

    public interface AcadAcCmColor
    {
        AcColorMethod ColorMethod { get; set; }
        int Red { get; }
        int Green { get; }
        int Blue { get; }
        void SetRGB(int red, int green, int blue);
    }

    public interface AcadDatabase : IAcadDatabase { }

    public interface AcadEntity { }

    public interface AcadBlockReference : AcadEntity
    {
        string Name { get; }
        object InsertionPoint { get; }
        double Rotation { get; }
    }

    /// <summary>
    /// Enumerating a block yields its entities as COM objects.
    /// </summary>
    public interface AcadBlock : IEnumerable
    {
        string Name { get; }
        object Origin { get; }
    }

    public interface AcadModelSpace : AcadBlock { }

    public interface AcadBlocks
    {
        AcadBlock Item(object index);
    }

    public interface AcadLayer
    {
        string Name { get; }
    }

    public interface AcadLayers : IEnumerable
    {
        AcadLayer Item(object index);
        AcadLayer Add(string name);
    }
}
