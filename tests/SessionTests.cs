/*
 * Checks session handling and drawing settings through the COM-facing session and settings
 * classes. OpenSession binds the named document or, for an empty name, the current one.
 * OpenDocumentLock and OpenTransaction are paired with their Close calls in reverse order, and
 * closing the transaction commits it and closing the lock releases it. A failed open gives
 * int.MinValue, and calls on an unknown handle are traced instead of thrown. The settings tests
 * check that unit values and the text size reach the drawing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace SelvaRel.Tests
{
    public class SessionTests
    {
        [Fact]
        public void SessionOpensOnTheNamedDrawingLocksAndCommits()
        {
            // Starting with no documents makes the two Adds the only drawings open.
            OpenDrawing.CloseAllDrawings();
            Document first = Application.DocumentManager.Add("");
            Application.DocumentManager.Add("");
            var sessions = new CSelvatroToCivil3DConnectSessionImpl2014();

            int named = sessions.OpenSession(first.Name);
            Assert.Same(first.Database, Civil3DSessions.GetSession(named).CurrentDatabase);
            // Opening by name also makes that document's database the working database.
            Assert.Same(first.Database, HostApplicationServices.WorkingDatabase);
            // The empty name follows the current document, which here is first's.
            int current = sessions.OpenSession("");
            Assert.Same(first.Database, Civil3DSessions.GetSession(current).CurrentDatabase);

            sessions.OpenDocumentLock(named);
            sessions.OpenTransaction(named);
            Transaction tr = Civil3DSessions.GetSession(named).CurrentTransaction;
            Assert.Equal(1, first.LockCount);
            sessions.CloseTransaction(named);
            sessions.CloseDocumentLock(named);
            // Closing the transaction commits it, and closing the lock brings the lock count from
            // 1 back to 0.
            Assert.True(tr.IsCommitted);
            Assert.Equal(0, first.LockCount);
            sessions.CloseSession(named);
            // Closing the named session leaves the other session on the same drawing.
            Assert.Same(first.Database, Civil3DSessions.GetSession(current).CurrentDatabase);
            sessions.CloseSession(current);
        }

        [Fact]
        public void OpeningWithoutADrawingOpensOne()
        {
            OpenDrawing.CloseAllDrawings();
            // fresh: false skips CloseAllDrawings in the constructor, so the session starts with
            // no document, and OpenSession creates one and makes it active.
            using (var d = new OpenDrawing(fresh: false))
            {
                Assert.Equal(1, Application.DocumentManager.Count);
                Assert.Same(Application.DocumentManager.MdiActiveDocument, d.Session.CurrentDocument);
            }
        }

        [Fact]
        public void FailedOpenGivesMinValueAndBadHandlesAreTracedAndSwallowed()
        {
            var sessions2014 = new CSelvatroToCivil3DConnectSessionImpl2014();
            var sessions2020 = new CSelvatroToCivil3DConnectSessionImpl2020();
            // While DIMSCALE holds the integer 1, OpenSession fails in both versions, and the
            // finally block writes the real 1.0 back so that later tests can open sessions.
            Application.SetSystemVariable("DIMSCALE", 1);
            try
            {
                Assert.Equal(int.MinValue, sessions2014.OpenSession(""));
                Assert.Equal(int.MinValue, sessions2020.OpenSession(""));
            }
            finally
            {
                Application.SetSystemVariable("DIMSCALE", 1.0);
            }
            int traced = OpenDrawing.TraceMark();
            // Handle 4711 was never opened, and none of these calls throws.
            sessions2020.OpenTransaction(4711);
            sessions2014.CloseTransaction(4711);
            sessions2014.CloseSession(4711);
            Assert.Contains("Exception thrown", OpenDrawing.TraceLog.Substring(traced));
        }
    }

    public class SettingsTests
    {
        [Fact]
        public void UnitsAndTextSizeReachTheDrawing()
        {
            using (var d = new OpenDrawing())
            {
                var settings = new CSelvatroToCivil3DSettingsImpl2020();
                // Distance unit 4 reaches the drawing as Insunits Millimeters.
                settings.Settings_SetDistanceUnits(d.H, 4);
                settings.Settings_SetAngleUnits(d.H, 2);
                settings.Settings_GetDistanceUnits(d.H, out int distance);
                settings.Settings_GetAngleUnits(d.H, out int angle);
                Assert.Equal(4, distance);
                Assert.Equal(UnitsValue.Millimeters, d.Db.Insunits);
                Assert.Equal(2, angle);

                // The global text size applies to the text written afterwards.
                new CSelvatroToCivil3DSettingsImpl2014().GlobalSettings_SetTextSize(d.H, 2.5);
                d.Plugin.Layer_Create(d.H, "T");
                d.Plugin.Text_Write(d.H, "T", "label", 100, 200, 0, 1, 0);
                d.Plugin.Text_GetObjectIdCollection(d.H, out var texts);
                texts.MoveNext();
                d.Plugin.Text_Get(d.H, (long)texts.Current, out string text, out string layer, out double n, out double e, out double h,
                    out double height, out double rotation, out int style, out int color);
                // Written at north 100, east 200, the text reads back at 95 and 202.5 with height
                // 2.5.
                Assert.Equal(95.0, n);
                Assert.Equal(202.5, e);
                Assert.Equal(2.5, height);
            }
        }

        [Fact]
        public void SettingsOnABadSessionGiveZero()
        {
            var settings = new CSelvatroToCivil3DSettingsImpl2014();
            // An unknown session handle gives 0 without throwing.
            settings.Settings_GetDistanceUnits(4711, out int units);
            Assert.Equal(0, units);
        }
    }
}
