/*
 * Exposes session handling to COM clients as a COM+ serviced component, keyed by the integer
 * handle that OpenSession returns. Besides opening and closing a session for a named document, it
 * offers paired open and close calls for a document lock and for a transaction. Every method
 * forwards to Civil3DSessions inside a try/catch that hands any exception to AlnoTro.Trace.Message
 * instead of rethrowing it.
 */
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;

namespace SelvaRel
{
    [Guid("A263B1AD-702A-4029-86AA-48EC22F601B8")]
    [ProgId("ZallaNor.CSelvatroToCivil3DConnectSessionImpl2020")]
    [ComVisible(true)]
    public class CSelvatroToCivil3DConnectSessionImpl2020 : ServicedComponent, ISelvatroToCivil3DConnectSession
    {
        // Open a session with specified Civil 3D drawing.
        public int OpenSession(string documentName)
        {
           int hSession = int.MinValue; // Returned when no session could be opened
           try {
              hSession = Civil3DSessions.OpenSession(documentName);
           } catch (Exception e) {
               AlnoTro.Trace.Message(e);
           }

           return hSession;
        }

        // Close a Civil 3D session.
        public void CloseSession(int hSession)
        {
           try {
              Civil3DSessions.CloseSession(hSession);
           } catch (Exception e) {
               AlnoTro.Trace.Message(e);
           }
        }

        // Open a session's document for writing.
        public void OpenDocumentLock(int hSession)
        {
            try {
                Civil3DSessions.OpenDocumentLock(hSession);
            }
            catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }

        // Close a session's document for writing.
        public void CloseDocumentLock(int hSession)
        {
            try {
                Civil3DSessions.CloseDocumentLock(hSession);
            }
            catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }

        // Open a transaction.
        public void OpenTransaction(int hSession)
        {
            try {
                Civil3DSessions.OpenTransaction(hSession);
            } catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }

        // Close a transaction.
        public void CloseTransaction(int hSession)
        {
            try {
                Civil3DSessions.CloseTransaction(hSession);
            } catch (Exception e) {
                AlnoTro.Trace.Message(e);
            }
        }
    }
}
