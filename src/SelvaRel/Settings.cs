/*
 * Reads and writes the distance and angle unit codes of the session's current database. INSUNITS
 * is cast to and from the UnitsValue enum, so the integer is the enum's numeric value; AUNITS is
 * stored and returned unchanged. Each call takes the database from the session handle, so it
 * follows whichever document Initialize bound.
 */
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AECC.Interop.Land;
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AECC.Interop.UiRoadway;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace SelvaRel
{
    static class Settings
    {
        public static void SetDistanceUnits(int hSession, int units)
        {
           Civil3DSession session = Civil3DSessions.GetSession(hSession);
           Database db = session.CurrentDatabase;
           // The cast puts the integer into the enum as it stands, with no range check here.
           db.Insunits = (Autodesk.AutoCAD.DatabaseServices.UnitsValue)units;

        }
        public static void SetAngleUnits(int hSession, int units)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;
            db.Aunits =  units;
        }
        public static void GetDistanceUnits(int hSession, out int units)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;

            units = (int)db.Insunits;
        }
        public static void GetAngleUnits(int hSession, out int units)
        {
            Civil3DSession session = Civil3DSessions.GetSession(hSession);
            Database db = session.CurrentDatabase;

            units = db.Aunits;
        }
    }
}
