/*
 * A COM-visible serviced component, registered under a fixed GUID and ProgId, that exposes LandXML
 * export and import to COM callers by passing the session handle and file name to Exchange.
 */
using System;

using System.Runtime.InteropServices;

using System.EnterpriseServices;

namespace SelvaRel
{
[ComVisible(true)]
[Guid("8E86A6FB-D006-4413-81ED-2CA01C4A2266")]
[ProgId("TalveTra.CSelvatroToCivil3DConnectExchangeImpl2014")]
public class CSelvatroToCivil3DConnectExchangeImpl2014 : ServicedComponent, ISelvatroToCivil3DConnectExchange 
{
    /// <summary>
    /// The call is forwarded as-is.
    /// </summary>
    public void Exchange_ExportLandXML(int hSession, string sFileName)
    {
        Exchange.ExportLandXML(hSession, sFileName);
    }

    public void Exchange_ImportLandXML(int hSession, string sFileName)
    {
        Exchange.ImportLandXML(hSession, sFileName);
    }
}
}
