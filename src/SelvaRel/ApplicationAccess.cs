/*
 * Exposes AutoCAD application control to COM clients: the registered serviced component forwards
 * each call to ApplicationAccess, whose static methods fetch the running AutoCAD instance through
 * Services. Each method that talks to AutoCAD catches exceptions, writes them to Trace and returns
 * a neutral result such as false, 0 or an empty name, so callers see a failure only as that
 * default. No state is kept between calls; every call looks up the application again.
 */
using Autodesk.AECC.Interop.UiLand;
using Autodesk.AutoCAD.Interop;
using Trace = AlnoTro.Trace;
using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using WelneNix;
using SelvaRel;

namespace SelvaRel
{
	/// <summary>
	/// COM clients use the ProgId and Guid to create this class, so changing them breaks clients
	/// registered against these values.
	/// </summary>
	[ProgId("TalveTra.CSelvatroToCivil3DConnectApplicationImpl2014")]
	[Guid("39E821FA-A088-4D32-9F77-48F99463CFF3")]
	[ComVisible(true)]
	public class CSelvatroToCivil3DConnectApplicationImpl2014 : ServicedComponent, ISelvatroToCivil3DApplication
	{
		public void Application_ZoomExtents()
		{
			ApplicationAccess.ZoomExtents();
		}

		public bool Application_Initialize()
		{
			return ApplicationAccess.Initialize();
		}

		public Int32 Application_GetDrawingsCount()
		{
			return ApplicationAccess.GetDrawingsCount();
		}

		public void Application_GetDrawingName(Int32 iDrawing, out string sName, out bool bCurrent)
		{
			ApplicationAccess.GetDrawingName(iDrawing, out sName, out bCurrent);
		}

		public bool Application_HasDrawing(string sName)
		{
			return ApplicationAccess.HasDrawing(sName);
		}

		public void Application_IsAcadApplicationActive(out bool bActive, out bool bAeccSupport)
		{
			ApplicationAccess.IsAcadApplicationActive(out bActive, out bAeccSupport);
		}

		public void Application_SetTopmost()
		{
			ApplicationAccess.SetTopmost();
		}

		public Int64 Application_GetWindowHandle()
		{
			return ApplicationAccess.GetWindowHandle();
		}
	}

	internal class ApplicationAccess
	{
		[DllImport("user32.dll")]
		private static extern IntPtr SetActiveWindow(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

		[DllImport("user32.dll")]
		public static extern bool IsIconic(IntPtr hWnd);		//when a windows is minimized, it responses

		[DllImport("user32.dll")]
		public static extern bool ShowWindowAsync(IntPtr hWnd, Int32 nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, Int32 nCmdShow);

		public const Int32 SW_RESTORE = 9;                      // Restores window if minimized or maximized (Same as SW_NORMAL)
		//------------------------------------------------------------------------------------------------------------
		public static void ZoomExtents()
		{
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				// The Civil 3D application object comes from AutoCAD through an interface-object
				// string from Services; if that yields null, the zoom is skipped.
				AeccApplication app = (AeccApplication)acad_app.GetInterfaceObject(Services.GetAeccApplicationString());
				if (app != null)
				{
					app.ZoomExtents();
				}
			}
			catch (Exception e)
			{
				Trace.Message("ZoomExtents failed: " + e.Message);
			}
		}

		public static bool Initialize()
		{
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				if (acad_app != null)
				{
					// The application is made visible, and a blank drawing is added when none is
					// open, so later calls find an active document.
					acad_app.Visible = true;
					if (acad_app.Documents.Count == 0)
					{
						acad_app.Documents.Add(string.Empty);
					}
					return true;
				}
			}
			catch (Exception e)
			{
				Trace.Message("Initialize failed: " + e.Message);
			}
			return false;
		}

		public static Int32 GetDrawingsCount()
		{
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				if (acad_app != null)
				{
					return acad_app.Documents.Count;
				}
			}
			catch (Exception e)
			{
				Trace.Message("GetDrawingsCount failed: " + e.Message);
			}
			return 0;
		}

		public static void GetDrawingName(Int32 iDrawing, out string sName, out bool bCurrent)
		{
			// The out values are set before the try, so the caller gets an empty name and false
			// when the lookup throws.
			sName = string.Empty;
			bCurrent = false;
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				AcadDocument doc = (AcadDocument)acad_app.Documents.Item(iDrawing);
				sName = doc.Name;
				bCurrent = doc.Active;
			}
			catch (Exception e)
			{
				Trace.Message("GetDrawingName failed: " + e.Message);
			}
		}

		public static bool HasDrawing(string sName)
		{
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				foreach (AcadDocument doc in acad_app.Documents)
				{
					// Names are compared with ==, an exact, case-sensitive ordinal match.
					if (doc.Name == sName)
					{
						return true;
					}
				}
			}
			catch (Exception e)
			{
				Trace.Message("HasDrawing failed: " + e.Message);
			}
			return false;
		}

		public static void IsAcadApplicationActive(out bool bActive, out bool bAeccSupport)
		{
			bActive = false;
			bAeccSupport = false;
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				if (acad_app != null)
				{
					bActive = true;
					// Civil 3D support is judged by whether the list of loaded ARX modules
					// contains exactly "aeccland.dbx"; the same name in a different case would not
					// match.
					string[] loaded_arx = acad_app.ListArx() as string[];
					if (loaded_arx != null)
					{
						bAeccSupport = Array.IndexOf<string>(loaded_arx, "aeccland.dbx") >= 0;
					}
				}
			}
			catch (Exception e)
			{
				Trace.Message("IsAcadApplicationActive failed: " + e.Message);
			}
		}

		public static void SetTopmost()
		{
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				IntPtr hWnd = (IntPtr)acad_app.HWND;
				// The window is brought to the foreground first and then restored with SW_RESTORE
				// if it is minimized.
				SetForegroundWindow(hWnd);
				if (IsIconic(hWnd))
					ShowWindowAsync(hWnd, SW_RESTORE);
			}
			catch (Exception e)
			{
				Trace.Message("SetTopmost failed: " + e.Message);
			}
		}

		public static Int64 GetWindowHandle()
		{
			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				// The window handle is returned as a 64-bit value; 0 means the lookup failed.
				return acad_app.HWND;
			}
			catch (Exception e)
			{
				Trace.Message("GetWindowHandle failed: " + e.Message);
			}
			return 0;
		}

		public static void ExportLandXML(string sFileName)
		{
			if (sFileName == string.Empty)
				return;

			try
			{
				AcadApplication acad_app = Services.GetAcadInstance();
				AeccApplication app = Services.GetAeccApplication(acad_app);
				if (app != null)
				{
					// Quotes and line breaks are removed because the name sits inside a quoted
					// command string: a quote would end the argument early, and a newline would
					// submit the command before it is complete.
					string safeFileName = (sFileName ?? string.Empty).Replace("\"", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
					// The trailing newline submits the command.
					app.ActiveDocument.SendCommand("_.-landxmlout \"" + safeFileName + "\" \n");
				}
			}
			catch (Exception e)
			{
				Trace.Message("ExportLandXML failed: " + e.Message);
			}
		}

		public static void ImportLandXML(string sFileName)
		{

		}
	}
}
