// Stand-in for the running CAD program's COM application object (the host cannot be had here):
// its drawings are those of the document manager, its window is one of the user32 stand-in
// (stubs/user32.c), and GetInterfaceObject hands out the Civil and roadway applications.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.Interop
{
    public class AcadProgram : AcadApplication
    {
        private readonly List<string> m_LoadedModules = new List<string> { "acdb.dbx", "aeccland.dbx" };

        public AcadProgram()
        {
            Documents = new AcadDocumentsView();
            CivilApplication = new Autodesk.AECC.Interop.UiLand.AeccApplicationStandIn();
            RoadwayApplication = new Autodesk.AECC.Interop.UiRoadway.AeccRoadwayApplicationStandIn();
        }

        public bool Visible { get; set; }
        public AcadDocuments Documents { get; private set; }
        public Autodesk.AECC.Interop.UiLand.AeccApplicationStandIn CivilApplication { get; private set; }
        public Autodesk.AECC.Interop.UiRoadway.AeccRoadwayApplicationStandIn RoadwayApplication { get; private set; }

        /// <summary>
        /// The main window, a window of the user32 stand-in.
        /// </summary>
        public long HWND { get { return 0x10010; } }

        /// <summary>
        /// The loaded modules; the host's part loads or unloads modules here.
        /// </summary>
        public IList<string> LoadedModules { get { return m_LoadedModules; } }

        public object ListArx() { return m_LoadedModules.ToArray(); }

        public object GetInterfaceObject(string progId)
        {
            if (progId.StartsWith("AeccXUiLand.AeccApplication.", StringComparison.Ordinal))
                return CivilApplication;
            if (progId.StartsWith("AeccXUiRoadway.AeccRoadwayApplication.", StringComparison.Ordinal))
                return RoadwayApplication;
            throw new System.Runtime.InteropServices.COMException("Class not registered: " + progId);
        }
    }

    public class AcadDocumentsView : AcadDocuments
    {
        private static List<Document> Open { get { return Application.DocumentManager.Cast<Document>().ToList(); } }

        public int Count { get { return Application.DocumentManager.Count; } }

        /// <summary>
        /// By position among the open drawings; a bad index throws.
        /// </summary>
        public AcadDocument Item(object index) { return View(Open[Convert.ToInt32(index)]); }

        public AcadDocument Add(object templateName) { return View(Application.DocumentManager.Add(templateName as string)); }

        public IEnumerator GetEnumerator() { return Open.Select(View).GetEnumerator(); }

        private static AcadDocument View(Document document) { return (AcadDocument)document.Database.AcadDatabase; }
    }
}
