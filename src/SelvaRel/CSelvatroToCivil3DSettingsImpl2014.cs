/*
 * COM-visible front end that reads and writes the drawing's distance and angle unit codes through
 * Settings and sets the text size on the session's global settings. Every call catches any
 * exception and only traces it. The getters set units to 0 first, so a failed read hands 0 back to
 * the caller.
 */
using System;

using Autodesk.AutoCAD.Runtime;
using System.Runtime.InteropServices;
using System.EnterpriseServices;


namespace SelvaRel
{
	[ComVisible(true)]
	[Guid("915EA0D4-2D74-4F22-98CC-4AF23E87ADD5")]
	[ProgId("TalveTra.CSelvatroToCivil3DSettingsImpl2014")]
	public class CSelvatroToCivil3DSettingsImpl2014 : ServicedComponent, ISelvatroToCivil3DSettings
    {
        public void Settings_SetDistanceUnits(int hSession, int units)
        {
            try
            {
                Settings.SetDistanceUnits(hSession, units);

            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }

        }
        public void Settings_SetAngleUnits(int hSession, int units)
        {
            try
            {
                Settings.SetAngleUnits(hSession, units);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }
        public void GlobalSettings_SetTextSize(int hSession, double text_size)
        {
            try
            {
                Civil3DSession session = Civil3DSessions.GetSession(hSession);
                // Changes only the cached settings object; nothing here pushes the new size into
                // the drawing.
                session.CurrentGlobalSettings.TextSize = text_size;
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }
        public void Settings_GetDistanceUnits(int hSession, out int units)
        {
            units = 0;
            try
            {
                Settings.GetDistanceUnits(hSession, out units);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }
        public void Settings_GetAngleUnits(int hSession, out int units)
        {
            units = 0;
            try
            {
                Settings.GetAngleUnits(hSession, out units);
            }
            catch (System.Exception ex)
            {
                AlnoTro.Trace.Message(ex);
            }
        }
    }
}
