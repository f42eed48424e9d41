using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Xunit;

namespace SelvaRel.Tests
{
    public class ApplicationTests
    {
        /// <summary>
        /// These Win32 calls change and read the window state apart from the plug-in, so a test can
        /// minimize the window and then see what the plug-in did to it.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);

        static AcadProgram Running()
        {
            OpenDrawing.CloseAllDrawings();
            Application.StartProgram();
            return (AcadProgram)Application.AcadApplication;
        }

        [Fact]
        public void InitializeOpensADrawingOnlyWhenNoneIsOpen()
        {
            var program = Running();
            var application = new CSelvatroToCivil3DConnectApplicationImpl2014();
            // With no drawing open, Initialize returns true after making the program visible and
            // opening one drawing. The 2020 implementation then finds that drawing and leaves the
            // count at 1.
            Assert.True(application.Application_Initialize());
            Assert.True(program.Visible);
            Assert.Equal(1, Application.DocumentManager.Count);
            Assert.True(new CSelvatroToCivil3DConnectApplicationImpl2020().Application_Initialize());
            Assert.Equal(1, Application.DocumentManager.Count);
        }

        [Fact]
        public void DrawingsAreListedWithTheCurrentOne()
        {
            Running();
            // Two drawings are added. The flags expected below show that the later one, Drawing2,
            // is the current drawing.
            Application.DocumentManager.Add("");
            Application.DocumentManager.Add("");
            var application = new CSelvatroToCivil3DConnectApplicationImpl2020();

            Assert.Equal(2, application.Application_GetDrawingsCount());
            application.Application_GetDrawingName(0, out string first, out bool firstCurrent);
            application.Application_GetDrawingName(1, out string second, out bool secondCurrent);
            Assert.Equal(new object[] { "Drawing1.dwg", false, "Drawing2.dwg", true }, new object[] { first, firstCurrent, second, secondCurrent });
            Assert.True(application.Application_HasDrawing("Drawing2.dwg"));
            // Names are matched case-sensitively, so the lower-case name is not found.
            Assert.False(application.Application_HasDrawing("drawing2.dwg"));

            // TraceMark gives the log length before the call, so the Substring below sees only
            // lines written from here on.
            int traced = OpenDrawing.TraceMark();
            // Index 2 is past the two open drawings. The call gives an empty name and false
            // instead of throwing, and logs the failure.
            application.Application_GetDrawingName(2, out string missing, out bool missingCurrent);
            Assert.Equal("", missing);
            Assert.False(missingCurrent);
            Assert.Contains("GetDrawingName failed", OpenDrawing.TraceLog.Substring(traced));
        }

        [Fact]
        public void CivilSupportIsTheLoadedLandModule()
        {
            var program = Running();
            var application = new CSelvatroToCivil3DConnectApplicationImpl2014();
            // The civil flag follows the loaded-module list. With aeccland.dbx removed, the
            // program still counts as active but no longer as Civil.
            application.Application_IsAcadApplicationActive(out bool active, out bool civil);
            Assert.True(active && civil);
            program.LoadedModules.Remove("aeccland.dbx");
            application.Application_IsAcadApplicationActive(out active, out civil);
            Assert.True(active);
            Assert.False(civil);
        }

        [Fact]
        public void AMinimizedWindowIsRestoredAndBroughtToTheFront()
        {
            var program = Running();
            var application = new CSelvatroToCivil3DConnectApplicationImpl2014();
            IntPtr window = (IntPtr)application.Application_GetWindowHandle();
            Assert.Equal(program.HWND, (long)window);
            // 6 is the Win32 SW_MINIMIZE command, so the window is iconic before the plug-in acts.
            ShowWindow(window, 6);
            Assert.True(IsIconic(window));

            // SetTopmost has to both restore the window and make it the foreground window.
            application.Application_SetTopmost();
            Assert.False(IsIconic(window));
            Assert.Equal(window, GetForegroundWindow());
        }

        [Fact]
        public void ZoomGoesThroughTheCivilApplication()
        {
            var program = Running();
            new CSelvatroToCivil3DConnectApplicationImpl2020().Application_ZoomExtents();
            Assert.Equal(1, program.CivilApplication.ZoomExtentsCount);
        }

        [Fact]
        public void WithoutARunningProgramEveryCallGivesNothing()
        {
            Running();
            // With the program quit, each call below must give false, zero or nothing instead of
            // throwing. Only the window-handle and zoom failures are checked in the log.
            Application.QuitProgram();
            try
            {
                var application = new CSelvatroToCivil3DConnectApplicationImpl2014();
                int traced = OpenDrawing.TraceMark();
                Assert.False(application.Application_Initialize());
                Assert.Equal(0, application.Application_GetDrawingsCount());
                Assert.False(application.Application_HasDrawing("Drawing1.dwg"));
                application.Application_IsAcadApplicationActive(out bool active, out bool civil);
                Assert.False(active || civil);
                Assert.Equal(0, application.Application_GetWindowHandle());
                application.Application_ZoomExtents();
                string log = OpenDrawing.TraceLog.Substring(traced);
                Assert.Contains("GetWindowHandle failed", log);
                Assert.Contains("ZoomExtents failed", log);
            }
            finally
            {
                // Restarting here keeps a program running for the tests that follow, even when an
                // assertion above fails.
                Application.StartProgram();
            }
        }
    }
}
