/*
 * Holds the state of one connection to an AutoCAD/Civil 3D document, and a static registry that
 * hands out integer handles to such sessions. OpenSession constructs a session, binds it to a
 * document through Initialize and returns its list index as the handle that every later call uses.
 * A session keeps one document lock and one transaction in CurrentDocumentLock and
 * CurrentTransaction; each Close method disposes the stored object and clears it, so it must
 * follow its Open. Style and block caches start null and are filled by other code on first use.
 */
using System;
using System.Collections.Generic;


using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.Interop;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AECC.Interop.Land;

namespace SelvaRel
{
    public partial class Civil3DSession
    {
        internal AlnoTro.Point.InternalCollection Points { get; private set; }
        internal AlnoTro.Polyline.InternalCollection Polylines { get; private set; }
        internal AlnoTro.Arc.InternalCollection Arcs { get; private set; }
        internal AlnoTro.PolyFaceMesh.InternalCollection Polyfaces { get; private set; }
        internal AlnoTro.Face3D.InternalCollection Faces { get; private set; }
        internal AlnoTro.TinSurface.InternalCollection TinSurfaces { get; private set; }
        internal AlnoTro.AeccPoint.InternalCollection AeccPoints { get; private set; }
        internal AlnoTro.Line.InternalCollection Lines { get; private set; }
        internal AlnoTro.Circle.InternalCollection Circles { get; private set; }
        internal AlnoTro.Text.InternalCollection Texts { get; private set; }
        internal Dictionary<string, long> AttributeDefinitions { get; private set; }

        /// <summary>
        /// Entity collections and attribute definitions start empty while the document, style and
        /// block caches start null, which is what lets their builders detect first use.
        /// </summary>
        public Civil3DSession()
        {
            CurrentGlobalSettings = new GlobalSettings();

            CurrentDocument = null;
            SymbolBlockDefinitions = null;
            AeccPointStyles = null;
            AeccPointLabelStyle = null;

            Points = new AlnoTro.Point.InternalCollection();
            Polylines = new AlnoTro.Polyline.InternalCollection();
            Arcs = new AlnoTro.Arc.InternalCollection();
            Polyfaces = new AlnoTro.PolyFaceMesh.InternalCollection();
            Faces = new AlnoTro.Face3D.InternalCollection();
            TinSurfaces = new AlnoTro.TinSurface.InternalCollection();
            AeccPoints = new AlnoTro.AeccPoint.InternalCollection();
            Lines = new AlnoTro.Line.InternalCollection();
            Circles = new AlnoTro.Circle.InternalCollection();
            Texts = new AlnoTro.Text.InternalCollection();
            AttributeDefinitions = new Dictionary<string,long>();
        }

        /// <summary>
        /// A non-empty doc_name picks the open document with exactly that name and makes its
        /// database the working one; an empty name, or a name with no match, takes the document of
        /// the current working database.
        /// </summary>
        public void  Initialize(string doc_name)
        {
            AlnoTro.Trace.Message("Initialize: " + doc_name);
            // AutoCAD can have no document open at all, and every later step needs one.
            if (Application.DocumentManager.Count == 0)
            {
                // create an empty document if session started before an active document apperance
                Application.DocumentManager.MdiActiveDocument = Application.DocumentManager.Add("");           
            }
            
            if (!String.IsNullOrEmpty(doc_name))
            {
                // running session mode
                foreach (Document doc in Application.DocumentManager)
                {
                    if (doc.Name == doc_name)
                    {
                        CurrentDocument = doc;
                        break;
                    }
                }
                if (CurrentDocument == null)
                {
                    CurrentDatabase = HostApplicationServices.WorkingDatabase;
                    CurrentDocument = Application.DocumentManager.GetDocument(CurrentDatabase);
                }
                else
                {
                    CurrentDatabase = CurrentDocument.Database;
                    HostApplicationServices.WorkingDatabase = CurrentDatabase;
                }
            }
            else
            {
                // importing mode
                CurrentDatabase = HostApplicationServices.WorkingDatabase;
                CurrentDocument = Application.DocumentManager.GetDocument(CurrentDatabase);
            }

         
            CurrentApplication = WelneNix.Services.GetAcadInstance();
            CurrentAeccApplication = WelneNix.Services.GetAeccApplication(CurrentApplication);
            CurrentRoadApplication = WelneNix.Services.GetRoadApplication(CurrentApplication);

            // DIMSCALE is read once here and passed to CheckTextSize, so later changes to the
            // variable are not seen by this session.
            DimScale = (double)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("DIMSCALE");
            CurrentGlobalSettings.CheckTextSize(DimScale);

        }
        /// <summary>
        /// Clears only the application, document and database references; collections, caches, lock
        /// and transaction properties are left as they are.
        /// </summary>
        public void Uninitialize()
        {
            CurrentApplication = null;
            CurrentAeccApplication = null;
            CurrentDocument = null;
            CurrentDatabase = null;
        }
        public DocumentLock OpenDocumentLock()
        {
            // Exclusive write lock so entities can be changed from outside a command; the result
            // is kept so CloseDocumentLock can release it.
            CurrentDocumentLock = CurrentDocument.LockDocument(DocumentLockMode.ExclusiveWrite, // lock mode
                "Selvatro_DirectTransfer", // command name
                "DirectTransfer", // global context name
                true // prompt if fails
            );

            return CurrentDocumentLock;
        }
        public bool CloseDocumentLock()
        {
            // With no open lock the property is null and this throws, which the COM wrapper
            // catches and traces.
            CurrentDocumentLock.Dispose();
            CurrentDocumentLock = null;

            return true;
        }

        public Transaction OpenTransaction()
        {
            // Transaction object for transactionnal operations
            CurrentTransaction = CurrentDatabase.TransactionManager.StartTransaction();

            return  CurrentTransaction;
        }

        public bool CloseTransaction()
        {
            // Commit comes before Dispose because disposing an uncommitted AutoCAD transaction
            // aborts it and drops the changes.
            CurrentTransaction.Commit();
            CurrentTransaction.Dispose();
            CurrentTransaction = null;
            return true;
        }

        public Database CurrentDatabase { get; set; }
        public Document CurrentDocument { get; set; }
        public DocumentLock CurrentDocumentLock { get; set; }
        public Transaction CurrentTransaction { get; set; }
        public AcadApplication CurrentApplication { get; set; }
        public AeccApplication CurrentAeccApplication { get; set; }
        public AeccRoadwayApplication CurrentRoadApplication { get; set; }


        public GlobalSettings CurrentGlobalSettings { get; set; }
        public Dictionary<string,ObjectId> SymbolBlockDefinitions { get; set; }
        internal Dictionary<string,AeccPointStyle> AeccPointStyles { get; set; }
        internal AeccLabelStyle AeccPointLabelStyle { get; set; }
        internal double DimScale { get; set; }
    }
    public class Civil3DSessions
    {
        /// <summary>
        /// The handle is the index into this list, and closed slots are set to null rather than
        /// reused.
        /// </summary>
        private static List<Civil3DSession> Sessions = new List<Civil3DSession>();

        /// <summary>
        /// A closed handle returns null, so the caller's next member access throws; a handle
        /// outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public static Civil3DSession GetSession(int handle)
        {
            return Sessions[handle];
        }
        public static int OpenSession(string documentName)
        {
            AlnoTro.Trace.Message("OpenSession: " + documentName);

            Civil3DSession session = new Civil3DSession();
            session.Initialize(documentName);
            Sessions.Add(session);
            // The first session opened gets handle 0, the second 1, and so on, even after earlier
            // ones close.
            return Sessions.Count - 1;
        }
        public static void CloseSession(int handle)
        {
            AlnoTro.Trace.Message("CloseSession: " + handle.ToString());
            
            Civil3DSession session = GetSession(handle);
            session.Uninitialize();
            // The slot is emptied, not removed, so the handles of later sessions stay valid.
            Sessions[handle] = null;
        }
        public static void OpenDocumentLock(int handle)
        {
            AlnoTro.Trace.Message("OpenDocumentLock: " + handle.ToString());

            Civil3DSession session = GetSession(handle);
            session.OpenDocumentLock();
        }
        public static void CloseDocumentLock(int handle)
        {
            AlnoTro.Trace.Message("CloseDocumentLock: " + handle.ToString());

            Civil3DSession session = GetSession(handle);
            session.CloseDocumentLock();
        }

        public static void OpenTransaction(int handle)
        {
            AlnoTro.Trace.Message("OpenTransaction: " + handle.ToString());

            Civil3DSession session = GetSession(handle);
            session.OpenTransaction();
        }
        public static void CloseTransaction(int handle)
        {
            AlnoTro.Trace.Message("CloseTransaction: " + handle.ToString());

            Civil3DSession session = GetSession(handle);
            session.CloseTransaction();
        }
    }
}
