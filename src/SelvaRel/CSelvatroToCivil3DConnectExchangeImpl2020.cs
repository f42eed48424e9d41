/*
 * Exposes LandXML import and export of a session to COM clients as a COM+ serviced component. Both
 * methods pass the session handle and file name straight to Exchange without catching anything, so
 * a failure reaches the COM caller as an exception.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

namespace SelvaRel
{
    [Guid("E75F61A3-1E18-4734-B23A-0AAA04E160EA")]
    [ProgId("ZallaNor.CSelvatroToCivil3DConnectExchangeImpl2020")]
    [ComVisible(true)]
    public class CSelvatroToCivil3DConnectExchangeImpl2020 : ServicedComponent, ISelvatroToCivil3DConnectExchange
    {
        #region Exchange/File I-O functions

        // Export a LandXML file.
        public void Exchange_ExportLandXML(int hSession, string sFileName)    
        {
                Exchange.ExportLandXML(hSession, sFileName);
        }

        // Import a LandXML file.
        public void Exchange_ImportLandXML(int hSession, string sFileName)   
        {
                Exchange.ImportLandXML(hSession, sFileName);
        }

        #endregion
    }
}
