/*
 * Exposes to COM clients, as a COM+ serviced component, queries and actions on the host
 * application: initialization, drawing count, drawing lookup by index or name, an activity check,
 * zooming, raising the window to the top and fetching the window handle. Each method forwards
 * directly to ApplicationAccess without a session handle and without a try/catch, so any exception
 * reaches the COM caller.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

namespace SelvaRel
{
    [Guid("D2DB2AF8-86D4-4000-8401-8EBDE47899AD")]
    [ProgId("ZallaNor.CSelvatroToCivil3DConnectApplicationImpl2020")]
    [ComVisible(true)]   
    public class CSelvatroToCivil3DConnectApplicationImpl2020 : ServicedComponent, ISelvatroToCivil3DApplication
    {
        #region Application functions

        public void Application_ZoomExtents()    
        {
            ApplicationAccess.ZoomExtents();
        }

        public bool Application_Initialize()
        {
            return ApplicationAccess.Initialize();
        }

        public int Application_GetDrawingsCount()    
        {
            return ApplicationAccess.GetDrawingsCount();
        }

        public void Application_GetDrawingName(int iDrawing, out string sName, 
                                                    out bool bCurrent)
        {
            // The index is passed through without a range check here, and both results come back
            // through out parameters that ApplicationAccess fills.
            ApplicationAccess.GetDrawingName(iDrawing, out sName, out bCurrent);
        }

        public bool Application_HasDrawing(string sName)    
        {
            return ApplicationAccess.HasDrawing(sName);
        }

        public void Application_IsAcadApplicationActive(out bool bActive, out bool bAeccSupport)
        {
            ApplicationAccess.IsAcadApplicationActive(out bActive, out bAeccSupport);
        }

        public void Application_SetTopmost()
        {
        ApplicationAccess.SetTopmost();
        }

        public long Application_GetWindowHandle()
        {
            return ApplicationAccess.GetWindowHandle();
        }
        #endregion
    }
}
