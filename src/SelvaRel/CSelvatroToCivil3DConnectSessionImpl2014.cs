/*
 * COM-visible front end that forwards session, document lock and transaction calls, by integer
 * handle, to the static Civil3DSessions registry. Every method catches any exception and only
 * passes it to AlnoTro.Trace.Message, so the COM caller never sees a failure. The handle returned
 * by OpenSession is what every other method takes, and each Close call acts on whatever its
 * matching Open stored on that session.
 */
using System;
using System.Runtime.InteropServices;
using System.EnterpriseServices;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;


namespace SelvaRel
{
	[ComVisible(true)]
	[Guid("DAE54DFA-1B68-49EC-A1B9-38E159D48E8F")]
	[ProgId("TalveTra.CSelvatroToCivil3DConnectSessionImpl2014")]
	public class CSelvatroToCivil3DConnectSessionImpl2014 : ServicedComponent, ISelvatroToCivil3DConnectSession
    {
        public int OpenSession(string documentName)
        {
            // Int32.MinValue is returned when opening fails, since a real handle is a list index
            // and never negative.
            int hSession = Int32.MinValue;
            try
            {
                hSession = Civil3DSessions.OpenSession(documentName);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
            return hSession;
        }
        public void CloseSession(int hSession)
        {
            try
            {
                Civil3DSessions.CloseSession(hSession);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }

        public void OpenDocumentLock(int hSession)
        {
            try
            {
                Civil3DSessions.OpenDocumentLock(hSession);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }
        public void CloseDocumentLock(int hSession)
        {
            try
            {
                Civil3DSessions.CloseDocumentLock(hSession);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }

        public void OpenTransaction(int hSession)
        {
            try
            {
                Civil3DSessions.OpenTransaction(hSession);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }
        public void CloseTransaction(int hSession)
        {
            try
            {
                Civil3DSessions.CloseTransaction(hSession);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }
	}
}
