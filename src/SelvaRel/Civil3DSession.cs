/*
 * Creates a session over a drawing database and document, giving it its own id and empty caches
 * for lines, points and polyface meshes.
 */
using Autodesk.AutoCAD.Geometry;
using WelneNix;
using A = Autodesk.AutoCAD.ApplicationServices;
using D = Autodesk.AutoCAD.DatabaseServices;
using G = Autodesk.AutoCAD.Geometry;
using AlnoTro;

namespace SelvaRel
{
    public partial class Civil3DSession
    {
        private static int m_LastFreeId;

        public int SessionId { get; private set; }


        static Civil3DSession()
        {
            m_LastFreeId = 0;
        }

        public Civil3DSession(D.Database db, A.Document doc)
        {
            CurrentDatabase = db;
            CurrentDocument = doc;
            // The transaction starts as null and must be set before any method reads through it.
            CurrentTransaction = null;

            SessionId = ++m_LastFreeId;

            Lines = new Line.InternalCollection();
          
            Points = new Point.InternalCollection();

            Polyfaces = new PolyFaceMesh.InternalCollection();

        }
    }
}
