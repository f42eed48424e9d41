// Stand-in for the Civil and roadway application objects of the running CAD program (the host
// cannot be had here). Their active document is the COM view of the active drawing.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;

namespace Autodesk.AECC.Interop.UiLand
{
    public class AeccApplicationStandIn : AeccApplication
    {
        public AcadDocument ActiveDocument
        {
            get { return (AcadDocument)Application.DocumentManager.MdiActiveDocument.Database.AcadDatabase; }
        }

        /// <summary>
        /// How often the view was zoomed to its extents.
        /// </summary>
        public int ZoomExtentsCount { get; private set; }

        public void ZoomExtents() { ZoomExtentsCount++; }
    }
}

namespace Autodesk.AECC.Interop.UiRoadway
{
    public class AeccRoadwayApplicationStandIn : AeccRoadwayApplication
    {
        public AcadDocument ActiveDocument
        {
            get { return (AcadDocument)Application.DocumentManager.MdiActiveDocument.Database.AcadDatabase; }
        }
    }
}
