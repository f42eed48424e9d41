using System;

using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

using System.Runtime.InteropServices;

namespace WelneNix
{
    /// <summary>
    /// Services provides access to those properties of Civil3D that are global to all
    /// documents within the Civil3D process, such as the Civil 3D application itself.
    /// </summary>
    public class Services
    {
        /// <summary>
        /// Returns null when no matching AutoCAD instance is running or cannot be reached, so
        /// callers must check for null.
        /// </summary>
        public static AcadApplication GetAcadInstance()
        {
            AcadApplication app = null;
            try
            {
                // the ProgId of AcadApplication is:
                // "AutoCAD.Application.xx.y" where xx is the AutoCAD version (16, 17,...) and y is some subversion.
                string acadApplicationString = GetAcadApplicationString();
                // Attaches to a running instance registered in the Running Object Table; it does
                // not start a new one.
                app = (AcadApplication)Marshal.GetActiveObject(acadApplicationString);
            }
            catch (System.Exception)
            {
                // Where the running-object lookup fails, take the program's own application
                // object, which the host hands a loaded plug-in; null when none is running.
                app = (AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
            }

            return app;
        }

        /// <summary>
        /// Returns null on failure, after logging the exception.
        /// </summary>
        public static AeccApplication GetAeccApplication(AcadApplication oAcadApplication)
        {
            AeccApplication aeccApp = null;

            try
            {
                // GetInterfaceObject loads the Civil 3D land COM application inside the running
                // AutoCAD process, using the version-specific ProgId.
                object oInterface = oAcadApplication.GetInterfaceObject(GetAeccApplicationString());
                if (oInterface != null)
                {
                    // ok, this class explicitly implements AeccApplication
                    aeccApp = (AeccApplication)(oInterface);
                }
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }

            return aeccApp;
        }

        /// <summary>
        /// Returns null on failure, after logging the exception.
        /// </summary>
        public static AeccRoadwayApplication GetRoadApplication(AcadApplication oAcadApplication)
        {
            AeccRoadwayApplication roadApp = null;

            try
            {
                // HACK: Not sure why, but you have to do an explicit cast here to make
                // it work.  Probably something weird with the COM/.Net interface layer
                roadApp = (AeccRoadwayApplication)oAcadApplication.GetInterfaceObject(GetRoadApplicationString());
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }

            return roadApp;
        }

        // Helper functions that define which version of Civil3D we're going to look for when trying to
        // acquire object for controlling stuffs

        public static string GetAeccApplicationString()
        {
            return "AeccXUiLand.AeccApplication.10.3";
        }

        public static string GetRoadApplicationString()
        {
            return "AeccXUiRoadway.AeccRoadwayApplication.10.3";
        }

        public static string GetAcadApplicationString()
        {
            return "AutoCAD.Application.19.1";
        }
    }
}
