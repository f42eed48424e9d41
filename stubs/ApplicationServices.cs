// Stand-in for the CAD program's application side (the host cannot be had here): one document
// manager per process, shared by Application and Core.Application, documents with their
// database, locks and an editor that keeps what it is asked to do.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public enum DocumentLockMode { NotLocked = 0, Write = 1, ExclusiveWrite = 2 }

    public sealed class DocumentLock : IDisposable
    {
        private readonly Document m_Document;

        internal DocumentLock(Document document) { m_Document = document; }

        public void Dispose() { m_Document.LockCount--; }
    }

    public class Document
    {
        internal Document(string name)
        {
            Name = name;
            Database = new Database();
            Editor = new Editor();
        }

        public string Name { get; private set; }
        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
        public int LockCount { get; internal set; }

        /// <summary>
        /// This stub ignores the mode, the command names and promptIfFails, never fails and only
        /// counts the lock, whereas AutoCAD applies the requested lock mode.
        /// </summary>
        public DocumentLock LockDocument(DocumentLockMode mode, string globalCommandName, string localCommandName, bool promptIfFails)
        {
            LockCount++;
            return new DocumentLock(this);
        }
    }

    /// <summary>
    /// The open drawings; the active one's database is the working database.
    /// </summary>
    public class DocumentCollection : IEnumerable
    {
        private readonly List<Document> m_Documents = new List<Document>();
        private Document m_Active;

        public int Count { get { return m_Documents.Count; } }

        public Document MdiActiveDocument
        {
            get { return m_Active; }
            set
            {
                m_Active = value;
                HostApplicationServices.WorkingDatabase = value == null ? null : value.Database;
            }
        }

        /// <summary>
        /// Opens a new drawing named DrawingN.dwg and makes it the active one.
        /// </summary>
        public Document Add(string templateFileName)
        {
            int number = 1;
            while (m_Documents.Exists(d => d.Name == "Drawing" + number + ".dwg"))
                number++;
            Document document = new Document("Drawing" + number + ".dwg");
            m_Documents.Add(document);
            MdiActiveDocument = document;
            return document;
        }

        public Document GetDocument(Database db)
        {
            return m_Documents.Find(d => d.Database == db);
        }

        public void Close(Document document)
        {
            m_Documents.Remove(document);
            if (m_Active == document)
                MdiActiveDocument = m_Documents.Count > 0 ? m_Documents[m_Documents.Count - 1] : null;
        }

        public IEnumerator GetEnumerator() { return m_Documents.GetEnumerator(); }
    }

    public static class Application
    {
        private static readonly Dictionary<string, object> SystemVariables = new Dictionary<string, object>();

        static Application()
        {
            DocumentManager = new DocumentCollection();
            SystemVariables["DIMSCALE"] = 1.0;
        }

        public static DocumentCollection DocumentManager { get; private set; }

        /// <summary>
        /// The COM application object of the running program; null until the host's part starts
        /// the program.
        /// </summary>
        public static object AcadApplication { get; private set; }

        public static void StartProgram() { AcadApplication = new Autodesk.AutoCAD.Interop.AcadProgram(); }
        public static void QuitProgram() { AcadApplication = null; }

        /// <summary>
        /// Only DIMSCALE, and any name SetSystemVariable has stored, is known here, and other names
        /// throw KeyNotFoundException; AutoCAD answers for all of its system variables and rejects
        /// unknown names when setting.
        /// </summary>
        public static object GetSystemVariable(string name) { return SystemVariables[name.ToUpperInvariant()]; }
        public static void SetSystemVariable(string name, object value) { SystemVariables[name.ToUpperInvariant()] = value; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get { return ApplicationServices.Application.DocumentManager; } }

        public static int ScreenUpdates { get; private set; }

        public static void UpdateScreen() { ScreenUpdates++; }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        private readonly List<string> m_Messages = new List<string>();

        public IList<string> Messages { get { return m_Messages; } }
        public int ScreenUpdates { get; private set; }
        public int Regens { get; private set; }

        public void WriteMessage(string message) { m_Messages.Add(message); }
        public void UpdateScreen() { ScreenUpdates++; }
        public void Regen() { Regens++; }
    }
}
