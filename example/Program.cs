/*
 * Runs one client round trip against the host. Once the stub program is started, it initializes
 * the application wrapper and prints the drawing count and the first drawing's name. It then opens
 * a session whose handle h every later call takes, creates a layer, three points and a two-vertex
 * polyline, and lists all points and polylines with their vertices. Finally it closes the
 * transaction, lock and session in the reverse order of opening them.
 */
using System;
using System.Collections;
using SelvaRel;

namespace Example
{
    /// <summary>
    /// Plays the outside surveying client: it connects to the running program, opens a session on
    /// the current drawing, writes a layer, points and a polyline, and reads them back.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            // The host's part: the CAD program (the stand-in in stubs/) is running.
            Autodesk.AutoCAD.ApplicationServices.Application.StartProgram();

            var application = new CSelvatroToCivil3DConnectApplicationImpl2014();
            var sessions = new CSelvatroToCivil3DConnectSessionImpl2014();
            var plugin = new CSelvatroToCivil3dImportExportPluginImpl2014();

            // A false result ends the run with exit code 1 before any session is opened; otherwise
            // Main returns 0 after closing everything.
            if (!application.Application_Initialize())
            {
                Console.WriteLine("No running CAD program found.");
                return 1;
            }
            application.Application_GetDrawingName(0, out string drawing, out bool current);
            Console.WriteLine("Drawings: " + application.Application_GetDrawingsCount() + ", first: " + drawing + (current ? " (current)" : ""));

            // The document lock is taken before the transaction, and both are released in reverse
            // order at the end; all the writes and reads below run inside them.
            int h = sessions.OpenSession("");
            sessions.OpenDocumentLock(h);
            sessions.OpenTransaction(h);

            plugin.Layer_Create(h, "Survey");
            plugin.Point_Create(h, "Survey", 1000.0, 2000.0, 10.5);
            plugin.Point_Create(h, "Survey", 1010.0, 2005.0, 11.0);
            plugin.Point_Create(h, "Survey", 1020.0, 1995.0, 10.8);
            long line = plugin.Polyline_Create(h, "Kerb", "Survey", "", false);
            plugin.Polyline_AddPoint(h, line, 1000.0, 2000.0, 10.5, 0.0);
            plugin.Polyline_AddPoint(h, line, 1010.0, 2005.0, 10.5, 0.25);

            // The enumerators yield boxed values, so the cast to long assumes every item is a long
            // id. The loops list whatever the collections return, not only the objects just
            // created.
            plugin.Point_GetObjectIdCollection(h, out IEnumerator points);
            while (points.MoveNext())
            {
                plugin.Point_Get(h, (long)points.Current, out string name, out string layer, out double n, out double e, out double z, out int color);
                Console.WriteLine("Point on " + layer + ": " + n + ", " + e + ", " + z);
            }
            plugin.Polyline_GetObjectIdCollection(h, out IEnumerator polylines);
            while (polylines.MoveNext())
            {
                long id = (long)polylines.Current;
                plugin.Polyline_Get(h, id, out string name, out string layer, out int color, out int style, out int width,
                    out bool is3d, out bool closed, out int count);
                Console.WriteLine("Polyline on " + layer + " with " + count + " vertices:");
                // The count from Polyline_Get bounds the vertex index, and the is3d flag it
                // reported is passed on to Polyline_GetPoint.
                for (int i = 0; i < count; i++)
                {
                    plugin.Polyline_GetPoint(h, id, i, is3d, out double n, out double e, out double z, out double bulge);
                    Console.WriteLine("  " + n + ", " + e + ", " + z + " bulge " + bulge);
                }
            }

            sessions.CloseTransaction(h);
            sessions.CloseDocumentLock(h);
            sessions.CloseSession(h);
            return 0;
        }
    }
}
