// Stand-in placeholders for host namespaces that the plug-in imports but takes nothing from.
namespace Autodesk.AutoCAD.Runtime { internal static class NamespacePlaceholder { } }
namespace Autodesk.AutoCAD.GraphicsInterface { internal static class NamespacePlaceholder { } }
namespace Autodesk.AutoCAD.DatabaseServices.Filters { internal static class NamespacePlaceholder { } }
namespace Autodesk.Aec.PropertyData.Interop { internal static class NamespacePlaceholder { } }
namespace Autodesk.AEC.Interop.Base
{
    public interface IAecBaseDatabase { }
    public interface IAecDatabase { }
}
namespace Autodesk.AEC.Interop.UIBase
{
    public interface IAecBaseDocument { }
    public interface IAecDocument { }
}
